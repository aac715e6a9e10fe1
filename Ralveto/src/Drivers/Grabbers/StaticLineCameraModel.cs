namespace Ralveto.Drivers.Grabbers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Ralveto.Drivers.Grabbers.Events;

    /// <summary>
    /// A static line camera model that returns a static image.
    /// </summary>
    public sealed class StaticLineCameraModel : ICameraDataProvider
    {
        private volatile bool isCapturing;
        private bool disposed;
        private Thread capture;

        /// <summary>
        /// Defaults to a single full-scale 12-bit line value repeated on every row.
        /// </summary>
        private int[] lineValues = new[] {4095};

        /// <summary>
        /// Default constructor.
        /// </summary>
        public StaticLineCameraModel()
        {
            this.disposed = false;
            this.isCapturing = false;

            this.Width = 2048;
            // The default constructor's height is independent of lineValues; rows cycle through
            // the values by index modulo their count.
            this.Height = 4;
            this.BitsPerPixel = 12;
        }

        /// <summary>
        /// Constructor accepting an array of integers as the lines values on the produced image.
        /// </summary>
        /// <param name="lineValues">The field to be used on the lineValues property.</param>
        public StaticLineCameraModel(IEnumerable<int> lineValues)
            : this()
        {
            // Unlike the LineValues setter this leaves Height at 4; an empty sequence would make
            // the modulo in GenerateImage divide by zero.
            this.lineValues = lineValues.ToArray();
        }

        /// <summary>
        /// Whether this instance is capturing images.
        /// </summary>
        public bool IsCapturing
        {
            get { return this.isCapturing; }
        }

        /// <summary>
        /// True if the provider is connected. <see cref="IRegisterProvider"/> implementations
        /// usually connect when instances are created, hence they should return true on this
        /// property.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        #region Properties

        /// <summary>
        /// Horizontal resolution.
        /// </summary>
        public UInt16 Width
        {
            get;
            set;
        }

        /// <summary>
        /// Vertical resolution.
        /// </summary>
        public UInt16 Height
        {
            get;
            set;
        }

        /// <summary>
        /// The image pixel width in bits.
        /// </summary>
        public Byte BitsPerPixel
        {
            get;
            set;
        }

        /// <summary>
        /// The collection of values to be repeated on the lines of the produced
        /// image.
        /// </summary>
        public IEnumerable<int> LineValues
        {
            set
            {
                this.lineValues = value.ToArray();
                // Height follows the number of values so each row gets one value.
                this.Height = (ushort)this.lineValues.Length;
            }

            get
            {
                return this.lineValues;
            }
        }
        #endregion

        #region ICameraDataProvider Members

        /// <summary>
        /// Keep this off the interface, because the interrupt mechanism may differ between
        /// implementations.
        /// </summary>
        public event EventHandler<ImageReceivedEventArgs> ImageTransaction;

        /// <summary>
        /// Keep this off the interface, because the interrupt mechanism may differ between
        /// implementations.
        /// </summary>
        public event EventHandler<InterruptEventArgs> Interrupt
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Stops a running capture, then marks the instance disposed.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.StopCapture();
            this.disposed = true;
        }

        /// <summary>
        /// Generates an image and calls the <see cref="ImageTransaction"/> event.
        /// </summary>
        private void GenerateImage()
        {
            // Avoids more then one thread writing to the same buffer.
            var tickets = 0;
            // Counts outstanding listener callbacks for the current frame; the ticket is freed
            // when it reaches zero.
            var asyncFiredEvt = 0;
            byte triggerCnt = 0;
            int imageCnt = 0;
            DateTime infoTS = DateTime.Now;

            while (isCapturing)
            {
                // Serialize an image on a buffer.
                int width = Width;
                // Read once per frame so register writes during a frame do not change the buffer
                // size.
                int height = Height;
                byte[] imgBuffer = new byte[width * height * sizeof(UInt16)];

                var curpos = 0;
                for (var y = 0; y < height && isCapturing; ++y)
                    for (var x = 0; x < width; ++x)
                    {
                        // The mask keeps only 4 high bits, so values are limited to 12 bits; e.g.
                        // 4095 becomes bytes 0x0F, 0xFF.
                        imgBuffer[curpos] = (byte)((this.lineValues[y % this.lineValues.Length] >> 8) & 0xf);
                        imgBuffer[++curpos] = (byte)(this.lineValues[y % this.lineValues.Length] & 0xff);
                        ++curpos;
                    }


                // Read once, so a listener leaving on another thread cannot empty it after the
                // check.
                var imageTransaction = ImageTransaction;
                if (isCapturing && imageTransaction != null)
                {
                    // Only one frame may be in flight to listeners; frames produced meanwhile are
                    // dropped, and with no sleep this loop spins at full speed.
                    if (Interlocked.Increment(ref tickets) == 1)
                    {
                        // If there are event listeners, call through Async interface.
                        ImageReceivedEventArgs args = new ExtendedImageReceivedEventArgs(triggerCnt++, imageCnt++, 0, width, height, BitsPerPixel, (uint)((DateTime.Now - infoTS).TotalMilliseconds * 1000), imgBuffer, new byte[]{});

                        var invocList = imageTransaction.GetInvocationList();
                        // Added before any BeginInvoke so an early completion cannot release the
                        // ticket while other handlers are still being started.
                        Interlocked.Add(ref asyncFiredEvt, invocList.Length);
                        foreach (var evt in invocList)
                            (evt as EventHandler<ImageReceivedEventArgs>)?.BeginInvoke(this, args, iar =>
                            {
                                // The last completing handler releases the ticket for the next
                                // frame.
                                if (Interlocked.Decrement(ref asyncFiredEvt) == 0)
                                    Interlocked.Decrement(ref tickets);
                                // EndInvoke frees async resources; listener exceptions are
                                // swallowed so they never stop capture.
                                try { (iar.AsyncState as EventHandler<ImageReceivedEventArgs>)?.EndInvoke(iar); }
                                catch { }
                            }, evt);
                    }
                    else
                        Interlocked.Decrement(ref tickets);
                }
            }
        }

        /// <summary>
        /// Start image capture and call the <see cref="ImageTransaction"/>.
        /// </summary>
        public void StartCapture()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("StaticLineCameraModel");
            }

            if (isCapturing)
            {
                return;
            }

            this.isCapturing = true;
            this.capture = new Thread(this.GenerateImage);
            this.capture.Priority = ThreadPriority.Normal;
            // Background so capture does not keep the process alive on exit.
            this.capture.IsBackground = true;
            this.capture.Name = "StaticLineCameraModel.ImageGeneration";
            this.capture.Start();
        }

        /// <summary>
        /// Stop image capture.
        /// </summary>
        public void StopCapture()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("StaticLineCameraModel");
            }

            if (!this.isCapturing)
            {
                return;
            }

            this.isCapturing = false;
            // Waits for the generation loop to observe isCapturing and exit.
            this.capture.Join();
        }

        /// <summary>
        /// For each address writes a register.
        /// Throws a RegisterOperationException if an invalid address is specified.
        /// </summary>
        /// <param name="payload">The register address and value</param>
        public void WriteRegister(IRegisterPayload payload)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("StaticLineCameraModel");
            }

            try
            {
                switch (payload.Address)
                {
                    case 0: // RW_LINE_WIDTH
                        Width = checked((UInt16)payload.Value);
                        break;
                    case 1: // RW_PIXELS_OFFSET
                        // Writing Height directly can differ from the count of line values; rows
                        // then repeat values cyclically.
                        Height = checked((UInt16)payload.Value);
                        break;
                    case 2: // RW_IMAGE_WIDTH
                        BitsPerPixel = checked((Byte)payload.Value);
                        break;
                    default:
                        throw new RegisterOperationException("Invalid address.");
                }
            }
            catch (OverflowException)
            {
                throw new RegisterOperationException("Invalid value.");
            }
        }

        /// <summary>
        /// For each address reads a register.
        /// Throws a RegisterOperationException if an invalid address is specified.
        /// </summary>
        /// <param name="payload">The register address</param>
        /// <returns>The register value</returns>
        public int ReadRegister(IRegisterPayload payload)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("StaticLineCameraModel");
            }

            switch (payload.Address)
            {
                case 0: // RW_LINE_WIDTH
                    return Width;
                case 1: // RW_PIXELS_OFFSET
                    return Height;
                case 2: // RW_IMAGE_WIDTH
                    return BitsPerPixel;
                default:
                    throw new RegisterOperationException("Invalid address.");
            }
        }

        #endregion
    }
}
