using System;
using System.Text;

namespace NorveLor.Meters
{
    /// <summary>
    /// Converts the fixed-length text fields stored by the meters (names, descriptions) to and from
    /// characters. A field ends at its first 0x00 byte, or at 0xFF, the value of erased flash.
    /// </summary>
    internal class StringConventer
    {
        public char[] GetChars(byte[] data)
        {
            int length = 0;
            while (length < data.Length && data[length] != 0x00 && data[length] != 0xFF)
            {
                length++;
            }
            return Encoding.UTF8.GetChars(data, 0, length);
        }

        /// <summary>
        /// Encodes the characters into a field of exactly length bytes, cut or padded with zeros.
        /// </summary>
        public byte[] GetBytes(char[] chars, int length)
        {
            byte[] field = new byte[length];
            byte[] text = Encoding.UTF8.GetBytes(chars);
            Array.Copy(text, field, Math.Min(text.Length, length));
            return field;
        }
    }
}
