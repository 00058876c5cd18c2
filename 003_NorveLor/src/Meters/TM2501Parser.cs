/*
 * Parses a version reply. A reply shorter than 14 bytes, or one not starting with the ASCII text
 * "TM-2501", gives null. Otherwise the name is the first 7 characters and the software version is
 * characters 10 through 13.
 */
using System.Text;

namespace NorveLor.Meters
{
    class TM2501Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
                return null;

            var result = new MeterBasicInformation();

            string model = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + model.ToString() + ": TM-2501");
            if (model.Substring(0, 7) != "TM-2501")
                return null;
            else
            {
                result.MeterName = model.Substring(0, 7);
                result.SoftwareVersion = model.Substring(10, 4);
            }

            return result;
        }
    }
}
