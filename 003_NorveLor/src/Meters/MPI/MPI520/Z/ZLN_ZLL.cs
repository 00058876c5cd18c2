using System;

namespace NorveLor.Meters.MPI.MPI520.Z
{
    /// <summary>
    /// Which loop the record holds: Typ_ZL is L-N, Typ_ZLL is L-L.
    /// </summary>
    internal enum T_ZLL_ZLN
    {
        Typ_ZL,
        Typ_ZLL,
    }

    /// <summary>
    /// L-N or L-L loop impedance record, laid out as ZLPE (26 bytes); the loop type is bit 2 of
    /// byte 1, where ZLPE_RCD keeps its noise flag. The timestamp is supplied by the caller.
    /// </summary>
    class ZLN_ZLL
    {
        public DateTime date_time;
        public T_ZLL_ZLN Typ;
        public float UN;
        public float Ik;
        public float R;
        public float X;
        public float Z;
        public float U;

        public ZLN_ZLL(byte[] data, DateTime date)
        {
            date_time = date;
            Typ = (T_ZLL_ZLN)((data[1] & (byte)4) > 0 ? 1 : 0);
            this.UN = (float)(BitConverter.ToUInt16(data, 0) & 0x3ff);
            this.Z = (BitConverter.ToSingle(data, 2));
            this.U = (BitConverter.ToSingle(data, 6));
            this.Ik = (BitConverter.ToSingle(data, 10));
            this.R = (BitConverter.ToSingle(data, 18));
            this.X = (BitConverter.ToSingle(data, 22));
        }
    }
}
