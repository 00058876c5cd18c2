/*
 * Builds request frames for a meter. Each method writes a small payload, mostly led by a count
 * byte for the bytes that follow, passes it through Crc.Add, and wraps it in a DataFrame with a
 * fixed or computed integer.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MPI525CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            var bytes = CommunicationHandlers.Crc.Add(new byte[] { 1, 0x56 });
            return new DataFrame(bytes, 18);
        }

        public DataFrame LastCellInBank(int bank)
        {
            // The cast keeps only the low 8 bits of bank, so 257 is sent as 1.
            var bytes = CommunicationHandlers.Crc.Add(new byte[] { 3, (byte)'K', (byte)'l', (byte)bank });
            return new DataFrame(bytes, 3);
        }

        public DataFrame Pobierz(string path, uint seekPosition, uint bytesToRecieve)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((byte)0);    //temporary length
            bw.Write((byte)'K');
            bw.Write((byte)'H');
            // seekPosition is unsigned, so this test rests on bytesToRecieve being nonzero.
            if (seekPosition >= 0 && bytesToRecieve > 0)
            {
                // The char 's' and the two uints go out as one byte plus two little-endian 4-byte
                // values.
                bw.Write('s');
                bw.Write(seekPosition);
                bw.Write(bytesToRecieve);
            }
            else bw.Write((byte)'I');
            // BinaryWriter prefixes the string with its length in 7-bit encoded form.
            bw.Write(path);
            var bytes = (ms.ToArray());
            // The count excludes itself and wraps past 255 payload bytes.
            bytes[0] = (byte)(bytes.Length - 1);
            return new DataFrame(CommunicationHandlers.Crc.Add(bytes), 10, true);
        }

        public DataFrame GetMetaData(ushort chunks)
        {
            // For example, 2 chunks give 2 * 132 + 3 = 267.
            int length = chunks * 132 + 3;
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((byte)0);    //temporary length
            bw.Write((byte)'K');
            bw.Write((byte)'H');
            bw.Write((byte)'T');
            var bytes = (ms.ToArray());
            bytes[0] = (byte)(bytes.Length - 1);
            return new DataFrame(CommunicationHandlers.Crc.Add(bytes), length, true);
        }

        public DataFrame SerialNumer()
        {
            try
            {
                string fileName = @"KGA0:serial.arch";
                // The frame holds 0x11, the zero-terminated file name, then '#' and 'R'; no CRC is
                // appended here.
                List<byte> mask = new List<byte>() { 0x11 };
                mask.AddRange(Encoding.ASCII.GetBytes(fileName));
                mask.Add(0);
                mask.Add((byte)'#');
                mask.Add((byte)'R');
                return new DataFrame(mask.ToArray(), 138);
            }
            catch
            {
                // On any exception, callers get null instead of a frame.
                return null;
            }
        }
    }
}
