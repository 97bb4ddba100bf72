/*
               File: PrcObtenerPolizaEndosoAmazon
        Description: Obtener Poliza Endoso Amazon
       Generated on: 24/01/2024 15:19:46.44
       Program type: Callable routine
          Main DBMS: Aurora
*/
using System;
using System.Threading;
using GeneXus.Application;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Programs {
   /// <summary>
   /// Returns one endorsement PDF as Base64. It first asks the WS_Amazon web service for the file
   /// in the broker's bucket. If that call fails or returns empty content, it builds a download URL
   /// from the SOF parameters and reads that URL with WebClient.
   /// </summary>
   public class prcobtenerpolizaendosoamazon : GXProcedure
   {
      public prcobtenerpolizaendosoamazon( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         IsMain = true ;
         context.SetDefaultTheme("WorkWithPlusTheme");
      }

      /// <summary>
      /// Nested entry: the caller's context is shared, and IsMain stays false so cleanup leaves
      /// that context's connections open.
      /// </summary>
      public prcobtenerpolizaendosoamazon( IGxContext context )
      {
         this.context = context;	
         IsMain = false ;
      }

      public void release( )
      {
      }

      /// <summary>
      /// Only aP3_base64 is output, and it is reset to empty first. A caller therefore gets an
      /// empty string when neither source yields data and no exception escapes.
      /// </summary>
      public void execute( string aP0_PolizaNumero ,
                           short aP1_PolizaEndosoNumeros ,
                           string aP2_RutCorredor ,
                           out string aP3_base64 )
      {
         this.AV9PolizaNumero = aP0_PolizaNumero;
         this.AV16PolizaEndosoNumeros = aP1_PolizaEndosoNumeros;
         this.AV10RutCorredor = aP2_RutCorredor;
         this.AV15base64 = "" ;
         initialize();
         executePrivate();
         aP3_base64=this.AV15base64;
      }

      public string executeUdp( string aP0_PolizaNumero ,
                                short aP1_PolizaEndosoNumeros ,
                                string aP2_RutCorredor )
      {
         execute(aP0_PolizaNumero, aP1_PolizaEndosoNumeros, aP2_RutCorredor, out aP3_base64);
         return AV15base64 ;
      }

      public void executeSubmit( string aP0_PolizaNumero ,
                                 short aP1_PolizaEndosoNumeros ,
                                 string aP2_RutCorredor ,
                                 out string aP3_base64 )
      {
         prcobtenerpolizaendosoamazon objprcobtenerpolizaendosoamazon;
         objprcobtenerpolizaendosoamazon = new prcobtenerpolizaendosoamazon();
         objprcobtenerpolizaendosoamazon.AV9PolizaNumero = aP0_PolizaNumero;
         objprcobtenerpolizaendosoamazon.AV16PolizaEndosoNumeros = aP1_PolizaEndosoNumeros;
         objprcobtenerpolizaendosoamazon.AV10RutCorredor = aP2_RutCorredor;
         objprcobtenerpolizaendosoamazon.AV15base64 = "" ;
         objprcobtenerpolizaendosoamazon.context.SetSubmitInitialConfig(context);
         objprcobtenerpolizaendosoamazon.initialize();
         // The copy runs on a thread-pool thread with the caller's culture propagated, and this
         // method does not wait for it to finish.
         System.Threading.ThreadPool.QueueUserWorkItem( GXProcedure.PropagateCulture(new WaitCallback(executePrivateCatch)), objprcobtenerpolizaendosoamazon);
         aP3_base64=this.AV15base64;
      }

      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((prcobtenerpolizaendosoamazon)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Upgrades for Test", e);
            throw e;
         }
      }

      private void executePrivate( )
      {
         // Debug traces record the inputs before any service call is made.
         new debuglog2(context ).execute( "================= prcObtenerPolizaEndosoAmazon =================") ;
         new debuglog2(context ).execute( "&PPolizaNumero        "+AV9PolizaNumero) ;
         new debuglog2(context ).execute( "&PPolizaEndosoNumeros "+context.localUtil.Format( AV16PolizaEndosoNumeros, "ZZZ9")) ;
         // The location registered as WS_Amazon is fetched and its CancelOnError and Timeout are
         // set before the SOAP call. The service object itself is created in initialize.
         AV21Location = SoapParm.getlocation(context,"WS_Amazon") ;
         AV21Location.CancelOnError = 2 ;
         AV21Location.Timeout = 0 ;
         // Files are grouped per broker: for RutCorredor 123 the bucket argument is polizas/123.
         AV17bucket = StringUtil.Format( "polizas/%1", AV10RutCorredor, "", "", "", "", "", "", "", "") ;
         // LTrimStr drops the padding of the four-digit endorsement number, so policy 5001 with
         // endorsement 3 gives ENDOSO_5001_3.pdf.
         AV11nombre_archivo = StringUtil.Format( "ENDOSO_%1_%2.pdf", AV9PolizaNumero, StringUtil.LTrimStr( AV16PolizaEndosoNumeros, 4, 0), "", "", "", "", "", "", "") ;
         new debuglog2(context ).execute( "&nombre_archivo "+AV11nombre_archivo) ;
         // The access key and secret key come from prcobtenerdatosamazon and go straight into the
         // download call.
         new prcobtenerdatosamazon(context ).execute( out  AV18SDTDatosAmazon) ;
         AV12AccessKey = AV18SDTDatosAmazon.gxTpr_Accesskey;
         AV13SecretAccessKey = AV18SDTDatosAmazon.gxTpr_Secretaccesskey;
         AV14WS_AmazonRespuesta = AV8WS_Amazon.descargar_archivo_s3(AV17bucket,  AV11nombre_archivo,  AV12AccessKey,  AV13SecretAccessKey);
         AV15base64 = AV14WS_AmazonRespuesta.gxTpr_Base64;
         // GetSoapErr is non-zero when the service call itself failed. Both that case and an empty
         // Base64 after a successful call fall back to SOF by the same steps.
         if ( (context.GetSoapErr()==0) )
         {
            if ( String.IsNullOrEmpty(StringUtil.RTrim( AV15base64)) )
            {
               new prcobtenerparametro(context ).execute( "SOF", "URL_POLIZA_ENDOSO", out  AV19url_poliza) ;
               new prcobtenertokensof(context ).execute( out  AV22token) ;
               // The policy number is parsed as a number with '.' as decimal separator, while the
               // endorsement goes as trimmed text. The long result lands in GXt_int3 and is then
               // narrowed to short.
               new prcobtenerversionpoliza(context ).execute(  (long)(NumberUtil.Val( AV9PolizaNumero, ".")),  StringUtil.Trim( StringUtil.Str( AV16PolizaEndosoNumeros, 4, 0)), out  GXt_int3) ;
               AV20PolizaVersion = (short)(GXt_int3);
               // The parameter value works as a template: %1 gets the policy number, %2 the
               // unpadded version and %3 the token. An empty parameter yields an empty URL, which
               // only produces a log line.
               AV19url_poliza = StringUtil.Format( AV19url_poliza, AV9PolizaNumero, StringUtil.LTrimStr( AV20PolizaVersion, 4, 0), AV22token, "", "", "", "", "", "");
               if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV19url_poliza)) )
               {
                  using ( System.Net.WebClient client = new System.Net.WebClient() )
                  {
                     // Nothing here catches a download failure, so it propagates to the caller. On
                     // success the raw bytes are Base64-encoded into the result.
                     AV15base64 = System.Convert.ToBase64String(client.DownloadData(AV19url_poliza));
                  }
                  new logtxt(context).execute( AV25Pgmname, StringUtil.Format( "PÓLIZA ENDOSO %1-%2 OBTENIDA DESDE SOF", AV9PolizaNumero, StringUtil.LTrimStr( AV16PolizaEndosoNumeros, 4, 0), "", "", "", "", "", "", ""));
               }
               else
               {
                  new logtxt(context).execute( AV25Pgmname, "URL póliza vacía");
               }
            }
            else
            {
               new logtxt(context).execute( AV25Pgmname, StringUtil.Format( "PÓLIZA ENDOSO %1-%2 OBTENIDA DESDE S3", AV9PolizaNumero, StringUtil.LTrimStr( AV16PolizaEndosoNumeros, 4, 0), "", "", "", "", "", "", ""));
            }
         }
         else
         {
            // The SOAP error text is logged before the SOF attempt starts.
            new logtxt(context).execute( AV25Pgmname, "Error al obtener desde S3: "+context.GetSoapErrMsg( ));
            new logtxt(context).execute( AV25Pgmname, "Obteniendo póliza desde SOF.");
            new prcobtenerparametro(context ).execute( "SOF", "URL_POLIZA_ENDOSO", out  AV19url_poliza) ;
            new prcobtenertokensof(context ).execute( out  AV22token) ;
            new prcobtenerversionpoliza(context ).execute(  (long)(NumberUtil.Val( AV9PolizaNumero, ".")),  StringUtil.Trim( StringUtil.Str( AV16PolizaEndosoNumeros, 4, 0)), out  GXt_int3) ;
            AV20PolizaVersion = (short)(GXt_int3);
            AV19url_poliza = StringUtil.Format( AV19url_poliza, AV9PolizaNumero, StringUtil.LTrimStr( AV20PolizaVersion, 4, 0), AV22token, "", "", "", "", "", "");
            if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV19url_poliza)) )
            {
               using ( System.Net.WebClient client = new System.Net.WebClient() )
               {
                  AV15base64 = System.Convert.ToBase64String(client.DownloadData(AV19url_poliza));
               }
               new logtxt(context).execute( AV25Pgmname, StringUtil.Format( "PÓLIZA ENDOSO %1-%2 OBTENIDA DESDE SOF", AV9PolizaNumero, StringUtil.LTrimStr( AV16PolizaEndosoNumeros, 4, 0), "", "", "", "", "", "", ""));
            }
            else
            {
               new logtxt(context).execute( AV25Pgmname, "URL póliza vacía");
            }
         }
         // The token is masked as **** in the logged URL. The emptiness checks matter because
         // String.Replace throws on an empty search string. When the file came from S3, the URL is
         // still empty at this point.
         new logtxt(context).execute( AV25Pgmname, "&url_poliza: "+( ( String.IsNullOrEmpty(AV22token) || String.IsNullOrEmpty(AV19url_poliza) ) ? AV19url_poliza : AV19url_poliza.Replace(AV22token, "****") ));
         // The service's own error details are logged even when SOF has since supplied the file.
         if ( AV14WS_AmazonRespuesta.gxTpr_Existeerror )
         {
            new logtxt(context).execute( AV25Pgmname, AV14WS_AmazonRespuesta.gxTpr_Mensaje);
            new logtxt(context).execute( AV25Pgmname, AV14WS_AmazonRespuesta.gxTpr_Source);
            new logtxt(context).execute( AV25Pgmname, AV14WS_AmazonRespuesta.gxTpr_Stacktrace);
         }
         cleanup();
      }

      public override void cleanup( )
      {
         CloseOpenCursors();
         if ( IsMain )
         {
            context.CloseConnections();
         }
         exitApplication();
      }

      protected void CloseOpenCursors( )
      {
      }

      public override void initialize( )
      {
         // The working fields are reset here, and the program name set below prefixes every log
         // line.
         AV21Location = new GeneXus.Utils.GxLocation();
         AV17bucket = "";
         AV11nombre_archivo = "";
         AV18SDTDatosAmazon = new SdtSDTDatosAmazon(context);
         AV12AccessKey = "";
         AV13SecretAccessKey = "";
         AV14WS_AmazonRespuesta = new SdtWS_AmazonRespuesta(context);
         AV8WS_Amazon = new SdtWS_Amazon(context);
         AV19url_poliza = "";
         AV22token = "";
         AV25Pgmname = "prcObtenerPolizaEndosoAmazon";
         context.Gx_err = 0;
      }

      private short AV16PolizaEndosoNumeros ;
      private short AV20PolizaVersion ;
      /// <summary>
      /// GXt_int3 holds the long version result until it is narrowed into AV20PolizaVersion.
      /// </summary>
      private long GXt_int3 ;
      private string AV25Pgmname ;
      private string AV9PolizaNumero ;
      private string AV15base64 ;
      private string AV22token ;
      private string AV10RutCorredor ;
      private string AV17bucket ;
      private string AV11nombre_archivo ;
      private string AV12AccessKey ;
      private string AV13SecretAccessKey ;
      private string AV19url_poliza ;
      private string aP3_base64 ;
      private GxLocation AV21Location ;
      private SdtWS_AmazonRespuesta AV14WS_AmazonRespuesta ;
      private SdtSDTDatosAmazon AV18SDTDatosAmazon ;
      private SdtWS_Amazon AV8WS_Amazon ;
   }

}
