using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers.SDS;

namespace Tests.SDS
{
    /// <summary>
    /// Makes disc images (the format is described at the top of stubs/SDS/SDS.cs) with the pages
    /// a MIC-10k1 keeps its tree and records in.
    /// </summary>
    internal static class Mic10k1Disc
    {
        const int PageSize = 1056;

        public static string Write(string fileName, SDSImage image)
        {
            image.Save(fileName);
            return fileName;
        }

        /// <summary>
        /// Disc B with one customer, one object under it and one record (4 pages) of that object.
        /// Page 0 is the tree root; the entries list the customer (page 10), the record pages (20
        /// to 23) and the object (page 11) that the record pages before it belong to.
        /// </summary>
        public static SDSImage Tree(string customer, string city, string obj, string description)
        {
            SDSImage image = new SDSImage(4096, 2048);
            for (int i = 0; i < 24; i++)
            {
                image.Pages.Add(Erased());
            }

            ushort[] entries =
            {
                0,                          // entry 0 is not read
                10 | (1 << 14),             // customer, has children
                (1 << 15) | 20,             // record pages, both halves used
                (1 << 15) | 21,
                (1 << 15) | 22,
                (1 << 15) | 23,
                11 | (1 << 13),             // object, last child
            };
            byte[] root = image.Pages[0];
            for (int i = 0; i < entries.Length; i++)
            {
                Put(root, i * 2, entries[i]);
            }
            Put(root, 904, 0);                          // insert index
            Put(root, 906, (ushort)entries.Length);     // entries on the root page
            Put(root, 908, 0);                          // overlap
            Put(root, 910, 0xFFFF);                     // no replacement
            BitConverter.GetBytes(1u).CopyTo(root, 920); // epoch
            for (int i = 924; i < 988; i += 4)
            {
                Put(root, i, 0);
                Put(root, i + 2, 0);                    // no leaf pages
            }
            Put(root, 1052, 0);                         // a root page

            byte[] customerPage = image.Pages[10];
            Put(customerPage, 0, 275);
            Put(customerPage, 2, 10);
            Text(customerPage, 4, 74, customer);
            Text(customerPage, 78, 38, city);

            byte[] objectPage = image.Pages[11];
            Put(objectPage, 0, 74);
            Put(objectPage, 2, 11);
            Text(objectPage, 4, 74, obj);

            // The record: 4 x 1052 bytes, each page tagged 0xA000 + its place. Description first,
            // then the logger words (0xFF: no waveforms) and the measurement sections (0xFF: none).
            byte[] record = Enumerable.Repeat((byte)0xFF, 4 * 1052).ToArray();
            Text(record, 0, 38, description);
            for (int i = 0; i < 4; i++)
            {
                Array.Copy(record, i * 1052, image.Pages[20 + i], 0, 1052);
                Put(image.Pages[20 + i], 1052, (ushort)(0xA000 + i));
            }
            return image;
        }

        static byte[] Erased()
        {
            return Enumerable.Repeat((byte)0xFF, PageSize).ToArray();
        }

        static void Put(byte[] page, int offset, ushort value)
        {
            BitConverter.GetBytes(value).CopyTo(page, offset);
        }

        static void Text(byte[] page, int offset, int size, string text)
        {
            byte[] field = new byte[size];
            Encoding.UTF8.GetBytes(text).CopyTo(field, 0);
            field.CopyTo(page, offset);
        }
    }
}
