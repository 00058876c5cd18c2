/*
 * Decodes the parameter dictionaries of incoming frames: hex text back into bytes, and the XML of
 * a DATABASEINFO reply into a FilesConfig. That config lists one FileParameters entry per client
 * and per autotests path, plus fixed entries for settings, users, update, clients directory and
 * meter configuration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.Meters.DatabaseInfo;

using NorveLor.Structures;

namespace NorveLor.Meters
{
    internal class PAT815Parser
    {
        /// <summary>
        /// Returns null when the data key is missing.
        /// </summary>
        public byte[] ParseInternalDataResponse(Dictionary<string, string> parameters)
        {
            string resultData;
            if (parameters.TryGetValue("data", out resultData))
            {
                byte[] returnedBytes;
                // An odd length drops the last character: "0AF" gives hexLen 1 and the single byte
                // 0x0A.
                int hexLen = resultData.Length / 2;
                returnedBytes = new byte[hexLen];
                using (System.IO.StringReader sr = new System.IO.StringReader(resultData))
                {
                    for (int i = 0; i < hexLen; i++)
                    {
                        // C# evaluates the two Read calls left to right, so the first character is
                        // the high digit; non-hex characters make Convert.ToByte throw, and
                        // nothing here catches it.
                        returnedBytes[i] = Convert.ToByte(new string(new char[2] { (char)sr.Read(), (char)sr.Read() }), 16);
                    }
                }
                return returnedBytes;
            }
            return null;
        }

        /// <summary>
        /// Entry order matters, because SendStructure takes the first entry whose type matches; any
        /// exception, including a deserialization failure, yields null, which the caller reports as
        /// Unknown_Format.
        /// </summary>
        public FilesConfig ParseDatabaseInfoStructureConfigFrame(Dictionary<string, string> parameters)
        {
            try
            {
                FilesConfig config = new FilesConfig();

                string xmlData = string.Empty;
                if (parameters.TryGetValue("xmlData", out xmlData))
                {
                    DatabaseInformation dbInfo = DatabaseInformation.Deserialize(Encoding.UTF8.GetBytes(xmlData));


                    // Client entries come first, then settings, default autotests, users
                    // autotests, users, update, clients directory and meter configuration.
                    foreach (ClientInformation availableClient in dbInfo.Clients)
                    {
                        FileParameters file = new FileParameters();
                        file.Path = availableClient.Path;
                        file.Description = availableClient.Description;
                        file.Type = FileParameters.FileType.Client;
                        config.AvailableFiles.Add(file);
                    }
                    // Each fixed entry is added even when its path from the XML is null.
                    FileParameters settings = new FileParameters();
                    settings.Type = FileParameters.FileType.Settings;
                    settings.Path = dbInfo.SettingsFilePath;
                    config.AvailableFiles.Add(settings);



                    foreach (string defaultAutotestsFilePath in dbInfo.DefaultAutotestsFilePaths)
                    {
                        FileParameters defaultAutotests = new FileParameters();
                        defaultAutotests.Type = FileParameters.FileType.DefaultAutotestsConfig;
                        defaultAutotests.Path = defaultAutotestsFilePath;
                        config.AvailableFiles.Add(defaultAutotests);
                    }
                    foreach (string usersAutotestsFilePath in dbInfo.UsersAutotestsFilePaths)
                    {
                        FileParameters userAutotests = new FileParameters();
                        userAutotests.Type = FileParameters.FileType.UsersAutotestsConfig;
                        userAutotests.Path = usersAutotestsFilePath;
                        config.AvailableFiles.Add(userAutotests);
                    }



                    FileParameters users = new FileParameters();
                    users.Type = FileParameters.FileType.Users;
                    users.Path = dbInfo.UsersFilePath;
                    config.AvailableFiles.Add(users);

                    FileParameters update = new FileParameters();
                    update.Type = FileParameters.FileType.Update;
                    update.Path = dbInfo.UpdateDirectory;
                    config.AvailableFiles.Add(update);


                    FileParameters clientDirectory = new FileParameters();
                    clientDirectory.Type = FileParameters.FileType.ClientsDirectory;
                    clientDirectory.Path = dbInfo.ClientsDirectory;
                    config.AvailableFiles.Add(clientDirectory);


                    FileParameters meterConfDirectory = new FileParameters();
                    meterConfDirectory.Type = FileParameters.FileType.MeterConfiguration;
                    meterConfDirectory.Path = dbInfo.MeterConfigurationFilePath;
                    config.AvailableFiles.Add(meterConfDirectory);

                }
                return config;
            }
            catch (Exception ex)
            {
                CommunicationLogger.LogInfo(ex.Message + ex.StackTrace.ToString());
                return null;
            }
        }
    }
}
