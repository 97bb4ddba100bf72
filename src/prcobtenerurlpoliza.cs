/*
               File: PrcObtenerURLPoliza
        Description: Obtener URL Poliza
       Generated on: 31/12/2023 19:32:20.60
       Program type: Callable routine
          Main DBMS: Aurora
*/
using System;
using System.Threading;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Programs {
   /// <summary>
   /// Turns a policy reference string into a document URL. Only a single, non-facultative reference
   /// is looked up. tipo reports the outcome: 0 when nothing was found (MsjError says why), 1 when
   /// url_doc is set, and 2 for a comma-separated list.
   /// </summary>
   public class prcobtenerurlpoliza : GXProcedure
   {
      public prcobtenerurlpoliza( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         IsMain = true ;
         context.SetDefaultTheme("WorkWithPlusTheme");
      }

      public prcobtenerurlpoliza( IGxContext context )
      {
         this.context = context;	
         IsMain = false ;
      }

      public void release( )
      {
      }

      /// <summary>
      /// All three outputs start empty or zero, so each path only needs to set what it produces.
      /// </summary>
      public void execute( string aP0_auxPolizaNumero ,
                           bool aP1_PolizaReaseguroFacultativo ,
                           string aP2_RutCorredor ,
                           out string aP3_url_doc ,
                           out string aP4_MsjError ,
                           out short aP5_tipo )
      {
         this.AV17auxPolizaNumero = aP0_auxPolizaNumero;
         this.AV14PolizaReaseguroFacultativo = aP1_PolizaReaseguroFacultativo;
         this.AV9RutCorredor = aP2_RutCorredor;
         this.AV12url_doc = "" ;
         this.AV13MsjError = "" ;
         this.AV16tipo = 0 ;
         initialize();
         executePrivate();
         aP3_url_doc=this.AV12url_doc;
         aP4_MsjError=this.AV13MsjError;
         aP5_tipo=this.AV16tipo;
      }

      /// <summary>
      /// This variant returns tipo and keeps url_doc and MsjError as out parameters.
      /// </summary>
      public short executeUdp( string aP0_auxPolizaNumero ,
                               bool aP1_PolizaReaseguroFacultativo ,
                               string aP2_RutCorredor ,
                               out string aP3_url_doc ,
                               out string aP4_MsjError )
      {
         execute(aP0_auxPolizaNumero, aP1_PolizaReaseguroFacultativo, aP2_RutCorredor, out aP3_url_doc, out aP4_MsjError, out aP5_tipo);
         return AV16tipo ;
      }

      public void executeSubmit( string aP0_auxPolizaNumero ,
                                 bool aP1_PolizaReaseguroFacultativo ,
                                 string aP2_RutCorredor ,
                                 out string aP3_url_doc ,
                                 out string aP4_MsjError ,
                                 out short aP5_tipo )
      {
         prcobtenerurlpoliza objprcobtenerurlpoliza;
         objprcobtenerurlpoliza = new prcobtenerurlpoliza();
         objprcobtenerurlpoliza.AV17auxPolizaNumero = aP0_auxPolizaNumero;
         objprcobtenerurlpoliza.AV14PolizaReaseguroFacultativo = aP1_PolizaReaseguroFacultativo;
         objprcobtenerurlpoliza.AV9RutCorredor = aP2_RutCorredor;
         objprcobtenerurlpoliza.AV12url_doc = "" ;
         objprcobtenerurlpoliza.AV13MsjError = "" ;
         objprcobtenerurlpoliza.AV16tipo = 0 ;
         objprcobtenerurlpoliza.context.SetSubmitInitialConfig(context);
         objprcobtenerurlpoliza.initialize();
         // The copy runs on a thread-pool thread with the caller's culture propagated, and this
         // method returns without waiting for it.
         System.Threading.ThreadPool.QueueUserWorkItem( GXProcedure.PropagateCulture(new WaitCallback(executePrivateCatch)), objprcobtenerurlpoliza);
         aP3_url_doc=this.AV12url_doc;
         aP4_MsjError=this.AV13MsjError;
         aP5_tipo=this.AV16tipo;
      }

      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((prcobtenerurlpoliza)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Upgrades for Test", e);
            throw e;
         }
      }

      private void executePrivate( )
      {
         AV11base64 = "";
         // GxRegex.Split takes a pattern, but ',' and '-' are plain characters in one. For
         // example, '1-0,2-0' gives two items and ends with tipo 2, with no lookup and no message.
         AV8cPolizaNumero = GxRegex.Split(AV17auxPolizaNumero,",");
         new logtxt(context).execute( AV20Pgmname, "&cPolizaNumero: "+AV8cPolizaNumero.ToJSonString(false));
         // The second trace logs the item count, which decides between the single and the list
         // branch.
         new logtxt(context).execute( AV20Pgmname, "&cPolizaNumero: "+StringUtil.Str( AV8cPolizaNumero.Count, 9, 0));
         AV16tipo = 0;
         if ( AV8cPolizaNumero.Count == 1 )
         {
            if ( ! AV14PolizaReaseguroFacultativo )
            {
               // The original string is split again on '-', not the comma result. '5001-3' gives
               // [5001, 3], while a value with no hyphen or with two hyphens ends with the (s-)
               // message.
               AV8cPolizaNumero = GxRegex.Split(AV17auxPolizaNumero,"-");
               new logtxt(context).execute( AV20Pgmname, "PolizaNumero: "+AV17auxPolizaNumero);
               new logtxt(context).execute( AV20Pgmname, "&cPolizaNumero: "+AV8cPolizaNumero.ToJSonString(false));
               if ( AV8cPolizaNumero.Count == 2 )
               {
                  // Items are 1-based. Only the exact text '0' takes this branch. '00' falls to
                  // the next branch, where Val still yields 0 and the plain policy lookup runs,
                  // but a miss there reports the endorsement message.
                  if ( StringUtil.StrCmp(AV8cPolizaNumero.Item(2), "0") == 0 )
                  {
                     AV10PolizaNumero = AV8cPolizaNumero.Item(1);
                     // prcobtenerpolizaamazon returns the whole policy as Base64, and
                     // prcobtenerarchivodebase64 produces url_doc from it. An empty Base64 and an
                     // empty URL are both reported as not found.
                     new prcobtenerpolizaamazon(context ).execute( AV10PolizaNumero, AV9RutCorredor, out  AV11base64) ;
                     if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV11base64)) )
                     {
                        new prcobtenerarchivodebase64(context ).execute( AV11base64, out  AV12url_doc) ;
                        if ( String.IsNullOrEmpty(StringUtil.RTrim( AV12url_doc)) )
                        {
                           AV13MsjError = "Póliza no encontrada";
                        }
                        else
                        {
                           AV16tipo = 1;
                        }
                     }
                     else
                     {
                        AV13MsjError = "Póliza no encontrada";
                     }
                  }
                  else
                  {
                     AV10PolizaNumero = AV8cPolizaNumero.Item(1);
                     // The endorsement text is parsed with '.' as decimal separator and narrowed
                     // to short for the call. For '5001-3' this calls prcobtenerpolizaendosoamazon
                     // with 5001 and 3.
                     AV15PolizaEndosoNumeros = (int)(NumberUtil.Val( AV8cPolizaNumero.Item(2), "."));
                     if ( AV15PolizaEndosoNumeros == 0 )
                     {
                        new prcobtenerpolizaamazon(context ).execute( AV10PolizaNumero, AV9RutCorredor, out  AV11base64) ;
                     }
                     else
                     {
                        new prcobtenerpolizaendosoamazon(context ).execute( AV10PolizaNumero, (short)(AV15PolizaEndosoNumeros), AV9RutCorredor, out  AV11base64) ;
                     }
                     if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV11base64)) )
                     {
                        new prcobtenerarchivodebase64(context ).execute( AV11base64, out  AV12url_doc) ;
                        if ( String.IsNullOrEmpty(StringUtil.RTrim( AV12url_doc)) )
                        {
                           AV13MsjError = "Póliza endoso no encontrada";
                        }
                        else
                        {
                           AV16tipo = 1;
                        }
                     }
                     else
                     {
                        AV13MsjError = "Póliza endoso no encontrada";
                     }
                  }
               }
               else
               {
                  AV13MsjError = "Póliza no encontrada (s-)";
               }
            }
            else
            {
               // Facultative policies are not looked up, and tipo stays 0.
               AV13MsjError = "Facultativo";
            }
         }
         else
         {
            // A list of several references is left to the caller: only tipo 2 comes back, with no
            // URL or message.
            AV16tipo = 2;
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
         AV11base64 = "";
         // initialize resets the Base64 buffer, the split collection and the policy number. The
         // name set next prefixes every log line.
         AV8cPolizaNumero = new GxSimpleCollection<string>();
         AV10PolizaNumero = "";
         AV20Pgmname = "prcObtenerURLPoliza";
         context.Gx_err = 0;
      }

      private short AV16tipo ;
      private int AV15PolizaEndosoNumeros ;
      private string AV20Pgmname ;
      private bool AV14PolizaReaseguroFacultativo ;
      private string AV17auxPolizaNumero ;
      private string AV11base64 ;
      private string AV10PolizaNumero ;
      private string AV9RutCorredor ;
      private string AV12url_doc ;
      private string AV13MsjError ;
      private string aP3_url_doc ;
      private string aP4_MsjError ;
      private short aP5_tipo ;
      private GxSimpleCollection<string> AV8cPolizaNumero ;
   }

   /// <summary>
   /// Exposes the procedure as a REST POST at the service root, taking wrapped parameters and
   /// answering in JSON. Multiple concurrency lets calls run in parallel, and each call builds its
   /// own worker.
   /// </summary>
   [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
   [ServiceContract(Namespace = "GeneXus.Programs.prcobtenerurlpoliza_services")]
   [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
   public class prcobtenerurlpoliza_services : GxRestService
   {
      [OperationContract]
      [WebInvoke(Method = "POST" , BodyStyle = WebMessageBodyStyle.Wrapped , ResponseFormat = WebMessageFormat.Json, UriTemplate = "/")]

      public void execute( string auxPolizaNumero ,
                           bool PolizaReaseguroFacultativo ,
                           string RutCorredor ,
                           out string url_doc ,
                           out string MsjError ,
                           out short tipo )
      {
         // The outputs get defaults first, so a rejected request or an exception still returns
         // defined values.
         url_doc = "" ;
         MsjError = "" ;
         tipo = 0 ;
         try
         {
            // When ProcessHeaders rejects the call, the defaults are returned and no worker runs.
            if ( ! ProcessHeaders("prcobtenerurlpoliza") )
            {
               return  ;
            }
            prcobtenerurlpoliza worker = new prcobtenerurlpoliza(context);
            // RunAsMain decides whether the worker's cleanup closes connections of the shared
            // context.
            worker.IsMain = RunAsMain;
            worker.execute(auxPolizaNumero,PolizaReaseguroFacultativo,RutCorredor, out url_doc, out MsjError, out tipo );
            worker.cleanup( );
         }
         catch ( Exception e )
         {
            // Any exception from the worker is handed to WebException, and the finally block runs
            // the service's Cleanup in every case.
            WebException(e);
         }
         finally
         {
            Cleanup();
         }
      }

   }
}
