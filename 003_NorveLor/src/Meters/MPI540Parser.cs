/*
 * Checks whether an identification reply came from an MPI-540 and, if so, whether its firmware is
 * older than a version fetched over HTTP. ParseVersionFrame parses the XML reply and returns null
 * for any other meter. For the MPI-540 name it compares the reported version with
 * getAcutualVersion's result through checkVersion, and stores the outcome in OldSoftwareVersion.
 */
using NorveLor.Structures.Base;
using System;
using System.Text;

namespace NorveLor.Meters
{
    class MPI540Parser
    {
        /// <summary>
        /// Protected and virtual so a derived parser can validate another name. The online version
        /// check below runs only while this returns the MPI-540 name.
        /// </summary>
        protected virtual string MeterToValidate { get { return "MPI-540"; } }
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation meterInformations = new MeterBasicInformation();
            string asciiString = Encoding.ASCII.GetString(data);
            string meterType = string.Empty;
            string serialNumber = string.Empty;
            string softwareVersion = string.Empty;
            try
            {
                string stringXML = Encoding.UTF8.GetString(data);
                SocketXmlServices.XmlParser parser = new SocketXmlServices.XmlParser(stringXML);
                Program_Log.LogInfo(stringXML);
                if (parser.Command == "BROADCASTRESPONSE")
                {
                    parser.Parameters.TryGetValue("meterName", out meterType);
                    parser.Parameters.TryGetValue("meterVersion", out softwareVersion);
                    parser.Parameters.TryGetValue("meterSerialNumber", out serialNumber);
                }
            }
            catch (Exception e)
            {
                Program_Log.LogError(e.Message);
                return null;
            }

            // Nie ten miernik
            if (meterType != MeterToValidate) return null;
            // Przypisanie odpowiedzi
            meterInformations.MeterName = meterType;
            meterInformations.SerialNumber = serialNumber;
            meterInformations.SoftwareVersion = softwareVersion;
            meterInformations.OldSoftwareVersion = (softwareVersion == "0910");
            // The fixed old-version string skips the online check entirely.
            if (meterInformations.OldSoftwareVersion)
                return meterInformations;

            // Sprawdz wersje jezeli nie mozna wymagaj wgrania wlasciwej
            if (MeterToValidate == "MPI-540")
                meterInformations.OldSoftwareVersion = checkVersion(softwareVersion, getAcutualVersion());
           
            return meterInformations;
        }
        /// <summary>
        /// Returns true only when meterVersion is numerically lower at the first dot-separated
        /// segment that differs. For example, 1.2.3 against 1.3.0 ties on 1, then 2 &lt; 3 gives
        /// true, while 1.4 against 1.3.9 gives false. Equal versions, a meter version with more
        /// segments, or a non-numeric segment also give false, so an empty fetched version never
        /// marks the meter old.
        /// </summary>
        private bool checkVersion(string meterVersion, string actualMeterVersion)
        {
            try
            {
                string[] meterParts = meterVersion.Split('.');
                string[] actualParts = actualMeterVersion.Split('.');

                if (meterParts.Length > actualParts.Length)
                    return false;

                for (int i = 0; i < meterParts.Length; i++)
                    if (Convert.ToInt32(meterParts[i]) != Convert.ToInt32(actualParts[i]))
                    {
                        if (Convert.ToInt32(meterParts[i]) > Convert.ToInt32(actualParts[i]))
                            return false;
                        else if (Convert.ToInt32(meterParts[i]) < Convert.ToInt32(actualParts[i]))
                            return true;
                    }
            }
            catch (Exception e) { }
            return false;
        }
        /// <summary>
        /// Fetches the version text over HTTP and returns its first line only when the body splits
        /// on '\n' into exactly two pieces, as one line with a trailing newline does. Any other
        /// shape, or any request error, yields an empty string.
        /// </summary>
        private string getAcutualVersion()
        {
            try
            {
                using (System.Net.WebResponse response = System.Net.WebRequest.Create("http://updates.example/MPI-540_UPDATES").GetResponse())
                using (System.IO.Stream stream = response.GetResponseStream())
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    string text = reader.ReadToEnd();
                    string[] parts = text.Split('\n');
                    return parts.Length == 2 ? parts[0] : string.Empty;
                }
            }
            catch (Exception e) { return string.Empty; }
        }
    }
}
