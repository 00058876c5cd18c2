/*
 * Each request is a command byte plus any arguments, passed through Crc.Add, with a per-command
 * number as the second DataFrame argument. The byte casts keep only the low 8 bits, so bank 256 is
 * sent as 0.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class PVM1021CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[1] { 0x56 }), 20);
        }


        public DataFrame SerialNumber()
        {
            return new DataFrame(Crc.Add(new byte[1] { 0x59 }), 8);
        }

        public DataFrame LastCellInBank(int bank)
        {
            return new DataFrame(Crc.Add(new byte[2] { 0x4F, (byte)bank }), 4);
        }
        public DataFrame GetData(int cell, int bank)
        {
            return new DataFrame(Crc.Add(new byte[4] { 0x44, (byte)cell, (byte)bank, 0x00 }), 446);
        }
    }
}
