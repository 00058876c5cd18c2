/*
 * Turns a meter's raw ASCII version reply into basic meter information, or returns null when the
 * reply is shorter than 14 bytes or lacks the expected leading identifier.
 */
namespace NorveLor.Meters
{
    using System.Text;

    internal class PAT806ITParser
    {
        #region Public Methods

        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // ASCII decoding gives one character per byte, so 14 bytes make room for the version
            // at characters 10 to 13, and no substring below runs past the end.
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation information = new MeterBasicInformation();

            string str = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + str.ToString() + ": PAT-806IT");

            if (str.Substring(0, 8) != "PAT-806a")
            {
                return null;
            }

            information.MeterName = str.Substring(0, 7);
            information.SoftwareVersion = str.Substring(10, 4);

            return information;
        }
        #endregion Public Methods
    }
}
