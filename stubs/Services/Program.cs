// Stand-in for the two outside services that the program calls, which can't be had here:
// - WS_Amazon, the SOAP service over an S3 bucket: descargar_archivo_s3 answers the file
//   <folder>/s3/<bucket>/<nombre_archivo> in Base64, for its own key pair only.
// - SOF, the policy system: POST /token with its user and password gives a new token, and a GET
//   with ?token= of a token it gave serves the file of <folder>/sof at that path.
// Usage: Services.exe <folder> <WS_Amazon port> <SOF port> <access key> <secret access key> <SOF user> <SOF password>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace Services
{
   public static class Program
   {
      static readonly HashSet<string> tokens = new HashSet<string>();

      public static void Main(string[] args)
      {
         Start(args);
         Console.WriteLine("WS_Amazon on port " + args[1] + ", SOF on port " + args[2]);
         Thread.Sleep(Timeout.Infinite);
      }

      public static void Start(string[] args)
      {
         Listen(args[1], request => WsAmazon(request, args));
         Listen(args[2], request => Sof(request, args));
      }

      static void Listen(string port, Func<HttpListenerRequest, (int, byte[])> answer)
      {
         var listener = new HttpListener();
         listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
         listener.Start();
         new Thread(() =>
         {
            while (true)
            {
               HttpListenerContext call = listener.GetContext();
               (int status, byte[] body) = (500, null);
               try { (status, body) = answer(call.Request); }
               catch (Exception e) { body = Text(e.Message); }
               call.Response.StatusCode = status;
               call.Response.OutputStream.Write(body, 0, body.Length);
               call.Response.Close();
            }
         }) { IsBackground = true }.Start();
      }

      static (int, byte[]) WsAmazon(HttpListenerRequest request, string[] args)
      {
         var envelope = new XmlDocument();
         envelope.Load(request.InputStream);
         string Read(string name) => envelope.GetElementsByTagName(name)[0]?.InnerText ?? "";
         string file = Path.Combine(args[0], "s3", Read("bucket"), Read("nombre_archivo"));
         string base64 = "", mensaje = "";
         if (Read("AccessKey") != args[3] || Read("SecretAccessKey") != args[4])
            mensaje = "Access Denied";
         else if (!File.Exists(file))
            mensaje = "The specified key does not exist: " + Read("nombre_archivo");
         else
            base64 = Convert.ToBase64String(File.ReadAllBytes(file));
         return (200, Text("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><descargar_archivo_s3Response><Base64>" + base64
            + "</Base64><ExisteError>" + (mensaje != "" ? "true" : "false") + "</ExisteError><Mensaje>" + SecurityElement.Escape(mensaje)
            + "</Mensaje><Source>WS_Amazon</Source><StackTrace></StackTrace></descargar_archivo_s3Response></soap:Body></soap:Envelope>"));
      }

      static (int, byte[]) Sof(HttpListenerRequest request, string[] args)
      {
         if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/token")
         {
            var form = new StreamReader(request.InputStream).ReadToEnd().Split('&').Select(field => field.Split('='))
               .ToDictionary(field => field[0], field => WebUtility.UrlDecode(field[1]));
            if (form["usuario"] != args[5] || form["clave"] != args[6])
               return (401, Text("Usuario o clave incorrectos"));
            string token = Guid.NewGuid().ToString("N");
            tokens.Add(token);
            return (200, Text(token));
         }
         string file = Path.Combine(args[0], "sof", Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/'));
         if (!tokens.Contains(request.QueryString["token"] ?? ""))
            return (403, Text("Token no válido"));
         return File.Exists(file) ? (200, File.ReadAllBytes(file)) : (404, Text("No existe " + request.Url.AbsolutePath));
      }

      static byte[] Text(string text) => Encoding.UTF8.GetBytes(text);
   }
}
