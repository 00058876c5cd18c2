/*
 * Stores test procedures in one SQLite file and reads them back. The file holds four tables:
 * Config, Procedures, MeterMerge and TestSetting. CreateNew or Open must run first to set the
 * single shared connection. Open also upgrades an older file to the current schema version. The
 * read methods build Procedure objects from a Procedures row plus its TestSetting rows, and a
 * meter model other than NaN limits them to procedures linked to that model through MeterMerge.
 * Writes run inside a transaction tracked by one flag, and Dispose or connectionClose vacuum the
 * file before closing it.
 */
namespace PAT815.ApplicationData
{
	#region bazaDanychClass definitions
	using Pomocnicze;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Data;
	using System.Text;
	#endregion //using definitions
	/// <summary>
	/// Klasa odpowiedzialna za plik "*.sqlite3" z procedurami testowymi: tworzenie pliku, odczyt procedur oraz ich dodawanie, modyfikacja i usuwanie.
	/// </summary>
	internal class PAT815_TestProcedures : IDisposable
    {
        #region PAT815_TestProcedures definitions
        /// <summary>
        /// Schema version written under the Config key FileVersion. Open succeeds only when the
        /// stored version equals this value after any upgrade, so a file reporting a higher version
        /// makes Open return false.
        /// </summary>
        private const int currentVersion = 2;

        /// <summary>
        /// These table names are used both when the tables are created and in every query, so
        /// renaming one stops existing files from being read.
        /// </summary>
        internal const string tableProcedureListName = "Procedures";
        internal const string tableTestSetting = "TestSetting";
        internal const string tableMeterMerge = "MeterMerge";
        
        #endregion //PAT815_TestProcedures definitions
        #region PAT815_TestProcedures


        #region private values
        /// <summary>
        /// The one connection used by every query method. It stays null until CreateNew or Open
        /// assigns it, and Dispose sets it back to null.
        /// </summary>
        System.Data.SQLite.SQLiteConnection connection=null;
        /// <summary>
        /// Path of the database file. The constructor sets it, and CreateNew replaces it with its
        /// own argument.
        /// </summary>
        string currentFile=null;
        /// <summary>
        /// NaN means no filtering. Any other value limits the three read methods to procedures that
        /// have a MeterMerge row whose MET_Name equals this enum's ToString text.
        /// </summary>
        xmlConfiguration.PAT8XX metetModel = xmlConfiguration.PAT8XX.NaN;        
        /// <summary>
        /// When false, BuildConnectionString appends query_only, which makes the connection
        /// read-only.
        /// </summary>
        bool _readWrite = false;
        #endregion

        #region properties
        /// <summary>
        /// Setter only. It changes the meter filter for later reads without reopening the file.
        /// </summary>
        xmlConfiguration.PAT8XX MeterModel { set { metetModel = value; } }
        #endregion
        /// <summary>
        /// Delegates with readWrite set to false, so an object built this way gets a query_only
        /// connection.
        /// </summary>
        internal PAT815_TestProcedures(string file, xmlConfiguration.PAT8XX meter)
            : this(file, false, meter)
        {
        }
        /// <summary>
        /// Only stores the arguments. No file is touched until CreateNew or Open is called.
        /// </summary>
        internal PAT815_TestProcedures(string file, bool readWrite, xmlConfiguration.PAT8XX meter)
        {
            currentFile = file;
            _readWrite = readWrite;
            metetModel = meter;
        }
        #region connection configuration
        /// <summary>
        /// Guards the three transaction helpers. BEGIN is issued only when no transaction is open,
        /// and COMMIT or ROLLBACK only when one is, so repeated calls do nothing.
        /// </summary>
        bool transactionIsOn = false;

        private string BuildConnectionString(bool readWrite, bool password)
        {
            string conectionString = "Data Source=" + currentFile + ";Version=3;" +
                "PRAGMA count_changes=OFF;" + //no feedback by quary
                "PRAGMA temp_store=MEMORY;" + //temporary tables are created in memory
                "PRAGMA synchronous = OFF;" + //dont wait for write complete
                "PRAGMA journal_mode = MEMORY;" + //memory is used for storing rollback data
                "PRAGMA encoding = \"UTF-8\";" + //only utf-8!
                "PRAGMA locking_mode = EXCLUSIVE;";//the database is locked by other processes for writing and for reading;
            // The password clause is added only for Open's second attempt, after a plain open has
            // thrown.
            if (password) conectionString += "Password=PASSWORD_PLACEHOLDER;";//password to file                                                
            if (!readWrite) conectionString += "PRAGMA query_only = true;";//only for read                
            return conectionString;
        }
        #endregion
        #region Create new file

        /// <summary>
        /// Deletes any existing file at fileName, so its previous contents are lost. It then
        /// creates the folder if needed, opens the connection, builds the tables and vacuums.
        /// CreateStructure catches and logs its own errors, so a failure there does not reach this
        /// catch and true is still returned.
        /// </summary>
        internal bool CreateNew(string fileName)
        {
            try
            {
                currentFile = fileName;
                // The old file is removed before the connection is built, so the tables are
                // created in an empty file rather than added to old data.
                if (File.Exists(currentFile)) File.Delete(currentFile);
                connection = new System.Data.SQLite.SQLiteConnection(BuildConnectionString(_readWrite, false));
                // The missing folder is created before Open because opening a file inside a folder
                // that does not exist would fail.
                if (!Directory.Exists(Path.GetDirectoryName(currentFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(currentFile));
                }
                connection.Open();
                CreateStructure();
                // Besides vacuuming, Defragmentacja commits any open transaction.
                Defragmentacja();
                return true;
            }
            catch (Exception err)
            {
                Logger.WriteError(err.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns false at once when the file does not exist. Otherwise its result is the result
        /// of the schema upgrade, so an open file with a version that cannot be brought to
        /// currentVersion still yields false.
        /// </summary>
        internal bool Open()
        {
            try
            {
                if (!File.Exists(currentFile)) return false;
                connection = new System.Data.SQLite.SQLiteConnection(BuildConnectionString(_readWrite, false));
                // Any exception from this first attempt is treated as a password-protected file,
                // and the open is retried with the password clause.
                try { connection.Open(); }//try without password
                catch (Exception) //if error is for password
                {
                    connection = new System.Data.SQLite.SQLiteConnection(BuildConnectionString(_readWrite, true));
                    connection.Open();
                    // After the protected file opens, its password is cleared, so later opens of
                    // this file can succeed without the second attempt.
                    connection.ChangePassword(string.Empty);
                }
                return UpdateAutoprocedure();
            }
            catch (Exception err)
            {
                Logger.WriteError(err.Message);
            }
            return false;
        }
        /// <summary>
        /// Get file version
        /// </summary>
        /// <returns>-1 nie jest ustalona wersja pliku (błąd)</returns>
        int getFileVersion()
        {
            // Reads the FileVersion row from Config. It returns -1 when no row exists or the query
            // throws, for example when there is no Config table, and UpdateAutoprocedure treats -1
            // as an old version.
            System.Data.SQLite.SQLiteCommand cmd = null;
            try
            {
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                cmd.CommandText = "SELECT `CON_Value` FROM `Config` WHERE (`CON_Key`='FileVersion')";
                object obj = cmd.ExecuteScalar();
                if (obj!=null)
                {
                    // A value that is present is passed to tryParse.toInt with 0 as the second
                    // argument.
                    return tryParse.toInt(obj.ToString(), 0);
                }
            }
            catch (Exception err)
            {
                Logger.WriteError(err.Message);
            }
            finally
            {
                if (cmd != null) { cmd.Dispose(); cmd = null; }
            }
            return -1;
        }
        /// <summary>
        /// check column exist in table
        /// </summary>
        /// <param name="table">the name of table to check</param>
        /// <param name="column">the name of column to check</param>
        /// <returns>true if column is present in table</returns>
        bool ColumnExists(string table, string column)
        {
            System.Data.SQLite.SQLiteCommand cmd = null;
            System.Data.SQLite.SQLiteDataReader r = null;
            try
            {
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                cmd.CommandText = "PRAGMA table_info('" + table + "')";
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    if(r["name"].ToString() == column)
                    return true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The reader is closed before its command is disposed, the reverse of the order in
                // which they were created.
                if (r != null) { r.Close(); r.Dispose(); r = null; }
                if (cmd != null) { cmd.Dispose(); cmd = null; }
            }
            return false;
        }
        void UpdateConfig(System.Data.SQLite.SQLiteCommand cmd, string key, string value)
        {
            cmd.CommandText = "DELETE FROM `Config` WHERE (`CON_Key`=@CON_Key)";
            cmd.Parameters.Add("@CON_Key", DbType.String).Value = key;
            cmd.ExecuteNonQuery();
            cmd.CommandText = "INSERT INTO `Config` (`CON_Key`,`CON_Value`) VALUES (@CON_Key,@CON_Value)";
            cmd.Parameters.Add("@CON_Value", DbType.String).Value = value;
            cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
        }
        /// <summary>
        /// Errors here are logged, not thrown. The caller therefore cannot detect them by catching,
        /// and UpdateAutoprocedure re-reads the version afterwards instead.
        /// </summary>
        void setCurrentFileVersion()
        {
            System.Data.SQLite.SQLiteCommand cmd = null;
            try
            {
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;                
                UpdateConfig(cmd, "FileVersion", currentVersion.ToString());
            }
            catch (Exception err)
            {
                Logger.WriteError(err.Message);
            }
            finally
            {
                if (cmd != null) { cmd.Dispose(); cmd = null; }
            }
            
        }
        
        /// <summary>
        /// Update file procedures struck to current version
        /// </summary>        
        bool UpdateAutoprocedure()
        {
            // Example: a stored version of 1 takes the branch below. The missing PRO_MultiBoxMode
            // column is added, version 2 is written and committed, and the re-read gives 2, so
            // true is returned. A stored version of 3 skips the branch and returns false. A file
            // without a Config table (-1) takes the branch, but the version cannot be written, so
            // the re-read is still -1 and false is returned.
            try
            {
                int version = getFileVersion();
                if (version == currentVersion) return true;
                System.Data.SQLite.SQLiteCommand cmd = null;

                // =======================================================================
                // v1
                // =======================================================================
                if (version <= 1)
                {                    
                    BeginTransaction();
                    try
                    {
                        cmd = new System.Data.SQLite.SQLiteCommand();
                        cmd.Connection = connection;
                        // The column check lets the upgrade run on a file that already has the
                        // column but still records an old version, without failing on a duplicate
                        // column.
                        if (!ColumnExists(tableProcedureListName, "PRO_MultiBoxMode"))
                        {
                            cmd.CommandText = "ALTER TABLE `" + tableProcedureListName + "` ADD COLUMN `PRO_MultiBoxMode` INTEGER;";
                            cmd.ExecuteNonQuery();
                        }                        
                        // The version is written inside the same transaction as the ALTER, so the
                        // new column and the version number are committed together.
                        setCurrentFileVersion();
                        CommitTransaction();
                    }
                    catch (Exception)
                    {
                        // Rollback undoes the ALTER, leaving the file unchanged, and Open then
                        // returns false.
                        RollBackTransaction();
                        return false;
                    }
                    finally
                    {
                        if (cmd != null) { cmd.Dispose(); cmd = null; }
                    }
                    // The version is read again so that the final result reflects what the file
                    // actually holds after the commit.
                    version = getFileVersion();


                }
                if (version == currentVersion) return true;
                
                return false;
            }
            catch (Exception)
            {
            }
            return false;
        }


        /// <summary>
        /// Every statement uses CREATE TABLE IF NOT EXISTS, so running this on a file that already
        /// has the tables changes nothing. The column order matters: the readers below use ordinals
        /// 0 to 3 for the ID, ShortName, Name and Description columns of Procedures, and ordinals 1
        /// to 3 for PRO_ID, TES_Name and TES_Setting in TestSetting.
        /// </summary>
        private bool CreateStructure()
        {
            try
            {
                System.Data.SQLite.SQLiteCommand cmd;
                string nazwa;

                nazwa = "CREATE TABLE IF NOT EXISTS `Config` (" +
                    "CONk_1_ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                    "CON_Key TEXT," +
                    "CON_Value TEXT);";

                cmd = new System.Data.SQLite.SQLiteCommand(connection);
                cmd.CommandText = nazwa;
                cmd.ExecuteNonQuery();
                // FileVersion is written as soon as Config exists, so a newly created file already
                // matches currentVersion when it is opened.
                UpdateConfig(cmd, "FileVersion", currentVersion.ToString());

                // PRO_MultiBoxMode is the last column here. In upgraded files ALTER TABLE also
                // adds it at the end, so the shared ordinals 0 to 3 stay valid in both kinds of
                // file.
                nazwa = "CREATE TABLE IF NOT EXISTS `" + tableProcedureListName + "` (" +
                    "PROk_1_ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                    "PRO_ShortName TEXT," +
                    "PRO_Name TEXT," +
                    "PRO_Description TEXT," +
                    "PRO_LastUse DateTime," +
                    "PRO_MultiBoxMode INTEGER);";
                cmd = new System.Data.SQLite.SQLiteCommand(connection);
                cmd.CommandText = nazwa;
                cmd.ExecuteNonQuery();

                // Holds one row per link between a meter model name and a procedure. A procedure
                // with no row here cannot be seen by reads that filter on a meter model.
                nazwa = "CREATE TABLE IF NOT EXISTS `" + tableMeterMerge + "`" +
                    "(METk_1_ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                    "MET_Name VARCHAR(50) NOT NULL," +
                    "PRO_ID INTEGER NOT NULL)";

                cmd = new System.Data.SQLite.SQLiteCommand(connection);
                cmd.CommandText = nazwa;
                cmd.ExecuteNonQuery();

                // Holds one row per test step of a procedure. TES_Name is the measurement type and
                // TES_Setting is the serialized settings for that step.
                nazwa = "CREATE TABLE IF NOT EXISTS `" + tableTestSetting + "` (" +
                    "TESk_1_ID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                    "PRO_ID INTEGER," +
                    "TES_Name TEXT," +
                    "TES_Setting TEXT);";

                cmd = new System.Data.SQLite.SQLiteCommand(connection);
                cmd.CommandText = nazwa;
                cmd.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteError("PAT815_Settings.CreateStructure:" + ex.Message);
            }
            return false;
        }
        #endregion
        #region files acess
        
        
        /// <summary>
        /// If a transaction is already open, this call joins it and issues nothing, so only the
        /// outermost caller's commit or rollback ends it.
        /// </summary>
        private void BeginTransaction()
        {
            if (!transactionIsOn)
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("BEGIN TRANSACTION", connection);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                transactionIsOn = true;
            }
        }
        private void CommitTransaction()
        {
            if (transactionIsOn)
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("COMMIT TRANSACTION", connection);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                transactionIsOn = false;
            }
        }

        private void RollBackTransaction()
        {
            if (transactionIsOn)
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("ROLLBACK TRANSACTION", connection);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                transactionIsOn = false;
            }
        }
        #endregion
        /// <summary>
        /// Commits any open transaction first, because SQLite refuses VACUUM inside a transaction.
        /// Errors are logged, not thrown. It is called by CreateNew, Dispose and connectionClose.
        /// </summary>
        public void Defragmentacja()
        {
            try
            {
                if (connection != null)
                {
                    CommitTransaction();
                    System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                    cmd.CommandText = "VACUUM;";
                    cmd.Connection = connection;
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception e)
            {
                Logger.WriteError("bazaDanychClass.Defragmentacja:" + e.Message);
            }
        }

        
        /// <summary>
        /// Represents one Procedures row in memory, with its TestSetting rows held as the
        /// configuration list.
        /// </summary>
        internal class Procedure:System.ICloneable,IDisposable
        {
            /// <summary>
            /// Mirrors PROk_1_ID. It stays 0 for a new object until AddNewProcedure writes the new
            /// row id here.
            /// </summary>
            internal long ID;
            
            private string shortName = "";
            public string ShortName
            {
                get { return shortName; }
                set { shortName = value; }
            }
            private string name = "";
            public string Name
            {
                get { return name; }
                set { name = value; }
            }
            internal string Description = "";
            internal bool MultiBoxMode = false;
            /// <summary>
            /// The test steps in the order they were read or added. Merge compares two procedures
            /// step by step at the same positions.
            /// </summary>
            internal List<TestParameter> configuration = new List<TestParameter>();
            /// <summary>
            /// clone object
            /// </summary>
            /// <returns></returns>
            public object Clone()
            {
                // Clone copies every field. The configuration list is new, but its TestParameter
                // elements are the same instances, so changing a step's setting through the clone
                // also changes the original.
                Procedure tmp = new Procedure();
                tmp.Description = this.Description;
                tmp.ID = this.ID;
                tmp.name = this.name;
                tmp.shortName = this.shortName;
                tmp.MultiBoxMode = MultiBoxMode;
                if (this.configuration != null)
                {
                    tmp.configuration = new List<TestParameter>(this.configuration.ToArray());
                }
                return tmp;
            }
            /// <summary>
            /// Dispose object
            /// </summary>
            public void Dispose()
            {
                // After Dispose, configuration is null, so passing this object to Merge,
                // AddNewProcedure or UpdateProcedure would throw.
                this.ShortName = null;
                this.Name = null;
                this.Description = null;
                if (this.configuration != null)
                {
                    this.configuration.Clear();
                    this.configuration = null;
                }
            }
        }

        /// <summary>
        /// Get all procedures by filter
        /// </summary>
        /// <param name="filter">"" if no filter</param>
        /// <returns>all procedures</returns>
        internal Procedure[] Procedure_GetList(string filter)
        {            
            // Example: a meter model M and filter "ab" produce SELECT DISTINCT [Procedures].* from
            // MeterMerge joined to Procedures, WHERE MET_Name = 'M' AND (ShortName LIKE @p OR Name
            // LIKE @p), ORDER BY ShortName, with both parameters set to "%ab%". An empty filter
            // drops the LIKE part, and NaN drops the join.
            System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
            System.Data.SQLite.SQLiteDataReader r = null;
            List<Procedure> tmp = new List<Procedure>();
            try
            {
                cmd.Connection = connection;
                StringBuilder query = new StringBuilder();
                if (metetModel == xmlConfiguration.PAT8XX.NaN)
                {
                    query.Append("SELECT * FROM [" + tableProcedureListName + "]");
                }
                else
                {                    
                    // DISTINCT makes a procedure linked more than once to the same meter appear
                    // only once.
                    query.Append("SELECT DISTINCT [" + tableProcedureListName + "].* FROM [" + tableMeterMerge + "]");
                    query.Append("JOIN [" + tableProcedureListName + "] ON [" + tableProcedureListName + "].PROk_1_ID = [" + tableMeterMerge + "].PRO_ID");
                    query.Append(" WHERE [" + tableMeterMerge + "].MET_Name = '" + metetModel.ToString() + "'");
                }
                if (!string.IsNullOrEmpty(filter))
                {
                    // The model branch has already written a WHERE clause, so the filter is joined
                    // to it with AND. The unfiltered query starts its own WHERE.
                    query.Append(metetModel == xmlConfiguration.PAT8XX.NaN ? " WHERE " : " AND ");
                    query.Append("((["+tableProcedureListName+"].`PRO_ShortName` LIKE @PRO_ShortName) OR (["+tableProcedureListName+"].`PRO_Name` LIKE @PRO_Name))");
                    cmd.Parameters.Add("@PRO_ShortName", DbType.String);
                    // Wrapping the filter in % turns it into a substring match on either name.
                    // SQLite's LIKE ignores case for ASCII letters.
                    cmd.Parameters["@PRO_ShortName"].Value = "%"+filter+"%";
                    cmd.Parameters.Add("@PRO_Name", DbType.String);
                    cmd.Parameters["@PRO_Name"].Value = "%" + filter + "%";
                }
                query.Append(" ORDER BY ([" + tableProcedureListName + "].`PRO_ShortName`)");
                cmd.CommandText = query.ToString();
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    // Each row has its own try block, so a row whose fields cannot be read as
                    // expected is skipped silently and the other rows are still returned.
                    try
                    {
                        Procedure t = new Procedure();
                        t.ID = r.GetInt64(0);
                        t.ShortName = r.GetString(1);
                        t.Name = r.GetString(2);
                        t.Description = r.GetString(3);
                        // MultiBoxMode is read by column name, not by ordinal, and its text goes
                        // through tryParse.toBool with false as the second argument.
                        t.MultiBoxMode = tryParse.toBool(r["PRO_MultiBoxMode"].ToString(), false);
                        tmp.Add(t);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                // On a query error, the procedures collected before the failure are still
                // returned.
                Logger.WriteError("Procedure_GetList:" + ex.Message);
            }
            finally
            {
                cmd.Dispose();
                cmd = null;
                if (r != null) { r.Close(); r.Dispose(); r = null; }
            }
            // The result is an array that may be empty but is never null. Only the header fields
            // are filled, and each configuration list is left empty.
            Procedure[] t1 = tmp.ToArray();
            tmp.Clear();
            tmp = null;
            return t1;
        }
        /// <summary>
        /// get procedure by ID
        /// </summary>
        /// <param name="ID">procedure ID</param>
        /// <returns>return null if fail</returns>
        internal Procedure Procedure_GetDetail(long ID)
        {
            // Works in two phases: first the Procedures row, then its TestSetting rows. It returns
            // null if the ID is missing, if the procedure is not linked to the current meter
            // model, or if either phase throws.
            System.Data.SQLite.SQLiteDataReader r = null;
            Procedure selected = null;
            try
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                if (metetModel == xmlConfiguration.PAT8XX.NaN)
                {
                    cmd.CommandText = "SELECT * FROM `"+tableProcedureListName+"` WHERE `PROk_1_ID` =" + ID.ToString();
                }
                else
                {
                    // With a meter model set, the ID must also appear in MeterMerge under that
                    // model, otherwise no row is found.
                    cmd.CommandText = "SELECT DISTINCT [" + tableProcedureListName + "].* FROM [" + tableMeterMerge + "] "
                        + "JOIN [" + tableProcedureListName + "] ON [" + tableProcedureListName + "].PROk_1_ID = [" + tableMeterMerge + "].PRO_ID "
                        + "WHERE [" + tableMeterMerge + "].MET_Name = '" + metetModel.ToString() + "' AND [" + tableMeterMerge + "].PRO_ID = " + ID.ToString();
                }
                r = cmd.ExecuteReader();
                // Only the first row is used, because PROk_1_ID is the primary key.
                if (r.Read())
                {
                    selected = new Procedure();
                    selected.ID = r.GetInt64(0);
                    selected.ShortName = r.GetString(1);
                    selected.Name = r.GetString(2);
                    selected.Description = r.GetString(3);
                    selected.MultiBoxMode = tryParse.toBool(r["PRO_MultiBoxMode"].ToString(), false);
                }
                cmd.Dispose();cmd = null;
            }
            catch (Exception ex)
            {
                Logger.WriteError("Procedure_GetList:" + ex.Message);
                selected = null;
            }
            finally
            {
                if (r != null) { r.Close(); r.Dispose(); r = null; }
            }
            // The settings phase runs only when the header row was found.
            if (selected != null)
            {

                try
                {
                    System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT * FROM `" + tableTestSetting + "` WHERE `PRO_ID` =" + selected.ID.ToString();
                    r = cmd.ExecuteReader();                    
                    while (r.Read())
                    {
                        TestParameter t = new TestParameter();
                        // TES_Name is parsed case-insensitively. Enum.Parse accepts either a
                        // member name or its numeric text, and any other text throws, which makes
                        // the whole result null.
                        t.typ = (PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType)Enum.Parse(typeof(PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType),
                            r.GetString(2), true);
                        object obj = (object)r.GetString(3);
                        if(obj is string)
                        {
                            // A fresh settings object of the step's type comes from
                            // CreateSpecyficSetting. DeserializeDefaultSetting fills it from the
                            // stored text, and the result replaces the default setting.
                            t.setting = ApplicationSettingClass.DeserializeDefaultSetting((string)obj, ApplicationSettingClass.CreateSpecyficSetting(t.typ));      
                        }
                        selected.configuration.Add(t);
                    }
                    
                    cmd.Dispose();cmd = null;
                }
                catch (Exception ex)
                {
                    Logger.WriteError("Procedure_GetList:" + ex.Message);
                    // A failure while reading any step discards the whole procedure, not just that
                    // step.
                    selected = null;
                }
                finally
                {
                    if (r != null) { r.Close(); r.Dispose(); r = null; }
                }
            }
            return selected;
        }
        /// <summary>
        /// get procedure by short name
        /// </summary>
        /// <param name="code">procedure code</param>
        /// <returns>return null if fail</returns>
        internal Procedure Procedure_GetDetailWithCode(string code)
        {
            // Same two phases as Procedure_GetDetail, but the procedure is looked up by short name
            // through a parameter. If several rows share the short name, the first row read is
            // used. Unlike Procedure_GetDetail, a failure while reading steps is only logged, and
            // the procedure is still returned with the steps read before the failure.
            System.Data.SQLite.SQLiteDataReader r = null;
            Procedure selected = null;
            try
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                if (metetModel == xmlConfiguration.PAT8XX.NaN)
                {
                    cmd.CommandText = "SELECT * FROM `" + tableProcedureListName + "` WHERE `PRO_ShortName` =@PRO_ShortName;";
                    cmd.Parameters.Add("@PRO_ShortName", DbType.String).Value = code;
                }
                else
                {
                    cmd.CommandText = "SELECT DISTINCT [" + tableProcedureListName + "].* FROM [" + tableMeterMerge + "] "
                        + "JOIN [" + tableProcedureListName + "] ON [" + tableProcedureListName + "].PROk_1_ID = [" + tableMeterMerge + "].PRO_ID "
                        + "WHERE [" + tableMeterMerge + "].MET_Name = '" + metetModel.ToString() + "' AND [" + tableProcedureListName + "].PRO_ShortName=@PRO_ShortName";
                    cmd.Parameters.Add("@PRO_ShortName", DbType.String).Value = code;
                }
                r = cmd.ExecuteReader();                
                if (r.Read())
                {
                    selected = new Procedure();
                    selected.ID = r.GetInt64(0);
                    selected.ShortName = r.GetString(1);
                    selected.Name = r.GetString(2);
                    selected.Description = r.GetString(3);
                    selected.MultiBoxMode = tryParse.toBool(r["PRO_MultiBoxMode"].ToString(), false);
                }                
            }
            catch (Exception ex)
            {
                Logger.WriteError("Procedure_GetList:" + ex.Message);
                selected = null;
            }
            // The reader is closed here rather than in a finally block. Because the catch above
            // does not rethrow, this line still runs after an error.
            if (r != null) { r.Close(); r.Dispose(); r = null; }
            
            if (selected != null)
            {
                try
                {
                    System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                    cmd.Connection = connection;
                    cmd.CommandText = "SELECT * FROM `" + tableTestSetting + "` WHERE `PRO_ID` =" + selected.ID.ToString();
                    r = cmd.ExecuteReader();
                    TestParameter t;
                    while (r.Read())
                    {
                        t = new TestParameter();                        
                        t.typ = (PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType)Enum.Parse(typeof(PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType),
                            r.GetString(2), true);
                        long tmp = r.GetInt64(1);
                        string set = r.GetString(3);
                        // Each stored settings string is deserialized into an object of the step's
                        // own type.
                        t.setting = ApplicationSettingClass.DeserializeDefaultSetting(set,ApplicationSettingClass.CreateSpecyficSetting(t.typ));
                        selected.configuration.Add(t);
                    }
                }                
                catch (Exception ex)
                {
                    Logger.WriteError("Procedure_GetList:" + ex.Message);                    
                }
                if (r != null) { r.Close(); r.Dispose(); r = null; }
            }
            return selected;
        }
        /// <summary>
        /// Get merge table by ID
        /// </summary>
        /// <param name="ID">PRO_ID</param>
        /// <returns></returns>
        internal xmlConfiguration.PAT8XX[] Procedure_GetMeterMerged(long ID)
        {
            // Returns the meter models linked to a procedure, read from MET_Name at ordinal 1. The
            // name check is case-sensitive, so names not defined in the enum are skipped. Any
            // error gives an empty array.
            System.Data.SQLite.SQLiteDataReader r = null;
            List<xmlConfiguration.PAT8XX> selectedMerged = new List<xmlConfiguration.PAT8XX>();
            try
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                cmd.CommandText = "SELECT * FROM [" + tableMeterMerge + "] WHERE `PRO_ID`=" + ID.ToString();
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    if (Enum.IsDefined(typeof(xmlConfiguration.PAT8XX), r.GetString(1)))
                        selectedMerged.Add((xmlConfiguration.PAT8XX)Enum.Parse(typeof(xmlConfiguration.PAT8XX), r.GetString(1), false));
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError("Procedure_GetDetailWithCode:" + ex.Message);
                selectedMerged.Clear();
            }
            finally
            {
                if (r != null) { r.Close(); r.Dispose(); r = null; }
            }
            return selectedMerged.ToArray();
        }

        /// <summary>
        /// Returns the new procedure ID or a negative code: -99 if the Procedures insert changed no
        /// row, -97 if a meter link insert did, -98 if a test setting insert did, and -100 on any
        /// exception, including a null meterMerge. Every negative result rolls the transaction
        /// back.
        /// </summary>
        internal long AddNewProcedure(Procedure newProcedure, xmlConfiguration.PAT8XX[] meterMerge)
        {
            BeginTransaction();
            try
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                cmd.CommandText = "INSERT INTO `" + tableProcedureListName + "`(`PRO_ShortName`,`PRO_Name`,`PRO_Description`,`PRO_LastUse`,`PRO_MultiBoxMode`) VALUES (@PRO_ShortName,@PRO_Name,@PRO_Description,@PRO_LastUse,@PRO_MultiBoxMode);";
                cmd.Parameters.Add("@PRO_ShortName", DbType.String).Value = newProcedure.ShortName;
                cmd.Parameters.Add("@PRO_Name", DbType.String).Value = newProcedure.Name;
                cmd.Parameters.Add("@PRO_Description", DbType.String).Value = newProcedure.Description;
                // PRO_LastUse is set to the current local time on insert. UpdateProcedure does not
                // change it later.
                cmd.Parameters.Add("@PRO_LastUse", DbType.DateTime).Value = DateTime.Now;
                cmd.Parameters.Add("@PRO_MultiBoxMode", DbType.Boolean).Value = newProcedure.MultiBoxMode;
                int ret = cmd.ExecuteNonQuery();
                if (ret == 0)
                {
                    RollBackTransaction();
                    return -99;
                }
                cmd.Parameters.Clear();

                // last_insert_rowid applies to this connection and is read right after the
                // Procedures insert, before any other insert, so it returns the new procedure's
                // row id.
                cmd.CommandText = "SELECT last_insert_rowid();";
                Object obj = cmd.ExecuteScalar();
                // If the scalar is not a long, the links and settings are skipped, the transaction
                // is still committed, and the ID the object already had is returned.
                if (obj is long)
                {
                    newProcedure.ID = (long)obj;
                    for (int i = 0; i < meterMerge.Length; i++)
                    {
                        cmd.CommandText = "INSERT INTO `" + tableMeterMerge + "`(`MET_Name`,`PRO_ID`) VALUES (@MET_Name, @PRO_ID);";
                        cmd.Parameters.Add("@MET_Name", DbType.String).Value = meterMerge[i].ToString();
                        cmd.Parameters.Add("@PRO_ID", DbType.Int64).Value = newProcedure.ID;
                        ret = cmd.ExecuteNonQuery();
                        // Parameters are cleared after each insert so that the next iteration
                        // starts with only its own two parameters.
                        cmd.Parameters.Clear();
                        if (ret == 0)
                        {
                            RollBackTransaction();
                            return -97;
                        }
                    }

                    for (int i = 0; i < newProcedure.configuration.Count; i++)
                    {
                        cmd.CommandText = "INSERT INTO `" + tableTestSetting + "`(`PRO_ID`,`TES_Name`, `TES_Setting`) VALUES (@PRO_ID,@TES_Name,@TES_Setting);";
                        cmd.Parameters.Add("@PRO_ID", DbType.Int64).Value = newProcedure.ID;
                        // The TES_Name value is bound from the enum value typ. Reads turn it back
                        // into the enum with Enum.Parse.
                        cmd.Parameters.Add("@TES_Name", DbType.String).Value = newProcedure.configuration[i].typ;
                        // Settings are stored as text from SerializeDefaulSettng, and the read
                        // methods turn that text back into objects with DeserializeDefaultSetting.
                        string tmp = ApplicationSettingClass.SerializeDefaulSettng(newProcedure.configuration[i].setting);
                        cmd.Parameters.Add("@TES_Setting", DbType.String).Value = tmp;
                        ret = cmd.ExecuteNonQuery();
                        if (ret == 0)
                        {
                            RollBackTransaction();
                            return -98;
                        }
                    }
                }
            }
            catch
            {
                RollBackTransaction();
                return -100;
            }
            CommitTransaction();
            return newProcedure.ID;
        }
        /// <summary>
        /// update procedure with new data
        /// </summary>
        /// <param name="newVersion">new data</param>
        /// <param name="meterMerge">new merge</param>
        /// <returns>true if all ok</returns>
        internal bool UpdateProcedure(Procedure newVersion, xmlConfiguration.PAT8XX[] meterMerge)
        {
            // The header row is updated by ID. Then all meter links and all test settings are
            // deleted and inserted again, all inside one transaction, so a failed insert or an
            // exception restores the previous rows. The number of rows the UPDATE changed is not
            // checked.
            BeginTransaction();
            try
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                cmd.CommandText = "UPDATE `" + tableProcedureListName + "` SET `PRO_ShortName`=@PRO_ShortName,`PRO_Name`=@PRO_Name,`PRO_Description`=@PRO_Description,`PRO_MultiBoxMode`=@PRO_MultiBoxMode WHERE `PROk_1_ID`=" + newVersion.ID.ToString() + ";";
                cmd.Parameters.Add("@PRO_ShortName", DbType.String).Value = newVersion.ShortName;
                cmd.Parameters.Add("@PRO_Name", DbType.String).Value = newVersion.Name;
                cmd.Parameters.Add("@PRO_Description", DbType.String).Value = newVersion.Description;
                cmd.Parameters.Add("@PRO_MultiBoxMode", DbType.Boolean).Value = newVersion.MultiBoxMode;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                // Delete-then-insert means meterMerge must contain the complete new set of links.
                // An empty array removes every link, which hides the procedure from reads that
                // filter on a meter model.
                cmd.CommandText = "DELETE FROM `" + tableMeterMerge + "` WHERE `PRO_ID`=" + newVersion.ID.ToString();
                cmd.ExecuteNonQuery();
                for (int i = 0; i < meterMerge.Length; i++)
                {
                    cmd.CommandText = "INSERT INTO `" + tableMeterMerge + "`(`MET_Name`,`PRO_ID`) VALUES (@MET_Name, @PRO_ID);";
                    cmd.Parameters.Add("@MET_Name", DbType.String).Value =  meterMerge[i].ToString();
                    cmd.Parameters.Add("@PRO_ID", DbType.Int64).Value = newVersion.ID;
                    int ret = cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                    if (ret == 0)
                    {
                        RollBackTransaction();
                        return false;
                    }
                }
                cmd.Parameters.Clear();


                // The steps are rewritten in the order of newVersion.configuration, replacing all
                // earlier TestSetting rows for this ID.
                cmd.CommandText = "DELETE FROM `" + tableTestSetting + "` WHERE `PRO_ID`=" + newVersion.ID.ToString();
                cmd.ExecuteNonQuery();
                for (int i = 0; i < newVersion.configuration.Count; i++)
                {
                    cmd.CommandText = "INSERT INTO `" + tableTestSetting + "`(`PRO_ID`,`TES_Name`,`TES_Setting`) VALUES (@PRO_ID,@TES_Name,@TES_Setting);";
                    cmd.Parameters.Add("@PRO_ID", DbType.Int64).Value = newVersion.ID;
                    cmd.Parameters.Add("@TES_Name", DbType.String).Value = newVersion.configuration[i].typ;
                    cmd.Parameters.Add("@TES_Setting", DbType.String).Value = ApplicationSettingClass.SerializeDefaulSettng(newVersion.configuration[i].setting);
                    int ret = cmd.ExecuteNonQuery();
                    if (ret == 0)
                    {
                        RollBackTransaction();
                        return false;
                    }
                    cmd.Parameters.Clear();
                }                
            }
            catch
            {
                RollBackTransaction();
                return false;
            }
            CommitTransaction();
            return true;
        }

        /// <summary>
        /// global setting auto-off in visual inspection test updater
        /// </summary>
        /// <param name="test">@data</param>
        /// <returns>true if all is ok</returns>
        internal bool UpdateAllVisualTest(TestParameter test)
        {
            // One UPDATE writes the same serialized setting into every TestSetting row of every
            // procedure whose TES_Name is exactly the text VisualInspection. If no row matches,
            // the change is rolled back and false is returned.
            BeginTransaction();
            try
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                cmd.CommandText = "UPDATE `"+tableTestSetting+"` SET `TES_Setting` =@TES_Setting WHERE `TES_Name`='VisualInspection';";
                cmd.Parameters.Add("@TES_Setting", DbType.String).Value = ApplicationSettingClass.SerializeDefaulSettng(test.setting);
                int ret = cmd.ExecuteNonQuery();
                if (ret == 0)
                {
                    RollBackTransaction();
                    return false;
                }
                cmd.Parameters.Clear();
                CommitTransaction();
                return true;
            }
            catch (Exception)
            {
                RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Delete procedure by ID
        /// </summary>
        /// <param name="procedure">procedure to delete</param>
        internal void DeleteProcedure(Procedure procedure)
        {
            // Deletes in the order settings, meter links, then the procedure row. Errors are not
            // reported to the caller. After a rollback the transaction flag is false, so the final
            // CommitTransaction does nothing.
            BeginTransaction();
            try
            {
                System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = connection;
                cmd.CommandText = "DELETE FROM `" + tableTestSetting + "` WHERE `PRO_ID`=" + procedure.ID.ToString();
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                cmd.CommandText = "DELETE FROM `" + tableMeterMerge + "` WHERE `PRO_ID`=" + procedure.ID.ToString();
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM `" + tableProcedureListName + "` WHERE `PROk_1_ID`=" + procedure.ID.ToString();
                cmd.ExecuteNonQuery();
                cmd.Dispose();cmd = null;
            }
            catch
            {
                RollBackTransaction();
            }
            CommitTransaction();
        }


        public void Dispose()
        {
            // The file is vacuumed, which also commits any open transaction, before the connection
            // is closed. After Dispose the connection is null, so connectionReOpen cannot restore
            // it.
            Defragmentacja();
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }
        /// <summary>
        /// disconnect currenet file
        /// </summary>
        public void connectionClose()
        {
            // Acts only on an open connection. It vacuums and closes but keeps the connection
            // object, so connectionReOpen can open it again with the same connection string.
            if (connection != null && connection.State == ConnectionState.Open)
            {
                Defragmentacja();
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }
        /// <summary>
        /// Reconnect current file
        /// </summary>
        public void connectionReOpen() 
        {
            // Closing first also vacuums the file. The reopen calls the connection's own Open
            // directly, so Open's password retry and schema upgrade are not run again.
            connectionClose();
            if (connection != null && connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
        }

        /// <summary>
        /// merge check
        /// </summary>
        /// <param name="proc1">proc 1</param>
        /// <param name="proc2">proc 2 with new data</param>
        /// <returns></returns>
        public bool Merge(Procedure proc1, Procedure proc2)
        {
            // Returns true when two procedures match in name, short name, description, step types
            // and the compared setting fields. MultiBoxMode is not compared.
            if (proc1.Name != proc2.Name) return false;
            if (proc1.ShortName != proc2.ShortName) return false;
            if (proc1.Description != proc2.Description) return false;            

            // t is -1 if only proc1 contains an OutTest step, +1 if only proc2 does, and 0 if both
            // or neither do. Example: proc1 with 3 steps and no OutTest against proc2 with 4 steps
            // including one OutTest gives 3 + 1 = 4, so the count check passes.
            int t = 0;
            for (int i = 0; i < proc1.configuration.Count; i++)
            {
                if (proc1.configuration[i].typ == PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.OutTest)
                {
                    t--;
                    break;
                }
            }

            for (int i = 0; i < proc2.configuration.Count; i++)
            {
                if (proc2.configuration[i].typ == PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.OutTest)
                {
                    t++;
                    break;
                }
            }

            if (proc1.configuration.Count + t != proc2.configuration.Count) return false;

            // Steps are compared only up to the shorter list. In the example above, an OutTest
            // placed as proc2's fourth step is never compared, while one placed earlier shifts the
            // types and returns false.
            for (int i = 0; i < proc1.configuration.Count && i < proc2.configuration.Count; i++)
            {
                if (proc1.configuration[i].typ != proc2.configuration[i].typ) return false;
                // Each case casts both settings to the class for that type and compares its
                // fields. VisualInspection and Manual compare nothing beyond the type, and types
                // without a case, such as OutTest, likewise pass on a type match alone.
                switch (proc1.configuration[i].typ)
                {
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.HV:
                        {
                            // For HV steps, the time, limitI and U fields are compared.
                            ApplicationSettingClass.defaultSettinTestParameterHV t1 = (ApplicationSettingClass.defaultSettinTestParameterHV)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterHV t2 = (ApplicationSettingClass.defaultSettinTestParameterHV)proc2.configuration[i].setting;
                            if (t1.time != t2.time) return false;
                            if (t1.limitI != t2.limitI) return false;
                            if (t1.U != t2.U) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.Idelta:
                        {
                            ApplicationSettingClass.defaultSettinTestParameterIdelta t1 = (ApplicationSettingClass.defaultSettinTestParameterIdelta)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterIdelta t2 = (ApplicationSettingClass.defaultSettinTestParameterIdelta)proc2.configuration[i].setting;
                            if (t1.time != t2.time) return false;
                            if (t1.limitI != t2.limitI) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.VisualInspection:
                        break;
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.IPE:
                        {
                            ApplicationSettingClass.defaultSettinTestParameterIPE t1 = (ApplicationSettingClass.defaultSettinTestParameterIPE)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterIPE t2 = (ApplicationSettingClass.defaultSettinTestParameterIPE)proc2.configuration[i].setting;
                            if (t1.time != t2.time) return false;
                            if (t1.Limit != t2.Limit) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.Isub:
                        {
                            ApplicationSettingClass.defaultSettinTestParameterIsub t1 = (ApplicationSettingClass.defaultSettinTestParameterIsub)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterIsub t2 = (ApplicationSettingClass.defaultSettinTestParameterIsub)proc2.configuration[i].setting;
                            if (t1.time != t2.time) return false;
                            if (t1.Limit != t2.Limit) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.It:
                        {
                            ApplicationSettingClass.defaultSettinTestParameterIt t1 = (ApplicationSettingClass.defaultSettinTestParameterIt)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterIt t2 = (ApplicationSettingClass.defaultSettinTestParameterIt)proc2.configuration[i].setting;
                            if (t1.time != t2.time) return false;
                            if (t1.Limit != t2.Limit) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.RCD:
                        {
                            // For RCD steps, eight fields are compared: the fuse type, Ia, Idn,
                            // phase and the four tax values.
                            ApplicationSettingClass.defaultSettinTestParameterRCD t1 = (ApplicationSettingClass.defaultSettinTestParameterRCD)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterRCD t2 = (ApplicationSettingClass.defaultSettinTestParameterRCD)proc2.configuration[i].setting;
                            if (t1.fuseTyp != t2.fuseTyp) return false;
                            if (t1.Ia != t2.Ia) return false;
                            if (t1.Idn != t2.Idn) return false;
                            if (t1.phase != t2.phase) return false;
                            if (t1.tax05 != t2.tax05) return false;
                            if (t1.tax1 != t2.tax1) return false;
                            if (t1.tax2 != t2.tax2) return false;
                            if (t1.tax5 != t2.tax5) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.RISO:
                        {
                            ApplicationSettingClass.defaultSettinTestParameterRISO t1 = (ApplicationSettingClass.defaultSettinTestParameterRISO)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterRISO t2 = (ApplicationSettingClass.defaultSettinTestParameterRISO)proc2.configuration[i].setting;
                            if (t1.time != t2.time) return false;
                            if (t1.limit != t2.limit) return false;
                            if (t1.Uiso != t2.Uiso) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.RPE:
                        {
                            ApplicationSettingClass.defaultSettinTestParameterRPE t1 = (ApplicationSettingClass.defaultSettinTestParameterRPE)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterRPE t2 = (ApplicationSettingClass.defaultSettinTestParameterRPE)proc2.configuration[i].setting;
                            if (t1.I != t2.I) return false;
                            if (t1.limitR != t2.limitR) return false;
                            if (t1.time != t2.time) return false;
                            break;
                        }

                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.IClamp:
                        {
                            ApplicationSettingClass.defaultSettinTestParameterIClamp t1 = (ApplicationSettingClass.defaultSettinTestParameterIClamp)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterIClamp t2 = (ApplicationSettingClass.defaultSettinTestParameterIClamp)proc2.configuration[i].setting;
                            if (t1.limit != t2.limit) return false;
                            if (t1.range != t2.range) return false;
                            if (t1.time != t2.time) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.Power:
                        {
                            ApplicationSettingClass.defaultSettinTestParameterPower t1 = (ApplicationSettingClass.defaultSettinTestParameterPower)proc1.configuration[i].setting;
                            ApplicationSettingClass.defaultSettinTestParameterPower t2 = (ApplicationSettingClass.defaultSettinTestParameterPower)proc2.configuration[i].setting;
                            if (t1.time != t2.time) return false;
                            break;
                        }
                    case PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType.Manual:
                        break;                                               
                }

            }
            return true;
        }
        #endregion

        /// <summary>
        /// Pairs one test step's measurement type with its settings object. typ starts as -1, cast
        /// without an overflow check, and setting starts as a base settings instance. The read
        /// methods replace both with values taken from TestSetting.
        /// </summary>
        internal class TestParameter : IDisposable
        {
            internal PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType typ = unchecked((PATDataLink.CommunicationHandlers.CommunicationHandler.MeasurementType)(-1));
            internal ApplicationSettingClass.defaultSettinTestParameter setting = new ApplicationSettingClass.defaultSettinTestParameter();

            /// <summary>
            /// Dispose object
            /// </summary>
            public void Dispose()
            {

                this.setting = null;
            }
        }
    }
}
