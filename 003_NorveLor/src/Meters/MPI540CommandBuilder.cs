/*
 * Builds the XML requests sent to an MPI-540 meter: identification, the list of database files on
 * the meter, and the file download and upload exchanges. Each method fills a
 * SocketXmlServices.XmlBuilder with a command name and string parameters and wraps the serialized
 * stream in a DataFrame. Every request except VersionFrame passes true as the third DataFrame
 * argument. MPIXMLParser reads the replies through their matching *_RESPONSE command names.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Collections.Generic;
using System.Linq;

namespace NorveLor.Meters
{
    class MPI540CommandBuilder
    {
        // General
        public DataFrame VersionFrame()
        {
            SocketXmlServices.XmlBuilder xmlCommand = new SocketXmlServices.XmlBuilder()
            {
                Command = "BROADCAST",
            };
            return new DataFrame(xmlCommand.Stream.ToArray(), 300);
        }
        #region MMR

        public DataFrame filesOnMeter()
        {
            SocketXmlServices.XmlBuilder xmlCommand = new SocketXmlServices.XmlBuilder()
            {
                Command = "DATABASE_INFO",
            };
            return new DataFrame(xmlCommand.Stream.ToArray(), 10, true);
        }

        /// <summary>
        /// The FILE_INFO_RESPONSE to this request carries the file's size, frame count and an
        /// existence flag.
        /// </summary>
        public DataFrame fileRequest(string fileType, string fileName)
        {
            SocketXmlServices.XmlBuilder xmlCommand = new SocketXmlServices.XmlBuilder()
            {
                Command = "FILE_INFO",
                Parameters = new Dictionary<string, string> { { "fileType", fileType }, { "fileName", fileName } },
            };
            return new DataFrame(xmlCommand.Stream.ToArray(), 512,true);
        }

        /// <summary>
        /// partIndex is sent as frameIndex, so a file is downloaded one frame at a time. Each
        /// FILE_DOWNLOAD_RESPONSE returns that frame's Base64 data, its index, the frame count and
        /// a crc.
        /// </summary>
        public DataFrame getFilePart(string fileType, string fileName, string partIndex)
        {
            SocketXmlServices.XmlBuilder xmlCommand = new SocketXmlServices.XmlBuilder()
            {
                Command = "FILE_DOWNLOAD",
                Parameters = new Dictionary<string, string> { { "fileType", fileType }, { "fileName", fileName }, {"frameIndex", partIndex } },
            };
            return new DataFrame(xmlCommand.Stream.ToArray(), 1024,true);
        }

        /// <summary>
        /// Announces an upload, with total size and frame count, before any FILE_UPLOAD frame is
        /// sent. The reply reports fileExist and freeSpace.
        /// </summary>
        public DataFrame fileSendAsk(string fileType, string fileName, string fileSize, string count)
        {
            SocketXmlServices.XmlBuilder xmlCommand = new SocketXmlServices.XmlBuilder()
            {
                Command = "FILE_UPLOAD_ASK",
                Parameters = new Dictionary<string, string> { { "fileType", fileType }, { "fileName", fileName }, { "fileSize", fileSize }, { "frameCount", count} },
            };
            return new DataFrame(xmlCommand.Stream.ToArray(), 1024, true);
        }

        /// <summary>
        /// Every value, including the file data and the crc, travels as an XML string parameter.
        /// </summary>
        public DataFrame fileSendRequest(string fileType, string fileName, string part, string count, string data, string crc)
        {
            SocketXmlServices.XmlBuilder xmlCommand = new SocketXmlServices.XmlBuilder()
            {
                Command = "FILE_UPLOAD",
                Parameters = new Dictionary<string, string> { { "fileType", fileType }, { "fileName", fileName }, { "frameIndex", part }, { "frameCount", count }, { "fileData", data }, { "crc", crc }  },
            };
            return new DataFrame(xmlCommand.Stream.ToArray(), 1024, true);
        }
        #endregion
    }
}
