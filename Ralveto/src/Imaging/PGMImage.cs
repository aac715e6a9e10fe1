/*
 * Holds a grayscale PGM image as a flat row-major byte array, with one byte per pixel, or two
 * bytes high byte first. Images come from files or streams, from 2D arrays, or from a Bitmap.
 * Stream loading feeds header bytes to NetpbmHeaderDecoder, which writes the fields back through
 * the explicit INetpbmHeader members. Setting the maximum allocates rawData, and binary (P5) or
 * text (P2) pixel data is then read into it. Save always writes P5, and ToString prints P2.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Ralveto.Imaging.Netpbm;

namespace Ralveto.Imaging
{
    public class PGMImage : GrayImage, INetpbmHeader
    {
        private enum ReadHeaderFSM : byte
        {
            Init = 0,
            MagicNumber,
            ClassifyData,
            FetchComment,
            FetchAsciiNumber
        }

        /// <summary>
        /// Used when no depth is given: From2DArray and the Bitmap conversion both store two bytes
        /// per pixel.
        /// </summary>
        private const int defaultBitsPerPixel = 16;
        private char magicNumber;
        private int width;
        private int height;
        /// <summary>
        /// -1 means no header maximum is known; Save and ToString then write (1 &lt;&lt;
        /// BitsPerPixel) - 1 instead.
        /// </summary>
        private int maxGreyValue;
        List<String> tags;
        byte[] rawData;

        private PGMImage()
        {
            this.magicNumber = '5';
            this.width = 0;
            this.height = 0;
            this.maxGreyValue = -1;
            this.tags = new List<String>();
            this.rawData = null;
        }

        public PGMImage(int width, int height, int bitsPerPixel) : this()
        {
            this.width = width;
            this.height = height;
            this.BitsPerPixel = bitsPerPixel;
            // Depths above 8 bits take two bytes per pixel, so 100 x 50 at 16 bits allocates 10000
            // bytes.
            this.rawData = new byte[width * height * (bitsPerPixel > 8 ? 2 : 1)];
        }

        public PGMImage(int width, int height, int bitsPerPixel, byte[] rawData) : this()
        {
            // The given array must match width x height x bytes per pixel. It is then kept by
            // reference, so the caller and the image share it.
            if (width * height * (bitsPerPixel > 8 ? 2 : 1) != rawData.Length)
            {
                throw new ArgumentException("Invalid size for rawData array.");
            }
            this.width = width;
            this.height = height;
            this.BitsPerPixel = bitsPerPixel;
            this.rawData = rawData;
        }

        public static PGMImage FromFile(string path)
        {
            String ext;
            // Only existing files ending in .pgm or .pnm pass, and the comparison is
            // case-sensitive, so .PGM is refused.
            if (!File.Exists(path) || ((ext = Path.GetExtension(path)) != ".pgm" && ext != ".pnm"))
                throw new ArgumentException("Invalid File.");
            try
            {
                return PGMImage.FromStream(File.OpenRead(path));
            }
            catch (Exception e)
            {
                // Any load failure, including a FormatException from parsing, surfaces as
                // InvalidOperationException with the original exception inside.
                throw new InvalidOperationException(e.Message, e);
            }
        }

        private static object locker = new object();
        /// <summary>
        /// Every call takes the same static lock, so only one stream is decoded at a time across
        /// threads. Disposing the BinaryReader also closes the given stream.
        /// </summary>
        public static PGMImage FromStream(Stream stream)
        {
            lock (locker)
            {
                PGMImage img = new PGMImage();

                using (BinaryReader br = new BinaryReader(stream))
                {
                    NetpbmHeaderDecoder decoder = new NetpbmHeaderDecoder(img, '5', '2');

                    // Bytes are read one at a time until the decoder reports a complete header.
                    // End of stream or any decoder error becomes a FormatException.
                    while (!decoder.FoundValidHeader)
                    {
                        try
                        {
                            char c = Convert.ToChar(br.ReadByte());
                            decoder.FeedInput(c);
                        }
                        catch (EndOfStreamException)
                        {
                            throw new FormatException("Incomplete image information");
                        }
                        catch (Exception e)
                        {
                            throw new FormatException(e.Message, e);
                        }
                    }

                    if (img.magicNumber == '5')
                    {
                        // rawData was sized by the MaxIntensity setter during header parsing, and
                        // a read returning fewer bytes than that is reported as corrupt.
                        if (br.Read(img.rawData, 0, img.rawData.Length) != img.rawData.Length)
                            throw new FormatException("Corrupted pixel data");
                    }
                    else
                    {
                        int count = 0;
                        String[] toProcess;
                        UInt16 readValue;

                        using (StreamReader sr = new StreamReader(br.BaseStream, Encoding.ASCII))
                        {
                            // An empty separator array splits on any whitespace, and empty entries
                            // are dropped.
                            toProcess = sr.ReadToEnd().Split(new char[] {}, StringSplitOptions.RemoveEmptyEntries);
                        }

                        foreach (String s in toProcess)
                        {
                            // Tokens that do not start with a digit or do not fit in UInt16 are
                            // skipped silently. Above a maximum of 255 values go in big-endian, so
                            // 1000 becomes 0x03, 0xE8. Too many values throw, and too few leave
                            // the rest at zero.
                            if (Char.IsDigit(s[0]) && UInt16.TryParse(s, out readValue))
                            {
                                if (count + (img.maxGreyValue > 0xff ? 2 : 1) > img.rawData.Length)
                                    throw new FormatException("Corrupted pixel data");
                                if (img.maxGreyValue > 0xff)
                                {
                                    img.rawData[count++] = (byte)(readValue >> 8);
                                    img.rawData[count++] = (byte)readValue;
                                }
                                else
                                {
                                    img.rawData[count++] = (byte)readValue;
                                }
                            }
                        }
                    }
                }
                return img;
            }
        }

        public static PGMImage From2DArray<Tsource>(Tsource[,] pixelMatrix)
        {
            // Width is the column count from the second dimension and height the row count from
            // the first.
            return From2DArray<Tsource>(new PGMImage(pixelMatrix.GetUpperBound(1) + 1, pixelMatrix.GetUpperBound(0) + 1, 
                PGMImage.defaultBitsPerPixel), pixelMatrix);
        }

        public static PGMImage From2DArray<Tsource>(Tsource[,] pixelMatrix, int bitsPerPixel)
        {
            return From2DArray<Tsource>(new PGMImage(pixelMatrix.GetUpperBound(1) + 1, pixelMatrix.GetUpperBound(0) + 1, bitsPerPixel), pixelMatrix);
        }

        private static PGMImage From2DArray<Tsource>(PGMImage img, Tsource[,] pixelMatrix)
        {
            for (int i = pixelMatrix.GetLowerBound(0); i <= pixelMatrix.GetUpperBound(0); i++)
            {
                for (int j = pixelMatrix.GetLowerBound(1); j <= pixelMatrix.GetUpperBound(1); j++)
                {
                    try
                    {
                        int tmp = Convert.ToInt32(pixelMatrix[i, j]);
                        // Values are clamped to 0..65535, so -5 gives 0 and 70000 gives 65535.
                        // Anything Convert.ToInt32 rejects becomes 0.
                        img[i, j] = tmp > 0 ? ((tmp > 0xffff) ? 0xffff : tmp) : 0;
                    }
                    catch
                    {
                        img[i,j] = 0;
                    }
                }
            }
            return img;
        }

        #region GrayImage stuff

        public override int this[int i, int j]
        {
            get
            {
                if (i >= height || j >= width)
                    throw new InvalidOperationException("Image indexing out of bounds");
                // Row-major with BytesPerPixel bytes per sample: at width 4 and two bytes, pixel
                // (1, 2) starts at 1*4*2 + 2*2 = 12. It reads byte 12 as the high byte and byte 13
                // as the low byte.
                int index = i * width * BytesPerPixel + j * BytesPerPixel;
                return BytesPerPixel == 2 ? (rawData[index] << 8) + rawData[++index] : rawData[index];
            }
            set 
            {
                if (i >= height || j >= width)
                    throw new InvalidOperationException("Image indexing out of bounds");
                int index = i * width * BytesPerPixel + j * BytesPerPixel;
                if (BytesPerPixel == 2)
                {
                    rawData[index] = (byte)(value >> 8);
                    rawData[++index] = (byte)value;
                }
                else
                {
                    rawData[index] = (byte)value;
                }
            }
        }

        public override int Height
        {
            get { return this.height; }
        }

        public override int Width
        {
            get { return this.width; }
        }

        #endregion

        public int MaxGreyValue
        {
            get
            {
                // Returns the parsed header maximum when there is one, otherwise scans the data.
                // An empty data array makes Max throw.
                if (this.maxGreyValue != -1)
                    return this.maxGreyValue;
                else if (BitsPerPixel > 8)
                    return Enumerable.Range(0, rawData.Length).Where(index => index % 2 != 0 && index > 0)
                        .Select(index => BitConverter.IsLittleEndian ? rawData[index - 1] * 256 + rawData[index]
                           : rawData[index] * 256 + rawData[index - 1]).Max();
                else
                    return rawData.Max();
            }
        }

        public int MinGreyValue
        {
            get
            {
                // Always computed from the data, never from the header; for wide pixels each odd
                // index is paired with the byte before it.
                if (BitsPerPixel > 8)
                    return Enumerable.Range(0, rawData.Length).Where(index => index % 2 != 0 && index > 0)
                        .Select(index => BitConverter.IsLittleEndian ? rawData[index - 1] * 256 + rawData[index]
                           : rawData[index] * 256 + rawData[index - 1]).Min();
                else
                    return rawData.Min();
            }
        }

        /// <summary>
        /// The live list, whose entries Save writes as comment lines.
        /// </summary>
        public List<String> Tags
        {
            get 
            {
                return this.tags;
            }
        }

        public byte[] RawData
        {
            get
            {
                return this.rawData;
            }
            set
            {
                this.rawData = value;
            }
        }

        #region INetpbmHeader implementation

        char INetpbmHeader.MagicNumber
        {
            get
            {
                return this.magicNumber;
            }
            set
            {
                this.magicNumber = value;
            }
        }

        ICollection<String> INetpbmHeader.Tags
        {
            get
            {
                return this.tags;
            }
        }

        int INetpbmHeader.Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        int INetpbmHeader.Height
        {
            get
            {
                return this.height;
            }  
            set
            {
                this.height = value;
            }
        }

        int INetpbmHeader.MaxIntensity
        {
            get
            {
                return this.maxGreyValue;
            }
            set
            {
                // Width and height must already be set, which the decoder ensures by parsing them
                // first. A value below 256 gives one byte per pixel, and 640 x 480 with maximum
                // 4095 allocates 640 * 480 * 2 = 614400 bytes. An int overflow in the product
                // throws OverflowException, and any earlier rawData is replaced by the new array.
                if (value < 1 || value > 0xffff || this.width < 0 || this.height < 0)
                    throw new FormatException("Invalid image header values.");
                int bytesPerPixel = value < 256 ? 1 : 2;
                int dataLength = checked(this.Width * this.Height * bytesPerPixel);
                this.maxGreyValue = value;
                this.BitsPerPixel = GetNumBits(value);
                this.rawData = new byte[dataLength];
            }
        }

        #endregion

        #region To * implementations

        public static explicit operator PGMImage(Bitmap bmp)
        {
            PGMImage img = new PGMImage(bmp.Width, bmp.Height, PGMImage.defaultBitsPerPixel);
            // escale is 65535 / 255 = 257, and dividing by 3 then truncating gives 85. So the
            // channel sum 0..765 maps to 0..65025 rather than the full 65535. GetPixel takes the
            // column first.
            double escale = ((double)0xffff) / (double)0xff;
            for (int i = 0; i < img.height; i++)
            {
                for (int j = 0; j < img.width; j++)
                {
                    int pix = bmp.GetPixel(j, i).ToArgb();
                    int acc = (pix & 0xff0000) >> 16;
                    acc += (pix & 0x00ff00) >> 8;
                    acc += pix & 0x0000ff;
                    acc *= (int)(escale / 3.0);
                    img[i, j] = acc;
                }
            }
            return img;
        }

        public static implicit operator Bitmap(PGMImage img)
        {
            return img.ConvertToBitmap();
        }
        #endregion

        #region Save to a stream/file

        public override void Save(String filename)
        {
            if (String.IsNullOrEmpty(filename))
                throw new NullReferenceException("filename cannot be null");
            try
            {
                using (FileStream fs = File.Create(filename))
                {
                    this.Save(fs);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void Save(Stream stream)
        {
            if (stream.Equals(null))
                throw new NullReferenceException("stream cannot be null");
            // Always writes the binary P5 form, whatever magic number was loaded. The header text
            // is in Encoding.Default with each tag as a '#' line, followed by rawData unchanged. A
            // 16-bit image with no header maximum gets 65535.
            StringBuilder sb = new StringBuilder("P5\n");
            foreach (String tag in this.tags)
            {
                sb.Append('#');
                sb.Append(tag);
                sb.Append('\n');
            }
            sb.Append(this.width);
            sb.Append(' ');
            sb.Append(this.height);
            sb.Append('\n');
            sb.Append(this.maxGreyValue != -1 ? this.maxGreyValue : (1 << this.BitsPerPixel) - 1);
            sb.Append('\n');
            Byte[] tagDataBytes = System.Text.Encoding.Default.GetBytes(sb.ToString());
            stream.Write(tagDataBytes, 0, tagDataBytes.Length);
            stream.Write(this.rawData, 0, this.rawData.Length);
        }

        #endregion

        public override string ToString()
        {
            // Plain-text P2 listing: the header, then one line per image row with space-separated
            // values and no newline after the last row.
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                // prints pgm header (plain text) 
                sw.Write(String.Format("P2{0:s}{1} {2}{0:s}{3}{0:s}", sw.NewLine, this.width, this.height, this.maxGreyValue != -1 ? this.maxGreyValue : (1 << this.BitsPerPixel) - 1));
                // prints image data (matrix), one image row per line
                for (int i = 0; i < this.height; i++)
                    for (int j = 0; j < this.width; j++)
                        sw.Write(this[i, j].ToString() + (j == this.width-1 ? (i == this.height-1 ? "" : sw.NewLine) 
                            : " "));
            }
            return sb.ToString();
        }
    }
}
