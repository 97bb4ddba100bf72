/*
 * Appends one line to log.txt, made of the local time, the program name and the text, in the
 * folder that prcgetserverpath gives for that name. The name is passed by ref, so any change
 * prcgetserverpath makes to it also shows in the line.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   public class logtxt : GXProcedure
   {
      public logtxt( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( string aP0_ProgramName ,
                           string aP1_Texto )
      {
         this.AV8ProgramName = aP0_ProgramName;
         this.AV9Texto = aP1_Texto;
         initialize();
         executePrivate();
      }

      private void executePrivate( )
      {
         new prcgetserverpath(context ).execute( ref  AV8ProgramName, ref  AV10ServerPath) ;
         // AppendAllText creates log.txt when it is missing, but the folder must already exist.
         System.IO.File.AppendAllText(AV10ServerPath+"log.txt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" "+AV8ProgramName+": "+AV9Texto+Environment.NewLine);
         cleanup();
      }

      public override void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         AV10ServerPath = "";
      }

      private string AV8ProgramName ;
      private string AV9Texto ;
      private string AV10ServerPath ;
   }
}
