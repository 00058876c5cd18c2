/*
 * Identifies an MPI-536 meter from its BROADCAST reply and decides whether its software is behind
 * the version published on an update server. MPI536 takes all of its file transfer logic from
 * MPI540 and changes only the model. MPI536CommandBuilder builds the request and MPI536Parser
 * interprets the answer. After a matching reply, the parser fetches the published version over
 * HTTP and compares the two version strings.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.Structures.Base;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;
using System.Linq;
using System.Net;
using System.Text;
using Renci.SshNet;
using System.Timers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using System.IO;
using static NorveLor.Meters.Meter;

namespace NorveLor.Meters
{
    class MPI536 : MPI540
    {
        public MPI536()
        {
            _model = MeterModel.MPI536;
        }
    }

    class MPI536CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            // The request holds only the BROADCAST command and no parameters.
            return new DataFrame(new SocketXmlServices.XmlBuilder()
            {
                Command = "BROADCAST"

            }.Stream.ToArray(), 300);
        }
    }

    class MPI536Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation information = new MeterBasicInformation();
            string actualData;
            actualData = Encoding.ASCII.GetString(data);
            string name = string.Empty;
            string serialNumber = string.Empty;
            string softwareVersion = string.Empty;
            try
            {
                // The bytes are parsed as UTF-8 text, and a parser exception returns null.
                var xmlParser = new SocketXmlServices.XmlParser(Encoding.UTF8.GetString(data));
                // Replies with another command leave the name empty, so they are rejected by the
                // model check below.
                if (xmlParser.Command == "BROADCASTRESPONSE")
                {
                    xmlParser.Parameters.TryGetValue("meterName", out name);
                    xmlParser.Parameters.TryGetValue("meterVersion", out softwareVersion);
                    xmlParser.Parameters.TryGetValue("meterSerialNumber", out serialNumber);
                }
            }
            catch (Exception e)
            {
                return null;
            }

            // Only a reply naming exactly "MPI-536" is accepted; a reply from any other model
            // gives null.
            if (name != ("MPI-536"))
            {
                return null;
            }

            information.MeterName = name;
            information.SerialNumber = serialNumber;
            information.SoftwareVersion = softwareVersion;
            // Exactly "0910" counts as old without contacting the update server.
            information.OldSoftwareVersion = softwareVersion == "0910";

            if (information.OldSoftwareVersion)
                return information;

            // The flag is true only if the meter's version is lower than the fetched one. When the
            // fetch fails it returns an empty string, which makes checkVersion return false.
            information.OldSoftwareVersion = checkVersion(softwareVersion, getAcutualVersion());

            return information;
        }

        

        /// <summary>
        /// Walks both versions part by part and returns on the first numeric difference. For
        /// example, "2.0.1" against "2.1" returns true at index 1 because 0 &lt; 1, and "2.2"
        /// returns false there. Identical versions, a meter version with more parts, or an
        /// unconvertible part return false; the conversion exception is caught.
        /// </summary>
        private bool checkVersion(string meterVersion, string actualMeterVersion)
        {
            try
            {
                var meterParsed = meterVersion.Split('.');
                var actualParsed = actualMeterVersion.Split('.');
                if (meterParsed.Length > actualParsed.Length)
                {
                    return false;
                }
                for (int i =0; i < meterParsed.Length; i++)  
                {
                    if (Convert.ToInt32(meterParsed[i]) != Convert.ToInt32(actualParsed[i])) 
                    {
                        if (Convert.ToInt32(meterParsed[i]) > Convert.ToInt32(actualParsed[i]))
                            return false;
                        else if (Convert.ToInt32(meterParsed[i]) < Convert.ToInt32(actualParsed[i]))
                            return true;
                    }
                }
            }
            catch (Exception)
            {

            }

            return false;
        }

        private string getAcutualVersion()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create("http://updates.example/MPI-536_UPDATES");

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            // The body must split on '\n' into exactly two pieces; for example,
                            // "2.1\n" yields "2.1". Anything else, or a request exception, yields
                            // an empty string.
                            String[] result = sr.ReadToEnd().Split('\n');
                            if (result.Length == 2)
                                return result[0];
                            else
                                return string.Empty;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }
    }

}
