using System;
using System.IO;
using System.Windows.Forms;

    /// <summary>
    /// Static log and error reporter; every record is appended to one file in the folder above the
    /// common application data path.
    /// </summary>
    static class CommunicationLogger
    {
        private static string logFilename = "FetcherCom.log";
        /// <summary>
        /// The "..\" part climbs one level above the application data folder; GetFullPath resolves
        /// it so the path has no relative segment.
        /// </summary>
        static string pathToErrorCatalog { get { return Path.GetFullPath(Application.CommonAppDataPath + @"\..\"); } }
        static string pathToErrorLog { get { return pathToErrorCatalog + logFilename; } }
        public static string PathToLogFile { get { return pathToErrorCatalog; } }
        /// <summary>
        /// Not read by any method here, so setting it does not yet suppress the message boxes.
        /// </summary>
        public static bool silentMode = false;

        public static void BreakInDebugMode()
        {
        }

        /// <summary>
        /// заносит информацию об ошибке в файл лога
        /// </summary>
        /// <param name="e">ошибка</param>
        public static void LogError (System.Exception e)
        {
            // The message goes out as an ERROR record and the stack trace as a separate INFO
            // record; an exception never thrown has a null StackTrace and gets only the message.
            WriteError(e.Message);
            if (e.StackTrace != null)
            {
                LogInfo(e.StackTrace.ToString());
            }
        }

        //logs error
        /// <summary>
        /// заносит текст ошибки в файл лога
        /// </summary>
        /// <param name="errorText">текст ошибки</param>
        public static void LogError(string errorText)
        {
            WriteError(errorText);
        }

        //logs and displays error
        /// <summary>
        /// заносит информацию об ошибке в файл лога и отображает ее пользователю
        /// </summary>
        /// <param name="ex">генерируемая ошибка</param>
        public static void LogAndDisplayError(Exception ex)
        {
            WriteError(ex);
            MessageBox.Show(ex.Message);
        }
        /// <summary>
        /// заносит информацию об ошибке в файл лога и отображает ее пользователю
        /// </summary>
        /// <param name="ex"></param>
        public static void LogAndDisplayExErrorMessage(Exception ex)
        {
            WriteError(ex);
            MessageBox.Show(ex.Message);
        }
        /// <summary>
        /// заносит информацию об ошибке в файл лога и отображает ее пользователю
        /// </summary>
        /// <param name="ErrorMessageName">текст ошибки выводимый в окне сообщения</param>
        /// <param name="ex">генерируемая ошибка для записи в лог</param>
        public static void LogAndDisplayError(string ErrorMessageName, Exception ex)
        {
            WriteError(ex);
            // The caller text comes first, then the exception message on a new line; the log gets
            // only the exception.
            MessageBox.Show(ErrorMessageName  + "\n" +ex.Message);
        }

        public static void ShowErrorWindow(string ErrorMessageName)
        {
            // A null or empty caption would show an empty box, so a generic word is shown instead.
            if (string.IsNullOrEmpty(ErrorMessageName))
            {
                ErrorMessageName = "Error";
            }
            MessageBox.Show(ErrorMessageName);
        }

        //creates new log file if existing one is bigger than preset size
        /// <summary>
        /// создаёт новый лог-файл, если размер существующего файла превышает установленный
        /// </summary>
        /// <param name="maxSizeInMegabytes">максимальный размер файла</param>
        public static void CleanupLog(int maxSizeInMegabytes)
        {
            try
            {
                // Size limit in bytes, for example 5 megabytes gives 5 * 1024 * 1024 = 5242880;
                // with int arithmetic, values above 2047 overflow.
                if (File.Exists(pathToErrorLog) && new FileInfo(pathToErrorLog).Length > maxSizeInMegabytes * 1024 * 1024)
                    new StreamWriter(pathToErrorLog, false).Close();
            }
            catch (Exception ex)
            {
                WriteError(ex);
            }
        }


        //starts application entry in log file
        internal static void StartLogSession(string ProgramName, string ProgramVersion)
        {
            WriteLog("\n\n\n=============================================================");
            WriteLog("Application: " + ProgramName);
            WriteLog("Version: " + ProgramVersion);
        }
        //puts informational record to the log file
        /// <summary>
        /// записывает информационного характера строку в лог-файл
        /// </summary>
        /// <param name="MessageText">строка записываемая в лог</param>
        internal static void LogInfo(string MessageText)
        {
            // Only this path takes the lock; error writes call WriteLog without it, so they can
            // still interleave.
            lock (syncObj)
            {
                WriteLog("INFO: " + MessageText);
            }
        }

        /// <summary>
        /// Запись об ошибке. Сделана статической, чтобы в коде можно было использовать в конструкторе, не создавая объекта Errlog
        /// </summary>
        /// <param name="ex"></param>
        static public void WriteError(Exception ex)
        {   
            WriteLog("ERROR: " + ex.Message);
            WriteLog("\r\nDetails: " + ex.StackTrace);
        }

        static public void WriteError(String text)
        {
            WriteLog("ERROR: " + text);
        }

        private static object syncObj = new object();
        /// <summary>
        /// Opens, appends one timestamped line and closes on every call, so each record is on disk
        /// at once; a failing write is dropped so logging never throws into the caller.
        /// </summary>
        static private void WriteLog(string text)
        {
            if (pathToErrorLog != null)
            {
                try
                {
                    StreamWriter sw = new StreamWriter(pathToErrorLog, true);
                    sw.WriteLine(DateTime.Now.ToString() + ": " + text);
                    sw.Close();
                }
                catch (Exception)
                {
                    
                }
            }
        }
    }
