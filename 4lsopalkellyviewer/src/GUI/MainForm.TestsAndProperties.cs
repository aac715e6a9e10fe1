/*
 * Runs the device test sequence from the main form and keeps form properties in step with the
 * driver and camera. RunTests shows the loading UI, stops any live capture, resets the restart
 * counter when the serial number changes, then starts ExecuteTestsTask. ExecuteTestsTask fills
 * traceability values, runs the test engine on a worker thread and always reports a result,
 * sending failures through ProcessTestException. That method probes the register bus to tell a
 * passing communication fault from a persisting one and counts restarts in restartAtempts.
 * ResetUIOptions rebinds the option radio buttons to driver properties, and the ImageHeight setter
 * pauses display while it changes the height and frame counter.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using _4lsopalkellyviewer.GUI.Controls;
using _4lsopalkellyviewer.Properties;
using _4lsopalkellyviewer.Tests;
using _4lsopalkellyviewer.Utilities;
using Ralveto.Drivers;
using System.Linq;
using SensorTestFramework.TestSystem;
using _4LSOpalKellyAPI.Camera;
using Ralveto.Components;
using Ralveto.Data;
using Ralveto.Imaging;
using _4lsopalkellyviewer.Exceptions;
using Ralveto.Drivers.Grabbers;
using _4lsopalkellyviewer.Camera.ImageProcessing;
using System.Text.RegularExpressions;
using _4LSOpalKellyAPI.Model;
using System.Diagnostics;
using _4LSOpalKellyAPI.Exceptions;

namespace _4lsopalkellyviewer.GUI
{
    public partial class MainForm : Form, INotifyPropertyChanged
    {
        /// <summary>
        /// Being async void, this cannot be awaited by RunTests: the caller gets control back at
        /// the await on Task.Run. Every exception is caught here, and the finally block tidies the
        /// UI on both success and failure.
        /// </summary>
        private async void ExecuteTestsTask()
        {
            try
            {
                Trace.WriteLine("Script file: " + txtParams.Text);

                // The driver's current bit mode is copied into the engine before any test runs.
                testEngine.BitModeOperation = dsWrapper.Driver.BitMode;

                // Progress counters start over for each run: the total is the engine's test count
                // and the done count is zero.
                numOfTestTasks = this.testEngine.Tests.Count();
                numOfTestTasksSoFar = 0;

                this.SetTaskbarIconStatusSuccess();
                // A fresh source is made for each run, because a CancellationTokenSource stays
                // cancelled once cancelled and would otherwise stop the next run at once.
                testCancelationToken = new CancellationTokenSource();

                // Only the serial number and the sensor come from live state; the other
                // traceability fields are fixed placeholders, with Tester set to "Viewer".
                Test.TraceabilityTestResult preFilledValues = new Test.TraceabilityTestResult();
                preFilledValues.LotId = "NA";
                preFilledValues.SerialNumber = txtSerialNumber.Text;
                preFilledValues.Tester = "Viewer";
                preFilledValues.LightSourceID = "NA";
                preFilledValues.OpalKellySN = "NA";
                preFilledValues.TestBoxID = "NA";
                preFilledValues.CarrierBoardID = "NA";
                preFilledValues.Sensor = SensorFamily.CurrentSensor;
                preFilledValues.ArticleNumber = SensorFamily.CurrentSensor.ProductKey;

                // Task.Run keeps the test engine off the UI thread so the form stays responsive
                // while the tests execute.
                Test.Result result = await Task.Run(() => testEngine.ExecuteTests(this.dsWrapper.CameraController,
                    this.dsWrapper.LightController, this.dsWrapper.PowerMeter, preFilledValues,
                    SensorFamily.CurrentSensor, testCancelationToken, false));

                Program.ShowUITestCompleted(result);
            }
            catch (Exception ex)
            {
                bool restart = false;
                bool connectionFail = false;

                // Classifies the failure, which may probe the device and show a message box,
                // before a Fail result is reported.
                ProcessTestException(ex, out restart, out connectionFail);

                // A result set to Fail is built here, so the completion UI is shown even when the
                // engine threw and returned nothing.
                Test.Result r = new Test.Result();
                r.Inititalize(SensorTestFramework.TestSystem.Score.Fail);

                Program.ShowUITestCompleted(r);
            }
            finally
            {
                // Undoes what RunTests showed (loading indicator, stop button) whatever the
                // outcome.
                this.SetTaskbarIconStatusClear();
                Program.HideLoading();

                pbLoading.Visible = btnStopTest.Visible = false;
                lblStatusMessage.Text = string.Empty;
                Trace.Flush();
                GC.Collect();
            }
        }

        /// <summary>
        /// Only DriverstackException and LightControllerException count as communication faults;
        /// any other exception just shows its message. For a communication fault, while
        /// restartAtempts is below 2 it reads fpga_version_major. If that read succeeds, the fault
        /// is taken as passing: restartTest is set and the counter is raised. If the read throws, a
        /// persisting problem is reported and conProblems is set. Example: the first fault probes
        /// at 0 and moves to 1, the second moves to 2, and the third skips the probe and declares
        /// the device defect ("already restarted 2 times").
        /// </summary>
        private void ProcessTestException(Exception ex, out bool restartTest, out bool conProblems)
        {
            // Both outputs default to false, so every path below returns them assigned.
            restartTest = false;
            conProblems = false;

            if (ex is DriverstackException || ex is Exceptions.LightControllerException)
            {
                if (restartAtempts < 2)
                {
                    try
                    {
                        // test communication!
                        DriverStack.TestReadRegister("regbus_fpga", "fpga_version_major");

                        Trace.WriteLine("A communication problem was detected. Process will restart.");
                        restartTest = true;
                        restartAtempts++;
                    }
                    catch (System.Exception)
                    {
                        string message = "There is a persisting communication problem. \n" +
                            "Verify if the device is powered-on and correctly connected. \n" +
                            "If the problem persists restart device.";
                        Trace.TraceError(message);
                        MessageBox.Show(this, message, "Defect Device", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        restartTest = false;
                        conProblems = true;
                    }
                }
                else
                {
                    // On this path conProblems stays false and no probe is attempted.
                    string message = "There is a persisting communication problem. \n" +
                       string.Format("Process already restarted {0} times. \n", restartAtempts) +
                      "The device is now considered defect, please remove it.";
                    Trace.TraceError(message);

                    MessageBox.Show(this, message, "Defect Device", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    restartTest = false;
                    return;
                }
            }
            else
            {
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void RunTests()
        {
            Program.ShowLoading("Calibrating device...");
            pbLoading.Visible = btnStopTest.Visible = true;

            // A running capture is stopped through the stop button's own handler before the tests
            // take the camera.
            if (this.dsWrapper.CameraController.Controller != null && this.dsWrapper.CameraController.IsCapturing)
            {
                btnStop_Click(this, new EventArgs());
            }

            // The restart count is kept across reruns on the same serial number, so repeated
            // faults on one device build up to the limit; a new serial starts again at zero.
            if (!lastTestedSN.Equals(txtSerialNumber.Text))
            {
                restartAtempts = 0;
                lastTestedSN = txtSerialNumber.Text;
            }

            // Not awaited: this returns as soon as the test work is handed to the worker thread.
            ExecuteTestsTask();
        }

        /// <summary>
        /// Walks the control tree recursively. A control whose name is in exceptions is skipped
        /// along with its whole subtree. Containers with children are not switched themselves; only
        /// their leaf controls get Enabled set.
        /// </summary>
        private void SetControlAccess(Control ctrl, bool access, string[] exceptions)
        {
            foreach (Control c in ctrl.Controls)
            {
                if (!exceptions.Contains(c.Name))
                {
                    if (c.Controls.Count > 0)
                        SetControlAccess(c, access, exceptions);
                    else
                        c.Enabled = access;
                }
            }
            // Form-level key previewing follows the same access flag; it is set at every level of
            // the recursion to the same value.
            KeyPreview = access;
        }


        /// <summary>
        /// Display image readout window on the coordinates informed (x,y)
        /// </summary>
        public void ScrollImageToCoordinates(Point p)
        {
            myDisplay.ScrollToCoordinates(p);
        }

        public void ClearImageProcessing()
        {
            // Leaves a single "None" entry as the decorator list.
            this.imageDecorators = new string[] { "None" };
        }

        private void UpdateImageProcessing(SensorColor color, Tap tap)
        {
            // Builds a LineDescription value from bits: color shifted left by 2, bit 1 = 1 - tap,
            // bit 0 = 0 for the first line and 1 for the last. Example: color 1, tap 0 gives
            // (1<<2)|(1<<1)|0 = 6, and 7 for the last line. Tap is expected to be 0 or 1 for the
            // unsigned subtraction.
            string topFirstLine = ((LineDescription)(((uint)color << 2) | ((1 - (uint)tap) << 1) | 0)).ToString();
            string topLastLine = ((LineDescription)(((uint)color << 2) | ((1 - (uint)tap) << 1) | (1))).ToString();

            // Mono sensors hide operators naming any colour channel; colour sensors hide operators
            // naming a tap.
            string colorExcludes = color == SensorColor.Mono ? "Mono|Red|Green|Blue" : "Top|Bottom";

            try
            {
                // Each enum name and the alternation string are used as case-insensitive regex
                // patterns matching anywhere in a key, and a key matching any of the three is
                // dropped. If enumeration throws, a message is shown and the previous DataSource
                // stays.
                panelImageDecorators.DataSource = ImageOperatorsFactory.Singleton.EnumerateKeys().Where(x =>
                        !Regex.IsMatch(x, topFirstLine, RegexOptions.IgnoreCase) &&
                        !Regex.IsMatch(x, topLastLine, RegexOptions.IgnoreCase) &&
                        !Regex.IsMatch(x, colorExcludes, RegexOptions.IgnoreCase)).ToList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Error loading test Image Processors", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Set outside the try, so the controller gets the processing delegate even when
            // listing the operators failed.
            dsWrapper.CameraController.ApplyImageProcessing = ApplyImageProcessing;
        }

        private void ResetUIOptions()
        {
            // Bindings are cleared before being added again so this can run repeatedly; WinForms
            // refuses a second binding to the same control property.
            rbTop.DataBindings.Clear();
            rbBTM.DataBindings.Clear();

            rb12Bit.DataBindings.Clear();
            rb8bit.DataBindings.Clear();

            rb17V.DataBindings.Clear();
            rb18V.DataBindings.Clear();
            rb19V.DataBindings.Clear();

            rb32V.DataBindings.Clear();
            rb33V.DataBindings.Clear();
            rb34V.DataBindings.Clear();

            rb1TO1.DataBindings.Clear();
            rb2TO1.DataBindings.Clear();
            rb4TO1.DataBindings.Clear();

            rb17V32V.DataBindings.Clear();
            rb18V33V.DataBindings.Clear();
            rb19V34V.DataBindings.Clear();
            btnMaxLineRate.DataBindings.Clear();

            rbTop.AddRadioCheckedBinding(dsWrapper.Driver, "Tap", Tap.Top);
            rbBTM.AddRadioCheckedBinding(dsWrapper.Driver, "Tap", Tap.Bottom);

            rb12Bit.AddRadioCheckedBinding(dsWrapper.Driver, "BitMode", BitMode.TwelveBit);
            rb8bit.AddRadioCheckedBinding(dsWrapper.Driver, "BitMode", BitMode.EightBit);

            rb17V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDD", PowerLevel.Min);
            rb18V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDD", PowerLevel.Nominal);
            rb19V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDD", PowerLevel.Max);

            rb32V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDA", PowerLevel.Min);
            rb33V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDA", PowerLevel.Nominal);
            rb34V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDA", PowerLevel.Max);

            rb1TO1.AddRadioCheckedBinding(dsWrapper.Driver, "ReadOutMode", ReadOutMode.Read1TO1);
            rb2TO1.AddRadioCheckedBinding(dsWrapper.Driver, "ReadOutMode", ReadOutMode.Read2TO1);
            rb4TO1.AddRadioCheckedBinding(dsWrapper.Driver, "ReadOutMode", ReadOutMode.Read4TO1);


            // The combined voltage buttons are bound to VDDD only, with the same levels as rb17V,
            // rb18V and rb19V.
            rb17V32V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDD", PowerLevel.Min);
            rb18V33V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDD", PowerLevel.Nominal);
            rb19V34V.AddRadioCheckedBinding(dsWrapper.Driver, "VDDD", PowerLevel.Max);


            // Binds Checked to IsMaxFramerate with formatting enabled.
            btnMaxLineRate.DataBindings.Add("Checked", dsWrapper.Driver, "IsMaxFramerate", true);
            this.FollowPropertyChanged();

            // The light-adjustment sliders go back to 0 along with the rebinding.
            this.tbRedLightAdjustment.Value = 0;
            this.tbClearLightAdjustment.Value = 0;
            this.tbGreenLightAdjustment.Value = 0;
            this.tbBlueLightAdjustment.Value = 0;

        }

        public int ImageHeight
        {
            // Falls back to 2 when the wrapper or camera controller is not yet there.
            get { return dsWrapper?.CameraController?.Height ?? 2; }
            set
            {
                // The lock keeps height changes from running at the same time, and
                // _canDisplayImage is cleared until the new height and counter are both applied.
                lock (imageLocker)
                {
                    _canDisplayImage.Reset();

                    dsWrapper.CameraController.Height = value;
                    // The frame counter is half the height using integer division: 1000 gives 500
                    // and 501 gives 250.
                    DriverStack.SetCounter("counter_number_of_frames", (uint)(value / 2));

                    // Heights of 500 or more show the speed warning for 10 seconds.
                    if (value >= 500)
                        lblSpeedWarning.ToggleVisibilityForXSeconds(10);

                    // Pending window messages are pumped while the lock is still held.
                    Application.DoEvents();
                    _canDisplayImage.Set();
                    Notify("ImageHeight");
                }
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public int XMin
        {
            get { return xMin; }
            set
            {
                xMin = value;
                this.Notify("XMin");
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public int XLength
        {
            get { return xLength; }
            set
            {
                xLength = value;
                this.Notify("XLength");
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                // Only actual changes update the icon, log and notify.
                if (value != isConnected)
                {
                    isConnected = value;
                    // The USB link icon shows the microprocessor image when connected and the
                    // Disconnected image otherwise.
                    this.USBLinkIcon.Image = value ? Resources.computer_microprocessor : Resources.Disconnected;
                    Trace.WriteLine("Sensor powered " + (value ? "up" : "down") + ".");
                    this.Notify("IsConnected");
                }
            }
        }

        public BoardType SelectedBoard { get; set; }

        protected override void Dispose(bool disposing)
        {
            // The designer's components container is disposed only on an explicit dispose, not
            // during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
