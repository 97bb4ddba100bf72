/*
 * Calls descargar_archivo_s3 of the WS_Amazon SOAP service over HTTP and copies the answer's
 * fields into an SdtWS_AmazonRespuesta. The address comes from SoapParm.getlocation for the
 * context. The request envelope is built by joining strings, with each argument escaped by Parm,
 * and Read picks the fields out of the answer.
 */
using System;
using System.Security;
using System.Xml;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Programs {
   public class SdtWS_Amazon
   {
      public SdtWS_Amazon( IGxContext context )
      {
         this.context = context;
      }

      // A failed call is recorded in the context (GetSoapErr, GetSoapErrMsg) and gives an empty answer.
      public SdtWS_AmazonRespuesta descargar_archivo_s3( string bucket ,
                                                        string nombre_archivo ,
                                                        string AccessKey ,
                                                        string SecretAccessKey )
      {
         SdtWS_AmazonRespuesta respuesta = new SdtWS_AmazonRespuesta(context);
         GxLocation location = SoapParm.getlocation(context, "WS_Amazon");
         // The error state is reset before each call, so an error left by an earlier call on the
         // same context does not show after a later success.
         context.nSOAPErr = 0;
         context.sSOAPErrMsg = "";
         try
         {
            using ( System.Net.WebClient client = new System.Net.WebClient() )
            {
               client.Encoding = System.Text.Encoding.UTF8;
               client.Headers["Content-Type"] = "text/xml; charset=utf-8";
               client.Headers["SOAPAction"] = "descargar_archivo_s3";
               XmlDocument answer = new XmlDocument();
               answer.LoadXml(client.UploadString("http://"+location.Host+":"+location.Port+location.BaseUrl, "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><descargar_archivo_s3>"
                  +Parm("bucket", bucket)+Parm("nombre_archivo", nombre_archivo)+Parm("AccessKey", AccessKey)+Parm("SecretAccessKey", SecretAccessKey)
                  +"</descargar_archivo_s3></soap:Body></soap:Envelope>"));
               respuesta.gxTpr_Base64 = Read(answer, "Base64");
               // Only the exact text "true" sets the flag; "True" or "1" read as false.
               respuesta.gxTpr_Existeerror = Read(answer, "ExisteError") == "true";
               respuesta.gxTpr_Mensaje = Read(answer, "Mensaje");
               respuesta.gxTpr_Source = Read(answer, "Source");
               respuesta.gxTpr_Stacktrace = Read(answer, "StackTrace");
            }
         }
         catch ( Exception e )
         {
            context.nSOAPErr = 1;
            context.sSOAPErrMsg = e.Message;
         }
         return respuesta;
      }

      private static string Parm( string name ,
                                  string value )
      {
         // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities, so a name
         // like A&B stays valid XML. A null value gives null, which joins as empty.
         return "<"+name+">"+SecurityElement.Escape(value)+"</"+name+">";
      }

      private static string Read( XmlDocument answer ,
                                  string name )
      {
         // Elements are matched by qualified name anywhere in the answer, and the indexer gives
         // null when there is none, so a missing field reads as empty instead of throwing.
         return answer.GetElementsByTagName(name)[0]?.InnerText ?? "";
      }

      private IGxContext context ;
   }
}
