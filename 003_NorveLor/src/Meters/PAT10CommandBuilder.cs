using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    /// <summary>
    /// Requests of the PAT-10 family (PAT10, EasiPAT10, EasiPAT2, PAT2E): one command byte and its
    /// parameters through Crc.Add; the second DataFrame argument is the reply length, CRC included.
    /// The settings pages are read with the upper-case letters of the commands that write them
    /// ('t' test pages, 'u' meter settings), as the PAT-805/806 read with 'H' what 'h' writes.
    /// </summary>
    class PAT10CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 16);
        }

        /// <summary>
        /// Serial number: the page the PAT-805 reads its serial number from; PAT10 keeps the
        /// first four ASCII characters of the reply.
        /// </summary>
        public DataFrame getSerial1()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'R', 0x03, 0x00 }), 258);
        }

        public DataFrame LastCellInBank(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4F, (byte)bank }), 3);
        }

        public DataFrame ReadCellsData(int bank, int cells)
        {
            // The cell comes before the bank; the reply is one 264-byte record.
            return new DataFrame(Crc.Add(new byte[] { 68, (byte)cells, (byte)bank }), 264);
        }

        /// <summary>
        /// Test-parameter page 1..6 (the mode comes back in byte 2): 4 header bytes and 20 slots of
        /// 8 bytes.
        /// </summary>
        public DataFrame ReadSettings(int page)
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'T', (byte)page }), 166);
        }

        /// <summary>
        /// General meter settings: the 82-byte block that MeterSettings decodes.
        /// </summary>
        public DataFrame ReadSettingsMeter()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'U' }), 84);
        }

        /// <summary>
        /// Writes a page built by GenerateSettingsToSend (it starts with 't' or 'u'); the meter
        /// answers 0x06 when it accepts it, as the PAT-805 answers a written page.
        /// </summary>
        public DataFrame SendSettings(byte[] data)
        {
            return new DataFrame(Crc.Add(data), 3);
        }
    }
}
