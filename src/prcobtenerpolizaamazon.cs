/*
 * Gets a policy document as Base64, trying S3 first and the policy system SOF second. The S3
 * object is POLIZA_<number>.pdf in bucket polizas/<broker RUT>, fetched with SdtWS_Amazon using
 * the keys from prcobtenerdatosamazon. An empty answer, whether from a failed call or a missing
 * file, sends it to SOF: the URL_POLIZA parameter is filled with the number, "0" and a fresh token
 * from prcobtenertokensof, and the document is downloaded from there. Each outcome is logged
 * through logtxt.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Programs {
   public class prcobtenerpolizaamazon : GXProcedure
   {
      public prcobtenerpolizaamazon( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( string aP0_PolizaNumero ,
                           string aP1_RutCorredor ,
                           out string aP2_base64 )
      {
         this.AV9PolizaNumero = aP0_PolizaNumero;
         this.AV10RutCorredor = aP1_RutCorredor;
         this.AV15base64 = "" ;
         initialize();
         executePrivate();
         aP2_base64=this.AV15base64;
      }

      private void executePrivate( )
      {
         AV21Location = SoapParm.getlocation(context,"WS_Amazon") ;
         AV21Location.CancelOnError = 2 ;
         // For example, RUT 11 and number 702 give bucket polizas/11 and file POLIZA_702.pdf.
         AV17bucket = StringUtil.Format( "polizas/%1", AV10RutCorredor, "", "", "", "", "", "", "", "") ;
         AV11nombre_archivo = StringUtil.Format( "POLIZA_%1.pdf", AV9PolizaNumero, "", "", "", "", "", "", "", "") ;
         new prcobtenerdatosamazon(context ).execute( out  AV18SDTDatosAmazon) ;
         AV14WS_AmazonRespuesta = AV8WS_Amazon.descargar_archivo_s3(AV17bucket,  AV11nombre_archivo,  AV18SDTDatosAmazon.gxTpr_Accesskey,  AV18SDTDatosAmazon.gxTpr_Secretaccesskey);
         AV15base64 = AV14WS_AmazonRespuesta.gxTpr_Base64;
         // RTrim makes an answer of blanks alone count as empty too, so it also falls back to SOF.
         if ( String.IsNullOrEmpty(StringUtil.RTrim( AV15base64)) )
         {
            // Only a failed call is logged here; a call that worked but found no file goes to SOF
            // without logging the service's Mensaje.
            if ( context.GetSoapErr() != 0 )
            {
               new logtxt(context).execute( AV25Pgmname, "Error al obtener desde S3: "+context.GetSoapErrMsg( ));
            }
            new prcobtenerparametro(context ).execute( "SOF", "URL_POLIZA", out  AV19url_poliza) ;
            new prcobtenertokensof(context ).execute( out  AV22token) ;
            // URL_POLIZA is used as a template: %1 takes the number, %2 "0" and %3 the token, so a
            // template like .../poliza/%1-%2.pdf?token=%3 with 703 gives
            // .../poliza/703-0.pdf?token=<token>. An empty template stays empty, but the token has
            // already been fetched.
            AV19url_poliza = StringUtil.Format( AV19url_poliza, AV9PolizaNumero, "0", AV22token, "", "", "", "", "", "");
            if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV19url_poliza)) )
            {
               using ( System.Net.WebClient client = new System.Net.WebClient() )
               {
                  // DownloadData throws on an error status such as 404, which leaves this
                  // procedure with no log line and passes the exception to the caller.
                  AV15base64 = System.Convert.ToBase64String(client.DownloadData(AV19url_poliza));
               }
               new logtxt(context).execute( AV25Pgmname, StringUtil.Format( "PÓLIZA %1 OBTENIDA DESDE SOF", AV9PolizaNumero, "", "", "", "", "", "", "", ""));
            }
            else
            {
               new logtxt(context).execute( AV25Pgmname, "URL póliza vacía");
            }
         }
         else
         {
            new logtxt(context).execute( AV25Pgmname, StringUtil.Format( "PÓLIZA %1 OBTENIDA DESDE S3", AV9PolizaNumero, "", "", "", "", "", "", "", ""));
         }
         cleanup();
      }

      public override void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         AV19url_poliza = "";
         AV22token = "";
         AV8WS_Amazon = new SdtWS_Amazon(context);
         AV25Pgmname = "prcObtenerPolizaAmazon";
      }

      private string AV25Pgmname ;
      private string AV9PolizaNumero ;
      private string AV15base64 ;
      private string AV22token ;
      private string AV10RutCorredor ;
      private string AV17bucket ;
      private string AV11nombre_archivo ;
      private string AV19url_poliza ;
      private GxLocation AV21Location ;
      private SdtWS_AmazonRespuesta AV14WS_AmazonRespuesta ;
      private SdtSDTDatosAmazon AV18SDTDatosAmazon ;
      private SdtWS_Amazon AV8WS_Amazon ;
   }
}
