using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    /// <summary>
    /// The PAT-2E, probed beside a PAT-2: the PAT10 protocol with its own model identity (serial
    /// number prefix "DA" in PAT10).
    /// </summary>
    class PAT2E : PAT10
    {
        public PAT2E()
            : base()
        {
            _model = Meter.MeterModel.PAT2E;
        }
    }

    /// <summary>
    /// Same requests as the PAT-10.
    /// </summary>
    class PAT2ECommandBuilder : PAT10CommandBuilder
    {
    }

    class PAT2EParser
    {
        /// <summary>
        /// The name is checked as PAT10Parser checks "PAT-10": six characters, version at offset 8.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation basicInformation = new MeterBasicInformation();
            string test = System.Text.Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + test + ": PAT-2E");
            if (test.Substring(0, 6) != "PAT-2E")
            {
                return null;
            }
            basicInformation.MeterName = test.Substring(0, 6);
            basicInformation.SoftwareVersion = test.Substring(8, 4);
            return basicInformation;
        }
    }
}
