/*
 * Builds MMR620 request frames: each is an ASCII command letter followed by its one-byte
 * arguments, passed through Crc.Add and wrapped in a DataFrame with a per-command number and an
 * optional flag.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace NorveLor.Meters
{
    internal class MMR620CommandBuilder
    {
		public DataFrame VersionFrame()
		{
			Thread.Sleep(50);
			List<byte> tmpData = new List<byte>();
			tmpData.Add((byte)'V');
			return new DataFrame(Crc.Add(tmpData.ToArray()), 18);
		}

        public DataFrame EnableMeter()
		{
			List<byte> data = new List<byte>();
			data.Add((byte)'s');
			data.Add(1);
			return new DataFrame(Crc.Add(data.ToArray()), 1, true);
		}

		public DataFrame LastInBank(int bank)
		{
			List<byte> data = new List<byte>();
			data.Add((byte)'O');
			data.Add((byte)bank);
			return new DataFrame(Crc.Add(data.ToArray()), 3);
		}

		/// <summary>
		/// Bank and cell are each cast to one byte, so values above 255 wrap.
		/// </summary>
		public DataFrame GetData(int bank, int cell)
		{
			List<byte> data = new List<byte>();
			data.Add((byte)'D');
			data.Add((byte)bank);
			data.Add((byte)cell);
			return new DataFrame(Crc.Add(data.ToArray()), 18, true);
		}
    }
}
