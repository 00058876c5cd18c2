/*
 * Decodes a byte record into three RISOpoint entries, using the same header, flag-word and
 * 44-byte-block layout as the cable decoders but with two separate indices. Each entry's floats
 * come from block i, while its packed value, verdict and alarm bits come from slot
 * Auto_5Wire.indexFlags(i), so for i = 0 to 2 the slots read are 2, 0 and 1. As a result the three
 * entries match, by index, the first three entries Auto_5Wire builds, and the shared header values
 * are passed to each of them.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    class Auto_3Wire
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

        public bool valueIsCapacity;

        /// <summary>
        /// Needs at least 176 bytes, since block 2 ends at byte 175; a read throws on a shorter
        /// array.
        /// </summary>
        public Auto_3Wire(byte[] data)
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

            point = new RISOpoint[3];
            // The verdict for slot s sits in bits 6 + 2s and 7 + 2s of this word, so entry 0 (slot
            // 2) reads bits 10 and 11.
            uint tmp_Verdicts = BitConverter.ToUInt32(data, 32);

            // Each alarm word is a two-byte read at the given offset, and the bits below are
            // selected by the slot number i2, not by the loop index.
            ushort tmp_alar45_1_etEcart = BitConverter.ToUInt16(data, 35);
            ushort tmp_alar45_1_seuilAtteint45_1 = BitConverter.ToUInt16(data, 36);
            ushort tmp_alar45_2_seuilAtteint45_2 = BitConverter.ToUInt16(data, 37);
            ushort tmp_alar45_clignotant = BitConverter.ToUInt16(data, 39);
            ushort tmp_alar45_supEchelle = BitConverter.ToUInt16(data, 40);

            for (int i = 0; i < 3; i++)
            {
                // Maps the entry index to its packed slot (0→2, 1→0, 2→1). Using i where i2 is
                // expected, or the reverse, would pair one entry's floats with another entry's
                // flags.
                int i2 = Auto_5Wire.indexFlags(i);
                // For i = 0, i2 = 2: the 32-bit read starts at byte 16, and the shift by 6 keeps
                // bits 38..53 counted from byte 12.
                ushort tmp_Valeur16 = (ushort)((BitConverter.ToUInt32(data, 12 + i2 * 2) >> 6) & 0xFFFF);
                Verdict verdict = (Verdict)((int)((tmp_Verdicts >> (6 + i2 * 2)) & 3u));
                bool alar45_1_etEcart = (((tmp_alar45_1_etEcart >> (2 + i2)) & 1) == 1);
                bool alar45_1_seuilAtteint45_1 = (((tmp_alar45_1_seuilAtteint45_1 >> (4 + i2)) & 1) == 1);
                bool alar45_2_seuilAtteint45_2 = (((tmp_alar45_2_seuilAtteint45_2 >> (6 + i2)) & 1) == 1);
                bool alar45_clignotant = (((tmp_alar45_clignotant >> (i2)) & 1) == 1);
                bool alar45_supEchelle = (((tmp_alar45_supEchelle >> (2 + i2)) & 1) == 1);
                // Floats use i, not i2, so entry 0 takes bytes 44..87 even though its flags come
                // from slot 2.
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
            // The field order matches Auto_5Wire's entries 0, 1 and 2.
            NPE = point[0];
            L1N = point[1];
            L1PE = point[2];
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
