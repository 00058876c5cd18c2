/*
 * Builds MZC310S request frames, each a short command byte sequence passed through Crc.Add and
 * wrapped in a DataFrame.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Threading;

namespace NorveLor.Meters
{
    internal class MZC310SCommandBuilder
    {
        public DataFrame VersionFrame()
        {

            var data = Crc.Add(new byte[] { 0x56 });
            Thread.Sleep(50);
            return new DataFrame(data, 18);
        }
        public DataFrame GetData(int bank, int cells)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x44, (byte)bank, (byte)cells }), 34, true);
        }

        public DataFrame LaseCellInBank(int bank)
        {
            // Bank 1 is sent as 4 and bank 10 as 13, followed by a zero byte.
            return new DataFrame(Crc.Add(new byte[] { 0x6F, (byte)(4 + bank - 1), 0 }), 6);
        }
    }
}
