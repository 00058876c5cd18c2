using System;

namespace NorveLor.Meters.MPI.MPI520.RE
{
    /// <summary>
    /// Earth resistance record (18 bytes): flags (bit 0 noise, bit 1 current limit, bit 2 test
    /// voltage), the error Delta in percent, RH and RS as 16-bit ohms as in the MPI-530 record,
    /// then Re, the noise voltage UN and its frequency FN as floats. The timestamp is supplied by
    /// the caller.
    /// </summary>
    class RE
    {
        public DateTime date_time;
        public Noise noise;
        public Limit limit;
        public VOLTAGE voltage;
        public byte Delta;
        public ushort Rh;
        public ushort Rs;
        public float Re;
        public float UN;
        public float FN;

        public RE(byte[] data, DateTime date)
        {
            date_time = date;
            noise = (Noise)(data[0] & 1);
            limit = (Limit)((data[0] >> 1) & 1);
            voltage = (VOLTAGE)((data[0] >> 2) & 1);
            Delta = data[1];
            Rh = BitConverter.ToUInt16(data, 2);
            Rs = BitConverter.ToUInt16(data, 4);
            Re = BitConverter.ToSingle(data, 6);
            UN = BitConverter.ToSingle(data, 10);
            FN = BitConverter.ToSingle(data, 14);
        }
    }
}
