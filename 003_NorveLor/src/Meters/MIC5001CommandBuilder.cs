using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;

namespace NorveLor.Meters
{
    /// <summary>
    /// Builds request frames for the meter. Each one is a command byte plus parameters, with a CRC
    /// appended by Crc.Add.
    /// </summary>
    internal class MIC5001CommandBuilder
    {
        /// <summary>
        /// Builds the version frame.
        /// </summary>
        /// <returns></returns>
        public DataFrame VersionFrame()
        {
            //                    V (0x56)
            byte[] paramsFrame = { 0x56 };
            // The second DataFrame argument is the reply length expected for this command: 18
            // here, 3 for the cell index, and 528 for a cell read.
            return new DataFrame(Crc.Add(paramsFrame), 18);
        }

        /// <summary>
        /// Builds the cell index frame.
        /// </summary>
        /// <param name="bank">The Bank.</param>
        /// <returns></returns>
        public DataFrame LastSelectedCellIndex(int bank)
        {
            // The bank is cast to a byte, so only values from 0 to 255 are sent unchanged. The
            // callers use 1 to 10.
            byte[] paramsFrame = { 0x4F, (byte)bank };
            return new DataFrame(Crc.Add(paramsFrame), 3);
        }


        /// <summary>
        /// Builds the selected cell reading frame.
        /// </summary>
        /// <returns></returns>
        public DataFrame ReadSelectedCellFrame(int bank,int cell)
        {
            //                    D(0x44)
            byte[] paramsFrame = { 0x44, (byte)cell, (byte)bank };
            return new DataFrame(Crc.Add(paramsFrame), 528);
        }
    }
}
