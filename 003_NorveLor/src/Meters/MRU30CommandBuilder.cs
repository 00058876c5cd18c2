/*
 * Builds the three MRU30 request frames, each a command byte plus any arguments passed through
 * Crc.Add; GetDate puts the cell before the bank, and int arguments are cast to byte.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures;

namespace NorveLor.Meters
{
    class MRU30CommandBuilder
    {
        public DataFrame VersionFrame(){
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 16);
        }

        public DataFrame LastInBankFrame(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4F, (byte)bank }), 3);
        }

        public DataFrame GetDate(int bank, int cells){
            return new DataFrame(Crc.Add(new byte[] { 0x44, (byte)cells, (byte)bank }), 264, false);
        }
    }
}
