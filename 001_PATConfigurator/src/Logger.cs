using System;
using System.Windows.Forms;
using System.IO;

/// <summary>
/// Klasa zarz¹dzaj¹ca logowaniem
/// </summary>
internal static class Logger
{
   /// <summary>
   /// The log file name is appended directly to the folder path, which already ends with a
   /// separator.
   /// </summary>
   private static string logFilename="program.log";
   private static string pathToErrorCatalog{
        get{
           // CommonAppDataPath ends in a per-version folder, and the trailing "..\" resolved by
           // GetFullPath moves one level up, so every version writes to the same log.
           return System.IO.Path.GetFullPath(System.Windows.Forms.Application.CommonAppDataPath+@"\..\");
        }
   }

   private static string pathToErrorLog
   {
      get
      {
         return pathToErrorCatalog + logFilename;
      }
   }

   /// <summary>
   /// This returns the folder that holds the log, not the log file itself.
   /// </summary>
   public static string PathToLogFile{
        get{
            return pathToErrorCatalog;
        }
   }

   /// <summary>
   /// While this is false, both LogError overloads stop in the debugger after writing.
   /// </summary>
   public static bool silentMode = false;

   #region metody statyczne - operacje na logu
   public static void BreakInDebugMode()
   {
      System.Diagnostics.Debugger.Break();
   }

   #region procedury Loggera
   /// <summary>
   /// Procedura zapisuje b³¹d w logu
   /// </summary>
   /// <param name="e">Exception do zapisania</param>
   public static void LogError(Exception e)
   {
      WriteError(e.Message);
      // StackTrace is null for an exception that was created but never thrown.
      if (e.StackTrace != null) LogInfo(e.StackTrace.ToString());
      if (!silentMode) System.Diagnostics.Debugger.Break();
   }

   /// <summary>
   /// Procedura zapisuje b³¹d w logu
   /// </summary>
   /// <param name="errorText">Wprowadzany b³¹d</param>
   public static void LogError(String errorText)
   {
      WriteError(errorText);
      if (!silentMode) System.Diagnostics.Debugger.Break();
   }
   #endregion
   #region procedury windowsowe

   /// <summary>
   /// Procedura wyœwietla w oknie MessageError i s³u¿y do logowania na dysku 
   /// </summary>
   /// <param name="ex">Exception do zapisania</param>
   public static void LogAndDisplayError(Exception ex)
   {
      WriteError(ex);
      MessageBox.Show(ex.Message);
   }

   public static void LogAndDisplayExErrorMessage(Exception ex)
   {
      WriteError(ex);
      MessageBox.Show(ex.Message);
   }

   /// <summary>
   /// Procedura wyœwietla w oknie MessageError i s³u¿y do logowania na dysku 
   /// </summary>
   /// <param name="ErrorMessageName">Nazwa b³edu</param>
   /// <param name="ex">Exception do zapisania</param>
   public static void LogAndDisplayError(String ErrorMessageName, Exception ex)
   {
      WriteError(ex);
      MessageBox.Show(ErrorMessageName + "\n" + ex.Message);
   }

   public static void ShowErrorWindow(String ErrorMessageName)
   {
      if (String.IsNullOrEmpty(ErrorMessageName)) ErrorMessageName = "Error";

      MessageBox.Show(ErrorMessageName);
   }
   #endregion
   
   /// <summary>
	 /// zmniejsza plik log, je¿eli jest zbyt du¿y
	 /// </summary>
	 public static void CleanupLog(int maxSizeInMegabytes)
	 {
		 try
		 {
			 if ( System.IO.File.Exists( pathToErrorLog ) )
			 {
				 System.IO.FileInfo fInfo = new System.IO.FileInfo( pathToErrorLog );

				 // This is computed in int, so values of 2048 or more overflow. For example, 5
				 // gives 5,242,880 bytes.
				 if ( fInfo.Length > maxSizeInMegabytes * 1024 * 1024 ) // w bajtach
				 {
					 // Opening without append truncates the file to zero length. The whole log is
					 // emptied, not trimmed to the limit.
					 System.IO.TextWriter tw = new System.IO.StreamWriter( pathToErrorLog, false );
					 tw.Close( );
				 }
			 }
		 }
		 catch ( Exception ex )
		 {
			 WriteError( ex );
		 }
	 }
   
   #region procedury operuj¹ce na loggerze

   /// <summary>
   /// metoda rejestruje rozpoczêcie pracy nowej aplikacji
   /// </summary>
   /// <param name="ProgramName">Nazwa programu</param>
   /// <param name="ProgramVersion">Wersja programu</param>
   internal static void StartLogSession(String ProgramName, String ProgramVersion)
   {
      WriteLog("\n\n\n=============================================================");
      WriteLog("Application: " + ProgramName);
      WriteLog("Version: " + ProgramVersion);
   }


   /// <summary>
   /// Logi ogólne
   /// </summary>
   /// <param name="MessageText">Tresc info</param>
   internal static void LogInfo(String MessageText)
   {
      WriteLog("INFO: " + MessageText);
   }


   // OBS£U¯. ERR. - zapis b³edu w pliku
   public static void WriteError(Exception ex)
   {
      // Every error write shows a message box first. Callers that also show ex.Message therefore
      // show two boxes.
      MessageBox.Show("Exception:\n " + ex.Message);
      WriteLog("ERROR: " + ex.Message);
      WriteLog("\r\nDetails: " + ex.StackTrace);
   }

   // OBS£U¯. ERR. - zapis b³edu w pliku
   public static void WriteError(string text)
   {
      MessageBox.Show("Debug Output:\n " + text);
      WriteLog("ERROR: " + text);
   }

   // OBS£U¯. ERR. - zapis b³edu w pliku
   private static void WriteLog(string text)
   {
      if (pathToErrorLog != null)
      {
         try
         {
            // The file is opened and closed for each line, so no handle is held between writes.
            TextWriter streamWriter = new StreamWriter(pathToErrorLog, true);
            streamWriter.WriteLine(DateTime.Now.ToString() + ": " + text);
            streamWriter.Close();
            ApplicationDataAndAccesInSystem.SetFileAttributes(pathToErrorLog);
         }
         catch (Exception ex)
         {
            // A failure to write is only shown to the user, so logging never throws a write error
            // back to the caller.
            MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
         }
      }
   }

   /// <summary>
   /// Logi ogólne
   /// </summary>
   /// <param name="prefix">Tresc info</param>
   /// <param name="data">Dane do zapisania</param>
   public static void LogBinaryData(String prefix, String data)
   {
      FileStream fs = null;

      LogInfo(prefix);
      if (pathToErrorLog != null)
      {
         try
         {
            // OpenOrCreate starts at offset 0, so the seek to the end below is what keeps existing
            // log lines from being overwritten.
            fs = new FileStream(pathToErrorLog, FileMode.OpenOrCreate, FileAccess.Write);
            BinaryWriter binaryWriter = new BinaryWriter(fs);
            binaryWriter.Seek(0, SeekOrigin.End);
            // Encoding.Default is the system ANSI code page, so characters outside it are stored
            // as replacements.
            binaryWriter.Write(System.Text.Encoding.Default.GetBytes(data + Environment.NewLine));
            binaryWriter.Close();
            fs.Close();
            fs.Dispose();
            ApplicationDataAndAccesInSystem.SetFileAttributes(pathToErrorLog);
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
            if (fs != null)
            {
               fs.Dispose();
            }
         }

      }
      LogInfo("End of binary data");
   }

   #endregion
   #endregion
}
