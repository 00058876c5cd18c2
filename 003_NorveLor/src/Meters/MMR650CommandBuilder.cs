/*
 * Builds the parameter dictionaries that the MMR650 handler sends with FILEREQUEST, FILESENDASK
 * and FILEDATA messages; the key strings go out exactly as written, so changing their spelling or
 * case changes the message.
 */
using System.Collections.Generic;

namespace NorveLor.Meters
{
    internal class MMR650CommandBuilder
    {
        public Dictionary<string, string> CreateFileRequestFrameParameters(
            string fileType,
            string fileName,
            string fileDestination)
        {
            return new Dictionary<string, string>
                       {
                           { "FileType", fileType },
                           { "FileName", fileName },
                           { "fileDestinition", fileDestination }
                       };
        }
        public Dictionary<string, string> CreateFileSendAskParameters(
            string fileType,
            string fileName,
            string fileClientName,
            string fileSize,
            bool isDelete)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("FileType", fileType);
            parameters.Add("FileName", fileName);
            parameters.Add("ClientName", fileClientName);
            parameters.Add("FileSize", fileSize);
            // FileOperation is present only for a delete; otherwise the key is absent rather than
            // set to another value.
            if (isDelete)
                parameters.Add("FileOperation","Delete");
            return parameters;
        }
        /// <summary>
        /// partIndex and partCount pass through as text; the handler always gives "0", "0" and
        /// empty fileData, leaving the file body to SendMmrFile.
        /// </summary>
        public Dictionary<string, string> CreateFileSendParameters(
            string fileType,
            string partIndex,
            string partCount,
            string clientName,
            string fileName,
            string fileData,
            bool isDelete)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("FileType", fileType);
            parameters.Add("PartIndex", partIndex);
            parameters.Add("PartCount", partCount);
            parameters.Add("ClientName", clientName);
            parameters.Add("FileName", fileName);
            parameters.Add("FileData", fileData);
            if (isDelete)
                parameters.Add("FileOperation", "Delete");
            return parameters;
        }
    }
}
