using System;
using System.Linq;

namespace NorveLor.CommunicationHandlers.SDS
{
    /// <summary>
    /// Version-2 file access with the same forwarding as the older class; closing a disc has
    /// nothing to release.
    /// </summary>
    class BTver2File: SDSver2File
    {
        private BluetoothComand m_Command;
        /// <summary>
        /// Read all bytes from given file path
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns></returns>
        public override byte[] ReadAllBytes(string path)
        {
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
        public override Boolean CloseDisc()
        {
            return true;
        }
    }
}
