/*
 * Builds the string parameter dictionaries that PATDataBuilder sends with each frame, a new
 * dictionary per call. The keys must match what the meter and PAT815 read back, such as
 * fileDestinition in the FILENOTFOUND reply. The file request and file frame builders produce
 * identical keys.
 */
using System;
using System.Collections.Generic;
using NorveLor.CommunicationHandlers.Sockets;

namespace NorveLor.Meters
{
    internal class PAT815CommandBuilder
    {
        public Dictionary<string, string> CreateInternalDataFrameParameters(byte[] data)
        {
            // BitConverter gives "0A-FF" for bytes 10 and 255; removing the dashes leaves "0AFF",
            // two upper-case hex digits per byte, which ParseInternalDataResponse reverses. An
            // empty array gives an empty string.
            string encodedData = BitConverter.ToString(data);
            encodedData = encodedData.Replace("-", "");
            return new Dictionary<string, string> { { "data", encodedData } };
        }
        public Dictionary<string, string> CreateVerifyFrameResponseParameters(string pinCode)
        {
            return new Dictionary<string, string> { { "pinCode", pinCode } };
        }
        public Dictionary<string, string> CreateFileInfoFrameParameters(string filePath, string fileDestinition, long fileSize)
        {
            return new Dictionary<string, string>
            {
                { "filePath", filePath },
                { "fileDestinition", fileDestinition},
                { "fileSize", fileSize.ToString() }
            };
        }
        public Dictionary<string, string> CreateFileRequestFrameParameters(string filePath, string fileDestinition)
        {
             return new Dictionary<string, string>
             {
                 { "filePath", filePath }, 
                 { "fileDestinition", fileDestinition }
             };
        }
        public Dictionary<string, string> CreateFileFrameParameters(string filePath, string fileDestinition)
        {
            return new Dictionary<string, string>
            {
                { "filePath", filePath }, 
                { "fileDestinition", fileDestinition }
            };
        }
    }
}
