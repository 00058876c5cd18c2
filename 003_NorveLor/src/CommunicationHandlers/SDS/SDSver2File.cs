/*
 * Reads and writes whole entries and byte ranges on a disc through the static SDSver2 calls. Each
 * method first opens the disc named by the path, and a native result counts as success only when
 * it equals DOSStatus.STATUS_OK. Exceptions inside the try blocks are swallowed, so callers see
 * false or null instead. WriteBytes builds on the other members: it reads the old content with
 * ReadAllBytes, overlays the new bytes in memory at the seek offset, and writes the whole buffer
 * back with WriteAllBytes. Unmanaged buffers from Marshal carry the bytes between managed arrays
 * and the native calls.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace NorveLor.CommunicationHandlers.SDS
{
    class SDSver2File
    {
        #region IDOS Members

        public bool Create(string path, Permission filePermission)
        {
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    // A null pointer with length zero makes the native write create the entry with
                    // no content.
                    DOSStatus res = (DOSStatus)SDSver2.writeEntry(path, IntPtr.Zero, 0);

                    if (res == DOSStatus.STATUS_OK)
                        return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public bool Delete(string path)
        {
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    DOSStatus res = (DOSStatus)SDSver2.removeEntry(path);

                    if (res == DOSStatus.STATUS_OK)
                        return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public bool Exists(string path)
        {
           return (SDSver2.OpenDisc(path) && SDSver2.isExist(path) );
        }

        public virtual byte[] ReadAllBytes(string path)
        {
            byte[] retVal = null;

            if (SDSver2.OpenDisc(path))
            {
                // A size of zero returns null rather than an empty array, so callers cannot tell
                // an empty entry from a failed read.
                uint size = SDSver2.getSize(path);
                if (size > 0)
                {
                    retVal = ReadBytes(path, 0, size);
                }
            }
            return retVal;
        }

        public virtual byte[] ReadBytes(string path, uint offset, uint bytesToRead)
        {
            byte[] retVal = null;

            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    // The native read fills this unmanaged buffer of bytesToRead bytes. Bytes are
                    // copied out only on STATUS_OK; any other status leaves retVal null.
                    IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)bytesToRead);

                    byte result = SDSver2.readEntry(path, ptr, offset, bytesToRead);

                    DOSStatus res = (DOSStatus)result;

                    if (res == DOSStatus.STATUS_OK)
                    {
                        retVal = new byte[bytesToRead];
                        Marshal.Copy(ptr, retVal, 0, (int)bytesToRead);
                    }
                    Marshal.FreeHGlobal(ptr);
                }
                catch (Exception)
                {
                }
            }

            return retVal;
        }

        public bool WriteAllBytes(string path, byte[] data)
        {
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    // Null or empty data is refused, but only after the disc has been opened.
                    if (data == null || data.Length == 0)
                        return false;

                    IntPtr ptr = Marshal.AllocHGlobal(data.Length);
                    Marshal.Copy(data, 0, ptr, data.Length);

                    DOSStatus res = (DOSStatus)SDSver2.writeEntry(path, ptr, (uint)data.Length);
                    Marshal.FreeHGlobal(ptr);

                    if (res == DOSStatus.STATUS_OK)
                        return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        #endregion

        public bool WriteBytes(string path,  byte[] data, uint seek)
        {
            if (SDSver2.OpenDisc(path))
            {
                try
                {
                    if (data == null || data.Length==0)
                        return false;

                    MemoryStream streamIn = new MemoryStream();

                    // Exists opens the disc again. A missing entry leaves the stream empty, so the
                    // new data is written at seek over zero bytes.
                    if (Exists(path))
                    { 
                        byte[] dataOld = ReadAllBytes(path);
                        if (dataOld != null)
                            streamIn.Write(dataOld, 0, dataOld.Length);
                    }
                               
                    // MemoryStream zero-fills any gap when a write starts past its end. For
                    // example, with an old entry of 10 bytes, seek 15 and 4 data bytes, the result
                    // is 19 bytes with bytes 10 to 14 zero. With seek 8 instead, it is 12 bytes:
                    // bytes 8 and 9 are overwritten and two bytes are appended.
                    BinaryWriter binWriter = new BinaryWriter(streamIn);
                    binWriter.Seek(((int)seek), SeekOrigin.Begin);
                    binWriter.Write(data);

                    // The result of WriteAllBytes is passed on to the caller.
                    bool written = WriteAllBytes(path, streamIn.ToArray());

                    // The array was already taken by ToArray, so closing the writer here does not
                    // affect what was written.
                    binWriter.Close();
                    return written;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Passes straight through to SDSver2.CloseDisc.
        /// </summary>
        public virtual bool CloseDisc()
        {
            return SDSver2.CloseDisc();
        }

        public virtual void ADDSearchobject(BluetoothComand obj)
        {
        }
    }
}
