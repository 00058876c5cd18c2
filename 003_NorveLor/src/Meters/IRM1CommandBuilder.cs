/*
 * Builds IRM1 request frames as byte arrays with a CRC added by Crc.Add. Each frame is wrapped in
 * a DataFrame with the same number that ParseVersionFrame and ParseData check reply lengths
 * against (29, 59, 61). Every frame starts with a two-byte size field and a command letter. Page
 * frames then carry the serial number as two ASCII characters followed by the rest of it as a
 * 16-bit number.
 */
namespace NorveLor.Meters
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;

    using NorveLor.CommunicationHandlers.MessageHandlers;
    class IRM1CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            byte[] frameData = new byte[] {
                0x06, 0x00, // Size of whole frame(without crc)
                (byte)'V', 0x00, // Command

            };
            //addcrc
            frameData = CommunicationHandlers.Crc.Add(frameData);

            return new DataFrame(frameData, 29);
        }

        /// <summary>
        /// Serialnumber needs at least two characters, and its remainder must be accepted by
        /// Int16.Parse (-32768..32767); otherwise Substring or Parse throws. Example: "AB1234"
        /// gives 'A','B',0xD2,0x04 on a little-endian machine.
        /// </summary>
        public DataFrame ReadFlashPageCell(string Serialnumber, Int16 pageIndex)
        {
            byte[] serial = System.Text.Encoding.ASCII.GetBytes(Serialnumber.Substring(0, 2));
            byte[] pageno = System.BitConverter.GetBytes(Convert.ToUInt16(pageIndex));
            byte byte1;
            byte byte2;

            FromShort(Int16.Parse(Serialnumber.Substring(2)), out byte1, out byte2);

            byte[] frameData = new byte[]
            {
                0x0C,0x00, // Size of whole frame(without crc)
                (byte)'U', //comm
                serial[0],serial[1],byte1,byte2,
                0x01,
               pageno[0],pageno[1]

            };

            //add crc
            frameData = CommunicationHandlers.Crc.Add(frameData);
            return new DataFrame(frameData, 59);

        }
        public DataFrame ReadFlashPageLogger(string Serialnumber, int pageIndex)
        {
            byte[] serial = System.Text.Encoding.ASCII.GetBytes(Serialnumber.Substring(0, 2));
            // GetBytes of an int yields four bytes and only the first two are sent. On a
            // little-endian machine, page 300 goes out as 0x2C,0x01, and pages above 65535 lose
            // their high bits.
            byte[] pageno = System.BitConverter.GetBytes(pageIndex);
            byte byte1;
            byte byte2;

            FromShort(Int16.Parse(Serialnumber.Substring(2)), out byte1, out byte2);

            byte[] frameData = new byte[]
            {
                0x0B, 0x00,
                (byte)'J',
                serial[0], serial[1],
                byte1, byte2,
               pageno[0],pageno[1]

            };

            //add crc
            frameData = CommunicationHandlers.Crc.Add(frameData);
            return new DataFrame(frameData, 61);

        }
        private void FromShort(short number, out byte byte1, out byte byte2)
        {
            byte[] byteArr = BitConverter.GetBytes(number);
            byte2 = byteArr[1];
            byte1 = byteArr[0];
        }
        /// <summary>
        /// Same 'U' layout as ReadFlashPageCell with the page fixed at 65535 (0xFF,0xFF); IRM1
        /// sends it to retrieve the configuration.
        /// </summary>
        public DataFrame ReadData(string serialNumber)
        {
            byte[] serial = System.Text.Encoding.ASCII.GetBytes(serialNumber.Substring(0, 2));
            byte[] pageno = System.BitConverter.GetBytes(Convert.ToUInt16(65535));
            byte byte1;
            byte byte2;

            FromShort(Int16.Parse(serialNumber.Substring(2)), out byte1, out byte2);

            byte[] frameData = new byte[]
            {
                0x0C,0x00, // Size of whole frame(without crc)
                (byte)'U', //comm
                serial[0],serial[1],byte1,byte2,
                0x01,
               pageno[0],pageno[1]

            };

            //add crc
            frameData = CommunicationHandlers.Crc.Add(frameData);
            return new DataFrame(frameData, 59);

        }
    }

}
