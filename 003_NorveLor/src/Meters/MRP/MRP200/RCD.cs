/*
 * Three small decoders, each turning a four-byte slice into two readings. RCDIA and RCDTA also
 * keep the test settings passed to them, while RS keeps only its two values. Every constructor
 * reads 16-bit words at offsets 0 and 2, decodes each with its own copy of the same Parse, and
 * multiplies by factors supplied by the caller, so the caller decides the final units.
 */
using System;

namespace NorveLor.Meters.MRP.MRP200
{
    internal class RCDIA
    {
        public float ia = float.NaN;
        public float re = float.NaN;

        public string valueia = null;

        public string valuere = null;

        public int idn;

        public Shape SHAPE;

        public bool SELECTIVE;

        public bool UBSONDA;

        /// <summary>
        /// ia is Parse × monoznik1 × 1000 and re is Parse × mnoznik2. Example: word 0x2096 decodes
        /// to 150 / 100 = 1.5, and with monoznik1 0.01 ia becomes 15. The ub argument is stored in
        /// idn, and data needs at least 4 bytes.
        /// </summary>
        public RCDIA(byte[] data, float monoznik1, int mnoznik2, int ub, Shape shape, bool selective, bool ubsonda) //4 bajty
        {
            idn = ub;
            SHAPE = shape;
            SELECTIVE = selective;
            UBSONDA = ubsonda;

            UInt16 value = BitConverter.ToUInt16(data, 0);
            ia = Parse(value, out valueia);
            ia = ia * monoznik1 * 1000;
                   
            UInt16 secondValue = BitConverter.ToUInt16(data, 2);
            re = Parse(secondValue, out valuere);
            re = re * mnoznik2;
        }
        /// <summary>
        /// Marker codes return 0 and set value to text; 65535 returns 0 and leaves value null.
        /// Other words use their low 12 bits, divided by 100 when bit 13 is set, otherwise by 10
        /// when bit 14 is set. Scaling a marker by the caller's factors still gives 0.
        /// </summary>
        private float Parse(UInt16 data, out string value)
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

            if ((data & 0x2000) != 0)
            {
                result /= 100;
            }
            else if ((data & 0x4000) != 0)
            {
                result /= 0xA;
            }

            return result;
        }
    }
    internal class RCDTA
    {
        public float ta = float.NaN;
        public float Ub = float.NaN;

        public string valueta = null;
        public string valueub = null;

        public int idn;

        public Shape SHAPE;

        public bool SELECTIVE;

        public bool UBSONDA;

        public int TA_X;

        /// <summary>
        /// Unlike RCDIA, ta gets no extra factor of 1000: ta is Parse × monoznik1 and Ub is Parse ×
        /// mnoznik2.
        /// </summary>
        public RCDTA(byte[] data, float monoznik1, int mnoznik2, int ub, Shape shape, bool selective, bool ubsonda, int TaX) //4 bajty
        {
            idn = ub;
            SHAPE = shape;
            SELECTIVE = selective;
            UBSONDA = ubsonda;
            TA_X = TaX;
            UInt16 value = BitConverter.ToUInt16(data, 0);
            ta = Parse(value, out valueta);
            ta = ta * monoznik1;
            UInt16 secondValue = BitConverter.ToUInt16(data, 2);
            Ub = Parse(secondValue, out valueub);
            Ub = Ub * mnoznik2;
        }
        private float Parse(UInt16 data, out string value)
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
            if ((data & 0x2000) != 0)
            {
                result /= 100;
            }
            else if ((data & 0x4000) != 0)
            {
                result /= 0xA;
            }

            return result;
        }
    }
    internal class RS
    {
        public float ik = float.NaN;
        public float rs = float.NaN;
        public string valueRS = null;
        public string valueIK = null;
        /// <summary>
        /// The first word becomes rs and the second becomes ik, each scaled by its own factor.
        /// </summary>
        public RS(byte[] data, float mnoznik1, int mnoznik2) //4 bajty
        {
            UInt16 value = BitConverter.ToUInt16(data, 0);
            rs = Parse(value, out valueRS);
            rs = rs * mnoznik1;

            UInt16 secondValue = BitConverter.ToUInt16(data, 2);
            ik = Parse(secondValue, out valueIK);
            ik = ik * mnoznik2;
        }
        private float Parse(UInt16 data, out string value)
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

            if ((data & 0x2000) != 0)
            {
                result /= 100;
            }
            else if ((data & 0x4000) != 0)
            {
                result /= 0xA;
            }


            return result;
        }
    }
}
