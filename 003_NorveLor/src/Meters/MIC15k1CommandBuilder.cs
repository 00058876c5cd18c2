/*
 * Builds MIC15k1 request frames: each method writes command bytes with bank and cell arguments,
 * appends a checksum through Crc.Add and pairs the result with a per-command integer in a
 * DataFrame.
 */
using System;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MIC15k1CommandBuilder
    {

        public DataFrame VersionFrame()
        {
         

            return new DataFrame(Crc.Add(new Byte[] { 0x56 }), 18);

        }

        /// <summary>
        /// Bank and cell are cast to byte, so values above 255 wrap; this frame sends cell before
        /// bank, while the logger frames send bank before cell.
        /// </summary>
        public DataFrame ReadSelectedCellFrame(int bank, int cell)
        {
            byte[] message;




            message = new byte[] {  0x44, (byte)cell, (byte)bank };

            return new DataFrame(Crc.Add(message), 126);

        }

        public DataFrame LastSelectedCellIndex(int bank)
        {
            byte[] message;



            message = new byte[] { 0x4F, (byte)bank };

            return new DataFrame(Crc.Add(message), 3);

        }

        /// <summary>
        /// The 15 here matches the byte count onOccupanceBankReceived waits for.
        /// </summary>
        public DataFrame occupacyCells(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x50, (byte)bank }), 15, true);
        }


        public DataFrame loggerStartRead(int bank, int cell) 
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4c, 0x41,(byte)bank,(byte)cell }), 271);
        }

        public DataFrame loggerNextRead(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4c, 0x43, (byte)bank, (byte)cell }), 271);
        }
    }
}
