using System;

namespace NorveLor.Meters.MPI.MPI510
{
    /// <summary>
    /// The meter sends its numbers most significant byte first; these read them from a record at
    /// an offset.
    /// </summary>
    internal class Convert_MPI510
    {
        public float MsbBytesToFloat(byte[] data, int index)
        {
            return BitConverter.ToSingle(new byte[] { data[index + 3], data[index + 2], data[index + 1], data[index] }, 0);
        }

        public ushort MsbBytesToUshort(byte[] data, int index)
        {
            return (ushort)((data[index] << 8) | data[index + 1]);
        }
    }
}
