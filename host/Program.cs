// The program's start: does the web host's part for the REST service prcobtenerurlpoliza_services
// (POST rest/prcobtenerurlpoliza) and serves the files under the program's folder, such as the
// PublicTempStorage documents whose URL the service gives. Its address is HostUrl of the config file.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using GeneXus.Application;
using GeneXus.Programs;

namespace Host
{
   public static class Program
   {
      /// <summary>
      /// Start returns once the listener thread runs, and that thread is a background thread, which
      /// would not keep the process alive on its own; the endless sleep does that.
      /// </summary>
      public static void Main()
      {
         Start();
         Console.WriteLine("Listening at " + ConfigurationManager.AppSettings["HostUrl"]);
         Thread.Sleep(Timeout.Infinite);
      }

      /// <summary>
      /// Start sets this from prcgetserverpath, and Serve puts it in front of every request path;
      /// it stays empty until Start has run.
      /// </summary>
      static string serverPath = "";

      public static void Start()
      {
         string programName = "Host";
         new prcgetserverpath(new GxContext()).execute(ref programName, ref serverPath);
         var listener = new HttpListener();
         listener.Prefixes.Add(ConfigurationManager.AppSettings["HostUrl"]);
         listener.Start();
         new Thread(() =>
         {
            // Requests are handled one at a time on this thread, so a slow service call holds up
            // every request behind it.
            while (true)
               Serve(listener.GetContext());
         }) { IsBackground = true }.Start();
      }

      static void Serve(HttpListenerContext call)
      {
         var json = new JavaScriptSerializer();
         // The leading slash is dropped so the path joins the folder: with serverPath C:\app\ a
         // GET of /PublicTempStorage/a.pdf reads C:\app\PublicTempStorage/a.pdf.
         string file = serverPath + Uri.UnescapeDataString(call.Request.Url.AbsolutePath).TrimStart('/');
         byte[] body = new byte[0];
         // The 404 stays for any request that is neither the service POST nor a GET of an existing
         // file.
         call.Response.StatusCode = 404;
         try
         {
            if (call.Request.HttpMethod == "POST" && call.Request.Url.AbsolutePath == "/rest/prcobtenerurlpoliza")
            {
               var parms = json.Deserialize<Dictionary<string, object>>(new StreamReader(call.Request.InputStream).ReadToEnd());
               // A missing key throws KeyNotFoundException and a value of the wrong JSON type
               // throws InvalidCastException, and both end in the 500 branch with the exception
               // message as the body.
               new prcobtenerurlpoliza_services().execute((string)parms["auxPolizaNumero"], (bool)parms["PolizaReaseguroFacultativo"], (string)parms["RutCorredor"], out string url_doc, out string MsjError, out short tipo);
               body = Encoding.UTF8.GetBytes(json.Serialize(new { url_doc, MsjError, tipo }));
               call.Response.ContentType = "application/json";
               call.Response.StatusCode = 200;
            }
            else if (call.Request.HttpMethod == "GET" && File.Exists(file))
            {
               body = File.ReadAllBytes(file);
               call.Response.StatusCode = 200;
            }
         }
         catch (Exception e)
         {
            body = Encoding.UTF8.GetBytes(e.Message);
            call.Response.StatusCode = 500;
         }
         // The body is written for every outcome, and closing the response sends it and ends the
         // call.
         call.Response.OutputStream.Write(body, 0, body.Length);
         call.Response.Close();
      }
   }
}
