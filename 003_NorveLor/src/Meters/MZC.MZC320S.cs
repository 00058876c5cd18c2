/*
 * Describes the MZC-320S as an MZC310S variant with its own model value, together with its version
 * request and reply check. The request is command byte 86 passed through Crc.Add, and the parser
 * keeps only replies whose UTF-8 text starts with "MZC-320S".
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
    class MZC320S : MZC310S
    {
        public MZC320S()
            : base()
        {
            _model = Meter.MeterModel.MZC320S;
        }
    }
    class MZC320SCommandBuilder
    {
        public DataFrame VersionFrame() 
        {
            return new DataFrame(Crc.Add(new byte[] { 86 }), 18);
        }
    }
    class MZC320SParser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // The reply is decoded and logged before the length check, so replies too short to
            // parse are logged as well.
            string test = System.Text.Encoding.UTF8.GetString(data);
            Program_Log.LogError("Search: " + test.ToString() + ": MZC-320S");
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation basicInformation = new MeterBasicInformation();

            if (test.Substring(0,8) != "MZC-320S")
            {
                return null;
            }
            basicInformation.MeterName = test.Substring(0, 8);
            // The version is the four characters after the one that follows the model name.
            basicInformation.SoftwareVersion = test.Substring(9, 4);
            return basicInformation;
        }

    }
}
