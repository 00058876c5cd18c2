/*
 * Defines the MPI-515 meter, the request that asks such a meter to identify itself, and the parser
 * that turns the reply into basic meter information. VersionFrame sends an XML BROADCAST command,
 * and ParseVersionFrame reads the BROADCASTRESPONSE reply and accepts it only when the reported
 * meter name equals MeterToValidate.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.MeterDetection;
using NorveLor.Structures.Base;
using System;
using System.Threading;

namespace NorveLor.Meters
{
    class MPI515 : Esonel
    {
        /// <summary>
        /// Both reset events start unsignaled, so anything waiting on them blocks until they are
        /// set.
        /// </summary>
        public MPI515()
        {

            _model = MeterModel.MPI515;
            _connectedManualResetEvent = new ManualResetEvent(false);
            _operationSuccessfulManualResetEvent = new ManualResetEvent(false);
        }
    }

    class MPI515CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            SocketXmlServices.XmlBuilder xmlCommand = new SocketXmlServices.XmlBuilder()
            {
                Command = "BROADCAST",
            };
            return new DataFrame(xmlCommand.Stream.ToArray(), 300);
        }
    }

    class MPI515Parser
    {
        public virtual string MeterToValidate { get { return "MPI-515"; } }
        /// <summary>
        /// Returns null when parsing throws and whenever the reported name differs from
        /// MeterToValidate. That includes a reply whose command is not BROADCASTRESPONSE, because
        /// meterType then stays empty.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation meterInformations = new MeterBasicInformation();
            string asciiString = System.Text.Encoding.ASCII.GetString(data);
            string meterType = string.Empty;
            string serialNumber = string.Empty;
            string softwareVersion = string.Empty;
            try
            {
                SocketXmlServices.XmlParser parser = new SocketXmlServices.XmlParser(System.Text.Encoding.UTF8.GetString(data));
                if (parser.Command == "BROADCASTRESPONSE")
                {
                    parser.Parameters.TryGetValue("meterName", out meterType);
                    parser.Parameters.TryGetValue("meterVersion", out softwareVersion);
                    parser.Parameters.TryGetValue("meterSerialNumber", out serialNumber);
                }
            }
            catch (Exception e)
            {
                return null;
            }

            // Nie ten miernik
            if (meterType != MeterToValidate) return null;
            // Przypisanie odpowiedzi
            meterInformations.MeterName = meterType;
            meterInformations.SerialNumber = serialNumber;
            meterInformations.SoftwareVersion = softwareVersion;
            // The flag is true only for this exact version string; no other version is compared
            // here.
            meterInformations.OldSoftwareVersion = (softwareVersion == "0910");
            return meterInformations;
        }
    }
}
