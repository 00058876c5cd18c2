/*
 * Builds the three MIC5005 request frames, passing each payload through Crc.Add. ReadData sends
 * the cell byte before the bank byte and gives 126, the reply length the reader waits for.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MIC5005CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[1] { 86 }), 0x12);
        }
        public DataFrame LastSelectedCellIndex(int bank)
        {
            return new DataFrame(Crc.Add(new byte[2] { 79, (byte)bank }), 0x03);
        }
        public DataFrame ReadData(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new byte[3] { (byte)'D', (byte)cell, (byte)bank }), 126);
        }
    }
}
