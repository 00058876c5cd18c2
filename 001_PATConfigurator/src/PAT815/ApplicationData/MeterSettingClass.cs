/*
 * Keeps a device's named settings in memory and persists them to an SQLite file as key/value text
 * rows. Open must run first: it reads every row of the Settings table into a dictionary keyed by
 * settingKey, then closes the connection. Typed Get and Set overloads read and write only that
 * dictionary, storing every value as a string. SaveBuffer reopens the file, replaces the whole
 * table with the dictionary's contents, and closes it again. Between these calls no connection
 * stays open, so the dictionary is the only shared state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.IO;
using System.Data;
using System.Globalization;



namespace PAT815.ApplicationData
{
    #region **************************************************************** SQLiteSetting
    public class MeterSettingClass : IDisposable 
    {
         /// <summary>
         /// Table name used by every statement, spliced between backticks into the SQL text.
         /// </summary>
         private const string tableSettings = "Settings";

        /// <summary>
        /// Settings are stored by member name, not number, so renaming a member orphans its stored
        /// row: BufforAll cannot parse the old name and drops it on the next load. NAN is the zero
        /// value.
        /// </summary>
        public enum settingKey
        {
            NAN,
            editDeviceControl_descriptionHide,
            editDeviceControl_description1Hide,
            editDeviceControl_description2Hide,
            editDeviceControl_description3Hide,
            editDeviceControl_descriptionName,
            editDeviceControl_description1Name,
            editDeviceControl_description2Name,
            editDeviceControl_description3Name,
            Developer_WiFi_OFF,
        }
        public string FileName
        {
            get { return filename; }
        }


        /// <summary>
        /// Replaced by the constructor argument; the only constructor shown always assigns it.
        /// </summary>
        private string filename = @"\Storage Card\mainInterface\meterConfiguration.sqlite";
        private SQLiteConnection connection = null;
        /// <summary>
        /// In-memory copy of all settings; values are strings when written through Set, or whatever
        /// the reader returned when loaded by BufforAll.
        /// </summary>
        private Dictionary<settingKey, object> bufferList = new Dictionary<settingKey, object>();

        internal MeterSettingClass(string _fileName)
        {
            this.filename = _fileName;
        }
        /// <summary>
        /// Builds the same connection string either way; passing true only appends a Password
        /// entry, which lets Open and SaveBuffer retry on a password-protected file.
        /// </summary>
        private string BuildConnectionString(bool password)
        {
            string connectionString = "Data Source=" + filename + ";Version=3;"
                                   + "PRAGMA count_changes=OFF;"
                                   + "PRAGMA temp_store=MEMORY;"
                                   + "PRAGMA synchronous = ON;"
                                   + "PRAGMA journal_mode = MEMORY;"
                                   + "Mode = Read Only;"
                                   + "PRAGMA encoding = \"UTF-8\";"
                                   + "PRAGMA locking_mode = EXCLUSIVE;";

            if (password) connectionString += "Password=YOUR_DATABASE_PASSWORD;";
            return connectionString;
        }
        #region *** Public Operation ***
        /// <summary>
        /// Returns false and logs the message if both the plain and password attempts fail, or if
        /// anything later in the load throws. The connection is closed and released before
        /// returning true, so callers never inherit an open handle.
        /// </summary>
        internal bool Open()
        {
            try
            {
                #region *** OPEN ***
                
                connection = new SQLiteConnection(BuildConnectionString(false));
                try
                {
                    connection.Open();
                }
                catch (Exception)
                {
                    // Fallback for a file the plain connection could not open; after opening with
                    // the password, ChangePassword with an empty string removes it so later plain
                    // opens can succeed.
                    connection = new SQLiteConnection(BuildConnectionString(true));
                    connection.Open();
                    connection.ChangePassword(string.Empty);
                }
               
                // Ensures the table exists before BufforAll selects from it, so a new or empty
                // file loads as zero settings rather than failing.
                CreateStructure();
                BufforAll();
                connection.Close();
                connection.Dispose();
                connection = null;
                return true;
                #endregion
            }
            catch (Exception e)
            {
                Logger.WriteError(e.Message);
                return false;
            }
        }
        /// <summary>
        /// Column order matters: BufforAll reads index 1 as the key and index 2 as the value, with
        /// the integer ID at index 0.
        /// </summary>
        private bool CreateStructure()
        {
            SQLiteCommand cmd;
            string sql_cmd;

            try
            {
                sql_cmd = "CREATE TABLE IF NOT EXISTS `" + tableSettings +
                    "` (" +
                    "SETk_1_ID INTEGER PRIMARY KEY" +
                    ",SET_Key TEXT" +
                    ",SET_Value TEXT" +
                    ");";
               

                cmd = new SQLiteCommand(connection);
                cmd.CommandText = sql_cmd;
                cmd.ExecuteNonQuery();
                

                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteError("ApplicationSettingClass.CreateStructure:" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Starts from a fresh dictionary, so any unsaved Set calls made before a reload are
        /// discarded.
        /// </summary>
        private void BufforAll()
        {
            bufferList = new Dictionary<settingKey, object>();
            SQLiteDataReader sqlite_datareader = null;
            SQLiteCommand cmd = null;
            
            try
            {
                cmd = new SQLiteCommand();
                cmd.Connection = connection;
                cmd.CommandText = "SELECT * FROM `"+tableSettings+"`;";
                sqlite_datareader = cmd.ExecuteReader(); 
                while (sqlite_datareader.Read())
                {
                    try
                    {
                        // Enum.Parse is case-sensitive; a name not in settingKey, or a second row
                        // with a key already added, throws and that row is silently skipped by the
                        // empty catch.
                        bufferList.Add((settingKey)Enum.Parse(typeof(settingKey),sqlite_datareader.GetString(1)), sqlite_datareader[2]);
                    }
                    catch
                    {

                    }
                }


            }
            catch (Exception e)
            {
                Logger.WriteError("ApplicationSettingClass.Bufffer:" + e.Message);
            }
            // Runs whether or not the query failed, releasing the reader before the command.
            if (sqlite_datareader != null)
            {
                sqlite_datareader.Close();
                sqlite_datareader.Dispose();
                sqlite_datareader = null;
            }
            if (cmd != null)
            {
                cmd.Dispose();
                cmd = null;
            }
            
        }
        #endregion
        #region *** Save Buffer ***
        /// <summary>
        /// Reports on the configured path without opening it; SaveBuffer deletes this file when the
        /// buffer is empty.
        /// </summary>
        public bool FileConfigurationExists
        {
            get { return System.IO.File.Exists(this.filename); }
        }
        public void SaveBuffer()
        {
            // An empty or null buffer is saved by deleting the file, not by writing an empty
            // table.
            if ((bufferList == null) || (bufferList.Count == 0))
            {
                if (System.IO.File.Exists(filename)) System.IO.File.Delete(filename);
                return;
            }
            connection = new SQLiteConnection(BuildConnectionString(false));
            try
            {
                connection.Open();
            }
            catch (Exception)
            {
                connection = new SQLiteConnection(BuildConnectionString(true));
                connection.Open();
                connection.ChangePassword(string.Empty);
            }
            CreateStructure();
            try
            {
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.Connection = connection;
                // Clears every row first so the table ends up holding exactly the buffer's keys,
                // one row each.
                cmd.CommandText = "DELETE FROM `" + tableSettings + "`";
                cmd.ExecuteNonQuery();
                foreach (var key in bufferList)
                {
                    // The key is spliced into the SQL as its enum name, which contains only
                    // identifier characters; the value goes through a parameter, so quotes in it
                    // need no escaping.
                    cmd.CommandText = "INSERT INTO `" + tableSettings + "` " +
                                      "(" +
                                        "`SET_Key`," +
                                        "`SET_Value`" + 
                                      ") " +
                                      "VALUES ('" + key.Key.ToString() + "',@SET_Value)";
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@SET_Value", DbType.String);
                    // ToString on the stored object means a value loaded as a non-string is
                    // written back as its text form.
                    cmd.Parameters["@SET_Value"].Value = key.Value.ToString();
                    cmd.ExecuteNonQuery();
                }
                cmd.Dispose();
                cmd = null;
            }
            catch
            {
                return;
            }
            connection.Close();
            connection.Dispose();
            connection = null;
        }
        public void ClearBuffer()
        {
            if (bufferList != null)  bufferList.Clear();
        }
        #endregion



        #region *** Public Get/Set ***
        /// <summary>
        /// Returns null when the key is absent, which the typed overloads below treat as missing.
        /// </summary>
        internal string Get(settingKey key)
        {
            return Get(key, (string)null);
        }
        internal string Get(settingKey key, string defaultValue)
        {

            if (bufferList.ContainsKey(key))
            {
                return bufferList[key].ToString();
            }
            return defaultValue;
        }
        internal float Get(settingKey key,float defaultValue)
        {
            string ret = Get(key);
            // A missing key passes null to float.Parse, which throws and falls back to
            // defaultValue; the invariant culture reads "1.5" the same way Set(float) wrote it.
            try { return float.Parse(ret,CultureInfo.InvariantCulture); }
            catch { return defaultValue; }
        }
        internal int Get(settingKey key, int defaultValue)
        {

            string ret = Get(key);
            try
            {
                if (ret == null) return defaultValue;
                // Parses with the current culture, unlike the float and DateTime overloads; "42"
                // gives 42, while "4.2" throws and yields defaultValue.
                return int.Parse(ret);
            }
            catch { return defaultValue; }
        }
        internal bool Get(settingKey key, bool defaultValue)
        {

            string ret = Get(key);
            try
            {
                if (ret == null) return defaultValue;
                // Exact, case-sensitive comparison with "True"; any other stored text, including
                // "true", reads as false rather than the default.
                return (ret == bool.TrueString ? true : false);
            }
            catch { return defaultValue; }
        }
        
        internal DateTime Get(settingKey key, DateTime defaultValue)
        {

            string ret = Get(key);
            try
            {
                if (ret == null) return defaultValue;
                
                // Invariant-culture parsing matches the format Set(DateTime) writes, so a value
                // round-trips; unparsable text returns defaultValue.
                return Convert.ToDateTime(ret, CultureInfo.InvariantCulture);
            }
            catch { return defaultValue; }
        }
        /// <summary>
        /// Calling value.ToString() means a null value throws NullReferenceException instead of
        /// being stored.
        /// </summary>
        internal void Set(settingKey key, string value)
        {
            if (bufferList.ContainsKey(key))
            {
                bufferList[key] = value.ToString();
            }
            else
            {
                bufferList.Add(key, value.ToString());
            }

        }
        internal void Set(settingKey key, float value)
        {
            if (bufferList.ContainsKey(key))
            {
                // Invariant culture keeps the decimal point a period so Get(float) can parse it
                // back on any system locale.
                bufferList[key] = value.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                bufferList.Add(key, value.ToString(CultureInfo.InvariantCulture));
            }

        }
        internal void Set(settingKey key, int value)
        {
            if (bufferList.ContainsKey(key))
            {
                bufferList[key] = value.ToString();
            }
            else
            {
                bufferList.Add(key, value.ToString());
            }

        }
        internal void Set(settingKey key, bool value)
        {
            if (bufferList.ContainsKey(key))
            {
                // Stores "True" or "False", the exact forms Get(bool) compares against.
                bufferList[key] = value.ToString();
            }
            else
            {
                bufferList.Add(key, value.ToString());
            }

        }
        internal void Set(settingKey key, DateTime value)
        {
            if (bufferList.ContainsKey(key))
            {
                bufferList[key] = value.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                bufferList.Add(key, value.ToString(CultureInfo.InvariantCulture));
            }

        }

        #endregion
        /// <summary>
        /// Clearing and nulling the dictionary makes any later Get or Set throw, so the object must
        /// not be used after disposal.
        /// </summary>
        public void Dispose()
        {
            if (bufferList != null) 
            {
                bufferList.Clear();
                bufferList = null;
            }
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
                connection = null;
            }
            GC.Collect();
        }

    }
    #endregion
}
