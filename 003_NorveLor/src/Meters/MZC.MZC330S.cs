/*
 * Describes the MZC-330S as an MZC310S variant with its own model value, together with its version
 * request and reply check. The request is command byte 86 passed through Crc.Add, and the parser
 * keeps only replies whose UTF-8 text starts with "MZC-330S".
 */
using System.Text;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using System.IO.Ports;
using System.IO.Compression;
using System.Net.Sockets;
using System.Reflection.Emit;

namespace NorveLor.Meters
{
    class MZC330S : MZC310S
    {
        public MZC330S()
            : base()
        {
            _model = Meter.MeterModel.MZC330S;
        }
    }

    class MZC330SCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 86 }), 18);
        }
    }

    class MZC330SParser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation basicInformation = new MeterBasicInformation();
            string test = System.Text.Encoding.UTF8.GetString(data);
            
            Program_Log.LogError("Search: " + test.ToString() + ": MZC-330S");
            // Only the first eight characters are compared; any other model's reply returns null.
            if (test.Substring(0, 8) != "MZC-330S")
            {
                return null;
            }
            basicInformation.MeterName = test.Substring(0, 8);
            // The version is the four characters starting at index 9, one character past the model
            // name.
            basicInformation.SoftwareVersion = test.Substring(9, 4);
            return basicInformation;
        }
    }
}
