/*
 * Gets a new SOF token on each call. It reads URL_TOKEN, USUARIO and CLAVE of system SOF from
 * Parametro, posts usuario and clave as a URL-encoded form to that URL, and returns the body read
 * as UTF-8.
 */
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
   public class prcobtenertokensof : GXProcedure
   {
      public prcobtenertokensof( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( out string aP0_token )
      {
         this.AV11token = "" ;
         initialize();
         executePrivate();
         aP0_token=this.AV11token;
      }

      private void executePrivate( )
      {
         new prcobtenerparametro(context ).execute( "SOF", "URL_TOKEN", out  AV8url_token) ;
         new prcobtenerparametro(context ).execute( "SOF", "USUARIO", out  AV9usuario) ;
         new prcobtenerparametro(context ).execute( "SOF", "CLAVE", out  AV10clave) ;
         using ( System.Net.WebClient client = new System.Net.WebClient() )
         {
            // UploadValues sends a form POST, and an error status such as 401 throws WebException
            // to the caller instead of returning a token.
            byte[] tokenBytes = client.UploadValues(AV8url_token, new System.Collections.Specialized.NameValueCollection { { "usuario", AV9usuario }, { "clave", AV10clave } });
            // Trim removes surrounding whitespace and line breaks, so a body of "abc\n" gives the
            // token abc.
            AV11token = System.Text.Encoding.UTF8.GetString(tokenBytes).Trim();
         }
         cleanup();
      }

      public override void cleanup( )
      {
         exitApplication();
      }

      public override void initialize( )
      {
      }

      private string AV8url_token ;
      private string AV9usuario ;
      private string AV10clave ;
      private string AV11token ;
   }
}
