/*
 * Builds the ASCII text commands for the PATMOBILE meter, each wrapped in a DataFrame. Fields are
 * joined by ';', and all but GET_FILE_CONFIG end with ";END_FRAME". For example,
 * fileDownload("Log","L1",3) gives "GET_FILE_DOWNLOAD;Log;L1;3;END_FRAME".
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorveLor.Meters
{
    class PATMOBILECommandBuilder
    {
        public DataFrame fileConfig()
        {
            return new DataFrame(Encoding.ASCII.GetBytes("GET_FILE_CONFIG"),18,true);
        }
        public DataFrame fileDownload(string name,string shortName,int partNumber)
        {     
            return new DataFrame(Encoding.ASCII.GetBytes("GET_FILE_DOWNLOAD;" + name + ";" + shortName + ";" + partNumber.ToString() + ";END_FRAME"), 18, true);
        }
        /// <summary>
        /// The raw file bytes sit between the text prefix and suffix, with no length field or
        /// escaping added.
        /// </summary>
        public DataFrame fileUpload(Byte[] buff)
        {     
            List<byte> b = new List<byte>();
            b.AddRange(Encoding.ASCII.GetBytes("FILE_UPLOAD;"));
            b.AddRange(buff);
            b.AddRange(Encoding.ASCII.GetBytes(";END_FRAME"));
            return new DataFrame(b.ToArray(), 18, true);
        }
        public DataFrame fileUploadInfo(string name)
        {     
            List<byte> b= new List<byte>();
            b.AddRange(Encoding.ASCII.GetBytes("FILE_UPLOAD_INFO;" + name + ";END_FRAME"));
            return new DataFrame(b.ToArray(), 18, true);
        }
    }
}
