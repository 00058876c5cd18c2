/*
 * Decodes one stored test record into its settings and six readings. The constructor takes the
 * settings from data[1], using one-bit BitVector32 sections for the UL voltage and selective flag
 * and a three-bit mask for the current. It then reads six two-byte words at offsets 2 to 12 and
 * passes each to Parse, multiplying the result by 1000 when bit 12 of the word is set. The static
 * Flaga sections are built before any instance, because static field initialization runs before
 * the first constructor call.
 */
using System;
using System.Collections.Specialized;
using static NorveLor.Meters.MRP.MRP120.RCD;

namespace NorveLor.Meters.MRP.MRP120
{
    /*******************************************/
    /*                                         */
    /**** opis wyników w tablicy pomiarów ******/
    /*                                         */
    /*******************************************/
    /*      Flaga[0] 

    W_R - rodzaj sondy
    0 - P/N 20 035 d
    1 - P/N 20 079 d

            2 x1
    transmisja szeregowa RS 485
    0 - wyłączona
    1 - włączona

            3 x1
    transmisja szeregowa RS 485
    0 - 9600 Bd
    1 - 19200 Bd

            4 x4
    Wskazanie rodzaju wyłącznika
    ---------------------------------------------------
    | B4 | B3 | B2 | B1 |   Arkusz (RCD) pomiarów     |
    ---------------------------------------------------
    |  0 |  0 |  0 |  0 | RCD AC 10/100/500mA         |
    |  0 |  0 |  0 |  1 | RCD AC 10/300/500mA         |
    |  0 |  0 |  1 |  0 | RCD AC 30/100/300/500mA     |
    |  0 |  0 |  1 |  1 | RCD AC 10/30/100/300mA      |
    |  0 |  1 |  0 |  0 | RCD A 10/100/500mA          |
    |  0 |  1 |  0 |  1 | RCD A 10/300/500mA          |
    |  0 |  1 |  1 |  0 | RCD A 30/100/300/500mA      |
    |  0 |  1 |  1 |  1 | RCD A 10/30/100/300mA       |
    |  1 |  0 |  0 |  0 | RCD B 10/100/500mA          |
    |  1 |  0 |  0 |  1 | RCD B 10/300/500mA          |
    |  1 |  0 |  1 |  0 | RCD B 30/100/300/500mA      |
    |  1 |  0 |  1 |  1 | RCD B 10/30/100/300mA       |
    |  1 |  1 |  0 |  0 | RCD F (Fast) 10/30mA        |
    |  1 |  1 |  0 |  1 | RCD PV 10/30mA              |
    |  1 |  1 |  1 |  0 | RCD PF 10/30mA              |
    ---------------------------------------------------

    W_NAP - 0-230V, 1-400V*/
    /*
    /*     Flaga[1]
     *Flaga8 i Flaga4 określają napięcie UL 00 => 12.5V, 01 => 25V, 10 => 50V
     *Flaga7 -> jeżeli wskazuje 1 => RCD selektywny, jeśli 0 => RCD ogólnego zastosowania.
     *bity 0-2 określają prąd IΔN 0 => 10mA, 1 => 30mA, 2 => 100mA, 3 => 300mA, 4 => 500mA
     *
     *dalej 6 wyników po 2 bajty: taSin+, taSin-, iaSin+, iaSin-, UB, RE*/

    internal class RCD
    {
        /// <summary>
        /// Decoded from two bits of data[1]; Empty covers the bit pair "11", which has no named
        /// voltage.
        /// </summary>
        public enum UL
        {
            V_12_5 = 0,
            V_25 = 1,
            V_50 = 2,
            Empty = 3
        }
        /// <summary>
        /// Taken from the low three bits of data[1]; the values 5 to 7 map to Empty.
        /// </summary>
        public enum IDN
        {
            mA_10 = 0,
            mA_30 = 1,
            mA_100 = 2,
            mA_300 = 3,
            mA_500 = 4,
            Empty = 5
        }

        public UL ul;
        public IDN idn = IDN.Empty;
        public bool Selective;

        /// <summary>
        /// A reading is skipped when the first byte of its word is 0xFF; it then keeps NaN and its
        /// Value_ string stays null.
        /// </summary>
        public float taSin_Plus = float.NaN;
        public float taSin_Min = float.NaN;
        public float iaSin_Plus = float.NaN;
        public float iaSin_Min = float.NaN;
        public float UB = float.NaN;
        public float RE = float.NaN;

        /// <summary>
        /// Parse sets these only for marker codes, so a numeric 0 with a non-null string is a
        /// marker, not a zero reading.
        /// </summary>
        public string Value_taSin_Plus;
        public string Value_taSin_Min;
        public string Value_iaSin_Plus;
        public string Value_iaSin_Min;
        public string Value_UB;
        public string Value_RE;

        /// <summary>
        /// Scratch word reused for each reading; only the constructor uses it.
        /// </summary>
        private ushort wynik;

        /// <summary>
        /// data must hold at least 14 bytes, since the last word is read from indexes 12 and 13; a
        /// shorter array throws partway through.
        /// </summary>
        public RCD(byte[] data)
        {
            BitVector32 flags = new BitVector32(data[1]);
            string napiecie;
            // Each one-bit section yields 0 or 1, so bit 7 (Flaga8) and bit 3 (Flaga4) form a
            // two-character key; e.g. data[1] = 0x80 gives "10", which decodes to V_50.
            napiecie = flags[Flaga8].ToString() + flags[Flaga4].ToString();
            switch (napiecie)
            {
                case "00":
                    ul = UL.V_12_5;
                    break;
                case "01":
                    ul = UL.V_25;
                    break;
                case "10":
                    ul = UL.V_50;
                    break;
                default:
                    ul = UL.Empty;
                    break;
            }
            // Bit 6 (Flaga7) sets Selective.
            if (flags[Flaga7] == 1)
            {
                Selective = true;
            }
            else
            {
                Selective = false;
            }

            // Masking with 7 keeps bits 0 to 2; e.g. 0x83 gives 3 and mA_300, whatever bit 7
            // holds.
            int nadajnik = data[1] & 7;
            switch (nadajnik)
            {
                case 0:
                    idn = IDN.mA_10;
                    break;
                case 1:
                    idn = IDN.mA_30;
                    break;
                case 2:
                    idn = IDN.mA_100;
                    break;
                case 3:
                    idn = IDN.mA_300;
                    break;
                case 4:
                    idn = IDN.mA_500;
                    break;
                default:
                    idn = IDN.Empty;
                    break;
            }

            // The same test and decode repeat below for the words at offsets 4, 6, 8, 10 and 12.
            if (data[2] != 0xFF)
            {
                wynik = BitConverter.ToUInt16(data, 2);
                taSin_Plus = Parse(wynik, out Value_taSin_Plus);
                // Parse ignores bit 12, so the thousand factor is applied here. Example: word
                // 0x34D2 decodes to 1234 / 100 = 12.34 and then becomes 12340.
                if (((wynik >> 12) & 1) != 0)
                    taSin_Plus = taSin_Plus * 1000;
            }
            if (data[4] != 0xFF)
            {
                wynik = BitConverter.ToUInt16(data, 4);
                taSin_Min = Parse(wynik, out Value_taSin_Min);
                if (((wynik >> 12) & 1) != 0)
                    taSin_Min = taSin_Min * 1000;
            }
            if (data[6] != 0xFF)
            {
                wynik = BitConverter.ToUInt16(data, 6);
                iaSin_Plus = Parse(wynik, out Value_iaSin_Plus);
                if (((wynik >> 12) & 1) != 0)
                    iaSin_Plus = iaSin_Plus * 1000;
            }
            if (data[8] != 0xFF)
            {
                wynik = BitConverter.ToUInt16(data, 8);
                iaSin_Min = Parse(wynik, out Value_iaSin_Min);
                if (((wynik >> 12) & 1) != 0)
                    iaSin_Min = iaSin_Min * 1000;
            }
            if (data[10] != 0xFF)
            {
                wynik = BitConverter.ToUInt16(data, 10);
                UB = Parse(wynik, out Value_UB);
                if (((wynik >> 12) & 1) != 0)
                    UB = UB * 1000;
            }
            if (data[12] != 0xFF)
            {
                wynik = BitConverter.ToUInt16(data, 12);
                RE = Parse(wynik, out Value_RE);
                if (((wynik >> 12) & 1) != 0)
                    RE = RE * 1000;
            }
        }
        /// <summary>
        /// Three reserved codes return 0 and set a text marker, and 65535 returns 0 with null. Any
        /// other word uses its low 12 bits (0 to 4095) as the magnitude, divided by 100 if bit 13
        /// is set, otherwise by 10 if bit 14 is set.
        /// </summary>
        private float Parse(ushort data, out string value)
        {
            value = null;

            switch (data)
            {
                case 49714:
                    value = "RCD";
                    return 0;
                case 33421:
                    value = "OFL";
                    return 0;
                case 45709:
                    value = "UFL";
                    return 0;
                case 65535:
                    return 0;
            }

            float result = data & 0xFFF;

            // Bit 13 takes precedence: 0x6000 | 50 gives 0.5, not 5.
            if ((data & 0x2000) != 0)
            {
                result /= 100;
            }
            else if ((data & 0x4000) != 0)
            {
                result /= 10;
            }

            return result;
        }
        /// <summary>
        /// Chained one-bit sections, so FlagaN selects bit N-1. Each initializer reads the previous
        /// field, so the declaration order must stay as it is.
        /// </summary>
        private static BitVector32.Section Flaga1 = BitVector32.CreateSection(1);
        private static BitVector32.Section Flaga2 = BitVector32.CreateSection(1, Flaga1);
        private static BitVector32.Section Flaga3 = BitVector32.CreateSection(1, Flaga2);
        private static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        private static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        private static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        private static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);
        private static BitVector32.Section Flaga8 = BitVector32.CreateSection(1, Flaga7);
        private static BitVector32.Section Flaga9 = BitVector32.CreateSection(1, Flaga8);
        private static BitVector32.Section Flaga10 = BitVector32.CreateSection(1, Flaga9);
        private static BitVector32.Section Flaga11 = BitVector32.CreateSection(1, Flaga10);
        private static BitVector32.Section Flaga12 = BitVector32.CreateSection(1, Flaga11);
        private static BitVector32.Section Flaga13 = BitVector32.CreateSection(1, Flaga12);
        private static BitVector32.Section Flaga14 = BitVector32.CreateSection(1, Flaga13);
        private static BitVector32.Section Flaga15 = BitVector32.CreateSection(1, Flaga14);
        private static BitVector32.Section Flaga16 = BitVector32.CreateSection(1, Flaga15);
    }
}
