/*
 * Parses the reply to a version query. The ASCII text, split on commas, must have exactly six
 * fields or null is returned; field 2 becomes the serial number, field 3 the software version, and
 * the meter name is the BT120 model name.
 */
using System;
using System.Text;

namespace NorveLor.Meters
{
    class BT120Parser
    {
        #region Public methods

        public MeterBasicInformation ParseVersionFrame(Byte[] data)
        {
            MeterBasicInformation basicInformation = new MeterBasicInformation();

            string[] parsedRow = Encoding.ASCII.GetString(data).Split(new char[] { ',' });

            if (parsedRow.Length != 6)
            {
                return null;
            }

            basicInformation.MeterName = Meter.MeterModel.BT120.ToString();
            basicInformation.SerialNumber = parsedRow[2];
            basicInformation.SoftwareVersion = parsedRow[3];

            return basicInformation;
        }
        #endregion
    }
}
