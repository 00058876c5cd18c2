/*
 * Turns a byte record into four RISOpoint entries that share one decoded header. Header fields
 * come from bytes 0 to 12 and byte 41. The packed per-slot values, verdicts and alarm bits come
 * from bytes 12 to 41, and each entry's eleven floats come from a 44-byte block; entry, slot and
 * block use the same index. The Fahrenheit flag, the capacity flag and Capacity are decoded before
 * the loop because every RISOpoint constructor call receives them.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    class Auto_4Cable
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

        public RISOpoint L1G;
        public RISOpoint L2G;
        public RISOpoint L3G;
        public RISOpoint NG;

        public bool valueIsCapacity;

        /// <summary>
        /// Reads up to byte 219 (block 3 ends at 84 + 132 + 3), so data must hold at least 220
        /// bytes or a read throws.
        /// </summary>
        public Auto_4Cable(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Un = BitConverter.ToUInt16(data, 4);
            Capacity = BitConverter.ToUInt16(data, 6);
            RA = BitConverter.ToSingle(data, 8);
            GT_flag = (GT_FLAG)((((data[12] >> 3) & 1)));
            absorption_flag = (Absorption_FLAG)((((data[12] >> 4) & 1)));
            Limit = (((data[12] >> 5) & 1) == 1);
            // Byte 41 carries these two flags in bits 4 and 5, above the last alarm bits that the
            // word read at offset 40 reaches.
            isFahrenheit = (((data[41] >> 4) & 1) == 1);
            valueIsCapacity = (((data[41] >> 5) & 1) == 1);

            point = new RISOpoint[4];
            // With four entries the verdicts occupy bits 6..13 of this word, so slot 3 reads bits
            // 12 and 13.
            uint tmp_Verdicts = BitConverter.ToUInt32(data, 32);

            ushort tmp_alar45_1_etEcart = BitConverter.ToUInt16(data, 35);
            ushort tmp_alar45_1_seuilAtteint45_1 = BitConverter.ToUInt16(data, 36);
            ushort tmp_alar45_2_seuilAtteint45_2 = BitConverter.ToUInt16(data, 37);
            ushort tmp_alar45_clignotant = BitConverter.ToUInt16(data, 39);
            ushort tmp_alar45_supEchelle = BitConverter.ToUInt16(data, 40);

            for (int i = 0; i < 4; i++)
            {
                // Slot 3 is read from the 32-bit word at byte 18. After the shift by 6 and the
                // 16-bit mask, it covers bits 54..69 counted from byte 12.
                ushort tmp_Valeur16 = (ushort)((BitConverter.ToUInt32(data, 12 + i * 2) >> 6) & 0xFFFF);
                Verdict verdict = (Verdict)((int)((tmp_Verdicts >> (6 + i * 2)) & 3u));
                // Bit positions per slot are: etEcart 2+i, seuilAtteint45_1 4+i, seuilAtteint45_2
                // 6+i, clignotant i and supEchelle 2+i, each within its own 16-bit word. For slot
                // 3 these are bits 5, 7, 9, 3 and 5.
                bool alar45_1_etEcart = (((tmp_alar45_1_etEcart >> (2 + i)) & 1) == 1);
                bool alar45_1_seuilAtteint45_1 = (((tmp_alar45_1_seuilAtteint45_1 >> (4 + i)) & 1) == 1);
                bool alar45_2_seuilAtteint45_2 = (((tmp_alar45_2_seuilAtteint45_2 >> (6 + i)) & 1) == 1);
                bool alar45_clignotant = (((tmp_alar45_clignotant >> (i)) & 1) == 1);
                bool alar45_supEchelle = (((tmp_alar45_supEchelle >> (2 + i)) & 1) == 1);
                // Entry 3's floats run from byte 176 to byte 219.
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
            // NG is the entry at index 3, after L1G to L3G, and like them it shares its instance
            // with the array.
            L1G = point[0];
            L2G = point[1];
            L3G = point[2];
            NG = point[3];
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
