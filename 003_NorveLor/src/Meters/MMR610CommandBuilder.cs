/*
 * Builds the request frames for the meter. Each method passes a command byte and its arguments
 * through Crc.Add into a DataFrame; bank and cell are cast to byte, so only 0 to 255 pass
 * unchanged.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Threading;

namespace NorveLor.Meters
{ 
    class MMR610CommandBuilder 
    {

        public DataFrame VersionFrame()
        {
            Thread.Sleep(50);
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 18);
        }
        
        public DataFrame EnableMeter()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x73, 0x01 }), 1, true);
        }

        public DataFrame LastInBank(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4F, (byte)bank }), 3);
        }
        
        /// <summary>
        /// The 18 matches the reply length at which ReceivedMesType parses.
        /// </summary>
        public DataFrame GetData(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x44, (byte)bank, (byte)cell}), 18,true);
        }
    }
}
