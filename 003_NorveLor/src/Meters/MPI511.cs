/*
 * Builds single-letter request frames for the MPI-511 and parses its ASCII version reply. Each
 * builder method passes a command character and its byte-cast arguments through Crc.Add and wraps
 * the result in a DataFrame with a per-command number. The parser accepts only replies that start
 * with "MPI511".
 */
using System;
using System.Text;
using System.Threading;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MPI511 : MPI510
    {
        public MPI511()
        {
            _model = Meter.MeterModel.MPI511;
        }
    }

    internal class MPI511CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            // Every version frame first blocks the calling thread for 50 ms.
            Thread.Sleep(50);
            var data = Crc.Add((byte)'V');
            return new DataFrame(data, 18);
        }

        public DataFrame LastinBank(int bank)
        {
            // The casts keep only the low eight bits, so bank 300 goes out as 44.
            var data = Crc.Add((byte)'O', (byte)bank);
            return new DataFrame(data, 3);
        }

        public DataFrame TypyPomiarow(int bank, int cell)
        {
            var data = Crc.Add((byte)'T', (byte)bank, (byte)cell);
            return new DataFrame(data, 7);
        }


        public DataFrame GetData(int bank, int cell, int typ)
        {
            var data = Crc.Add((byte)'D', (byte)bank, (byte)cell, (byte)typ);
            return new DataFrame(data, 18);
        }

        public DataFrame GetLogger()
        {
            var data = Crc.Add((byte)'j', (byte)'n');
            return new DataFrame(data, 22);
        }

        public DataFrame GetBlockLogger(ushort block)
        {
            var blockBytes = BitConverter.GetBytes(block);
            // Sends the high byte first: on a little-endian machine block 0x0102 gives blockBytes
            // {0x02, 0x01}, so the frame carries 'j', 'b', 0x01, 0x02.
            var data = Crc.Add((byte)'j', (byte)'b', blockBytes[1], blockBytes[0]);
            return new DataFrame(data, 18);
        }

    }

    internal class MPI511Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Shorter replies return null. Fourteen bytes covers both substrings below, which read
            // through index 10.
            if (data.Length < 14)
            {
                return null;
            }
            var meterBasicInformation = new MeterBasicInformation();
            var bank = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + bank.ToString() + ": MPI-511");
            if (bank.Substring(0, 6) != "MPI511")
            {
                return null;
            }
            meterBasicInformation.MeterName = bank.Substring(0, 6);
            // Character 6 is skipped, and the version is the four characters at indices 7 to 10.
            meterBasicInformation.SoftwareVersion = bank.Substring(7, 4);
            return meterBasicInformation;
        }
    }
}
