/*
 * Builds MMR630 request frames: a command byte and any bank or cell arguments, with a CRC
 * appended. Each frame carries the reply length its handler checks: 18, 1, 3 and 18 bytes.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MMR630CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            // Every version request waits 50 ms before its frame is built.
            System.Threading.Thread.Sleep(50);
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 18); // 'V'
        }

        public DataFrame EnableMeter()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x73, 0x01 }), 1, true); // 's'
        }

        public DataFrame LastInBank(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4F, (byte)bank }), 3); // 'O'
        }

        public DataFrame GetData(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x44, (byte)bank, (byte)cell }), 18, true); // 'D'
        }
    }
}
