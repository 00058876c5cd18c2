/*
 * Builds request frames: each method puts a command byte and its arguments into an array, passes
 * it through Crc.Add, and wraps the result in a DataFrame.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MIC2501CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 86 }), 18);
        }

        public DataFrame LastSelectedCellIndex(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 79, (byte)bank }), 3);
        }
        
        public DataFrame ReadSelectedCellFrame(int bank, int cell)
        {
            // The cell byte comes before the bank byte; both are cast to byte, so values above 255
            // wrap.
            return new DataFrame(Crc.Add(new byte[] { 68, (byte)cell, (byte)bank }), 528);
        }




    }
}
