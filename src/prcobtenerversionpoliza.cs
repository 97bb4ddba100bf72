/*
 * Finds the version of one endorsement of a policy in PolizaEndoso, by policy number and
 * endorsement number, with a parameterized query on the Default connection string and one
 * connection per call. Connection and query errors go to the caller.
 */
using System;
using System.Configuration;
using GeneXus.Application;
using GeneXus.Procedure;
using MySqlConnector;
namespace GeneXus.Programs {
   public class prcobtenerversionpoliza : GXProcedure
   {
      public prcobtenerversionpoliza( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( long aP0_PolizaNumero ,
                           string aP1_PolizaEndosoNumeros ,
                           out long aP2_PolizaVersion )
      {
         this.AV8PolizaNumero = aP0_PolizaNumero;
         this.AV9PolizaEndosoNumeros = aP1_PolizaEndosoNumeros;
         this.AV10PolizaVersion = 0 ;
         initialize();
         executePrivate();
         aP2_PolizaVersion=this.AV10PolizaVersion;
      }

      private void executePrivate( )
      {
         using ( MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Default"].ConnectionString) )
         {
            MySqlCommand command = new MySqlCommand("SELECT PolizaVersion FROM PolizaEndoso WHERE PolizaNumero = @PolizaNumero AND PolizaEndosoNumeros = @PolizaEndosoNumeros", connection);
            command.Parameters.AddWithValue("@PolizaNumero", AV8PolizaNumero);
            command.Parameters.AddWithValue("@PolizaEndosoNumeros", AV9PolizaEndosoNumeros);
            connection.Open();
            // ExecuteScalar gives null when no row matches, and Convert.ToInt64(null) is 0, so a
            // missing endorsement gives version 0. A NULL column comes back as DBNull, and
            // Convert.ToInt64 throws InvalidCastException on it.
            AV10PolizaVersion = Convert.ToInt64(command.ExecuteScalar());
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

      private long AV8PolizaNumero ;
      private string AV9PolizaEndosoNumeros ;
      private long AV10PolizaVersion ;
   }
}
