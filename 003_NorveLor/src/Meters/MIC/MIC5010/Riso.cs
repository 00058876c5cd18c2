/*
 * Turns 16-byte insulation-resistance samples into usable points: RISOmesPoint reads the raw flag
 * word, time and three floats, and RSIOpoint wraps one of those, decoding the flag word through
 * RISOflags and copying its Empty result. A flag word with either of its top two bits set marks
 * the whole sample empty and leaves every other flag false.
 */
using System;

namespace NorveLor.Meters.MIC.MIC5010
{
	internal class RISOflags // flagi pomiaru RISO
	{
		public bool RisoOutOfMaximumRange;		 
		public bool LimitI;			
		public bool Noise;		
		public bool Hile;		
		public bool Coefficient;	
		public bool ControlLimit;	
		public bool CanceledDD;
		public bool Empty;

		public RISOflags(UInt16 RISOflags)
		{
			// Bits 14 and 15 act as an invalid marker; e.g. 0xC000 and 0x4001 both give Empty,
			// whatever the low bits say.
			if ((RISOflags & 0b_100_0000_0000_0000) == 0 && (RISOflags & 0b_1000_0000_0000_0000) == 0)
			{				
				RisoOutOfMaximumRange = (RISOflags & 0b_0_000_0000_0000_0001) > 0;
				LimitI = (RISOflags & 0b_0_000_0000_0000_0010) > 0;
				Noise = (RISOflags & 0b_0_000_0000_0000_0100) > 0;
				Hile = (RISOflags & 0b_0_000_0000_0000_1000) > 0;
				Coefficient = (RISOflags & 0b_0_000_0000_0001_0000) > 0;
				ControlLimit = (RISOflags & 0b_0_000_0000_0010_0000) > 0;
				CanceledDD = (RISOflags & 0b_0_000_0000_0100_0000) > 0;				
				Empty = false;
			}
			else
			{
				Empty = true;
			}
		}
	}

	internal class RISOmesPoint // punkt pomiaru RISO
	{
		public UInt16 Flags;	
		public UInt16 Time;
		public float Resistance;
		public float Current;
		public float Voltage;

		public RISOmesPoint(byte[] data)
		{
			// Other lengths keep all fields zero, which RISOflags then reads as a non-empty point
			// with no flags set.
			if (data != null && data.Length == 16)
			{				
				Flags =  BitConverter.ToUInt16(data, 0);
				Time =  BitConverter.ToUInt16(data, 2);
				Resistance = BitConverter.ToSingle(data, 4);
				Current =  BitConverter.ToSingle(data, 8);
				Voltage =  BitConverter.ToSingle(data, 12);
			}
		}
	}

	internal class RSIOpoint
	{
		public RISOflags Flags;
		public UInt16 Time;
		public float Resistance;
		public float Current;
		public float Voltage;
		public bool Empty;

		public RSIOpoint(RISOmesPoint dataRisoPoint)
		{			
			this.Flags = new RISOflags(dataRisoPoint.Flags);
			this.Time = dataRisoPoint.Time;
			this.Resistance = dataRisoPoint.Resistance;
			this.Current = dataRisoPoint.Current;
			this.Voltage = dataRisoPoint.Voltage;
			this.Empty = Flags.Empty;
		}
	}
}
