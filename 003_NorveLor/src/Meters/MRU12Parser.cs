/*
 * Decodes a version reply as ASCII text and returns its name and software version, or null if the
 * reply is shorter than 14 bytes or does not start with "MRU-12".
 */
using System.Text;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters;

namespace NorveLor.Meters
{
    internal class MRU12Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
            {
                return null;
            }

            MeterBasicInformation meterData = new MeterBasicInformation();
            string meterInfoString = Encoding.ASCII.GetString(data);

            Program_Log.LogError("Search: " + meterInfoString.ToString() + ": MRU-12");
            if (meterInfoString.Substring(0, 6) != "MRU-12")
            {
                return null;
            }
            meterData.MeterName = meterInfoString.Substring(0, 6);
            // The version is the four characters at offsets 8 to 11, so the 14-byte minimum
            // checked above covers both substrings.
            meterData.SoftwareVersion = meterInfoString.Substring(8, 4);

            return meterData;
        }

    }
}
