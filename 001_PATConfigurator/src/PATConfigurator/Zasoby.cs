/*
 * Loads a language table as an XmlDocument from an XML resource embedded in the running assembly,
 * chosen by a language code. The assembly is fetched once in the static constructor and reused by
 * every LoadLang call.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using System.Xml;
using System.IO;
using System.Reflection;

namespace PATConfigurator
{
   public class Zasoby
   {
      private static Assembly a;
      static Zasoby()
      {
         a=null;
         a = Assembly.GetExecutingAssembly();
      }

      /// <summary>
      /// Ladowanie języka na podstawie kodu języka (EN, NZ, PL)
      /// </summary>
      /// <param name="langName"></param>
      /// <returns></returns>
      public static XmlDocument LoadLang(String langName)
      {
         try
         {
            XmlDocument xDoc = null;
            // For example, the code PL gives the resource name PATConfigurator.Lang.PL.xml; the
            // code is used exactly as given.
            string pathToLang = "PATConfigurator.Lang."+ langName + ".xml";

            Stream s = null;
            s = a.GetManifestResourceStream(pathToLang);
            if (s == null) //język nie został znaleziony to załadowuję angielski
            {
               pathToLang = "PATConfigurator.Lang.EN.xml";
               s = a.GetManifestResourceStream(pathToLang);
            }
               
            if (s != null)
            {
               xDoc = new XmlDocument();
               xDoc.Load(s);

               s.Close();
               s = null;

               return xDoc;
            }
         }
         catch (Exception)
         {
            // Any failure while loading, such as malformed XML, gives null, the same result as
            // when neither the requested resource nor EN exists.
            return null;
         }
         return null;
      }
   }
}
