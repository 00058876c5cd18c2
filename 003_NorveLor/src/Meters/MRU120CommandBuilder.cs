/*
 * Builds request frames for the meter. Each method assembles command bytes, passes them through
 * Crc.Add, and wraps the result in a DataFrame along with the number of response bytes it expects.
 * Pobierz and GetMetaData reserve a leading byte and overwrite it with the count of bytes that
 * follow.
 */
using System.IO;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MRU120CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x01, 0x56 }), 18);
        }

        public DataFrame LastCellInBank(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x03, 0x4B, 0x6C, (byte)bank }), 3);
        }

        public DataFrame Pobierz(string path, uint seekPosition, uint bytesToRecieve)
        {
            MemoryStream memStream = new MemoryStream();
            BinaryWriter msg = new BinaryWriter(memStream);
            msg.Write((byte)0);
            msg.Write((byte)0x4b);
            msg.Write((byte)0x48);
            // With a range, a ranged request writes 's' and then the seek and count as 4-byte
            // little-endian uints; otherwise it writes 0x49 and sends no range.
            if (seekPosition >= 0 && bytesToRecieve > 0)
            {
                msg.Write('s');
                msg.Write(seekPosition);
                msg.Write(bytesToRecieve);
            }
            else
            {
                msg.Write((byte)0x49);
            }
            // BinaryWriter puts the string's length before it, so the path "a" adds two bytes.
            msg.Write(path);
            byte[] msgBytes = memStream.ToArray();
            // The length byte does not count itself: a ranged request for "a" is 14 bytes, so this
            // byte is 13.
            msgBytes[0] = (byte)(msgBytes.Length - 1);
            return new DataFrame(Crc.Add(msgBytes), 10);
        }

        public DataFrame GetMetaData(ushort chunks)
        {
            // Each chunk adds 132 bytes to a fixed 5, so two chunks expect 269 response bytes.
            int expectedLength = chunks * 132 + 5;

            MemoryStream memStream = new MemoryStream();
            BinaryWriter msg = new BinaryWriter(memStream);
            msg.Write((byte)0);
            msg.Write((byte)0x4b);//K
            msg.Write((byte)0x48);//H
            msg.Write((byte)0x54);//T
            byte[] msgBytes = memStream.ToArray();
            msgBytes[0] = (byte)(msgBytes.Length - 1);
            return new DataFrame(Crc.Add(msgBytes), expectedLength, true);
        }
    }
}
