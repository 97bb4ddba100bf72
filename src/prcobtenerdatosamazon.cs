/*
 * Reads the S3 key pair from Parametro through prcobtenerparametro, under system AMAZON with codes
 * ACCESS_KEY and SECRET_ACCESS_KEY, and returns it in a new SdtSDTDatosAmazon. A code with no row
 * gives an empty key.
 */
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   public class prcobtenerdatosamazon : GXProcedure
   {
      public prcobtenerdatosamazon( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( out SdtSDTDatosAmazon aP0_SDTDatosAmazon )
      {
         this.AV8SDTDatosAmazon = new SdtSDTDatosAmazon(context) ;
         initialize();
         executePrivate();
         aP0_SDTDatosAmazon=this.AV8SDTDatosAmazon;
      }

      private void executePrivate( )
      {
         // GXt_char1 is reused for both reads, so each value is copied out before the next call
         // overwrites it.
         new prcobtenerparametro(context ).execute( "AMAZON", "ACCESS_KEY", out  GXt_char1) ;
         AV8SDTDatosAmazon.gxTpr_Accesskey = GXt_char1;
         new prcobtenerparametro(context ).execute( "AMAZON", "SECRET_ACCESS_KEY", out  GXt_char1) ;
         AV8SDTDatosAmazon.gxTpr_Secretaccesskey = GXt_char1;
         cleanup();
      }

      public override void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         GXt_char1 = "";
      }

      private string GXt_char1 ;
      private SdtSDTDatosAmazon AV8SDTDatosAmazon ;
   }
}
