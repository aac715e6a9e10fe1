using System;
using System.Text;
using System.Threading;
using Ralveto.Data;
using Ralveto.Drivers.Grabbers;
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
        public void StaticLineModelRepeatsItsLineValuesRowByRow()
        {
            var camera = new StaticLineCameraModel(new[] { 100, 4095 });
            camera.WriteRegister(new RegisterPayload(0, false, 0, 8));
            var img = OneFrame(camera);
            Assert.Equal(new[] { 8, 4, 12 }, new[] { img.Width, img.Height, img.BitsPerPixel });
            Assert.Equal(new[] { 100, 4095, 100, 4095 }, new[] { img[0, 7], img[1, 0], img[2, 3], img[3, 5] });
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
