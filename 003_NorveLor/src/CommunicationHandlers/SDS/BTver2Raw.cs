using System;
using System.Collections.Generic;
using System.Linq;
using NorveLor.Meters;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.MeterDetection;

namespace NorveLor.CommunicationHandlers.SDS
{
    /// <summary>
    /// Version-2 raw access; same chunking and fixed first page as the older class.
    /// </summary>
    class BTver2Raw: SDSver2Raw
    {
         private BluetoothComand m_Command;
        /// <summary>
        /// Returns first page number of RAW disc in meter
        /// </summary>
        /// <param name="discPath"></param>
        /// <returns></returns>
        public override UInt32 GetFirstPageNumberOfRaw(string discPath)
        {
            return 2048;
        }
        /// <summary>
        /// Returns content of given page number on RAW disc (f.e.: "b:")
        /// </summary>
        /// <param name="discPath"></param>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public override byte[] ReadPage(string discPath, UInt32 pageNumber)
        {
            List<byte> data = new List<byte>();
            try
            {
                for (UInt32 i = 0; i < 8; i++)
                {
                    // Only the first character of the path is used as the disc label.
                    byte[] temp = m_Command.GetDiscPageChunk(discPath[0], pageNumber, i);
                    if (temp == null)
                    {
                        return null;
                    }
                    if (temp.Length == 0)
                    {
                        return null;
                    }
                  
                    data.AddRange(temp);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return data.ToArray();
        }
        /// <summary>
        /// Writes raw page object on given address (discPath," e:") with number of the page in the order usually it is taken from ReadPageBlock
        /// </summary>
        /// <param name="discPath"></param>
        /// <param name="pageNumber"></param>
        /// <param name="data"></param>
        /// <returns></returns>

        public override bool WritePage(string discPath, UInt32 pageNumber, byte[] data)
        {
            List<byte> NEWData = new List<byte>(data);

            try
            {
                for (UInt32 i = 0; i < 8; i++)
                {
                    // Needs at least 1056 bytes; a shorter array throws and returns false after
                    // earlier chunks were sent.
                    byte[] chunk = NEWData.GetRange((Int32)(i * 132), 132).ToArray();

                    if (!m_Command.SetPageChunk(discPath[0], pageNumber, i, chunk))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public virtual Boolean CloseDisc()
        {
            return true;
        }
        
        public override void ADDSearchobject(BluetoothComand obj)
        {
            m_Command = obj;
        }
    }
}
