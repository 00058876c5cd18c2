/*
 * Decodes the largest layout: ten RISOpoint entries that fill the float blocks from byte 44 to
 * byte 483 and the packed slots 0 to 9 from byte 12 to byte 41. The loop runs over the entry index
 * i2. For each entry it reads the floats from block i2 and the packed value, verdict and alarm
 * bits from slot indexFlags(i2). indexFlags is also called by Auto_3Wire and Auto_4Wire, so their
 * entries line up with these by index and name.
 */
using System;
using System.Collections;

namespace NorveLor.Meters.MIC.MIC10k1
{
    class Auto_5Wire
    {
        public uint TimeStamp;
        public ushort Un;
        public ushort Capacity;
        public float RA = float.NaN;
        public GT_FLAG GT_flag;
        public Absorption_FLAG absorption_flag;
        public bool Limit;
        public bool isFahrenheit;
        RISOpoint[] point;
        public RISOpoint NPE;
        public RISOpoint L1N;
        public RISOpoint L1PE;
        public RISOpoint L1L2;
        public RISOpoint L2N;
        public RISOpoint L2PE;
        public RISOpoint L1L3;
        public RISOpoint L2L3;
        public RISOpoint L3N;
        public RISOpoint L3PE;

        public bool valueIsCapacity;

        /// <summary>
        /// Needs 484 bytes, because ten 44-byte blocks starting at offset 44 end at byte 483.
        /// BURN_RISO and DD_RISO read their extra data from byte 484 onward.
        /// </summary>
        public Auto_5Wire(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Un = BitConverter.ToUInt16(data, 4);
            Capacity = BitConverter.ToUInt16(data, 6);
            RA = BitConverter.ToSingle(data, 8);
            GT_flag = (GT_FLAG)((((data[12] >> 3) & 1)));
            absorption_flag = (Absorption_FLAG)((((data[12] >> 4) & 1)));
            Limit = (((data[12] >> 5) & 1) == 1);
            isFahrenheit = (((data[41] >> 4) & 1) == 1);
            valueIsCapacity = (((data[41] >> 5) & 1) == 1);

            // Verdicts take bits 6..25 of this word, ending at bit 1 of byte 35, just before the
            // first alarm field.
            uint tmp_Verdicts = BitConverter.ToUInt32(data, 32);

            // On a little-endian machine the alarm fields continue the bit stream. etEcart runs
            // from byte 35 bit 2 to byte 36 bit 3, seuilAtteint45_1 from byte 36 bit 4 to byte 37
            // bit 5, and seuilAtteint45_2 from byte 37 bit 6 to byte 38 bit 7. clignotant runs
            // from byte 39 to byte 40 bit 1, and supEchelle from byte 40 bit 2 to byte 41 bit 3.
            // That leaves bits 4 and 5 of byte 41 for the two flags above.
            ushort tmp_alar45_1_etEcart = BitConverter.ToUInt16(data, 35);
            ushort tmp_alar45_1_seuilAtteint45_1 = BitConverter.ToUInt16(data, 36);
            ushort tmp_alar45_2_seuilAtteint45_2 = BitConverter.ToUInt16(data, 37);
            ushort tmp_alar45_clignotant = BitConverter.ToUInt16(data, 39);
            ushort tmp_alar45_supEchelle = BitConverter.ToUInt16(data, 40);

            point = new RISOpoint[10];
            // Here i2 is the entry index and i the packed slot, which is the reverse of how
            // Auto_3Wire and Auto_4Wire name them.
            for (int i2 = 0; i2 < 10; i2++)
            {
                int i = indexFlags(i2);

                // Values for slots 0..9 fill bits 6..165 counted from byte 12, ending at bit 5 of
                // byte 32. The verdicts begin at bit 6 of that same byte, so the two fields meet
                // without sharing a bit.
                ushort tmp_Valeur16 = (ushort)((BitConverter.ToUInt32(data, 12 + i * 2) >> 6) & 0xFFFF);
                Verdict verdict = (Verdict)((int)((tmp_Verdicts >> (6 + i * 2)) & 3u));
                bool alar45_1_etEcart = (((tmp_alar45_1_etEcart >> (2 + i)) & 1) == 1);
                bool alar45_1_seuilAtteint45_1 = (((tmp_alar45_1_seuilAtteint45_1 >> (4 + i)) & 1) == 1);
                bool alar45_2_seuilAtteint45_2 = (((tmp_alar45_2_seuilAtteint45_2 >> (6 + i)) & 1) == 1);
                bool alar45_clignotant = (((tmp_alar45_clignotant >> (i)) & 1) == 1);
                bool alar45_supEchelle = (((tmp_alar45_supEchelle >> (2 + i)) & 1) == 1);
                float valeur_MOYENNE = BitConverter.ToSingle(data, 44 + i2 * 44);
                float tab_valeur_TEMPS_DOUBLE_MEMOIRE = BitConverter.ToSingle(data, 48 + i2 * 44);
                float valeur_MIN = BitConverter.ToSingle(data, 52 + i2 * 44);
                float tab_valeur_MIN_MEMOIRE = BitConverter.ToSingle(data, 56 + i2 * 44);
                float valeur_MAX = BitConverter.ToSingle(data, 60 + i2 * 44);
                float tab_valeur_MAX_MEMOIRE = BitConverter.ToSingle(data, 64 + i2 * 44);
                float tab_valeur_INSTANT_MEMOIRE = BitConverter.ToSingle(data, 68 + i2 * 44);
                float tab_valeur_PIC_MEMOIRE = BitConverter.ToSingle(data, 72 + i2 * 44);
                float tab_valeur_PEP_MEMOIRE = BitConverter.ToSingle(data, 76 + i2 * 44);
                float limite_MAX = BitConverter.ToSingle(data, 80 + i2 * 44);
                float limite_MIN = BitConverter.ToSingle(data, 84 + i2 * 44);
                point[i2] = new RISOpoint(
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
            // The named fields follow entry order, not slot order, so NPE is entry 0 but reads
            // slot 2.
            NPE = point[0];
            L1N = point[1];
            L1PE = point[2];
            L1L2 = point[3];
            L2N = point[4];
            L2PE = point[5];
            L1L3 = point[6];
            L2L3 = point[7];
            L3N = point[8];
            L3PE = point[9];
        }

        ushort BitArrayConverterToUInt16(BitArray array, int startIndex)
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
        /// <summary>
        /// Maps an entry index to its packed slot. The ten cases form a permutation of 0..9, so
        /// each slot is used by exactly one entry, and any other input is returned unchanged.
        /// </summary>
        public static int indexFlags(int measureIndex)
        {
            switch (measureIndex)
            {
                case 0:
                    return 2;
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 5;
                case 4:
                    return 3;
                case 5:
                    return 8;
                case 6:
                    return 6;
                case 7:
                    return 7;
                case 8:
                    return 4;
                case 9:
                    return 9;
                default:
                    return measureIndex;
            }
        }
    }
}
