/*
 * A Windows Forms dialog that calibrates an RGB sensor's light source against a camera and a power
 * meter. The constructor checks the sensor colour, shows the last calibration date and starts
 * InitHardware, which fills the camera, driver, light and meter fields from the wrapper. The
 * Calibrate button runs Calibrate on a worker task. For each step and tap line, CalibrateChannel
 * binary-searches a light brightness whose image mean is near the step's target DN. The chosen
 * brightness and meter reading are written back into the shared XML calibration settings. Stop
 * cancels through the shared token source, and Log marshals progress text onto the UI thread.
 */
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Exceptions;
using _4LSOpalKellyAPI.Model;
using _4LSOpalKellyAPI.Utilities;
using static _4lsopalkellyviewer.DataDomain.XmlScript;
using _4lsopalkellyviewer.Utilities;
using Ralveto.Components;
using Ralveto.Drivers.LightController;
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using Ralveto.Imaging.Statistics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
  public partial class LightCalibratorForm : Form
  {
    #region Fields
    /// <summary>
    /// Hardware handles taken from the wrapper at the end of InitHardware; they stay null if either
    /// initialization fails.
    /// </summary>
    private CameraController camera;
    private Driver4LS driver;
    private ILightController light;
    private TCSDriverstackPowermeter meter;
    private CancellationTokenSource tokenSource;

    /// <summary>
    /// Sent as the camera's frame counter and also used as the exclusive row bound in
    /// GetMeanImageWithoutBlackArea.
    /// </summary>
    private uint frames = 25;
    /// <summary>
    /// Counts failed runs for the form's lifetime; this code only increments it.
    /// </summary>
    private int retries = 0;
    private bool isCalibrationFail = false;
    /// <summary>
    /// Largest accepted distance between the best image mean and the target DN before
    /// CalibrateChannel throws.
    /// </summary>
    private int targetDNThreshold = 300;
    private const int maxRetries = 2;
    #endregion Fields

    #region Ctor
    /// <summary>
    /// The constructor returns before the async InitHardware finishes, so the controls stay
    /// disabled until the hardware handles are set.
    /// </summary>
    public LightCalibratorForm( DriverStackWrapper dsWrapper )
    {
      InitializeComponent();

      if( SensorFamily.CurrentSensor.Color == SensorColor.RGB )
      {
        InitHardware( dsWrapper );
        try
        {
          // A year of 1 is the DateTime default, which means no calibration has been stored.
          if( DataDomain.XmlScript.Singleton.LightCalibration.LastCalibration.Year.Equals( 1 ) )
            lblLastCalibrationValue.Text = "(never)";
          else
            lblLastCalibrationValue.Text = DataDomain.XmlScript.Singleton.LightCalibration.LastCalibration.ToShortDateString();
        }
        catch( System.IO.FileLoadException e )
        {
          MessageBox.Show( e.Message, "Error loading XML" );
        }
      }
      else
      {
        MessageBox.Show( "Only RGB sensors can be used for this calibration", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
      }
    }

    /// <summary>
    /// The power meter is initialized before the light, and either is skipped when the wrapper
    /// already holds it. A failure closes the form and returns early.
    /// </summary>
    private async void InitHardware( DriverStackWrapper dsWrapper )
    {
      this.Controls.Cast<Control>().ToList().ForEach( x => x.Enabled = false );

      if( dsWrapper.PowerMeter == null )
      {
        try
        {
          Trace.WriteLine( "Power meter needs initialization..." );
          await dsWrapper.InitializePowerMeter();

          Thread.Sleep( 500 ); //Needed by the power meter...
        }
        catch( Exception )
        {
          MessageBox.Show( "Error initiating PowerMeter. " + Environment.NewLine + "Functionality is unavailable.", "Initialization Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
          this.Close();
          // The hardware stays unset and the controls disabled.
          return;
        }
      }

      if( dsWrapper.LightController == null )
      {
        try
        {
          Trace.WriteLine( "Light source needs initialization..." );
          await dsWrapper.InitializeLightController();
        }
        catch( Exception )
        {
          MessageBox.Show( "Error Light source" + Environment.NewLine + "Functionality is unavailable.", "Initialization Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
          this.Close();
          return;
        }
      }

      // The driver is null if the camera's controller is not a Driver4LS.
      camera = dsWrapper.CameraController;
      driver = camera.Controller as Driver4LS;
      light = dsWrapper.LightController;
      meter = dsWrapper.PowerMeter;

      this.Controls.Cast<Control>().ToList().ForEach( x => x.Enabled = true );
    }
    #endregion Ctor

    #region Methods
    /// <summary>
    /// Runs on a worker thread. Cancellation surfaces as a plain Exception thrown between taps,
    /// between lines and inside CalibrateChannel, and the click handler catches it.
    /// </summary>
    private void Calibrate( CancellationToken token )
    {
      Log( "Calibration Started" );

      Stopwatch timer = new Stopwatch();
      timer.Start();

      var calibration = DataDomain.XmlScript.Singleton.LightCalibration;
      // Each grab must hold the rows GetMeanImageWithoutBlackArea averages.
      DriverStack.SetCounter( "counter_number_of_frames", frames );

      int currentBitDepth = 12;
      // Only steps matching the driver's current bit mode are used, so the bit mode changes only
      // when that mode is not 12.
      foreach( var calibrationStep in calibration.Steps.Where( x => x.BitDepth == (int)driver.BitMode ) )
      {
        if( currentBitDepth != calibrationStep.BitDepth )
        {
          currentBitDepth = calibrationStep.BitDepth;

          Log( string.Format( "Changing to {0} bits per pixel", calibrationStep.BitDepth ) );
          driver.SetBitMode( (BitMode)calibrationStep.BitDepth );
        }

        Log( string.Format( "Calibrating light to {0}%", calibrationStep.Percentage ) );

        foreach( var tap in SensorFamily.CurrentSensor.TapInfo )
        {
          if( token.IsCancellationRequested )
            throw new Exception( "Calibration canceled by user" );

          Log( string.Format( "Tap {0}", tap.Description ) );
          driver.SetTap( tap.Description );

          foreach( var line in tap.Lines )
          {
            if( token.IsCancellationRequested )
              throw new Exception( "Calibration canceled by user" );

            Log( string.Format( "Line {0}", line.Description ) );
            var configPair = CalibrateChannel( line, calibrationStep.TargetDN, token );
            Log( string.Format( "Best Values -> Brightness: {0} | PMReading: {1}", configPair.Item1, configPair.Item2 ) );

            // The line's light colour names the channel, as DriveLightToSetPoint reads it back.
            var descToChannel = line.LightColor;

            // Single throws if the step has no channel for this colour or has more than one.
            calibrationStep.Light.Channel.Single( x => x.Channel == descToChannel ).Setpoint = configPair.Item1;
            calibrationStep.LightMeter.Channel.Single( x => x.Channel == descToChannel ).Setpoint = configPair.Item2;
          }
        }
      }

      // The date and results reach the shared settings only after every step completes; a cancel
      // or error leaves them unchanged.
      calibration.LastCalibration = DateTime.Now;
      UpdateAllConfigurationScripts( calibration );

      isCalibrationFail = false;

      timer.Stop();
      Log( string.Format( "Time elapsed: {0}", timer.Elapsed ) );
    }

    /// <summary>
    /// GREEN and any other description both read the green channel.
    /// </summary>
    private int GetPowerMeterReading( LineInfo line )
    {
      int value = 0;
      switch( line.Description )
      {
        case LineDescription.RED:
          value = (int)meter.MeasureRed;
          break;
        case LineDescription.GREEN:
        default:
          value = (int)meter.MeasureGreen;
          break;
        case LineDescription.BLUE:
          value = (int)meter.MeasureBlue;
          break;
      }
      return value;
    }

    /// <summary>
    /// Binary search over brightness 0 to 127. Each probe sets the light, waits one second and
    /// grabs an image. The mean and meter reading are stored per brightness. Returns the chosen
    /// brightness and its meter reading.
    /// </summary>
    private Tuple<int, int> CalibrateChannel( LineInfo line, int targetDN, CancellationToken token )
    {
      Tuple<int, int> bestValue; //Item1 will be setpoint and Item2 will be PMReading

      int left = 0;
      int right = 127;
      int middle = 0; //Temp value only to instantiate the variable

      Dictionary<int, Measurement> measurements = new Dictionary<int, Measurement>();
      // Example with target 2000: probe 63; if its mean is 2500, right becomes 63 and the next
      // probe is 31. The loop stops when left and right are adjacent.
      while( right - left > 1 )
      {
        if( token.IsCancellationRequested )
          throw new Exception( "Calibration canceled by user" );

        middle = (int)Math.Floor( (double)( left + right ) / 2 );

        light.Set( line, middle );
        Thread.Sleep( 1000 );

        PGMImage img = driver.GrabImage();
        double value = ImageStatistics.MeanDN( GetMeanImageWithoutBlackArea( img, line.Index ) );
        int powerMeter = GetPowerMeterReading( line );

        // A zero reading aborts the channel and, through the caller, the whole run.
        if( powerMeter == 0 )
          throw new DriverstackException( "Error reading Power Meter value." + Environment.NewLine + "Invalid read intensity 0." + Environment.NewLine + "Please re-start Calibration." );

        Log( string.Format( "Brightness: {0} - Image Mean: {1:0.00} - PM: {2}", middle, value, powerMeter ) );

        // Each middle lies strictly between left and right, so no key repeats and Add cannot
        // throw.
        measurements.Add( middle, new Measurement { Mean = value, PMReading = powerMeter } );
        if( value > targetDN )
          right = middle;
        else
          left = middle;
      }

      // The starting bounds 0 and 127 are never probed in the loop. Example: if every mean stays
      // at or below the target, left reaches 126 and 127 still has to be measured here.
      if( !measurements.ContainsKey( right ) )
      {
        light.Set( line, right );
        PGMImage img = GetMeanImageWithoutBlackArea( driver.GrabImage(), line.Index );
        measurements.Add( right, new Measurement { Mean = ImageStatistics.MeanDN( img ), PMReading = GetPowerMeterReading( line ) } );
      }

      if( !measurements.ContainsKey( left ) )
      {
        light.Set( line, left );
        PGMImage img = GetMeanImageWithoutBlackArea( driver.GrabImage(), line.Index );
        measurements.Add( left, new Measurement { Mean = ImageStatistics.MeanDN( img ), PMReading = GetPowerMeterReading( line ) } );
      }

      // On a tie, the right (brighter) value wins.
      if( Math.Abs( measurements[left].Mean - targetDN ) < Math.Abs( measurements[right].Mean - targetDN ) )
        bestValue = new Tuple<int, int>( left, measurements[left].PMReading );
      else
        bestValue = new Tuple<int, int>( right, measurements[right].PMReading );

      // Example: with target 2000 and a best mean of 1650, the distance 350 exceeds 300 and the
      // channel fails.
      if( Math.Abs( measurements[bestValue.Item1].Mean - targetDN ) > targetDNThreshold )
        throw new Exception( "Cannot find optimal point with current light settings!" );

      return bestValue;
    }

    private void UpdateAllConfigurationScripts( LightCalibrationTestParams calibrationInfo )
    {
      Singleton.LightCalibration = calibrationInfo;
    }

    /// <summary>
    /// Assumes that one segment exists in this line
    /// </summary>
    /// <param name="img">The original image</param>
    /// <param name="yIndex">The vertical starting index</param>
    /// <returns>A new image with only the white statistificed part of the segment</returns>
    private PGMImage GetMeanImageWithoutBlackArea( PGMImage img, int yIndex )
    {
      //1. Get multiple frames
      List<GrayImage> subimages = new List<GrayImage>();
      // Averages every second row starting at yIndex. With 25 frames, yIndex 0 takes rows 0, 2, …,
      // 24 (13 rows) and yIndex 1 takes rows 1 through 23 (12 rows).
      for( int i = yIndex; i < frames; i += 2 )
        subimages.Add( new SubImageDecorator( img, 0, i, img.Width, 1 ) );

      // The crop uses the first tap's first line and segment. It drops FirstPixel columns from
      // each side, so a line of 2048 with FirstPixel 24 yields a width of 2000 starting at column
      // 24.
      var imgMean = ImageStatistics.MeanImage( subimages );

      //2. Cut segment white statistics out 
      return new SubImageDecorator(
        imgMean,
        SensorFamily.CurrentSensor.TapInfo.First().Lines.First().Segments.First().FirstPixel,
        0,
        SensorFamily.CurrentSensor.TapInfo.First().Lines.First().Size - ( SensorFamily.CurrentSensor.TapInfo.First().Lines.First().Segments.First().FirstPixel * 2 ),
        1
         );
    }

    private void ClearLog()
    {
      rtbLog.Clear();
    }

    /// <summary>
    /// Calibrate calls this from a worker task, so appending is invoked on the control's UI thread.
    /// </summary>
    private void Log( string text )
    {
      if( rtbLog.InvokeRequired )
        rtbLog.Invoke( new Action<string>( LogText ), text );
      else
        LogText( text );

      // Pumps pending messages so the log repaints during long work on the UI thread.
      Application.DoEvents();
    }

    private void LogText( string text )
    {
      rtbLog.AppendText( text );
      rtbLog.AppendText( System.Environment.NewLine );
    }

    #endregion Methods

    #region Event Handlers
    private void LightCalibratorForm_Load( object sender, EventArgs e )
    {
      WindowsPrincipal pricipal = new WindowsPrincipal( WindowsIdentity.GetCurrent() );
      bool hasAdministrativeRight = pricipal.IsInRole( WindowsBuiltInRole.Administrator );

      lblAdminWarning.Visible = !hasAdministrativeRight;
    }

    /// <summary>
    /// The light is switched off and the meter zeroed before Calibrate runs, all off the UI thread.
    /// The finally block always restores the controls and the close handler, even after the retry
    /// limit returns early.
    /// </summary>
    private async void btnCalibrate_Click( object sender, EventArgs e )
    {
      // A fresh source is made on each click, so an earlier Stop does not cancel a new run.
      tokenSource = new CancellationTokenSource();

      pbPass.Visible = pbFail.Visible = false;
      lblCalibrationDone.Visible = false;
      btnCalibrate.Enabled = false;
      btnStop.Visible = true;
      pbLoading.Visible = true;
      // Closing is refused while the calibration runs (Stop cancels it).
      this.FormClosing += window_FormClosing_Cancel;
      ClearLog();

      try
      {
        //Zero Power Meter
        await Task.Run( () =>
        {
          // The two-second pause with the light off comes before the meter is zeroed, so the zero
          // is taken in darkness.
          Log( "Turning light off..." );
          light.ControlValue = 0.0f;
          Thread.Sleep( 2000 );

          Log( "Zeroing power meter..." );
          meter.ZeroDevice();

          Calibrate( tokenSource.Token );
        } );

        Log( "Calibration Finished" );
      }
      catch( Exception ex )
      {
        Log( "An error has occured: " + ex.Message );

        // After two counted failures, the third failure shows the hardware message instead of the
        // error.
        if( retries >= maxRetries )
        {
          MessageBox.Show( this, "Test system possibly needs hardware replacement." + Environment.NewLine + "Please contact Contoso.", "Calibration Failed", MessageBoxButtons.OK, MessageBoxIcon.Error );
          return;
        }

        isCalibrationFail = true;
        retries++;

        MessageBox.Show( this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
      }
      finally
      {
        await Task.Run( () =>
        {
          Log( "Turning the light off..." );
          light.ControlValue = 0.0f;
        } );

        pbLoading.Visible = false;
        btnStop.Visible = false;
        btnCalibrate.Enabled = true;
        this.FormClosing -= window_FormClosing_Cancel;

        // The pass icon shows whenever the fail flag is false.
        pbFail.Visible = isCalibrationFail;
        pbPass.Visible = !pbFail.Visible;

        lblCalibrationDone.Visible = true;
        lblLastCalibrationValue.Text = DateTime.Now.ToShortDateString();
      }
    }

    private void btnStop_Click( object sender, EventArgs e )
    {
      // Only requests cancellation. The running loops notice it at their next check.
      tokenSource.Cancel();
    }

    private void window_FormClosing_Cancel( object sender, FormClosingEventArgs e )
    {
      e.Cancel = true;
    }

    private void rtbLog_TextChanged( object sender, EventArgs e )
    {
      // Moves the caret to the end and scrolls, so the newest log line stays visible.
      rtbLog.Select( rtbLog.Text.Length > 0 ? rtbLog.Text.Length - 1 : 0, 0 );
      rtbLog.ScrollToCaret();
    }
    #endregion Event Handlers

    #region Nested Types
    /// <summary>
    /// One probe result, keyed in CalibrateChannel by brightness.
    /// </summary>
    private struct Measurement
    {
      public double Mean { get; set; }
      public int PMReading { get; set; }
    }
    #endregion Nested Types
  }
}
