/*
 * Identifies an MPI-530-IT from its ASCII version reply. The builder sends 0x01 followed by 'V'
 * through Crc.Add. The parser accepts either a reply starting with "MPI530-IT" or one containing
 * "MPI-530-IT" anywhere, and it fills the same fields in both cases.
 */
using System;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MPI530IT : MPI530
    {
        public MPI530IT()
        {
            _model = Meter.MeterModel.MPI530IT;
        }
    }

    internal class MPI530ITCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            var data = Crc.Add(new byte[] { 0x01, (byte)'V' });
            return new DataFrame(data, 18);
        }
    }

    internal class MPI530ITParser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // The leading-name path reads through index 13, so it needs at least 14 bytes.
            if (data.Length < 14)
            {
                return null;
            }

            var meterBasicInformation = new MeterBasicInformation();
            var text = Encoding.ASCII.GetString(data);

            Program_Log.LogError("Search: " + text.ToString() + ": MPI-530-IT");
            if (text.Substring(0, 9) != "MPI530-IT")
            {
                if (text.Contains("MPI-530-IT"))
                {
                    var nameIndex = text.IndexOf("MPI-530-IT", StringComparison.Ordinal);
                    // The dashed form needs 15 characters from the match. For example, a name
                    // found at index 2 requires a length of at least 17, and its version is read
                    // from indices 13 to 16.
                    if (text.Length < nameIndex + 15)
                    {
                        return null;
                    }
                    meterBasicInformation.Disc = "AB";
                    // The ten-character name form shifts the version to start 11 characters after
                    // the name instead of 10.
                    meterBasicInformation.MeterName = text.Substring(nameIndex, 10);
                    meterBasicInformation.SoftwareVersion = text.Substring(nameIndex + 11, 4);
                    return meterBasicInformation;
                }
                return null;
            }
            meterBasicInformation.Disc = "AB";
            meterBasicInformation.MeterName = text.Substring(0, 9);
            // Character 9 is skipped, and the version is the characters at indices 10 to 13.
            meterBasicInformation.SoftwareVersion = text.Substring(10, 4);
            return meterBasicInformation;
        }
    }
}
