/*
 * Builds checksummed request frames: each message starts with a count of the bytes that follow,
 * then command bytes, and Crc.Add appends a checksum. Each method wraps the result in a DataFrame
 * together with a per-command integer.
 */
using System.IO;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters;

internal class MRU200GPSCommandBuilder
{
    public DataFrame VersionFrame()
    {
        // The leading 1 counts the single command byte after it.
        var message = new byte[2] { 1, 86 };
        message = Crc.Add(message);
        return new DataFrame(message, 18);
    }

    public DataFrame LastCellInBank(int bank)
    {
        var message = new byte[4] { 3, 75, 108, (byte)bank };
        message = Crc.Add(message);
        return new DataFrame(message, 3);
    }

    public DataFrame Pobierz(string path, uint seekPosition, uint bytesToRecieve)
    {
        var memoryStream = new MemoryStream();
        var binaryWriter = new BinaryWriter(memoryStream);
        binaryWriter.Write((byte)0);
        binaryWriter.Write((byte)75);
        binaryWriter.Write((byte)72);
        // seekPosition is unsigned, so only bytesToRecieve decides the branch.
        if (seekPosition >= 0 && bytesToRecieve > 0)
        {
            // With BinaryWriter's default UTF-8 encoding this char takes one byte; each uint that
            // follows takes four.
            binaryWriter.Write('s');
            binaryWriter.Write(seekPosition);
            binaryWriter.Write(bytesToRecieve);
        }
        else
        {
            binaryWriter.Write((byte)73);
        }

        // The string is written as a 7-bit encoded length followed by its UTF-8 bytes.
        binaryWriter.Write(path);
        var message = memoryStream.ToArray();
        // This overwrites the zero placeholder, e.g. path "a" with a seek gives 14 bytes, so the
        // header is 13.
        message[0] = (byte)(message.Length - 1);
        message = Crc.Add(message);
        return new DataFrame(message, 10);
    }

    public DataFrame GetMetaData(ushort chunks)
    {
        // For example, two chunks give 2 * 132 + 5 = 269.
        var len = chunks * (128 + 4) + 4 + 1;
        var memoryStream = new MemoryStream();
        var binaryWriter = new BinaryWriter(memoryStream);
        binaryWriter.Write((byte)0);
        binaryWriter.Write((byte)75);
        binaryWriter.Write((byte)72);
        binaryWriter.Write((byte)84);
        var message = memoryStream.ToArray();
        message[0] = (byte)(message.Length - 1);
        message = Crc.Add(message);
        return new DataFrame(message, len, true);
    }
}
