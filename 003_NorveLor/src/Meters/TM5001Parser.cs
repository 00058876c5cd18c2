/*
 * Accepts a version reply of at least 14 bytes whose text starts "TM-5001", returning that name
 * and the four characters from offset 10 as the software version; any other reply gives null.
 */
using System.Text;

namespace NorveLor.Meters
{
    class TM5001Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
                return null;

            var result = new MeterBasicInformation();

            string model = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + model + ": TM-5001");
            if (model.Substring(0, 7) != "TM-5001")
                return null;

            result.MeterName = model.Substring(0, 7);
            result.SoftwareVersion = model.Substring(10, 4);
            return result;
        }
    }
}
