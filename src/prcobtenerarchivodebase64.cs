/*
 * Decodes a Base64 document and saves it as a new PDF under PublicTempStorage in the server
 * folder, then gives back its path relative to that folder, which the host serves by GET. Each
 * call writes a new file named by a fresh GUID, so calls don't overwrite one another, and nothing
 * here removes the files.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   public class prcobtenerarchivodebase64 : GXProcedure
   {
      public prcobtenerarchivodebase64( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( string aP0_base64 ,
                           out string aP1_url )
      {
         this.AV8base64 = aP0_base64;
         this.AV9url = "" ;
         initialize();
         executePrivate();
         aP1_url=this.AV9url;
      }

      private void executePrivate( )
      {
         new prcgetserverpath(context ).execute( ref  AV12Pgmname, ref  AV10ServerPath) ;
         try
         {
            // Only a malformed string is caught and gives an empty url. An empty string decodes to
            // zero bytes and still writes an empty file, and disk errors go to the caller.
            byte[] documentBytes = System.Convert.FromBase64String(AV8base64);
            // The forward slashes let the same text serve as a URL suffix, e.g.
            // PublicTempStorage/<32 hex digits>.pdf.
            AV11NombreArchivo = "PublicTempStorage/"+Guid.NewGuid().ToString("N")+".pdf";
            System.IO.Directory.CreateDirectory(AV10ServerPath+"PublicTempStorage");
            System.IO.File.WriteAllBytes(AV10ServerPath+AV11NombreArchivo, documentBytes);
            AV9url = AV11NombreArchivo;
         }
         catch ( FormatException )
         {
            AV9url = "";
         }
         cleanup();
      }

      public override void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
         AV10ServerPath = "";
         AV11NombreArchivo = "";
         AV12Pgmname = "prcObtenerArchivoDeBase64";
      }

      private string AV8base64 ;
      private string AV9url ;
      private string AV10ServerPath ;
      private string AV11NombreArchivo ;
      private string AV12Pgmname ;
   }
}
