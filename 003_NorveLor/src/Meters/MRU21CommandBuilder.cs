/*
 * Builds request frames for the meter: each method puts a command byte and its arguments into an
 * array, passes it through Crc.Add and wraps the result in a DataFrame with per-command settings.
 */
using NorveLor.CommunicationHandlers;
using Message = NorveLor.CommunicationHandlers.MessageHandlers.DataFrame;

namespace NorveLor.Meters
{
    internal class MRU21CommandBuilder
    {
        public Message VersionFrame()
        {
            byte[] message = { 86 };
            message = Crc.Add(message);
            return new Message(message, 18);
        }
        public Message LastInBank(int bank)
        {
            
            byte[] message = { 79, (byte)bank };
            message = Crc.Add(message);
            return new Message(message , 3);
        }
        public Message GetData(int bank, int cell)
        {


            byte[] Req = { 84, (byte)bank, (byte)cell };
            Req = Crc.Add(Req);

            return new Message(Req, 100, true);
        }
    }
}
