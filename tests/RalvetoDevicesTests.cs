using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ralveto.Data;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.Grabbers.CameraExtensions;
using Ralveto.Drivers.Grabbers.ErrorChecking;
using Ralveto.Drivers.Grabbers.Events;
using Ralveto.Imaging;
using Ralveto.Imaging.Statistics;
using Xunit;

namespace Program.Tests
{
    public class RalvetoDevicesTests
    {
        // Starts the model, waits for one frame and returns it as the program reads it.
        private static PGMImage OneFrame(ICameraDataProvider camera)
        {
            ImageReceivedEventArgs frame = null;
            using (var got = new ManualResetEventSlim())
            {
                camera.ImageTransaction += (s, e) => { frame = e; got.Set(); };
                camera.StartCapture();
                Assert.True(got.Wait(10000));
                camera.StopCapture();
            }
            return new PGMImage(frame.Width, frame.Height, frame.BitsPerPixel, frame.PixelData);
        }

        [Fact]
        public void LinearModelFramesSitAtTheExpectedSignal()
        {
            var camera = new LinearCameraModel();
            camera.WriteRegister(new RegisterPayload(0, false, 0, 64));
            camera.WriteRegister(new RegisterPayload(1, false, 0, 4));
            Assert.Equal(64, camera.ReadRegister(new RegisterPayload(100, false, 0, 0)));
            var img = OneFrame(camera);
            Assert.Equal(new[] { 64, 4 }, new[] { img.Width, img.Height });
            // 0.6 * 50.34 * 49 * 0.118 * 0.55 * 380 electrons plus 200 of offset, over a 46000 e- well at 12 bits.
            Assert.InRange(img.MeanDN(), 3150, 3400);
        }

        [Fact]
        public void CameraModelsRefuseUnknownRegistersAndValuesOutOfRange()
        {
            var linear = new LinearCameraModel();
            Assert.Throws<RegisterOperationException>(() => linear.ReadRegister(new RegisterPayload(14, false, 0, 0)));
            Assert.Throws<RegisterOperationException>(() => linear.WriteRegister(new RegisterPayload(0, false, 0, 70000)));
            var line = new StaticLineCameraModel();
            Assert.Throws<RegisterOperationException>(() => line.WriteRegister(new RegisterPayload(2, false, 0, 256)));
            line.Dispose();
            Assert.Throws<ObjectDisposedException>(() => line.StartCapture());
        }

        [Fact]
        public void CameraModelsStopCapturingWhenDisposedAndSendFramesOfTheSizeTheyReport()
        {
            foreach (ICameraDataProvider camera in new ICameraDataProvider[] { new StaticLineCameraModel(), new LinearCameraModel(), new LinearCameraModelLegacy() })
            {
                int frames = 0, wrong = 0;
                camera.ImageTransaction += (s, e) =>
                {
                    Interlocked.Increment(ref frames);
                    if (e.PixelData.Length != e.Width * e.Height * 2)
                        Interlocked.Increment(ref wrong);
                };
                camera.StartCapture();
                // The width is switched while frames are being made, as a user sets it while playing.
                var watch = Stopwatch.StartNew();
                for (int n = 0; watch.ElapsedMilliseconds < (frames < 20 ? 10000 : 300); n++)
                    camera.WriteRegister(new RegisterPayload(0, false, 0, n % 2 == 0 ? 64 : 128));
                camera.Dispose();
                Assert.False(camera.IsCapturing);
                Assert.True(frames >= 20 && wrong == 0);
            }
        }

        [Fact]
        public void LinearModelGoesOnWhenItsLastListenerLeavesDuringTheLineRateWait()
        {
            var camera = new LinearCameraModel();
            camera.WriteRegister(new RegisterPayload(13, false, 0, 10));
            using (var got = new ManualResetEventSlim())
            {
                EventHandler<ImageReceivedEventArgs> handler = (s, e) => got.Set();
                camera.ImageTransaction += handler;
                camera.StartCapture();
                Assert.True(got.Wait(10000));
                // The next frame now waits out its 235 ms line-rate delay; the listener leaves meanwhile.
                Thread.Sleep(50);
                camera.ImageTransaction -= handler;
                Thread.Sleep(400);
                got.Reset();
                camera.ImageTransaction += handler;
                Assert.True(got.Wait(10000));
                camera.StopCapture();
            }
        }

        [Fact]
        public void FrameModelLoopsTheFilesLeftInItsFolderAndStopsWhenDisposed()
        {
            string folder = Path.Combine(Path.GetTempPath(), "frames-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                new PGMImage(2, 1, 8, new byte[] { 1, 1 }).Save(Path.Combine(folder, "a.pgm"));
                new PGMImage(2, 1, 8, new byte[] { 2, 2 }).Save(Path.Combine(folder, "b.pgm"));
                FrameCameraModel camera = null;
                FormsDialogs.Answer(() => camera = new FrameCameraModel(), "Cancel");
                camera.FramesFolder = new DirectoryInfo(folder);
                var frames = new BlockingCollection<ImageReceivedEventArgs>();
                camera.ImageTransaction += (s, e) => frames.Add(e);
                camera.RequestFrame();
                Assert.True(frames.TryTake(out ImageReceivedEventArgs first, 10000));
                // The next file is gone before the next request: the loop starts over.
                FormsDialogs.WaitFor(() => !camera.IsCapturing);
                camera.Files[1].Delete();
                camera.RequestFrame();
                Assert.True(frames.TryTake(out ImageReceivedEventArgs next, 10000));
                Assert.Equal(first.PixelData, next.PixelData);
                camera.StartCapture();
                camera.Dispose();
                Assert.False(camera.IsCapturing);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task CaptureSequenceAsyncEndsWhenTheFirstFrameComesAtOnce()
        {
            // A one-pixel frame comes as soon as the model starts; each sequence must still end.
            var camera = new StaticLineCameraModel(new[] { 7 });
            camera.WriteRegister(new RegisterPayload(0, false, 0, 1));
            for (int n = 0; n < 40; n++)
            {
                var task = camera.CaptureSequenceAsync(1, 5000);
                Assert.Same(task, await Task.WhenAny(task, Task.Delay(10000)));
                Assert.Equal(7, (await task).Single()[0, 0]);
            }
        }

        // A provider of processed frames that sends one frame as it starts.
        private sealed class OneFrameProvider : IDataProcessed
        {
            public ImageData Data;
            public event EventHandler<ImageDataProcessedEventArgs> ImageProcessed;
            public event EventHandler<ExceptionEventArgs> Exception { add { } remove { } }
            public event EventHandler<ImageReceivedEventArgs> ImageTransaction { add { } remove { } }
            public event EventHandler<InterruptEventArgs> Interrupt { add { } remove { } }
            public int Height => 1;
            public int Width => 2;
            public bool IsCapturing => false;
            public bool IsConnected => true;
            public void StartCapture() => ImageProcessed?.Invoke(this, new ImageDataProcessedEventArgs(0, 2, 1, 12, 0, 0, Data, 0, 0));
            public void StopCapture() { }
            public void WriteRegister(IRegisterPayload payload) { }
            public int ReadRegister(IRegisterPayload payload) => 0;
            public void Dispose() { }
        }

        [Fact]
        public void RawProcessedCaptureEndsAtItsCountWithClippedRawAndTheProcessedColours()
        {
            var data = new ImageData(12, 1, 2);
            data.SetDataRaw(new ushort[] { 5000, 1600 });
            Assert.Equal(new byte[] { 255, 100 }, data.RawData1Byte);
            data.SetProcessedData(new byte[] { 1, 2, 3, 4, 5, 6 }, 3);
            var watch = Stopwatch.StartNew();
            var frame = new OneFrameProvider { Data = data }.CaptureSequenceRawProcessed(1, 10000).Single().Single();
            Assert.True(watch.ElapsedMilliseconds < 5000);
            Assert.Equal(new[] { 4095, 1600 }, frame.Raw.GetRawData);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, frame.Processed.RawData);
            // The time between frames is taken from the frame before.
            new ImageDataProcessedEventArgs(0, 2, 1, 12, 1000, 0, data, 0, 0);
            Assert.Equal(600, new ImageDataProcessedEventArgs(1, 2, 1, 12, 1600, 0, data, 0, 0).FramesTime);
        }

        [Fact]
        public void ImageDataScalesEveryDepthToEightBits()
        {
            var sixteen = new ImageData(16, 1, 50000);
            sixteen.SetDataRaw(Enumerable.Repeat((ushort)51200, 50000).ToArray());
            Assert.Equal(200, sixteen.RawData1Byte[0]);
            Assert.False(sixteen.IsDataRawEmpty);
            var fourteen = new ImageData(14, 1, 2);
            fourteen.SetDataRaw(new ushort[] { 6400, 0 });
            Assert.Equal(new byte[] { 100, 0 }, fourteen.RawData1Byte);
        }

        [Fact]
        public void CrcsGiveTheStandardCheckValues()
        {
            var msg = Encoding.ASCII.GetBytes("xx123456789");
            Assert.Equal(0x29B1, new CRC16ccitt().ComputeChecksum(msg, 2, 9));
            Assert.Equal(0xF4, new CRC8ccitt().ComputeChecksum(msg, 2, 9));
            Assert.Throws<ArgumentException>(() => new CRC16ccitt().ComputeChecksum(msg, 5, 9));
            Assert.Throws<ArgumentException>(() => new CRC8ccitt().ComputeChecksum(msg, 0, 0));
            Assert.Throws<ArgumentNullException>(() => new CRC8ccitt().ComputeChecksum(null, 0, 1));
        }
    }
}
