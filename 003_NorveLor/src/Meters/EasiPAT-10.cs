/*
 * Describes the EasiPAT-10 as a PAT10 variant that differs only in the model value it assigns. It
 * also supplies the command frames and the version-reply check used to talk to this meter. The
 * command builder passes fixed command bytes, plus any bank and cell arguments, through Crc.Add
 * and wraps the result in a DataFrame. The parser accepts a version reply only when its ASCII text
 * starts with the model name, and returns null for any other reply.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Renci.SshNet;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using System.IO.Ports;
using System.Net.Sockets;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace NorveLor.Meters
{
    class EasiPAT10 : PAT10
    {
        public EasiPAT10()
            : base()
        {
            // base() runs first, so this assignment replaces anything PAT10's constructor stored
            // in _model.
            _model = Meter.MeterModel.EasiPAT10;
        }
    }
    class EasiPAT10CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 16);
        }

        public DataFrame LastCellInBank(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4F, (byte)bank }), 3);
        }

        public DataFrame ReadCellsData(int bank, int cells)
        {
            // Bank and cells are cast to byte, so only their low 8 bits are sent (256 becomes 0),
            // and cells goes on the wire before bank.
            return new DataFrame(Crc.Add(new byte[] { 68, (byte)cells, (byte)bank }), 264);
        }
    }

    class EasiPAT10Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation basicInformation = new MeterBasicInformation();

            string test = System.Text.Encoding.ASCII.GetString(data);

            Program_Log.LogError("Search: " + test.ToString() + ": EasiPAT-10");

            // Only the first ten characters are compared; any other model's reply gives null, so
            // callers can try each parser in turn.
            if (test.Substring(0, 10) != "EasiPAT-10")
            {
                return null;
            }

            basicInformation.MeterName = test.Substring(0, 10);
            // The version is taken from characters 12 to 15, leaving characters 10 and 11 out of
            // both fields.
            basicInformation.SoftwareVersion = test.Substring(12, 4);

            return basicInformation;
        }
    }
}
