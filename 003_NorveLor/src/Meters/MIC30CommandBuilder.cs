/*
 * Builds the binary request frames for the MIC30. Each frame is a one-letter command byte followed
 * by its arguments, run through Crc.Add and paired with a length. The 214 matches the size of the
 * full cell record that MIC30 waits for.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;

namespace NorveLor.Meters
{
    internal class MIC30CommandBuilder
    {

        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new Byte[]
                {
                    0x56, //V
                }), 18);
        }

        public DataFrame LastCellinBank(int bank)
        {
            return new DataFrame(Crc.Add(new Byte[]
                {
                    0x4f, //O
                    (byte)bank, //bank
                }), 3);
        }

        /// <summary>
        /// The cell byte comes before the bank byte, the reverse of the parameter order. Both
        /// arguments keep only their low 8 bits.
        /// </summary>
        public DataFrame GetData(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new Byte[]
                {
                    0x44, //D
                    (byte)cell, //cell
                    (byte)bank, //bank
                }), 214, true);
        }
    }
}
