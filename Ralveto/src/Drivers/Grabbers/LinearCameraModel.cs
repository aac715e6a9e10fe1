namespace Ralveto.Drivers.Grabbers
{
    using System;
    using System.Linq;
    using System.Threading;
    using Ralveto.Drivers.Grabbers.Events;

    /// <summary>
    /// A linear camera model, loosely based on a ELIIXA+NIR synthesized to return a copy of the
    /// image on the BSP interface.
    /// </summary>
    public sealed class LinearCameraModel : ICameraDataProvider
    {
        /// <summary>
        /// Writes the <see cref="System.Random"/> numbers to a vector to save CPU time
        /// </summary>
        ///
        static LinearCameraModel()
        {
            GaussianDeviate gaussDev = new GaussianDeviate();
            // Shared by all instances and filled once; per-pixel noise then only costs a random
            // index.
            gaussVec = new double[13000];
            for (int idx = 0; idx < gaussVec.Length; idx++)
                gaussVec[idx] = gaussDev.GenerateNumber();
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LinearCameraModel()
        {
            this.disposed = false;
            this.isCapturing = false;

            this.Width = 2048;
            this.Height = 30;
            this.BitsPerPixel = 12;

            this.QuantumEfficiency = 0.60; // Typical: 0.5-0.7
            this.FullWellCapacity = 46000; // 46 ke-: Maximum well capacity
            this.DarkOffset = 200; // Add an amount of fixed electrons
            this.DarkNoise = 22.0; // Noise dependent of dark current
            this.OffsetNoise = 78; // Offset noise mean value is zero
            this.GainNoise = 0.01; // Gain noise = applying a K factor: 0 < K < 1

            this.ExposureTime = 118; // 118 microseconds
            this.Irradiance = 380; // 380 Watt/m2
            this.PixelArea = 49; // Pixel area 49 um2
            this.Wavelenght = 550; // 550 nanometers

            // 44 zero bytes sent with each frame unless replaced through the constructor or
            // property.
            this.ExtendedFields = new byte[44];
        }

        /// <summary>
        /// Constructor used to create a new simulated CCD with the values of
        /// the extended registers.
        /// </summary>
        /// <param name="extendedFields">A byte array with the initial values for the registers</param>
        public LinearCameraModel(byte[] extendedFields)
            : this()
        {
            // Null keeps the 44-byte default; a non-null array is used as is, with any length, and
            // its reference is shared.
            if (extendedFields != null)
                this.ExtendedFields = extendedFields;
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
        public ushort Width
        {
            get;
            set;
        }

        /// <summary>
        /// Vertical resolution.
        /// </summary>
        public ushort Height
        {
            get;
            set;
        }

        /// <summary>
        /// The image pixel width in bits.
        /// </summary>
        public byte BitsPerPixel
        {
            get;
            set;
        }

        /// <summary>
        /// The Quantum Efficiency is the probability that a photon will give rise to an electron-hole pair.
        /// </summary>
        public double QuantumEfficiency
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum well capacity.
        /// </summary>
        public double FullWellCapacity
        {
            get;
            set;
        }

        /// <summary>
        /// Contribution of fixed number of electrons for the number of electrons per pixel/charge.
        /// </summary>
        public UInt16 DarkOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Exposure time in microseconds.
        /// </summary>
        public double ExposureTime
        {
            get;
            set;
        }

        /// <summary>
        /// Radiation value in Watt/meter square.
        /// </summary>
        public double Irradiance
        {
            get;
            set;
        }

        /// <summary>
        /// Pixel area in micrometers.
        /// </summary>
        public double PixelArea
        {
            get;
            set;
        }

        /// <summary>
        /// Radiation wavelenght in nanometers.
        /// </summary>
        public double Wavelenght
        {
            get;
            set;
        }

        /// <summary>
        /// Noise dependent of the dark current.
        /// </summary>
        public double DarkNoise
        {
            get;
            set;
        }

        /// <summary>
        /// Offset noise close to zero which means very little noise.
        /// </summary>
        public double OffsetNoise
        {
            get;
            set;
        }

        /// <summary>
        /// Gain value to increase or decrease the intensity.
        /// </summary>
        public double GainNoise
        {
            get;
            set;
        }

        /// <summary>
        /// Simulates a limitation on the line rate as a function of the line frequency.
        /// </summary>
        public byte LineRate
        {
            get
            {
                // Inverse of the setter; integer truncation there means a written byte may read
                // back one lower.
                return Convert.ToByte(((this.lineRateDelay * 255) / 1000) / 6); // Assume maximum line rate at 40us (lineRate = 6000)
            }
            set
            {
                // Maps 0..255 to a sleep of 0..6000 ms in integer arithmetic, e.g. 255 gives 6000
                // and 128 gives 3011.
                this.lineRateDelay = value * 6 * 1000 / 255; // Assume maximum line rate at 40us (lineRate = 6000)
            }
        }

        /// <summary>
        /// Gets/sets the 44 bytes that will be sent, after the count, when
        /// streaming is started.
        /// </summary>
        public byte[] ExtendedFields { private get; set; }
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
            // Interrupts are never raised, so subscriptions are discarded.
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

            // A running capture is stopped first, while StopCapture still accepts the call.
            this.StopCapture();
            this.disposed = true;
        }
        #endregion

        #region Poisson Deviate and Gaussian Deviate
        /// <summary>
        /// Reference 1:
        /// http://stackoverflow.com/questions/218060/random-gaussian-variables
        ///
        /// Reference 2:
        /// "Simulation of a Image Sensor", 11 July 2013
        /// </summary>
        internal class PoissonDeviate
        {
            private static Random randGen;
            private double expectation;

            /// <summary>
            /// Default constructor using expectations = 1.0
            /// </summary>
            public PoissonDeviate()
                : this(1.0)
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="expectation">Expectation value</param>
            public PoissonDeviate(double expectation)
            {
                this.expectation = expectation;
            }

            /// <summary>
            /// Seeds the generator with both 32-bit halves of the current time ticks.
            /// </summary>
            static PoissonDeviate()
            {
                Int64 currTicks = DateTime.Now.Ticks;
                randGen = new Random((int)currTicks ^ ((int)(currTicks >> 32)));
            }

            /// <summary>
            /// Poisson Expectation or Lambda
            /// </summary>
            public double Expectation
            {
                get { return expectation; }
                set { expectation = value; }
            }

            /// <summary>
            /// Deviate generator.
            /// </summary>
            /// <returns>Poisson distributed integer</returns>
            public int GenerateNumber()
            {
                // Knuth's method: multiply uniforms until the product falls below e^-lambda; cost
                // grows with the expectation.
                double expVal = Math.Exp(-1.0 * expectation);
                Int32 returnedInt = 0;
                double nextDouble = 1.0;

                // This is dominated by calls to the random number generator, which is
                // hopefully uniform distribution in 0.0 - 1.0
                do {
                    returnedInt++;
                    nextDouble *= randGen.NextDouble();
                }
                while (nextDouble > expVal);

                // The counter runs one step past the accepted products, hence the subtraction.
                return returnedInt - 1;
            }
        }

        /// <summary>
        /// Reference 1:
        /// http://stackoverflow.com/questions/218060/random-gaussian-variables
        ///
        /// Reference 2:
        /// msdn.microsoft.com/en-us/library/system.random%28v=vs.110%29.aspx#Y2000
        /// </summary>
        internal class GaussianDeviate
        {
            /// <summary>
            /// Deviate generator.
            /// Using the MACLAREN-MARSAGLIA TRIANGLE METHOD (as opposed to polar method)
            /// Use only if a deviate is needed; otherwise use polar method function
            /// </summary>
            /// <returns>Single continuous random number normal distributed.</returns>
            public double GenerateNumber()
            {
                double unif1, unif2, z = 0;

                // Constant bounding the ratio-of-uniforms acceptance region for the normal
                // distribution.
                const double s = 8.0 / Math.E;

                // Select a pair of random uniform deviates
                // u2 = 0 is the only disallowed value.
                do {
                    unif1 = 0;
                    unif2 = rand.NextDouble();
                    // unif1 is a divisor and a Log argument, so zero is redrawn.
                    while (unif1 == 0)
                        unif1 = rand.NextDouble();

                    // Step 2.4
                    z = Math.Sqrt(s) * (unif2 - 0.5) / unif1;
                } while (z * z > -4 * Math.Log(unif1));

                return z;
            }

            /// <summary>
            /// Generates a tuple of two deviates, thus having somewhat better performance.
            /// </summary>
            public Tuple<double, double> GenerateTuple()
            {
                double x1, x2, w;

                // Loop until the (x1, x2) point is inside the unit circle
                do {
                    // Marsaglia polar method: points outside the unit circle are rejected.
                    x1 = (2.0 * rand.NextDouble()) - 1.0;
                    x2 = (2.0 * rand.NextDouble()) - 1.0;
                    w = x1 * x1 + x2 * x2;
                } while (w >= 1.0);

                return Tuple.Create(
                    x1 * Math.Sqrt((-2.0 * Math.Log(w)) / w),
                    x2 * Math.Sqrt((-2.0 * Math.Log(w)) / w));
            }

            /// <summary>
            /// Like this to avoid duplicate seeds
            /// </summary>
            private static Random rand = new Random();
        }
        #endregion

        /// <summary>
        /// Whether the camera is capturing or not.
        /// <remarks>Used to stop the <see cref="GenerateImage" /> loop.</remarks>
        /// </summary>
        private volatile bool isCapturing;

        /// <summary>
        /// Whether this instance has been disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The thread used to generate images and call <see cref="ImageTransaction"/>.
        /// </summary>
        private Thread capture;

        /// <summary>
        /// The simulated line rate delay producing data.
        /// </summary>
        private double lineRateDelay;

        /// <summary>
        /// Vector with pre calculated deviates to save CPU time
        /// </summary>
        private static double[] gaussVec;

        /// <summary>
        /// Generates an image and calls the <see cref="ImageTransaction"/> event.
        /// </summary>
        private void GenerateImage()
        {
            // Avoids more then one thread writing to the same buffer.
            var tickets = 0;
            var asyncFiredEvt = 0;
            byte triggerCnt = 0;
            int imageCnt = 0;
            DateTime infoTS = DateTime.Now;
            // Random is not thread-safe, so the capture thread keeps its own instance for picking
            // gaussVec indices.
            Random rand = new Random();

            while (this.isCapturing)
            {
                // Serialize an image on a buffer.
                int width = Width;
                int height = Height;
                // 4095 for 12 bits; BitsPerPixel above 30 overflows the shift.
                int maxPixelRange = (1 << BitsPerPixel) - 1;
                // Always two big-endian bytes per pixel regardless of BitsPerPixel.
                byte[] imgBuffer = new byte[width * height * sizeof(UInt16)];

                // Mean photons per pixel; defaults give 50.34 * 49 * 0.118 * 0.55 * 380, about
                // 60900.
                double tmpExpectation = 50.34 * this.PixelArea * (this.ExposureTime * 0.001) * (this.Wavelenght * 0.001) * this.Irradiance;
                // With QE 0.60 that is about 36500 electrons, under the 46000 full well.
                double expectation = this.QuantumEfficiency * tmpExpectation;

                // Polling isCapturing per pixel lets StopCapture return without finishing the
                // frame.
                for (int y = 0; y < height && isCapturing; ++y)
                for (int x = 0; x < width && isCapturing; ++x)
                {
                    double tmpPixValue = expectation;
                    // Shot noise as a Gaussian with standard deviation sqrt(mean) instead of a
                    // Poisson draw.
                    tmpPixValue += Math.Sqrt(expectation) * gaussVec[rand.Next(gaussVec.Length)];
                    tmpPixValue += this.DarkOffset;
                    tmpPixValue += this.DarkNoise * gaussVec[rand.Next(gaussVec.Length)];
                    tmpPixValue += this.OffsetNoise * gaussVec[rand.Next(gaussVec.Length)];
                    // Electrons to counts: about 36700 * 4095 / 46000 is roughly 3270, times a
                    // gain factor near 1 +/- 1%.
                    tmpPixValue *= ((maxPixelRange / this.FullWellCapacity) * (1 + this.GainNoise * gaussVec[rand.Next(gaussVec.Length)]));

                    // Clamped to 0..maxPixelRange so noise or saturation never wraps when split
                    // into bytes.
                    int pixValue = (tmpPixValue > 0) ? (tmpPixValue <= maxPixelRange) ? (int)tmpPixValue : maxPixelRange : 0;
                    int pos = y * width * 2 + x * 2;
                    imgBuffer[pos]   = (byte)(pixValue >> 8);
                    imgBuffer[++pos] = (byte)pixValue; 
                }

                // Read once, so a listener leaving during the line-rate sleep cannot empty it after
                // the check.
                var imageTransaction = this.ImageTransaction;
                if (this.isCapturing && imageTransaction != null)
                {
                    // One frame in flight at a time; a frame arriving while listeners are busy is
                    // dropped and its ticket returned.
                    if (Interlocked.Increment(ref tickets) == 1)
                    {
                        // If there are event listeners, call through Async interface.
                        var args = new ExtendedImageReceivedEventArgs(triggerCnt++, imageCnt++, 0, width, height, this.BitsPerPixel, (uint)((DateTime.Now - infoTS).TotalMilliseconds * 1000), imgBuffer, this.ExtendedFields);

                        // Simulates a limitation on the line rate as a function of the line frequency
                        Thread.Sleep((int)this.lineRateDelay);

                        var invocList = imageTransaction.GetInvocationList();
                        // Added before BeginInvoke so an early callback cannot release the ticket
                        // prematurely.
                        Interlocked.Add(ref asyncFiredEvt, invocList.Length);
                        foreach (var evt in invocList)
                            (evt as EventHandler<ImageReceivedEventArgs>)?.BeginInvoke(this, args, iar =>
                            {
                                // The last handler to finish frees the ticket for the next frame.
                                if (Interlocked.Decrement(ref asyncFiredEvt) == 0)
                                    Interlocked.Decrement(ref tickets);
                                // EndInvoke releases async resources; listener exceptions are
                                // swallowed to keep capture running.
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
                throw new ObjectDisposedException("LinearCameraModel");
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
            this.capture.Name = "LinearCameraModel.ImageGeneration";
            this.capture.Start();
        }

        /// <summary>
        /// Stop image capture.
        /// </summary>
        public void StopCapture()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("LinearCameraModel");
            }

            if (!this.isCapturing)
            {
                return;
            }

            this.isCapturing = false;
            // Blocks until the loop exits; may wait out a pending line-rate sleep of up to 6
            // seconds.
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
                throw new ObjectDisposedException("LinearCameraModel");
            }

            try
            {
                switch (payload.Address)
                {
                    case 0:
                        Width = checked((UInt16)payload.Value);
                        break;
                    case 1:
                        Height = checked((UInt16)payload.Value);
                        break;
                    case 2:
                        BitsPerPixel = checked((byte)payload.Value);
                        break;
                    case 3:
                        // Fractional registers are stored in percent: 60 means 0.60.
                        QuantumEfficiency = payload.Value / 100d;
                        break;
                    case 4:
                        FullWellCapacity = payload.Value;
                        break;
                    case 5:
                        DarkOffset = checked((UInt16)payload.Value);
                        break;
                    case 6:
                        ExposureTime = payload.Value;
                        break;
                    case 7:
                        Irradiance = payload.Value;
                        break;
                    case 8:
                        PixelArea = payload.Value;
                        break;
                    case 9:
                        Wavelenght = payload.Value;
                        break;
                    case 10:
                        DarkNoise = payload.Value;
                        break;
                    case 11:
                        OffsetNoise = payload.Value;
                        break;
                    case 12:
                        GainNoise = (double)payload.Value / 100;
                        break;
                    case 13:
                        Byte lineRate;
                        // Values outside 0..255 fail to parse and silently write 0.
                        Byte.TryParse(payload.Value.ToString(), out lineRate);
                        this.LineRate = lineRate;
                        break;
                    // Addresses 100 and 200 alias Width and Height at 0 and 1.
                    case 100:
                        Width = checked((UInt16)payload.Value);
                        break;
                    case 200:
                        Height = checked((UInt16)payload.Value);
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
                throw new ObjectDisposedException("LinearCameraModel");
            }

            switch (payload.Address)
            {
                case 0:
                    return Width;
                case 1:
                    return Height;
                case 2:
                    return this.BitsPerPixel;
                case 3:
                    return (int)(QuantumEfficiency * 100);
                case 4:
                    return (int)FullWellCapacity;
                case 5:
                    return (int)DarkOffset;
                case 6:
                    return (int)ExposureTime;
                case 7:
                    return (int)Irradiance;
                case 8:
                    return (int)PixelArea;
                case 9:
                    return (int)Wavelenght;
                case 10:
                    return (int)DarkNoise;
                case 11:
                    return (int)OffsetNoise;
                case 12:
                    return (int)(GainNoise * 100);
                case 13:
                    return (int)this.LineRate;
                case 100:
                    return Width;
                case 200:
                    return Height;
                default:
                    throw new RegisterOperationException("Invalid address.");
            }
        }
    }
}
