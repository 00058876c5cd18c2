/*
 * Holds fixed display bands for one meter model as static arrays. Each NumericResultRangeFormat
 * row pairs a band of raw values in base units (volts, ohms, amperes, seconds) with a unit label,
 * the size of that unit in base units and a count of decimal digits. Ranges groups the rows per
 * measured quantity, and each array is listed from low to high bound. NumericResultFormat holds a
 * value already in text with its unit and scale. Nothing here picks a row; it is data only.
 */
using System.Linq;

namespace NorveLor.Meters.MPI.MPI502
{
    /// <summary>
    /// Value is kept as text, so it must be parsed before any arithmetic; the constructor copies
    /// the three arguments unchanged.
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
    /// One display band. Multiplicity is how many base units one Unit is worth (1000 for kA and kΩ,
    /// 0.001 for mA and ms), and Resolution matches the decimal digits in the row comments, e.g. 2
    /// beside 0-20.00ohm :0,01.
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

        /// <summary>
        /// Adjacent rows reuse one number as the lower row's MaxValue and the next row's MinValue,
        /// so a value exactly on it lies within the limits of both rows.
        /// </summary>
        public float MinValue;

        public float MaxValue;

        public string Unit;

        public float Multiplicity;

        public int Resolution;
    }

    /// <summary>
    /// Most upper bounds sit half a display step above the last figure the row can show. For
    /// example 19.99 + 0.005 = 19.995 at two digits, so a reading that would print as 20.00 lies
    /// past that row.
    /// </summary>
    class Ranges
    {
        /// <summary>
        /// Up to 299.95 V one decimal is shown; from there to 500.5 V, none.
        /// </summary>
        public static NumericResultRangeFormat[] VoltageRanges = new NumericResultRangeFormat[2]
        {
            new NumericResultRangeFormat(0, 299.95f, "V", 1, 1),  // 0-300V :0,1V
            new NumericResultRangeFormat(299.95f, 500.5f, "V", 1, 0),    //300-400-500V:1V with tolerance
	    };

        public static NumericResultRangeFormat[] Frequency = new NumericResultRangeFormat[1]
        {
             new NumericResultRangeFormat( 0,65.5f, "Hz", 1,1),      //45-65Hz :0,1Hz
	    };
        /// <summary>
        /// Three decades up to 1999.5 Ω, with the decimals dropping from 2 to 1 to 0 as the value
        /// grows.
        /// </summary>
        public static NumericResultRangeFormat[] ZsReRanges = new NumericResultRangeFormat[3]
        {
            new NumericResultRangeFormat(0,     19.995f,   "Ω", 1, 2),     //0-20.00ohm :0,01
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1, 1),     //20-200ohm :0,1
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1, 0),     //200-2000 :1ohm
	    };

        /// <summary>
        /// Covers -199.95 to 199.95 Ω symmetrically, with two decimals inside ±19.995 and one
        /// outside. The negative rows come first to keep the ascending order, and 0 is shared by
        /// the two middle rows.
        /// </summary>
        public static NumericResultRangeFormat[] RsXsRanges = new NumericResultRangeFormat[4]
        {
             new NumericResultRangeFormat( -199.95f,-19.995f,"Ω",1,1),      //20-200ohm :0,1, -20.0-200.0ohm,
             new NumericResultRangeFormat( - 19.995f,0f,     "Ω",1,2),      //0-20.00ohm :0,01, -20.00-20.00ohm
             new NumericResultRangeFormat( 0,         19.995f,"Ω",1,2),      //0-20.00ohm :0,01, -20.00-20.00ohm
             new NumericResultRangeFormat( 19.995f,   199.95f,"Ω",1,1)      //20-200ohm :0,1, -20.0-200.0ohm
	    };

        /// <summary>
        /// Starts at 0.058 A rather than 0. From 1999.5 A the unit switches to kA with Multiplicity
        /// 1000, so 2500 A is 2.50 kA at two digits.
        /// </summary>
        public static NumericResultRangeFormat[] IkRanges = new NumericResultRangeFormat[6]
        {
             new NumericResultRangeFormat(0.058f,1.9995f ,"A"  ,1,3),      //0,058-2.000A :0,001A
             new NumericResultRangeFormat(1.9995f,19.995f ,"A" ,1,2),      //2-20A :0,01A
             new NumericResultRangeFormat(19.995f,199.95f ,"A" ,1,1),      //20-200A :0.1A
             new NumericResultRangeFormat(199.95f,1999.5f ,"A" ,1,0),      //200-2000A :1A
             new NumericResultRangeFormat(1999.5f,19995f  ,"kA",1000,2),      //2-20kA :0,01kA
             new NumericResultRangeFormat(19995f ,40050f  ,"kA",1000,1),      //20-40kA :0.1kA
	    };

        public static NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[3] 
        {
            new NumericResultRangeFormat(0,     19.995f , "Ω", 1 ,2),   //0-20ohm :0.01
            new NumericResultRangeFormat(19.995f,199.95f,"Ω",1,1),   //20-200ohm :0,1
            new NumericResultRangeFormat(199.95f,400.5f ,"Ω",1 , 0)     //200-400ohm :1ohm
	    };

        /// <summary>
        /// A single band up to 99.95 V, one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] RCDUbRanges = new NumericResultRangeFormat[1] //tylko do 100V
        {
             new NumericResultRangeFormat(0,	99.95f, "V", 1, 1)	//lub //0-100V:0,1V
        };
        /// <summary>
        /// Bounds are in ohms but shown in kΩ: 5005 Ω is 5.005 kΩ, at two decimals.
        /// </summary>
        public static NumericResultRangeFormat[] RCDRe10mARanges = new NumericResultRangeFormat[1] //05,10ma
        {
            new NumericResultRangeFormat(0,	5005f, "kΩ",	1000 ,	2)
        };
        public static NumericResultRangeFormat[] RCDRe30mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0,	1665f, "kΩ",	1000 ,	2)
        };
        public static NumericResultRangeFormat[] RCDRe100mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0,	500.5f, "Ω",	1,0)	//lub 0-2000Ω 1Ω
        };
        public static NumericResultRangeFormat[] RCDRe300mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0,	166.5f, "Ω",	1,0)	//lub 0-666ohm 1ohm
        };
        public static NumericResultRangeFormat[] RCDRe500mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0,	100.5f, "Ω",	1 , 0)	//lub 0-400Ω 1Ω
        };

        ///////////////Ia
        public static NumericResultRangeFormat[] RCDIaSin10mARanges = new NumericResultRangeFormat[1] 
        {
            new NumericResultRangeFormat(0.0033f, 0.01005f ,	 "mA",	0.001f ,  	1)     //0,0033-10,005mA, 0,001mA
        };
        /// <summary>
        /// The residual-current rows keep their bounds in amperes with Multiplicity 0.001 for mA.
        /// For example 0.03005 A is 30.05 mA, shown with one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] RCDIaSin30mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.009f, 0.03005f ,	 "mA", 	0.001f ,		1)      //0,009-30,005mA, 0,001mA
        };
        public static NumericResultRangeFormat[] RCDIaSin100mARanges = new NumericResultRangeFormat[1] 
        {
            new NumericResultRangeFormat(0.033f, 0.1005f ,	 "mA", 	0.001f ,	0)     //0,033-100,05mA, 0,001mA
        };
        public static NumericResultRangeFormat[] RCDIaSin300mARanges = new NumericResultRangeFormat[1] 
        {
            new NumericResultRangeFormat(0.09f, 0.3005f ,	 "mA", 	0.001f ,  	0)     //0,09-300,05mA, 0,001mA
        };
        public static NumericResultRangeFormat[] RCDIaSin500mARanges = new NumericResultRangeFormat[1]  //0,15-500,05mA, 0,001mA
        {
            new NumericResultRangeFormat(0.15f, 0.5005f ,	 "mA", 	0.001f ,		0)
        };
        /////////
        public static NumericResultRangeFormat[] RCDIaPuls10mARanges = new NumericResultRangeFormat[1] //0,004 - 20,005
        {
            new NumericResultRangeFormat(0.004f, 0.02005f ,	"mA",	0.001f , 	 1)
        };
        /// <summary>
        /// The pulsed bands reach past the rated current, e.g. 0.04205 A is 42.05 mA for this row.
        /// </summary>
        public static NumericResultRangeFormat[] RCDIaPuls30mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.012f, 0.04205f ,	 "mA",0.001f , 1)
        };
        public static NumericResultRangeFormat[] RCDIaPuls100mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.04f, 0.1405f ,	 "mA",0.001f ,  0)
        };
        public static NumericResultRangeFormat[] RCDIaPuls300mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.12f, 0.4205f ,	 "mA", 0.001f ,	 0)
        };

        /////////////////////////////// 05x do 5xIdn  
        public static NumericResultRangeFormat[] RCDtaGeneralShort_x05_x1_Ranges = new NumericResultRangeFormat[1] //0-300ms 0,001ms
        {
            new NumericResultRangeFormat(0,	0.3005f, "ms",	0.001f , 0)
        };

        /// <summary>
        /// Time bounds are in seconds shown as ms: 0.1505 s is 150.5 ms, with no decimals.
        /// </summary>
        public static NumericResultRangeFormat[] RCDtaGeneralShort_x2_Ranges = new NumericResultRangeFormat[1] //0-150ms 0,001ms
        {
            new NumericResultRangeFormat(0,	0.1505f, "ms",	0.001f , 0)
        };

        public static NumericResultRangeFormat[] RCDtaGeneralShort_x5_Ranges = new NumericResultRangeFormat[1]  //0-40ms 0,001ms
        {
            new NumericResultRangeFormat(0,	0.0405f, "ms",	0.001f , 0)
        };
        //////// from time selective
        public static NumericResultRangeFormat[] RCDtaSelective_x05_x1_Ranges = new NumericResultRangeFormat[1] //0-500ms 0,01ms
        {
            new NumericResultRangeFormat(0,	0.5005f, "ms",	0.001f , 0)
        };

        /// <summary>
        /// The selective ×2 band reaches 0.2005 s, i.e. 200.5 ms.
        /// </summary>
        public static NumericResultRangeFormat[] RCDtaSelective_x2_Ranges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0,	0.2005f, "ms",	0.001f , 0)
        };

        public static NumericResultRangeFormat[] RCDtaSelective_x5_Ranges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0,	0.1505f, "ms",	0.001f , 0)
        };

    }
}
