/*
 * Describes the MZC-340PV as an MZC310S variant with its own model value, and builds its version
 * and serial-number requests. The parser accepts any reply whose UTF-8 text starts with "MZC-340P"
 * and reads the version that follows it.
 */
using System.Collections.Generic;
using System.Text;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using System.IO.Ports;
using System.IO.Compression;
using System.Net.Sockets;
using System.Reflection.Emit;
using System.Windows.Forms.VisualStyles;

namespace NorveLor.Meters
{
    class MZC340PV : MZC310S
    {
        public MZC340PV()
            : base()
        {
            _model = Meter.MeterModel.MZC340PV;
        }
    }
    class MZC340PVCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 86 }), 18);
        }

        /// <summary>
        /// SerialNumer picks one of these three addresses by index.
        /// </summary>
        List<byte> serialAddress = new List<byte>() { 0xf0, 0xf2, 0xf4 };
        /// <summary>
        /// An index outside 0 to 2, including a negative one, throws in the List indexer. The catch
        /// block then falls back to the first address, so the method always returns a frame.
        /// </summary>
        public DataFrame SerialNumer(int value)
        {
            try
            {
                return new DataFrame(Crc.Add(
                new byte[] { 111, serialAddress[value], (byte)0x00 }),
                6);
            }
            catch{
                return new DataFrame(Crc.Add(
                new byte[] { 111, (byte)0xf0, (byte)0x00 }),
                6);
            }
        }
    }
    class MZC340PVParser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation basicInformation = new MeterBasicInformation();
            string test = System.Text.Encoding.UTF8.GetString(data);
            
            Program_Log.LogError("Search: " + test.ToString() + ": MZC-340P");

            // Eight characters are compared, so the trailing "V" of the model name is never
            // checked.
            if (test.Substring(0, 8) != "MZC-340P")
            {
                return null;
            }
            basicInformation.MeterName = test.Substring(0, 8);
            basicInformation.SoftwareVersion = test.Substring(9, 4);
            return basicInformation;
        }

    }
}
