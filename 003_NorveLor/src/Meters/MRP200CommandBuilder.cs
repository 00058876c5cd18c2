/*
 * Builds MRP200 request frames: each command's bytes go through Crc.Add and are paired with a
 * per-command number, except EnableMeter(byte[]), which passes its bytes without Crc.Add.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;
using System.Text;

namespace NorveLor.Meters
{
    class MRP200CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 18);
        }
        public DataFrame EnableMeter()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x6F, 0x40, 0x00 }), 6);
        }

        public DataFrame EnableMeter(byte[] command)
        {
            return new DataFrame(command, 1, true);
        }

        public DataFrame LastCell()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4F }), 4);
        }

        public DataFrame GetData(int cell)
        {
            // Cell 300 encodes as 0x012C and is sent as 0x44 0x2C 0x01 on a little-endian machine;
            // a cell below 0 or above 65535 makes Convert.ToUInt16 throw.
            byte[] bStart = BitConverter.GetBytes(Convert.ToUInt16(cell));
            return new DataFrame(Crc.Add(new byte[] { 0x44, bStart[0], bStart[1] }), 8);
        }
    }
}
