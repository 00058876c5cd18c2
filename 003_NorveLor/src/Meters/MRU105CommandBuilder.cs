/*
 * Builds the frames sent to an MRU105 meter. Each payload starts with a command byte, gets a CRC
 * appended by Crc.Add, and is then split into nibble pairs by ConvertToDoubleByteFormat. The
 * returned DataFrame also holds the reply length the caller expects. EnableMeter(byte[]) builds
 * its payload from a five-byte code derived from the meter's reply to the plain EnableMeter frame.
 */
using System;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    internal class MRU105CommandBuilder
    {   
        public DataFrame VersionFrame()
        {
            System.Threading.Thread.Sleep(50);
            byte[] data = Crc.Add(new byte[] { 86 });
            data = ConvertToDoubleByteFormat(data);

            return new DataFrame(data,36);
        }

        public DataFrame EnableMeter()
        {
            byte[] data = Crc.Add(new byte[] { 0x6f, 0x04, 0xfa, 0x07 });
            data = ConvertToDoubleByteFormat(data);

            return new DataFrame(data, 12, false, false);
        }

        /// <summary>
        /// The reply is unpacked from nibble pairs and the code is built from its first three
        /// bytes, so the reply must unpack to at least three bytes.
        /// </summary>
        public DataFrame EnableMeter(byte[] data)
        {
            MRU105Parser message = new MRU105Parser();
            data = message.ConvertToSingleByteFormat(data, data.Length);
            byte[] sequrityCode = CreateSequrityCode(data, 0);
            byte[] frame = Crc.Add(new byte[] { 0x4E, sequrityCode[0], sequrityCode[1], sequrityCode[2], sequrityCode[3], sequrityCode[4] });
            frame = ConvertToDoubleByteFormat(frame);
            
            return new DataFrame(frame, 2, true);
        }

        public DataFrame LastCell()
        {
            byte[] data = Crc.Add(new byte[] { 0x4F, 0xAA, 0x55 });
            data = ConvertToDoubleByteFormat(data);

            return new DataFrame(data, 8);
        }

        public DataFrame GetData(int cell)
        {
            // The cell number goes into two bytes in the machine's byte order; Convert.ToUInt16
            // throws OverflowException for values outside 0 to 65535.
            byte[] cell2 = BitConverter.GetBytes(Convert.ToUInt16(cell));
            byte[] data = Crc.Add(new byte[] { 0x44, cell2[0], cell2[1] });
            data = ConvertToDoubleByteFormat(data);

            return new DataFrame(data, 16, true);
        }
        

        /// <summary>
        /// Copies three bytes from serial at offset into positions 2 to 4, computes Crc.Calculate
        /// over those three, and stores the CRC's low and next bytes in positions 0 and 1. Each of
        /// the five bytes is then XORed with the matching entry of keys.
        /// </summary>
        private byte[] CreateSequrityCode(byte[] serial, int offset)
        {
            byte[] keys = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] code = new byte[] { 0x00, 0x00, (byte)(serial[offset + 0] & 0xff), (byte)(serial[offset + 1] & 0xff), (byte)(serial[offset + 2] & 0xff) };

            UInt32 crc = Crc.Calculate(code, 2, 3);

            code[0] = (byte)(crc & 0xFF);
            code[1] = (byte)(crc >> 8);

            for (int i = 0; i < code.Length; i++)
            {
                code[i] ^= keys[i];
            }

            return code;
        }

        /// <summary>
        /// Splits each byte into high and low nibbles, each stored in its own byte, and sets the
        /// top bit on the first byte. For example, {0x4F, 0xAA} becomes {0x84, 0x0F, 0x0A, 0x0A}.
        /// </summary>
        private byte[] ConvertToDoubleByteFormat(byte[] data)
        {
            byte[] ret = new byte[data.Length << 1];
            for (int i = 0; i < data.Length; i++)
            {
                ret[i << 1] = (byte)((data[i] >> 4) | ((i == 0) ? 0x80 : 0));
                ret[(i << 1) + 1] = (byte)(data[i] & 0x0F);
            }
            return ret;
        }
    }
}
