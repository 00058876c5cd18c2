/*
 * Decodes fixed-layout byte buffers from the meter into typed result objects and holds static
 * tables of display ranges. ResultStructure is the entry point: it cuts one buffer into a
 * MIC15k1Flags header, one 16-byte MainResultStructure block and five 16-byte ResultPointStructure
 * blocks, and reads a few scalar fields at fixed offsets. Every block reads floats and 16-bit
 * integers with BitConverter, so the byte order is the machine's own. Flag bits are exposed as
 * read-only bool properties. OccupancyBank is separate: it stores up to ten bitmaps, each of which
 * must be filled with addBank before it is queried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.MIC.MIC15k1
{
    /// <summary>
    /// Holds one 16-byte block: 2 flag bytes, a 16-bit time at offset 2, and then resistance,
    /// current and voltage as floats at offsets 4, 8 and 12.
    /// </summary>
    class MainResultStructure
    {
        public enum TypeResistance
        {
            S = 0,
            T = 1,
            V = 2,
            Empty = 3,
        };
        /// <summary>
        /// The BitArray is built from two bytes, least significant bit first, so indexes 0–7 are
        /// the bits of byte 0 and indexes 8–15 are the bits of byte 1.
        /// </summary>
        BitArray m_flags;
        int m_time;
        float m_resistance;
        float m_current;
        float m_voltage;

        /// <summary>
        /// The data array needs at least 16 bytes. A shorter array throws, because the float read
        /// at offset 12 needs bytes 12–15.
        /// </summary>
        public MainResultStructure(byte[] data)
        {
            m_flags = new BitArray(new byte[] { data[0], data[1] });
            // The value is read as unsigned, so it lies in 0–65535 and is never negative when
            // stored in the int.
            m_time = BitConverter.ToUInt16(data, 2);
            m_resistance = BitConverter.ToSingle(data, 4);
            m_current = BitConverter.ToSingle(data, 8);
            m_voltage = BitConverter.ToSingle(data, 12);
        }
        public bool isLimit { get { return m_flags.Get(1); } }
        public bool isNoise { get { return m_flags.Get(2); } }
        public bool isHile { get { return m_flags.Get(3); } }
        public bool isPI_DAR { get { return m_flags.Get(4); } }
        public bool isDDMeasurementBreak { get { return m_flags.Get(6); } }
        public bool isBreakDown { get { return m_flags.Get(7); } }
        public bool isBigCapacityRampTest { get { return m_flags.Get(8); } }
        public bool isMesurementsOk { get { return m_flags.Get(9); } }
        public bool isRampBreakBigCurrent { get { return m_flags.Get(10); } }
        /// <summary>
        /// This property is inverted: it returns true when bit 13 is clear.
        /// </summary>
        public bool isOkResistanveVol { get { return !m_flags.Get(13); } }
        public TypeResistance ResistanceType
        {
            // Bit 11 is tested first, so S is returned when bits 11 and 12 are both set. V is
            // never returned here, and Empty covers the case where neither bit is set.
            get
            {
                if (m_flags.Get(11)) return TypeResistance.S;
                if (m_flags.Get(12)) return TypeResistance.T;
                return TypeResistance.Empty;
            }
        }
        /// <summary>
        /// It is true only when bits 14 and 15 are both set. With a second flag byte of 0xC0, for
        /// example, bits 14 and 15 are set and this returns true.
        /// </summary>
        public bool isEmpty { get { return m_flags.Get(14) && m_flags.Get(15); } }

        public int Time { get { return m_time; } }
        public float Resistance { get { return m_resistance; } }
        public float Current { get { return m_current; } }
        public float Voltage { get { return m_voltage; } }
    }

    /// <summary>
    /// Reads the first two bytes of the result buffer as one 16-bit word and exposes single bits of
    /// that word as properties.
    /// </summary>
    class MIC15k1Flags
    {
        UInt16 flags;
        public MIC15k1Flags( byte[] data )
        {
            // Only bytes 0 and 1 are read, so the array needs at least two bytes.
            flags = BitConverter.ToUInt16(data,0);
        }

        /// <summary>
        /// Each property shifts the word right and masks bit 0. For flags 0x0041, isRiso (bit 0)
        /// and isRampTest (bit 6) are true, and every other property is false.
        /// </summary>
        public bool isRiso { get { return (flags & 0x0001) > 0; } }
        public bool isRisoDD { get { return ((flags >> 1) & 0x0001) > 0; } }
        public bool isRisoSV { get { return ((flags >> 2) & 0x0001) > 0; } }
        public bool isCapacitance { get { return ((flags >> 4) & 0x0001) > 0; } }
        public bool isVoltageRebuild { get { return ((flags >> 5) & 0x0001) > 0; } }
        public bool isRampTest { get { return ((flags >> 6) & 0x0001) > 0; } }
        public bool isBurn { get { return ((flags >> 7) & 0x0001) > 0; } }
        public bool isRComplex { get { return ((flags >> 8) & 0x0001) > 0; } }
        public bool isRvol { get { return ((flags >> 9) & 0x0001) > 0; } }
        public bool isRSurf { get { return ((flags >> 10) & 0x0001) > 0; } }
    }

    /// <summary>
    /// Keeps up to ten bitmaps, addressed by bank number 1–10, in separate fields. A bank that was
    /// never added stays null.
    /// </summary>
    class OccupancyBank
    {
        BitArray m_bank1;
        BitArray m_bank2;
        BitArray m_bank3;
        BitArray m_bank4;
        BitArray m_bank5;
        BitArray m_bank6;
        BitArray m_bank7;
        BitArray m_bank8;
        BitArray m_bank9;
        BitArray m_bank10;

        public OccupancyBank()
        {

        }

        /// <summary>
        /// Bank numbers outside 1–10 are ignored without any error. Calling it again for the same
        /// bank replaces that bank's bitmap.
        /// </summary>
        public void addBank(int bank, byte[] data)
        {
            switch (bank)
            {
                case 1: m_bank1 = new BitArray(data); break;
                case 2: m_bank2 = new BitArray(data); break;
                case 3: m_bank3 = new BitArray(data); break;
                case 4: m_bank4 = new BitArray(data); break;
                case 5: m_bank5 = new BitArray(data); break;
                case 6: m_bank6 = new BitArray(data); break;
                case 7: m_bank7 = new BitArray(data); break;
                case 8: m_bank8 = new BitArray(data); break;
                case 9: m_bank9 = new BitArray(data); break;
                case 10: m_bank10 = new BitArray(data); break;
            }
        }

        /// <summary>
        /// The cell number is 1-based and is mapped to bit cell-1, least significant bit first.
        /// Cell 1 is bit 0 of the first byte, and cell 9 is bit 0 of the second byte. Querying a
        /// bank that was never added throws NullReferenceException, and a cell outside the bitmap
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public bool checkIsMeasurements(int bank,int cell)
        {
            switch (bank)
            {
                case 1: return m_bank1.Get(cell - 1);
                case 2: return m_bank2.Get(cell - 1);
                case 3: return m_bank3.Get(cell - 1);
                case 4: return m_bank4.Get(cell - 1);
                case 5: return m_bank5.Get(cell - 1);
                case 6: return m_bank6.Get(cell - 1);
                case 7: return m_bank7.Get(cell - 1);
                case 8: return m_bank8.Get(cell - 1);
                case 9: return m_bank9.Get(cell - 1);
                case 10: return m_bank10.Get(cell - 1);
            }
            // This is reached only for bank numbers outside 1–10, which report no measurement.
            return false;
        }
    }

    /// <summary>
    /// Describes one display range: a value interval in base units, the unit label, the factor that
    /// matches the unit prefix, and a digit count.
    /// </summary>
    struct NumericResultRangeFormat
    {
        public float MinValue;
        public float MaxValue;
        public string Unit;
        public float Multiplicity;
        public int Resolution;

        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }
    };

    /// <summary>
    /// Carries a formatted value string with its unit and multiplicity. Unlike the other result
    /// type, it has no raw value field.
    /// </summary>
    public class NumericResultFormat
    {
        public string Value;
        public string Unit;
        public float Multiplicity;

        public NumericResultFormat(string Value, string Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    };

    /// <summary>
    /// Static lookup tables, one per measured quantity or test voltage. In each table the entries
    /// run upward, and each entry's MinValue equals the previous entry's MaxValue, so the intervals
    /// tile the whole span with no gaps.
    /// </summary>
    class Ranges
    {
        public Ranges()
        {

        }

        /// <summary>
        /// All three entries are in ohms with multiplicity 1. Only the resolution changes: 2, then
        /// 1, then 0 as the value grows past 19.995 and 199.95.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1RcontRanges = new NumericResultRangeFormat[3]
        {
            new NumericResultRangeFormat(0.0f,19.995f,"Ω",1.0f,2),
            new NumericResultRangeFormat(19.995f,199.95f,"Ω",1.0f,1),
            new NumericResultRangeFormat(199.95f,999.5f,"Ω",1.0f,0),
        };

        /// <summary>
        /// Multiplicity matches the unit prefix: 1000 for kΩ, 1e6 for MΩ and 1e9 for GΩ. The first
        /// upper bound, 999500, is 999.5 in kΩ, and the top bound 2.00005e11 is 200.005 in GΩ. The
        /// tables for the other voltages share the first five entries.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso50VRanges = new NumericResultRangeFormat[6]
        {
            new NumericResultRangeFormat(0.0f,999500,"kΩ",1000.0f,0),
            new NumericResultRangeFormat(999500,9.9950e6f,"MΩ",1000000,2),
            new NumericResultRangeFormat(9.9950e6f,9.9950e7f,"MΩ",1000000,1),
            new NumericResultRangeFormat(9.9950e7f,9.9950e8f,"MΩ",1000000,0),
            new NumericResultRangeFormat(9.9950e8f,9.9950e9f,"GΩ",1000000000,2),
            new NumericResultRangeFormat(9.9950e9f,2.00005e11f,"GΩ",1000000000,0)
        };
        /// <summary>
        /// This matches the 50 V table except for the top bound, 4.00005e11, which is 400.005 in
        /// GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso100VRanges = new NumericResultRangeFormat[6]
        {
            new NumericResultRangeFormat(0.0f,999500,"kΩ",1000.0f,0),
            new NumericResultRangeFormat(999500,9.9950e6f,"MΩ",1000000,2),
            new NumericResultRangeFormat(9.9950e6f,9.9950e7f,"MΩ",1000000,1),
            new NumericResultRangeFormat(9.9950e7f,9.9950e8f,"MΩ",1000000,0),
            new NumericResultRangeFormat(9.9950e8f,9.9950e9f,"GΩ",1000000000,2),
            new NumericResultRangeFormat(9.9950e9f,4.00005e11f,"GΩ",1000000000,0)
        };

        /// <summary>
        /// The only difference from the 50 V table is the top bound, 1.00005e12, which is 1000.005
        /// in GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso250VRanges = new NumericResultRangeFormat[6]
        {
            new NumericResultRangeFormat(0.0f,999500,"kΩ",1000.0f,0),
            new NumericResultRangeFormat(999500,9.9950e6f,"MΩ",1000000,2),
            new NumericResultRangeFormat(9.9950e6f,9.9950e7f,"MΩ",1000000,1),
            new NumericResultRangeFormat(9.9950e7f,9.9950e8f,"MΩ",1000000,0),
            new NumericResultRangeFormat(9.9950e8f,9.9950e9f,"GΩ",1000000000,2),
            new NumericResultRangeFormat(9.9950e9f,1.00005e12f,"GΩ",1000000000,0)
        };

        /// <summary>
        /// Two GΩ steps with resolutions 1 and 0 are added, and then a TΩ range with multiplicity
        /// 1e12 up to 2.005e12, which is 2.005 in TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso500VRanges = new NumericResultRangeFormat[8]
        {
            new NumericResultRangeFormat(0.0f,999500,"kΩ",1000.0f,0),
            new NumericResultRangeFormat(999500,9.9950e6f,"MΩ",1000000,2),
            new NumericResultRangeFormat(9.9950e6f,9.9950e7f,"MΩ",1000000,1),
            new NumericResultRangeFormat(9.9950e7f,9.9950e8f,"MΩ",1000000,0),
            new NumericResultRangeFormat(9.9950e8f,9.9950e9f,"GΩ",1000000000,2),
            new NumericResultRangeFormat(9.9950e9f,9.9950e10f,"GΩ",1000000000,1),
            new NumericResultRangeFormat(9.9950e10f,9.9950e11f,"GΩ",1000000000,0),
            new NumericResultRangeFormat(9.9950e11f,2.00500e12f,"TΩ",1e12f,2)
        };

        /// <summary>
        /// The layout is the same as the 500 V table, with the TΩ range extended to 4.005e12, which
        /// is 4.005 in TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso1000VRanges = new NumericResultRangeFormat[8]
        {
            new NumericResultRangeFormat(0.0f,999500,"kΩ",1000.0f,0),
            new NumericResultRangeFormat(999500,9.9950e6f,"MΩ",1000000.0f,2),
            new NumericResultRangeFormat(9.9950e6f,9.9950e7f,"MΩ",1000000,1),
            new NumericResultRangeFormat(9.9950e7f,9.9950e8f,"MΩ",1000000,0),
            new NumericResultRangeFormat(9.9950e8f,9.9950e9f,"GΩ",1000000000,2),
            new NumericResultRangeFormat(9.9950e9f,9.9950e10f,"GΩ",1000000000,1),
            new NumericResultRangeFormat(9.9950e10f,9.9950e11f,"GΩ",1000000000,0),
            new NumericResultRangeFormat(9.9950e11f,4.00500e12f,"TΩ",1e12f,2)
        };

        /// <summary>
        /// The layout is the same as the 500 V table, with the TΩ range extended to 1.0005e13,
        /// which is 10.005 in TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso2500VRanges = new NumericResultRangeFormat[8]
        {
            new NumericResultRangeFormat(0.0f,999500,"kΩ",1000.0f,0),
            new NumericResultRangeFormat(999500,9.9950e6f,"MΩ",1000000,2),
            new NumericResultRangeFormat(9.9950e6f,9.9950e7f,"MΩ",1000000,1),
            new NumericResultRangeFormat(9.9950e7f,9.9950e8f,"MΩ",1000000,0),
            new NumericResultRangeFormat(9.9950e8f,9.9950e9f,"GΩ",1000000000,2),
            new NumericResultRangeFormat(9.9950e9f,9.9950e10f,"GΩ",1000000000,1),
            new NumericResultRangeFormat(9.9950e10f,9.9950e11f,"GΩ",1000000000,0),
            new NumericResultRangeFormat(9.9950e11f,1.00050e13f,"TΩ",1e12f,2)
        };

        /// <summary>
        /// A second TΩ range with resolution 1 is added, running from 9.995e12 to 2.005e13, which
        /// is 20.05 in TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso5000VRanges = new NumericResultRangeFormat[9]
        {
            new NumericResultRangeFormat(0.0f,999500,"kΩ",1000.0f,0),
            new NumericResultRangeFormat(999500,9.9950e6f,"MΩ",1000000,2),
            new NumericResultRangeFormat(9.9950e6f,9.9950e7f,"MΩ",1000000,1),
            new NumericResultRangeFormat(9.9950e7f,9.9950e8f,"MΩ",1000000,0),
            new NumericResultRangeFormat(9.9950e8f,9.9950e9f,"GΩ",1000000000,2),
            new NumericResultRangeFormat(9.9950e9f,9.9950e10f,"GΩ",1000000000,1),
            new NumericResultRangeFormat(9.9950e10f,9.9950e11f,"GΩ",1000000000,0),
            new NumericResultRangeFormat(9.9950e11f,9.9950e12f,"TΩ",1e12f,2),
            new NumericResultRangeFormat(9.9950e12f,2.00500e13f,"TΩ",1e12f,1)
        };

        /// <summary>
        /// The layout is the same as the 5000 V table, and the last range ends at 4.005e13, which
        /// is 40.05 in TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso10000VRanges = new NumericResultRangeFormat[9]
        {
            new NumericResultRangeFormat(0.0f,999500,"kΩ",1000.0f,0),
            new NumericResultRangeFormat(999500,9.9950e6f,"MΩ",1000000,2),
            new NumericResultRangeFormat(9.9950e6f,9.9950e7f,"MΩ",1000000,1),
            new NumericResultRangeFormat(9.9950e7f,9.9950e8f,"MΩ",1000000,0),
            new NumericResultRangeFormat(9.9950e8f,9.9950e9f,"GΩ",1000000000,2),
            new NumericResultRangeFormat(9.9950e9f,9.9950e10f,"GΩ",1000000000,1),
            new NumericResultRangeFormat(9.9950e10f,9.9950e11f,"GΩ",1000000000,0),
            new NumericResultRangeFormat(9.9950e11f,9.9950e12f,"TΩ",1e12f,2),
            new NumericResultRangeFormat(9.9950e12f,4.00500e13f,"TΩ",1e12f,1)
        };

        /// <summary>
        /// Values are in amperes. Each unit band (nA, μA, mA) has a multiplicity of 1e-9, 1e-6 or
        /// 1e-3, and inside a band the resolution drops from 2 to 0 as each decade is crossed.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1CurrentRanges = new NumericResultRangeFormat[7]
        {
            new NumericResultRangeFormat(0.0f,9.9950e-9f,"nA",1e-9f,2),
            new NumericResultRangeFormat(9.9950e-9f,9.9950e-8f,"nA",1e-9f,1),
            new NumericResultRangeFormat(9.9950e-8f,9.9950e-7f,"nA",1e-9f,0),
            new NumericResultRangeFormat(9.9950e-7f,9.9950e-6f,"μA",1e-6f,2),
            new NumericResultRangeFormat(9.9950e-6f,9.9950e-5f,"μA",1e-6f,1),
            new NumericResultRangeFormat(9.9950e-5f,9.9950e-4f,"μA",1e-6f,0),
            new NumericResultRangeFormat(9.9950e-4f,9.9950e-3f,"mA",1e-3f,2)
        };

        /// <summary>
        /// Unlike the other tables, this one starts at 0.9995e-9 rather than zero, so a value below
        /// about 1 nF falls outside every entry. The top is 49.995e-6, which is 49.995 in μF.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1CapRanges = new NumericResultRangeFormat[2]
        {
            new NumericResultRangeFormat(0.99950e-9f,0.99950e-6f,"nF",1e-9f,0),
            new NumericResultRangeFormat(0.99950e-6f,49.9950e-6f,"μF",1e-6f,2)
        };

        /// <summary>
        /// The values have no unit, so Unit is an empty string and the multiplicity is 1. The
        /// resolution falls from 3 to 0 across the decades, and the last entry covers only 999.95
        /// to 1000.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1AbsorptionCoefRanges = new NumericResultRangeFormat[4]
        {
            new NumericResultRangeFormat(0.0f,9.99950f,"",1.0f,3),
            new NumericResultRangeFormat(9.99950f,99.9950f,"",1.0f,2),
            new NumericResultRangeFormat(99.9950f,999.950f,"",1.0f,1),
            new NumericResultRangeFormat(999.950f,1000.0f,"",1.0f,0)
        };

        /// <summary>
        /// The table switches to kV with multiplicity 1000 above 999.5 V. For example, 5500 V is
        /// 5.5 in kV.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1UisoVoltageRanges = new NumericResultRangeFormat[4]
        {
            new NumericResultRangeFormat(0.0f,9.995f,"V",1.0f,2),
            new NumericResultRangeFormat(9.995f,99.95f,"V",1.0f,1),
            new NumericResultRangeFormat(99.95f,999.500f,"V",1.0f,0),
            new NumericResultRangeFormat(999.500f,5500.0f,"kV",1000.0f,2)
        };

        /// <summary>
        /// This single range starts at 0.001 and not at zero, and it shows three digits.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1RisoDDRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.001f,9.999f,"",1.0f,3)
        };

        /// <summary>
        /// This single range runs from 0 to 5999 seconds and shows no fractional digits.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1RisoTimeRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.0f,5999f,"s",1,0)
        };
    }

    /// <summary>
    /// Holds one 16-byte point block with the same layout as MainResultStructure, plus the point's
    /// position number.
    /// </summary>
    class ResultPointStructure
    {
        int m_index;
        BitArray m_flags;
        int m_time;
        float m_resistance;
        float m_current;
        float m_voltage;

        /// <summary>
        /// The index is expected to be 1–5, and each identifier property below maps it to a t1–t5
        /// member.
        /// </summary>
        public ResultPointStructure(byte[] data,int index)
        {
            m_flags = new BitArray(new byte[] { data[0], data[1] });
            m_time = BitConverter.ToUInt16(data, 2);
            m_resistance = BitConverter.ToSingle(data, 4);
            m_current = BitConverter.ToSingle(data, 8);
            m_voltage = BitConverter.ToSingle(data, 12);
            m_index = index;
        }

        public bool isLimit { get { return m_flags.Get(1); } }
        public bool isBreakDown { get { return m_flags.Get(7); } }
        public bool isBigCapacitance { get { return m_flags.Get(8); } }

        /// <summary>
        /// It is true only when flag bits 14 and 15 are both set.
        /// </summary>
        public bool isEmpty { get { return m_flags.Get(14)&& m_flags.Get(15); }  }
        public int Time { get { return m_time; } }
        public float Resistance { get { return m_resistance; } }
        public float Current { get { return m_current; } }
        public float Voltage { get { return m_voltage; } }

        public MemoryStructure.ResultIdentificator RisoIdentification
        {
            get
            {
                // An index of 1–5 selects t1–t5, and any other index, such as 0 or 6, falls back
                // to t1.
                switch (m_index)
                {
                    case 1: return MemoryStructure.ResultIdentificator.RISO_RISO_t1;
                    case 2: return MemoryStructure.ResultIdentificator.RISO_RISO_t2;
                    case 3: return MemoryStructure.ResultIdentificator.RISO_RISO_t3;
                    case 4: return MemoryStructure.ResultIdentificator.RISO_RISO_t4;
                    case 5: return MemoryStructure.ResultIdentificator.RISO_RISO_t5;
                    default: return MemoryStructure.ResultIdentificator.RISO_RISO_t1;
                }
            }
        }

        /// <summary>
        /// The index is mapped as in RisoIdentification, and an index outside 1–5 falls back to t1.
        /// </summary>
        public MemoryStructure.ResultIdentificator UisoIdentificator
        {
            get
            {
                switch (m_index)
                {
                    case 1: return MemoryStructure.ResultIdentificator.RISO_UISO_t1;
                    case 2: return MemoryStructure.ResultIdentificator.RISO_UISO_t2;
                    case 3: return MemoryStructure.ResultIdentificator.RISO_UISO_t3;
                    case 4: return MemoryStructure.ResultIdentificator.RISO_UISO_t4;
                    case 5: return MemoryStructure.ResultIdentificator.RISO_UISO_t5;
                    default: return MemoryStructure.ResultIdentificator.RISO_UISO_t1;
                }
            }
        }

        /// <summary>
        /// The index is mapped as in RisoIdentification, and an index outside 1–5 falls back to t1.
        /// </summary>
        public MemoryStructure.ResultIdentificator CurrentIdentification
        {
            get
            {
                switch (m_index)
                {
                    case 1: return MemoryStructure.ResultIdentificator.RISO_IL_t1;
                    case 2: return MemoryStructure.ResultIdentificator.RISO_IL_t2;
                    case 3: return MemoryStructure.ResultIdentificator.RISO_IL_t3;
                    case 4: return MemoryStructure.ResultIdentificator.RISO_IL_t4;
                    case 5: return MemoryStructure.ResultIdentificator.RISO_IL_t5;
                    default: return MemoryStructure.ResultIdentificator.RISO_IL_t1;
                }
            }
        }

        /// <summary>
        /// The index is mapped as in RisoIdentification, and an index outside 1–5 falls back to t1.
        /// </summary>
        public MemoryStructure.ResultIdentificator TimeIdentification
        {
            get
            {
                switch (m_index)
                {
                    case 1: return MemoryStructure.ResultIdentificator.RISO_TIME_t1;
                    case 2: return MemoryStructure.ResultIdentificator.RISO_TIME_t2;
                    case 3: return MemoryStructure.ResultIdentificator.RISO_TIME_t3;
                    case 4: return MemoryStructure.ResultIdentificator.RISO_TIME_t4;
                    case 5: return MemoryStructure.ResultIdentificator.RISO_TIME_t5;
                    default: return MemoryStructure.ResultIdentificator.RISO_TIME_t1;
                }
            }
        }

        /// <summary>
        /// The index is mapped as in RisoIdentification, and an index outside 1–5 falls back to t1.
        /// </summary>
        public MemoryStructure.ResultIdentificator LimitIdentification
        {
            get
            {
                switch (m_index)
                {
                    case 1: return MemoryStructure.ResultIdentificator.RISO_LIMITI_t1;
                    case 2: return MemoryStructure.ResultIdentificator.RISO_LIMITI_t2;
                    case 3: return MemoryStructure.ResultIdentificator.RISO_LIMITI_t3;
                    case 4: return MemoryStructure.ResultIdentificator.RISO_LIMITI_t4;
                    case 5: return MemoryStructure.ResultIdentificator.RISO_LIMITI_t5;
                    default: return MemoryStructure.ResultIdentificator.RISO_LIMITI_t1;
                }
            }
        }

        /// <summary>
        /// The index is mapped as in RisoIdentification, and an index outside 1–5 falls back to t1.
        /// </summary>
        public MemoryStructure.ResultIdentificator BreakDownIdentificator
        {
            get
            {
                switch (m_index)
                {
                    case 1: return MemoryStructure.ResultIdentificator.RAMPTEST_BREAKDOWN_t1;
                    case 2: return MemoryStructure.ResultIdentificator.RAMPTEST_BREAKDOWN_t2;
                    case 3: return MemoryStructure.ResultIdentificator.RAMPTEST_BREAKDOWN_t3;
                    case 4: return MemoryStructure.ResultIdentificator.RAMPTEST_BREAKDOWN_t4;
                    case 5: return MemoryStructure.ResultIdentificator.RAMPTEST_BREAKDOWN_t5;
                    default: return MemoryStructure.ResultIdentificator.RAMPTEST_BREAKDOWN_t1;
                }
            }
        }

        /// <summary>
        /// The index is mapped as in RisoIdentification, and an index outside 1–5 falls back to t1.
        /// </summary>
        public MemoryStructure.ResultIdentificator LimitCIdentificator
        {
            get
            {
                switch (m_index)
                {
                    case 1: return MemoryStructure.ResultIdentificator.RAMPTEST_LIMIT_C_t1;
                    case 2: return MemoryStructure.ResultIdentificator.RAMPTEST_LIMIT_C_t2;
                    case 3: return MemoryStructure.ResultIdentificator.RAMPTEST_LIMIT_C_t3;
                    case 4: return MemoryStructure.ResultIdentificator.RAMPTEST_LIMIT_C_t4;
                    case 5: return MemoryStructure.ResultIdentificator.RAMPTEST_LIMIT_C_t5;
                    default: return MemoryStructure.ResultIdentificator.RAMPTEST_LIMIT_C_t1;
                }
            }
        }
    }

    /// <summary>
    /// Splits one complete result buffer into its header fields, the main block and five point
    /// blocks, and keeps them for read-only access.
    /// </summary>
    class ResultStructure
    {
        float m_rebuildVoltage;
        int m_rebuiltTime;
        MIC15k1Flags m_flags;
        MainResultStructure m_mainStructure;
        List<ResultPointStructure> m_pointsStructure;
        float m_capacitance;
        float m_currentOneMinAvg;
        int m_nominalVoltage;

        /// <summary>
        /// The buffer needs at least 122 bytes, because the last read is a 16-bit value at offset
        /// 120. A shorter array throws from BitConverter or Array.Copy.
        /// </summary>
        public ResultStructure(byte[] data)
        {
            // The header flags are the 16-bit word at bytes 0–1.
            m_flags = new MIC15k1Flags(data);
            m_capacitance = BitConverter.ToSingle(data, 12);
            m_currentOneMinAvg = BitConverter.ToSingle(data, 116);
            m_nominalVoltage = BitConverter.ToUInt16(data, 120);

            m_rebuildVoltage = BitConverter.ToSingle(data, 4);
            m_rebuiltTime = BitConverter.ToUInt16(data, 2);

            // Bytes 16–31 are copied into a separate 16-byte array, because MainResultStructure
            // reads from offset 0.
            byte[] mainByteData = new byte[16];
            Array.Copy(data, 16, mainByteData, 00, 16);
            m_mainStructure = new MainResultStructure(mainByteData);

            m_pointsStructure = new List<ResultPointStructure>();

            // This one buffer is reused for all five points. That works because
            // ResultPointStructure builds its own BitArray from new bytes and copies the numbers
            // out, so later copies do not change earlier points.
            byte[] pointstByteData = new byte[16];

            // The point blocks sit back to back at offsets 32, 48, 64, 80 and 96, each 16 bytes
            // long, and they get indices 1 to 5 in that order.
            Array.Copy(data, 32, pointstByteData, 00, 16);
            m_pointsStructure.Add(new ResultPointStructure(pointstByteData,1));
            Array.Copy(data, 48, pointstByteData, 00, 16);
            m_pointsStructure.Add(new ResultPointStructure(pointstByteData, 2));
            Array.Copy(data, 64, pointstByteData, 00, 16);
            m_pointsStructure.Add(new ResultPointStructure(pointstByteData, 3));
            Array.Copy(data, 80, pointstByteData, 00, 16);
            m_pointsStructure.Add(new ResultPointStructure(pointstByteData, 4));
            Array.Copy(data, 96, pointstByteData, 00, 16);
            m_pointsStructure.Add(new ResultPointStructure(pointstByteData, 5));
        }

        public MIC15k1Flags MainFlags { get { return m_flags; } }
        public MainResultStructure MainStructure { get { return m_mainStructure; } }
        public List<ResultPointStructure> Points { get { return m_pointsStructure; } }
        public float Capacitance { get { return m_capacitance; } }
        public float CurrentOneMinAvg { get { return m_currentOneMinAvg; } }
        public int NominalVoltage { get { return m_nominalVoltage; } }
        /// <summary>
        /// The stored value is a 16-bit integer, and this property returns it widened to float.
        /// </summary>
        public float RebuildTime
        {
            get
            {
                return m_rebuiltTime;
            }
        }
        public float RebuildVoltage
        {
            get
            {
                return m_rebuildVoltage;
            }
        }
    }
}
