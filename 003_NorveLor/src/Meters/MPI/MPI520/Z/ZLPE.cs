/*
 * Decodes two impedance records that share a 26-byte layout: a 16-bit word whose low ten bits give
 * UN, then six floats Z, U, Ik, f, R and X at offsets 2 to 22. The variant with the extra suffix
 * also reads a noise flag hidden in that first word.
 */
using System;

namespace NorveLor.Meters.MPI.MPI520.Z
{
    class ZLPE
    {
        
        public DateTime date_time;
        //верхняя граница диапазона
        public float UN;
        //ток к.з.
        public float Ik;
        //частота
        public float f;
        //активное сопротивление
        public float R;
        //реактивное сопротивление
        public float X;
        //полное сопротивление
        public float Z;
        //напряжение в процессе измерений
        public float U;
        
        public ZLPE(byte[] data, DateTime date)
        {
            date_time = date;
            // The mask keeps ten bits, so UN ranges from 0 to 1023; e.g. bytes 0xE6 0xFC read
            // little-endian give 0xFCE6, and masking leaves 0x0E6 = 230.
            this.UN = (float)(BitConverter.ToUInt16(data, 0) & 0x3ff);
            this.Z = (BitConverter.ToSingle(data, 2));
            this.U = (BitConverter.ToSingle(data, 6));
            this.Ik = (BitConverter.ToSingle(data, 10));
            this.f = (BitConverter.ToSingle(data, 14));
            this.R = (BitConverter.ToSingle(data, 18));
            this.X = (BitConverter.ToSingle(data, 22));
        }
    }

    class ZLPE_RCD
    {
        public DateTime date_time;
        public Noise noise;
        //верхняя граница диапазона
        public float UN;
        //ток к.з.
        public float Ik;
        //частота
        public float f;
        //активное сопротивление
        public float R;
        //реактивное сопротивление
        public float X;
        //полное сопротивление
        public float Z;
        //напряжение в процессе измерений
        public float U;
        
        public ZLPE_RCD(byte[] data, DateTime date)
        {
            date_time = date;
            // On a little-endian host, bit 2 of byte 1 is bit 10 of the word at offset 0, just
            // above the ten UN bits, so the two fields do not overlap; any set bit maps to Noise
            // value 1.
            noise = (Noise)((data[1] & (byte)4) > 0 ? 1 : 0);
            this.UN = (float)(BitConverter.ToUInt16(data, 0) & 0x3ff);
            this.Z = (BitConverter.ToSingle(data, 2));
            this.U = (BitConverter.ToSingle(data, 6));
            this.Ik = (BitConverter.ToSingle(data, 10));
            this.f = (BitConverter.ToSingle(data, 14));
            this.R = (BitConverter.ToSingle(data, 18));
            this.X = (BitConverter.ToSingle(data, 22));
        }
    }
}
