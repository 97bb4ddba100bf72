/*
 * Finds the folder the application runs from: a GxDirectory rooted at the context's physical path
 * gets this procedure's name as Source, its absolute name is read, and everything up to the last
 * path separator becomes ServerPath. Each entry point copies its arguments into fields, then
 * initialize builds the directory object, and executePrivate computes the path and finishes with
 * cleanup.
 */
using System;
using System.Threading;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Programs
{
   public class prcgetserverpath : GXProcedure
   {
      /// <summary>
      /// Standalone entry: this constructor owns a new context, so IsMain is true and cleanup
      /// closes that context's connections.
      /// </summary>
      public prcgetserverpath( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         IsMain = true ;
         context.SetDefaultTheme("WorkWithPlusTheme");
      }

      /// <summary>
      /// Nested entry: the caller's context is shared, and IsMain false keeps cleanup from closing
      /// connections the caller still uses.
      /// </summary>
      public prcgetserverpath( IGxContext context )
      {
         this.context = context;	
         IsMain = false ;
      }

      public void release( )
      {
      }

      /// <summary>
      /// Both arguments are ref, so on a read error ServerPath comes back exactly as the caller
      /// passed it.
      /// </summary>
      public void execute( ref string aP0_ProgramName ,
                           ref string aP1_ServerPath )
      {
         this.AV11ProgramName = aP0_ProgramName;
         this.AV12ServerPath = aP1_ServerPath;
         initialize();
         executePrivate();
         aP0_ProgramName=this.AV11ProgramName;
         aP1_ServerPath=this.AV12ServerPath;
      }

      public string executeUdp( ref string aP0_ProgramName )
      {
         execute(ref aP0_ProgramName, ref aP1_ServerPath);
         return AV12ServerPath ;
      }

      public void executeSubmit( ref string aP0_ProgramName ,
                                 ref string aP1_ServerPath )
      {
         prcgetserverpath objprcgetserverpath;
         objprcgetserverpath = new prcgetserverpath();
         objprcgetserverpath.AV11ProgramName = aP0_ProgramName;
         objprcgetserverpath.AV12ServerPath = aP1_ServerPath;
         objprcgetserverpath.context.SetSubmitInitialConfig(context);
         objprcgetserverpath.initialize();
         // The work runs on a thread-pool thread with the caller's culture, and this method
         // returns without waiting for it.
         System.Threading.ThreadPool.QueueUserWorkItem( GXProcedure.PropagateCulture(new WaitCallback(executePrivateCatch)), objprcgetserverpath);
         aP0_ProgramName=this.AV11ProgramName;
         aP1_ServerPath=this.AV12ServerPath;
      }

      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((prcgetserverpath)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Upgrades for Test", e);
            throw e;
         }
      }

      private void executePrivate( )
      {
         AV8Dir.Source = AV15Pgmname;
         AV9Directory = AV8Dir.GetAbsoluteName();
         // On failure the error text goes to the message list and the procedure stops before
         // ServerPath is set.
         if ( AV8Dir.ErrCode != 0 )
         {
            GX_msglist.addItem("No se puede leer el directorio");
            GX_msglist.addItem(AV8Dir.ErrDescription);
            cleanup();
            return  ;
         }
         else
         {
            // The reverse search starts at the end (-1) and yields a 1-based position; for
            // /app/web/prcGetServerPath that is 9, so Substring(…, 1, 9) keeps /app/web/ with its
            // trailing separator.
            AV10LastIndex = (short)(StringUtil.StringSearchRev( AV9Directory, System.IO.Path.DirectorySeparatorChar.ToString(), -1));
            AV12ServerPath = StringUtil.Substring( AV9Directory, 1, AV10LastIndex);
            cleanup();
         }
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
         AV8Dir = new GxDirectory(context.GetPhysicalPath());
         AV9Directory = "";
         AV15Pgmname = "prcGetServerPath";
         context.Gx_err = 0;
      }

      private short AV10LastIndex ;
      private string AV11ProgramName ;
      private string AV12ServerPath ;
      private string AV15Pgmname ;
      private string AV9Directory ;
      private string aP0_ProgramName ;
      private string aP1_ServerPath ;
      private GxDirectory AV8Dir ;
   }
}
