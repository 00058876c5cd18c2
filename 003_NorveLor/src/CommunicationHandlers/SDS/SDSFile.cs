/*
 * Wraps the native SDS entry functions in a file-style API for creating, deleting, testing,
 * sizing, reading and writing entries by slash-separated path. Every public operation first calls
 * SDS.OpenDisc with the given path, then makes a native call and casts its numeric result to
 * DOSStatus. A failed open, any status other than STATUS_OK, or an exception yields false, null,
 * zero or PERM_READ rather than an error. Existence and size both walk a directory listing to find
 * the entry by name. Partial writes read the whole entry, patch it in memory and write it all
 * back.
 */
using NorveLor.CommunicationHandlers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace NorveLor.CommunicationHandlers.SDS
{
    class SDSFile
    {
        /// <summary>
        /// Creates an entry by writing zero bytes from a null buffer, so the native write receives
        /// an empty payload.
        /// </summary>
        public bool Create(string path, Permission filePermission)
        {
            if (SDS.OpenDisc(path))
            {
                try
                {
                    DOSStatus status;
                    status = (DOSStatus)SDS.writeEntry(path, IntPtr.Zero, 0);

                    if (status == DOSStatus.STATUS_OK)
                    {
                        return true;
                    }
                }
                catch
                {

                }

            }
            return false;
        }

        public bool Delete(string path)
        {
            if (SDS.OpenDisc(path))
            {
                try
                {
                    DOSStatus status;
                    status = (DOSStatus)SDS.removeEntry(path);

                    if (status == DOSStatus.STATUS_OK)
                    {
                        return true;
                    }
                }
                catch
                {

                }
            }
            return false;
        }

        public bool Exists(string path)
        {
            if (SDS.OpenDisc(path))
            {
                var fileName = GetFileName(path);
                // Capacity 16 is the room the native call gets for each entry name it returns.
                var name = new StringBuilder(16);
                byte cat1 = 0, cat2 = 0;
                uint length = 0;

                try
                {
                    // Lists the parent directory from GetFilePath, then fetches further entries by
                    // calling getEntry with an empty path until a name equals the last path
                    // segment or the status stops being OK; only a match leaves STATUS_OK.
                    DOSStatus status = (DOSStatus)SDS.getEntry(GetFilePath(path), name, out cat1, out cat2, out length);

                    while ((status == DOSStatus.STATUS_OK) && (name.ToString() != fileName))
                    {
                        status = (DOSStatus)SDS.getEntry("", name, out cat1, out cat2, out length);
                    }

                    if (status == DOSStatus.STATUS_OK)
                    {
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        public Permission GetPermission(string path)
        {

            // PERM_READ is returned when the disc cannot be opened, the lookup fails or an
            // exception occurs. Unlike Exists, the full path goes to getEntry, only the first
            // entry is used, and its second category byte is cast directly to Permission.
            var result = Permission.PERM_READ;

            if (SDS.OpenDisc(path))
            {
                var name = new StringBuilder(16);
                byte cat1 = 0, cat2 = 0;
                uint length = 0;

                try
                {
                    DOSStatus status = (DOSStatus)SDS.getEntry(path, name, out cat1, out cat2, out length);

                    if (status == DOSStatus.STATUS_OK)
                    {
                        result = (Permission)cat2;
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Always throws; permissions can only be read, through GetPermission.
        /// </summary>
        public void SetPermission(string path, Permission filePermission)
        {
            throw new Exception("SDS does not support permission setting!");
        }

        public virtual byte[] ReadAllBytes(string path)
        {
            byte[] data = null;
            // A size of zero, from an empty entry or a failed lookup, makes this return null
            // without reading.
            var length = GetFileSize(path);
            if (length > 0)
            {
                data = ReadBytes(path, 0, length);
            }

            return data;
        }

        public virtual byte[] ReadBytes(string path, uint offset, uint bytesToRead)
        {
            byte[] result = null;

            if (SDS.OpenDisc(path))
            {
                try
                {
                    // The unmanaged buffer is exactly bytesToRead long and is copied out only on
                    // STATUS_OK; otherwise the result stays null.
                    IntPtr unmanagedPointer = Marshal.AllocHGlobal((int)bytesToRead);
                    DOSStatus status = (DOSStatus)SDS.readEntry(path, unmanagedPointer, offset, bytesToRead);

                    if (status == DOSStatus.STATUS_OK)
                    {
                        result = new byte[bytesToRead];
                        Marshal.Copy(unmanagedPointer, result, 0, (int)bytesToRead);
                    }
                    Marshal.FreeHGlobal(unmanagedPointer);
                }
                catch
                {
                }
            }
            return result;
        }

        public bool WriteAllBytes(string path, byte[] data)
        {
            if (SDS.OpenDisc(path))
            {
                try
                {
                    // Null or empty data is refused before any allocation, so this cannot write a
                    // zero-length entry; Create does that.
                    if (data == null || data.Length == 0)
                    {
                        return false;
                    }

                    IntPtr unmanagedPointer = Marshal.AllocHGlobal(data.Length);
                    Marshal.Copy(data, 0, unmanagedPointer, data.Length);

                    // The buffer is released right after the native write, before the status is
                    // examined.
                    DOSStatus status = (DOSStatus)SDS.writeEntry(path, unmanagedPointer, (uint)data.Length);
                    Marshal.FreeHGlobal(unmanagedPointer);

                    if (status == DOSStatus.STATUS_OK)
                    {
                        return true;
                    }
                }
                catch
                {

                }
            }
            return false;
        }

        public bool WriteBytes(string path, byte[] data, uint seek)
        {

            if (SDS.OpenDisc(path))
            {
                try
                {
                    if (data == null || data.Length == 0)
                    {
                        return false;
                    }

                    // Existing content is loaded so new bytes can be overlaid at the seek offset.
                    // For example, 10 existing bytes with seek 8 and 4 new bytes give a 12-byte
                    // entry; seek 15 leaves bytes 10 to 14 zero and gives 19 bytes.
                    MemoryStream memoryStream = new MemoryStream();
                    if (Exists(path))
                    {
                        var oldData = ReadAllBytes(path);
                        if (oldData != null)
                        {
                            memoryStream.Write(oldData, 0, oldData.Length);
                        }
                    }

                    BinaryWriter binWriter = new BinaryWriter(memoryStream);


                    // Casting seek to int makes offsets above int.MaxValue negative, so Seek
                    // throws and the method returns false.
                    binWriter.Seek((int)seek, SeekOrigin.Begin);
                    binWriter.Write(data);

                    // WriteAllBytes opens the disc again and replaces the whole entry with the
                    // merged bytes.
                    bool written = WriteAllBytes(path, memoryStream.ToArray());

                    binWriter.Close();
                    return written;
                }
                catch 
                {
                    return false;
                }
            }
            


            return false;
        }

        /// <summary>
        /// Uses the same directory walk as Exists and returns the matching entry's length, or 0
        /// when none matches, so a missing entry and an empty one look the same.
        /// </summary>
        protected uint GetFileSize(string path)
        {
            if (SDS.OpenDisc(path))
            {
                var fileName = GetFileName(path);
                var name = new StringBuilder(16);
                byte cat1 = 0, cat2 = 0;
                uint length = 0;

                try
                {
                    DOSStatus status = (DOSStatus)SDS.getEntry(GetFilePath(path), name, out cat1, out cat2, out length);

                    while ((status == DOSStatus.STATUS_OK) && (name.ToString() != fileName))
                    {
                        status = (DOSStatus)SDS.getEntry("", name, out cat1, out cat2, out length);
                    }

                    if (status == DOSStatus.STATUS_OK)
                    {
                        return length;
                    }
                }
                catch
                {
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the last non-empty segment, e.g. "dir/sub/file" gives "file"; an empty path or
        /// one made only of slashes gives an empty string.
        /// </summary>
        protected string GetFileName(string path)
        {
            var splittedPath = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (splittedPath != null && splittedPath.Length > 0)
            {
                return splittedPath[splittedPath.Length - 1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Drops the last segment and the character before it, e.g. "dir/sub/file" gives "dir/sub";
        /// a single segment such as "file" or "/file" gives an empty string.
        /// </summary>
        protected string GetFilePath(string path)
        {
            var splittedPath = path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (splittedPath != null && splittedPath.Length > 1)
            {
                var name = splittedPath[splittedPath.Length - 1];

                return path.Remove(path.Length - (name.Length + 1));
            }
            return string.Empty;
        }

        public virtual void ADDSearchobject(BluetoothComand obj)
        {
         
        }
    }
}
