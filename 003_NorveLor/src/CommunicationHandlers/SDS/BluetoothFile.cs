using System;
using System.Linq;

namespace NorveLor.CommunicationHandlers.SDS
{
        /// <summary>
        /// Forwards file reads to the shared command object, which must be set through
        /// ADDSearchobject first.
        /// </summary>
        class BluetoothFile : SDSFile
        {
           private BluetoothComand m_Command;
            /// <summary>
            /// Read all bytes from given file path
            /// </summary>
            /// <param name="path">File path</param>
            /// <returns></returns>
            public override byte[] ReadAllBytes(string path)
            {
                // A zero byte count makes the command ask for the whole file.
                return m_Command.ReadBytes(path, 0, 0);
            }
            /// <summary>
            /// Read fragment of file from given path
            /// </summary>
            /// <param name="path">File path</param>
            /// <param name="Seek">Start location</param>
            /// <param name="BytesToRead">Number of bytes to read</param>
            /// <returns></returns>
            public override byte[] ReadBytes(string path, UInt32 Seek, UInt32 BytesToRead)
            {
                return m_Command.ReadBytes(path, Seek, BytesToRead);
            }
            public override void ADDSearchobject(BluetoothComand obj)
            {
                m_Command = obj;
            }
        }
    
}
