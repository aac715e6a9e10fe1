using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralveto.Drivers.Grabbers;
using SensorTestFramework.Data;
using SensorTestFramework.Events;
using SensorTestFramework.Exceptions;
using SensorTestFramework.Reporting;
using SensorTestFramework.Storage;
using SensorTestFramework.TestSystem;
using SensorTestFramework.TestSystem.TestUnits;
using Xunit;

namespace Program.Tests
{
    public class SensorTestFrameworkTests
    {
        static SensorTestFrameworkTests()
        {
            // StorageDirectory roots its folder in %USERPROFILE%, read once.
            if (Environment.GetEnvironmentVariable("USERPROFILE") == null)
                Environment.SetEnvironmentVariable("USERPROFILE", Path.Combine(Path.GetTempPath(), "stf-tests"));
        }

        private static readonly ICameraDataProvider camera = new StaticLineCameraModel(new[] { 1500, 2500 });
        private static readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "stf-reports")).FullName;

        private static StationResult Run(Station station, string serial, List<ProgressMessageEventArgs> progress = null, List<string> messages = null)
        {
            station.LoadScript("script.xml");
            if (progress != null) station.ProgressMessage += (o, e) => progress.Add(e);
            if (messages != null) station.UserMessage += (o, e) => messages.Add(e.Message);
            return station.ExecuteTests(camera, new Light(), null, new Traceability { SerialNumber = serial }, Family.FourLS, null);
        }

        // The reports are written to "<run folder>\<name>": inside it where '\' separates folders (Windows,
        // MONO_IOMAP=all), else beside it under that whole name.
        private static IEnumerable<string> RunFiles(DirectoryInfo run)
            => run.Parent.GetFiles("*", SearchOption.AllDirectories).Select(f => f.FullName).Where(f => f.Contains(run.Name));

        [Fact]
        public void RunPreparesThenTestsReportsProgressInOrderAndWritesLogAndReportsInAFolderNamedAfterIt()
        {
            var progress = new List<ProgressMessageEventArgs>();
            var station = new Station();
            var result = Run(station, "SN-run", progress);

            Assert.Equal(new[] { 1500.0, 2500, 1500, 2500 }, result.Lines.Select(l => l.Value));
            Assert.Equal(2000, result.MeanDN);
            Assert.Equal(Score.Pass, result.TotalScore);
            Assert.Equal(
                new[] { "TestStart Station", "PrepareStart Station", "RoutineStart WidthPreparer", "RoutineFinish WidthPreparer", "PrepareFinish Station",
                        "TestStart Station", "RoutineStart MeanTester", "BeginTask MeanTester Grabbing", "RoutineFinish MeanTester Pass", "TestFinish Station Pass" },
                progress.Select(e => $"{e.Category} {e.Type.Name}{(e.Message != null ? " " + e.Message : "")}"
                    + (e.Category == ProgressType.TestFinish || e.Type == typeof(MeanTester) && e.Category == ProgressType.RoutineFinish ? " " + e.Score : "")));
            Assert.Equal(StorageDirectory.Singleton.DirectoryInfo.FullName, station.RunDirectory.Parent.FullName);
            Assert.Equal(string.Format("FourLS-SN-run__{0:yyyy-MM-dd}_{0:HH}h{0:mm}m{0:ss}", result.TestDate), station.RunDirectory.Name);
            Assert.Equal(new[] { ".csv", ".stdf", ".txt" }, RunFiles(station.RunDirectory).Select(Path.GetExtension).OrderBy(x => x));
        }

        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 0)]
        public void AbortedRunReturnsAFailedResultAndTellsTheUserUnlessSilent(bool silent, int told)
        {
            var messages = new List<string>();
            var station = new Station { TesterFails = silent ? new SilentTestAbortedException("No light") : new TestAbortedException("No light") };

            var result = Run(station, "SN-abort", messages: messages);

            Assert.Equal(Score.Fail, result.TotalScore);
            Assert.Equal(told, messages.Count(m => m == "No light"));
        }

        [Fact]
        public void FaultedAsynchronousTestFailsItsRunButNotTheNextOne()
        {
            var station = new Station { TesterFails = new InvalidOperationException("No frame"), Async = true };
            Assert.Throws<AggregateException>(() => Run(station, "SN-async"));

            station.TesterFails = null;
            Assert.Equal(Score.Pass, Run(station, "SN-async").TotalScore);
        }

        [Fact]
        public void MultiCoordinatorRunsEachChannelsTestersInTurnOnThatChannelIntoOneResult()
        {
            var station = new TwoChannelStation { TesterFails = new InvalidOperationException("No frame") };
            station.LoadScript("script.xml");
            var channels = new ChannelCamera(3);
            // Channel 1's tester runs asynchronously; its fault fails that run only.
            Assert.Throws<AggregateException>(() => station.ExecuteTests(channels, new Light(), null, new Traceability { SerialNumber = "SN-multi" }, Family.FourLS, new CancellationTokenSource()));
            station.TesterFails = null;

            var result = station.ExecuteTests(channels, new Light(), null, new Traceability { SerialNumber = "SN-multi" }, Family.FourLS, new CancellationTokenSource());

            Assert.Equal(new[] { 1, 2 }, result.Channels);
            Assert.Equal(new[] { 1000.0, 2000.0 }, result.Lines.Select(l => l.Value));
            Assert.Equal(3, channels.Channel);
            Assert.Equal(Score.Pass, result.TotalScore);
            Assert.Contains(result, TestResultList.Singleton);
        }

        [Fact]
        public void TapTunerLeavesTheRegisterOnTheValueItReports()
        {
            var camera = new ChannelCamera(0);
            var tap = new TunedTap();

            // Register values 1 and 2 give 1000 and 2000 DN: 2 is captured last, 1 is closer to 1400.
            new TapTuner(camera, tap).Adjust(tap, tap, 1400, 500, 1, 2);

            Assert.Equal(new[] { 1, 1000 }, new[] { tap.Value, (int)tap.Setpoint });
            Assert.Equal(1, camera.Channel);
        }

        [Fact]
        public void CsvHasTheColumnNamesThenOneRowPerResultWithListsExpanded()
        {
            var result = new StationResult { SerialNumber = "SN,1", LotId = "L1", MeanDN = 2000.5, MeanScore = Score.Fail, TestDate = new DateTime(2024, 1, 15, 13, 5, 9) };
            result.Lines.Add(new LineValue { Value = 1500 });

            var lines = File.ReadAllLines(TestReport.SaveCsv(folder, new ITestResult[] { new StationResult { MeanDN = 1000 }, result }));

            Assert.Equal(new[] {
                "Platform,Serial Number,Test Date,Total Score,Lot ID,Tester,Mean DN,Mean Test,Value [Line 0]",
                ",,01/01/0001 00:00:00,NotRated,,,1000,NotRated,",
                ",\"SN,1\",01/15/2024 13:05:09,Fail,L1,,2000.5,Fail,1500" }, lines);
        }

        [Fact]
        public void StdfHoldsTheRecordsInOrderAndAPtrWithValueLimitsAndFailFlag()
        {
            var result = new StationResult { SerialNumber = "SN-stdf", LotId = "L1", Tester = "Bench", MeanDN = 3500, MeanScore = Score.Fail, TestDate = DateTime.UtcNow };

            var records = StdfFile.Read(TestReport.SaveStdf(folder, new StationResult { MeanDN = 1000 }, new StationResult { MeanDN = 3000 }, new List<ITestResult> { result }, Family.FourLS));

            Assert.Equal("0.10 0.20 1.10 5.10 15.20 15.20 15.20 15.20 15.20 15.10 15.20 5.20 10.30 10.30 10.30 1.40 1.50 1.30 1.20",
                string.Join(" ", records.Select(r => $"{r.Item1}.{r.Item2}")));
            var far = records[0].Item3;
            Assert.Equal(new byte[] { 2, 4 }, far.ReadBytes(2));
            var ptr = records[9].Item3;
            Assert.Equal(90u, ptr.ReadUInt32());
            Assert.Equal(new byte[] { 1, 1, 0x80, 0 }, ptr.ReadBytes(4));
            Assert.Equal(3500f, ptr.ReadSingle());
            Assert.Equal("Mean_DN", ptr.Cn());
            Assert.Equal("", ptr.Cn());
            Assert.Equal(new byte[] { 2, 0, 0, 0 }, ptr.ReadBytes(4));
            Assert.Equal(1000f, ptr.ReadSingle());
            Assert.Equal(3000f, ptr.ReadSingle());
            var prr = records[11].Item3;
            Assert.Equal(new byte[] { 1, 1, 8 }, prr.ReadBytes(3));
            Assert.Equal(new ushort[] { 1, 2, 90 }, new[] { prr.ReadUInt16(), prr.ReadUInt16(), prr.ReadUInt16() });
        }

        [Fact]
        public void StdfGivesANestedResultAndEachListItemTestNumbersOfTheirOwn()
        {
            var line = new LineValue { Value = 1500 };
            var result = new NestedResult { SerialNumber = "SN-nested", MeanDN = 2000, TestDate = DateTime.UtcNow, Lines = { line, line } };

            var ptrs = StdfFile.Read(TestReport.SaveStdf(folder, new StationResult(), new StationResult(), new List<ITestResult> { result }, Family.FourLS)).Where(r => r.Item1 == 15 && r.Item2 == 10);

            // The inner result's Mean DN (90) under its column (30), then the result's own, then the items of Line (100).
            Assert.Equal(new uint[] { 3090, 90, 10010, 10011 }, ptrs.Select(r => r.Item3.ReadUInt32()));
            // Items of the inner result's Line take the same numbers: refused, not written twice.
            result.Inner.Lines.Add(line);
            Assert.Throws<ArgumentException>(() => TestReport.SaveStdf(folder, new StationResult(), new StationResult(), new List<ITestResult> { result }, Family.FourLS));
        }

        [Fact]
        public void StdfSummarySumsTheValuesAndTheirSquaresOfTheResultsThatHaveOne()
        {
            var results = new List<ITestResult> { new NestedResult { MeanDN = 3, Gain = 2 }, new NestedResult { MeanDN = 4 } };

            var tsrs = StdfFile.Read(TestReport.SaveStdf(folder, new StationResult(), new StationResult(), results, Family.FourLS)).Where(r => r.Item1 == 10 && r.Item2 == 30).Select(r => r.Item3).ToList();

            // TEST_MIN, TEST_MAX, TST_SUMS and TST_SQRS end the record.
            float[] Stats(uint testNumber) => tsrs.Where(t => { t.BaseStream.Position = 3; return t.ReadUInt32() == testNumber; })
                .Select(t => { t.BaseStream.Seek(-16, SeekOrigin.End); return new[] { t.ReadSingle(), t.ReadSingle(), t.ReadSingle(), t.ReadSingle() }; }).Single();
            Assert.Equal(new[] { 3f, 4, 7, 25 }, Stats(90));
            Assert.Equal(new[] { 2f, 2, 2, 4 }, Stats(97));
        }

        [Fact]
        public void SerialAlreadyInTheResultListIsReportedAsARetest()
        {
            var first = Run(new Station(), "SN-retest");
            var again = new StationResult { SerialNumber = "SN-retest", TestDate = first.TestDate.AddSeconds(1) };

            var mir = StdfFile.Read(TestReport.SaveStdf(folder, new StationResult(), new StationResult(), new List<ITestResult> { again }, Family.FourLS))[2].Item3;

            Assert.Contains(first, TestResultList.Singleton);
            mir.ReadBytes(10);
            Assert.Equal((byte)'Y', mir.ReadByte());
        }
    }
}
