using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.Grabbers.Events;
using Ralveto.Imaging;

namespace Ralveto.Components
{
    /// <summary>
    /// Camera that also hands every frame out as an image, after the user's ApplyImageProcessing,
    /// and records those images as video.
    /// </summary>
    public abstract class CameraControllerProcessor : CameraController, ICameraControllerImageProcessor
    {
        #region Events & Properties

        public event EventHandler<ImageProcessedEventArgs> ImageProcessed;

        /// <summary>
        /// User defined function applied to each captured image before ImageProcessed.
        /// </summary>
        public Func<GrayImage, GrayImage> ApplyImageProcessing { get; set; }

        #endregion

        #region Methods

        protected override void OnImageTransaction(object sender, ImageReceivedEventArgs e)
        {
            base.OnImageTransaction(sender, e);

            GrayImage image = new PGMImage(e.Width, e.Height, e.BitsPerPixel, e.PixelData);
            ImageProcessed?.Invoke(this, new ImageProcessedEventArgs(ApplyImageProcessing?.Invoke(image) ?? image));
        }

        /// <summary>
        /// Records the processed images into an uncompressed 8-bit greyscale AVI file.
        /// </summary>
        /// <param name="fileName">File to create.</param>
        /// <param name="cancel">Cancelling it ends the recording.</param>
        /// <param name="maxFrames">Number of frames after which the recording ends; 0 records until cancelled.</param>
        public Task CaptureAviVideoAsync(string fileName, CancellationTokenSource cancel, int maxFrames)
        {
            var avi = new AviWriter(File.Create(fileName));
            return RecordAsync(cancel, maxFrames, avi.AddFrame, avi.Close);
        }

        /// <summary>
        /// Records the processed images into an .awvideo file: the frames as binary PGM images, one
        /// after another.
        /// </summary>
        /// <param name="fileName">File to create.</param>
        /// <param name="cancel">Cancelling it ends the recording.</param>
        /// <param name="maxFrames">Number of frames after which the recording ends; 0 records until cancelled.</param>
        public Task CaptureAwVideoAsync(string fileName, CancellationTokenSource cancel, int maxFrames)
        {
            var stream = File.Create(fileName);
            return RecordAsync(cancel, maxFrames, image => image.Save(stream), framesPerSecond => stream.Dispose());
        }

        /// <summary>
        /// Writes the processed images as they come, starting the capture if it is not running and
        /// stopping it again at the end. The file is closed with the frame rate the frames came at.
        /// </summary>
        private async Task RecordAsync(CancellationTokenSource cancel, int maxFrames, Action<GrayImage> write, Action<double> close)
        {
            var frames = new BlockingCollection<Tuple<DateTime, GrayImage>>();
            EventHandler<ImageProcessedEventArgs> onImage = (sender, e) => frames.Add(Tuple.Create(DateTime.Now, e.Image));
            DateTime first = DateTime.MinValue, last = DateTime.MinValue;
            var count = 0;
            var wasCapturing = IsCapturing;

            ImageProcessed += onImage;
            try
            {
                if (!wasCapturing)
                {
                    StartCapture();
                }

                // A thread of its own for the whole recording, so the pool keeps its threads for
                // the frames' processing.
                await Task.Factory.StartNew(() =>
                {
                    foreach (var frame in frames.GetConsumingEnumerable(cancel.Token))
                    {
                        write(frame.Item2);
                        first = count++ == 0 ? frame.Item1 : first;
                        last = frame.Item1;
                        if (count == maxFrames)
                        {
                            break;
                        }
                    }
                }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                ImageProcessed -= onImage;
                if (!wasCapturing)
                {
                    StopCapture();
                }
                close(count > 1 ? (count - 1) / (last - first).TotalSeconds : 1);
            }
        }

        #endregion
    }
}
