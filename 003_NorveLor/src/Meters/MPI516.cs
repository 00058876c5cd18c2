/*
 * Discovers MPI-516 meters over an XML exchange. The builder wraps a BROADCAST command in a
 * DataFrame, and the parser reads the reply's command and parameters with XmlParser. A meter is
 * accepted only when the reported name equals MeterToValidate, which subclasses can override to
 * match another model.
 */
using System;
using System.Text;
using System.Threading;
using NorveLor.CommunicationHandlers.MessageHandlers;
using SocketXmlServices;

namespace NorveLor.Meters
{
    internal class MPI516 : Esonel
    {
        public MPI516()
        {
            _model = Meter.MeterModel.MPI516;
            // Both events start unsignaled, so anything waiting on them blocks until they are set.
            _connectedManualResetEvent = new ManualResetEvent(false);
            _operationSuccessfulManualResetEvent = new ManualResetEvent(false);
        }
    }

    internal class MPI516CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            var data = new XmlBuilder
            {
                Command = "BROADCAST",
            };
            return new DataFrame(data.Stream.ToArray(), 300);
        }
    }

    internal class MPI516Parser
    {
        public virtual string MeterToValidate => "MPI-516";
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            var meterBasicInformation = new MeterBasicInformation();
            Encoding.ASCII.GetString(data);
            var meterName = string.Empty;
            var serialNumber = string.Empty;
            var softwareVersion = string.Empty;
            // Any exception thrown while parsing the XML makes the method return null.
            try
            {
                var parser = new XmlParser(Encoding.UTF8.GetString(data));
                // Any other command leaves meterName empty, so the name check below rejects the
                // reply.
                if (parser.Command == "BROADCASTRESPONSE")
                {
                    parser.Parameters.TryGetValue("meterName", out meterName);
                    parser.Parameters.TryGetValue("meterVersion", out softwareVersion);
                    parser.Parameters.TryGetValue("meterSerialNumber", out serialNumber);
                }
            }
            catch (Exception)
            {
                return null;
            }

            if (meterName != MeterToValidate)
            {
                return null;
            }
            meterBasicInformation.MeterName = meterName;
            meterBasicInformation.SerialNumber = serialNumber;
            meterBasicInformation.SoftwareVersion = softwareVersion;
            // This is true only for the exact string "0910". Any other value, including a missing
            // one, gives false.
            meterBasicInformation.OldSoftwareVersion = softwareVersion == "0910";

            return meterBasicInformation;
        }
    }

}
