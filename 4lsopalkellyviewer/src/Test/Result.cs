/*
 * Holds the outcome of one sensor test run as a single record. It carries traceability fields such
 * as serial number, station IDs and supply readings, scalar Score properties for individual tests,
 * and lists of per-tap, per-line and per-segment measurement entries. TestColumn attributes give
 * reported fields an order number and header, IsComposite marks the list-valued columns, and
 * Browsable(false) keeps fields out of property-grid views. Inititalize is meant to run before a
 * test fills values: it sets every writable Score property to one starting score and sizes the
 * lists from the static SensorFamily.CurrentSensor layout. TotalScore then folds every scalar
 * Score and every list entry's Score together with the | operator.
 */
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using SensorTestFramework.Reporting;
using SensorTestFramework.TestSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _4lsopalkellyviewer.Test
{
    /// <summary>
    /// The class is sealed, so GetType() in TotalScore and Inititalize always returns Result.
    /// Reflection there sees exactly these public properties plus any public ones inherited from
    /// TestResult.
    /// </summary>
    public sealed class Result : TestResult, ITestResult, ITraceabilityTestResult, I4LSTraceabilityTestResult
    {
        /// <summary>
        /// This property has no TestColumn attribute. Inititalize takes its tap, line and segment
        /// counts from SensorFamily.CurrentSensor, not from this property, so setting it does not
        /// change list sizes.
        /// </summary>
        public SensorFamily Sensor { get; set; }

        [TestColumn(2, "Platform")]
        public string SensorType { get; set; }

        [TestColumn(10, "Serial Number")]
        public string SerialNumber { get; set; }

        [TestColumn(20, "Test Date")]
        [System.ComponentModel.Browsable(false)]
        public DateTime TestDate { get; set; }

        [TestColumn(30, "Test Span")]
        [System.ComponentModel.Browsable(false)]
        public TimeSpan TestSpan { get; set; }

        /// <summary>
        /// This reported column has no backing field and is recomputed on every read, so changes to
        /// any entry show up at the next read. Because it has no setter, Inititalize passes over it
        /// even though its name contains Score.
        /// </summary>
        [TestColumn(40, "Total Score")]
        public Score TotalScore
        {
            get
            {
                // The fold starts from default(Score), the zero value of the type, so the total
                // stays at default when every source is at default.
                Score totalScore = default(Score);

                // Reflection picks up every public property whose type is exactly Score, including
                // inherited ones and TestComplete. A Score? property would not match. Excluding
                // TotalScore by name stops this getter from calling itself and recursing until the
                // stack overflows.
                foreach (var assertionTest in GetType().GetProperties().Where(prop => prop.Name != "TotalScore" && prop.PropertyType == typeof(Score)))
                {
                    totalScore |= (Score)assertionTest.GetValue(this, null);
                }

                // From here on, each list entry's Score is OR-ed in as well. Every list is
                // enumerated directly, so none may be null when TotalScore is read. If a list
                // setter is given null, this getter throws NullReferenceException.
                foreach (var temp in gainL012BitRes.Concat(gainL112BitRes).Concat(gainL212BitRes).Concat(gainL312BitRes))
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in gainL08BitRes.Concat(gainL18BitRes).Concat(gainL28BitRes).Concat(gainL38BitRes))
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in offset12BitRes.Concat(offset8BitRes))
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in saturation12BitRes.Concat(saturation8BitRes))
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in dsnuRes)
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in prnuRes)
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in noiseDarkRes)
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in conversionGainRes)
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in meanBrightRes.Concat(meanDarkRes))
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in fullWellCapacityRes)
                {
                    totalScore |= temp.Score;
                }

                foreach (var temp in dynamicRangeRes)
                {
                    totalScore |= temp.Score;
                }

                // Only the two Max temporal variance lists are folded in. Entries in
                // TempVarianceBrightResults and TempVarianceDarkResults never change TotalScore.
                foreach (var temp in maxTempVarianceBrightRes)
                {
                    totalScore |= temp.Score;
                }
                foreach (var temp in maxTempVarianceDarkRes)
                {
                    totalScore |= temp.Score;
                }
                
                return totalScore;
            }
        }
        [TestColumn(50, "Lot ID")]
        [System.ComponentModel.Browsable(false)]
        public string LotId { get; set; }

        /// <summary>
        /// Hidden from browsing, and with no TestColumn attribute it gets no report column.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string ArticleNumber { get; set; }

        /// <summary>
        /// Read-only and rebuilt on each read from DRADEREXTestCode.VALI. Nothing in the class can
        /// change it, and it is not a Score, so the reflection passes ignore it.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string TestCode { get { return DRADEREXTestCode.VALI.ToString(); } }

        /// <summary>
        /// Fixed product family string; like TestCode it has no setter.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string ProductFamilyCode { get { return "4lsusb"; } }

        [TestColumn(60, "Tester")]
        [System.ComponentModel.Browsable(false)]
        public string Tester { get; set; }

        [TestColumn(70, "LightSource ID")]
        [System.ComponentModel.Browsable(false)]
        public string LightSourceID { get; set; }

        [TestColumn(80, "OpalKelly ID")]
        [System.ComponentModel.Browsable(false)]
        public string OpalKellySN { get; set; }

        [TestColumn(85, "Carrier Board ID")]
        [System.ComponentModel.Browsable(false)]
        public string CarrierBoardID { get; set; }

        [TestColumn(90, "TestBox ID")]
        [System.ComponentModel.Browsable(false)]
        public string TestBoxID { get; set; }

        [TestColumn(100, "TestBoard ID")]
        [System.ComponentModel.Browsable(false)]
        public string TestBoardID { get; set; }

        [TestColumn(110, "Tester FW Version")]
        [System.ComponentModel.Browsable(false)]
        public string TesterFWVersion { get; set; }

        [TestColumn(120, "Silica Version")]
        [System.ComponentModel.Browsable(false)]
        public string SilicaVersion { get; set; }

        [TestColumn(130, "Test Number")]
        [System.ComponentModel.Browsable(false)]
        public double TestNumber { get; set; }

        /// <summary>
        /// One entry in a per-tap or per-line list. Only Value carries a TestColumn attribute.
        /// Score is the member TotalScore reads from each entry. Inititalize creates entries with
        /// empty strings, zero Value and Setpoint, and the starting score.
        /// </summary>
        public class TapAdjustmentResult
        {
            public string Description { get; set; }
            public string Register { get; set; }
            [TestColumn(1, "Value")]
            public double Value { get; set; }
            public double Setpoint { get; set; }
            public Score Score { get; set; }
        }

        /// <summary>
        /// Same shape as TapAdjustmentResult plus a Line string; it is used only by the per-segment
        /// gain lists. CreateDummySegmentAdjustmentResult never sets Line, so Line stays null until
        /// a test writes it.
        /// </summary>
        public class SegmentAdjustmentResults
        {
            public string Description { get; set; }
            public string Line { get; set; }
            public string Register { get; set; }
            [TestColumn(1, "Value")]
            public double Value { get; set; }
            public double Setpoint { get; set; }
            public Score Score { get; set; }
        }

        [TestColumn(150, "Voltage VDD (V)")]
        [System.ComponentModel.Browsable(false)]
        public double VoltageVDD { get; set; }

        [TestColumn(160, "Voltage VDDA (V)")]
        [System.ComponentModel.Browsable(false)]
        public double VoltageVDDA { get; set; }

        [TestColumn(170, "Current VDD (A)")]
        [System.ComponentModel.Browsable(false)]
        public double CurrentVDD { get; set; }

        [TestColumn(180, "Current VDDA (A)")]
        [System.ComponentModel.Browsable(false)]
        public double CurrentVDDA { get; set; }

        /// <summary>
        /// Score properties like this one are reset by Inititalize, because the name contains Score
        /// and there is a setter. They are also OR-ed into TotalScore.
        /// </summary>
        [TestColumn(190, "Voltage/Current Test")]
        [System.ComponentModel.Browsable(false)]
        public Score VoltageCurrentScore { get; set; }

        [TestColumn(200, "SPI Test")]
        [System.ComponentModel.Browsable(false)]
        public Score SpiScore { get; set; }

        [TestColumn(210, "Sensor Temperature")]
        [System.ComponentModel.Browsable(false)]
        public double SensorTemperature { get; set; }

        [TestColumn(220, "Ambient Temperature")]
        [System.ComponentModel.Browsable(false)]
        public double AmbientTemperature { get; set; }

        [TestColumn(230, "Sensor Temperature Test")]
        [System.ComponentModel.Browsable(false)]
        public Score SensorTemperatureScore { get; set; }

        [TestColumn(240, "Bit Errors 12bits Test")]
        [System.ComponentModel.Browsable(false)]
        public Score BitErrors12BitsScore { get; set; }

        /// <summary>
        /// Each list column pairs a public property with a private field that starts as an empty
        /// list. The getter hands out the field itself, so callers add to and edit the live list
        /// that TotalScore enumerates. After Inititalize the offset lists hold one entry per tap.
        /// </summary>
        [TestColumn(250, "Offset Adjusment 12Bit - Tap", IsComposite = true)]
        public List<TapAdjustmentResult> OffsetAdjustment12BitResults
        {
            get { return offset12BitRes; }
            set { offset12BitRes = value; }
        }
        private List<TapAdjustmentResult> offset12BitRes = new List<TapAdjustmentResult>();

        [TestColumn(260, "Gain(Line 0) 12Bit - Segment", IsComposite = true)]
        public List<SegmentAdjustmentResults> GainAdjustmentLine012BitResults 
        { 
            get { return gainL012BitRes; } 
            set { gainL012BitRes = value; } 
        }
        private List<SegmentAdjustmentResults> gainL012BitRes = new List<SegmentAdjustmentResults>();

        [TestColumn(270, "Gain(Line 1) 12Bit - Segment", IsComposite = true)]
        public List<SegmentAdjustmentResults> GainAdjustmentLine112BitResults 
        { 
            get { return gainL112BitRes; } 
            set { gainL112BitRes = value; } 
        }
        private List<SegmentAdjustmentResults> gainL112BitRes = new List<SegmentAdjustmentResults>();

        [TestColumn(280, "Gain(Line 2) 12Bit - Segment", IsComposite = true)]
        public List<SegmentAdjustmentResults> GainAdjustmentLine212BitResults 
        { 
            get { return gainL212BitRes; } 
            set { gainL212BitRes = value; } 
        }
        private List<SegmentAdjustmentResults> gainL212BitRes = new List<SegmentAdjustmentResults>();

        [TestColumn(290, "Gain(Line 3) 12Bit - Segment", IsComposite = true)]
        public List<SegmentAdjustmentResults> GainAdjustmentLine312BitResults 
        { 
            get { return gainL312BitRes; } 
            set { gainL312BitRes = value; } 
        }
        private List<SegmentAdjustmentResults> gainL312BitRes = new List<SegmentAdjustmentResults>();

        [TestColumn(300, "Defect Pixel 12bits Test")]
        [System.ComponentModel.Browsable(false)]
        public Score DefectPixel12BitsScore { get; set; }

        [TestColumn(310, "Segments Non Linearity Test")]
        [System.ComponentModel.Browsable(false)]
        public Score SegmentsNonLinearityScore { get; set; }

        /// <summary>
        /// Per-line lists such as this one hold taps × lines entries after a single Inititalize
        /// call, built in the same loop as PRNU, DSNU and the others.
        /// </summary>
        [TestColumn(320, "Saturation 12Bit (DN) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> Saturation12BitResults
        {
            get { return saturation12BitRes; }
            set { saturation12BitRes = value; }
        }
        private List<TapAdjustmentResult> saturation12BitRes = new List<TapAdjustmentResult>();

        [TestColumn(330, "Saturation 12Bit Test")]
        [System.ComponentModel.Browsable(false)]
        public Score Saturation12BitsScore { get; set; }

        [TestColumn(340, "Stitching Test")]
        [System.ComponentModel.Browsable(false)]
        public Score StitchingScore { get; set; }

        [TestColumn(350, "Mean Dark (DN) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> MeanDarkResults
        {
            get { return meanDarkRes; }
            set { meanDarkRes = value; }
        }
        private List<TapAdjustmentResult> meanDarkRes = new List<TapAdjustmentResult>();

        [TestColumn(360, "Mean Bright (DN) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> MeanBrightResults
        {
            get { return meanBrightRes; }
            set { meanBrightRes = value; }
        }
        private List<TapAdjustmentResult> meanBrightRes = new List<TapAdjustmentResult>();

        [TestColumn(370, "DSNU (DN) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> DSNUResults
        {
            get { return dsnuRes; }
            set { dsnuRes = value; }
        }
        private List<TapAdjustmentResult> dsnuRes = new List<TapAdjustmentResult>();

        [TestColumn(380, "PRNU (%) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> PRNUResults
        {
            get { return prnuRes; }
            set { prnuRes = value; }
        }
        private List<TapAdjustmentResult> prnuRes = new List<TapAdjustmentResult>();

        [TestColumn(390, "ConversionGain (DN/e-) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> ConversionGainResults
        {
            get { return conversionGainRes; }
            set { conversionGainRes = value; }
        }
        private List<TapAdjustmentResult> conversionGainRes = new List<TapAdjustmentResult>();

        [TestColumn(400, "Full Well Capacity (e-) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> FullWellCapacityResults
        {
            get { return fullWellCapacityRes; }
            set { fullWellCapacityRes = value; }
        }
        private List<TapAdjustmentResult> fullWellCapacityRes = new List<TapAdjustmentResult>();

        [TestColumn(410, "Noise Dark (e-) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> NoiseDarkResults
        {
            get { return noiseDarkRes; }
            set { noiseDarkRes = value; }
        }
        private List<TapAdjustmentResult> noiseDarkRes = new List<TapAdjustmentResult>();

        [TestColumn(420, "Dynamic Range (db) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> DynamicRangeResults
        {
            get { return dynamicRangeRes; }
            set { dynamicRangeRes = value; }
        }
        private List<TapAdjustmentResult> dynamicRangeRes = new List<TapAdjustmentResult>();

        /// <summary>
        /// This list has no TestColumn attribute, so it is not a report column, and TotalScore does
        /// not read it. Inititalize still appends taps × lines entries to it on every call.
        /// </summary>
        public List<TapAdjustmentResult> TempVarianceBrightResults
        {
            get { return tempVarianceBrightRes; }
            set { tempVarianceBrightRes = value; }
        }
        private List<TapAdjustmentResult> tempVarianceBrightRes = new List<TapAdjustmentResult>();

        /// <summary>
        /// Behaves like TempVarianceBrightResults: Inititalize fills it, but it is neither reported
        /// as a column nor folded into TotalScore.
        /// </summary>
        public List<TapAdjustmentResult> TempVarianceDarkResults
        {
            get { return tempVarianceDarkRes; }
            set { tempVarianceDarkRes = value; }
        }
        private List<TapAdjustmentResult> tempVarianceDarkRes = new List<TapAdjustmentResult>();

        /// <summary>
        /// Unlike the bright variant, the header has no "- Line" suffix. Inititalize still sizes
        /// this list per line in the same loop.
        /// </summary>
        [TestColumn(430, "Max Temporal Variance Dark", IsComposite = true)]
        public List<TapAdjustmentResult> MaxTempVarianceDarkResults
        {
            get { return maxTempVarianceDarkRes; }
            set { maxTempVarianceDarkRes = value; }
        }
        private List<TapAdjustmentResult> maxTempVarianceDarkRes = new List<TapAdjustmentResult>();

        [TestColumn(440, "Max Temporal Variance Bright - Line", IsComposite = true)]
        public List<TapAdjustmentResult> MaxTempVarianceBrightResults
        {
            get { return maxTempVarianceBrightRes; }
            set { maxTempVarianceBrightRes = value; }
        }
        private List<TapAdjustmentResult> maxTempVarianceBrightRes = new List<TapAdjustmentResult>();

        [TestColumn(450, "EMVA Test")]
        [System.ComponentModel.Browsable(false)]
        public Score EmvaScore { get; set; }

        [TestColumn(460, "Bit Errors 8bits Test")]
        [System.ComponentModel.Browsable(false)]
        public Score BitErrors8BitsScore { get; set; }

        [TestColumn(480, "Offset Adjusment 8Bit - Tap", IsComposite = true)]
        public List<TapAdjustmentResult> OffsetAdjustment8BitResults
        {
            get { return offset8BitRes; }
            set { offset8BitRes = value; }
        }
        private List<TapAdjustmentResult> offset8BitRes = new List<TapAdjustmentResult>();

        [TestColumn(490, "Gain(Line 0) 8Bit - Segment", IsComposite = true)]
        public List<SegmentAdjustmentResults> GainAdjustmentLine08BitResults 
        { 
            get { return gainL08BitRes; } 
            set { gainL08BitRes = value; } 
        }
        private List<SegmentAdjustmentResults> gainL08BitRes = new List<SegmentAdjustmentResults>();

        [TestColumn(500, "Gain(Line 1) 8Bit - Segment", IsComposite = true)]
        public List<SegmentAdjustmentResults> GainAdjustmentLine18BitResults 
        { 
            get { return gainL18BitRes; } 
            set { gainL18BitRes = value; } 
        }
        private List<SegmentAdjustmentResults> gainL18BitRes = new List<SegmentAdjustmentResults>();

        [TestColumn(510, "Gain(Line 2) 8Bit - Segment", IsComposite = true)]
        public List<SegmentAdjustmentResults> GainAdjustmentLine28BitResults 
        { 
            get { return gainL28BitRes; } 
            set { gainL28BitRes = value; } 
        }
        private List<SegmentAdjustmentResults> gainL28BitRes = new List<SegmentAdjustmentResults>();

        [TestColumn(520, "Gain(Line 3) 8Bit - Segment", IsComposite = true)]
        public List<SegmentAdjustmentResults> GainAdjustmentLine38BitResults 
        { 
            get { return gainL38BitRes; } 
            set { gainL38BitRes = value; } 
        }
        private List<SegmentAdjustmentResults> gainL38BitRes = new List<SegmentAdjustmentResults>();

        [TestColumn(530, "Defect Pixel 8bits Test")]
        [System.ComponentModel.Browsable(false)]
        public Score DefectPixel8BitsScore { get; set; }

        [TestColumn(540, "Saturation 8Bit (DN) - Line", IsComposite = true)]
        public List<TapAdjustmentResult> Saturation8BitResults
        {
            get { return saturation8BitRes; }
            set { saturation8BitRes = value; }
        }
        private List<TapAdjustmentResult> saturation8BitRes = new List<TapAdjustmentResult>();

        [TestColumn(550, "Saturation 8Bit Test")]
        [System.ComponentModel.Browsable(false)]
        public Score Saturation8BitsScore { get; set; }

        /// <summary>
        /// TestComplete is a Score with a setter, but its name lacks "Score". Inititalize therefore
        /// leaves it unchanged, while TotalScore still OR-s it in.
        /// </summary>
        public Score TestComplete { get; set; }

        /// <summary>
        /// Prepares the record for a run in two parts: writable Score properties get the given
        /// score, and the measurement lists get placeholder entries for the current sensor layout.
        /// The per-line lists are appended to on every call without a size check. The offset and
        /// gain lists are filled only while shorter than the layout needs.
        /// </summary>
        public void Inititalize(Score score)
        {
            // Matches public properties whose name contains "Score" and whose type is exactly
            // Score. In this class that covers the scalar test scores and TotalScore, but not
            // TestComplete.
            foreach (var prop in GetType().GetProperties().Where(c => c.Name.Contains("Score") && c.PropertyType.Equals(typeof(Score))))
            {
                System.Reflection.PropertyInfo property = GetType().GetProperty(prop.Name);
                // TotalScore passes the name filter but has only a getter. Without this check,
                // SetValue would throw ArgumentException for it.
                if (property.CanWrite)
                {
                    property.SetValue(this, score, null);
                }
            }

            // The static SensorFamily.CurrentSensor must be set before this call. Lines are
            // counted on the first tap and segments on the first line of that tap, so every tap
            // and line is taken to share those counts. An empty TapInfo or Lines makes First()
            // throw InvalidOperationException.
            int sensorTapsCount = SensorFamily.CurrentSensor.TapInfo.Count();
            int sensorLinesCount = SensorFamily.CurrentSensor.TapInfo.First().Lines.Count();
            int sensorSegmentsCount = SensorFamily.CurrentSensor.TapInfo.First().Lines.First().Segments.Count();

            // Only the 12-bit count is checked, yet both offset lists grow. When it is short, a
            // full sensorTapsCount entries are appended, not just the missing ones. With 4 taps
            // and one existing entry, the 12-bit list ends with 5 and the 8-bit list gains 4.
            if (OffsetAdjustment12BitResults.Count < sensorTapsCount)
            {
                for (int i = 0; i < sensorTapsCount; i++)
                {
                    var testResult = new TapAdjustmentResult()
                    {                      
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    };

                    // The 8-bit list gets its own instance, so a value or score written into one
                    // offset entry leaves the other bit depth's entry as it was.
                    OffsetAdjustment12BitResults.Add(testResult);
                    OffsetAdjustment8BitResults.Add(
                        new TapAdjustmentResult()
                        {
                            Description = string.Empty,
                            Score = score,
                            Setpoint = 0,
                            Value = 0,
                            Register = string.Empty
                        });
                }
            }

            // This loop runs taps × lines times with no guard. A sensor with 4 taps of 2 lines
            // adds 8 entries to each of the fourteen lists below, and a second call brings each to
            // 16.
            for (int i = 0; i < sensorTapsCount * sensorLinesCount; i++)
            {
                // Every Add builds a fresh entry, so no two lists or positions share an instance.
                // Writing one entry's Value or Score touches only that entry.
                PRNUResults.Add(
                    new TapAdjustmentResult()
                    {                       
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                DSNUResults.Add(
                    new TapAdjustmentResult()
                    {                        
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                NoiseDarkResults.Add(
                    new TapAdjustmentResult()
                    {                        
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                ConversionGainResults.Add(
                    new TapAdjustmentResult()
                    {                        
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                MeanBrightResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                MeanDarkResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                FullWellCapacityResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                DynamicRangeResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                MaxTempVarianceBrightResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                TempVarianceBrightResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                TempVarianceDarkResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                MaxTempVarianceDarkResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                Saturation12BitResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });

                Saturation8BitResults.Add(
                    new TapAdjustmentResult()
                    {
                        Description = string.Empty,
                        Score = score,
                        Setpoint = 0,
                        Value = 0,
                        Register = string.Empty
                    });
            }

            // Each of the eight gain lists is topped up on its own, and a list already at or above
            // the segment count is left unchanged. With 8 segments, an empty list gets 8 entries,
            // while one holding 3 also gets 8, ending at 11.
            if (GainAdjustmentLine012BitResults.Count < sensorSegmentsCount)
            {
                CreateDummySegmentAdjustmentResult(GainAdjustmentLine012BitResults, sensorSegmentsCount, score);
            }

            if (GainAdjustmentLine08BitResults.Count < sensorSegmentsCount)
            {
                CreateDummySegmentAdjustmentResult(GainAdjustmentLine08BitResults, sensorSegmentsCount, score);
            }

            if (GainAdjustmentLine112BitResults.Count < sensorSegmentsCount)
            {
                CreateDummySegmentAdjustmentResult(GainAdjustmentLine112BitResults, sensorSegmentsCount, score);
            }

            if (GainAdjustmentLine18BitResults.Count < sensorSegmentsCount)
            {
                CreateDummySegmentAdjustmentResult(GainAdjustmentLine18BitResults, sensorSegmentsCount, score);
            }

            if (GainAdjustmentLine212BitResults.Count < sensorSegmentsCount)
            {
                CreateDummySegmentAdjustmentResult(GainAdjustmentLine212BitResults, sensorSegmentsCount, score);
            }

            if (GainAdjustmentLine28BitResults.Count < sensorSegmentsCount)
            {
                CreateDummySegmentAdjustmentResult(GainAdjustmentLine28BitResults, sensorSegmentsCount, score);
            }

            if (GainAdjustmentLine312BitResults.Count < sensorSegmentsCount)
            {
                CreateDummySegmentAdjustmentResult(GainAdjustmentLine312BitResults, sensorSegmentsCount, score);
            }

            if (GainAdjustmentLine38BitResults.Count < sensorSegmentsCount)
            {
                CreateDummySegmentAdjustmentResult(GainAdjustmentLine38BitResults, sensorSegmentsCount, score);
            }
        }

        /// <summary>
        /// Appends numOfSegments fresh entries to the given list in place, whatever it already
        /// holds. The callers decide whether the list is short.
        /// </summary>
        private void CreateDummySegmentAdjustmentResult(List<SegmentAdjustmentResults> result, int numOfSegments, Score score)
        {
            for (int i = 0; i < numOfSegments; i++)
            {
                var testResult = new SegmentAdjustmentResults()
                {
                    Description = string.Empty,
                    Score = score,
                    Setpoint = 0,
                    Value = 0,
                    Register = string.Empty
                };

                result.Add(testResult);
            }
        }
    }
}
