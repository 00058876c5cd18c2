/*
 * Unpacks one record from a byte buffer of at least 21 bytes. A 32-bit timestamp sits at offset 0
 * and a flag byte at offset 4, whose bit 0 gives Noise, bit 1 Limit and bits 2-3 Ocena. Four
 * floats follow: RA, R, RF and RR at offsets 5, 9, 13 and 17.
 */
using System;
using System.Text;

namespace NorveLor.Meters.MPI.MPI530
{
    internal class RCONT
    {
        public uint TimeStamp;

        public Detected Noise;
        public Detected Limit;
        public Verdict Ocena;

        public float RA = float.NaN;
        public float R = float.NaN;
        public float RF = float.NaN;
        public float RR = float.NaN;

        public string Barcode = "";



        public RCONT(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);

            // Example: a flag byte 0x0B gives Noise 1, Limit 1 and Ocena 2.
            this.Noise = (Detected)(data[4] & 0x01);
            this.Limit = (Detected)((data[4] >> 1) & 0x01);

            this.Ocena = (Verdict)((data[4] >> 2) & 0x03);

            RA = BitConverter.ToSingle(data, 5);
            R = BitConverter.ToSingle(data, 9);
            RF = BitConverter.ToSingle(data, 13);
            RR = BitConverter.ToSingle(data, 17);
            // Only an 86-byte record carries the 64-byte barcode at offsets 21-84. If no NUL is
            // found, IndexOf returns -1 and Substring throws, so the catch leaves Barcode empty.
            if (data.Length == 86)
            {
                try
                {
                    byte[] nazwa = new byte[64];
                    Array.Copy(data, 21, nazwa, 0, 64);
                    string name = Encoding.ASCII.GetString(nazwa);
                    Barcode = name.Substring(0, name.IndexOf("\0"));
                }
                catch (Exception)
                {
                    Barcode = "";
                }
            }

        }
    }

}
