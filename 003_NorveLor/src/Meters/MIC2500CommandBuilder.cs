/*
 * Builds MIC2500 request frames. Each one adds a CRC to a short command byte sequence with Crc.Add
 * and wraps it in a DataFrame with a second number. That number is 18 for the version request and
 * 26 for a cell request, the reply lengths MIC2500 checks for.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures.Base;
using System;

namespace NorveLor.Meters
{
    class MIC2500CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            byte[] data = Crc.Add(new byte[] { 0x56});
            return new DataFrame(data, 18);
        }
        public DataFrame EnableMeter()
        {
            byte[] code = new byte[] { 0x6f, 0x70, 0x00 };
            byte[] data = Crc.Add(code);
            return new DataFrame(data, 6);
        }

        public DataFrame EnableMeter(byte[] data)
        {
            // Uses the first three bytes of the meter's reply, so a reply shorter than three bytes
            // throws IndexOutOfRangeException.
            byte[] code = CreateSequrityCode(data, 0);
            byte[] Data = Crc.Add(new byte[] { 0x4E, code[0],code[1],code[2],code[3],code[4]});
            return new DataFrame(Data, 1, true);
        }

        private byte[] CreateSequrityCode(byte[] serial, int offset)
        {
            byte[] keytable = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] code = new byte[] { 0x00, 0x00, (byte)(serial[offset] & 0xFF), (byte)(serial[offset + 1] & 0xFF), (byte)(serial[offset + 2] & 0xFF) };
            // A CRC over the three reply bytes fills the first two code bytes, low byte first.
            // Each of the five bytes is then XORed with keytable.
            uint crc = Crc.Calculate(code, 2, 3);
            code[0] = (byte)(crc & 0xFF);
            code[1] = (byte)(crc >> 8);
            for (int i = 0; i < code.Length; i++)
            {
                code[i] = (byte)(code[i] ^ keytable[i]);
            }
            return code;
        }

        public DataFrame LastCell()
        {
            byte[] code = new byte[] { 0x6F, 0xFC, 0x02 };
            byte[] data = Crc.Add(code);
            return new DataFrame(data, 6);
        }

        public DataFrame GetData(int cell)
        {
            // Convert.ToUInt16 throws OverflowException for negative cell numbers and for any
            // above 65535; GetBytes orders the bytes by platform endianness.
            byte[] indexBytes = BitConverter.GetBytes(Convert.ToUInt16(cell));
            byte[] data = Crc.Add(new byte[] { 0x44, indexBytes[0], indexBytes[1]});
            return new DataFrame(data, 26, true);
        }
    }
}
