/*
 * Converts the meter's DATABASEINFO entries into a FilesConfig listing its available files. Client
 * entries keep path and description, settings entries get only a path, and Default or other kinds
 * are skipped. Any exception, a null list included, is logged and turned into null, which the
 * MMR650 handler reports as an Unknown_Format error.
 */
using System;
using System.Collections.Generic;

using NorveLor.Meters.MMR.MMR10A;
using NorveLor.Structures;


namespace NorveLor.Meters
{
   internal class MMR650Parser
    {
        public FilesConfig ParseDatabaseInfoStructureConfigFrame(List<DataBaseInfo> parameters)
        {
            try
            {
                var config = new FilesConfig();
                foreach (var current in parameters)
                {
                    var parameter = new FileParameters();
                    switch (current.TypeFlie)
                    {
                        case DataBaseInfo.Type.Clients:
                            parameter.Path = current.FileName;
                            parameter.Description = current.Description;
                            parameter.Type = FileParameters.FileType.Client;
                            config.AvailableFiles.Add(parameter);
                            break;

                        case DataBaseInfo.Type.Settings:
                            
                            parameter.Type = FileParameters.FileType.Settings;
                            parameter.Path = current.FileName;
                            
                            config.AvailableFiles.Add(parameter);
                            break;
                        case DataBaseInfo.Type.Default:
                            break;
                        default:
                            break;
                    }
                    
                }
                return config;

            }
            catch (Exception e)
            {
                // Message and stack trace are logged at info level, joined without a separator.
                CommunicationLogger.LogInfo(e.Message + e.StackTrace.ToString());
                return null;
            }
        }
    }
}
