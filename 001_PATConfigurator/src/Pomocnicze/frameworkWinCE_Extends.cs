/*
 * Static helpers that read the executing assembly's file name, version and directory, and that
 * list an enum's values by reflection. The class also declares the application's exit codes. No
 * method keeps state between calls.
 */
using System;

namespace Pomocnicze
{
    class frameworkWinCE_Extends
    {

        /// <summary>
        /// Zwraca nazwę aplikacji z uwzględnieniem wielkości znaków i rozszerzeniem pliku
        /// </summary>
        /// <returns></returns>
        internal static string GetApplicationFileName()
        {
            return System.IO.Path.GetFileName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
        }

        /// <summary>
        /// Zwraca wersję oprogramowania
        /// </summary>
        /// <returns></returns>
        internal static string GetApplicationVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        ///<summary>
        ///Zwraca katalog aplikacji
        ///</summary>
        internal static string GetApplicationPath()
        {
            // A backslash is appended so that callers can join a file name directly onto the
            // result.
            return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\";
        }
                

        ///<summary>
        /// Zmierza wszystkie dostępne parametry z wyliczenia
        ///</summary>
        internal static int[] GetValues(Type enumType)
        {
            // Only a type whose direct base is `System.Enum` is accepted. Any other type ends in
            // the `ArgumentException` below.
            if (enumType.BaseType == typeof(System.Enum))
            {
                // An enum's public static fields are exactly its named members, so the array gets
                // one slot per member.
                System.Reflection.FieldInfo[] fi = enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                int[] listvalues = new int[fi.Length];
                for (int i = 0; i < fi.Length; i++)
                {
                    // The value is unboxed to `int`, so an enum whose underlying type is not `int`
                    // throws `InvalidCastException` here.
                    listvalues[i] = (int)fi[i].GetValue(null);
                }
                return listvalues;
            }
            throw new ArgumentException("enumType parameter is not a System.Enum");
        }

        /// <summary>
        /// `Error` is the only negative code. The rest run from 0 to 5.
        /// </summary>
        public enum ExitCode
        {
            Error = -1,
            SerwisClose = 0,
            ConnectToPC = 1,
            PowerOff = 2,
            UpdateNeed = 3,
            Close = 4,
            Reset = 5
        }
      
    }
}
