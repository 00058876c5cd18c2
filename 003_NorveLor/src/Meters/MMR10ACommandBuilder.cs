using System.Collections.Generic;
using NorveLor.BasicInformation;


namespace NorveLor.Meters
{
    /// <summary>
    /// Builds the parameter sets for the MMR10A commands that differ from PAT815.
    /// </summary>
    class MMR10ACommandBuilder
    {
        /// <summary>
        /// Creates the service frame for file request.
        /// Requests the file from the meter and starts the file transfer.
        /// </summary>
        /// <remarks>Requested as type</remarks>
        public Dictionary<string, string> CreateFileRequestFrameParameters(string fileType, string fileName, string fileDestination)
        {
            // The key spellings, including the lower case "fileDestinition", are the names the
            // meter receives.
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                {"FileType", fileType},
                {"FileName", fileName},
                {"fileDestinition", fileDestination}

            }; 

            return parameters;
        }
    }
}
