using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Ralveto.Imaging
{
    /// <summary>
    /// Represents an image which has it's information as
    /// values from 0 to expected maximum for a given bits per pixel.
    /// 
    /// <para>This class is the base for RAW and PGM file formats.</para>
    /// </summary>
    public abstract class GrayImage : RawImage
    {
        private int bitsPerPixel = 16;

        private void GetUncompressedPixelData(out byte[] rawData)
        {
            // Always two bytes per pixel, most significant byte first, whatever BitsPerPixel is.
            rawData = new byte[Width * Height * 2];
            int index = 0;

            // Data may be arranged in 2 bytes per pixel (meaning data is aligned with MSB of 16 bits)
            for (int i = 0; i < Height; i++)
                for (int j = 0; j < Width; j++)
                {
                    rawData[index++] = (byte)(this[i, j] >> 8);
                    rawData[index++] = (byte)(this[i, j]);
                }
        }

        private void GetCompressedPixelData(out byte[] rawData)
        {
            // The size is rounded up to whole bytes, for example 3 pixels at 10 bits give 30 bits
            // and 4 bytes.
            rawData = new byte[(Width * Height * BitsPerPixel + 7) / 8];
            int index = 0;
            // procByte counts pixels, not bytes, and selects the phase inside each repeating
            // packed group.
            int procByte = 0;
            // Number of low bits that spill into the next byte, for example 4 at 12 bits per pixel
            // and 2 at 10.
            int shiftSz = BitsPerPixel - 8;
            byte mask = (byte)((1 << shiftSz) - 1);

            // Data may be arranged:
            // 10 bits per pixel: 1 pixel on 1 byte, 1 pixel 8 bits, 1 pixel 2 bits, reapeat this pattern four times + 1 byte
            // 12 bits per pixel: 1 pixel on 1 byte, 1 pixel 4 bits, reapeat this pattern two times

            for (int i = 0; i < Height; i++)
                for (int j = 0; j < Width; j++)
                {
                    // At 16 bits there is nothing to pack, so the whole buffer is replaced by the
                    // uncompressed layout on the first pixel.
                    if (BitsPerPixel == 16)
                    {
                        GetUncompressedPixelData(out rawData);
                        return;
                    }
                    else if (BitsPerPixel == 14)
                    {
                        // We know that image may be arranged in 7 bytes per 4 pixel
                        if (procByte % 4 == 0)
                        {
                            // Advances past the last partly filled byte of the previous group
                            // before starting a new one.
                            if (procByte != 0) index++;
                            rawData[index++] = (byte)(this[i, j] >> shiftSz);
                            rawData[index] = (byte)((this[i, j] & mask) << (8 - shiftSz));
                        }
                        else if (procByte % 4 == 1)
                        {
                            rawData[index++] |= (byte)((this[i, j] >> shiftSz * 2) & ((1 << 8 - shiftSz) - 1));
                            rawData[index++] = (byte)((this[i, j] >> 4));
                            rawData[index] = (byte)((this[i, j] & 0xF) << 4);
                        }
                        else if (procByte % 4 == 2)
                        {
                            rawData[index++] |= (byte)((this[i, j] >> 10) & 0xF);
                            rawData[index++] = (byte)((this[i, j] >> 2));
                            rawData[index] = (byte)((this[i, j] & 0x3) << 6);
                        }
                        else
                        {
                            rawData[index++] |= (byte)((this[i, j] >> 8) & 0x3F);
                            rawData[index] = (byte)((this[i, j]) & 0xFF);
                        }
                    }
                    else if (BitsPerPixel == 12)
                    {
                        // We know that image may be arranged in 3 bytes per 2 pixel
                        if (procByte % 2 == 0)
                        {
                            if (procByte != 0) index++;
                            rawData[index++] = (byte)(this[i, j] >> shiftSz);
                            rawData[index] = (byte)((this[i, j] & mask) << (8 - shiftSz));
                        }
                        else
                        {
                            // BytesPerPixel is 2 at 12 bits, so the shift is 8 and the top four
                            // bits of the second pixel fill the low nibble of the shared byte.
                            rawData[index++] |= (byte)((this[i, j] >> shiftSz * this.BytesPerPixel) & ((1 << 8 - shiftSz) - 1));
                            rawData[index] = (byte)(this[i, j]);
                        }
                    }
                    else if (BitsPerPixel == 10)
                    {
                        // We know that image may be arranged in 5 bytes per 4 pixel
                        if (procByte % 4 == 0)
                        {
                            if (procByte != 0) index++;
                            rawData[index++] = (byte)(this[i, j] >> shiftSz);
                            rawData[index] = (byte)((this[i, j] & mask) << (8 - shiftSz));
                        }
                        else if (procByte % 4 == 1)
                        {
                            rawData[index++] |= (byte)((this[i, j] >> shiftSz * 2) & ((1 << 8 - shiftSz) - 1));
                            rawData[index] = (byte)((this[i, j] & 0xF) << 4);
                        }
                        else if (procByte % 4 == 2)
                        {
                            rawData[index++] |= (byte)((this[i, j] >> shiftSz * 3) & 0xF);
                            rawData[index] = (byte)((this[i, j] & 0x3F) << 2);
                        }
                        else
                        {
                            rawData[index++] |= (byte)((this[i, j] >> shiftSz * 4) & 0x3);
                            rawData[index] = (byte)((this[i, j] & 0xFF));
                        }
                    }
                    else if (BitsPerPixel == 8)
                    {
                        rawData[index++] = (byte)(this[i, j]);
                    }
                    else if (BitsPerPixel == 4)
                    {
                        // At 4 bits two pixels share a byte, the first in the high nibble, and the
                        // index moves on only after every second pixel.
                        rawData[index] = (byte)((rawData[index] << 4) | this[i, j]);
                        if (procByte % 2 != 0) index++;
                    }
                    else
                        throw new InvalidDataException("Cannot handle RAW write with " + BitsPerPixel + " bits per pixel.");
                    procByte++;
                }
        }

        /// <summary>
        /// Gets or sets the bits per pixel of this image.
        /// </summary>
        /// <remarks>
        /// <para>For RAW format allowed values are all integer numbers between 1 and 16.</para>
        /// </remarks>
        public override sealed int BitsPerPixel
        {
            get
            {
                return bitsPerPixel;
            }
            protected set
            {

                // Accepts any depth from 1 to 16 bits, though the packed RAW writer handles only
                // some of them.
                if (value > 16 || value < 1)
                    throw new ArgumentException("Invalid number of bytes per pixel.");
                bitsPerPixel = value;
            }
        }

        /// <summary>
        /// Creates a <see cref="Bitmap"/> containing a copy of the contents of the <see cref="RawImage"/>.
        /// 
        /// <para>This operation will dereference any previous bitmap that was bound to this raw image.</para>
        /// </summary>
        /// <returns>The constructed bitmap.</returns>
        public override Bitmap ConvertToBitmap()
        {
            int width = this.Width;
            int height = this.Height;
            // The largest sample value, for example 4095 at 12 bits, which maps to 255 in the
            // bitmap.
            int maxValue = (1 << bitsPerPixel) - 1;

            Bitmap res = new Bitmap(width, height, PixelFormat.Format24bppRgb);

            Rectangle rect = new Rectangle(0, 0, res.Width, res.Height);
            BitmapData data = res.LockBits(rect, ImageLockMode.ReadWrite, res.PixelFormat);

            IntPtr ptr = data.Scan0;
            int sz = Math.Abs(data.Stride) * res.Height;
            byte[] rgbValues = new byte[sz];

            for (int i = 0; i < height; i++)
                for (int j = 0, k = 0; j < width; j++, k += 3)
                {
                    int index = i * data.Stride + k;
                    // All three channels get the same scaled value, giving a gray pixel; for
                    // example 2048 at 12 bits becomes 127.
                    rgbValues[index] = (byte)(this[i, j] * 255 / maxValue);
                    rgbValues[index + 1] = (byte)(this[i, j] * 255 / maxValue);
                    rgbValues[index + 2] = (byte)(this[i, j] * 255 / maxValue);
                }

            Marshal.Copy(rgbValues, 0, ptr, sz);
            res.UnlockBits(data);

            return res;
        }

        /// <summary>
        /// Creates a file containing information for this <see cref="RawImage"/> in BRIMERA RAW format.
        /// </summary>
        /// <param name="filename">Name of the file to create.</param>
        /// <param name="compressed">If image is 12 bits per pixel, compress the pixel data to use 1.5 bytes per pixel.</param>
        public override void ConvertToRaw(string filename, bool compressed = false)
        {
            if (string.IsNullOrEmpty(filename))
                throw new NullReferenceException("filename cannot be null");

            try
            {
                using (BinaryWriter writer = new BinaryWriter (new FileStream(filename, FileMode.Create, FileAccess.Write)))
                {
                    // BitArray packs the first flag into the lowest bit, so the compressed flag
                    // lands in bit 7 of header byte 0.
                    bool[] flags = { false, false, false, false, false, false, false, compressed };

                    // Height and width are stored as 24-bit big-endian values; larger dimensions
                    // lose their upper bits.
                    byte height2 = (byte)((Height >> 16) & 0xff);
                    byte height1 = (byte)((Height >> 8) & 0xff);
                    byte height0 = (byte)((Height) & 0xff);

                    // The low five bits hold the bit depth, so 16 still fits, and bit 5 marks
                    // compressed pixel data.
                    byte pixelDepth = (byte)(BitsPerPixel & 0x1f);
                    if (compressed == true) pixelDepth += (byte)(1 << 5);

                    byte width2 = (byte)((Width >> 16) & 0xff);
                    byte width1 = (byte)((Width >> 8) & 0xff);
                    byte width0 = (byte)((Width) & 0xff);

                    byte[] headerData = new byte[8];
                    new BitArray(flags).CopyTo(headerData, 0);

                    headerData[1] = height2;
                    headerData[2] = height1;
                    headerData[3] = height0;
                    headerData[4] = pixelDepth;
                    headerData[5] = width2;
                    headerData[6] = width1;
                    headerData[7] = width0;

                    writer.Write(headerData, 0, headerData.Length);

                    byte[] rawData;
                    if (compressed == true)
                    {
                        GetCompressedPixelData(out rawData);
                    }
                    else
                    {
                        GetUncompressedPixelData(out rawData);
                    }

                    writer.Write(rawData, 0, rawData.Length);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
