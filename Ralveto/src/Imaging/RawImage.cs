using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Ralveto.Imaging.Netpbm;

namespace Ralveto.Imaging
{
    /// <summary>
    /// Represents any image whose onrganization will be made of consecutive pixels.
    /// </summary>
    public abstract class RawImage
    {
        #region Methods

        #region Indexers

        /// <summary>
        /// Gets or sets the value for a given coordinate.
        /// </summary>
        public abstract int this[int i, int j]
        {
            get;
            set;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the height for this <see cref="RawImage"/>.
        /// </summary>
        public abstract int Height
        {
            get;
        }

        /// <summary>
        /// Gets the width for this <see cref="RawImage"/>.
        /// </summary>
        public abstract int Width
        {
            get;
        }

        /// <summary>
        /// Gets the bits per pixel for this <see cref="RawImage"/>.
        /// </summary>
        public abstract int BitsPerPixel
        {
            get;
            protected set;
        }

        /// <summary>
        /// Calculates the number of bytes needed to encode image using current BitsPerPixel value.
        /// </summary>
        public int BytesPerPixel
        {
            get
            {
                // Rounds up to whole bytes, for example 12 bits give 2 bytes and 24 give 3.
                int bytesPerPixel = BitsPerPixel / 8;
                if (BitsPerPixel % 8 != 0)
                    bytesPerPixel++;
                return bytesPerPixel;
            }
        }

        /// <summary>
        /// Gets a copy of the contents for this <see cref="RawImage"/> as <see cref="Array"/>.
        /// 
        /// <para>Values are stored sequentially as an array containing elements from the
        /// original array in row order.</para>
        /// </summary>
        /// <returns>Flat array containing the pixel values for this image.</returns>
        public int[] GetRawData
        {
            get
            {
                // Pixels are laid out row by row, so pixel (i, j) ends up at index i times Width
                // plus j.
                int[] rawData = new int[Width * Height];

                for (int i = 0; i < Height; i++)
                    for (int j = 0; j < Width; j++)
                        rawData[i * Width + j] = this[i, j];

                return rawData;
            }
        }
        #endregion
        #region NetpbmImage Methods
        /// <summary>
        /// Creates a file containing information for this <see cref="RawImage"/> in some encoding.
        /// </summary>
        /// <param name="filename">Name of the file to create.</param>
        public abstract void Save(string filename);

        /// <summary>
        /// Gets the contents of the image in a stream.
        /// </summary>
        /// <param name="stream">Stream where the information for the image will be written to.</param>
        public abstract void Save(Stream stream);
        #endregion

        #region Misc.

        /// <summary>
        /// Creates a <see cref="Bitmap"/> containing a copy of the contents of the <see cref="GrayImage"/>.
        /// </summary>
        /// <returns>The constructed <see cref="Bitmap"/>.</returns>
        public abstract Bitmap ConvertToBitmap();

        /// <summary>
        /// Creates a file containing information for this <see cref="RawImage"/> in Brimera RAW format.
        /// </summary>
        /// <param name="filename">Name of the file to create.</param>
        /// <param name="compressed">If image is 12 bits per pixel, compress the pixel data to use 1.5 bytes per pixel.</param>
        public abstract void ConvertToRaw(string filename, bool compressed = false);

        /// <summary>
        /// Gets the minimum number of bits needed to represent a value.
        /// </summary>
        /// <param name="value">Value to get the number of bits for.</param>
        /// <returns>Number of bits necessary to represent the value on binary system.</returns>
        protected int GetNumBits(int value)
        {
            int bits = 0;
            // Zero and negative values give 0 bits; for example 4095 needs 12 bits.
            while (value > 0)
            {
                value >>= 1;
                bits++;
            }
            return bits;
        }

        /// <summary>
        /// Two images are equal when their sizes match and every pixel value is the same, whatever
        /// their types.
        /// </summary>
        public override bool Equals(object obj)
        {
            RawImage other = obj as RawImage;
            if (other == null || other.Height != Height || other.Width != Width)
                return false;
            for(int i = 0; i < other.Height;i++)
            {
                for (int j = 0; j < other.Width;j++)
                {
                    if (other[i,j] != this[i,j])
                        return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            // The hash code comes from object identity, so equal images can still have different
            // hash codes.
            return base.GetHashCode();
        }
        #endregion
        #endregion
    }
}
