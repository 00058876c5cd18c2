/*
 * Builds MRP120 binary requests: a one-byte command code, plus a cell number for GetData, passed
 * through Crc.Add.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;
using System.Text;

namespace NorveLor.Meters
{
    class MRP120CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            byte[] comm = new byte[] { 0x56 };
            return new DataFrame(CommunicationHandlers.Crc.Add(comm), 18);
        }
        public DataFrame LastCell()
        {
            byte[] comm = new byte[] { 0x4f };
            return new DataFrame(CommunicationHandlers.Crc.Add(comm), 10, true);
        }
        /// <summary>
        /// The cell becomes a UInt16 in BitConverter's byte order, so 300 gives 0x2C 0x01 on
        /// little-endian machines. Values outside 0 to 65535 throw OverflowException.
        /// </summary>
        public DataFrame GetData(int cell)
        {            
            byte[] cells = BitConverter.GetBytes(Convert.ToUInt16(cell));
            byte[] comm = new byte[] { 0x44, cells[0], cells[1] };
            return new DataFrame(CommunicationHandlers.Crc.Add(comm), 20, true);
        }
    }
}
