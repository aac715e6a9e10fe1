using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ralveto.Data;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.Grabbers.CameraExtensions;
using Ralveto.Drivers.Grabbers.Events;
using Ralveto.Drivers.LightController;
using Ralveto.Drivers.PowerMeter;
using Ralveto.Imaging.Statistics;
using SensorTestFramework.Reporting;
using SensorTestFramework.TestSystem;
using SensorTestFramework.TestSystem.TestUnits;

namespace Program.Tests
{
    // What a program using the framework hands in: a result, a tester and a preparer, coordinators.
    public enum Family { FourLS }

    public class LineValue
    {
        [TestColumn(1, "Value")]
        public double Value { get; set; }
    }

    public class StationResult : TestResult, IMultiTestResult<int>
    {
        [TestColumn(2, "Platform")] public string SensorType { get; set; }
        [TestColumn(10, "Serial Number")] public string SerialNumber { get; set; }
        [TestColumn(20, "Test Date")] public DateTime TestDate { get; set; }
        [TestColumn(40, "Total Score")] public Score TotalScore => TestComplete | MeanScore;
        [TestColumn(50, "Lot ID")] public string LotId { get; set; }
        [TestColumn(60, "Tester")] public string Tester { get; set; }
        [TestColumn(90, "Mean DN")] public double MeanDN { get; set; }
        [TestColumn(95, "Mean Test")] public Score MeanScore { get; set; }
        [TestColumn(100, "Line", IsComposite = true)] public List<LineValue> Lines { get; set; }
        public string ArticleNumber { get; set; } = "4LS-1.2";
        public string TestCode => "VALI";
        public string ProductFamilyCode => "4lsusb";
        public TimeSpan TestSpan { get; set; }
        public Score TestComplete { get; set; }
        public int Channel { get; set; }
        public List<int> Channels { get; set; }
    }

    /// <summary>A result that holds another result and an optional gain.</summary>
    public class NestedResult : StationResult
    {
        [TestColumn(30, "Inner", IsComposite = true)] public StationResult Inner { get; set; } = new StationResult { MeanDN = 1500 };
        [TestColumn(97, "Gain")] public double? Gain { get; set; }
    }

    public class Traceability : ITraceabilityTestResult
    {
        public string Tester { get; set; } = "Bench";
        public string SerialNumber { get; set; } = "SN7";
        public string LotId { get; set; } = "L1";
    }

    public sealed class Light : ILightController
    {
        public bool IsConnected => true;
        public float ControlValue { get; set; }
        public IEnumerable<float> ControlRange => new float[] { 0, 511 };
        public void Dispose() { }
    }

    /// <summary>Grabs one frame: the mean of each row and of the frame, within 1000..3000 DN.</summary>
    public sealed class MeanTester : GenericTester<StationResult>, ITesterCreator<StationResult>
    {
        private readonly Exception fails;
        public MeanTester(Exception fails = null, bool async = false) { this.fails = fails; IsAsynchronous = async; }

        public GenericTester<StationResult> Create(ICameraDataProvider camera, ILightController lightCtrller, IPowerMeter pwrMeter, DirectoryInfo outDirInfo)
            => new MeanTester(fails, IsAsynchronous) { Camera = camera };

        public override void Run(StationResult result)
        {
            OnReportProgress("Grabbing");
            if (fails != null) throw fails;
            var image = Camera.CaptureSequence(1, 5000).Single();
            for (int y = 0; y < image.Height; y++)
                result.Lines.Add(new LineValue { Value = Enumerable.Range(0, image.Width).Average(x => image[y, x]) });
            result.MeanDN = image.MeanDN();
            result.Channels.Add(result.Channel);
            Score = result.MeanScore = result.MeanDN >= 1000 && result.MeanDN <= 3000 ? Score.Pass : Score.Fail;
        }
    }

    public sealed class WidthPreparer : GenericPreparer, IPreparerCreator<Family>
    {
        public GenericPreparer Create(Family sensor, ICameraDataProvider camera, DirectoryInfo outDirInfo) => new WidthPreparer { Camera = camera };

        public override void Run() => Camera.WriteRegister(new RegisterPayload { Address = 0, Value = 16 });
    }

    public sealed class Station : TestCoordinator<StationResult, Family>
    {
        public Exception TesterFails;
        public bool Async;
        public DirectoryInfo RunDirectory;
        public override ITestResult LowerTestLimits => new StationResult { MeanDN = 1000 };
        public override ITestResult HigherTestLimits => new StationResult { MeanDN = 3000 };
        protected override IEnumerable<ITesterCreator<StationResult>> TestBuilders => new[] { new MeanTester(TesterFails, Async) };
        protected override IEnumerable<IPreparerCreator<Family>> PreparerBuilders => new[] { new WidthPreparer() };
        public override void LoadScript(string path) => scriptLoaded = true;

        protected override DirectoryInfo GetTestRunDirectoryInfo(string sensorName, string serialNumber, DateTime date)
            => RunDirectory = base.GetTestRunDirectoryInfo(sensorName, serialNumber, date);
    }

    public sealed class TwoChannelStation : MultiTestCoordinator<StationResult, Family, int>
    {
        public Exception TesterFails;
        public override ITestResult LowerTestLimits => new StationResult { MeanDN = 1000 };
        public override ITestResult HigherTestLimits => new StationResult { MeanDN = 3000 };
        protected override IDictionary<int, IEnumerable<ITesterCreator<StationResult>>> TestBuilders
            => new Dictionary<int, IEnumerable<ITesterCreator<StationResult>>> { { 1, new[] { new MeanTester(TesterFails, true) } }, { 2, new[] { new MeanTester() } } };
        public override void LoadScript(string path) => scriptLoaded = true;
    }

    /// <summary>A camera of several channels: on channel c its frames have one row of 1000 * c DN; register 9 sets the channel.</summary>
    public sealed class ChannelCamera : IMultiChannelCamera<int>
    {
        private readonly StaticLineCameraModel model = new StaticLineCameraModel();
        private int channel;
        public ChannelCamera(int channel) { Channel = channel; }
        public int Channel { get => channel; set { channel = value; model.LineValues = new[] { 1000 * value }; } }
        public event EventHandler<ImageReceivedEventArgs> ImageTransaction { add => model.ImageTransaction += value; remove => model.ImageTransaction -= value; }
        public event EventHandler<InterruptEventArgs> Interrupt { add { } remove { } }
        public bool IsCapturing => model.IsCapturing;
        public bool IsConnected => true;
        public void StartCapture() => model.StartCapture();
        public void StopCapture() => model.StopCapture();
        public void WriteRegister(IRegisterPayload payload) { if (payload.Address == 9) Channel = payload.Value; else model.WriteRegister(payload); }
        public int ReadRegister(IRegisterPayload payload) => model.ReadRegister(payload);
        public void Dispose() => model.Dispose();
    }

    /// <summary>A tap to tune: the first 16 pixels of row 0, set through register 9.</summary>
    public sealed class TunedTap : ITapRegionDefinition, IRegisterAccess, ITapAdjustResult
    {
        public int X => 0; public int Y => 0; public int Width => 16; public int Height => 1; public int StepX => 1; public int StepY => 1;
        public IRegisterPayload Selector => null;
        public IRegisterPayload Target { get; } = new RegisterPayload { Address = 9 };
        public IRegisterPayload Updater => null;
        public int Value { get; set; }
        public double Setpoint { get; set; }
        public Score Score { get; set; }
    }

    /// <summary>Reads an STDF V4 file (little-endian) into (REC_TYP, REC_SUB, fields) records.</summary>
    public static class StdfFile
    {
        public static List<Tuple<byte, byte, BinaryReader>> Read(string path)
        {
            var records = new List<Tuple<byte, byte, BinaryReader>>();
            using (var file = new BinaryReader(File.OpenRead(path)))
                while (file.BaseStream.Position < file.BaseStream.Length)
                {
                    int length = file.ReadUInt16();
                    byte type = file.ReadByte(), sub = file.ReadByte();
                    byte[] fields = file.ReadBytes(length);
                    if (fields.Length != length) throw new EndOfStreamException();
                    records.Add(Tuple.Create(type, sub, new BinaryReader(new MemoryStream(fields))));
                }
            return records;
        }

        public static string Cn(this BinaryReader r) => Encoding.ASCII.GetString(r.ReadBytes(r.ReadByte()));
    }
}
