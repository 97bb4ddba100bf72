/*
 * Writes one log line through logtxt under the fixed name DebugLog2, so its entries end in
 * "DebugLog2: <text>". execute stores the text, initialize sets the name, and then executePrivate
 * makes the call.
 */
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   public class debuglog2 : GXProcedure
   {
      public debuglog2( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( string aP0_Texto )
      {
         this.AV8Texto = aP0_Texto;
         initialize();
         executePrivate();
      }

      private void executePrivate( )
      {
         new logtxt(context).execute( AV9Pgmname, AV8Texto);
         cleanup();
      }

      public override void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         AV9Pgmname = "DebugLog2";
      }

      private string AV8Texto ;
      private string AV9Pgmname ;
   }
}
