/*
 * Main window of the viewer. On load it wires lock and progress notifications, builds the sensor
 * menu, opens a trace log, creates the test engine and shows a modal device selection dialog;
 * closing that dialog loads the matching test script, retitles the window and starts
 * initialization. Only after the dialog returns does it tie the UI together with data bindings.
 * Option panels show while their toolbar toggle is checked, capture buttons follow Play and Stop,
 * and most device controls follow the power-off button, which follows the driver wrapper's
 * IsConfigured state. Keyboard shortcuts toggle capture, zoom, open a full-screen view and step
 * the image height.
 */
namespace _4lsopalkellyviewer.GUI
{
    using _4lsopalkellyviewer.GUI.Controls;
    using _4lsopalkellyviewer.Tests;
    using _4lsopalkellyviewer.Utilities;
    using Ralveto.Components;
    using Ralveto.Controls;
    using Ralveto.Imaging;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using SensorTestFramework.Events;
    using _4LSOpalKellyAPI.Camera;
    using Ralveto.Data;

    public partial class MainForm : Form, INotifyPropertyChanged
    {
        #region non-displayble fields
        private bool autoScaleY = true; //axis scale configuration flag
        private int numOfTestTasks; //user set number of tests
        /// <summary>
        /// Counts up toward numOfTestTasks.
        /// </summary>
        private int numOfTestTasksSoFar;//number of tasks executed so far
        private TestEngine testEngine; //all test scripts logic and execution happen here
        /// <summary>
        /// Created with the form, so it exists before MainForm_Load binds to it; it holds the
        /// camera, light and power meter controllers, and its IsConfigured value drives the power
        /// and device-control bindings.
        /// </summary>
        private DriverStackWrapper dsWrapper = new DriverStackWrapper();
        private CancellationTokenSource testCancelationToken; //test token
        private GrayImage image; // display image
        private IEnumerable<string> imageDecorators; // decorators that have been applied to the background image
        private int restartAtempts;
        private TextWriterTraceListener twTraceListener; // a log file
        private int xMin; //capture window left edge coordinate
        private int xLength; //capture window width
        private CancellationTokenSource stopVideo;
        private bool isConnected; // device connection status
        private bool initiating;
        /// <summary>
        /// Starts signalled, so display is allowed from the start; the Ctrl+F shortcut resets it
        /// while the full-screen dialog is open and sets it again when the dialog closes.
        /// </summary>
        private ManualResetEventSlim _canDisplayImage = new ManualResetEventSlim(true); // flag to know when it is safe to update image on the form
        private object imageLocker = new object();
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string lastTestedSN = string.Empty;
        private IAsyncResult plotFrame, displayFrame; // the frames last queued to the UI thread
        #endregion

        #region controls
        private IContainer components;
        /// <summary>
        /// Shows the path of the test script loaded for the current sensor, or is cleared when none
        /// is found or loading fails.
        /// </summary>
        private TextBox txtParams;
        private TextBox txtSerialNumber;
        private Label lblSerialNumber;
        private ToolTip myToolTip;
        /// <summary>
        /// Target of the Ctrl+Plus and Ctrl+Minus zoom shortcuts.
        /// </summary>
        private DisplayAdapter myDisplay;
        private Ralveto.Controls.Charting.FastPlot linePlot0;
        private Ralveto.Controls.Charting.FastPlot histogramPlot0;
        private CustomPanel CustomPanel1;
        private CustomSplitContainer splitContainer2;
        private CustomPanel CustomPanel2;
        private StatusStrip statusStrip;
        private AssemblyVersionCheckerPanel assemblyVersionChecker1;
        private RadioButton rbBTM;
        private RadioButton rbTop;
        private Panel panelTapSelection;
        private Ralveto.Controls.Charting.FastPlot linePlot1;
        private Ralveto.Controls.Charting.FastPlot histogramPlot1;
        private ToolStrip tsImageControl;
        private BindableToolStripButton btnZoomIn;
        private BindableToolStripButton btnZoomOut;
        private ToolStrip toolStrip3;
        private BindableToolStripButton btnCaptureImage;
        private BindableToolStripButton btnCaptureVideo;
        private ToolStrip toolStrip1;
        /// <summary>
        /// Its Enabled state drives Stop through a negating binding, and Stop in turn drives both
        /// capture buttons.
        /// </summary>
        private BindableToolStripButton btnPlay;
        private BindableToolStripButton btnStop;
        private ToolStrip toolStrip2;
        private BindableToolStripButton btnRegisters;
        private BindableToolStripButton btnStatistics;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem mnFile;
        private ToolStripMenuItem mnHelp;
        private BindableToolStripButton btnHeight;
        private BindableToolStripButton btnRegionOfInterest;
        private BindableToolStripButton btnTapSelection;
        private ToolStripMenuItem btnAbout;
        private Panel panelRegionOfInterest;
        private Button btnResetRegionOfInterest;
        private NumericUpDown nudLength;
        private NumericUpDown nudXMin;
        private Label label10;
        private Label label8;
        private Panel panelHeight;
        private Label labelLines;
        /// <summary>
        /// Bound to ImageHeight and stepped by Ctrl+Up and Ctrl+Down, one line at a time within its
        /// Minimum and Maximum.
        /// </summary>
        private NumericUpDown nudHeight;
        private Panel panelSaveImages;
        private Button btnCapture;
        private Button btnOutFolder;
        private TextBox txtOutFolder;
        private NumericUpDown nudNumImages;
        private Label lblOutFolder;
        private Label lblNumImages;
        private ToolStripStatusLabel USBLinkIcon;
        private ToolStripProgressBar pbLoading;
        private ToolStripStatusLabel btnStopTest;
        private ToolStripMenuItem btnAdmin;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem btnClose;
        private ToolStripMenuItem cameraToolStripMenuItem;
        private BindableToolStripMenuItem btnPowerUp;
        private BindableToolStripMenuItem btnPowerDown;
        /// <summary>
        /// Filled at load with one checkable item per sensor family; DeviceSelectionUpdateUI later
        /// keeps exactly the matching item checked.
        /// </summary>
        private ToolStripMenuItem deviceToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer3;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel1;
        private TransparentPictureBox pictureBox1;
        private Button btnExpandBottom;
        private BindableToolStripMenuItem btn12BitMode;
        private BindableToolStripMenuItem btn8BitMode;
        private ToolStripSeparator toolStripSeparator4;
        private Label lblFrameCount;
        private ToolStrip advancedSettingsToolstrip;
        private BindableToolStripButton btnLightSourceControl;
        private BindableToolStripButton btnCalibrateLightSource;
        private ToolStrip tsUserTogglePanels;
        private BindableToolStripButton btnVDDDVDDA;
        private BindableToolStripButton btnReadOutModes;
        private Panel PanelVDDD;
        private RadioButton rb19V;
        private RadioButton rb18V;
        private RadioButton rb17V;
        private Panel PanelVDDA;
        private RadioButton rb34V;
        private RadioButton rb33V;
        private RadioButton rb32V;
        private FlowLayoutPanel toolStripContainer;
        private Panel panelReadOutModes;
        private RadioButton rb1TO1;
        private RadioButton rb2TO1;
        private RadioButton rb4TO1;
        private BindableToolStripButton btnBitMode;
        private Panel panelBitMode;
        private RadioButton rb8bit;
        private RadioButton rb12Bit;
        private Panel panelLightAdjustment;
        private TrackBar tbBlueLightAdjustment;
        private Label lblBlueLightValue;
        private Label label6;
        private TrackBar tbGreenLightAdjustment;
        private Label lblGreenLightValue;
        private Label label4;
        private TrackBar tbRedLightAdjustment;
        private Label lblRedLightValue;
        private Label label1;
        private BindableToolStripButton btnTemperature;
        private BindableToolStripButton btnReadPowerMeter;
        private ToolStrip toolStrip5;
        private BindableToolStripButton btnPowerON;
        /// <summary>
        /// Hub of the enable chain: it follows dsWrapper.IsConfigured, and the power-down menu
        /// item, both toggle toolstrips, test mode, temperature and voltage buttons follow it.
        /// </summary>
        private BindableToolStripButton btnPowerOFF;
        private Panel panelVideoFormat;
        private Button btnRecord;
        private RadioButton rbAwVideo;
        private RadioButton rbAvi;
        private BindableToolStripButton btnRun;
        private ToolStripMenuItem logToolStripMenuItem;
        private ToolStripStatusLabel lblStatusMessage;
        private Label lblFPS;
        private Label lblExposureTime;
        private Label lblLineRate;
        private ContextMenuStrip linePlotCtxMenu;
        private ContextMenuStrip histogramCtxMenu;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem autoScaleYAxisToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveImageToolStripMenuItem;
        private RadioButton rdbSaveAsPGMCSV;
        private RadioButton rdbSaveAsPGM;
        private BindableToolStripButton btnReadVoltage;
        private ListBox panelImageDecorators;
        private BindableToolStripButton btnImageProcessing;
        private ToolStripStatusLabel lblSpeedWarning;
        private TrackBar tbClearLightAdjustment;
        private Label lblClearLightValue;
        private Label label2;
        private BindableToolStripButton btnTestMode;
        private BindableToolStripButton btnMaxLineRate;
        private Panel panelVDDAVDDD;
        private RadioButton rb19V34V;
        private RadioButton rb17V32V;
        private RadioButton rb18V33V;
        /// <summary>
        /// Shows "board description / sensor name" after each device selection.
        /// </summary>
        private ToolStripStatusLabel tbConnectedHardware;
        #endregion

        #region INotifyPropertyChanged 
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Because of CallerMemberName, a property setter can call Notify() with no argument and
        /// the event carries that property's name; the form's own property bindings rely on this
        /// event to refresh.
        /// </summary>
        protected void Notify([CallerMemberName] string propertyname = null)
        {
            // The null-conditional call skips raising when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        #endregion
        #region Constructor Init
        /// <summary>
        /// Only builds the designer controls; all event wiring, device selection and bindings
        /// happen later in MainForm_Load.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each handled shortcut returns true so the key is consumed and not passed on to the
        /// focused control; any other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // Space toggles capture by calling the Stop or Play handler according to
                // IsCapturing; it is consumed even when no camera controller exists.
                case Keys.Space:
                    if (dsWrapper.CameraController != null)
                    {
                        if (dsWrapper.CameraController.IsCapturing)
                        {
                            btnStop_Click(this, EventArgs.Empty);
                        }
                        else
                        {
                            btnPlay_Click(this, EventArgs.Empty);
                        }
                    }
                    return true;
                case Keys.Control | Keys.Add:
                case Keys.Control | Keys.Oemplus:
                    myDisplay.ZoomIn();
                    return true;
                case Keys.Control | Keys.Subtract:
                case Keys.Control | Keys.OemMinus:
                    myDisplay.ZoomOut();
                    return true;
                case Keys.Control | Keys.F:
                    // Blocks the main form's image updates while the modal full-screen view shares
                    // the camera controller; ShowDialog blocks until that view closes, and the
                    // event is set again afterwards.
                    this._canDisplayImage.Reset();
                    new FullScreenForm(dsWrapper.CameraController).ShowDialog();
                    this._canDisplayImage.Set();
                    return true;
                case Keys.Control | Keys.Up:
                    // Height steps only when its toolbar button is enabled; at Maximum it adds 0,
                    // because NumericUpDown rejects a Value outside its range (for example 99 with
                    // Maximum 100 becomes 100, then stays 100).
                    if (btnHeight.Enabled)
                        nudHeight.Value += nudHeight.Value == nudHeight.Maximum ? 0 : 1;
                    return true;
                
                case Keys.Control | Keys.Down:
                    // Mirror of Ctrl+Up: it subtracts 1 unless the value already sits at Minimum.
                    if (btnHeight.Enabled)
                        nudHeight.Value -= nudHeight.Value == nudHeight.Minimum ? 0 : 1;
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);

            }
        }

        /// <summary>
        /// The order matters: the log and test engine must exist before the selection dialog,
        /// because closing that dialog loads a script into the test engine. The dialog is modal, so
        /// every binding below is added only after InitNewDeviceSelection has already run.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Shows a wait cursor whenever Program reports LockedUI, and restores the default
            // cursor when it clears.
            Program.PropertyChanged += (s, evt) =>
            {
                if (evt.PropertyName == nameof(Program.LockedUI))
                {
                    this.Cursor = (Program.LockedUI ? Cursors.WaitCursor : Cursors.Default);
                }
            };

            // FINISHED hides the loading indicator; any other status shows it with that status's
            // description.
            dsWrapper.OnProgressMessage += new EventHandler<ProgressStatus>((s, evt) =>
            {
                if (evt == ProgressStatus.FINISHED)
                    Program.HideLoading();
                else
                    Program.ShowLoading(evt.GetDescription());
            });

            SetupDeviceSelectionOptions();

            InitializeLogFile();
            InitializeTestEngine();

            OpenDeviceSelectionForm(sender, e);

            // Each option panel's Visible follows the Checked state of its toolbar toggle, so
            // checking a button opens its panel.
            panelHeight.DataBindings.Add(nameof(panelHeight.Visible), btnHeight, nameof(btnHeight.Checked), true);
            panelRegionOfInterest.DataBindings.Add(nameof(panelRegionOfInterest.Visible), btnRegionOfInterest, nameof(btnRegionOfInterest.Checked), true);
            panelSaveImages.DataBindings.Add(nameof(panelSaveImages.Visible), btnCaptureImage, nameof(btnCaptureImage.Checked), true);
            panelTapSelection.DataBindings.Add(nameof(panelTapSelection.Visible), btnTapSelection, nameof(btnTapSelection.Checked), true);
            panelVDDAVDDD.DataBindings.Add(nameof(panelVDDAVDDD.Visible), btnVDDDVDDA, nameof(btnVDDDVDDA.Checked), true);
            panelReadOutModes.DataBindings.Add(nameof(panelReadOutModes.Visible), btnReadOutModes, nameof(btnReadOutModes.Checked), true);
            panelBitMode.DataBindings.Add(nameof(panelBitMode.Visible), btnBitMode, nameof(btnBitMode.Checked), true);
            panelLightAdjustment.DataBindings.Add(nameof(panelLightAdjustment.Visible), btnLightSourceControl, nameof(btnLightSourceControl.Checked), true);
            panelVideoFormat.DataBindings.Add(nameof(panelVideoFormat.Visible), btnCaptureVideo, nameof(btnCaptureVideo.Checked), true);
            panelImageDecorators.DataBindings.Add(nameof(panelImageDecorators.Visible), btnImageProcessing, nameof(btnImageProcessing.Checked), true);
            // The advanced toolstrip appears only while the saved IsActiveAdvancedFunctionality
            // setting is on.
            advancedSettingsToolstrip.DataBindings.Add(nameof(advancedSettingsToolstrip.Visible), Properties.Settings.Default, nameof(Properties.Settings.Default.IsActiveAdvancedFunctionality),true,DataSourceUpdateMode.OnPropertyChanged);

            // Moving a track bar writes its value into the label's Text with formatting enabled;
            // for example, slider position 42 shows "42".
            tbRedLightAdjustment.DataBindings.Add(nameof(tbRedLightAdjustment.Value), lblRedLightValue, nameof(lblRedLightValue.Text), true, DataSourceUpdateMode.OnPropertyChanged);
            tbGreenLightAdjustment.DataBindings.Add(nameof(tbGreenLightAdjustment.Value), lblGreenLightValue, nameof(lblGreenLightValue.Text), true, DataSourceUpdateMode.OnPropertyChanged);
            tbBlueLightAdjustment.DataBindings.Add(nameof(tbBlueLightAdjustment.Value), lblBlueLightValue, nameof(lblBlueLightValue.Text), true, DataSourceUpdateMode.OnPropertyChanged);
            tbClearLightAdjustment.DataBindings.Add(nameof(tbClearLightAdjustment.Value), lblClearLightValue, nameof(lblClearLightValue.Text), true, DataSourceUpdateMode.OnPropertyChanged);

            // Stop is bound as the negation of Play, and video and image capture then follow Stop,
            // so capture is only offered while Stop is enabled; changing Play's Enabled drives all
            // three.
            // The Enabled bindings below only read their source: a modal dialog disables the form's
            // controls under Mono, and writing that back would disable their sources too.
            this.btnStop.DataBindings.Add(new NegateBinding(nameof(btnStop.Enabled), btnPlay, nameof(btnPlay.Enabled), false, DataSourceUpdateMode.Never));
            // The video and image capture buttons read Stop's Enabled, so they are available only
            // while Play is disabled.
            this.btnCaptureVideo.DataBindings.Add(nameof(btnCaptureVideo.Enabled), btnStop, nameof(btnStop.Enabled));
            this.btnCaptureImage.DataBindings.Add(nameof(btnCaptureImage.Enabled), btnStop, nameof(btnStop.Enabled));
            // XMin, XLength and ImageHeight are properties of the form itself; with
            // OnPropertyChanged, the controls write edits back as soon as they change.
            this.nudXMin.DataBindings.Add(nameof(nudXMin.Text), this, nameof(XMin), false, DataSourceUpdateMode.OnPropertyChanged);
            this.nudLength.DataBindings.Add(nameof(nudLength.Text), this, nameof(XLength), false, DataSourceUpdateMode.OnPropertyChanged);
            this.nudHeight.DataBindings.Add(nameof(nudHeight.Value), this, nameof(ImageHeight), true, DataSourceUpdateMode.OnPropertyChanged);
            // The 8-bit and 12-bit menu items mirror the radio buttons in the bit-mode panel, in
            // both directions.
            btn12BitMode.DataBindings.Add(nameof(btn12BitMode.Checked), rb12Bit, nameof(rb12Bit.Checked), false, DataSourceUpdateMode.OnPropertyChanged);
            btn8BitMode.DataBindings.Add(nameof(btn8BitMode.Checked), rb8bit, nameof(rb8bit.Checked), false, DataSourceUpdateMode.OnPropertyChanged);

            // The power menu items repeat the Enabled state of the toolbar power buttons;
            // DataSourceUpdateMode.Never keeps these bindings read-only.
            btnPowerUp.DataBindings.Add(nameof(btnPowerUp.Enabled), btnPowerON, nameof(btnPowerON.Enabled), false, DataSourceUpdateMode.Never);
            btnPowerDown.DataBindings.Add(nameof(btnPowerDown.Enabled), btnPowerOFF, nameof(btnPowerOFF.Enabled), false, DataSourceUpdateMode.Never);
            tsUserTogglePanels.DataBindings.Add(nameof(tsUserTogglePanels.Enabled), btnPowerOFF, nameof(btnPowerOFF.Enabled), false, DataSourceUpdateMode.Never);
            tsImageControl.DataBindings.Add(nameof(tsImageControl.Enabled), btnPowerOFF, nameof(btnPowerOFF.Enabled), false, DataSourceUpdateMode.Never);
            btnTestMode.DataBindings.Add(nameof(btnTestMode.Enabled), btnPowerOFF, nameof(btnPowerOFF.Enabled), false, DataSourceUpdateMode.Never);
            btnTemperature.DataBindings.Add(nameof(btnTemperature.Enabled), btnPowerOFF, nameof(btnPowerOFF.Enabled), false, DataSourceUpdateMode.Never);
            btnReadVoltage.DataBindings.Add(nameof(btnReadVoltage.Enabled), btnPowerOFF, nameof(btnPowerOFF.Enabled), false, DataSourceUpdateMode.Never);

            // Power-off is enabled only while the wrapper reports IsConfigured, and power-on is
            // its negation, so exactly one of the pair is enabled.
            this.btnPowerOFF.DataBindings.Add(nameof(btnPowerOFF.Enabled), dsWrapper, nameof(dsWrapper.IsConfigured), false, DataSourceUpdateMode.Never);
            this.btnPowerON.DataBindings.Add(new NegateBinding(nameof(btnPowerON.Enabled), dsWrapper, nameof(dsWrapper.IsConfigured), false, DataSourceUpdateMode.Never));

            // Makes the form's IsConnected follow the wrapper's configured state, once every other
            // binding is in place.
            this.DataBindings.Add(nameof(this.IsConnected), dsWrapper, nameof(dsWrapper.IsConfigured), false, DataSourceUpdateMode.OnPropertyChanged);
            this.FollowPropertyChanged();

        }

        /// <summary>
        /// Adds one checkable menu item per sensor family; the item name is "tsi" plus the sensor
        /// name with spaces removed, so "A B" becomes "tsiAB".
        /// </summary>
        private void SetupDeviceSelectionOptions()
        {
            foreach (var item in SensorFamily.SensorList)
            {
                var tsi = new BindableToolStripMenuItem() { Name = "tsi" + item.Name.Replace(" ", string.Empty), Text = item.Name, CheckOnClick =  true };
                tsi.Click += this.SensorFamilySelection_Click;
                if (item == SensorFamily._4LS_12K5_RGB)
                {
                    // Only the 12K5 RGB entry is hidden or shown, through the saved Is12K5Enabled
                    // setting; nameof(Visible) yields the same property name on the menu item.
                    tsi.DataBindings.Add(nameof(Visible), Properties.Settings.Default, nameof(Properties.Settings.Default.Is12K5Enabled), true, DataSourceUpdateMode.OnPropertyChanged);
                }
                deviceToolStripMenuItem.DropDownItems.Add(tsi);
            }
        }

        private void InitializeLogFile()
        {
            // The filter is attached before the listener joins Trace.Listeners, so no unfiltered
            // line reaches the log.
            twTraceListener = new CleanTextWriterTraceListener(ExecutionLogFileUtilities.GetLogFile().FullName);
            twTraceListener.Filter = new TraceMessageFilter();
            Trace.Listeners.Add(twTraceListener);
            // AutoFlush writes each line through at once, so the log is complete up to the last
            // call even if the process stops abruptly.
            Trace.AutoFlush = true;
            Trace.WriteLine("Application Start");
            // Header lines that mark the file as an internal debug log and not as output for end
            // customers.
            Trace.WriteLine("This is a log file to be used by Contoso employees to debug any failures in the software.");
            Trace.WriteLine("This file is not intended to be used in any way by end customers." + Environment.NewLine + Environment.NewLine);
        }

        private void InitializeTestEngine()
        {
            // The engine's progress and user messages are routed to the form's handlers for
            // display.
            this.testEngine = new TestEngine();
            this.testEngine.ProgressMessage += new EventHandler<ProgressMessageEventArgs>(this.testEngine_ProgressMessage);
            this.testEngine.UserMessage += new EventHandler<MessageEventArgs>(this.testEngine_UserMessage);
        }

        private void OpenDeviceSelectionForm(object sender, EventArgs e)
        {
            var selectionForm = new SelectionForm();
            // FormClosed runs however the dialog closes, so every selection, including a cancelled
            // one, reinitializes for SensorFamily.CurrentSensor.
            selectionForm.FormClosed += (s, evt) =>
            {
                InitNewDeviceSelection();
            };

            selectionForm.ShowDialog(this);
        }

        /// <summary>
        /// Runs in a fixed order: refresh the menu and toolbar state, load the sensor's test
        /// script, retitle the window, and then start initialization through the initialize
        /// button's handler.
        /// </summary>
        private void InitNewDeviceSelection()
        {
            // update UI
            DeviceSelectionUpdateUI();

            //update work script
            LoadTesterModeScript();

            // Everything from the first " - " onward is replaced; for example, "Viewer - Old"
            // becomes "Viewer - New", and a title without a suffix gets " - New" appended.
            int index = this.Text.IndexOf(" - ");
            this.Text = index >= 0 ? this.Text.Remove(index) + " - " + SensorFamily.CurrentSensor.Name : this.Text + " - " + SensorFamily.CurrentSensor.Name;
            btInitialize_Click(this, new EventArgs());
        }

        private void DeviceSelectionUpdateUI()
        {
            // The loop casts every drop-down entry, so the device menu must hold only menu items;
            // the one whose Text equals the current sensor name is checked.
            foreach (ToolStripMenuItem item in this.deviceToolStripMenuItem.DropDownItems)
            {
                item.Checked = SensorFamily.CurrentSensor.Name == item.Text;
            }

            // no need for 8bit feature on 12 bit only sensor
            if (SensorFamily.CurrentSensor == SensorFamily._4LS_5K_ROI_RGB || SensorFamily.CurrentSensor == SensorFamily._4LS_5K_ROI_Mono)
            {
                btnReadOutModes.Enabled = false;
                btnBitMode.Enabled = false;
                btnMaxLineRate.Enabled = false;
            }
            else
            {
                btnReadOutModes.Enabled = true;
                btnBitMode.Enabled = true;
                btnMaxLineRate.Enabled = true;
            }

            tbConnectedHardware.Text = SelectedBoard.GetDescription() + " / " + SensorFamily.CurrentSensor.Name;
        }

        private void LoadTesterModeScript()
        {
            // Each entry has the form "sensorSystemName;scriptName" and is matched against
            // SystemName, not the display Name; the first match wins, and a matching entry must
            // contain a ';'.
            var mappings = Properties.Settings.Default.DeviceScriptMapping;
            string scriptName = "";
            foreach (string mapping in mappings)
            {
                //sensorBoardName;scriptName
                var sensorNameMap = mapping.Split(';')[0];

                if (SensorFamily.CurrentSensor.SystemName != sensorNameMap) continue;

                scriptName = mapping.Split(';')[1];
                break;
            }

            // If no entry matched, scriptName stays empty and the path names no file, so the else
            // branch clears the box; BaseDirectory is joined to "scripts" by plain string
            // concatenation.
            var scriptFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "scripts", scriptName);

            if (File.Exists(scriptFilePath))
            {
                try
                {
                    // The path is shown before loading, so a failed load clears it again and the
                    // box never shows a script that did not load.
                    txtParams.Text = scriptFilePath;
                    testEngine.LoadScript(scriptFilePath);
                }
                catch (Exception e)
                {
                    this.txtParams.Clear();
                    MessageBox.Show(this, e.Message, "Error loading test parameters", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else
            {
                this.txtParams.Clear();
            }
        }

        /// <summary>
        /// Initializes only when the controller is missing or disconnected. On failure it shows an
        /// error and closes the main window, so a caller that awaits this must allow for the form
        /// closing.
        /// </summary>
        private async Task InitLightSource()
        {
            if (this.dsWrapper.LightController == null || !this.dsWrapper.LightController.IsConnected)
            {
                try
                {
                    Trace.WriteLine("Light source needs initialization...");
                    await dsWrapper.InitializeLightController();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error Light source" + Environment.NewLine + "Functionality is unavailable.", "Initialization Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.Close();
                }

            }
        }
        /// <summary>
        /// Initializes only when no power meter exists; unlike the light source, a failure just
        /// shows a message and the window stays open.
        /// </summary>
        private async Task InitPowerMeter()
        {
            if (this.dsWrapper.PowerMeter == null)
            {
                try
                {
                    Trace.WriteLine("Power meter needs initialization...");
                    await this.dsWrapper.InitializePowerMeter();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error initiating PowerMeter", "Initialization Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

            }
        }

        #endregion
    }
}
