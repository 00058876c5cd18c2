/*
 * Reads a version reply as ASCII text and returns MeterBasicInformation holding the name and
 * software version. It returns null when the reply is shorter than 14 bytes or does not begin with
 * mic-10s1 in any letter case.
 */
using System;
using System.Text;

namespace NorveLor.Meters
{
    class MIC10s1Parser
    {

        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if(data.Length<14)
            {
                return null;
            }
            MeterBasicInformation info = new MeterBasicInformation();
            string conv = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + conv.ToString()+": MIC-10s1");
            if (conv.Substring(0, 8).ToLower() != "mic-10s1")
            {
                return null;
            }
            info.Disc = "AB";
            info.MeterName = conv.Substring(0, 8);
            // Character 8 is skipped; the version is the four characters at indexes 9 to 12, which
            // the 14-byte minimum keeps in range.
            info.SoftwareVersion = conv.Substring(9, 4);
            return info;
        }
    }
}
