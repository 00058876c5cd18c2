/*
 * Builds the request frames for the MIC-5000: each method puts a one-byte command code, and for
 * GetData a cell number, through Crc.Add and wraps the result in a DataFrame with a number passed
 * to its constructor.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;

namespace NorveLor.Meters
{
    class MIC5000CommandBuilder
    {
        /// <summary>
        /// Blocks the caller for 100 ms before returning the frame.
        /// </summary>
        public DataFrame VersionFrame()
        {
            byte[] dataBytes = new byte[] { 0x56 };
            byte[] checkedData = Crc.Add(dataBytes);
            System.Threading.Thread.Sleep(100);
            return new DataFrame(checkedData, 18);
        }
        public DataFrame GetLastCell()
        {
            byte[] dataBytes = new byte[] { 0x4f };
            byte[] checkedData = Crc.Add(dataBytes);
            return new DataFrame(checkedData, 4);
        }
        /// <summary>
        /// Convert.ToUInt16 throws OverflowException for cell numbers outside 0..65535; the two
        /// bytes follow BitConverter's machine byte order.
        /// </summary>
        public DataFrame GetData(int nrbank)
        {
            byte[] numer = BitConverter.GetBytes(Convert.ToUInt16(nrbank));
            //For MIC5 is bad FF - cells - read 40 byte, because CTLC not work for MIC5
            byte[] dataBytes = new byte[] { 0x44, numer[0], numer[1] };
            byte[] checkedData = Crc.Add(dataBytes);
            return new DataFrame(checkedData, 40, true);
        }
    }
}
