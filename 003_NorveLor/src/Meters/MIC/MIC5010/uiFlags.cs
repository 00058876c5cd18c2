/*
 * Reads a 16-bit flag word from the first two bytes and sets one boolean per bit 0 to 4; if bit 14
 * or 15 is set, all stay false. Fewer than two bytes make BitConverter throw.
 */
using System;

namespace NorveLor.Meters.MIC.MIC5010
{
    internal class uiFlags // informację o tym jaki pomiar prowadzony i jego zakres
    {
		public bool Riso;
		public bool RisoDD; 
		public bool RisoSV;
		public bool Rcont; 
		public bool RisoWith;

		public uiFlags(byte[] data)
		{
			UInt16 flags = BitConverter.ToUInt16(data, 0);
			if ((flags & 0b_100_0000_0000_0000) == 0 && (flags & 0b_1000_0000_0000_0000) == 0)
			{
				Riso = (flags & 0b_0_000_0000_0000_0001) > 0;
				RisoDD = (flags & 0b_0_000_0000_0000_0010) > 0;
				RisoSV = (flags & 0b_0_000_0000_0000_0100) > 0;
				Rcont = (flags & 0b_0_000_0000_0000_1000) > 0;
				RisoWith = (flags & 0b_0_000_0000_0001_0000) > 0;
			}
		}
    }
}
