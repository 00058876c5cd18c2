using System;

namespace NorveLor.Meters.MPI.MPI525
{
    /// <summary>
    /// Earth resistance record with the MPI-520 layout (18 bytes, MPI/MPI520/RE/RE.cs): flags
    /// (bit 0 noise, bit 1 current limit, bit 2 test voltage), Delta in percent, RH and RS as
    /// 16-bit ohms, then Re, UN and FN as floats. The timestamp is supplied by the caller.
    /// </summary>
    class RE
    {
        public enum Noise
        {
            NOT_DETECTED,
            DETECTED
        }

        public enum Limit
        {
            NOT_DETECTED,
            DETECTED
        }

        public enum Voltage
        {
            VOLTAGE25,
            VOLTAGE50
        }

        public DateTime date_time;
        public Noise noise;
        public Limit limit;
        public Voltage voltage;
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
            voltage = (Voltage)((data[0] >> 2) & 1);
            Delta = data[1];
            Rh = BitConverter.ToUInt16(data, 2);
            Rs = BitConverter.ToUInt16(data, 4);
            Re = BitConverter.ToSingle(data, 6);
            UN = BitConverter.ToSingle(data, 10);
            FN = BitConverter.ToSingle(data, 14);
        }
    }
}
