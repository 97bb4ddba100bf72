// Stand-in for the GeneXus runtime (not served by any registry): the context, the procedure
// base class and the REST service base class, with only the members that the program calls.
using System;
using System.ServiceModel;
using System.Threading;
using GeneXus.Application;
using GeneXus.Utils;

namespace GeneXus.Application
{
   public interface IGxContext
   {
      short Gx_err { get; set; }
      LocalUtil localUtil { get; }
      short nSOAPErr { get; set; }
      string sSOAPErrMsg { get; set; }
      void SetDefaultTheme(string theme);
      void SetSubmitInitialConfig(IGxContext context);
      void CloseConnections();
      string GetPhysicalPath();
      short GetSoapErr();
      string GetSoapErrMsg();
   }

   // Each procedure opens and closes its own database connection, so a context holds none.
   public class GxContext : IGxContext
   {
      public short Gx_err { get; set; }
      public LocalUtil localUtil { get; } = new LocalUtil();
      public short nSOAPErr { get; set; }
      public string sSOAPErrMsg { get; set; } = "";
      public void SetDefaultTheme(string theme) { }
      public void SetSubmitInitialConfig(IGxContext context) { }
      public void CloseConnections() { }
      public string GetPhysicalPath() => AppDomain.CurrentDomain.BaseDirectory;
      public short GetSoapErr() => nSOAPErr;
      public string GetSoapErrMsg() => sSOAPErrMsg;
   }

   public class GxRestService
   {
      protected IGxContext context = new GxContext();
      protected bool RunAsMain = true;
      protected bool ProcessHeaders(string name) => true;
      protected void WebException(Exception e) => throw new FaultException(e.Message);
      protected void Cleanup() => context.CloseConnections();
   }
}

namespace GeneXus.Procedure
{
   public abstract class GXProcedure
   {
      public IGxContext context;
      public bool IsMain;
      protected msglist GX_msglist = new msglist();
      public abstract void initialize();
      public abstract void cleanup();
      // A procedure ends here; the process that hosts it goes on.
      protected void exitApplication() { }

      public static WaitCallback PropagateCulture(WaitCallback callback)
      {
         var culture = Thread.CurrentThread.CurrentCulture;
         return state => { Thread.CurrentThread.CurrentCulture = culture; callback(state); };
      }
   }
}

namespace GeneXus.Data.NTier
{
   public static class DataStoreUtil
   {
      public static void LoadDataStores(IGxContext context) { }
   }
}

// Namespaces that the program's using directives name and that it takes nothing from.
namespace GeneXus.Cache { class Namespace { } }
namespace GeneXus.Data { class Namespace { } }
namespace GeneXus.Data.ADO { class Namespace { } }
namespace GeneXus.Data.NTier.ADO { class Namespace { } }
