/*
 * Decodes a 13-byte continuity record: bit 0 of byte 0 is the noise flag, and floats at offsets 1,
 * 5 and 9 give R, RF and RR. The caller supplies the timestamp.
 */
using System;
namespace NorveLor.Meters.MPI.MPI525
{
    /// <summary>
    /// The MPI-525 continuity record has the MPI-520 layout (13 bytes).
    /// </summary>
    class RCONT
    {
        public Noise noise;
        public float R;
        public float RF;
        public float RR;
        public DateTime date_time;

        public RCONT(byte[] data, DateTime date)
        {
            
            date_time = date;
            noise = (Noise)(data[0] & (byte)1);
            R = (BitConverter.ToSingle(data, 1));
            RF = (BitConverter.ToSingle(data, 5));
            RR = (BitConverter.ToSingle(data, 9));
        }
    }
}
