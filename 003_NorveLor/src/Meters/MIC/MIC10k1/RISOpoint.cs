/*
 * Holds one measurement point as public fields and computes ratios and cable figures from them
 * each time they are read. The constructor copies every value passed to it, but the three
 * formatted Rt fields are not parameters, so they stay NaN until something assigns them, and until
 * then both ratio properties return 0. Capacity, Length and Rx all depend on capacity_Length,
 * whose meaning changes with valueIsCapacity: one of capacity or length is stored, and the other
 * is computed from Ciso. The float fields start as NaN so that a value never set can be told apart
 * from a measured zero.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    internal class RISOpoint
    {
        public float Riso = float.NaN;
        public ushort Tmeas;
        public float Uiso = float.NaN;
        public float Rt1 = float.NaN;
        public float Rt2 = float.NaN;
        public float Rt3 = float.NaN;
        public float Iiso = float.NaN;
        public float Ciso = float.NaN;
        public float Liso = float.NaN;
        public float Tiso = float.NaN;
        public float TPiso = float.NaN;
        public float UNiso = float.NaN;
        public float Rt1Formatted = float.NaN;
        public float Rt2Formatted = float.NaN;
        public float Rt3Formatted = float.NaN;
        /// <summary>
        /// Returns Rt2Formatted / Rt1Formatted, or 0 when either value is NaN or the divisor is 0;
        /// for example, Rt1Formatted 100 and Rt2Formatted 150 give 1.5.
        /// </summary>
        public float coefficientAb1Dar
        {
            get
            {
                if (!float.IsNaN(Rt1Formatted) && !float.IsNaN(Rt2Formatted) && Rt1Formatted != 0
                   )
                {
                    return Rt2Formatted / Rt1Formatted;
                }
                return 0;
            }
        }
        /// <summary>
        /// Follows the same pattern one step later, returning Rt3Formatted / Rt2Formatted, or 0
        /// when either value is NaN or Rt2Formatted is zero.
        /// </summary>
        public float coefficientAb2Pi
        {
            get
            {
                if (!float.IsNaN(Rt2Formatted) && !float.IsNaN(Rt3Formatted) && Rt2Formatted != 0)
                {
                    return Rt3Formatted / Rt2Formatted;
                }
                return 0;
            }
        }
        public Verdict verdict;
        public bool Noise;
        public bool LimitI;
        public bool Temp_Flag;
        public bool ovl;
        public bool isDC;


        /// <summary>
        /// When valueIsCapacity is false, capacity_Length is a length and capacity is Ciso divided
        /// by it; a zero length gives infinity or NaN under float rules rather than an exception.
        /// </summary>
        public float Capacity
        {
            get
            {
                if (valueIsCapacity) return capacity_Length;
                else
                {
                    return Ciso / capacity_Length;
                }
            }
        }

        /// <summary>
        /// With valueIsCapacity true, Ciso 2e-9 and capacity_Length 50 give 2e-9 × 1e12 / 50 = 40.
        /// </summary>
        public float Length
        {
            get
            {
                if (!valueIsCapacity) return capacity_Length;
                else
                {
                    return Ciso * 1000000000000 / capacity_Length;
                }
            }
        }
        /// <summary>
        /// Returns Riso per unit of Length, so any infinity or NaN in Length carries through to the
        /// result.
        /// </summary>
        public float Rx
        {
            get
            {
                return Riso / Length;
            }
        }
        public bool isFahrenhaitTemp;
        public bool valueIsCapacity;
        public ushort capacity_Length;
        /// <summary>
        /// The parameters are not in the same order as the fields, and many float parameters sit
        /// next to each other, so callers must follow this parameter list exactly, because a
        /// swapped pair still compiles.
        /// </summary>
        public RISOpoint(UInt16 TMEAS,
                                       Verdict VERDICT,
                                       bool NOISE,
                                       bool LIMITI,
                                       bool TEMP_FLAG,
                                       bool OVL,
                                       bool ISDC,
                                       float RISO,
                                       float UISO,
                                       float RT1,
                                       float RT2,
                                       float RT3,
                                       float IISO,
                                       float CISO,
                                       float LISO,
                                       float TISO,
                                       float TPISO,
                                       float UNISO,
                                       bool isFahrenhait,
                                       bool valueIsCapacity,
                                       ushort capacity_Length
            )
        {
            this.isFahrenhaitTemp = isFahrenhait;
            Tmeas = TMEAS;
            verdict = VERDICT;
            Noise = NOISE;
            LimitI = LIMITI;
            Temp_Flag = TEMP_FLAG;
            ovl = OVL;
            isDC = ISDC;
            Riso = RISO;
            Uiso = UISO;
            Rt1 = RT1;
            Rt2 = RT2;
            Rt3 = RT3;
            Iiso = IISO;
            Ciso = CISO;
            Liso = LISO;
            Tiso = TISO;
            TPiso = TPISO;
            UNiso = UNISO;
            this.valueIsCapacity = valueIsCapacity;
            this.capacity_Length = capacity_Length;
        }
    }
}
