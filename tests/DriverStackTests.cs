using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Exceptions;
using _4LSOpalKellyAPI.Model;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The 4LS driver on the simulated board, joined as the viewer joins it. The driverstack is
    /// static, so these run one after another.
    /// </summary>
    [Collection("DriverStack")]
    public class DriverStackTests
    {
        /// <summary>Initializes a sensor as the viewer does; frames get 2 rows per counted line.</summary>
        private static async Task<DriverStackWrapper> Connect(SensorFamily sensor, uint lines = 1)
        {
            SensorFamily.CurrentSensor = sensor;
            var wrapper = new DriverStackWrapper();
            await wrapper.InitializeFullSystem(sensor, BoardType.V1_X);
            wrapper.CameraController.Height = (int)lines * 2;
            DriverStack.SetCounter("counter_number_of_frames", lines);
            return wrapper;
        }

        [Fact]
        public async Task InitializedSensorGrabsFramesOfItsWidthAndCounterHeight()
        {
            // The board is brought up for the sensor given, not the current one.
            SensorFamily.CurrentSensor = SensorFamily._4LS_15K_RGB;
            var wrapper = new DriverStackWrapper();
            await wrapper.InitializeFullSystem(SensorFamily._4LS_10K_RGB, BoardType.V1_X);
            DriverStack.SetCounter("counter_number_of_frames", 5);

            var image = wrapper.Driver.GrabImage();

            Assert.Equal(10304, wrapper.CameraController.Width);
            Assert.Equal(10304, image.Width);
            Assert.Equal(10, image.Height);
            Assert.Equal(12, image.BitsPerPixel);
        }

        [Fact]
        public async Task EightBitExposureOfTheRoiSensorIsGivenInMicroseconds()
        {
            var wrapper = await Connect(SensorFamily._4LS_5K_ROI_RGB);

            wrapper.Driver.SetBitMode(BitMode.EightBit);

            // exp_time_select 8: (8 * 256 + 223) clocks of 12.5 ns
            Assert.Equal(28.39, wrapper.CameraController.ExposureTime, 2);
        }

        [Fact]
        public async Task RegisterWrittenToOneSegmentReadsBackThereOnly()
        {
            var driver = (await Connect(SensorFamily._4LS_5K_RGB)).Driver;
            var gainB = driver.Registers.Single(r => r.Name == "AGL1Reg" && r.Tap == Tap.Bottom && r.Segment == Segment.B);
            var gainA = driver.Registers.Single(r => r.Name == "AGL1Reg" && r.Tap == Tap.Bottom && r.Segment == Segment.A);

            gainB.Value = 77;
            driver.WriteRegister(gainB);

            Assert.Equal(77u, driver.ReadRegister(gainB));
            Assert.Equal(32u, driver.ReadRegister(gainA));
        }

        [Fact]
        public async Task UnknownRegionAndGrabOnClosedDeviceEndInDriverstackException()
        {
            var driver = (await Connect(SensorFamily._4LS_5K_RGB)).Driver;

            Assert.Throws<DriverstackException>(() => DriverStack.GetWindow("region_unknown"));

            DriverStack.ActivateTrigger("trigger_close");
            var error = Assert.Throws<DriverstackException>(() => driver.GrabImage());

            Assert.Contains("device : 4 (device closed)", error.InnerException.Message);
        }

        [Fact]
        public async Task LightControllerKeepsOnlyAValueTheLightTookAndRangesTo511()
        {
            var wrapper = await Connect(SensorFamily._4LS_5K_RGB);
            await wrapper.InitializeLightController();

            wrapper.LightController.ControlValue = 100;
            Assert.Throws<DriverstackException>(() => wrapper.LightController.ControlValue = 512);

            Assert.Equal(100, wrapper.LightController.ControlValue);
            Assert.Equal(511, wrapper.LightController.ControlRange.Last());

            // A second start releases the first light controller.
            var first = wrapper.LightController;
            await wrapper.InitializeLightController();
            Assert.False(first.IsConnected);

            // A wrapper with no camera driver loaded has no capture to stop.
            var noDriver = new DriverStackWrapper();
            await noDriver.InitializeLightController();
            Assert.True(noDriver.LightController.IsConnected);
        }

        [Fact]
        public void PowerMeterStartsAfterTheSystemIsReinitializedWithALight() => FormsDialogs.KeepingContext(() =>
        {
            SensorFamily.CurrentSensor = SensorFamily._4LS_5K_RGB;
            var wrapper = new DriverStackWrapper();
            FormsDialogs.WaitFor(wrapper.InitializeFullSystem(SensorFamily._4LS_5K_RGB, BoardType.V1_X));
            FormsDialogs.WaitFor(wrapper.InitializeLightController());
            FormsDialogs.WaitFor(wrapper.InitializeFullSystem(SensorFamily._4LS_5K_RGB, BoardType.V1_X));

            var captions = FormsDialogs.Answer(() => FormsDialogs.WaitFor(wrapper.InitializePowerMeter()));

            Assert.Empty(captions);
            Assert.NotNull(wrapper.PowerMeter);
        });

        [Fact]
        public async Task EmptyFramesReleaseTheDriversImage()
        {
            var driver = (await Connect(SensorFamily._4LS_5K_RGB)).Driver;
            var handles = (IDictionary)typeof(DriverStackBase).GetField("handles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            driver.GrabImage();
            var count = handles.Count;
            DriverStack.SetCounter("counter_number_of_frames", 0);

            driver.GrabImage();
            driver.GrabImage(new CancellationTokenSource());

            Assert.Equal(count, handles.Count);
        }

        [Fact]
        public async Task VisibilityEditedInTheTableAfterAValueReachesTheRegister()
        {
            var registers = (await Connect(SensorFamily._4LS_5K_RGB)).Driver.Registers;
            var row = registers.Table.Rows[0];

            row["Value"] = (uint)row["Value"] + 1;
            row["IsVisible"] = !(bool)row["IsVisible"];

            Assert.Equal(row["IsVisible"], registers.GetRegister(row).IsVisible);
        }

        [Fact]
        public async Task DriverReplacedByAPowerCycleNoLongerAnswersRegisterReads()
        {
            var wrapper = await Connect(SensorFamily._4LS_5K_RGB);
            wrapper.PowerOff();
            await wrapper.InitializeFullSystem(SensorFamily._4LS_5K_RGB, BoardType.V1_X);
            var configured = new System.Collections.Generic.List<bool>();
            wrapper.PropertyChanged += (s, e) => configured.Add(wrapper.IsConfigured);

            DriverStack.ReadRegister("regbus_fpga", "exp_time_select");

            Assert.Empty(configured);
        }

        [Fact]
        public async Task CaptureStoppedAsSoonAsStartedOrAfterAFaultyFrameEnds()
        {
            var camera = (await Connect(SensorFamily._4LS_5K_RGB)).CameraController;

            var stopped = Task.Run(() =>
            {
                // StartCapture reports a fault to the caller's context, as the viewer's UI thread has one.
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                for (var i = 0; i < 20; i++)
                {
                    camera.StartCapture();
                    camera.StopCapture();
                }
                // A frame whose handler throws ends the capture loop.
                camera.ImageTransaction += (s, e) => throw new InvalidOperationException();
                camera.StartCapture();
                FormsDialogs.WaitFor(() => camera.FrameCount > 0);
                camera.StopCapture();
            });

            Assert.True(stopped.Wait(30000));
            Assert.False(camera.IsCapturing);
        }

        [Fact]
        public async Task DisposeReturnsOnceTheDriverstackIsClosed()
        {
            var wrapper = await Connect(SensorFamily._4LS_5K_RGB, 1000);
            // A grab of 1000 lines keeps the driverstack busy for some 80 ms.
            var grab = Task.Run(() => wrapper.Driver.GrabImage());
            Thread.Sleep(20);

            wrapper.Dispose();
            var attached = DriverStack.IsAttached;
            Task.WaitAny(grab);

            Assert.False(attached);
        }

        [Fact]
        public async Task DriverstackClosesOnceTheCallInProgressHasEnded()
        {
            await Connect(SensorFamily._4LS_5K_RGB, 8);
            // 8 lines at this line rate keep a grab in the driverstack for some 0.7 s.
            DriverStack.WriteRegister("regbus_fpga", "sensor_line_rate", 40000);
            DriverStack.GetGrabber();
            var grab = Task.Run(() => DriverStack.Grab());
            var lockObj = typeof(DriverStack).GetField("lockObj", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            FormsDialogs.WaitFor(() =>
            {
                if (!Monitor.TryEnter(lockObj))
                {
                    return true;
                }
                Monitor.Exit(lockObj);
                return false;
            });

            DriverStack.CloseDriverstack();

            Assert.True(grab.Wait(300));
        }
    }
}
