/*
 * Builds meter request frames: each passes a short command array through Crc.Add and records the
 * expected reply length.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters {
    internal class MPI502CommandBuilder {

        public DataFrame VersionFrame() 
            => new DataFrame(Crc.Add(new byte[]  {0x56}), expectedResponseLength: 0x12);

        public DataFrame LastSelectedCellIndex(int bank) 
            => new DataFrame(Crc.Add(new byte[] {0x4F, (byte)bank}), expectedResponseLength: 3);

        /// <summary>
        /// Cell is sent before bank, the reverse of the parameter order, and each int keeps only
        /// its low byte.
        /// </summary>
        public DataFrame GetData(int bank, int cell, int wybor) 
            => new DataFrame(Crc.Add(new byte[] {0x44, (byte)cell, (byte)bank, (byte)wybor}), expectedResponseLength: 0x86);
    }
}
