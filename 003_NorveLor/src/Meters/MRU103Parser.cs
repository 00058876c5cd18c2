/*
 * Turns nibble-pair data into bytes and extracts a version reply's name (characters 0–6, which
 * must read MRU-103) and software version (characters 9–12), or returns null.
 */
using System;
using System.Text;
using NorveLor.Structures;

namespace NorveLor.Meters
{
    class MRU103Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fewer than 26 raw bytes decode to under 13 characters, too short for the name and version.
            if (data.Length < 26)
            {
                return null;
            }
            MeterBasicInformation b = new MeterBasicInformation();
            data = ConvertToSingleByteFormat(data, data.Length);
            string value = System.Text.Encoding.ASCII.GetString(data);

            

            Program_Log.LogError("Search: " + value.ToString() + ": MRU-103");
            if (value.Substring(0, 7) != "MRU-103")
            {
                return null;
            }
            b.MeterName = value.Substring(0, 7);
            b.SoftwareVersion = value.Substring(9, 4);
            return b;
        }

        /// <summary>
        /// Output is length &gt;&gt; 1 bytes, each rebuilt from two input bytes as (first &lt;&lt;
        /// 4) | second, keeping only byte 0 of the int's bytes. The length argument, not the array
        /// size, decides the count: 7 raw bytes yield 3 output bytes.
        /// </summary>
        public byte[] ConvertToSingleByteFormat(byte[] data, int length)
        {
            var res = new byte[length >> 1];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = BitConverter.GetBytes((data[2 * i] << 4) | data[2 * i + 1])[0];
            }
            return res;
        }
    }
}
