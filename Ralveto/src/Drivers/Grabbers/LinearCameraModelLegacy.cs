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
    public sealed class LinearCameraModelLegacy : ICameraDataProvider
    {
        /// <summary>
        /// Writes the <see cref="System.Random"/> numbers to a vector to save CPU time
        /// </summary>
        ///
        static LinearCameraModelLegacy()
        {
            // The table is filled once per process and shared by every instance; per-pixel noise
            // then costs a random index instead of a rejection-sampling loop.
            GaussianDeviate gaussDev = new GaussianDeviate();
            // Samples are reused across pixels and frames, so noise repeats a finite set of 13000
            // standard-normal values.
            gaussVec = new double[13000];
            for (int idx = 0; idx < gaussVec.Length; idx++)
                gaussVec[idx] = gaussDev.GenerateNumber();
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LinearCameraModelLegacy()
        {
            this.disposed = false;
            this.isCapturing = false;

            this.Width = 2048;
            this.Height = 30;
            this.BitsPerPixel = 12;

            // These defaults feed the per-pixel model in GenerateImage; see the expectation
            // example there for the numbers they produce.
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
                // Inverse of the setter; integer truncation in the setter means a written byte may
                // read back one lower.
                return Convert.ToByte(((this.lineRateDelay * 255) / 1000) / 6); // Assume maximum line rate at 40us (lineRate = 6000)
            }
            set
            {
                // Maps the byte 0..255 onto a sleep of 0..6000 ms in integer arithmetic before
                // widening to double, e.g. 255 gives 6000 and 128 gives 3011.
                this.lineRateDelay = value * 6 * 1000 / 255; // Assume maximum line rate at 40us (lineRate = 6000)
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
            // Interrupts are never raised, so subscriptions are accepted and discarded.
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

        private volatile bool isCapturing;
        private bool disposed;
        private static double[] gaussVec;
        private Thread capture;
        private double lineRateDelay;

        /// <summary>
        /// Generates an image and calls the <see cref="ImageTransaction"/> event.
        /// </summary>
        private void GenerateImage()
        {
            // Avoids more then one thread writing to the same buffer.
            var tickets = 0;
            // Counts listener callbacks still outstanding for the current frame; the ticket is
            // released only when it reaches zero.
            var asyncFiredEvt = 0;
            byte triggerCnt = 0;
            int imageCnt = 0;
            // Timestamps in the event args are microseconds elapsed since capture started, not
            // wall-clock time.
            DateTime infoTS = DateTime.Now;
            // A per-thread Random is used because Random is not thread-safe and gaussVec indices
            // are drawn on the capture thread only.
            Random rand = new Random();

            while (this.isCapturing)
            {
                // Serialize an image on a buffer.
                int width = Width;
                // Dimensions are read once per frame so a register write mid-frame cannot change
                // the buffer size under the loop.
                int height = Height;
                // For 12 bits this is 4095; BitsPerPixel above 30 would overflow the shift.
                int maxPixelRange = (1 << BitsPerPixel) - 1;
                // Two bytes per pixel regardless of BitsPerPixel, big-endian, so values above 16
                // bits cannot be represented.
                byte[] imgBuffer = new byte[width * height * sizeof(UInt16)];

                // Mean photon count per pixel; with defaults 50.34 * 49 * 0.118 * 0.55 * 380 is
                // about 60900 photons.
                double tmpExpectation = 50.34 * this.PixelArea * (this.ExposureTime * 0.001) * (this.Wavelenght * 0.001) * this.Irradiance;
                // With QE 0.60 the example gives about 36500 electrons, below the 46000 full well.
                double expectation = this.QuantumEfficiency * tmpExpectation;

                // Checking isCapturing in both loops lets StopCapture return without waiting for a
                // whole frame.
                for (int y = 0; y < height && isCapturing; ++y)
                for (int x = 0; x < width && isCapturing; ++x)
                {
                    double tmpPixValue = expectation;
                    // Shot noise: a Gaussian approximation of Poisson noise with standard
                    // deviation sqrt(mean).
                    tmpPixValue += Math.Sqrt(expectation) * gaussVec[rand.Next(gaussVec.Length)];
                    tmpPixValue += this.DarkOffset;
                    tmpPixValue += this.DarkNoise * gaussVec[rand.Next(gaussVec.Length)];
                    tmpPixValue += this.OffsetNoise * gaussVec[rand.Next(gaussVec.Length)];
                    // Scales electrons to digital counts; with defaults 36700 e- * 4095 / 46000
                    // gives about 3270 counts, times a gain factor near 1 +/- 1%.
                    tmpPixValue *= ((maxPixelRange / this.FullWellCapacity) * (1 + this.GainNoise * gaussVec[rand.Next(gaussVec.Length)]));

                    // Clamps to 0..maxPixelRange so negative noise or saturation never wraps in
                    // the byte split below.
                    int pixValue = (tmpPixValue > 0) ? (tmpPixValue <= maxPixelRange) ? (int)tmpPixValue : maxPixelRange : 0;
                    // Row-major, two bytes per pixel; high byte first.
                    int pos = y * width * 2 + x * 2;
                    imgBuffer[pos]   = (byte)(pixValue >> 8);
                    imgBuffer[++pos] = (byte)pixValue; 
                }

                // Read once, so a listener leaving during the line-rate sleep cannot empty it after
                // the check.
                var imageTransaction = this.ImageTransaction;
                if (this.isCapturing && imageTransaction != null)
                {
                    // Only one frame may be in flight to listeners; if the previous one is still
                    // being handled this frame is dropped and the ticket given back.
                    if (Interlocked.Increment(ref tickets) == 1)
                    {
                        // If there are event listeners, call through Async interface.
                        ImageReceivedEventArgs args = new ExtendedImageReceivedEventArgs(triggerCnt++, imageCnt++, 0, width, height, this.BitsPerPixel, (uint)((DateTime.Now - infoTS).TotalMilliseconds * 1000), imgBuffer, new byte[]{});

                        // Simulates a limitation on the line rate as a function of the line frequency                    
                        Thread.Sleep((int)this.lineRateDelay);

                        // Each handler is invoked separately so one slow or throwing listener does
                        // not block the others.
                        var invocList = imageTransaction.GetInvocationList();
                        // Added before any BeginInvoke so an early callback cannot drive the
                        // counter to zero while others are still being started.
                        Interlocked.Add(ref asyncFiredEvt, invocList.Length);
                        foreach (var evt in invocList)
                            (evt as EventHandler<ImageReceivedEventArgs>)?.BeginInvoke(this, args, iar =>
                            {
                                // The last callback to finish releases the ticket, allowing the
                                // next frame to be delivered.
                                if (Interlocked.Decrement(ref asyncFiredEvt) == 0)
                                    Interlocked.Decrement(ref tickets);
                                // EndInvoke must be called to release async resources; listener
                                // exceptions are swallowed so they never reach the capture thread.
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

            // A second StartCapture while running is a no-op rather than starting a second thread.
            if (isCapturing)
            {
                return;
            }

            this.isCapturing = true;
            this.capture = new Thread(this.GenerateImage);
            this.capture.Priority = ThreadPriority.Normal;
            // Background so a running capture does not keep the process alive on exit.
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
            // Blocks until the current frame loop exits; the inner loops poll isCapturing so this
            // returns within one pixel's work plus any line-rate sleep.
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
                        // checked casts turn out-of-range values into OverflowException, which is
                        // rethrown below as an invalid value.
                        Width = checked((UInt16)payload.Value);
                        break;
                    case 1:
                        Height = checked((UInt16)payload.Value);
                        break;
                    case 2:
                        BitsPerPixel = checked((byte)payload.Value);
                        break;
                    case 3:
                        // Registers hold integers, so fractional settings are stored as percent:
                        // 60 means 0.60.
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
                        // Values outside 0..255 fail to parse and silently write 0 rather than
                        // raising an error.
                        Byte.TryParse(payload.Value.ToString(), out lineRate);
                        this.LineRate = lineRate;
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
                    // Reads back in the same percent scale used by WriteRegister; fractions are
                    // truncated.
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
                default:
                    throw new RegisterOperationException("Invalid address.");
            }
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
                // XOR of both halves keeps the high bits of the tick count in the 32-bit seed.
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
                // Knuth's method: multiply uniforms until the product drops below e^-lambda; cost
                // grows linearly with the expectation.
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

                // The counter is incremented once more than the number of successful
                // multiplications, so one is subtracted.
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

                // Constant of the ratio-of-uniforms acceptance region for the normal distribution.
                const double s = 8.0 / Math.E;

                // Select a pair of random uniform deviates
                // u2 = 0 is the only disallowed value.
                do {
                    unif1 = 0;
                    unif2 = rand.NextDouble();
                    // unif1 divides z and feeds Log, so zero is redrawn.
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
                    // Marsaglia polar method: points are drawn in the square and rejected outside
                    // the unit circle.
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
    }
}
