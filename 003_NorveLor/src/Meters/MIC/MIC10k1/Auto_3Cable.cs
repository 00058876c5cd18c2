/*
 * Decodes one fixed-layout byte record into three RISOpoint entries plus the header values they
 * all share. The constructor reads the header and the packed flag words first. For each index 0 to
 * 2 it then takes that index's 16-bit value, 2-bit verdict and five alarm bits from bytes 12 to
 * 41, and eleven floats from its own 44-byte block at 44 + 44*i. Entry, packed slot and block all
 * use the same index here, and isFahrenheit, valueIsCapacity and Capacity are passed to every
 * entry.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    class Auto_3Cable
    {
        public uint TimeStamp;
        public ushort Un;
        public ushort Capacity;
        public float RA = float.NaN;
        public GT_FLAG GT_flag;
        public Absorption_FLAG absorption_flag;
        public bool Limit;
        public bool isFahrenheit;

        /// <summary>
        /// Holds the entries in slot order; the named fields below are set from it after the loop.
        /// </summary>
        RISOpoint[] point;

        public RISOpoint L1G;
        public RISOpoint L2G;
        public RISOpoint L3G;

        public bool valueIsCapacity;

        /// <summary>
        /// Expects at least 176 bytes, because the last float read (i = 2) sits at 84 + 88 =
        /// 172..175; a shorter array makes a read throw. Multi-byte values use BitConverter's
        /// machine byte order, and the bit positions given below assume a little-endian machine.
        /// </summary>
        public Auto_3Cable(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Un = BitConverter.ToUInt16(data, 4);
            Capacity = BitConverter.ToUInt16(data, 6);
            RA = BitConverter.ToSingle(data, 8);
            // Byte 12 is shared: bits 0-2 hold the layout type that RISO and its siblings switch
            // on, bits 3-5 these three flags, and bits 6-7 begin the first packed 16-bit value.
            GT_flag = (GT_FLAG)((((data[12] >> 3) & 1)));
            absorption_flag = (Absorption_FLAG)((((data[12] >> 4) & 1)));
            Limit = (((data[12] >> 5) & 1) == 1);
            isFahrenheit = (((data[41] >> 4) & 1) == 1);
            valueIsCapacity = (((data[41] >> 5) & 1) == 1);

            // Verdicts are two bits per slot, starting at bit 6 of this 32-bit word, so slot 2
            // uses bits 10 and 11.
            uint tmp_Verdicts = BitConverter.ToUInt32(data, 32);

            // Each alarm word is a two-byte read at the given offset, and the per-index shifts
            // below pick one bit from its 16 bits.
            ushort tmp_alar45_1_etEcart = BitConverter.ToUInt16(data, 35);
            ushort tmp_alar45_1_seuilAtteint45_1 = BitConverter.ToUInt16(data, 36);
            ushort tmp_alar45_2_seuilAtteint45_2 = BitConverter.ToUInt16(data, 37);
            ushort tmp_alar45_clignotant = BitConverter.ToUInt16(data, 39);
            ushort tmp_alar45_supEchelle = BitConverter.ToUInt16(data, 40);

            point = new RISOpoint[3];
            for (int i = 0; i < 3; i++)
            {
                // Values are packed back to back from bit 6 of byte 12, 16 bits each, so reading
                // 32 bits at byte 12 + 2i and shifting by 6 lands on bit 6 + 16i. For i = 1 the
                // read starts at byte 14 and keeps bits 22..37, counted from byte 12.
                ushort tmp_Valeur16 = (ushort)((BitConverter.ToUInt32(data, 12 + i * 2) >> 6) & 0xFFFF);
                Verdict verdict = (Verdict)((int)((tmp_Verdicts >> (6 + i * 2)) & 3u));
                bool alar45_1_etEcart = (((tmp_alar45_1_etEcart >> (2 + i)) & 1) == 1);
                bool alar45_1_seuilAtteint45_1 = (((tmp_alar45_1_seuilAtteint45_1 >> (4+i)) & 1) == 1);
                bool alar45_2_seuilAtteint45_2 = (((tmp_alar45_2_seuilAtteint45_2 >> (6 + i)) & 1) == 1);
                bool alar45_clignotant = (((tmp_alar45_clignotant >> (i)) & 1) == 1);
                bool alar45_supEchelle = (((tmp_alar45_supEchelle >> (2 + i)) & 1) == 1);
                // Block i holds eleven consecutive floats from 44 + 44i to 87 + 44i; for i = 2
                // that is bytes 132..175.
                float valeur_MOYENNE = BitConverter.ToSingle(data, 44 + i * 44);
                float tab_valeur_TEMPS_DOUBLE_MEMOIRE = BitConverter.ToSingle(data, 48 + i * 44);
                float valeur_MIN = BitConverter.ToSingle(data, 52 + i * 44);
                float tab_valeur_MIN_MEMOIRE = BitConverter.ToSingle(data, 56 + i * 44);
                float valeur_MAX = BitConverter.ToSingle(data, 60 + i * 44);
                float tab_valeur_MAX_MEMOIRE = BitConverter.ToSingle(data, 64 + i * 44);
                float tab_valeur_INSTANT_MEMOIRE = BitConverter.ToSingle(data, 68 + i * 44);
                float tab_valeur_PIC_MEMOIRE = BitConverter.ToSingle(data, 72 + i * 44);
                float tab_valeur_PEP_MEMOIRE = BitConverter.ToSingle(data, 76 + i * 44);
                float limite_MAX = BitConverter.ToSingle(data, 80 + i * 44);
                float limite_MIN = BitConverter.ToSingle(data, 84 + i * 44);
                point[i] = new RISOpoint(
                    tmp_Valeur16,
                    verdict,
                    alar45_1_etEcart,
                    alar45_1_seuilAtteint45_1,
                    alar45_2_seuilAtteint45_2,
                    alar45_clignotant,
                    alar45_supEchelle,
                    valeur_MOYENNE,
                    tab_valeur_TEMPS_DOUBLE_MEMOIRE,
                    valeur_MIN,
                    tab_valeur_MIN_MEMOIRE,
                    valeur_MAX,
                    tab_valeur_MAX_MEMOIRE,
                    tab_valeur_INSTANT_MEMOIRE,
                    tab_valeur_PIC_MEMOIRE,
                    tab_valeur_PEP_MEMOIRE,
                    limite_MAX,
                    limite_MIN,
                    isFahrenheit,
                    valueIsCapacity,
                    Capacity
                    );
            }
            // The named fields refer to the same instances as the array entries, in slot order.
            L1G = point[0];
            L2G = point[1];
            L3G = point[2];
        }

        ushort BitArrayConverterToUInt16(System.Collections.BitArray array, int startIndex)
        {
            byte[] tmp = new byte[2];
            int o = 0;
            int b = 0;
            for (int i = startIndex; i < startIndex + 16; i++)
            {
                if (array[i])
                {
                    tmp[b] |= (byte)(1 << o);
                }
                o++;
                if (o == 8)
                {
                    o = 0;
                    b++;
                }

            }
            return BitConverter.ToUInt16(tmp, 0);
        }
    }
}
