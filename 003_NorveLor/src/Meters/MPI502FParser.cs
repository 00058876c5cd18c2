/*
 * Decodes a 28-byte version reply. ASCII bytes 13-19 must read "MPI-502", bytes 3-8 give the
 * serial number, and bytes 9-11 give the version with a dot after its first character, so "123"
 * becomes "1.23". Any other length or name returns null.
 */
using System;
using System.Text;

namespace NorveLor.Meters
{
    class MPI502FParser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length != 28) return null;

            var meterName = new byte[7];
            Array.Copy(data, 13, meterName, 0, 7);
            var meterNameInformation = System.Text.Encoding.ASCII.GetString(meterName);

            if (meterNameInformation != "MPI-502") return null;

            var res = new MeterBasicInformation { MeterName = meterNameInformation };

            var serialNumber = new byte[6];
            Array.Copy(data, 3, serialNumber, 0, 6);
            res.SerialNumber = System.Text.Encoding.ASCII.GetString(serialNumber);

            var version = new byte[3];
            Array.Copy(data, 9, version, 0, 3);
            res.SoftwareVersion = System.Text.Encoding.ASCII.GetString(version).Insert(1, ".");

            return res; 
        }
    }
}
