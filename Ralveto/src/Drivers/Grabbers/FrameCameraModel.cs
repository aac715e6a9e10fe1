namespace Ralveto.Drivers.Grabbers
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using Ralveto.Drivers.Grabbers.Events;
    using Ralveto.Imaging;

    /// <summary>
    /// Provides the capability to fake a Camera by looping directories of frames that are provided as input
    /// </summary>
    public class FrameCameraModel : ICameraDataProvider, IDisposable, ISupportFrameByRequest
    {
        #region private members
        /// <summary>
        /// volatile so the capture thread sees the flag cleared by StopCapture or by the loop
        /// itself.
        /// </summary>
        private volatile bool isCapturing = false;

        private volatile int index = 0;

        private bool disposed = false;

        private Thread capture = null;

        #endregion

        #region public members

        /// <summary>
        /// Emitted on new image or frame generated
        /// </summary>
        public event EventHandler<ImageReceivedEventArgs> ImageTransaction;

        /// <summary>
        /// Not used
        /// </summary>
        public event EventHandler<InterruptEventArgs> Interrupt
        {
            // The accessors are empty, so subscribing has no effect and this event is never
            // raised.
            add { }
            remove { }
        }

        public bool IsCapturing
        {
            get { return this.isCapturing; }
        }

        public bool IsConnected
        {
            // Frames come from disk, so the model always reports itself as connected.
            get { return true; }
        }

        public ushort Width
        {
            get;
            set;
        }

        public ushort Height
        {
            get;
            set;
        }

        public byte BitsPerPixel
        {
            get;
            set;
        }

        public DirectoryInfo FramesFolder
        {
            get;
            set;
        }

        public FileInfo[] Files
        {
            get
            {
                // Re-reads the folder on every access, so files added or removed take effect on
                // the next frame. Returns null when no folder was chosen.
                return this.FramesFolder?.GetFiles("*.pgm", SearchOption.TopDirectoryOnly);
            }
        }

        #endregion public members

        /// <summary>
        /// Prompt the user to select the directory containing the frames to be looped
        /// </summary>
        public FrameCameraModel()
        {
            // The constructor shows a modal folder dialog, which needs an STA UI thread. If the
            // dialog is cancelled, FramesFolder stays null and StartCapture and Request do
            // nothing.
            this.disposed = false;
            this.isCapturing = false;
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.RootFolder = Environment.SpecialFolder.Desktop;
                dialog.Description = "Select the directory containing the frames to be looped";

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.FramesFolder = new DirectoryInfo(dialog.SelectedPath);
                }
            }
        }

        /// <summary>
        /// Releases Resources
        /// </summary>
        public void Dispose()
        {
            if (this.disposed) return;

            // Stops a running capture first; afterwards StartCapture, StopCapture, Request and the
            // register methods throw ObjectDisposedException.
            this.StopCapture();
            this.disposed = true;
        }

        /// <summary>
        /// Genrates the images required.
        /// </summary>
        /// <param name="requests">Number of images to be captured, -1 stands for 'keep on capturing for ever'</param>
        private void GenerateImages(int requests = -1)
        {
            int tickets = 0, asyncFiredEvt = 0;

            DateTime time = DateTime.Now;
            while (this.isCapturing)
            {
                // The index wraps to 0 after the last file, so frames loop in the order GetFiles
                // returns them. Files removed meanwhile may leave it past the end: it wraps there
                // too, and with no files left the loop ends.
                FileInfo[] files = this.Files;
                if (files.Length == 0) { this.isCapturing = false; break; }
                if (this.index >= files.Length) this.index = 0;
                string fileName = files[this.index].FullName;
                Ralveto.Imaging.PGMImage img = Ralveto.Imaging.PGMImage.FromFile(fileName);
                this.index++;
                if (this.index >= files.Length) this.index = 0;

                // Read once, so a listener leaving on another thread cannot empty it after the
                // check.
                EventHandler<ImageReceivedEventArgs> imageTransaction = this.ImageTransaction;
                if (this.isCapturing && imageTransaction != null)
                {
                    // tickets lets only one frame be in flight. A frame is dispatched only after
                    // every handler of the previous frame has finished; otherwise the frame just
                    // read is dropped.
                    if (Interlocked.Increment(ref tickets) == 1)
                    {
                        // With a count of n, exactly n frames are dispatched and the flag is
                        // cleared together with the last one. The default -1 counts down to -2, -3
                        // and so on and never stops on its own. A count of 0 dispatches nothing
                        // and ends the thread.
                        if (Interlocked.Decrement(ref requests) == 0 || requests != -1)
                        {
                            if (requests == 0)
                                this.isCapturing = false;

                            // FrameCount and ImageNumber carry the index after the increment, that
                            // is, the next file. FrameCount falls back to 0 above 255. The
                            // timestamp is the time since the loop started, in microseconds. The
                            // extended info is the ASCII file name followed by the image tags, one
                            // per line.
                            ExtendedImageReceivedEventArgs args = new ExtendedImageReceivedEventArgs((byte)((this.index >= 0 && this.index <= 255) ? this.index : 0),
                                                                                                      this.index,
                                                                                                      0,
                                                                                                      img.Width,
                                                                                                      img.Height,
                                                                                                      (byte)img.BitsPerPixel,
                                                                                                      (uint)((DateTime.Now - time).TotalMilliseconds * 1000d),
                                                                                                      img.RawData,
                                                                                                      Encoding.ASCII.GetBytes(string.Format("File Name: {0}{1}{2}",
                                                                                                      fileName, Environment.NewLine, string.Join(Environment.NewLine, img.Tags.ToArray()))));

                            Delegate[] invocationList = imageTransaction.GetInvocationList();
                            // The counter is raised by the number of handlers before any handler
                            // starts, so a handler that finishes quickly cannot bring it to zero
                            // early.
                            Interlocked.Add(ref asyncFiredEvt, invocationList.Length);

                            foreach (EventHandler<ImageReceivedEventArgs> dlg in invocationList)
                            {
                                // Each handler runs on a thread-pool thread. EndInvoke in the
                                // callback swallows any exception the handler throws.
                                dlg.BeginInvoke(this, args, (iar) =>
                               {
                                   if (Interlocked.Decrement(ref asyncFiredEvt) == 0) Interlocked.Decrement(ref tickets);
                                   try { (iar.AsyncState as EventHandler<ImageReceivedEventArgs>).EndInvoke(iar); }
                                   catch { }
                               }, dlg);
                            }

                            // The last requested frame ends this thread, so a request made once
                            // the flag is cleared is not dropped by this loop running on.
                            if (requests == 0)
                                break;
                        }
                        else
                        {
                            this.isCapturing = false;
                            Thread.CurrentThread.Abort();
                        }
                    }
                    else
                        Interlocked.Decrement(ref tickets);
                }
            }
        }

        /// <summary>
        /// Starts the capture loop... the loops ends only on aborting the thread so basically the capture can be stoped with <see cref="StopCapture"/>
        /// </summary>
        public void StartCapture()
        {
            if (this.disposed)
                throw new ObjectDisposedException("FrameCameraModel");

            if (this.Files == null || this.Files.Length == 0)
                return;

            if (this.isCapturing)
                return;

            this.isCapturing = true;
            // The loop runs on a background thread, so it does not keep the process alive.
            this.capture = new Thread(() =>
            {
                this.GenerateImages();
            });
            this.capture.Priority = ThreadPriority.Normal;
            this.capture.IsBackground = true;
            this.capture.Name = "FrameCameraModel.ImageGeneration";
            this.capture.Start();
        }

        /// <summary>
        /// Stops the capture loop
        /// </summary>
        public void StopCapture()
        {
            if (this.disposed)
                throw new ObjectDisposedException("FrameCameraModel");

            if (!this.isCapturing)
                return;
            this.isCapturing = false;
            // Join waits for the loop to see the cleared flag. A handler still running on the
            // thread pool can finish after this returns.
            this.capture.Join();
        }

        /// <summary>
        /// Requests the next frames in the images loop
        /// </summary>
        public void RequestFrame()
        {
            this.Request(1);
        }

        /// <summary>
        /// Requests <see param="count"/> frames in the images loop
        /// </summary>
        /// <param name="count"><see param="count"/> Number of frames to be produced</param>
        public void Request(int count)
        {
            if (this.disposed)
                throw new ObjectDisposedException("FrameCameraModel");

            if (this.Files == null || this.Files.Length == 0)
                return;

            // Ignored while any capture is running, so a request never adds frames to a running
            // loop.
            if (this.isCapturing)
                return;

            this.isCapturing = true;
            this.capture = new Thread(() =>
            {
                this.GenerateImages(count);
            });
            this.capture.Priority = ThreadPriority.Normal;
            this.capture.IsBackground = true;
            this.capture.Name = "FrameCameraModel.ImageGeneration";
            this.capture.Start();
        }

        public void WriteRegister(IRegisterPayload payload)
        {
            if (this.disposed)
                throw new ObjectDisposedException("FrameCameraModel");
        }

        public int ReadRegister(IRegisterPayload payload)
        {
            if (this.disposed)
                throw new ObjectDisposedException("FrameCameraModel");

            // There is no device behind the register methods: reads echo payload.Value and writes
            // are discarded.
            return payload.Value;
        }
    }
}
