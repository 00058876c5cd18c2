/*
 * Decodes the instrument's measurement records into plain result objects. Byte 0 of each record
 * identifies it. RCD and RISO sort a batch of records by that id into fields, while RCONT and the
 * three impedance classes each parse one record. Multi-byte values are read through Convert_MPI510
 * at fixed offsets 2, 4, 8 and 12. Float fields start as NaN, so anything a record did not supply,
 * or a derived value whose condition failed, stays NaN.
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MPI.MPI510
{
    internal class RCD
    {
        /// <summary>
        /// These stay NaN unless a record with id 5 is present.
        /// </summary>
        public float UB = float.NaN;
        public float RE = float.NaN;
        public float ULN = float.NaN;
        public bool selective;
        public DETECTED OFL;
        public UL ul;
        public WA Tryb;
        public ushort Idn;

        public RCD_SHAPE TA;
        public RCD_SHAPE IA;

        /// <summary>
        /// Records with unlisted ids are skipped, and if id 5 appears more than once the last one
        /// wins. Ids 6–9, 11–14, 16–19 and 21–24 are grouped into TA, and ids 10, 15, 20 and 25
        /// into IA, each group keeping its input order.
        /// </summary>
        public RCD(List<List<byte>> data)
        {
            List<List<byte>> list = new List<List<byte>>();
            List<List<byte>> list2 = new List<List<byte>>();
            for (int i = 0; i < data.Count; i++)
            {
                switch (data[i][0])
                {
                    case 5:
                        {
                            Convert_MPI510 convert_MPI = new Convert_MPI510();
                            // The top bit of byte 2 is the selective flag; the & 0x7FFF clears bit
                            // 15 of the 16-bit value read from offset 2, so Idn keeps only the low
                            // 15 bits.
                            selective = ((data[i][2] & 0x80) != 0);
                            Idn = (ushort)(convert_MPI.MsbBytesToUshort(data[i].ToArray(), 2) & 0x7FFF);
                            // Byte 1 packs three fields: bits 0–1 are ul, bits 2–3 Tryb and bit 4
                            // OFL. For byte 1 = 0x1B, ul = 3, Tryb = 2 and OFL = 1.
                            OFL = (DETECTED)((data[i][1] >> 4) & 1);
                            ul = (UL)(data[i][1] & 3);
                            Tryb = (WA)((data[i][1] >> 2) & 3);
                            // Floats sit at offsets 4, 8 and 12, so an id-5 record needs at least
                            // 16 bytes; each ToArray call makes a fresh copy of the list.
                            UB = convert_MPI.MsbBytesToFloat(data[i].ToArray(), 4);
                            RE = convert_MPI.MsbBytesToFloat(data[i].ToArray(), 8);
                            ULN = convert_MPI.MsbBytesToFloat(data[i].ToArray(), 12);
                            break;
                        }
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                        list.Add(data[i]);
                        break;
                    case 10:
                    case 15:
                    case 20:
                    case 25:
                        list2.Add(data[i]);
                        break;
                }
            }
            // TA and IA stay null when no record of their group arrived, so readers see null
            // rather than an empty shape list.
            if (list.Count != 0)
            {
                TA = new RCD_SHAPE(list);
            }
            if (list2.Count != 0)
            {
                IA = new RCD_SHAPE(list2);
            }
        }
    }

    internal class RCD_SHAPE
    {
        /// <summary>
        /// Member values equal the record ids, so casting byte 0 gives the shape directly. Ids run
        /// in blocks of five: four TA variants followed by one IA.
        /// </summary>
        public enum rcd_shape_enum
        {
            TA_SINUS_05 = 6,
            TA_SINUS_1 = 7,
            TA_SINUS_2 = 8,
            TA_SINUS_5 = 9,
            IA_SINUS = 10,
            TA_PULSE_05 = 11,
            TA_PULSE_1 = 12,
            TA_PULSE_2 = 13,
            TA_PULSE_5 = 14,
            IA_PULSE = 15,
            TA_PULSE_DC_05 = 16,
            TA_PULSE_DC_1 = 17,
            TA_PULSE_DC_2 = 18,
            TA_PULSE_DC_5 = 19,
            IA_PULSE_DC = 20,
            TA_DC_05 = 21,
            TA_DC_1 = 22,
            TA_DC_2 = 23,
            TA_DC_5 = 24,
            IA_DC = 25
        }

        public struct shape
        {
            public rcd_shape_enum SHAPE;
            public bool RCD_PLUS;
            public bool RCD_MIN;
            public float result_plus;
            public float result_min;
        }

        /// <summary>
        /// One entry per record, in the order the records were given.
        /// </summary>
        public List<shape> rcd_shape = new List<shape>();

        public RCD_SHAPE(List<List<byte>> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                rcd_shape.Add(Generate_shape(data[i]));
            }
        }

        /// <summary>
        /// Each record needs at least 12 bytes. RCD_PLUS and RCD_MIN come from bit 2 of bytes 2 and
        /// 3, and the two results from floats at offsets 4 and 8.
        /// </summary>
        private shape Generate_shape(List<byte> data)
        {
            return new shape
            {
                SHAPE = (rcd_shape_enum)data[0],
                RCD_PLUS = (((data[2] >> 2) & 1) == 1),
                RCD_MIN = (((data[3] >> 2) & 1) == 1),
                result_plus = new Convert_MPI510().MsbBytesToFloat(data.ToArray(), 4),
                result_min = new Convert_MPI510().MsbBytesToFloat(data.ToArray(), 8)
            };
        }
    }

    internal class RCONT
    {
        public float R = float.NaN;

        public float RF = float.NaN;

        public float RR = float.NaN;

        public DETECTED noise;

        public DETECTED OFL;

        /// <summary>
        /// Noise is bit 7 and OFL bit 6 of byte 1; the three floats at 4, 8 and 12 need a 16-byte
        /// record.
        /// </summary>
        public RCONT(byte[] data)
        {
            Convert_MPI510 convert_MPI = new Convert_MPI510();
            noise = (DETECTED)((data[1] >> 7) & 1);
            OFL = (DETECTED)((data[1] >> 6) & 1);
            R = convert_MPI.MsbBytesToFloat(data, 4);
            RF = convert_MPI.MsbBytesToFloat(data, 8);
            RR = convert_MPI.MsbBytesToFloat(data, 12);
        }
    }

    internal class RISO
    {
        public RISO_WIRE NPE;

        public RISO_WIRE L1PE;

        public RISO_WIRE L1N;

        public RISO_WIRE L2N;

        public RISO_WIRE L3N;

        public RISO_WIRE L1L2;

        public RISO_WIRE L1L3;

        public RISO_WIRE L2L3;

        public RISO_WIRE L2PE;

        public RISO_WIRE L3PE;

        /// <summary>
        /// Ids 26–35 each fill one wire slot and other ids are ignored. A repeated id overwrites
        /// the earlier wire, and slots with no record stay null.
        /// </summary>
        public RISO(List<List<byte>> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                switch (data[i][0])
                {
                    case 26:
                        NPE = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 27:
                        L1PE = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 28:
                        L1N = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 29:
                        L2N = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 30:
                        L3N = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 31:
                        L1L2 = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 32:
                        L1L3 = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 33:
                        L2L3 = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 34:
                        L2PE = new RISO_WIRE(data[i].ToArray());
                        break;
                    case 35:
                        L3PE = new RISO_WIRE(data[i].ToArray());
                        break;
                }
            }
        }
    }

    internal class RISO_WIRE
    {
        public enum RISO_TYPE
        {
            CABLE_3,
            CABLE_4,
            CABLE_5,
            SINGLE_RISO
        }

        public float Riso = float.NaN;

        public float Uiso = float.NaN;

        public bool lastWire;

        public bool dc;

        public RISO_TYPE riso_type;

        public bool noise;

        public bool limit_OK;

        public ushort Un;

        public RISO_WIRE(byte[] data)
        {
            // Byte 1 is decoded with mixed polarity. lastWire, dc and noise are true when their
            // bit (0, 1, 6) is clear, limit_OK is true when bit 7 is set, and bits 2–3 pick one of
            // the four RISO_TYPE values. For 0x86 this gives lastWire true, dc false, CABLE_4,
            // noise true and limit_OK true.
            lastWire = ((data[1] & 1) == 0);
            dc = ((data[1] & 2) == 0);
            riso_type = (RISO_TYPE)((data[1] >> 2) & 3);
            noise = (((data[1] >> 6) & 1) == 0);
            limit_OK = (((data[1] >> 7) & 1) == 1);
            Convert_MPI510 convert_MPI = new Convert_MPI510();
            Un = convert_MPI.MsbBytesToUshort(data, 2);
            Riso = convert_MPI.MsbBytesToFloat(data, 4);
            Uiso = convert_MPI.MsbBytesToFloat(data, 8);
        }
    }

    internal class ZLL_ZLN
    {
        public float Z = float.NaN;

        private float fi = float.NaN;

        public float U = float.NaN;

        public TYP typ;

        public uint UN;

        public float R = float.NaN;

        public float Xl = float.NaN;

        public float IK = float.NaN;

        /// <summary>
        /// typ is bit 3 of byte 1, and fi goes to Math.Cos and Math.Sin, which take radians. R and
        /// Xl are set only when Z &lt; 200. IK = UN / Z is set only when Z &gt; 0 and UN is not
        /// 65535, and a NaN Z fails both tests. Example: Z = 0.5, fi = 0 and UN = 230 give R = 0.5,
        /// Xl = 0 and IK = 460.
        /// </summary>
        public ZLL_ZLN(byte[] data)
        {
            Convert_MPI510 convert_MPI = new Convert_MPI510();
            typ = (TYP)((data[1] >> 3) & 1);
            UN = convert_MPI.MsbBytesToUshort(data, 2);
            Z = convert_MPI.MsbBytesToFloat(data, 4);
            fi = convert_MPI.MsbBytesToFloat(data, 8);
            U = convert_MPI.MsbBytesToFloat(data, 12);
            if (Z < 200f)
            {
                R = (float)((double)Z * Math.Cos(fi));
                Xl = (float)((double)Z * Math.Sin(fi));
            }
            if (Z > 0f && UN != 65535)
            {
                IK = (float)UN / Z;
            }
        }
    }

    internal class ZLPE
    {
        public float Z = float.NaN;

        private float fi = float.NaN;

        public float U = float.NaN;

        public uint UN;

        public float R = float.NaN;

        public float Xl = float.NaN;

        public float IK = float.NaN;

        /// <summary>
        /// Same layout and derivation as ZLL_ZLN, with no flags read from byte 1.
        /// </summary>
        public ZLPE(byte[] data)
        {
            Convert_MPI510 convert_MPI = new Convert_MPI510();
            UN = convert_MPI.MsbBytesToUshort(data, 2);
            Z = convert_MPI.MsbBytesToFloat(data, 4);
            fi = convert_MPI.MsbBytesToFloat(data, 8);
            U = convert_MPI.MsbBytesToFloat(data, 12);
            if (Z < 200f)
            {
                R = (float)((double)Z * Math.Cos(fi));
                Xl = (float)((double)Z * Math.Sin(fi));
            }
            if (Z > 0f && UN != 65535)
            {
                IK = (float)UN / Z;
            }
        }
    }

    internal class ZLPERCD
    {
        public float Z = float.NaN;

        private float fi = float.NaN;

        public float U = float.NaN;

        public DETECTED noise;

        public uint UN;

        public float R = float.NaN;

        public float Xl = float.NaN;

        public float IK = float.NaN;

        /// <summary>
        /// Same as ZLPE plus noise from bit 7 of byte 1.
        /// </summary>
        public ZLPERCD(byte[] data)
        {
            Convert_MPI510 convert_MPI = new Convert_MPI510();
            noise = (DETECTED)((data[1] >> 7) & 1);
            UN = convert_MPI.MsbBytesToUshort(data, 2);
            Z = convert_MPI.MsbBytesToFloat(data, 4);
            fi = convert_MPI.MsbBytesToFloat(data, 8);
            U = convert_MPI.MsbBytesToFloat(data, 12);
            if (Z < 200f)
            {
                R = (float)((double)Z * Math.Cos(fi));
                Xl = (float)((double)Z * Math.Sin(fi));
            }
            if (Z > 0f && UN != 65535)
            {
                IK = (float)UN / Z;
            }
        }
    }
}
