/*
 * Reads a 28-byte version frame the same way as MPI506Parser.ParseVersionFrame but accepts only
 * the model text "MPI-507". It returns null for any other length or model. Otherwise it takes the
 * serial number from bytes 3 to 8 and the version from bytes 9 to 11, with a dot inserted after
 * the first character.
 */
using System;
using System.Text;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System.IO.Ports;
using NorveLor.Meters.MPI.MPI506;

namespace NorveLor.Meters
{
    class MPI507Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length != 28)
            {
                return null;
            }

            byte[] slice = new byte[7];
            Array.Copy(data, 13, slice, 0, 7);

            string meter = Encoding.ASCII.GetString(slice);

            if (meter != "MPI-507")
            {
                return null;
            }

            MeterBasicInformation returndata = new MeterBasicInformation
            {
                MeterName = meter
            };

            slice = new byte[6];
            Array.Copy(data, 3, slice, 0, 6);
            returndata.SerialNumber = Encoding.ASCII.GetString(slice);

            slice = new byte[3];
            Array.Copy(data, 9, slice, 0, 3);
            returndata.SoftwareVersion = Encoding.ASCII.GetString(slice).Insert(1, ".");

            return returndata;
        }
    }
}
