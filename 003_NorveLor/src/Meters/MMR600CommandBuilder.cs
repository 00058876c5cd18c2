/*
 * Builds the MMR600 request frames. Each method puts a command byte and its arguments in an array,
 * passes it through Crc.Add and wraps it in a DataFrame with a number and, for some, a flag. The
 * number is 18 for data and version requests, the same byte count MMR600 collects before parsing a
 * reading.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Threading;

namespace NorveLor.Meters
{
    internal class MMR600CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            Thread.Sleep(50);
            byte[] command = Crc.Add(new byte[]
            {
                0x56,
            });
            return new DataFrame(command, 18);
            
        }
        public DataFrame EnableMeter()
        {
            byte[] command = Crc.Add(new byte[]
            {
                0x73,
                0x01,
            });
            return new DataFrame(command, 1,true);
        }
        public DataFrame LastInBank(int bank)
        {
            byte[] command = Crc.Add(new byte[]
            {
                0x4F,
                (byte)bank,
            });
            return new DataFrame(command, 3);
        }
        /// <summary>
        /// bank and cell are cast to byte, so only their low 8 bits are sent: cell 300 goes out as
        /// 44.
        /// </summary>
        public DataFrame GetData(int bank, int cell)
        {
            byte[] command = Crc.Add(new byte[]
            {
                0x44,
                (byte)bank,
                (byte)cell,
            });
            return new DataFrame(command, 18,true);
        }
    }
}
