/*
 * Turns a residual-current-device result, given as a list of byte records, into typed fields. The
 * first record carries the header flags and main readings. Each later record starts with a code
 * byte from 0x21 to 0x2a that picks one of ten small classes for trip times or trip currents under
 * sinusoidal or pulsed test current. Those classes share one layout: byte 1 holds four flags, two
 * for the plus and two for the minus result, and floats start at byte 2. Fields for codes that
 * never appear stay null.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace NorveLor.Meters.MPI.MPI505.RCD
{
    class RCD
    {
        public RCDType rcdtype;
        public OFL ofl;
        public ULVoltage ulvoltage;
        public bool Auto;
        public Verdict verdict;
        public uint Idn;
        public float Ub;
        public float Re;
        public float ULPE;
        public RCDta05SIN ta05SINUS;
        public RCDta1SIN ta1SINUS;
        public RCDta2SIN ta2SINUS;
        public RCDta5SIN ta5SINUS;
        public RCDta05PUL ta05PUL;
        public RCDta1PUL ta1PUL;
        public RCDta2PUL ta2PUL;
        public RCDta5PUL ta5PUL;
        public RCDIaPUL IaPUL;
        public RCDIaSIN IaSINUS;


        /// <summary>
        /// data must hold at least one record, and data[0] at least 14 bytes; an empty list makes
        /// data[0] throw ArgumentOutOfRangeException. The layout is byte 1 flags, float Ub at 2–5,
        /// float Re at 6–9, and 16-bit ULPE and Idn at 10 and 12, all low byte first.
        /// </summary>
        public RCD(List<byte[]> data)
        {

            // Trace for flag byte 0b00101101: rcdtype is 1 and ofl is 0. Bit 3 is set, so Auto is
            // false and verdict becomes NOT_SET; the low two bits give ulvoltage 1.
            rcdtype = (RCDType)((data[0][1] & 0b00100000) >> 5);
            ofl = (OFL)((data[0][1] & 0b00010000) >> 4);
            // Auto is true when bit 3 is clear. Only then is bit 2 read as the verdict.
            Auto = ((data[0][1] & 0b00001000) > 0 ? false : true);
            if (Auto) verdict = (Verdict)((data[0][1] & 0b00000100) >> 2);
            else verdict = Verdict.NOT_SET;
            // The two low bits give a value from 0 to 3.
            ulvoltage = (ULVoltage)(data[0][1] & 0b00000011);
            Ub = LsbBytesToFloat(data[0], 2);
            Re = LsbBytesToFloat(data[0], 6);
            // The 16-bit values are widened without scaling: ULPE into float and Idn into uint.
            // For example bytes 0x1E 0x00 give Idn 30.
            ULPE = LsbBytesToUshort(data[0], 10);
            Idn = LsbBytesToUshort(data[0], 12);

            // Starts at 1 because record 0 is the header. A repeated code replaces the earlier
            // object, and an unrecognised code is skipped.
            for (int i = 1; i < data.Count; ++i)
            {
                if (data[i][0] == 0x21) { ta05SINUS = new RCDta05SIN(data[i]); }
                else if (data[i][0] == 0x22) { ta1SINUS = new RCDta1SIN(data[i]); }
                else if (data[i][0] == 0x23) { ta2SINUS = new RCDta2SIN(data[i]); }
                else if (data[i][0] == 0x24) { ta5SINUS = new RCDta5SIN(data[i]); }
                else if (data[i][0] == 0x25) { IaSINUS = new RCDIaSIN(data[i]); }
                else if (data[i][0] == 0x26) { ta05PUL = new RCDta05PUL(data[i]); }
                else if (data[i][0] == 0x27) { ta1PUL = new RCDta1PUL(data[i]); }
                else if (data[i][0] == 0x28) { ta2PUL = new RCDta2PUL(data[i]); }
                else if (data[i][0] == 0x29) { ta5PUL = new RCDta5PUL(data[i]); }
                else if (data[i][0] == 0x2a) { IaPUL = new RCDIaPUL(data[i]); }
            }
        }


        /// <summary>
        /// BinaryReader reads a little-endian IEEE 754 single from a 4-byte window at index. If
        /// index + 4 passes the array end, the MemoryStream constructor throws ArgumentException.
        /// The using block disposes the reader and the stream.
        /// </summary>
        public static float LsbBytesToFloat(byte[] data, int index)
        {
            using (var br = new BinaryReader(new MemoryStream(data, index, sizeof(float))))
                return br.ReadSingle();

        }
        /// <summary>
        /// The low byte comes first, and &lt;&lt; binds tighter than |, so the high byte is shifted
        /// before the two are combined: 0x34, 0x12 gives 0x1234 = 4660. index + 1 must lie inside
        /// the array.
        /// </summary>
        public static ushort LsbBytesToUshort(byte[] data, int index)
        {
            return (ushort)(data[index] | data[index + 1] << 8);
        }

    }
    /// <summary>
    /// Record code 0x2a. Byte 0 is not read here. BitConverter reads in the machine's byte order,
    /// and the record needs at least 14 bytes for the shorts at 10 and 12.
    /// </summary>
    class RCDIaPUL
    {
        public float Iaplus;
        public float Iaminus;
        public short taiplus;
        public short taiminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDIaPUL(byte[] dane)
        {
            // The auto flags are true when their bit is clear, and the switched-off flags when
            // their bit is set. For example 0b00000110 gives rcdAutoPlus true, switchedOffPlus
            // true, rcdAutoMinus false and switchedOffMinus false.
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            Iaplus = BitConverter.ToSingle(dane, 2);
            Iaminus = BitConverter.ToSingle(dane, 6);
            taiplus = BitConverter.ToInt16(dane, 10);
            taiminus = BitConverter.ToInt16(dane, 12);
        }
    }
    /// <summary>
    /// Record code 0x25, with the same layout and flag rules as RCDIaPUL.
    /// </summary>
    class RCDIaSIN
    {
        public float Iaplus;
        public float Iaminus;
        public short taiplus;
        public short taiminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDIaSIN(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            Iaplus = BitConverter.ToSingle(dane, 2);
            Iaminus = BitConverter.ToSingle(dane, 6);
            taiplus = BitConverter.ToInt16(dane, 10);
            taiminus = BitConverter.ToInt16(dane, 12);
        }
    }
    /// <summary>
    /// Record code 0x26. All eight trip-time classes read the same flags plus two floats at bytes 2
    /// and 6, so each needs at least 10 bytes.
    /// </summary>
    class RCDta05PUL
    {
        public float taplus;
        public float taminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDta05PUL(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            taplus = BitConverter.ToSingle(dane, 2);
            taminus = BitConverter.ToSingle(dane, 6);
        }
    }
    /// <summary>
    /// Record code 0x21, with the RCDta05PUL layout.
    /// </summary>
    class RCDta05SIN
    {
        public float taplus;
        public float taminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDta05SIN(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            taplus = BitConverter.ToSingle(dane, 2);
            taminus = BitConverter.ToSingle(dane, 6);
        }
    }
    /// <summary>
    /// Record code 0x27, with the RCDta05PUL layout.
    /// </summary>
    class RCDta1PUL
    {
        public float taplus;
        public float taminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDta1PUL(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            taplus = BitConverter.ToSingle(dane, 2);
            taminus = BitConverter.ToSingle(dane, 6);
        }
    }
    /// <summary>
    /// Record code 0x22, with the RCDta05PUL layout.
    /// </summary>
    class RCDta1SIN
    {
        public float taplus;
        public float taminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDta1SIN(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            taplus = BitConverter.ToSingle(dane, 2);
            taminus = BitConverter.ToSingle(dane, 6);
        }
    }
    /// <summary>
    /// Record code 0x28, with the RCDta05PUL layout.
    /// </summary>
    class RCDta2PUL
    {
        public float taplus;
        public float taminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDta2PUL(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            taplus = BitConverter.ToSingle(dane, 2);
            taminus = BitConverter.ToSingle(dane, 6);
        }
    }
    /// <summary>
    /// Record code 0x23, with the RCDta05PUL layout.
    /// </summary>
    class RCDta2SIN
    {
        public float taplus;
        public float taminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDta2SIN(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            taplus = BitConverter.ToSingle(dane, 2);
            taminus = BitConverter.ToSingle(dane, 6);
        }
    }
    /// <summary>
    /// Record code 0x29, with the RCDta05PUL layout.
    /// </summary>
    class RCDta5PUL
    {
        public float taplus;
        public float taminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDta5PUL(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            taplus = BitConverter.ToSingle(dane, 2);
            taminus = BitConverter.ToSingle(dane, 6);
        }
    }
    /// <summary>
    /// Record code 0x24, with the RCDta05PUL layout.
    /// </summary>
    class RCDta5SIN
    {
        public float taplus;
        public float taminus;
        public bool rcdAutoPlus;
        public bool switchedOffPlus;
        public bool rcdAutoMinus;
        public bool switchedOffMinus;
        public RCDta5SIN(byte[] dane)
        {
            rcdAutoPlus = ((dane[1] & 0b00001000) > 0 ? false : true);
            switchedOffPlus = ((dane[1] & 0b00000100) > 0 ? true : false);
            rcdAutoMinus = ((dane[1] & 0b00000010) > 0 ? false : true);
            switchedOffMinus = ((dane[1] & 0b00000001) > 0 ? true : false);
            taplus = BitConverter.ToSingle(dane, 2);
            taminus = BitConverter.ToSingle(dane, 6);
        }
    }
}
