/*
 * Describes the MZC-304F as an MPI506 variant with its own model value, and builds and reads its
 * version exchange. The request is command byte 86 followed by a 16-bit argument, passed through
 * Crc.Add. The parser reads fixed byte positions from a 28-byte reply and returns null unless the
 * model field matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using System.IO.Ports;
using System.IO.Compression;
using System.Net.Sockets;
using System.Reflection.Emit;
using NorveLor.Meters.MZC.MZC303E;
using System.Windows.Forms.VisualStyles;

namespace NorveLor.Meters
{
    class MZC304F : MPI506
    {
        public MZC304F()
            : base()
        {
            // base() runs first, so this assignment replaces anything MPI506's constructor stored
            // in _model.
            _model = Meter.MeterModel.MZC304F;
        }
        
    }

    class MZC304FCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            List<byte> result = new List<byte>() { 86 };
            // BitConverter uses the machine's byte order, which puts the argument low byte first
            // on little-endian hosts (05 00).
            result.AddRange(BitConverter.GetBytes((short)5));
            return new DataFrame(
                Crc.Add(result.ToArray()), 28);
        }
    }

    class MZC304FParser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length != 28)
            {
                return null;
            }
            byte[] dataArray = new byte[7];
            // Bytes 13 to 19 hold the model name. The reply is rejected unless that name is
            // exactly "MZC-304", so the extra letter in the type name is not part of the check.
            Array.Copy(data, 13, dataArray, 0, 7);
            string _meterVersion = System.Text.Encoding.ASCII.GetString(dataArray);
            if(_meterVersion != "MZC-304")
            {
                return null;
            }

            MeterBasicInformation basicInformation = new MeterBasicInformation()
            {
                MeterName = _meterVersion,
            };

            dataArray = new byte[6];
            // Bytes 3 to 8 are the serial and bytes 9 to 11 the version.
            Array.Copy(data, 3, dataArray, 0, 6);
            basicInformation.SerialNumber = System.Text.Encoding.ASCII.GetString(dataArray);

            dataArray = new byte[3];
            Array.Copy(data, 9, dataArray, 0, 3);
            // A dot is inserted after the first digit, so "123" becomes "1.23".
            basicInformation.SoftwareVersion = System.Text.Encoding.ASCII.GetString(dataArray).Insert(1,".");
            
            return basicInformation;
        }
    }
}
