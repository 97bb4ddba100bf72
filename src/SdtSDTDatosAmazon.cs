/*
 * Carries the key pair that prcobtenerdatosamazon fills and that the S3 download sends.
 */
using GeneXus.Application;
namespace GeneXus.Programs {
   public class SdtSDTDatosAmazon
   {
      public SdtSDTDatosAmazon( IGxContext context )
      {
      }

      public string gxTpr_Accesskey { get; set; } = "";
      public string gxTpr_Secretaccesskey { get; set; } = "";
   }
}
