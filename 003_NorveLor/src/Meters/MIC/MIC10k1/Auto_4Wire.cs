/*
 * Decodes a byte record laid out like the ten-entry Auto_5Wire record but keeps only six of its
 * entries. The loop walks indices 0 to 8 and skips 0, 2 and 5. For the rest it reads floats from
 * block i and packed bits from slot Auto_5Wire.indexFlags(i), so each kept entry lands at the same
 * array index as in Auto_5Wire. Array entries 0, 2 and 5 stay null and are not exposed through any
 * named field.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    class Auto_4Wire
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

        public RISOpoint L1N;
        public RISOpoint L1L2;
        public RISOpoint L2N;
        public RISOpoint L1L3;
        public RISOpoint L2L3;
        public RISOpoint L3N;

        public bool valueIsCapacity;

        /// <summary>
        /// The highest block read is i = 8, ending at 84 + 352 + 3 = 439, so data needs at least
        /// 440 bytes.
        /// </summary>
        public Auto_4Wire(byte[] data)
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

            // Sized 9 so that entry indices keep Auto_5Wire's numbering rather than being packed
            // into 0..5.
            point = new RISOpoint[9];
            uint tmp_Verdicts = BitConverter.ToUInt32(data, 32);
            ushort tmp_alar45_1_etEcart = BitConverter.ToUInt16(data, 35);
            ushort tmp_alar45_1_seuilAtteint45_1 = BitConverter.ToUInt16(data, 36);
            ushort tmp_alar45_2_seuilAtteint45_2 = BitConverter.ToUInt16(data, 37);
            ushort tmp_alar45_clignotant = BitConverter.ToUInt16(data, 39);
            ushort tmp_alar45_supEchelle = BitConverter.ToUInt16(data, 40);

            for (int i = 0; i < 9; i++)
            {
                // These indices are not decoded, so their 44-byte blocks (for example 132..175 for
                // i = 2) and their packed slots 2, 1 and 8 are never read.
                if (i == 0 || i == 2 || i == 5)
                    continue;

                // The kept indices map to slots 1→0, 3→5, 4→3, 6→6, 7→7 and 8→4.
                int i2 = Auto_5Wire.indexFlags(i);

                // For i = 3 (i2 = 5), the value is bits 86..101 from byte 12, read through the
                // word at byte 22; the verdict is bits 16 and 17 of the verdict word; the floats
                // are at 176..219.
                ushort tmp_Valeur16 = (ushort)((BitConverter.ToUInt32(data, 12 + i2 * 2) >> 6) & 0xFFFF);
                Verdict verdict = (Verdict)((int)((tmp_Verdicts >> (6 + i2 * 2)) & 3u));
                bool alar45_1_etEcart = (((tmp_alar45_1_etEcart >> (2 + i2)) & 1) == 1);
                bool alar45_1_seuilAtteint45_1 = (((tmp_alar45_1_seuilAtteint45_1 >> (4 + i2)) & 1) == 1);
                bool alar45_2_seuilAtteint45_2 = (((tmp_alar45_2_seuilAtteint45_2 >> (6 + i2)) & 1) == 1);
                bool alar45_clignotant = (((tmp_alar45_clignotant >> (i2)) & 1) == 1);
                bool alar45_supEchelle = (((tmp_alar45_supEchelle >> (2 + i2)) & 1) == 1);
                // Float offsets follow i, so gaps are left where the skipped entries' blocks would
                // be.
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
            // Only the six decoded indices are published, and each named field uses the same index
            // that Auto_5Wire uses for that name.
            L1N = point[1];
            L1L2 = point[3];
            L2N = point[4];
            L1L3 = point[6];
            L2L3 = point[7];
            L3N = point[8];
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
