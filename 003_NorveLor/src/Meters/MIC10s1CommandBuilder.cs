/*
 * Builds the version request frame: two command bytes are passed through Crc.Add, and the result
 * is wrapped in a DataFrame together with the value 18.
 */
using System.Security.Policy;
using static NorveLor.Meters.Meter;
using NorveLor.CommunicationHandlers;
using System.Xml.Serialization;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters;

namespace NorveLor.Meters
{
    class MIC10s1CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            byte[] frame = Crc.Add(new byte[] { 0x01, 0x56 });
            return new DataFrame(frame, 18);
        }
    }
}
