using System.IO;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
	internal class MRU200CommandBuilder
	{
		public DataFrame VersionFrame()
		{
			// The first byte counts the bytes after it, so { 1, 86 } declares one byte.
			return new DataFrame(Crc.Add(new byte[2] { 1, 86 }), 18);
		}

		public DataFrame LastCellInBank(int bank)
		{
			// The cast keeps only the low 8 bits of bank, so 300 is sent as 44.
			return new DataFrame(Crc.Add(new byte[4] { 3, 75, 108, (byte)bank }), 3);
		}

		public DataFrame Pobierz(string path, uint seekPosition, uint bytesToRecieve)
		{
			MemoryStream memoryStream = new MemoryStream();
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write((byte)0);
			binaryWriter.Write((byte)75);
			binaryWriter.Write((byte)72);
			// A nonzero byte count selects the ranged form ('s', then two 4-byte little-endian
			// uints); otherwise the single byte 73 is written.
			if (seekPosition >= 0 && bytesToRecieve > 0)
			{
				binaryWriter.Write('s');
				binaryWriter.Write(seekPosition);
				binaryWriter.Write(bytesToRecieve);
			}
			else
			{
				binaryWriter.Write((byte)73);
			}

			// BinaryWriter prefixes the UTF-8 path with its length in 7-bit encoding.
			binaryWriter.Write(path);
			byte[] array = memoryStream.ToArray();
			// Byte 0 becomes the count of following bytes: for path "a" in the 73 branch, the six
			// bytes give 5.
			array[0] = (byte)(array.Length - 1);
			return new DataFrame(Crc.Add(array), 10);
		}

		public DataFrame GetMetaData(ushort chunks)
		{
			// For example, two chunks give 2 * 132 + 5 = 269.
			int num = chunks * 132 + 5;
			MemoryStream memoryStream = new MemoryStream();
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			binaryWriter.Write((byte)0);
			binaryWriter.Write((byte)75);
			binaryWriter.Write((byte)72);
			binaryWriter.Write((byte)84);
			byte[] array = memoryStream.ToArray();
			array[0] = (byte)(array.Length - 1);
			return new DataFrame(Crc.Add(array), num, true);
		}
	}
}
