/*
 * Builds MPI505 request frames: an opcode byte and its arguments passed through Crc.Add and
 * wrapped in a DataFrame with a length argument; Data's 16 matches the 16 bytes MPI505 collects
 * per reply.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MPI505CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(CommunicationHandlers.Crc.Add(new byte[] { 0x56 }), 18);
        }
        public NorveLor.CommunicationHandlers.MessageHandlers.DataFrame LastSelectedCellIndex(int bank)
        {
           return new NorveLor.CommunicationHandlers.MessageHandlers.DataFrame(NorveLor.CommunicationHandlers.Crc.Add(new byte[] { 0x4F, (byte)bank }), 3);
        }
       
        public NorveLor.CommunicationHandlers.MessageHandlers.DataFrame FetchCellContentFlags(int bank, int cell) 
       {
            return new NorveLor.CommunicationHandlers.MessageHandlers.DataFrame(NorveLor.CommunicationHandlers.Crc.Add(new byte[] { 0x54, (byte)bank, (byte)cell }), 34);
        }
        /// <summary>
        /// The (byte) casts keep only the low 8 bits, so 256 would be sent as 0.
        /// </summary>
        public NorveLor.CommunicationHandlers.MessageHandlers.DataFrame Data(int bank, int cell, int typ_pomiaru)
        {
            return new NorveLor.CommunicationHandlers.MessageHandlers.DataFrame(NorveLor.CommunicationHandlers.Crc.Add(new byte[] { 0x44, (byte)bank, (byte)cell, (byte)typ_pomiaru }), 16, true);
        }

    }
}
