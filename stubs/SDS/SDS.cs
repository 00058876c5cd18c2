// Stand-in for the native SDS disc driver, which is not part of the project: a managed replacement
// of the static SDS and SDSver2 classes. Instead of a meter's disc it serves a disc image file
// mounted with MountImage: its raw pages and its entries (files), with the DOSStatus codes the
// callers test. One image is mounted at a time; the drive part of a path ("A:/", "B:", "A0:/") is
// not used to choose it. Writes go straight back into the image file.
//
// Connected meters: the NORVELOR_SDS_DEVICES setting (environment variable) lists device files,
// separated by ';'; a meter is connected while its file exists. Device file: one item a line,
// '#' starts a comment, paths relative to the device file:
//   version MIC-10k1 1.05B    the meter's version reply (what its model's ParseVersionFrame reads)
//   discA mic10k1-a.img       the image file of disc A
//   discB mic10k1-b.img       the image file of disc B
//
// Image file layout (all numbers little endian):
//   "SDSIMAGE"                8 bytes
//   uint32 pageCount          pages on the disc (diskInfo)
//   uint32 firstRawPage       first page of the raw area (firstRawPageNumber)
//   uint32 storedPages        pages held in the file; pages from here to pageCount read as erased (0xFF)
//   storedPages x 1056 bytes  pages 0, 1, 2 ...
//   entries up to the end of the file, each:
//     byte nameLength, name (ASCII, path inside the disc, e.g. ".bagel" or "dir/file"),
//     byte cat1, byte cat2 (cat2 holds the Permission bits), uint32 length, length bytes of data
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace NorveLor.CommunicationHandlers.SDS
{
    /// <summary>
    /// A disc image held in memory while it is mounted.
    /// </summary>
    internal class SDSImage
    {
        public const int PageSize = 1056;
        static readonly byte[] Magic = Encoding.ASCII.GetBytes("SDSIMAGE");

        public class Entry
        {
            public string Name;
            public byte Cat1;
            public byte Cat2;
            public byte[] Data;
        }

        public string FileName;
        public uint PageCount;
        public uint FirstRawPage;
        public List<byte[]> Pages = new List<byte[]>();
        public List<Entry> Entries = new List<Entry>();

        public SDSImage(uint pageCount, uint firstRawPage)
        {
            PageCount = pageCount;
            FirstRawPage = firstRawPage;
        }

        public static SDSImage Load(string fileName)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
            {
                if (!reader.ReadBytes(Magic.Length).SequenceEqual(Magic))
                {
                    return null;
                }
                SDSImage image = new SDSImage(reader.ReadUInt32(), reader.ReadUInt32());
                image.FileName = fileName;
                uint stored = reader.ReadUInt32();
                for (uint i = 0; i < stored; i++)
                {
                    image.Pages.Add(reader.ReadBytes(PageSize));
                }
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    Entry entry = new Entry();
                    entry.Name = Encoding.ASCII.GetString(reader.ReadBytes(reader.ReadByte()));
                    entry.Cat1 = reader.ReadByte();
                    entry.Cat2 = reader.ReadByte();
                    entry.Data = reader.ReadBytes(reader.ReadInt32());
                    image.Entries.Add(entry);
                }
                return image;
            }
        }

        public void Save(string fileName)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                writer.Write(Magic);
                writer.Write(PageCount);
                writer.Write(FirstRawPage);
                writer.Write((uint)Pages.Count);
                foreach (byte[] page in Pages)
                {
                    writer.Write(page);
                }
                foreach (Entry entry in Entries)
                {
                    byte[] name = Encoding.ASCII.GetBytes(entry.Name);
                    writer.Write((byte)name.Length);
                    writer.Write(name);
                    writer.Write(entry.Cat1);
                    writer.Write(entry.Cat2);
                    writer.Write(entry.Data.Length);
                    writer.Write(entry.Data);
                }
            }
        }

        /// <summary>
        /// The path inside the disc: the drive part up to ":" and the slashes are dropped,
        /// "A0:/dir/file" gives "dir/file".
        /// </summary>
        public static string EntryName(string path)
        {
            int colon = path.IndexOf(':');
            return string.Join("/", path.Substring(colon + 1).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public Entry Find(string path)
        {
            string name = EntryName(path);
            return Entries.Find(e => e.Name == name);
        }

        public byte[] ReadPage(uint page)
        {
            if (page >= PageCount)
            {
                return null;
            }
            if (page < Pages.Count)
            {
                return Pages[(int)page];
            }
            return Enumerable.Repeat((byte)0xFF, PageSize).ToArray();
        }

        public bool WritePage(uint page, byte[] data)
        {
            if (page >= PageCount)
            {
                return false;
            }
            while (Pages.Count <= page)
            {
                Pages.Add(Enumerable.Repeat((byte)0xFF, PageSize).ToArray());
            }
            Pages[(int)page] = data;
            Save(FileName);
            return true;
        }

        public void WriteEntry(string path, byte[] data)
        {
            Entry entry = Find(path);
            if (entry == null)
            {
                entry = new Entry { Name = EntryName(path), Cat2 = (byte)(Permission.PERM_READ | Permission.PERM_WRITE) };
                Entries.Add(entry);
            }
            entry.Data = data;
            Save(FileName);
        }

        public bool RemoveEntry(string path)
        {
            Entry entry = Find(path);
            if (entry == null)
            {
                return false;
            }
            Entries.Remove(entry);
            Save(FileName);
            return true;
        }

        /// <summary>
        /// Entries directly in the directory named by path; a path that names an entry lists that
        /// entry alone.
        /// </summary>
        public List<Entry> List(string path)
        {
            Entry file = Find(path);
            if (file != null)
            {
                return new List<Entry> { file };
            }
            string dir = EntryName(path);
            string prefix = dir.Length == 0 ? "" : dir + "/";
            return Entries.FindAll(e => e.Name.StartsWith(prefix) && e.Name.IndexOf('/', prefix.Length) < 0);
        }
    }

    /// <summary>
    /// The first version of the disc driver: status codes come back as int.
    /// </summary>
    internal static class SDS
    {
        static readonly object _lock = new object();
        static SDSImage _image;
        static List<SDSImage.Entry> _listing;
        static int _listingIndex;

        /// <summary>
        /// Only a mounted image can be opened: there is no disc driver here.
        /// </summary>
        public static bool OpenDisc(string path)
        {
            return _image != null;
        }

        public static bool MountImage(string fileName)
        {
            lock (_lock)
            {
                _image = null;
                _listing = null;
                try
                {
                    _image = SDSImage.Load(fileName);
                }
                catch (Exception ex)
                {
                    Program_Log.LogError("SDS MountImage: " + ex.Message);
                }
                return _image != null;
            }
        }

        public static bool CloseDisc()
        {
            lock (_lock)
            {
                bool wasOpen = _image != null;
                _image = null;
                _listing = null;
                return wasOpen;
            }
        }

        public static int diskInfo(string path, out uint pages, out uint pageSize)
        {
            pages = 0;
            pageSize = 0;
            SDSImage image = _image;
            if (image == null)
            {
                return (int)DOSStatus.STATUS_NOTOPEN;
            }
            pages = image.PageCount;
            pageSize = SDSImage.PageSize;
            return (int)DOSStatus.STATUS_OK;
        }

        public static int firstRawPageNumber(string path, out uint page)
        {
            page = 0;
            SDSImage image = _image;
            if (image == null)
            {
                return (int)DOSStatus.STATUS_NOTOPEN;
            }
            page = image.FirstRawPage;
            return (int)DOSStatus.STATUS_OK;
        }

        public static int readRawPage(string path, uint page, IntPtr buffer)
        {
            lock (_lock)
            {
                if (_image == null)
                {
                    return (int)DOSStatus.STATUS_NOTOPEN;
                }
                byte[] data = _image.ReadPage(page);
                if (data == null)
                {
                    return (int)DOSStatus.STATUS_INVALIDARGUMENT;
                }
                Marshal.Copy(data, 0, buffer, data.Length);
                return (int)DOSStatus.STATUS_OK;
            }
        }

        /// <summary>
        /// A block is the page without the 8-byte header of each of its four 264-byte sectors (as
        /// BluetoothRaw.ReadPageBlock strips them), zero-filled up to len.
        /// </summary>
        public static int readRawBlock(string path, uint page, IntPtr buffer, uint len)
        {
            lock (_lock)
            {
                if (_image == null)
                {
                    return (int)DOSStatus.STATUS_NOTOPEN;
                }
                byte[] data = _image.ReadPage(page);
                if (data == null)
                {
                    return (int)DOSStatus.STATUS_INVALIDARGUMENT;
                }
                List<byte> block = new List<byte>();
                for (int sector = 0; sector < 4; sector++)
                {
                    block.AddRange(data.Skip(sector * 264 + 8).Take(256));
                }
                while (block.Count < len)
                {
                    block.Add(0);
                }
                Marshal.Copy(block.ToArray(), 0, buffer, (int)len);
                return (int)DOSStatus.STATUS_OK;
            }
        }

        public static int writeRawPage(string path, uint page, IntPtr buffer)
        {
            lock (_lock)
            {
                if (_image == null)
                {
                    return (int)DOSStatus.STATUS_NOTOPEN;
                }
                byte[] data = new byte[SDSImage.PageSize];
                Marshal.Copy(buffer, data, 0, data.Length);
                return (int)(_image.WritePage(page, data) ? DOSStatus.STATUS_OK : DOSStatus.STATUS_INVALIDARGUMENT);
            }
        }

        /// <summary>
        /// Writes the whole entry, making it if it isn't there; len 0 leaves it empty.
        /// </summary>
        public static int writeEntry(string path, IntPtr buffer, uint len)
        {
            lock (_lock)
            {
                if (_image == null)
                {
                    return (int)DOSStatus.STATUS_NOTOPEN;
                }
                if (SDSImage.EntryName(path).Length == 0)
                {
                    return (int)DOSStatus.STATUS_INVALIDARGUMENT;
                }
                byte[] data = new byte[len];
                if (len > 0)
                {
                    Marshal.Copy(buffer, data, 0, (int)len);
                }
                _image.WriteEntry(path, data);
                return (int)DOSStatus.STATUS_OK;
            }
        }

        public static int removeEntry(string path)
        {
            lock (_lock)
            {
                if (_image == null)
                {
                    return (int)DOSStatus.STATUS_NOTOPEN;
                }
                return (int)(_image.RemoveEntry(path) ? DOSStatus.STATUS_OK : DOSStatus.STATUS_NOTFOUND);
            }
        }

        /// <summary>
        /// Reads len bytes from off; bytes past the end of the entry come back as 0.
        /// </summary>
        public static int readEntry(string path, IntPtr buffer, uint off, uint len)
        {
            lock (_lock)
            {
                if (_image == null)
                {
                    return (int)DOSStatus.STATUS_NOTOPEN;
                }
                SDSImage.Entry entry = _image.Find(path);
                if (entry == null)
                {
                    return (int)DOSStatus.STATUS_NOTFOUND;
                }
                if (off > entry.Data.Length)
                {
                    return (int)DOSStatus.STATUS_INVALIDARGUMENT;
                }
                byte[] data = new byte[len];
                Array.Copy(entry.Data, (int)off, data, 0, (int)Math.Min(len, entry.Data.Length - off));
                Marshal.Copy(data, 0, buffer, (int)len);
                return (int)DOSStatus.STATUS_OK;
            }
        }

        /// <summary>
        /// Gives one entry of the directory dir a call; an empty dir goes on with the listing the
        /// last call started. STATUS_NOTFOUND when no entry is left.
        /// </summary>
        public static int getEntry(string dir, StringBuilder name, out byte cat1, out byte cat2, out uint len)
        {
            cat1 = 0;
            cat2 = 0;
            len = 0;
            lock (_lock)
            {
                if (_image == null)
                {
                    return (int)DOSStatus.STATUS_NOTOPEN;
                }
                if (dir != "")
                {
                    _listing = _image.List(dir);
                    _listingIndex = 0;
                }
                if (_listing == null || _listingIndex >= _listing.Count)
                {
                    return (int)DOSStatus.STATUS_NOTFOUND;
                }
                SDSImage.Entry entry = _listing[_listingIndex++];
                name.Clear();
                name.Append(entry.Name.Substring(entry.Name.LastIndexOf('/') + 1));
                cat1 = entry.Cat1;
                cat2 = entry.Cat2;
                len = (uint)entry.Data.Length;
                return (int)DOSStatus.STATUS_OK;
            }
        }

        /// <summary>
        /// The connected meter number index (counted from 0): its version reply and the image
        /// files of its discs A and B. STATUS_NOTFOUND past the last one.
        /// </summary>
        public static int getDevice(uint index, StringBuilder version, StringBuilder discA, StringBuilder discB)
        {
            string[] files = (Environment.GetEnvironmentVariable("NORVELOR_SDS_DEVICES") ?? "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(File.Exists).ToArray();
            if (index >= files.Length)
            {
                return (int)DOSStatus.STATUS_NOTFOUND;
            }
            version.Clear();
            discA.Clear();
            discB.Clear();
            string dir = Path.GetDirectoryName(Path.GetFullPath(files[index]));
            foreach (string line in File.ReadAllLines(files[index]))
            {
                string[] item = line.Trim().Split(new char[] { ' ' }, 2);
                string value = item.Length < 2 ? "" : item[1].Trim();
                switch (item[0])
                {
                    case "version":
                        version.Append(value);
                        break;
                    case "discA":
                        discA.Append(Path.Combine(dir, value));
                        break;
                    case "discB":
                        discB.Append(Path.Combine(dir, value));
                        break;
                }
            }
            return (int)DOSStatus.STATUS_OK;
        }

        internal static bool IsExist(string path)
        {
            lock (_lock)
            {
                return _image != null && _image.Find(path) != null;
            }
        }

        internal static uint GetSize(string path)
        {
            lock (_lock)
            {
                SDSImage.Entry entry = _image == null ? null : _image.Find(path);
                return entry == null ? 0 : (uint)entry.Data.Length;
            }
        }
    }

    /// <summary>
    /// The second version of the disc driver: the same disc, status codes as uint or byte, images
    /// mounted under a drive letter.
    /// </summary>
    internal static class SDSver2
    {
        public static bool OpenDisc(string path)
        {
            return SDS.OpenDisc(path);
        }

        public static bool MountImage(string fileName, char letter)
        {
            return SDS.MountImage(fileName);
        }

        public static bool CloseDisc()
        {
            return SDS.CloseDisc();
        }

        public static uint diskInfo(string path, out uint pages, out uint pageSize)
        {
            return (uint)SDS.diskInfo(path, out pages, out pageSize);
        }

        public static uint firstRawPageNumber(string path, out uint page)
        {
            return (uint)SDS.firstRawPageNumber(path, out page);
        }

        public static byte readRawPage(string path, uint page, IntPtr buffer)
        {
            return (byte)SDS.readRawPage(path, page, buffer);
        }

        public static byte writeRawPage(string path, uint page, IntPtr buffer)
        {
            return (byte)SDS.writeRawPage(path, page, buffer);
        }

        public static byte writeEntry(string path, IntPtr buffer, uint len)
        {
            return (byte)SDS.writeEntry(path, buffer, len);
        }

        public static byte removeEntry(string path)
        {
            return (byte)SDS.removeEntry(path);
        }

        public static byte readEntry(string path, IntPtr buffer, uint off, uint len)
        {
            return (byte)SDS.readEntry(path, buffer, off, len);
        }

        public static bool isExist(string path)
        {
            return SDS.IsExist(path);
        }

        public static uint getSize(string path)
        {
            return SDS.GetSize(path);
        }
    }
}
