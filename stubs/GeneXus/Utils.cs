// Stand-in for the GeneXus runtime's utilities (not served by any registry), with only the
// members that the program calls. Positions are 1-based, as in GeneXus.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using GeneXus.Application;

namespace GeneXus.Utils
{
   public static class GXUtil
   {
      public static void SaveToEventLog(string source, Exception e) => Console.Error.WriteLine(source + ": " + e);
   }

   public static class StringUtil
   {
      public static string Format(string format, params string[] values)
      {
         for (int i = values.Length; i >= 1; i--)
            format = format.Replace("%" + i, values[i - 1]);
         return format;
      }

      public static string Str(decimal value, int length, int decimals) =>
         Math.Round(value, decimals).ToString("F" + decimals, CultureInfo.InvariantCulture).PadLeft(length);

      public static string LTrimStr(decimal value, int length, int decimals) => Str(value, length, decimals).TrimStart();
      public static string Trim(string text) => (text ?? "").Trim();
      public static string RTrim(string text) => (text ?? "").TrimEnd();
      public static int StrCmp(string a, string b) => string.CompareOrdinal(RTrim(a), RTrim(b));

      // start -1 searches from the end.
      public static int StringSearchRev(string text, string search, int start) =>
         (start < 0 ? text.LastIndexOf(search, StringComparison.Ordinal) : text.LastIndexOf(search, start - 1, StringComparison.Ordinal)) + 1;

      public static string Substring(string text, int start, int length) =>
         start > text.Length ? "" : text.Substring(start - 1, Math.Min(length, text.Length - start + 1));
   }

   public static class NumberUtil
   {
      public static decimal Val(string text, string decimalPoint)
      {
         Match number = Regex.Match((text ?? "").Replace(decimalPoint, "."), @"^\s*[-+]?\d+(\.\d+)?");
         return number.Success ? decimal.Parse(number.Value, NumberStyles.Float, CultureInfo.InvariantCulture) : 0;
      }
   }

   public class LocalUtil
   {
      // Pictures of Z and 9: a leading zero under Z shows as a space.
      public string Format(decimal value, string picture)
      {
         char[] text = decimal.Truncate(Math.Abs(value)).ToString(CultureInfo.InvariantCulture).PadLeft(picture.Length, '0').ToCharArray();
         for (int i = 0; i < picture.Length && picture[i] == 'Z' && text[i] == '0'; i++)
            text[i] = ' ';
         return (value < 0 ? "-" : "") + new string(text);
      }
   }

   public class msglist : List<string>
   {
      public void addItem(string text) => Add(text);
   }

   public class GxSimpleCollection<T> : List<T>
   {
      public T Item(int index) => this[index - 1];
      public string ToJSonString(bool includeState) => new JavaScriptSerializer().Serialize(this);
   }

   public static class GxRegex
   {
      public static GxSimpleCollection<string> Split(string text, string pattern)
      {
         var parts = new GxSimpleCollection<string>();
         parts.AddRange(Regex.Split(text, pattern));
         return parts;
      }
   }

   public class GxDirectory
   {
      readonly string basePath;
      public string Source = "";
      public int ErrCode;
      public string ErrDescription = "";
      public GxDirectory(string basePath) { this.basePath = basePath; }

      // A relative Source is taken from the base folder.
      public string GetAbsoluteName()
      {
         try
         {
            ErrCode = 0;
            ErrDescription = "";
            return Path.GetFullPath(Path.Combine(basePath, Source));
         }
         catch (Exception e)
         {
            ErrCode = 1;
            ErrDescription = e.Message;
            return "";
         }
      }
   }

   public class GxLocation
   {
      public string Host = "";
      public int Port;
      public string BaseUrl = "";
      public short CancelOnError;
      public int Timeout;
   }

   public static class SoapParm
   {
      static readonly ConditionalWeakTable<IGxContext, Dictionary<string, GxLocation>> locations = new ConditionalWeakTable<IGxContext, Dictionary<string, GxLocation>>();

      // The address comes from the appSettings key of that name in the program's config file.
      public static GxLocation getlocation(IGxContext context, string name)
      {
         var byName = locations.GetOrCreateValue(context);
         if (!byName.TryGetValue(name, out GxLocation location))
         {
            var address = new Uri(ConfigurationManager.AppSettings[name]);
            byName[name] = location = new GxLocation { Host = address.Host, Port = address.Port, BaseUrl = address.AbsolutePath };
         }
         return location;
      }
   }
}
