using System.Text;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    /// <summary>
    /// The PAT-805 variant that the search probes beside a PAT-805: the PAT805 protocol with its
    /// own model identity.
    /// </summary>
    internal class PAT805IT : PAT805
    {
        public PAT805IT()
            : base()
        {
            _model = MeterModel.PAT805IT;
        }
    }

    /// <summary>
    /// Same requests as the PAT-805.
    /// </summary>
    class PAT805ITCommandBuilder : PAT805CommandBuilder
    {
    }

    /// <summary>
    /// Accepts the version reply of the "a" variant, as PAT806ITParser does for the PAT-806.
    /// </summary>
    class PAT805ITParser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
                return null;
            MeterBasicInformation result = new MeterBasicInformation();
            string ver = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + ver + ": PAT-805IT");
            if (ver.Substring(0, 8) != "PAT-805a")
                return null;

            result.MeterName = ver.Substring(0, 7);
            result.SoftwareVersion = ver.Substring(10, 4);
            return result;
        }
    }
}
