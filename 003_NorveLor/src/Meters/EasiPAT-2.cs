/*
 * Describes the EasiPAT-2 as a PAT10 variant that differs only in the model value it assigns. It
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
    class EasiPAT2 : PAT10
    {
        public EasiPAT2()
            : base()
        {
            // base() runs first, so this assignment replaces anything PAT10's constructor stored
            // in _model.
            _model = Meter.MeterModel.EasiPAT2;
        }
    }
    class EasiPAT2CommandBuilder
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

    class EasiPAT2Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation basicInformation = new MeterBasicInformation();

            string test = System.Text.Encoding.ASCII.GetString(data);

            Program_Log.LogError("Search: " + test.ToString() + ": EasiPAT-2");

            // Only nine characters are compared, so a reply beginning with a longer name that
            // starts the same way also matches.
            if (test.Substring(0, 9) != "EasiPAT-2")
            {
                return null;
            }

            basicInformation.MeterName = test.Substring(0, 9);
            // The version still starts at character 12, so characters 9 to 11 belong to neither
            // field.
            basicInformation.SoftwareVersion = test.Substring(12, 4);

            return basicInformation;
        }
    }
}
