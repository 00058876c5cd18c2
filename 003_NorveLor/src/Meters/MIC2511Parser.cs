/*
 * Turns a meter's reply to the BROADCAST request into MeterBasicInformation. The bytes are decoded
 * as UTF-8 and parsed as XML. When the command is BROADCASTRESPONSE, the meter name, version and
 * serial number are read from its parameters. Any exception while parsing gives null, as does a
 * reply that does not name a MIC-2511. The version string 0910 sets OldSoftwareVersion.
 */
using System;
using System.Text;
using SocketXmlServices;

namespace NorveLor.Meters
{
    internal class MIC2511Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            var toRet = new MeterBasicInformation();
            var ascii = Encoding.ASCII.GetString(data);
            var meterName = string.Empty;
            var serialNumber = string.Empty;
            var version = string.Empty;
           
            try
            {
                var xml = new XmlParser(Encoding.UTF8.GetString(data));
                if (xml.Command == "BROADCASTRESPONSE")
                {
                    xml.Parameters.TryGetValue("meterName", out meterName);
                    xml.Parameters.TryGetValue("meterVersion", out version);
                    xml.Parameters.TryGetValue("meterSerialNumber", out serialNumber); 
                }
            }
            catch (Exception)
            {
                return null;
            }

            // A reply whose command is not BROADCASTRESPONSE keeps the initial name and so is
            // rejected here as well.
            if (meterName != "MIC-2511") return null;

            toRet.MeterName = meterName;
            toRet.SerialNumber = serialNumber;
            toRet.SoftwareVersion = version;

            if(version == "0910")
                toRet.OldSoftwareVersion = true;
            else
                toRet.OldSoftwareVersion = false;

            return toRet;
        }
    }
}
