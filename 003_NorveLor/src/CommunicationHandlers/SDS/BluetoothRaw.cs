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
    /// Reads and writes raw pages over Bluetooth as eight 132-byte chunks.
    /// </summary>
    class BluetoothRaw : SDSRaw
    {
       private BluetoothComand m_Command;
        /// <summary>
        /// Returns first page number of RAW disc in meter
        /// </summary>
        /// <param name="discPath"></param>
        /// <returns></returns>
        public override UInt32 GetFirstPageNumberOfRaw(string discPath)
        {
            // The first raw page is fixed here and does not depend on the disc path.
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
                // Eight chunks of 132 bytes give a 1056-byte page.
                for (UInt32 i = 0; i < 8; i++)
                {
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
        /// Returns raw page block usually obtained from meter after sending ReadDisc command
        /// </summary>
        /// <param name="discPath"></param>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public override byte[] ReadPageBlock(string discPath, UInt32 pageNumber)
        {
            List<byte> data = new List<byte>();
            try
            {
                for (UInt32 i = 0; i < 8; i++)
                {
                    byte[] temp = m_Command.GetDiscPageChunk(discPath[0], pageNumber, i);
                    // Short pause between chunk requests.
                    System.Threading.Thread.Sleep(20);
                    if (temp != null)
                    {
                        List<byte> chunksList = new List<byte>(temp);
                        switch (i)
                        {
                            case 0: // 0-7 bytes strip - because of client / serever communication
                            case 2:
                            case 4:
                            case 6:
                                chunksList.RemoveRange(0, 8);
                                break;
                        }

                        // add data chunk
                        data.AddRange(chunksList.ToArray());
                    }
                    else return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
            // Reaching 1056 relies on the total never being larger, since the loop only adds
            // bytes.
            while (data.Count != 1056)
            {
                data.Add(0);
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
                    // Data shorter than 1056 bytes throws here and the write reports false;
                    // earlier chunks may already be written.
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
          public override void ADDSearchobject(BluetoothComand obj)
          {
              m_Command = obj;
          }
    }
     
}
