/*
 * Checks a version reply for the TE-30 model. Frames under 14 bytes, or whose ASCII text does not
 * start with "TE-30", give null; otherwise the name and the four characters at offsets 8 to 11
 * form the result. There is no try, so a null array throws.
 */
using System.Text;

namespace NorveLor.Meters
{
    class TE30Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation mbi = new MeterBasicInformation();
            string verBuf = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + verBuf.ToString() + ": TE-30");
            if (verBuf.Substring(0, 5) != "TE-30")
            {
                return null;
            }
            mbi.MeterName = verBuf.Substring(0, 5);
            mbi.SoftwareVersion = verBuf.Substring(8, 4);
            return mbi;
        }
    }
}
