/*
 * Looks up one value of the Parametro table by system and code, with a parameterized query on the
 * Default connection string, and opens and closes its own connection on each call. ExecuteScalar
 * gives the first column of the first row, so with duplicate rows the value is whichever row the
 * server returns first. With no row it gives null, which Convert.ToString turns into an empty
 * string, and a NULL column (DBNull) also gives an empty string.
 */
using System;
using System.Configuration;
using GeneXus.Application;
using GeneXus.Procedure;
using MySqlConnector;
namespace GeneXus.Programs {
   public class prcobtenerparametro : GXProcedure
   {
      public prcobtenerparametro( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( string aP0_ParametroSistema ,
                           string aP1_ParametroCodigo ,
                           out string aP2_ParametroValor )
      {
         this.AV8ParametroSistema = aP0_ParametroSistema;
         this.AV9ParametroCodigo = aP1_ParametroCodigo;
         this.AV10ParametroValor = "" ;
         initialize();
         executePrivate();
         aP2_ParametroValor=this.AV10ParametroValor;
      }

      private void executePrivate( )
      {
         // A missing Default entry makes the indexer return null, so reading ConnectionString
         // throws NullReferenceException; connection and query errors also go to the caller.
         using ( MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Default"].ConnectionString) )
         {
            MySqlCommand command = new MySqlCommand("SELECT ParametroValor FROM Parametro WHERE ParametroSistema = @Sistema AND ParametroCodigo = @Codigo", connection);
            command.Parameters.AddWithValue("@Sistema", AV8ParametroSistema);
            command.Parameters.AddWithValue("@Codigo", AV9ParametroCodigo);
            connection.Open();
            AV10ParametroValor = Convert.ToString(command.ExecuteScalar());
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

      private string AV8ParametroSistema ;
      private string AV9ParametroCodigo ;
      private string AV10ParametroValor ;
   }
}
