/*
 * Converts a Bitmap into the bytes of a one-bit-per-pixel BMP file: a 14-byte file header, a
 * 40-byte info header, a two-entry palette and the pixel rows. The public overloads choose a fit
 * box and a threshold and call GetBytes. GetBytes can scale the image, builds both headers, then
 * writes each pixel as one bit by comparing its luminance with the threshold. Rows go out bottom
 * row first and are padded to whole 32-bit groups, which matches the row size the header computes.
 * The nested structs compute the sizes and write their fields through BinaryWriter in
 * little-endian order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace PrinterImageConverter
{
/// <summary>
/// Class allow to convert BitMap file to array wihc correct to using by Zebra Label printer.
/// </summary>
    public class ImageConverter
    {
        /// <summary>
        /// Default fit box of 305 and 120; GetBytes shows how the two numbers bound the result.
        /// </summary>
        public static byte[] GetByteArray(Bitmap bitmapImage, int threshold)
        {
            return GetByteArray(bitmapImage, threshold, 305, 120);
        }

        /// <summary>
        /// Keeps the original size, with no scaling, and uses a fixed threshold of 100.
        /// </summary>
        public static byte[] GetByteArray(Bitmap bitmapImage)
        {
            return GetBytes(bitmapImage, 100, bitmapImage.Height, bitmapImage.Width, false);
        }


        /// <summary>
        /// Both limits are capped at 305 before scaling, so 400 and 200 become 305 and 200.
        /// </summary>
        public static byte[] GetByteArray(Bitmap bitmapImage, int threshold, int Height, int Weight)
        {
            if (Height > 305) Height = 305;
            if (Weight > 305) Weight = 305;
            return GetBytes(bitmapImage, threshold, Height, Weight, true);
        }

        /// <summary>
        /// With autoScale false the factor stays 1, so Height and Weight have no effect on the
        /// result.
        /// </summary>
        private static byte[] GetBytes(Bitmap bitmapImage, int threshold, int Height, int Weight, bool autoScale)
        {
            double r = 1;
            if (autoScale)
            {
                int wlabelh = Height;
                int wlabelw = Weight;
                // Height bounds the scaled width and Weight bounds the scaled height. With the
                // defaults 305 and 120, a 610 by 100 image gives r = 0.5 and 305 by 50, which
                // fits. A 100 by 200 image first gives r = 3.05 and a height of 610, over 120, so
                // r becomes 0.6 and the result is 60 by 120. Smaller images are enlarged.
                r = (double)wlabelh / (double)bitmapImage.Width;
                if (bitmapImage.Height * r > wlabelw)
                {
                    r = (double)wlabelw / (double)bitmapImage.Height;
                }
                Weight = (int)(bitmapImage.Width * r);
                Height = (int)(bitmapImage.Height * r);
            }
            Bitmap resultBitmap = new Bitmap(bitmapImage, new Size((int)(bitmapImage.Width * r), (int)(bitmapImage.Height * r)));
            BitmapInfoHeader bmi = new BitmapInfoHeader(1, resultBitmap.Height, resultBitmap.Width);
            uint sizeOfImageData;
            // bfSize counts the headers, the palette and the padded rows, and is used below as the
            // stream capacity.
            BitmapFileHeader bmf = new BitmapFileHeader(bmi, out sizeOfImageData);

            using (MemoryStream ms = new MemoryStream((int)bmf.bfSize))
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    /*******************/
                    /* FILE HEADER     */
                    /*******************/
                    bmf.Store(bw);

                    /*******************/
                    /* INFO HEADER     */
                    /*******************/
                    bmi.Store(bw, new uint[2] { 0x00000000, 0x00FFFFFF });

                    /*******************/
                    /* DATA            */
                    /*******************/

                    int bitPointer = 0; // Pointer in BitArray 32

                    // A set bit selects palette entry 1, the second value written to the info
                    // header above, and a clear bit selects entry 0. The group starts all set, so
                    // unused bits at the end of a row take entry 1.
                    BitArray bitC = new BitArray(32);
                    bitC.SetAll(true);


                    // Rows are read from the bottom of the image up, because a positive biHeight
                    // makes the file store the last row first.
                    for (int heightPointer = 0; heightPointer < resultBitmap.Height; heightPointer++)
                    {
                        for (int weightPointer = 0; weightPointer < resultBitmap.Width; weightPointer++)
                        {
                            // ten sposób jest niezasevny
                            Color pixel = resultBitmap.GetPixel(weightPointer, resultBitmap.Height - heightPointer - 1);

                            // Luminance uses the weights 0.2126, 0.7152 and 0.0722 on a 0 to 255
                            // scale. Pure green (0,255,0) gives about 182.4, above the default
                            // 100, so its bit is set; pure red gives about 54.2, so its bit is
                            // clear.
                            if (0.2126 * pixel.R + 0.7152 * pixel.G + 0.0722 * pixel.B > threshold)
                            {
                                bitC[bitPointer] = true;
                            }
                            else
                            {
                                bitC[bitPointer] = false;
                            }

                            bitPointer++;

                            if (bitPointer == 32)
                            {
                                byte[] tema = new byte[4];
                                // BitArray.CopyTo puts bit index 0 in the lowest bit of the first
                                // byte, so SwapByte reverses each byte to bring the group's first
                                // pixel to the highest bit.
                                bitC.CopyTo(tema, 0);

                                // Wykorzystanie Funkcję SwapByte
                                tema[0] = SwapByte(tema[0]);
                                tema[1] = SwapByte(tema[1]);
                                tema[2] = SwapByte(tema[2]);
                                tema[3] = SwapByte(tema[3]);

                                bw.Write(tema);
                                bitPointer = 0;
                                bitC.SetAll(true);
                            }
                        }

                        // Je¿eli pozosta³o (1-31) bitów to zapisujê jako czwartobajta
                        if (bitPointer < 32 & bitPointer != 0)
                        {
                            // A partial group at the end of a row is written as a full 4 bytes,
                            // with its unused bits still set from SetAll(true). For example, a
                            // 50-pixel row writes 32 bits and then 18, taking 8 bytes, equal to
                            // CalcRowSize(50).
                            byte[] tema = new byte[4];
                            bitC.CopyTo(tema, 0);

                            // Procedura do podmianay MSB(L) i odwrotnego LSB(G)
                            tema[0] = SwapByte(tema[0]);
                            tema[1] = SwapByte(tema[1]);
                            tema[2] = SwapByte(tema[2]);
                            tema[3] = SwapByte(tema[3]);

                            bw.Write(tema);
                            bitPointer = 0;
                            bitC.SetAll(true);
                        }
                    }

                }

                // GetBuffer returns the stream's internal array. The capacity was bfSize and
                // exactly that many bytes are written, so the array is the whole file.
                return ms.GetBuffer();
            }
        }

        /// <summary>
        /// Reverses the bit order of a byte, bit 0 to bit 7, bit 1 to bit 6 and so on; for example
        /// 0x01 becomes 0x80 and 0x03 becomes 0xC0.
        /// </summary>
        private static byte SwapByte(byte data)
        {
            int outdata = 0;
            outdata |= (data & 0x01) << 7;
            outdata |= (data & 0x02) << 5;
            outdata |= (data & 0x04) << 3;
            outdata |= (data & 0x08) << 1;
            outdata |= (data & 0x10) >> 1;
            outdata |= (data & 0x20) >> 3;
            outdata |= (data & 0x40) >> 5;
            outdata |= (data & 0x80) >> 7;
            return System.Convert.ToByte(outdata);
        }


        internal struct BitmapInfoHeader
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public ushort biPlanes;
            public ushort biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;

            /// <summary>
            /// Constructor sets some members and calculates others.
            /// </summary>
            /// <param name="bpp">Bits per pixel: 1, 4, 8, 24.</param>
            /// <param name="height">Height of image in pixels.</param>
            /// <param name="width">Width of image in pixels.</param>
            public BitmapInfoHeader(ushort bpp, int height, int width)
            {
                biBitCount = bpp;
                biWidth = width;
                biHeight = height;
                // The eleven fields come to 40 bytes, the same length Store writes for them.
                biSize = (uint)Marshal.SizeOf(typeof(BitmapInfoHeader));
                biPlanes = 1;
                biCompression = 0;
                biSizeImage = 0;
                biXPelsPerMeter = 0;
                biYPelsPerMeter = 0;
                biClrUsed = 0;
                biClrImportant = 0;
            }

            /// <summary>
            /// Stores the info header in the bitmap file.
            /// </summary>
            public void Store(BinaryWriter binaryWriter)
            {
                // Passing no palette works only for more than 8 bits per pixel; for 8 or fewer,
                // the overload below throws.
                Store(binaryWriter, null);
            }

            /// <summary>
            /// Stores the info header in the bitmap file.
            /// </summary>
            public void Store(BinaryWriter binaryWriter, uint[] colorPalette)
            {

                binaryWriter.Write(biSize);
                binaryWriter.Write(biWidth);
                binaryWriter.Write(biHeight);
                binaryWriter.Write(biPlanes);
                binaryWriter.Write(biBitCount);
                binaryWriter.Write(biCompression);
                binaryWriter.Write(biSizeImage);
                binaryWriter.Write(biXPelsPerMeter);
                binaryWriter.Write(biYPelsPerMeter);
                binaryWriter.Write(biClrUsed);
                binaryWriter.Write(biClrImportant);

                if (biBitCount <= 8)
                {
                    if (colorPalette == null)
                        throw new ArgumentNullException("bpp is 8 or less, color palette is required");
                    // For 1 bit per pixel this gives 2 entries, so the two values GetBytes passes
                    // are just enough; every element of the array is written, even past that
                    // count.
                    uint entries = BitmapFileHeader.CalcPaletteSize(biBitCount) / 4;
                    if (colorPalette.Length < entries)
                        throw new ArgumentException(String.Format("bpp is 8 or less, color palette must contain {0} colors", entries));
                    foreach (uint c in colorPalette)
                        binaryWriter.Write(c);
                }
            }
        };

        internal struct BitmapFileHeader
        {
            public ushort bfType;
            public uint bfSize;
            public short bfReserved1;
            public short bfReserved2;
            public uint bfOffBits;

            /// <summary>
            /// Constructer calculates the member values.
            /// </summary>
            /// <param name="info"></param>
            /// <param name="sizeOfImageData"></param>
            public BitmapFileHeader(BitmapInfoHeader info, out uint sizeOfImageData)
            {
                bfType = 0x4d42;
                bfReserved1 = 0;
                bfReserved2 = 0;
                uint colorPaletteSize = CalcPaletteSize(info.biBitCount);
                // 54 is the 14-byte file header plus the 40-byte info header; at 1 bpp the palette
                // adds 8, so pixel data starts at byte 62.
                bfOffBits = 54 + colorPaletteSize;
                // Example: a 305 by 120 image at 1 bpp has rows of CalcRowSize(305) = 40 bytes,
                // giving 4800 bytes of pixels and a bfSize of 4862.
                sizeOfImageData = (uint)CalcRowSize(info.biWidth * info.biBitCount) * (uint)info.biHeight;
                bfSize = sizeOfImageData + bfOffBits;
            }

            /// <summary>
            /// Calculates an image row size in bytes.
            /// Data of each row is 32-bits aligned.
            /// </summary>
            /// <param name="bits"></param>
            /// <returns></returns>
            private static int CalcRowSize(int bits)
            {
                // Rounds the bit count up to a multiple of 32 and converts it to bytes: 305 bits
                // become 336 bits, or 40 bytes.
                return ((bits + 31) / 32 * 4);
            }

            /// <summary>
            /// Calculates the size of the color palette in bytes.
            /// There is a palette if there are 8 or fewer bits per pixel.
            /// </summary>
            /// <param name="bpp"></param>
            /// <returns></returns>
            public static uint CalcPaletteSize(int bpp)
            {
                // Four bytes for each of 2 to the power bpp entries: 8 bytes at 1 bpp, 1024 at 8
                // bpp; above 8 there is no palette.
                if (bpp <= 8)
                    return (uint)4 * ((uint)0x1 << bpp);
                return 0;
            }

            /// <summary>
            /// Stores the file header.
            /// </summary>
            /// <param name="binaryWriter"></param>
            public void Store(BinaryWriter binaryWriter)
            {
                binaryWriter.Write(bfType);
                binaryWriter.Write(bfSize);
                binaryWriter.Write(bfReserved1);
                binaryWriter.Write(bfReserved2);
                binaryWriter.Write(bfOffBits);
            }
        };
    }
}
