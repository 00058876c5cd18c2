/*
 * Produces the version-request DataFrame after a 50 ms pause: a single payload byte plus CRC,
 * expanded so each byte travels as two nibble bytes.
 */
using System.Threading;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Renci.SshNet;

namespace NorveLor.Meters
{
    class MRU103CommandBuilder
    {
        public DataFrame VersionFrame()
       {
            Thread.Sleep(50);
            var cmdpayload = new byte[] { 86 };
            var addedCrc = Crc.Add(cmdpayload);

            var b = ConvertToDoubleByteFormat(addedCrc);
            return (new DataFrame(b, 36));
        }
        /// <summary>
        /// Output is twice the input length: byte i yields its high nibble at 2i and its low nibble
        /// at 2i+1, with 0x80 set only at position 0. {0x12} gives {0x81, 0x02}.
        /// </summary>
        private byte[] ConvertToDoubleByteFormat(byte[] data)
        {
            var res = new byte[data.Length * 2];
            for (int i = 0; i < data.Length; i++)
            {
                res[2 * i] = (byte)((data[i] >> 4) | (i == 0 ? 0x80 : 0x00));
                res[(i * 2) + 1] = (byte)(data[i] & 0x0F);
            }
            return res;
        }
    }

}
