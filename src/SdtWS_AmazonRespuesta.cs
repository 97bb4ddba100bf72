/*
 * Holds the fields that SdtWS_Amazon reads from a descargar_archivo_s3 answer; the strings start
 * empty and the flag false, as a failed call leaves them.
 */
using GeneXus.Application;
namespace GeneXus.Programs {
   public class SdtWS_AmazonRespuesta
   {
      public SdtWS_AmazonRespuesta( IGxContext context )
      {
      }

      public string gxTpr_Base64 { get; set; } = "";
      public bool gxTpr_Existeerror { get; set; }
      public string gxTpr_Mensaje { get; set; } = "";
      public string gxTpr_Source { get; set; } = "";
      public string gxTpr_Stacktrace { get; set; } = "";
   }
}
