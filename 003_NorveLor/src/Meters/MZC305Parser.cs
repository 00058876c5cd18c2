/*
 * Returns null for replies under 14 bytes or whose UTF-8 text does not begin "MZC305". Otherwise
 * it takes the name from the first six characters and the version from four characters starting at
 * index 7.
 */
using NorveLor.Meters;
using System.Text;

namespace NorveLor.Meters
{
    internal class MZC305Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14) return null;

            MeterBasicInformation mbi = new MeterBasicInformation();

            string ba = Encoding.UTF8.GetString(data);
            Program_Log.LogError("Search: " + ba + ": MZC-305");


            if (ba.Substring(0, 6) != "MZC305")
                return null;

            mbi.MeterName = ba.Substring(0, 6);
            mbi.SoftwareVersion = ba.Substring(7, 4);

            return mbi;
        }
    }
}
