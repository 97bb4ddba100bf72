using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;
using GeneXus.Application;
using GeneXus.Programs;
using GeneXus.Utils;
using MySqlConnector;
using Xunit;

// Runs with MariaDB and the program's schema loaded (setup.sh); starts the stand-ins and the host itself.
public class Tests
{
   /// <summary>
   /// Each run gets a fresh folder, so files left by an earlier run cannot answer in this one.
   /// </summary>
   static readonly string Folder = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
   static readonly string HostUrl = ConfigurationManager.AppSettings["HostUrl"];
   /// <summary>
   /// The path ends with exactly one separator, the form that serverPath is checked against and
   /// that returned url values are joined to.
   /// </summary>
   static readonly string ServerPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

   static Tests()
   {
      Services.Program.Start(new[] { Folder, "8181", "8182", "program-access-key", "program-secret-key", "program", "sof-clave" });
      Host.Program.Start();
   }

   // A document of the stand-ins' folder, for broker 11.
   static byte[] Document(string path, int length = 64)
   {
      // Random contents make each document distinct, so comparing bytes proves which file was
      // served; a length of 0 writes an empty file.
      var bytes = new byte[length];
      new Random().NextBytes(bytes);
      Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, path)));
      File.WriteAllBytes(Path.Combine(Folder, path), bytes);
      return bytes;
   }

   [Fact]
   public void ServerPathIsTheProgramFolder()
   {
      string name = "", serverPath = "";
      new prcgetserverpath(new GxContext()).execute(ref name, ref serverPath);
      Assert.Equal(ServerPath, serverPath);
   }

   [Theory]
   [InlineData("1,2", false, "", 2)]
   [InlineData("5-0", true, "Facultativo", 0)]
   [InlineData("123", false, "Póliza no encontrada (s-)", 0)]
   [InlineData("705-0", false, "Póliza no encontrada", 0)]
   [InlineData("706-1", false, "Póliza endoso no encontrada", 0)]
   public void UrlPolizaWithoutDocument(string numero, bool facultativo, string msjError, short tipo)
   {
      // This creates empty SOF files for policy 705-0 and endorsement 706-0, and every case still
      // expects an empty url.
      Document("sof/poliza/705-0.pdf", 0);
      Document("sof/endoso/706-0.pdf", 0);
      // Each row gives the number, the facultative flag, the expected message and tipo, and every
      // row expects an empty url.
      new prcobtenerurlpoliza(new GxContext()).execute(numero, facultativo, "11", out string url, out string msj, out short t);
      Assert.Equal((msjError, tipo, ""), (msj, t, url));
   }

   [Theory]
   [InlineData("703-0", "sof/poliza/703-0.pdf")]
   [InlineData("704-4", "s3/polizas/11/ENDOSO_704_4.pdf")]
   public void UrlPolizaWritesTheDocument(string numero, string path)
   {
      // For 704-4 the document is in S3 as ENDOSO_704_4.pdf of broker 11, and for 703-0 it is in
      // SOF. Either way tipo must be 1, and the file at the returned url must hold the same bytes.
      byte[] document = Document(path);
      new prcobtenerurlpoliza(new GxContext()).execute(numero, false, "11", out string url, out string msj, out short tipo);
      Assert.Equal((short)1, tipo);
      Assert.Equal(document, File.ReadAllBytes(ServerPath + url));
   }

   // The version of an endorsement, in the policy system's table.
   static void Version(int numero, string endoso, int version)
   {
      using (var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Default"].ConnectionString))
      {
         // REPLACE first deletes any row with the same primary or unique key, so a rerun doesn't
         // fail on a duplicate. VALUES relies on the table's column order: number, endorsement,
         // version.
         var command = new MySqlCommand("REPLACE INTO PolizaEndoso VALUES (@Numero, @Endoso, @Version)", connection);
         command.Parameters.AddWithValue("@Numero", numero);
         command.Parameters.AddWithValue("@Endoso", endoso);
         command.Parameters.AddWithValue("@Version", version);
         connection.Open();
         command.ExecuteNonQuery();
      }
   }

   [Fact]
   public void EndosoFromSofByVersionWhenS3HasNone()
   {
      // This is version 5 of endorsement 3 of policy 700. No S3 file exists, so the document must
      // come from sof/endoso/700-5.pdf, which is named by version and not by endorsement number.
      Version(700, "3", 5);
      byte[] document = Document("sof/endoso/700-5.pdf");
      new prcobtenerpolizaendosoamazon(new GxContext()).execute("700", 3, "11", out string base64);
      Assert.Equal(Convert.ToBase64String(document), base64);
      // The log must show the SOF path with the token written as ****.
      Assert.Contains("/endoso/700-5.pdf?token=****", File.ReadAllText(ServerPath + "log.txt"));
   }

   [Fact]
   public void EndosoFromSofWhenWsAmazonDoesNotAnswer()
   {
      var context = new GxContext();
      // getlocation keeps one location per context, so this sends only this context's WS_Amazon
      // calls to port 1, where nothing is expected to listen.
      SoapParm.getlocation(context, "WS_Amazon").Port = 1;
      Version(701, "2", 7);
      // A poliza file 701-2 also exists, yet the endorsement file of version 7 must be the one
      // returned.
      Document("sof/poliza/701-2.pdf");
      byte[] document = Document("sof/endoso/701-7.pdf");
      new prcobtenerpolizaendosoamazon(context).execute("701", 2, "11", out string base64);
      Assert.Equal(Convert.ToBase64String(document), base64);
      // The failed S3 call stays recorded in the context after the SOF fallback succeeds.
      Assert.NotEqual(0, context.GetSoapErr());
   }

   [Fact]
   public void RestServiceGivesTheDocument()
   {
      byte[] document = Document("s3/polizas/11/POLIZA_702.pdf");
      var client = new WebClient();
      string answer = client.UploadString(HostUrl + "rest/prcobtenerurlpoliza", "{\"auxPolizaNumero\":\"702-0\",\"PolizaReaseguroFacultativo\":false,\"RutCorredor\":\"11\"}");
      var fields = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(answer);
      // JavaScriptSerializer reads the short tipo back as an int, which is why it is compared with
      // 1.
      Assert.Equal(1, fields["tipo"]);
      // url_doc is relative to the host root, so HostUrl plus url_doc fetches the saved file by
      // GET.
      Assert.Equal(document, client.DownloadData(HostUrl + fields["url_doc"]));
   }

   [Fact]
   public void RestServiceAnswers500WhenSofFails()
   {
      // No SOF file exists for 707-0, so SOF answers 404. The host then returns 500 with the
      // exception message, which contains "(404)".
      var error = Assert.Throws<WebException>(() => new WebClient().UploadString(HostUrl + "rest/prcobtenerurlpoliza", "{\"auxPolizaNumero\":\"707-0\",\"PolizaReaseguroFacultativo\":false,\"RutCorredor\":\"11\"}"));
      Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)error.Response).StatusCode);
      Assert.Contains("(404)", new StreamReader(error.Response.GetResponseStream()).ReadToEnd());
   }
}
