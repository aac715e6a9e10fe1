/*
 * A tester that, for each tap and each of its lines, drives the light to the 12-bit calibration
 * step for the configured setpoint. It then searches, per segment, for the gain register value
 * whose mean DN on that line is closest to the setpoint. It writes that value to the sensor and
 * stores it in the Result. Instances come only from Factory, whose Creator supplies the camera,
 * light, meter, taps and parameters. Run must set the driver field and the frame setup before
 * Search and MeanForGain, which grab images through it.
 */
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using _4LSOpalKellyAPI.Utilities;
using static _4lsopalkellyviewer.DataDomain.XmlScript;
using _4lsopalkellyviewer.Utilities;
using Ralveto.Components;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.LightController;
using Ralveto.Drivers.PowerMeter;
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using Ralveto.Imaging.Statistics;
using SensorTestFramework.Exceptions;
using SensorTestFramework.TestSystem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace _4lsopalkellyviewer.Test.Test_Units
{
  internal sealed class GainCalibration12BitsTester : GenericTester<Result>
  {
    public static ITesterCreator<Result> Factory
    {
      get { return new Creator(); }
    }

    private GainCalibration12BitsTester()
    {
    }

    public override void Run(Result result)
    {
      OnReportProgress("Calibrating gain...");

      Trace.WriteLine("Calibrating gain register");
      Trace.Indent();

      CameraController controller = Camera as CameraController;

      driver = controller.Controller as Driver4LS;

      // Frames are two rows high; MeanForGain reads only row line.Index.
      controller.Height = 2;

      DriverStack.SetCounter("counter_number_of_frames", 1);

      DriverStack.ActivateTrigger("trigger_sensor_live_mode");

      LightController.TurnOff((TCSDriverstackPowermeter)PowerMeter);

      result.GainAdjustmentLine012BitResults.Clear();
      result.GainAdjustmentLine112BitResults.Clear();
      result.GainAdjustmentLine212BitResults.Clear();
      result.GainAdjustmentLine312BitResults.Clear();

      // Counts lines across all taps and picks the properties GainAdjustmentLine0 to
      // GainAdjustmentLine3, the four cleared above.
      int index = 0;

      foreach (var tap in this.taps)
      {
        Trace.WriteLine($"Tap {tap.Description}");

        DriverStack.ActivateTrigger($"trigger_{tap.Description.GetDescription().ToLower()}_lines_select");

        driver.AlignData();

        foreach (var line in tap.Lines)
        {
          Trace.WriteLine($"Line {line.Description}");

          LightCalibrationTestParams.Step step;
          try
          {
            // Single throws when no step matches or more than one does, and both cases become
            // TestAbortedException.
            step = this.lightCalibrationInfo.Steps.Single(x => x.TargetDN == this.testInfo.SetpointDN && x.BitDepth == 12);
          }
          catch (Exception)
          {
            throw new TestAbortedException($"There is no LightCalibration Step matching the {this.testInfo.SetpointDN}DN setpoint.");
          }

          LightController.DriveLightToSetPoint(line, (TCSDriverstackPowermeter)PowerMeter, step, 10);

          var segmentResults = new List<Result.SegmentAdjustmentResults>();

          // Each segment is searched twice. The list is cleared at the start of each pass, so only
          // the second pass's results are stored, and its values are the ones left in the
          // registers.
          for (int i = 0; i < 2; i++)
          {
            segmentResults.Clear();

            foreach (var segment in line.Segments)
            {
              Trace.WriteLine($"Segment {segment.Description}");

              segmentResults.Add(this.Search(this.testInfo.RegisterStart, this.testInfo.RegisterStop, tap, line, segment, this.testInfo.SetpointDN));
            }
          }

          // The property is found by name through reflection, so its name must follow this
          // pattern.
          result.GetType().GetProperty($"GainAdjustmentLine{index}12BitResults").SetValue(result, segmentResults);

          index++;
        }
      }

      base.Score = Score.Pass;

      Trace.Unindent();
      Trace.WriteLine(string.Empty);
    }

    /// <summary>
    /// A bisection that assumes the mean rises with the register value. For example, with start 0
    /// and stop 8: 4 is below the setpoint so start becomes 4; 6 is not so stop becomes 6; 5 is
    /// below so start becomes 5. Then the midpoint equals start, and 5 and 6 are compared.
    /// </summary>
    private Result.SegmentAdjustmentResults Search(int start, int stop, TapInfo tap, LineInfo line, SegmentInfo segment, int setPoint)
    {
      // Line index 0 uses AGL2Reg and every other line uses AGL1Reg.
      string regAgl = $"AGL{(line.Index == 0 ? 2 : 1)}Reg";
      Dictionary<int, double> meanPerRegValue = new Dictionary<int, double>();

      Trace.WriteLine($"Values range for register {regAgl}: [{start} , {stop}]");

      double mean = 0.0;

      int regValue = start;

      while (true)
      {
        if (this.CancellationToken?.IsCancellationRequested == true)
        {
          throw new TestCanceledException("Test canceled by the user");
        }

        regValue = (int)(Math.Floor((start + stop) / 2.0));

        // Once the bounds are adjacent or equal, both ends are measured. The ContainsKey checks
        // avoid a duplicate-key exception from Dictionary.Add.
        if (regValue == start)
        {
          double m = this.MeanForGain(ref tap, ref line, ref segment, regAgl, start);

          if (!meanPerRegValue.ContainsKey(start))
          {
            meanPerRegValue.Add(start, m);
          }

          m = this.MeanForGain(ref tap, ref line, ref segment, regAgl, stop);

          if (meanPerRegValue.ContainsKey(stop))
          {
            break;
          }
          meanPerRegValue.Add(stop, m);
          break;
        }

        mean = this.MeanForGain(ref tap, ref line, ref segment, regAgl, regValue);

        Trace.WriteLine($"Register value: {regValue} -> {mean:0.00} DN");

        meanPerRegValue.Add(regValue, mean);

        if (mean < setPoint)
        {
          start = regValue;
        }
        else
        {
          stop = regValue;
        }
      }

      Trace.WriteLine($"Best values: {start}->{meanPerRegValue[start]:0.00} and {stop}->{meanPerRegValue[stop]:0.00}");

      // Ties go to stop.
      if (Math.Abs(meanPerRegValue[start] - setPoint) < Math.Abs(meanPerRegValue[stop] - setPoint))
      {
        mean = meanPerRegValue[start];
        regValue = start;
      }
      else
      {
        mean = meanPerRegValue[stop];
        regValue = stop;
      }

      // Rewritten because the last measurement left the register at stop, which may not be the
      // chosen value.
      DriverStack.WriteRegister($"regbus_sensor_spi_{tap.Description.GetDescription().ToLower()}_{segment.Description}", regAgl, (uint)regValue);

      Trace.WriteLine($"Found ideal value: {mean:0.00} at register value {regValue} ({Score.Pass})");

      return new Result.SegmentAdjustmentResults()
      {
        Description = segment.Description.ToString(),
        Line = line.Description.ToString(),
        Register = regAgl,
        Score = Score.Pass,
        Setpoint = setPoint,
        Value = regValue,
      };
    }

    private double MeanForGain(ref TapInfo tap, ref LineInfo line, ref SegmentInfo segment, string regName, int currentRegValue)
    {
      // The register is written before the grab, so the image reflects this value.
      DriverStack.WriteRegister($"regbus_sensor_spi_{tap.Description.GetDescription().ToLower()}_{segment.Description}", regName, (uint)currentRegValue);

      GrayImage img = driver.GrabImage();

      // One row, line.Index, cut from FirstPixel with a width of LastPixel minus FirstPixel.
      PGMImage sub = new SubImageDecorator(img, segment.FirstPixel, line.Index, segment.LastPixel - segment.FirstPixel, 1);

      return ImageStatistics.MeanDN(sub);
    }

    private class Creator : ITesterCreator<Result>
    {
      public GenericTester<Result> Create(ICameraDataProvider camera, ILightController lightCtrller, IPowerMeter pwrMeter, DirectoryInfo outDirInfo)
      {
        return new GainCalibration12BitsTester()
        {
          Camera = camera,
          LightController = lightCtrller,
          PowerMeter = pwrMeter,
          OutDirectoryInfo = outDirInfo,
          taps = SensorFamily.CurrentSensor.TapInfo,
          testInfo = Singleton.GainCalibration12Bit,
          lightCalibrationInfo = Singleton.LightCalibration
        };
      }
    }

    private Driver4LS driver;
    private IEnumerable<TapInfo> taps;
    private CalibrationTestParams testInfo;
    private LightCalibrationTestParams lightCalibrationInfo;
  }
}
