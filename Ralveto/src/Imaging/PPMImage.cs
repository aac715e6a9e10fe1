using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Ralveto.Imaging.Netpbm;

namespace Ralveto.Imaging
{
    /// <summary>
    /// Represents an image with 8 or 16 bits per color channel in PPM format.
    /// </summary>
    /// <seealso cref="INetpbmHeader"/>
    /// <seealso cref="NetpbmHeaderDecoder"/>
    public class PPMImage : ColorImage, INetpbmHeader
    {
        
        #region Constants
        private const int defaultBitsPerColorChannel = 8;
        #endregion
        #region Instance Variables

        private char magicNumber;
        private int width;
        private int height;
        private int maxColorIntensity;

        private List<string> tags;
        private byte[] rawData;

        #endregion
        
        #region  Constructors

        /// <summary>
        /// Default constructor which initializes dummy values.
        /// <para>This constructor must be followed by a call to the Decoder that implements follwing INetpbmHeader.</para>
        /// </summary>
        private PPMImage()
        {
            // Dummy values until the header decoder fills them; maxColorIntensity of -1 marks the
            // intensity as not yet known.
            this.magicNumber = '6';
            this.width = 0;
            this.height = 0;
            maxColorIntensity = -1;
            this.tags = new List<string>();
            this.rawData = null;
        }

        /// <summary>
        /// Creates an empty <see cref="PPMImage"/> with specified values for Width and Height.
        /// </summary>
        /// <param name="width">Width of the image.</param>
        /// <param name="height">Height of the image.</param>
        /// <param name="bitsPerColorChannel">Bits per color channel.</param>
        public PPMImage(int width, int height, int bitsPerColorChannel)
            : this()
        {
            this.width = width;
            this.height = height;

            this.BitsPerPixel = bitsPerColorChannel * 3;
            // Each channel takes one byte up to 8 bits and two bytes above, so a 4 by 2 image at
            // 16 bits needs 48 bytes.
            rawData = new byte[width * height * (bitsPerColorChannel > 8 ? 6 : 3)];
        }

        /// <summary>
        /// Creates a <see cref="PPMImage"/> with specified values for Width, Height and I/O information.
        /// </summary>
        /// <param name="width">Width of the image.</param>
        /// <param name="height">Height of the image.</param>
        /// <param name="bitsPerColorChannel">Bits per color channel.</param>
        /// <param name="rawData">Array containing pixel data for a PPM image.</param>
        /// <returns>An image with the specified information.</returns>
        public PPMImage(int width, int height, int bitsPerColorChannel, byte[] rawData)
            : this()
        {
            // The array must hold exactly width times height pixels at 3 or 6 bytes each.
            if ((width * height * (bitsPerColorChannel > 8 ? 6 : 3)) != rawData.Length)
                throw new ArgumentException("Invalid size for rawData array.");

            this.width = width;
            this.height = height;

            this.BitsPerPixel = bitsPerColorChannel * 3;
            this.rawData = rawData;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates a <see cref="PPMImage"/> from file with specified path.
        /// </summary>
        /// <param name="path">Full path for the image file to read.</param>
        /// <returns>An image with the same dimensions and color as the one loaded from file.</returns>
        /// <exception cref="ArgumentException">Invalid file name, no such file exists.</exception>
        /// <exception cref="InvalidOperationException">Exception occurred while trying to read file.</exception>
        public static PPMImage FromFile(string path)
        {
            string extension;
            // Only existing files ending in .ppm or .pnm are accepted; the comparison is
            // case-sensitive.
            if (!File.Exists(path) || ((extension = Path.GetExtension(path)) != ".ppm" && extension != ".pnm"))
                throw new ArgumentException("Invalid File.");

            try
            {
                // Any failure while opening or decoding is rethrown as InvalidOperationException
                // with the original as inner exception.
                return PPMImage.FromStream(File.OpenRead(path));
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Creates a <see cref="PPMImage"/> from a specified stream.
        /// </summary>
        /// <param name="stream">Stream containing PPM image information.</param>
        /// <returns>An image with the same dimensions and color as the one in the stream.</returns>
        /// <exception cref="FormatException">Valid image was incomplete or some error ocurred while reading the stream.</exception>
        public static PPMImage FromStream(Stream stream)
        {
            PPMImage resultImager = new PPMImage();
            
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Since we don't know the size of the header beforehand
                // data will be decoded from the stream char by char.
                // PNM headers have no limits in size and allow comments in between.
                // Look at subclasses of NetpbmHeaderDecoder for more information.

                NetpbmHeaderDecoder decoder =
                    new NetpbmHeaderDecoder(resultImager,'6','3');

                // The header is fed one byte at a time, so the reader stops exactly at the first
                // pixel byte.
                while (!decoder.FoundValidHeader)
                {
                    try
                    {
                        // Each byte is turned directly into a char, so the header is read as
                        // single-byte characters.
                        char input = System.Convert.ToChar(reader.ReadByte());
                        decoder.FeedInput(input);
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

                // Binary P6 data is read in one block; a short read is treated as corruption.
                if (resultImager.magicNumber == '6')
                {
                    // Assumes the decoder has allocated rawData by setting MaxIntensity; otherwise
                    // it is still null.
                    if (reader.Read(resultImager.rawData, 0, resultImager.rawData.Length)
                        != resultImager.rawData.Length)
                    {
                        throw new FormatException("Corrupted pixel data");
                    }
                }
                else
                {
                    int byteIndex = 0;

                    string[] tokens;

                    // Plain P3 samples are read as ASCII text from the rest of the stream.
                    using (StreamReader textReader = new StreamReader(reader.BaseStream, Encoding.ASCII))
                    {
                        // An empty separator array makes Split break on any whitespace.
                        tokens = textReader.ReadToEnd().Split(new char[] { }, StringSplitOptions.RemoveEmptyEntries);
                    }

                    foreach (string token in tokens)
                    {
                        ushort val;

                        // Tokens that are not plain unsigned 16-bit numbers are skipped rather
                        // than rejected.
                        if (Char.IsDigit(token[0]) && ushort.TryParse(token, out val))
                        {
                            // Samples above 255 take two bytes each, stored most significant byte
                            // first, the same layout as binary P6.
                            int bytesPerSample = resultImager.maxColorIntensity > 255 ? 2 : 1;
                            // Extra samples beyond the allocated buffer are an error, but too few
                            // samples are not checked and leave zeros.
                            if (byteIndex + bytesPerSample > resultImager.rawData.Length)
                                throw new FormatException("Corrupted pixel data");

                            if (resultImager.maxColorIntensity > 255)
                            {
                                resultImager.rawData[byteIndex++] = (byte)(val >> 8);
                                resultImager.rawData[byteIndex++] = (byte)val;
                            }
                            else
                            {
                                resultImager.rawData[byteIndex++] = (byte)val;
                            }
                        }
                    }
                }
            }

            return resultImager;
        }

        /// <summary>
        /// Gets or sets the alpha, red, green and blue values of a pixel.
        /// 
        /// <para>Stored values have a maximum value of 65536 for each color channel.
        /// If image has a maximum color intensity smaller than 256 then there will be some precision errors.
        /// Value provided must be in ARGB format.
        /// Image is internally stored as RGB. 
        /// Alpha channel is not stored in a PPM image.
        /// Its value, if transparent, is expected to be given by an accompanying image.
        /// Therefore it will make part of indexing but won't be stored.
        /// </para>
        /// <para>When setting a value it must have Alpha channel set to 1111 for transparency (else an <see cref="InvalidOperationException"/> will be thrown).</para>
        /// </summary>
        /// <remarks>
        /// <para>Must be between 0 and <see cref="Width"/> for j.</para> 
        /// <para>Must be between 0 and <see cref="Height"/> for i.</para>  
        /// </remarks>
        /// <exception cref="InvalidOperationException">Image indexing out of bounds.</exception>
        /// <exception cref="InvalidOperationException">Alpha channel set to 1111 for transparency expected.</exception>
        public override int this[int i, int j]
        {
            get
            {
                // Only the upper bounds are checked; negative indices fail later in the array
                // access.
                if (i >= height || j >= width)
                    throw new InvalidOperationException("Image indexing out of bounds");

                bool is16Bits = BitsPerPixel > 24;
                // Bytes per whole pixel: three channels of one or two bytes each.
                int bytesPerPixelThree = is16Bits ? 6 : 3;

                // Pixels are stored row by row, so pixel (1, 2) of a 4-wide 8-bit image starts at
                // byte 18.
                int byteIndex = i * width * bytesPerPixelThree + j * bytesPerPixelThree;
                // 16-bit samples are scaled by the file's maximum, or by 65535 when none was read.
                float convrt = maxColorIntensity != -1 ? maxColorIntensity : 65535f;
                // The alpha byte is always set to 0xFF so the returned value is an opaque ARGB
                // colour.
                if (!is16Bits)
                {
                    //setting the constant again fixes color to be opaque and stops values from overflowing
                    return (unchecked((int)0xff000000) + (rawData[byteIndex] << 16) +
                        (rawData[++byteIndex] << 8) + rawData[++byteIndex]);
                }
                else
                {
                    // 16-bit channels are scaled down to 8 bits, for example 65535 gives 255 and
                    // 32768 gives 127.
                    return (unchecked((int)0xFF000000) |
                        ((int)(255 * ((rawData[byteIndex] << 8) + rawData[++byteIndex]) / convrt) << 16) |
                        ((int)(255 * ((rawData[++byteIndex] << 8) + rawData[++byteIndex]) / convrt) << 8) |
                        ((int)(255 * ((rawData[++byteIndex] << 8) + rawData[++byteIndex]) / convrt)));
                }
            }
            set
            {
                if (i >= height || j >= width)
                    throw new InvalidOperationException("Image indexing out of bounds");
                // Only fully opaque values, with an alpha byte of 0xFF, are accepted.
                if (((value & 0xff000000) >> 24) != 0xff)
                    throw new InvalidOperationException("Invalid color encoding");

                bool is16Bits = BitsPerPixel > 24;
                int bytesPerPixelThree = is16Bits ? 6 : 3;

                int byteIndex = i * width * bytesPerPixelThree + j * bytesPerPixelThree;

                if (!is16Bits)
                {
                    rawData[byteIndex] = (byte)(value >> 16);    // R
                    rawData[++byteIndex] = (byte)(value >> 8);   // G
                    rawData[++byteIndex] = (byte)value;          // B
                }
                else
                {
                    int max = maxColorIntensity != -1 ? maxColorIntensity : 0x0000ffff;
                    ushort aux;
                    // Channels are written red first, since k = 2 selects bits 16 to 23 of the
                    // ARGB value.
                    for (int k = 2; k >= 0; k--)
                    {
                        // Each 8-bit channel is stretched to 16 bits, for example 255 becomes
                        // 65535 and 128 becomes 32896.
                        aux = (ushort)System.Math.Round(max * ((value >> (8 * k)) & 0xff) / 255f);
                        rawData[byteIndex++] = (byte)(aux >> 8);
                        rawData[byteIndex++] = (byte)aux;
                    }
                }
            }
        }

        /// <summary>
        /// Height for this <see cref="RawImage"/>.
        /// </summary>
        public override int Height
        {
            get
            {
                return height;
            }
        }

        /// <summary>
        /// Width for this <see cref="RawImage"/>.
        /// </summary>
        public override int Width
        {
            get
            {
                return width;
            }
        }


        #region INetPBM Properties

        /// <summary>
        /// Gets the <see cref="List<string>" /> of tags associated with this image.
        /// 
        /// <para>Tags must not contain control characters such as LF or CR.</para>
        /// <para>Tags are stored without the hash character to specify comment.</para>
        /// </summary>
        public List<string> Tags
        {
            get
            {
                return tags;
            }
        }

        /// <summary>
        /// Gets the intensity for the highest intensity color in the <see cref="PPMImage"/>.
        /// </summary>
        public int MaxIntensity
        {
            get
            {
                // Once a header has set the maximum it is returned as is; otherwise it is computed
                // from the pixel data.
                if (maxColorIntensity != -1)
                    return maxColorIntensity;
                else
                {
                    bool is16Bits = BitsPerPixel > 24;

                    if (is16Bits)
                        return (from index in Enumerable.Range(0, rawData.Length) where ((index % 2) != 0) && (index > 0) select (rawData[index - 1] * 0x100) + rawData[index]).Max();
                    else
                        return rawData.Max();
                }
            }
        }


        /// <summary>
        /// Gets the intensity for the lowest intensity color in the <see cref="PPMImage"/>.
        /// </summary>
        public int MinIntensity
        {
            get
            {
                // The minimum is always computed from the pixel data, not taken from the header.
                bool is16Bits = BitsPerPixel > 24;
                if (is16Bits)
                    return (from index in Enumerable.Range(0, rawData.Length) where ((index % 2) != 0) && (index > 0) select (rawData[index - 1] * 0x100) + rawData[index]).Min();
                else
                    return rawData.Min();
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the array containing raw information in RGB values.
        /// </summary>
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

        /// <summary>
        /// Converts an instance of <see cref="Bitmap"/> into an instance of <see cref="PPMImage"/>.
        /// 
        /// <para>Characteristics, such as bits per pixel, will be copied to the newly created <see cref="PPMImage"/>.</para>
        /// </summary>
        /// <returns>Newly created <see cref="PPMImage"/>.</returns>
        public static explicit operator PPMImage(Bitmap bmp)
        {
            // Bitmaps are always converted to 8 bits per channel. GetPixel may return translucent
            // alpha, which a PPM does not store, so each pixel is given to the setter as opaque.
            PPMImage res = new PPMImage(bmp.Width, bmp.Height, defaultBitsPerColorChannel);

            for (int i = 0; i < res.height; i++)
                for (int j = 0; j < res.width; j++)
                {
                    // Bitmap coordinates are (x, y), so column j comes before row i.
                    res[i, j] = bmp.GetPixel(j, i).ToArgb() | unchecked((int)0xff000000);
                }
            return res;
        }

        /// <summary>
        /// Converts an instance of <see cref="PPMImage"/> into an instance of <see cref="Bitmap"/>.
        /// </summary>
        /// <returns>Newly created <see cref="Bitmap"/>.</returns>
        public static implicit operator Bitmap(PPMImage img)
        {
            return img.ConvertToBitmap();
        }

        #endregion
    

        #region PNM Interface

        #region INetpbmHeader Members

        char Ralveto.Imaging.Netpbm.INetpbmHeader.MagicNumber
        {
            get
            {
                return magicNumber;
            }
            set
            {
                magicNumber = value;
            }
        }

        ICollection<string> Ralveto.Imaging.Netpbm.INetpbmHeader.Tags
        {
            get
            {
                return tags;
            }
        }

        int Ralveto.Imaging.Netpbm.INetpbmHeader.Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        int Ralveto.Imaging.Netpbm.INetpbmHeader.Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        int Ralveto.Imaging.Netpbm.INetpbmHeader.MaxIntensity
        {
            get
            {
                return maxColorIntensity;
            }
            set
            {
                // One byte per sample below 256, else two, for example 255 gives 1 byte and
                // 256 gives 2.
                int bytesPerColorChannel = value < 256 ? 1 : 2;
                maxColorIntensity = value;

                // BitsPerPixel becomes 24 or 48, so depths such as 36 are never produced here.
                BitsPerPixel = bytesPerColorChannel * 8 * 3;

                // Width and Height must already be set, because the pixel buffer is sized from
                // them here.
                if (Width < 0 || Height < 0)
                    throw new ArgumentException("Invalid image dimensions.");
                // Computed as long so very large dimensions are rejected instead of overflowing.
                long size = (long)Width * Height * bytesPerColorChannel * 3;
                if (size > int.MaxValue)
                    throw new ArgumentException("Image dimensions are too large.");

                rawData = new byte[size];                
            }
        }
        #endregion

        #region NetpbmImage Members

        /// <summary>
        /// Creates a file containing information from the <see cref="PPMImage"/> in a very specific format.
        /// </summary>
        /// <param name="filename">Name of the file to create.</param>
        public override void Save(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                throw new NullReferenceException("filename cannot be null");

            try
            {
                using (FileStream fs = File.Create(filename))
                {
                    Save(fs);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes file contents for this <see cref="PPMImage"/> into a <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        public override void Save(Stream stream)
        {
            if (stream == null)
                throw new NullReferenceException("stream cannot be null");

            // PNM header is made of printable characters, 
            // pixel data being the only binary data.
            StringBuilder sb = new StringBuilder("P6\n");

            // Tags are written as header comment lines, one per tag, with the hash character added
            // here.
            foreach (string tag in tags)
            {
                sb.Append('#');
                sb.Append(tag);
                sb.Append('\n');
            }

            sb.Append(width);
            sb.Append(' ');
            sb.Append(height);
            sb.Append('\n');

            // The maximum read from a header, else the full scale of the samples as the indexer
            // writes them: 255 at one byte and 65535 at two.
            sb.Append(maxColorIntensity != -1 ? maxColorIntensity : (BitsPerPixel > 24 ? 0xffff : 0xff));
            sb.Append('\n');

            // The header is plain ASCII text, so the system default encoding leaves it unchanged.
            byte[] header = System.Text.Encoding.Default.GetBytes(sb.ToString());

            stream.Write(header, 0, header.Length);
            // Pixel bytes follow the header directly, in the same layout as they are kept in
            // memory.
            stream.Write(rawData, 0, rawData.Length);
        }

        /// <summary>
        /// Gets the contents of the <see cref="RawImage"/> encoded as plain text in PNM (P3) format.
        /// 
        /// <para>Note that some old programs may not support large values for <see cref="MaxIntensity"/>, and
        /// may need to have these values stripped.</para>
        /// </summary>
        /// <returns>String containing encoded data in PNM format.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Line terminator is lost if we do not build the final string here
            using (System.IO.StringWriter sw = new System.IO.StringWriter(sb) { NewLine = "\n" })
            {
                // Write header, with the same maximum as Save
                int maxIntensity = maxColorIntensity != -1 ? maxColorIntensity : (BitsPerPixel > 24 ? 0xffff : 0xff);
                sw.Write(string.Format("P3{0:s}{1} {2}{0:s}{3}{0:s}",
                    sw.NewLine, width, height, maxIntensity));

                // The indexer returns 8-bit channels, so 16-bit images are scaled back up to the
                // maximum, for example by 257, mapping 255 to 65535.
                double intensityFactor = (BitsPerPixel > 24 ? maxIntensity / 255.0 : 1);
                for (int i = 0; i < height; i++)
                    for (int j = 0; j < width; j++)
                    {
                        int val = this[i, j];
                        byte b = (byte)val;
                        byte g = (byte)(val >> 8);
                        byte r = (byte)(val >> 16);

                        sw.Write("{0} {1} {2}{3}", (ushort)(r * intensityFactor),
                            (ushort)(g * intensityFactor), (ushort)(b * intensityFactor),
                            j == width - 1 ? sw.NewLine : " ");
                    }
            }
            return sb.ToString();
        }

        #endregion
        #endregion
    }
}
