/*
 * Builds the ASCII query frames sent to the BT-120. Each is a text command ending in CR LF,
 * encoded as UTF-8 and wrapped in a DataFrame with the same numeric argument 38; only VersionFrame
 * leaves out the third constructor argument. Index placeholders are filled with int.Parse of the
 * given strings, so a non-numeric index throws FormatException and leading zeros or surrounding
 * spaces are dropped, e.g. " 07" becomes 7.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;
using System.Text;

namespace NorveLor.Meters
{
    class BT120CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            string command = "*idn?" + "\r\n";
            return new DataFrame(Encoding.UTF8.GetBytes(command), 38);
        }

        public DataFrame DataStringFrame()
        {
            string command = "MEMory:DATA:STRing?" + "\r\n";
            return new DataFrame(Encoding.UTF8.GetBytes(command), 38, true);
        }

        public DataFrame DataVAFrame(string index)
        {
            string command = "MEMory:DATA:REC:STRing:VA? <StrIdx>" + "\r\n";
            return new DataFrame(Encoding.UTF8.GetBytes(command.Replace("<StrIdx>", int.Parse(index).ToString())), 38, true);
        }

        public DataFrame DataRoundFrame(string index)
        {
            string command = "MEMory:DATA:ROUNd? <StrIdx>" + "\r\n";
            return new DataFrame(Encoding.UTF8.GetBytes(command.Replace("<StrIdx>", int.Parse(index).ToString())), 38, true);
        }

        /// <summary>
        /// Both placeholders are replaced: the string index comes from the parent string node's
        /// Attention and the round index from the round's name.
        /// </summary>
        public DataFrame DataImpedanceFrame(string index, string roundIndex)
        {
            string command = "MEMory:DATA:REC:STRing:IMpedance? <StrIdx>,<RoundIdx>" + "\r\n";
            return new DataFrame(Encoding.UTF8.GetBytes(command.Replace("<StrIdx>", int.Parse(index).ToString()).Replace("<RoundIdx>", int.Parse(roundIndex).ToString())), 38, true);
        }

        public DataFrame DataMeterImpedanceFrame()
        {
            string command = "MEMory:DATA:REC:METer:IMpedance?" + "\r\n";
            return new DataFrame(Encoding.UTF8.GetBytes(command), 38, true);
        }

        public DataFrame DataMeterVAFrame()
        {
            string command = "MEMory:DATA:REC:METer:VA?" + "\r\n";
            return new DataFrame(Encoding.UTF8.GetBytes(command), 38, true);
        }
    }
}
