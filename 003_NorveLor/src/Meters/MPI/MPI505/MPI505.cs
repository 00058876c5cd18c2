/*
 * Holds this model's display tables, using the same row shape as the sibling namespace but as
 * separate types in this namespace. It adds insulation-resistance and test-voltage bands and 1000
 * mA residual-current rows, and every array lists its rows in ascending order. ResultsSetData
 * wraps a raw byte block with an integer timestamp. It stores the array reference it is given and
 * treats a null block, or one made only of 0xFF bytes, as empty.
 */
using NorveLor.Meters.MPI.MPI505.RCD;
using NorveLor.Meters.MPI.MPI505.RCONT;
using NorveLor.Meters.MPI.MPI505.RISO;
using NorveLor.Meters.MPI.MPI505.Z;
using System.Linq;

namespace NorveLor.Meters.MPI.MPI505
{
    /// <summary>
    /// Text value plus unit label and scale; the constructor copies the arguments as given.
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
    }

    /// <summary>
    /// Bounds are in base units. Multiplicity is the worth of Unit in those units, and Resolution
    /// is the count of decimal digits shown.
    /// </summary>
    struct NumericResultRangeFormat
    {
        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }

        public float MinValue;

        public float MaxValue;

        public string Unit;

        public float Multiplicity;

        public int Resolution;
    }

    /// <summary>
    /// Static band tables per quantity. Neighbouring rows share a boundary value, so a reading
    /// equal to it fits the limits of two rows.
    /// </summary>
    class Ranges
    {
        /// <summary>
        /// A single band up to 440.5 V, shown without decimals.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505VoltageRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0, 440.5f, "V", 1, 0),  // 0-440,5V :0,1V

	    };

        public static NumericResultRangeFormat[] MPI505ZsRanges = new NumericResultRangeFormat[3]
        {
            new NumericResultRangeFormat(0, 19.995f,   "Ω", 1, 2),     //0-20.00ohm :0,01
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1, 1),     //20-200ohm :0,1
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1, 0),     //200-2000 :1ohm
	    };

        /// <summary>
        /// Only 0 to 199.95 Ω is covered here, so a negative reading lies inside no row.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RsXsRanges = new NumericResultRangeFormat[2]
        {
             new NumericResultRangeFormat(0,  19.995f,   "Ω",1, 2),     //0-20.00ohm :0,01, -20.00-20.00ohm
             new NumericResultRangeFormat(19.995f,199.95f, "Ω",1, 1),     //20-200ohm :0,1, -20.0-200.0ohm
	    };

        /// <summary>
        /// From 1999.5 A the unit becomes kA with Multiplicity 1000; for example 25000 A is 25.0 kA
        /// in the last row.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505IkRanges = new NumericResultRangeFormat[6]
        {
             new NumericResultRangeFormat(0.058f,1.9995f ,"A"  ,1,3),      //0,058-2.000A :0,001A
             new NumericResultRangeFormat(1.9995f,19.995f ,"A" ,1,2),      //2-20A :0,01A
             new NumericResultRangeFormat(19.995f,199.95f ,"A" ,1,1),      //20-200A :0.1A
             new NumericResultRangeFormat(199.95f,1999.5f ,"A" ,1,0),      //200-2000A :1A
             new NumericResultRangeFormat(1999.5f,19995f  ,"kA",1000,2),      //2-20kA :0,01kA
             new NumericResultRangeFormat(19995f ,40050f  ,"kA",1000,1),      //20-40kA :0.1kA
	    };

        public static NumericResultRangeFormat[] MPI505RcontRanges = new NumericResultRangeFormat[3] 
        {
            new NumericResultRangeFormat(0,     19.995f , "Ω", 1 ,2),   //0-20ohm :0.01
            new NumericResultRangeFormat(19.995f,199.95f,"Ω",1,1),   //20-200ohm :0,1
            new NumericResultRangeFormat(199.95f,400.5f ,"Ω",1 , 0)     //200-400ohm :1ohm
	    };

        /// <summary>
        /// A single band up to 50.05 V, one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RCDUbRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,	50.05f, "V", 1, 1)
        };


        /// <summary>
        /// 5005 Ω is 5.005 kΩ with Multiplicity 1000.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RCDRe10mARanges = new NumericResultRangeFormat[] //05,10ma
        {
            new NumericResultRangeFormat(0,	5005f, "kΩ",	1000 ,	2)
        };

        public static NumericResultRangeFormat[] MPI505RCDRe30mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,	1665f, "kΩ",	1000 ,	2)
        };


        public static NumericResultRangeFormat[] MPI505RCDRe100mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,	500.5f, "Ω",	1,0)	//lub 0-2000Ω 1Ω
        };
        public static NumericResultRangeFormat[] MPI505RCDRe300mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,	166.5f, "Ω",	1,0)	//lub 0-666ohm 1ohm
        };
        public static NumericResultRangeFormat[] MPI505RCDRe500mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,	100.5f, "Ω",	1 , 0)	//lub 0-400Ω 1Ω
        };
        /// <summary>
        /// A single band up to 50.5 Ω with no decimals.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RCDRe1000mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,	50.5f, "Ω",	1 , 0)	
        };

        /////////////////////////////// 05x do 5xIdn  
        public static NumericResultRangeFormat[] MPI505RCDtaGeneral_x05_x1_Ranges = new NumericResultRangeFormat[] //0-300ms 0,001ms
        {
            new NumericResultRangeFormat(0,	0.3005f, "ms",	0.001f , 0)
        };

        /// <summary>
        /// 0.1505 s equals 150.5 ms at Multiplicity 0.001.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RCDtaGeneral_x2_Ranges = new NumericResultRangeFormat[] //0-150ms 0,001ms
        {
            new NumericResultRangeFormat(0,	0.1505f, "ms",	0.001f , 0)
        };

        public static NumericResultRangeFormat[] MPI505RCDtaGeneral_x5_Ranges = new NumericResultRangeFormat[]  //0-40ms 0,001ms
        {
            new NumericResultRangeFormat(0,	0.0405f, "ms",	0.001f , 0)
        };
        //////// from time selective
        public static NumericResultRangeFormat[] MPI505RCDtaSelective_x05_x1_Ranges = new NumericResultRangeFormat[] //0-500ms 0,01ms
        {
            new NumericResultRangeFormat(0,	0.5005f, "ms",	0.001f , 0)
        };

        public static NumericResultRangeFormat[] MPI505RCDtaSelective_x2_Ranges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,	0.2005f, "ms",	0.001f , 0)
        };

        public static NumericResultRangeFormat[] MPI505RCDtaSelective_x5_Ranges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,	0.1505f, "ms",	0.001f , 0)
        };

        ///////////////Ia
        public static NumericResultRangeFormat[] MPI505RCDIaSin10mARanges = new NumericResultRangeFormat[] 
        {
            new NumericResultRangeFormat(0.0033f, 0.01005f ,	 "mA",	0.001f ,  	1)     //0,0033-10,005mA, 0,001mA
        };
        public static NumericResultRangeFormat[] MPI505RCDIaSin30mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.009f, 0.03005f ,	 "mA", 	0.001f ,		1)      //0,009-30,005mA, 0,001mA
        };
        public static NumericResultRangeFormat[] MPI505RCDIaSin100mARanges = new NumericResultRangeFormat[] 
        {
            new NumericResultRangeFormat(0.033f, 0.1005f ,	 "mA", 	0.001f ,	0)     //0,033-100,05mA, 0,001mA
        };
        public static NumericResultRangeFormat[] MPI505RCDIaSin300mARanges = new NumericResultRangeFormat[] 
        {
            new NumericResultRangeFormat(0.09f, 0.3005f ,	 "mA", 	0.001f ,  	0)     //0,09-300,05mA, 0,001mA
        };
        public static NumericResultRangeFormat[] MPI505RCDIaSin500mARanges = new NumericResultRangeFormat[] //0,15-500,05mA, 0,001mA
        {
            new NumericResultRangeFormat(0.15f, 0.5005f ,	 "mA", 	0.001f ,		0)
        };
        /// <summary>
        /// 0.15 A to 1.0005 A, i.e. 150 to 1000.5 mA, with no decimals.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RCDIaSin1000mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.15f, 1.0005f ,	 "mA",0.001f, 0)
        };

        /////////
        public static NumericResultRangeFormat[] MPI505RCDIaPuls10mARanges = new NumericResultRangeFormat[] //0,004 - 20,005
        {
            new NumericResultRangeFormat(0.004f, 0.02005f ,	"mA",	0.001f , 	 1)
        };
        public static NumericResultRangeFormat[] MPI505RCDIaPuls30mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.012f, 0.04205f ,	 "mA",0.001f , 1)
        };
        public static NumericResultRangeFormat[] MPI505RCDIaPuls100mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.04f, 0.1405f ,	 "mA",0.001f ,  0)
        };
        public static NumericResultRangeFormat[] MPI505RCDIaPuls300mARanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.12f, 0.4205f ,	 "mA", 0.001f ,	 0)
        };
        /// <summary>
        /// The upper bound 0.7005 A is 700.5 mA.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RCDIaPuls500mARanges = new NumericResultRangeFormat[] //0,120 -> 0,7005
        {
            new NumericResultRangeFormat(0.12f, 0.7005f ,	 "mA",0.001f , 0)
        };

        //////

        public static NumericResultRangeFormat[] MPI505Riso100VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat( 0,	               1999500f ,	 "kΩ", 1000 ,	0),
            new NumericResultRangeFormat( 1999500f,		   19995000f ,	 "MΩ", 1000000 ,  	2),
            new NumericResultRangeFormat( 19995000f,		199950000f , "MΩ", 1000000 ,  1),
            new NumericResultRangeFormat( 199950000f,	    500500000 ,	 "MΩ", 1000000 , 	0),
        };


        /// <summary>
        /// Bounds are in ohms. Below 1999500 Ω (1999.5 kΩ) the value shows in kΩ with no decimals;
        /// above that it shows in MΩ with 2, 1 and then 0 decimals, up to 1000500000 Ω = 1000.5 MΩ.
        /// The 100 V, 250 V and 500 V tables differ only in that top bound.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505Riso250VRanges = new NumericResultRangeFormat[] //DC (zakres 500 kΩ – 1Gq)
        {
            new NumericResultRangeFormat(0,				 1999500f ,	 "kΩ",1000 ,  	0),
            new NumericResultRangeFormat(1999500f,			 19995000f ,  "MΩ", 1000000 , 	2),
            new NumericResultRangeFormat(19995000f,		 199950000f ,  "MΩ", 1000000 ,  	1),
            new NumericResultRangeFormat( 199950000f,		 1000500000 ,  "MΩ", 1000000 ,  	0),
        };

        /// <summary>
        /// The top row ends at 1999500000 Ω, i.e. 1999.5 MΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505Riso500VRanges = new NumericResultRangeFormat[] //DC (zakres 500 kΩ – 2 Gq)
        {
            new NumericResultRangeFormat(0,				 1999500f ,	 "kΩ",1000 ,  0),
            new NumericResultRangeFormat(1999500f,			 19995000f ,  "MΩ", 1000000 ,  	2),
            new NumericResultRangeFormat(19995000f,		199950000f,  "MΩ", 1000000 ,  	1),
            new NumericResultRangeFormat(199950000f,		1999500000 , "MΩ", 1000000 ,  	0),
        };

        /// <summary>
        /// Adds a GΩ row with Multiplicity 1e9 and two decimals, covering 2.00 to 3.005 GΩ.
        /// 3005000000 exceeds int.MaxValue, so that literal is typed uint and converts to float
        /// implicitly. The float rounds it to a multiple of 256.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505Riso1000VRanges = new NumericResultRangeFormat[] //DC (zakres 500 kΩ – 3 Gq)
        {
            new NumericResultRangeFormat(0,				 1999500f ,	 "kΩ",1000 ,  	0),
            new NumericResultRangeFormat(1999500f,			 19995000f ,  "MΩ", 1000000 , 	2),
            new NumericResultRangeFormat(19995000f,		199950000f,  "MΩ", 1000000 ,  	1),
            new NumericResultRangeFormat(199950000f,		1999500000 , "MΩ", 1000000 ,  	0),
            new NumericResultRangeFormat(1999500000f,		3005000000 , "GΩ",   1000000000 ,  	2)
        };

        /// <summary>
        /// Below 999.5 V the voltage shows in volts with no decimals; above that it shows in kV
        /// with two decimals, up to 1200 V = 1.20 kV.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RisoUisoRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,				 999.5f ,	 "V",1 ,  	0),
            new NumericResultRangeFormat(999.5f,		  1200f ,  "kV",  1000 , 2)
        };
    }
    /// <summary>
    /// The constructor keeps the caller's array reference and Data returns that same array, so a
    /// change made through either holder is seen by the other.
    /// </summary>
    class ResultsSetData
    {
        byte[] m_Data;
        int m_TimeStamp;

        public byte[] Data
        {
            get { return m_Data; }
        }

        public int TimeStamp
        {
            get { return m_TimeStamp; }
        }

        public ResultsSetData(byte[] data, int timeStamp)
        {
            m_Data = data;
            m_TimeStamp = timeStamp;
        }

        /// <summary>
        /// Returns true for null and for a zero-length array, because the loop never runs.
        /// Otherwise it returns true only if every byte is 0xFF: {0xFF, 0xFF} gives true, {0xFF,
        /// 0x00} gives false.
        /// </summary>
        public bool IsEmpty()
        {
            if (m_Data == null) return true;
            foreach (byte dataByte in m_Data) if (dataByte != 0xFF) return false;
            return true;
        }
    }
}
