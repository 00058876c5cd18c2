/*
 * Reads an identity reply sent as XML and fills MeterBasicInformation only when the reported meter
 * name equals MeterToValidate. Subclasses override that property to accept their own model.
 */
using System;
using System.Text;
using SocketXmlServices;

namespace NorveLor.Meters
{
    class PAT96Parser
    {
        public virtual string MeterToValidate { get { return "PAT-96"; } }

        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation mbi = new MeterBasicInformation();

            string meterName = string.Empty;
            string meterSerial = string.Empty;
            string meterVersion = string.Empty;

            // Any failure while decoding or parsing the XML counts as no valid reply and returns
            // null.
            try
            {
                XmlParser xr = new XmlParser(Encoding.UTF8.GetString(data));

                // Other commands leave meterName empty, so the name check below rejects them.
                if (xr.Command == "BROADCASTRESPONSE")
                {
                    xr.Parameters.TryGetValue("meterName", out meterName);
                    xr.Parameters.TryGetValue("meterVersion", out meterVersion);
                    xr.Parameters.TryGetValue("meterSerialNumber", out meterSerial);
                }
            }
            catch (Exception)
            {
                return null;
            }

            if (meterName != MeterToValidate)
                return null;
            mbi.MeterName = meterName;
            mbi.SerialNumber = meterSerial;
            mbi.SoftwareVersion = meterVersion;
            // A version string of exactly 0910 is flagged as old software.
            mbi.OldSoftwareVersion = meterVersion == "0910" ? true : false;
            return mbi;
        }
    }
}
