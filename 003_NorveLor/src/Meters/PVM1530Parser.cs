/*
 * Turns the meter's reply to the BROADCAST request into a MeterBasicInformation, or returns null
 * when the reply is not from a PVM-1530.
 */
using SocketXmlServices;
using System;
using System.Text;
using static NorveLor.Meters.Meter;

namespace NorveLor.Meters
{
    class PVM1530Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation info = new MeterBasicInformation();
            string s = Encoding.ASCII.GetString(data);
            string name = string.Empty;
            string serialNumber = string.Empty;
            string softVersion = string.Empty;
            try
            {
                XmlParser parser = new XmlParser(Encoding.UTF8.GetString(data));
                if (parser.Command == "BROADCASTRESPONSE")
                {
                    parser.Parameters.TryGetValue("meterName", out name);
                    parser.Parameters.TryGetValue("meterVersion", out softVersion);
                    parser.Parameters.TryGetValue("meterSerialNumber", out serialNumber);
                }
            }
            catch (Exception exp)
            {
                return null;
            }
            // This also returns null for a reply that is not a BROADCASTRESPONSE, since name then
            // stays empty.
            if (name != "PVM-1530")
                return null;
            info.MeterName = name;
            info.SerialNumber = serialNumber;
            info.SoftwareVersion = softVersion;
            // Only the exact version string "0910" marks the old software version.
            info.OldSoftwareVersion = softVersion == "0910" ? true : false;
            return info;      
        }
    }
}
