/*
 * Turns the DATABASEINFO entries sent by the meter into a FilesConfig listing the files that can
 * be requested. It adds one FileParameters per entry of type Clients or Settings and skips any
 * other type. Any exception, including a null list, is logged and gives null instead of a config.
 */
using System;
using System.Collections.Generic;
using System.IO;


using NorveLor.Structures;
using NorveLor.Meters.MMR.MMR10A;

using NorveLor.BasicInformation;
namespace NorveLor.Meters
{
    /// <summary>
    /// Parser for MMR10A operations
    /// </summary>
    class MMR10AParser
    {
        #region Structures

        public FilesConfig ParseDatabaseInfoStructureConfigFrame(List<DataBaseInfo> parameters)
        {
            try
            {
                FilesConfig structureConfig = new FilesConfig();
                
                foreach(DataBaseInfo par in parameters)
                {
                            // A new object is made for every entry, but it is added to the list
                            // only for the two known types.
                            FileParameters newFiles = new FileParameters();

                            switch (par.TypeFlie)
                            {
                                case DataBaseInfo.Type.Clients:
                                    // Only client files take a description from the entry.
                                    newFiles.Path = par.FileName;
                                    newFiles.Description = par.Description;
                                    newFiles.Type = FileParameters.FileType.Client;
                                    structureConfig.AvailableFiles.Add(newFiles);

                                    break;
                                case DataBaseInfo.Type.Settings:
                                    newFiles.Type = FileParameters.FileType.Settings;
                                    newFiles.Path = par.FileName;
                                    structureConfig.AvailableFiles.Add(newFiles);
                                    break;
                            }


                        }

                return structureConfig;
            }
            catch (Exception ex)
            {
                CommunicationLogger.LogInfo(ex.Message + ex.StackTrace.ToString());
                // A null return tells the caller the frame could not be understood, as opposed to
                // an empty list of files.
                return null;
            }
        }

        #endregion Structures

        
    }
}
