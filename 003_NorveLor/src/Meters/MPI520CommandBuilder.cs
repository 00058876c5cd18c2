using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NorveLor.Meters
{
    /// <summary>
    /// Builds request frames for the MPI520. Most frames end with a checksum appended by Crc.Add
    /// and carry the number of response bytes the reader should wait for.
    /// </summary>
    class MPI520CommandBuilder
    {
        #region CommandsToWrite Frames


        public DataFrame VersionFrame()
        {
            // Expects an 18-byte response.
            var bytes = Crc.Add(new byte[] { 0x01, 0x56 });
            var responseLength = 18;
            return new DataFrame(bytes, responseLength);
        }

        public DataFrame LastSelectedCellIndex(int bank)
        {
            // The bank number is truncated to one byte, so banks above 255 wrap.
            var bytes = Crc.Add(new byte[] { 0x03, 0x4B, 0x6C, (byte)bank });
            return new DataFrame(bytes, 3);
        }


        public DataFrame Pobierz(string path, uint seekPosition, uint bytesToRecieve)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(ms);

            // This placeholder byte is overwritten below with the length of everything after it.
            binaryWriter.Write((byte)0x00); // Here we'll have to put message length LATER
                                            // Actual message data, starting from CRC
            binaryWriter.Write((byte)0x4B); // K
            binaryWriter.Write((byte)0x48); // H
            // seekPosition is unsigned, so the first test is always true; only bytesToRecieve of
            // zero selects the initial read.
            if (seekPosition >= 0 && bytesToRecieve > 0)
            {
                // A char written by BinaryWriter is UTF-8 encoded, giving the single byte for 's'.
                binaryWriter.Write('s'); // s
                // Both values are written as 4-byte little-endian unsigned integers.
                binaryWriter.Write(seekPosition); // seek position
                binaryWriter.Write(bytesToRecieve); // length to recieve
            }
            else
                binaryWriter.Write((byte)0x49); // I means initial read

            // BinaryWriter prefixes the string with its byte length as a 7-bit encoded integer,
            // then writes UTF-8 bytes.
            binaryWriter.Write(path);
            // Congratz, message has been written, now lets get byte stream out of it and calculate CRC for it
            var frame = ms.ToArray();
            // The length counts bytes after the length byte itself, e.g. 'K','H','I' plus a 5-byte
            // encoded path gives 8. Frames over 256 bytes wrap because of the byte cast.
            frame[0] = (byte)(frame.Length - 1); // Here we insert previously skipped message length

            return new DataFrame(Crc.Add(frame), 10, true);
        }

        public DataFrame GetMetaData(ushort chunks)
        {
            // For 3 chunks this waits for 3 * 139 + 3 = 420 bytes.
            int responseLength = (chunks * 139) + 3; // We're waiting for n chunks of 139 byte data + size, chunks and 0x00 divider
            MemoryStream ms = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(ms);

            binaryWriter.Write((byte)0x00); // Here we'll have to put message length LATER (lenght = ms.Length-1)
                                            // Actual message data, starting from CRC
            binaryWriter.Write((byte)0x4B); // K
            binaryWriter.Write((byte)0x48); // H
            binaryWriter.Write((byte)0x54); // T

            // Congratz, message has been written, now lets get byte stream out of it and calculate CRC for it
            var frame = ms.ToArray();
            // Here the body is 'K','H','T', so the length byte is always 3.
            frame[0] = (byte)(frame.Length - 1); // Here we insert previously skipped message length

            return new DataFrame(Crc.Add(frame), responseLength, true);
        }

        public DataFrame SerialNumer()
        {
            try
            {
                // The name is sent as ASCII and terminated by a zero byte.
                var fileName = "KGA0:serial.arch";

                List<byte> frame = new List<byte>();
                // This frame gets no checksum from Crc.Add, unlike the others.
                frame.Add(0x11);
                frame.AddRange(System.Text.Encoding.ASCII.GetBytes(fileName));
                frame.Add(0x00);
                frame.Add(0x23);
                frame.Add(0x52);
                var serialReadMessage = frame.ToArray();
                var responseLength = 138;

                return new DataFrame(serialReadMessage, responseLength);
            }
            catch
            {
                // Any failure while building the frame yields null, so callers must check before
                // sending.
                return null;
            }
        }

        #endregion CommandsToWrite Frames
    }
}
