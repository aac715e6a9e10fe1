namespace Ralveto.Drivers.Grabbers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Ralveto.Drivers.Grabbers.Events;
    using Ralveto.Imaging;

    /// <summary>
    /// Stores both raw and processed images
    /// </summary>
    public class Images
    {
        private PGMImage raw;
        private PPMImage processed;

        /// <summary>
        /// Initializes a new instance of the <see cref="Images"/> class.
        /// </summary>
        /// <param name="raw">The raw.</param>
        /// <param name="processed">The processed.</param>
        public Images(PGMImage raw, PPMImage processed)
        {
            this.Raw = raw;
            this.Processed = processed;
        }

        /// <summary>
        /// Gets or sets the raw.
        /// </summary>
        /// <value>
        /// The raw.
        /// </value>
        public PGMImage Raw
        {
            get { return this.raw; }
            set { this.raw = value; }
        }

        /// <summary>
        /// Gets or sets the processed.
        /// </summary>
        /// <value>
        /// The processed.
        /// </value>
        public PPMImage Processed
        {
            get { return this.processed; }
            set { this.processed = value; }
        }
    }

    public static class Extension
    {
        /// <summary>
        /// This state is static and shared by every call, so captures must not overlap. A second
        /// call replaces images and Count while the first call's handler is still attached.
        /// </summary>
        private static List<List<Images>> images;
        /// <summary>
        /// Count is the limit of frames kept per sensor; numImagesCaptured is the total across all
        /// sensors.
        /// </summary>
        private static int Count;
        private static int numImagesCaptured;
        private static AutoResetEvent aresetEvent;

        /// <summary>
        /// Handles the Raw Image
        /// </summary>
        /// <param name="o">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The E.
        /// </param>
        static void OnImageProcessed(object o, ImageDataProcessedEventArgs e)
        {
            // Grows the outer list until images[SensorID] exists. A first frame from sensor 3 also
            // creates empty lists for sensors 0 to 2.
            while (e.SensorID >= images.Count)
            {
                var list = new List<Images>();
                images.Add(list);
            }

            // Frames beyond Count for a sensor are dropped, so each inner list holds at most Count
            // frames. A count of 0 stores nothing.
            if (images[e.SensorID].Count < Count)
            {
                // Create image
                PGMImage raw = new PGMImage(e.Width, e.Height, e.BitsPerPixel, e.ImageData.RawData2Byte);
                PPMImage processed = new PPMImage(e.Width, e.Height, 8, e.PixelData);
                images[e.SensorID].Add(new Images(raw, processed));
                numImagesCaptured++;
                if (numImagesCaptured == Count)
                {
                    aresetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Captures a Sequence of released images
        /// </summary>
        /// <param name="myProvider">Model from where to recieve the image</param>
        /// <param name="count">Number of images to capture</param>
        /// <param name="millisecondsTimeout">Maximum amount of time to wait for the images to be captured</param>
        /// <returns></returns>
        public static List<List<Images>> CaptureSequenceRawProcessed(this IDataProcessed myProvider, int count, int millisecondsTimeout)
        {
            if (myProvider == null)
            {
                throw new InvalidOperationException("Unspecified Driver");
            }

            if (count < 0)
            {
                throw new ArgumentException("Count cannot be less than zero");
            }

            // -1 is passed on to WaitOne, where it means an infinite wait, so only values below -1
            // are rejected.
            if (millisecondsTimeout < -1)
            {
                throw new ArgumentOutOfRangeException("millisecondsTimeout is a negative number other than -1, which represents an infinite time-out");
            }

            // Read before anything starts, so the finally block stops only a capture that this
            // call started.
            bool isWorking = myProvider.IsCapturing;

            // Reset before the handler is attached, so frames from an earlier call are not mixed
            // into this result.
            images = new List<List<Images>>();
            numImagesCaptured = 0;
            Count = count;
            aresetEvent = new AutoResetEvent(false);

            try
            {
                // Attached before StartCapture so that the first frames are not missed.
                myProvider.ImageProcessed += OnImageProcessed;
                if (!isWorking)
                {
                    myProvider.StartCapture();
                }

                if (!aresetEvent.WaitOne(millisecondsTimeout))
                {
                    return images;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // If not already capturing closes the capture to avoid leaving the camera running,
                // if user start capturing images it can leave camera capturing, because of other clients,
                // but avoid exceptions trying to close an already closed driver
                if (!isWorking)
                {
                    myProvider.StopCapture();
                }

                // Runs on every exit path, so frames arriving after the method returns no longer
                // touch the static lists.
                myProvider.ImageProcessed -= OnImageProcessed;
            }

            return images;
        }
    }

    /// <summary>
    /// Image data container class.
    /// </summary>
    public class ImageData
    {
        private byte[] rawData1Byte;
        private byte[] rawData2Byte;
        private ushort[] rawData;

        private byte[] processedDataARGBByte;
        private byte[] processedDataRGBByte;

        private ushort[] processedAllDataUshort;
        private byte[] processedAllData2Byte;
        private byte[] processedAllData1Byte;

        private int width;
        private int height;

        private float dividingFactor;
        private int numBits;

        /// <summary>
        /// Gets or sets the processed data ARGB byte.
        /// </summary>
        /// <value>
        /// The processed data ARGB byte.
        /// </value>
        public byte[] ProcessedDataARGBByte
        {
            get { return this.processedDataARGBByte; }
            set { this.processedDataARGBByte = value; }
        }

        /// <summary>
        /// Gets or sets the processed data RGB byte.
        /// </summary>
        /// <value>
        /// The processed data RGB byte.
        /// </value>
        public byte[] ProcessedDataRGBByte
        {
            get { return this.processedDataRGBByte; }
            set { this.processedDataRGBByte = value; }
        }

        /// <summary>
        /// Gets or sets the raw data 1 byte.
        /// </summary>
        /// <value>
        /// The raw data 1 byte.
        /// </value>
        public byte[] RawData1Byte
        {
            get { return this.rawData1Byte; }
            set { this.rawData1Byte = value; }
        }

        /// <summary>
        /// Gets or sets the raw data 2 byte.
        /// </summary>
        /// <value>
        /// The raw data 2 byte.
        /// </value>
        public byte[] RawData2Byte
        {
            get { return this.rawData2Byte; }
            set { this.rawData2Byte = value; }
        }

        /// <summary>
        /// Gets or sets the raw data ushort.
        /// </summary>
        /// <value>
        /// The raw data ushort.
        /// </value>
        public ushort[] RawDataUshort
        {
            get { return this.rawData; }
            set { this.rawData = value; }
        }

        /// <summary>
        /// Gets or sets the processed all data ushort.
        /// </summary>
        /// <value>
        /// The processed all data ushort.
        /// </value>
        public ushort[] ProcessedAllDataUshort
        {
            get { return this.processedAllDataUshort; }
            set { this.processedAllDataUshort = value; }
        }

        /// <summary>
        /// Gets or sets the processed all data2 byte.
        /// </summary>
        /// <value>
        /// The processed all data2 byte.
        /// </value>
        public byte[] ProcessedAllData2Byte
        {
            get { return this.processedAllData2Byte; }
            set { this.processedAllData2Byte = value; }
        }

        /// <summary>
        /// Gets or sets the processed all data1 byte.
        /// </summary>
        /// <value>
        /// The processed all data1 byte.
        /// </value>
        public byte[] ProcessedAllData1Byte
        {
            get { return this.processedAllData1Byte; }
            set { this.processedAllData1Byte = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is data raw empty.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is data raw empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDataRawEmpty
        {
            get
            {
                // Empty when no pixel is above zero; the search ends at the first one that is.
                if (!this.rawData.Any(x => x != 0))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageData"/> class.
        /// </summary>
        /// <param name="numBits">The number bits.</param>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        public ImageData(int numBits, int height, int width)
        {
            this.numBits = numBits;
            // Depths with no case in CalculateDividingFactorTo8Bits get a factor of 0.
            this.dividingFactor = this.CalculateDividingFactorTo8Bits(numBits);
            this.height = height;
            this.width = width;
            this.rawData = new ushort[width * height];
            this.processedDataARGBByte = new byte[width * height * 4];
            this.processedDataRGBByte = new byte[width * height * 3];
            this.rawData1Byte = new byte[width * height];
            this.rawData2Byte = new byte[width * height * 2];

            this.processedAllDataUshort = new ushort[width * height];
            this.processedAllData1Byte = new byte[width * height];
            this.processedAllData2Byte = new byte[width * height * 2];
        }

        /// <summary>
        /// Sets the data raw.
        /// </summary>
        /// <param name="data">The data.</param>
        public void SetDataRaw(ushort[] data)
        {
            // Fills all three raw buffers from width*height samples, so data must be at least that
            // long. The 2-byte buffer is big-endian. At 10 bits with a factor of 4, the sample 800
            // becomes bytes 0x03, 0x20 and the 8-bit value 200. The clamp step writes (1 <<
            // numBits) - 1 into all three buffers for samples above it.
            int i = 0, byteIndex = 0;

            while (i < this.width * this.height)
            {
                this.rawData2Byte[byteIndex] = Convert.ToByte((data[i] & 0xFF00) >> 8);
                this.rawData2Byte[byteIndex + 1] = Convert.ToByte(data[i] & 0xFF);

                this.rawData1Byte[i] = Convert.ToByte(Math.Min(data[i] / this.dividingFactor, 255));
                this.rawData[i] = data[i];
                if (this.rawData[i] > ((1 << this.numBits) - 1))
                {
                    this.rawData[i] = Convert.ToUInt16((1 << this.numBits) - 1);
                    this.rawData1Byte[i] = 255;
                    this.rawData2Byte[byteIndex] = Convert.ToByte((this.rawData[i] & 0xFF00) >> 8);
                    this.rawData2Byte[byteIndex + 1] = Convert.ToByte(this.rawData[i] & 0xFF);
                }

                i++;
                byteIndex += 2;
            }
        }

        /// <summary>
        /// Sets the data raw.
        /// </summary>
        /// <param name="data">The data.</param>
        public void SetDataRaw(byte[] data, int numBytesPerPixel)
        {
            try
            {
                if (numBytesPerPixel == 1)
                {
                    int i = 0, byteIndex = 0;

                    while (i < this.width * this.height)
                    {
                        // The 8-bit sample is widened by a left shift; at 10 bits, 200 becomes
                        // 800.
                        this.rawData[i] = Convert.ToUInt16((data[i] << (this.numBits - 8)));
                        this.rawData2Byte[byteIndex] = Convert.ToByte((this.rawData[i] & 0xFF00) >> 8);
                        this.rawData2Byte[byteIndex + 1] = Convert.ToByte(this.rawData[i] & 0xFF);
                        this.rawData1Byte[i] = data[i];
                        if (this.rawData[i] > ((1 << this.numBits) - 1))
                        {
                            this.rawData[i] = Convert.ToUInt16((1 << this.numBits) - 1);
                            this.rawData1Byte[i] = 255;
                            this.rawData2Byte[byteIndex] = Convert.ToByte((this.rawData[i] & 0xFF00) >> 8);
                            this.rawData2Byte[byteIndex + 1] = Convert.ToByte(this.rawData[i] & 0xFF);
                        }

                        i++;
                        byteIndex += 2;
                    }
                }
                else if (numBytesPerPixel == 2)
                {
                    int i = 0, byteIndex = 0;

                    // Each pixel is read as two bytes, high byte first, and masked to numBits. At
                    // 10 bits, 0x03, 0x20 gives 800, and its 8-bit value is 800 >> 2 = 200.
                    while (i < this.width * this.height)
                    {
                        // data size and type in our case are 2 bytes (16 bit) and ushort respectively
                        this.rawData[i] = Convert.ToUInt16((data[byteIndex] << 8 | data[byteIndex + 1]) & (1 << this.numBits) - 1);
                        this.rawData2Byte[byteIndex] = data[byteIndex];
                        this.rawData2Byte[byteIndex + 1] = data[byteIndex + 1];
                        this.rawData1Byte[i] = Convert.ToByte(this.rawData[i] >> (this.numBits - 8));
                        if (this.rawData[i] > ((1 << this.numBits) - 1))
                        {
                            this.rawData[i] = Convert.ToUInt16((1 << this.numBits) - 1);
                            this.rawData1Byte[i] = 255;
                            this.rawData2Byte[byteIndex] = Convert.ToByte((this.rawData[i] & 0xFF00) >> 8);
                            this.rawData2Byte[byteIndex + 1] = Convert.ToByte(this.rawData[i] & 0xFF);
                        }

                        i++;
                        byteIndex += 2;
                    }
                }
                else
                {
                    // Only 1 or 2 bytes per pixel are accepted. The error is traced and then
                    // rethrown with its original stack.
                    throw new Exception("Number of bytes is not valid. Expecting 1 or 2 bytes per pixel [raw data]");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("[ImageData][SetDataRaw]: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sets the data processed.
        /// </summary>
        /// <param name="dataB">The data b.</param>
        public void SetProcessedData(byte[] dataB)
        {
            // Copies 4 bytes per pixel, so dataB needs width*height*4 bytes.
            int i = 0, byteIndex = 0;
            while (i < this.width * this.height)
            {
                this.processedDataARGBByte[byteIndex] = dataB[byteIndex];
                this.processedDataARGBByte[byteIndex + 1] = dataB[byteIndex + 1];
                this.processedDataARGBByte[byteIndex + 2] = dataB[byteIndex + 2];
                this.processedDataARGBByte[byteIndex + 3] = dataB[byteIndex + 3];

                i++;
                byteIndex += 4;
            }
        }

        /// <summary>
        /// Sets the data processed.
        /// </summary>
        /// <param name="dataB">The data b.</param>
        /// <param name="numChannelPerPixel">The number channel per pixel.</param>
        public void SetProcessedData(byte[] dataB, int numChannelPerPixel)
        {
            // Copies numChannelPerPixel bytes per pixel: 3 channels into the RGB buffer, that the
            // processed event hands on, any other count into the ARGB buffer.
            byte[] processedData = numChannelPerPixel == 3 ? this.processedDataRGBByte : this.processedDataARGBByte;
            int i = 0, byteIndex = 0;
            while (i < this.width * this.height)
            {
                for (int j = 0; j < numChannelPerPixel; j++)
                {
                    processedData[byteIndex + j] = dataB[byteIndex + j];
                }

                i++;
                byteIndex += numChannelPerPixel;
            }
        }

        /// <summary>
        /// Calculates the dividing factor to8 bits.
        /// </summary>
        /// <param name="numBits">The number bits.</param>
        /// <returns>Dividing factor.</returns>
        private float CalculateDividingFactorTo8Bits(int numBits)
        {
            // For 3 to 16 bits the factor is 2^(numBits-8); at 12 bits it is 16, so 1600 becomes
            // 100. Depths with no case return 0.
            float divideNumber = 0;

            switch (numBits)
            {
                case 3:
                    divideNumber = 0.03125f;
                    break;
                case 4:
                    divideNumber = 0.0625f;
                    break;
                case 5:
                    divideNumber = 0.125f;
                    break;
                case 6:
                    divideNumber = 0.25f;
                    break;
                case 7:
                    divideNumber = 0.5f;
                    break;
                case 8:
                    divideNumber = 1;
                    break;
                case 9:
                    divideNumber = 2;
                    break;
                case 10:
                    divideNumber = 4;
                    break;
                case 11:
                    divideNumber = 8;
                    break;
                case 12:
                    divideNumber = 16;
                    break;
                case 13:
                    divideNumber = 32;
                    break;
                case 14:
                    divideNumber = 64;
                    break;
                case 15:
                    divideNumber = 128;
                    break;
                case 16:
                    divideNumber = 256;
                    break;
                default:
                    break;
            }

            return divideNumber;
        }
    }
}
