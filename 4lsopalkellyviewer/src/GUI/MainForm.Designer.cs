namespace _4lsopalkellyviewer.GUI
{
  partial class MainForm
  {
    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.menuStrip1 = new System.Windows.Forms.MenuStrip();
      this.mnFile = new System.Windows.Forms.ToolStripMenuItem();
      this.btnAdmin = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.btnClose = new System.Windows.Forms.ToolStripMenuItem();
      this.deviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.cameraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.btnPowerUp = new Ralveto.Controls.BindableToolStripMenuItem();
      this.btnPowerDown = new Ralveto.Controls.BindableToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.btn8BitMode = new Ralveto.Controls.BindableToolStripMenuItem();
      this.btn12BitMode = new Ralveto.Controls.BindableToolStripMenuItem();
      this.mnHelp = new System.Windows.Forms.ToolStripMenuItem();
      this.logToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.btnAbout = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripContainer = new System.Windows.Forms.FlowLayoutPanel();
      this.toolStrip5 = new System.Windows.Forms.ToolStrip();
      this.btnPowerON = new Ralveto.Controls.BindableToolStripButton();
      this.btnPowerOFF = new Ralveto.Controls.BindableToolStripButton();
      this.btnTemperature = new Ralveto.Controls.BindableToolStripButton();
      this.btnReadVoltage = new Ralveto.Controls.BindableToolStripButton();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.btnPlay = new Ralveto.Controls.BindableToolStripButton();
      this.btnStop = new Ralveto.Controls.BindableToolStripButton();
      this.btnTestMode = new Ralveto.Controls.BindableToolStripButton();
      this.toolStrip3 = new System.Windows.Forms.ToolStrip();
      this.btnCaptureImage = new Ralveto.Controls.BindableToolStripButton();
      this.btnCaptureVideo = new Ralveto.Controls.BindableToolStripButton();
      this.tsUserTogglePanels = new System.Windows.Forms.ToolStrip();
      this.btnHeight = new Ralveto.Controls.BindableToolStripButton();
      this.btnRegionOfInterest = new Ralveto.Controls.BindableToolStripButton();
      this.btnTapSelection = new Ralveto.Controls.BindableToolStripButton();
      this.btnVDDDVDDA = new Ralveto.Controls.BindableToolStripButton();
      this.btnReadOutModes = new Ralveto.Controls.BindableToolStripButton();
      this.btnBitMode = new Ralveto.Controls.BindableToolStripButton();
      this.btnImageProcessing = new Ralveto.Controls.BindableToolStripButton();
      this.toolStrip2 = new System.Windows.Forms.ToolStrip();
      this.btnRegisters = new Ralveto.Controls.BindableToolStripButton();
      this.btnStatistics = new Ralveto.Controls.BindableToolStripButton();
      this.btnRun = new Ralveto.Controls.BindableToolStripButton();
      this.advancedSettingsToolstrip = new System.Windows.Forms.ToolStrip();
      this.btnLightSourceControl = new Ralveto.Controls.BindableToolStripButton();
      this.btnCalibrateLightSource = new Ralveto.Controls.BindableToolStripButton();
      this.btnReadPowerMeter = new Ralveto.Controls.BindableToolStripButton();
      this.statusStrip = new System.Windows.Forms.StatusStrip();
      this.USBLinkIcon = new System.Windows.Forms.ToolStripStatusLabel();
      this.tbConnectedHardware = new System.Windows.Forms.ToolStripStatusLabel();
      this.lblStatusMessage = new System.Windows.Forms.ToolStripStatusLabel();
      this.lblSpeedWarning = new System.Windows.Forms.ToolStripStatusLabel();
      this.pbLoading = new System.Windows.Forms.ToolStripProgressBar();
      this.btnStopTest = new System.Windows.Forms.ToolStripStatusLabel();
      this.splitContainer3 = new System.Windows.Forms.SplitContainer();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.myDisplay = new Ralveto.Controls.DisplayAdapter();
      this.panelImageDecorators = new System.Windows.Forms.ListBox();
      this.panelLightAdjustment = new System.Windows.Forms.Panel();
      this.lblClearLightValue = new System.Windows.Forms.Label();
      this.tbClearLightAdjustment = new System.Windows.Forms.TrackBar();
      this.label2 = new System.Windows.Forms.Label();
      this.lblBlueLightValue = new System.Windows.Forms.Label();
      this.tbBlueLightAdjustment = new System.Windows.Forms.TrackBar();
      this.label6 = new System.Windows.Forms.Label();
      this.lblGreenLightValue = new System.Windows.Forms.Label();
      this.tbGreenLightAdjustment = new System.Windows.Forms.TrackBar();
      this.label4 = new System.Windows.Forms.Label();
      this.lblRedLightValue = new System.Windows.Forms.Label();
      this.tbRedLightAdjustment = new System.Windows.Forms.TrackBar();
      this.label1 = new System.Windows.Forms.Label();
      this.panelBitMode = new System.Windows.Forms.Panel();
      this.rb12Bit = new System.Windows.Forms.RadioButton();
      this.rb8bit = new System.Windows.Forms.RadioButton();
      this.panelReadOutModes = new System.Windows.Forms.Panel();
      this.rb4TO1 = new System.Windows.Forms.RadioButton();
      this.rb2TO1 = new System.Windows.Forms.RadioButton();
      this.rb1TO1 = new System.Windows.Forms.RadioButton();
      this.PanelVDDA = new System.Windows.Forms.Panel();
      this.rb34V = new System.Windows.Forms.RadioButton();
      this.rb33V = new System.Windows.Forms.RadioButton();
      this.rb32V = new System.Windows.Forms.RadioButton();
      this.PanelVDDD = new System.Windows.Forms.Panel();
      this.rb19V = new System.Windows.Forms.RadioButton();
      this.rb18V = new System.Windows.Forms.RadioButton();
      this.rb17V = new System.Windows.Forms.RadioButton();
      this.panelVDDAVDDD = new System.Windows.Forms.Panel();
      this.rb19V34V = new System.Windows.Forms.RadioButton();
      this.rb18V33V = new System.Windows.Forms.RadioButton();
      this.rb17V32V = new System.Windows.Forms.RadioButton();
      this.panelTapSelection = new System.Windows.Forms.Panel();
      this.rbBTM = new System.Windows.Forms.RadioButton();
      this.rbTop = new System.Windows.Forms.RadioButton();
      this.panelVideoFormat = new System.Windows.Forms.Panel();
      this.btnRecord = new System.Windows.Forms.Button();
      this.rbAvi = new System.Windows.Forms.RadioButton();
      this.rbAwVideo = new System.Windows.Forms.RadioButton();
      this.panelSaveImages = new System.Windows.Forms.Panel();
      this.btnCapture = new System.Windows.Forms.Button();
      this.rdbSaveAsPGMCSV = new System.Windows.Forms.RadioButton();
      this.rdbSaveAsPGM = new System.Windows.Forms.RadioButton();
      this.btnOutFolder = new System.Windows.Forms.Button();
      this.txtOutFolder = new System.Windows.Forms.TextBox();
      this.lblOutFolder = new System.Windows.Forms.Label();
      this.nudNumImages = new System.Windows.Forms.NumericUpDown();
      this.lblNumImages = new System.Windows.Forms.Label();
      this.panelRegionOfInterest = new System.Windows.Forms.Panel();
      this.btnResetRegionOfInterest = new System.Windows.Forms.Button();
      this.nudLength = new System.Windows.Forms.NumericUpDown();
      this.label10 = new System.Windows.Forms.Label();
      this.nudXMin = new System.Windows.Forms.NumericUpDown();
      this.label8 = new System.Windows.Forms.Label();
      this.panelHeight = new System.Windows.Forms.Panel();
      this.nudHeight = new System.Windows.Forms.NumericUpDown();
      this.labelLines = new System.Windows.Forms.Label();
      this.tsImageControl = new System.Windows.Forms.ToolStrip();
      this.btnZoomIn = new Ralveto.Controls.BindableToolStripButton();
      this.btnZoomOut = new Ralveto.Controls.BindableToolStripButton();
      this.btnMaxLineRate = new Ralveto.Controls.BindableToolStripButton();
      this.btnExpandBottom = new System.Windows.Forms.Button();
      this.splitContainer2 = new _4lsopalkellyviewer.GUI.Controls.CustomSplitContainer();
      this.CustomPanel1 = new _4lsopalkellyviewer.GUI.Controls.CustomPanel();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.linePlot0 = new Ralveto.Controls.Charting.FastPlot();
      this.linePlotCtxMenu = new System.Windows.Forms.ContextMenuStrip( this.components );
      this.autoScaleYAxisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.saveImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.linePlot1 = new Ralveto.Controls.Charting.FastPlot();
      this.CustomPanel2 = new _4lsopalkellyviewer.GUI.Controls.CustomPanel();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.histogramPlot0 = new Ralveto.Controls.Charting.FastPlot();
      this.histogramCtxMenu = new System.Windows.Forms.ContextMenuStrip( this.components );
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
      this.histogramPlot1 = new Ralveto.Controls.Charting.FastPlot();
      this.lblFrameCount = new System.Windows.Forms.Label();
      this.lblFPS = new System.Windows.Forms.Label();
      this.lblExposureTime = new System.Windows.Forms.Label();
      this.lblLineRate = new System.Windows.Forms.Label();
      this.lblSerialNumber = new System.Windows.Forms.Label();
      this.txtSerialNumber = new System.Windows.Forms.TextBox();
      this.txtParams = new System.Windows.Forms.TextBox();
      this.pictureBox1 = new _4lsopalkellyviewer.GUI.Controls.TransparentPictureBox();
      this.assemblyVersionChecker1 = new Ralveto.Controls.AssemblyVersionCheckerPanel();
      this.myToolTip = new System.Windows.Forms.ToolTip( this.components );
      this.menuStrip1.SuspendLayout();
      this.toolStripContainer.SuspendLayout();
      this.toolStrip5.SuspendLayout();
      this.toolStrip1.SuspendLayout();
      this.toolStrip3.SuspendLayout();
      this.tsUserTogglePanels.SuspendLayout();
      this.toolStrip2.SuspendLayout();
      this.advancedSettingsToolstrip.SuspendLayout();
      this.statusStrip.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.splitContainer3 ) ).BeginInit();
      this.splitContainer3.Panel1.SuspendLayout();
      this.splitContainer3.Panel2.SuspendLayout();
      this.splitContainer3.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.splitContainer1 ) ).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.panelLightAdjustment.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.tbClearLightAdjustment ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this.tbBlueLightAdjustment ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this.tbGreenLightAdjustment ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this.tbRedLightAdjustment ) ).BeginInit();
      this.panelBitMode.SuspendLayout();
      this.panelReadOutModes.SuspendLayout();
      this.PanelVDDA.SuspendLayout();
      this.PanelVDDD.SuspendLayout();
      this.panelVDDAVDDD.SuspendLayout();
      this.panelTapSelection.SuspendLayout();
      this.panelVideoFormat.SuspendLayout();
      this.panelSaveImages.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.nudNumImages ) ).BeginInit();
      this.panelRegionOfInterest.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.nudLength ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this.nudXMin ) ).BeginInit();
      this.panelHeight.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.nudHeight ) ).BeginInit();
      this.tsImageControl.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.splitContainer2 ) ).BeginInit();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
      this.CustomPanel1.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.linePlotCtxMenu.SuspendLayout();
      this.CustomPanel2.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.histogramCtxMenu.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).BeginInit();
      this.SuspendLayout();
      // 
      // menuStrip1
      // 
      this.menuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.mnFile,
            this.deviceToolStripMenuItem,
            this.cameraToolStripMenuItem,
            this.mnHelp} );
      this.menuStrip1.Location = new System.Drawing.Point( 0, 0 );
      this.menuStrip1.Name = "menuStrip1";
      this.menuStrip1.Size = new System.Drawing.Size( 1024, 24 );
      this.menuStrip1.TabIndex = 0;
      this.menuStrip1.Text = "menuStrip1";
      // 
      // mnFile
      // 
      this.mnFile.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnAdmin,
            this.toolStripSeparator1,
            this.btnClose} );
      this.mnFile.Name = "mnFile";
      this.mnFile.Size = new System.Drawing.Size( 37, 20 );
      this.mnFile.Text = "&File";
      // 
      // btnAdmin
      // 
      this.btnAdmin.Image = global::_4lsopalkellyviewer.Properties.Resources.settings_gears;
      this.btnAdmin.Name = "btnAdmin";
      this.btnAdmin.Size = new System.Drawing.Size( 180, 22 );
      this.btnAdmin.Text = "&Admin...";
      this.btnAdmin.Click += new System.EventHandler( this.btnAdmin_Click );
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size( 177, 6 );
      // 
      // btnClose
      // 
      this.btnClose.Image = global::_4lsopalkellyviewer.Properties.Resources.Close_Window_26;
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size( 180, 22 );
      this.btnClose.Text = "E&xit";
      this.btnClose.Click += new System.EventHandler( this.btnClose_Click );
      // 
      // deviceToolStripMenuItem
      // 
      this.deviceToolStripMenuItem.Name = "deviceToolStripMenuItem";
      this.deviceToolStripMenuItem.Size = new System.Drawing.Size( 54, 20 );
      this.deviceToolStripMenuItem.Text = "&Device";
      // 
      // cameraToolStripMenuItem
      // 
      this.cameraToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnPowerUp,
            this.btnPowerDown,
            this.toolStripSeparator3,
            this.btn8BitMode,
            this.btn12BitMode} );
      this.cameraToolStripMenuItem.Name = "cameraToolStripMenuItem";
      this.cameraToolStripMenuItem.Size = new System.Drawing.Size( 60, 20 );
      this.cameraToolStripMenuItem.Text = "&Camera";
      // 
      // btnPowerUp
      // 
      this.btnPowerUp.Image = global::_4lsopalkellyviewer.Properties.Resources.power_on;
      this.btnPowerUp.Name = "btnPowerUp";
      this.btnPowerUp.Size = new System.Drawing.Size( 180, 22 );
      this.btnPowerUp.Text = "Power &up";
      this.btnPowerUp.Click += new System.EventHandler( this.btInitialize_Click );
      // 
      // btnPowerDown
      // 
      this.btnPowerDown.Image = global::_4lsopalkellyviewer.Properties.Resources.power_off;
      this.btnPowerDown.Name = "btnPowerDown";
      this.btnPowerDown.Size = new System.Drawing.Size( 180, 22 );
      this.btnPowerDown.Text = "Power &down";
      this.btnPowerDown.Click += new System.EventHandler( this.btnPowerDown_Click );
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size( 177, 6 );
      // 
      // btn8BitMode
      // 
      this.btn8BitMode.CheckOnClick = true;
      this.btn8BitMode.Name = "btn8BitMode";
      this.btn8BitMode.Size = new System.Drawing.Size( 180, 22 );
      this.btn8BitMode.Text = "&8 bit mode";
      this.btn8BitMode.CheckedChanged += new System.EventHandler( this.rbPixelModes_CheckedChanged );
      // 
      // btn12BitMode
      // 
      this.btn12BitMode.CheckOnClick = true;
      this.btn12BitMode.Name = "btn12BitMode";
      this.btn12BitMode.Size = new System.Drawing.Size( 180, 22 );
      this.btn12BitMode.Text = "&12 bit mode";
      this.btn12BitMode.CheckedChanged += new System.EventHandler( this.rbPixelModes_CheckedChanged );
      // 
      // mnHelp
      // 
      this.mnHelp.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.logToolStripMenuItem,
            this.toolStripSeparator4,
            this.btnAbout} );
      this.mnHelp.Name = "mnHelp";
      this.mnHelp.Size = new System.Drawing.Size( 44, 20 );
      this.mnHelp.Text = "&Help";
      // 
      // logToolStripMenuItem
      // 
      this.logToolStripMenuItem.Image = global::_4lsopalkellyviewer.Properties.Resources.console;
      this.logToolStripMenuItem.Name = "logToolStripMenuItem";
      this.logToolStripMenuItem.Size = new System.Drawing.Size( 180, 22 );
      this.logToolStripMenuItem.Text = "View &log";
      this.logToolStripMenuItem.Click += new System.EventHandler( this.logToolStripMenuItem_Click );
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size( 177, 6 );
      // 
      // btnAbout
      // 
      this.btnAbout.Image = global::_4lsopalkellyviewer.Properties.Resources.about;
      this.btnAbout.Name = "btnAbout";
      this.btnAbout.Size = new System.Drawing.Size( 180, 22 );
      this.btnAbout.Text = "&About...";
      this.btnAbout.Click += new System.EventHandler( this.btnAbout_Click );
      // 
      // toolStripContainer
      // 
      this.toolStripContainer.AutoSize = true;
      this.toolStripContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.toolStripContainer.BackColor = System.Drawing.SystemColors.Control;
      this.toolStripContainer.Controls.Add( this.toolStrip5 );
      this.toolStripContainer.Controls.Add( this.toolStrip1 );
      this.toolStripContainer.Controls.Add( this.toolStrip3 );
      this.toolStripContainer.Controls.Add( this.tsUserTogglePanels );
      this.toolStripContainer.Controls.Add( this.toolStrip2 );
      this.toolStripContainer.Controls.Add( this.advancedSettingsToolstrip );
      this.toolStripContainer.Dock = System.Windows.Forms.DockStyle.Top;
      this.toolStripContainer.Location = new System.Drawing.Point( 0, 24 );
      this.toolStripContainer.Name = "toolStripContainer";
      this.toolStripContainer.Size = new System.Drawing.Size( 1024, 50 );
      this.toolStripContainer.TabIndex = 1;
      // 
      // toolStrip5
      // 
      this.toolStrip5.Dock = System.Windows.Forms.DockStyle.None;
      this.toolStrip5.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip5.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnPowerON,
            this.btnPowerOFF,
            this.btnTemperature,
            this.btnReadVoltage} );
      this.toolStrip5.Location = new System.Drawing.Point( 0, 0 );
      this.toolStrip5.Name = "toolStrip5";
      this.toolStrip5.Size = new System.Drawing.Size( 280, 25 );
      this.toolStrip5.TabIndex = 0;
      this.toolStrip5.Text = "Power";
      // 
      // btnPowerON
      // 
      this.btnPowerON.Image = global::_4lsopalkellyviewer.Properties.Resources.power_on;
      this.btnPowerON.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnPowerON.Name = "btnPowerON";
      this.btnPowerON.Size = new System.Drawing.Size( 71, 22 );
      this.btnPowerON.Text = "Power on";
      this.btnPowerON.ToolTipText = "Power up and initialize the sensor";
      this.btnPowerON.Click += new System.EventHandler( this.btInitialize_Click );
      // 
      // btnPowerOFF
      // 
      this.btnPowerOFF.Enabled = false;
      this.btnPowerOFF.Image = global::_4lsopalkellyviewer.Properties.Resources.power_off;
      this.btnPowerOFF.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnPowerOFF.Name = "btnPowerOFF";
      this.btnPowerOFF.Size = new System.Drawing.Size( 72, 22 );
      this.btnPowerOFF.Text = "Power off";
      this.btnPowerOFF.ToolTipText = "Power down the sensor";
      this.btnPowerOFF.Click += new System.EventHandler( this.btnPowerDown_Click );
      // 
      // btnTemperature
      // 
      this.btnTemperature.Image = global::_4lsopalkellyviewer.Properties.Resources.temperature;
      this.btnTemperature.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnTemperature.Name = "btnTemperature";
      this.btnTemperature.Size = new System.Drawing.Size( 58, 22 );
      this.btnTemperature.Text = "Temp.";
      this.btnTemperature.ToolTipText = "Read the sensor and ambient temperature";
      this.btnTemperature.Click += new System.EventHandler( this.btnTemperature_Click );
      // 
      // btnReadVoltage
      // 
      this.btnReadVoltage.Image = global::_4lsopalkellyviewer.Properties.Resources.multimeter;
      this.btnReadVoltage.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnReadVoltage.Name = "btnReadVoltage";
      this.btnReadVoltage.Size = new System.Drawing.Size( 65, 22 );
      this.btnReadVoltage.Text = "Supply";
      this.btnReadVoltage.ToolTipText = "Read the supply voltages and currents";
      this.btnReadVoltage.Click += new System.EventHandler( this.btnReadVoltage_Click );
      // 
      // toolStrip1
      // 
      this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
      this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnPlay,
            this.btnStop,
            this.btnTestMode} );
      this.toolStrip1.Location = new System.Drawing.Point( 286, 0 );
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new System.Drawing.Size( 185, 25 );
      this.toolStrip1.TabIndex = 1;
      this.toolStrip1.Text = "Live";
      // 
      // btnPlay
      // 
      this.btnPlay.Image = global::_4lsopalkellyviewer.Properties.Resources.play;
      this.btnPlay.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnPlay.Name = "btnPlay";
      this.btnPlay.Size = new System.Drawing.Size( 49, 22 );
      this.btnPlay.Text = "Play";
      this.btnPlay.ToolTipText = "Start the live image (Space)";
      this.btnPlay.Click += new System.EventHandler( this.btnPlay_Click );
      // 
      // btnStop
      // 
      this.btnStop.Enabled = false;
      this.btnStop.Image = global::_4lsopalkellyviewer.Properties.Resources.stop;
      this.btnStop.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnStop.Name = "btnStop";
      this.btnStop.Size = new System.Drawing.Size( 51, 22 );
      this.btnStop.Text = "Stop";
      this.btnStop.ToolTipText = "Stop the live image (Space)";
      this.btnStop.Click += new System.EventHandler( this.btnStop_Click );
      // 
      // btnTestMode
      // 
      this.btnTestMode.Image = global::_4lsopalkellyviewer.Properties.Resources.detective;
      this.btnTestMode.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnTestMode.Name = "btnTestMode";
      this.btnTestMode.Size = new System.Drawing.Size( 78, 22 );
      this.btnTestMode.Text = "Test mode";
      this.btnTestMode.ToolTipText = "Switch between the sensor test pattern and the live image";
      this.btnTestMode.Click += new System.EventHandler( this.btnTestMode_Click );
      // 
      // toolStrip3
      // 
      this.toolStrip3.Dock = System.Windows.Forms.DockStyle.None;
      this.toolStrip3.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip3.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnCaptureImage,
            this.btnCaptureVideo} );
      this.toolStrip3.Location = new System.Drawing.Point( 397, 0 );
      this.toolStrip3.Name = "toolStrip3";
      this.toolStrip3.Size = new System.Drawing.Size( 120, 25 );
      this.toolStrip3.TabIndex = 2;
      this.toolStrip3.Text = "Capture";
      // 
      // btnCaptureImage
      // 
      this.btnCaptureImage.CheckOnClick = true;
      this.btnCaptureImage.Image = global::_4lsopalkellyviewer.Properties.Resources.slr_camera;
      this.btnCaptureImage.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnCaptureImage.Name = "btnCaptureImage";
      this.btnCaptureImage.Size = new System.Drawing.Size( 60, 22 );
      this.btnCaptureImage.Text = "Images";
      this.btnCaptureImage.ToolTipText = "Save images to a folder";
      this.btnCaptureImage.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // btnCaptureVideo
      // 
      this.btnCaptureVideo.CheckOnClick = true;
      this.btnCaptureVideo.Image = global::_4lsopalkellyviewer.Properties.Resources.film;
      this.btnCaptureVideo.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnCaptureVideo.Name = "btnCaptureVideo";
      this.btnCaptureVideo.Size = new System.Drawing.Size( 55, 22 );
      this.btnCaptureVideo.Text = "Video";
      this.btnCaptureVideo.ToolTipText = "Record a video";
      this.btnCaptureVideo.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // tsUserTogglePanels
      // 
      this.tsUserTogglePanels.Dock = System.Windows.Forms.DockStyle.None;
      this.tsUserTogglePanels.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsUserTogglePanels.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnHeight,
            this.btnRegionOfInterest,
            this.btnTapSelection,
            this.btnVDDDVDDA,
            this.btnReadOutModes,
            this.btnBitMode,
            this.btnImageProcessing} );
      this.tsUserTogglePanels.Location = new System.Drawing.Point( 523, 0 );
      this.tsUserTogglePanels.Name = "tsUserTogglePanels";
      this.tsUserTogglePanels.Size = new System.Drawing.Size( 440, 25 );
      this.tsUserTogglePanels.TabIndex = 3;
      this.tsUserTogglePanels.Text = "Sensor settings";
      // 
      // btnHeight
      // 
      this.btnHeight.CheckOnClick = true;
      this.btnHeight.Image = global::_4lsopalkellyviewer.Properties.Resources.height;
      this.btnHeight.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnHeight.Name = "btnHeight";
      this.btnHeight.Size = new System.Drawing.Size( 59, 22 );
      this.btnHeight.Text = "Height";
      this.btnHeight.ToolTipText = "Image height in lines (Ctrl+Up / Ctrl+Down)";
      this.btnHeight.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // btnRegionOfInterest
      // 
      this.btnRegionOfInterest.CheckOnClick = true;
      this.btnRegionOfInterest.Image = global::_4lsopalkellyviewer.Properties.Resources.target;
      this.btnRegionOfInterest.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnRegionOfInterest.Name = "btnRegionOfInterest";
      this.btnRegionOfInterest.Size = new System.Drawing.Size( 45, 22 );
      this.btnRegionOfInterest.Text = "ROI";
      this.btnRegionOfInterest.ToolTipText = "Region of interest";
      this.btnRegionOfInterest.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // btnTapSelection
      // 
      this.btnTapSelection.CheckOnClick = true;
      this.btnTapSelection.Image = global::_4lsopalkellyviewer.Properties.Resources._4LS;
      this.btnTapSelection.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnTapSelection.Name = "btnTapSelection";
      this.btnTapSelection.Size = new System.Drawing.Size( 45, 22 );
      this.btnTapSelection.Text = "Tap";
      this.btnTapSelection.ToolTipText = "Top or bottom tap";
      this.btnTapSelection.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // btnVDDDVDDA
      // 
      this.btnVDDDVDDA.CheckOnClick = true;
      this.btnVDDDVDDA.Image = global::_4lsopalkellyviewer.Properties.Resources.iconfinder_lightning_1216575;
      this.btnVDDDVDDA.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnVDDDVDDA.Name = "btnVDDDVDDA";
      this.btnVDDDVDDA.Size = new System.Drawing.Size( 50, 22 );
      this.btnVDDDVDDA.Text = "VDD";
      this.btnVDDDVDDA.ToolTipText = "VDDD / VDDA supply levels";
      this.btnVDDDVDDA.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // btnReadOutModes
      // 
      this.btnReadOutModes.CheckOnClick = true;
      this.btnReadOutModes.Image = global::_4lsopalkellyviewer.Properties.Resources.out_reduce;
      this.btnReadOutModes.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnReadOutModes.Name = "btnReadOutModes";
      this.btnReadOutModes.Size = new System.Drawing.Size( 70, 22 );
      this.btnReadOutModes.Text = "Read-out";
      this.btnReadOutModes.ToolTipText = "Read-out mode (1:1, 2:1, 4:1)";
      this.btnReadOutModes.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // btnBitMode
      // 
      this.btnBitMode.CheckOnClick = true;
      this.btnBitMode.Image = global::_4lsopalkellyviewer.Properties.Resources.pixel;
      this.btnBitMode.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnBitMode.Name = "btnBitMode";
      this.btnBitMode.Size = new System.Drawing.Size( 47, 22 );
      this.btnBitMode.Text = "Bits";
      this.btnBitMode.ToolTipText = "8 or 12 bit mode";
      this.btnBitMode.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // btnImageProcessing
      // 
      this.btnImageProcessing.CheckOnClick = true;
      this.btnImageProcessing.Image = global::_4lsopalkellyviewer.Properties.Resources.settings_work_tool;
      this.btnImageProcessing.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnImageProcessing.Name = "btnImageProcessing";
      this.btnImageProcessing.Size = new System.Drawing.Size( 56, 22 );
      this.btnImageProcessing.Text = "Filters";
      this.btnImageProcessing.ToolTipText = "Image processing";
      this.btnImageProcessing.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // toolStrip2
      // 
      this.toolStrip2.Dock = System.Windows.Forms.DockStyle.None;
      this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip2.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnRegisters,
            this.btnStatistics,
            this.btnRun} );
      this.toolStrip2.Location = new System.Drawing.Point( 969, 0 );
      this.toolStrip2.Name = "toolStrip2";
      this.toolStrip2.Size = new System.Drawing.Size( 210, 25 );
      this.toolStrip2.TabIndex = 4;
      this.toolStrip2.Text = "Tools";
      // 
      // btnRegisters
      // 
      this.btnRegisters.Image = global::_4lsopalkellyviewer.Properties.Resources.List_32;
      this.btnRegisters.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnRegisters.Name = "btnRegisters";
      this.btnRegisters.Size = new System.Drawing.Size( 74, 22 );
      this.btnRegisters.Text = "Registers";
      this.btnRegisters.ToolTipText = "Read and write the sensor registers";
      this.btnRegisters.Click += new System.EventHandler( this.btnRegisters_Click );
      // 
      // btnStatistics
      // 
      this.btnStatistics.Image = global::_4lsopalkellyviewer.Properties.Resources.iconfinder_graphs_532641;
      this.btnStatistics.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnStatistics.Name = "btnStatistics";
      this.btnStatistics.Size = new System.Drawing.Size( 73, 22 );
      this.btnStatistics.Text = "Statistics";
      this.btnStatistics.ToolTipText = "Image statistics";
      this.btnStatistics.Click += new System.EventHandler( this.btnStatistics_Click );
      // 
      // btnRun
      // 
      this.btnRun.Image = global::_4lsopalkellyviewer.Properties.Resources.play_button;
      this.btnRun.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnRun.Name = "btnRun";
      this.btnRun.Size = new System.Drawing.Size( 56, 22 );
      this.btnRun.Text = "Calibrate";
      this.btnRun.ToolTipText = "Run the calibration tests of the loaded script";
      this.btnRun.Click += new System.EventHandler( this.btnRun_Click );
      // 
      // advancedSettingsToolstrip
      // 
      this.advancedSettingsToolstrip.Dock = System.Windows.Forms.DockStyle.None;
      this.advancedSettingsToolstrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.advancedSettingsToolstrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnLightSourceControl,
            this.btnCalibrateLightSource,
            this.btnReadPowerMeter} );
      this.advancedSettingsToolstrip.Location = new System.Drawing.Point( 0, 25 );
      this.advancedSettingsToolstrip.Name = "advancedSettingsToolstrip";
      this.advancedSettingsToolstrip.Size = new System.Drawing.Size( 230, 25 );
      this.advancedSettingsToolstrip.TabIndex = 5;
      this.advancedSettingsToolstrip.Text = "Advanced";
      // 
      // btnLightSourceControl
      // 
      this.btnLightSourceControl.CheckOnClick = true;
      this.btnLightSourceControl.Image = global::_4lsopalkellyviewer.Properties.Resources.rgb;
      this.btnLightSourceControl.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnLightSourceControl.Name = "btnLightSourceControl";
      this.btnLightSourceControl.Size = new System.Drawing.Size( 54, 22 );
      this.btnLightSourceControl.Text = "Light";
      this.btnLightSourceControl.ToolTipText = "Light source brightness";
      this.btnLightSourceControl.CheckedChanged += new System.EventHandler( this.btnCheckableToolStripButton_CheckedChanged );
      // 
      // btnCalibrateLightSource
      // 
      this.btnCalibrateLightSource.Image = global::_4lsopalkellyviewer.Properties.Resources.iconfinder_Citycons_meter_1342936;
      this.btnCalibrateLightSource.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnCalibrateLightSource.Name = "btnCalibrateLightSource";
      this.btnCalibrateLightSource.Size = new System.Drawing.Size( 98, 22 );
      this.btnCalibrateLightSource.Text = "Calibrate light";
      this.btnCalibrateLightSource.ToolTipText = "Calibrate the light source";
      this.btnCalibrateLightSource.Click += new System.EventHandler( this.btnCalibrateLightSource_Click );
      // 
      // btnReadPowerMeter
      // 
      this.btnReadPowerMeter.Image = global::_4lsopalkellyviewer.Properties.Resources.tachometer;
      this.btnReadPowerMeter.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnReadPowerMeter.Name = "btnReadPowerMeter";
      this.btnReadPowerMeter.Size = new System.Drawing.Size( 83, 22 );
      this.btnReadPowerMeter.Text = "Power meter";
      this.btnReadPowerMeter.ToolTipText = "Read the light power meter";
      this.btnReadPowerMeter.Click += new System.EventHandler( this.btnReadPowerMeter_Click );
      // 
      // statusStrip
      // 
      this.statusStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.USBLinkIcon,
            this.tbConnectedHardware,
            this.lblStatusMessage,
            this.lblSpeedWarning,
            this.pbLoading,
            this.btnStopTest} );
      this.statusStrip.Location = new System.Drawing.Point( 0, 618 );
      this.statusStrip.Name = "statusStrip";
      this.statusStrip.Size = new System.Drawing.Size( 1024, 22 );
      this.statusStrip.TabIndex = 3;
      this.statusStrip.Text = "statusStrip";
      // 
      // USBLinkIcon
      // 
      this.USBLinkIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.USBLinkIcon.Image = global::_4lsopalkellyviewer.Properties.Resources.Disconnected;
      this.USBLinkIcon.Name = "USBLinkIcon";
      this.USBLinkIcon.Size = new System.Drawing.Size( 16, 17 );
      this.USBLinkIcon.ToolTipText = "Sensor power";
      // 
      // tbConnectedHardware
      // 
      this.tbConnectedHardware.Name = "tbConnectedHardware";
      this.tbConnectedHardware.Size = new System.Drawing.Size( 113, 17 );
      this.tbConnectedHardware.Text = "No sensor selected";
      this.tbConnectedHardware.ToolTipText = "Board / sensor";
      // 
      // lblStatusMessage
      // 
      this.lblStatusMessage.Name = "lblStatusMessage";
      this.lblStatusMessage.Size = new System.Drawing.Size( 880, 17 );
      this.lblStatusMessage.Spring = true;
      this.lblStatusMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblSpeedWarning
      // 
      this.lblSpeedWarning.ForeColor = System.Drawing.Color.DarkOrange;
      this.lblSpeedWarning.Image = global::_4lsopalkellyviewer.Properties.Resources.warning;
      this.lblSpeedWarning.Name = "lblSpeedWarning";
      this.lblSpeedWarning.Size = new System.Drawing.Size( 250, 17 );
      this.lblSpeedWarning.Text = "500 lines or more lower the frame rate";
      this.lblSpeedWarning.Visible = false;
      // 
      // pbLoading
      // 
      this.pbLoading.Name = "pbLoading";
      this.pbLoading.Size = new System.Drawing.Size( 100, 16 );
      this.pbLoading.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
      this.pbLoading.Visible = false;
      // 
      // btnStopTest
      // 
      this.btnStopTest.ForeColor = System.Drawing.Color.Red;
      this.btnStopTest.Image = global::_4lsopalkellyviewer.Properties.Resources.cancel;
      this.btnStopTest.Name = "btnStopTest";
      this.btnStopTest.Size = new System.Drawing.Size( 72, 17 );
      this.btnStopTest.Text = "Stop test";
      this.btnStopTest.ToolTipText = "Stop the running calibration";
      this.btnStopTest.Visible = false;
      this.btnStopTest.Click += new System.EventHandler( this.btnStopTest_Click );
      this.btnStopTest.MouseLeave += new System.EventHandler( this.btnStopTest_MouseLeave );
      this.btnStopTest.MouseHover += new System.EventHandler( this.btnStopTest_MouseHover );
      // 
      // splitContainer3
      // 
      this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
      this.splitContainer3.Location = new System.Drawing.Point( 0, 74 );
      this.splitContainer3.Name = "splitContainer3";
      // 
      // splitContainer3.Panel1
      // 
      this.splitContainer3.Panel1.Controls.Add( this.splitContainer1 );
      // 
      // splitContainer3.Panel2
      // 
      this.splitContainer3.Panel2.Controls.Add( this.lblFrameCount );
      this.splitContainer3.Panel2.Controls.Add( this.lblFPS );
      this.splitContainer3.Panel2.Controls.Add( this.lblExposureTime );
      this.splitContainer3.Panel2.Controls.Add( this.lblLineRate );
      this.splitContainer3.Panel2.Controls.Add( this.lblSerialNumber );
      this.splitContainer3.Panel2.Controls.Add( this.txtSerialNumber );
      this.splitContainer3.Panel2.Controls.Add( this.txtParams );
      this.splitContainer3.Panel2.Controls.Add( this.pictureBox1 );
      this.splitContainer3.Panel2.Controls.Add( this.assemblyVersionChecker1 );
      this.splitContainer3.Size = new System.Drawing.Size( 1024, 544 );
      this.splitContainer3.SplitterDistance = 814;
      this.splitContainer3.TabIndex = 2;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point( 0, 0 );
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add( this.myDisplay );
      this.splitContainer1.Panel1.Controls.Add( this.panelImageDecorators );
      this.splitContainer1.Panel1.Controls.Add( this.panelLightAdjustment );
      this.splitContainer1.Panel1.Controls.Add( this.panelBitMode );
      this.splitContainer1.Panel1.Controls.Add( this.panelReadOutModes );
      this.splitContainer1.Panel1.Controls.Add( this.PanelVDDA );
      this.splitContainer1.Panel1.Controls.Add( this.PanelVDDD );
      this.splitContainer1.Panel1.Controls.Add( this.panelVDDAVDDD );
      this.splitContainer1.Panel1.Controls.Add( this.panelTapSelection );
      this.splitContainer1.Panel1.Controls.Add( this.panelVideoFormat );
      this.splitContainer1.Panel1.Controls.Add( this.panelSaveImages );
      this.splitContainer1.Panel1.Controls.Add( this.panelRegionOfInterest );
      this.splitContainer1.Panel1.Controls.Add( this.panelHeight );
      this.splitContainer1.Panel1.Controls.Add( this.tsImageControl );
      this.splitContainer1.Panel1.Controls.Add( this.btnExpandBottom );
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add( this.splitContainer2 );
      this.splitContainer1.Panel2Collapsed = true;
      this.splitContainer1.Panel2MinSize = 100;
      this.splitContainer1.Size = new System.Drawing.Size( 814, 544 );
      this.splitContainer1.SplitterDistance = 440;
      this.splitContainer1.TabIndex = 0;
      // 
      // myDisplay
      // 
      this.myDisplay.BackColor = System.Drawing.Color.Black;
      this.myDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myDisplay.Location = new System.Drawing.Point( 200, 0 );
      this.myDisplay.Name = "myDisplay";
      this.myDisplay.Size = new System.Drawing.Size( 540, 524 );
      this.myDisplay.TabIndex = 0;
      this.myDisplay.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler( this.myDisplay_DoubleClick );
      // 
      // panelImageDecorators
      // 
      this.panelImageDecorators.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ) );
      this.panelImageDecorators.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelImageDecorators.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelImageDecorators.IntegralHeight = false;
      this.panelImageDecorators.Location = new System.Drawing.Point( 0, 0 );
      this.panelImageDecorators.Name = "panelImageDecorators";
      this.panelImageDecorators.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
      this.panelImageDecorators.Size = new System.Drawing.Size( 200, 524 );
      this.panelImageDecorators.TabIndex = 11;
      this.myToolTip.SetToolTip( this.panelImageDecorators, "Image processing applied to the live image" );
      this.panelImageDecorators.Visible = false;
      this.panelImageDecorators.SelectedIndexChanged += new System.EventHandler( this.panelImageDecorators_SelectedIndexChanged );
      this.panelImageDecorators.MouseClick += new System.Windows.Forms.MouseEventHandler( this.panelImageDecorators_MouseClick );
      // 
      // panelLightAdjustment
      // 
      this.panelLightAdjustment.Controls.Add( this.lblClearLightValue );
      this.panelLightAdjustment.Controls.Add( this.tbClearLightAdjustment );
      this.panelLightAdjustment.Controls.Add( this.label2 );
      this.panelLightAdjustment.Controls.Add( this.lblBlueLightValue );
      this.panelLightAdjustment.Controls.Add( this.tbBlueLightAdjustment );
      this.panelLightAdjustment.Controls.Add( this.label6 );
      this.panelLightAdjustment.Controls.Add( this.lblGreenLightValue );
      this.panelLightAdjustment.Controls.Add( this.tbGreenLightAdjustment );
      this.panelLightAdjustment.Controls.Add( this.label4 );
      this.panelLightAdjustment.Controls.Add( this.lblRedLightValue );
      this.panelLightAdjustment.Controls.Add( this.tbRedLightAdjustment );
      this.panelLightAdjustment.Controls.Add( this.label1 );
      this.panelLightAdjustment.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelLightAdjustment.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelLightAdjustment.Location = new System.Drawing.Point( 0, 0 );
      this.panelLightAdjustment.Name = "panelLightAdjustment";
      this.panelLightAdjustment.Size = new System.Drawing.Size( 200, 524 );
      this.panelLightAdjustment.TabIndex = 10;
      this.panelLightAdjustment.Visible = false;
      // 
      // lblClearLightValue
      // 
      this.lblClearLightValue.Location = new System.Drawing.Point( 155, 238 );
      this.lblClearLightValue.Name = "lblClearLightValue";
      this.lblClearLightValue.Size = new System.Drawing.Size( 35, 20 );
      this.lblClearLightValue.TabIndex = 11;
      this.lblClearLightValue.Text = "0";
      // 
      // tbClearLightAdjustment
      // 
      this.tbClearLightAdjustment.LargeChange = 8;
      this.tbClearLightAdjustment.Location = new System.Drawing.Point( 10, 230 );
      this.tbClearLightAdjustment.Maximum = 127;
      this.tbClearLightAdjustment.Name = "tbClearLightAdjustment";
      this.tbClearLightAdjustment.Size = new System.Drawing.Size( 140, 45 );
      this.tbClearLightAdjustment.TabIndex = 10;
      this.tbClearLightAdjustment.TickFrequency = 8;
      this.tbClearLightAdjustment.KeyUp += new System.Windows.Forms.KeyEventHandler( this.tbClearLightAdjustment_KeyUp );
      this.tbClearLightAdjustment.MouseUp += new System.Windows.Forms.MouseEventHandler( this.tbClearLightAdjustment_MouseUp );
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point( 10, 212 );
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size( 31, 13 );
      this.label2.TabIndex = 9;
      this.label2.Text = "Clear";
      // 
      // lblBlueLightValue
      // 
      this.lblBlueLightValue.Location = new System.Drawing.Point( 155, 168 );
      this.lblBlueLightValue.Name = "lblBlueLightValue";
      this.lblBlueLightValue.Size = new System.Drawing.Size( 35, 20 );
      this.lblBlueLightValue.TabIndex = 8;
      this.lblBlueLightValue.Text = "0";
      // 
      // tbBlueLightAdjustment
      // 
      this.tbBlueLightAdjustment.LargeChange = 8;
      this.tbBlueLightAdjustment.Location = new System.Drawing.Point( 10, 160 );
      this.tbBlueLightAdjustment.Maximum = 127;
      this.tbBlueLightAdjustment.Name = "tbBlueLightAdjustment";
      this.tbBlueLightAdjustment.Size = new System.Drawing.Size( 140, 45 );
      this.tbBlueLightAdjustment.TabIndex = 7;
      this.tbBlueLightAdjustment.TickFrequency = 8;
      this.tbBlueLightAdjustment.KeyUp += new System.Windows.Forms.KeyEventHandler( this.tbBlueLightAdjustment_KeyUp );
      this.tbBlueLightAdjustment.MouseUp += new System.Windows.Forms.MouseEventHandler( this.tbBlueLightAdjustment_MouseUp );
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point( 10, 142 );
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size( 28, 13 );
      this.label6.TabIndex = 6;
      this.label6.Text = "Blue";
      // 
      // lblGreenLightValue
      // 
      this.lblGreenLightValue.Location = new System.Drawing.Point( 155, 98 );
      this.lblGreenLightValue.Name = "lblGreenLightValue";
      this.lblGreenLightValue.Size = new System.Drawing.Size( 35, 20 );
      this.lblGreenLightValue.TabIndex = 5;
      this.lblGreenLightValue.Text = "0";
      // 
      // tbGreenLightAdjustment
      // 
      this.tbGreenLightAdjustment.LargeChange = 8;
      this.tbGreenLightAdjustment.Location = new System.Drawing.Point( 10, 90 );
      this.tbGreenLightAdjustment.Maximum = 127;
      this.tbGreenLightAdjustment.Name = "tbGreenLightAdjustment";
      this.tbGreenLightAdjustment.Size = new System.Drawing.Size( 140, 45 );
      this.tbGreenLightAdjustment.TabIndex = 4;
      this.tbGreenLightAdjustment.TickFrequency = 8;
      this.tbGreenLightAdjustment.KeyUp += new System.Windows.Forms.KeyEventHandler( this.tbGreenLightAdjustment_KeyUp );
      this.tbGreenLightAdjustment.MouseUp += new System.Windows.Forms.MouseEventHandler( this.tbGreenLightAdjustment_MouseUp );
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point( 10, 72 );
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size( 36, 13 );
      this.label4.TabIndex = 3;
      this.label4.Text = "Green";
      // 
      // lblRedLightValue
      // 
      this.lblRedLightValue.Location = new System.Drawing.Point( 155, 28 );
      this.lblRedLightValue.Name = "lblRedLightValue";
      this.lblRedLightValue.Size = new System.Drawing.Size( 35, 20 );
      this.lblRedLightValue.TabIndex = 2;
      this.lblRedLightValue.Text = "0";
      // 
      // tbRedLightAdjustment
      // 
      this.tbRedLightAdjustment.LargeChange = 8;
      this.tbRedLightAdjustment.Location = new System.Drawing.Point( 10, 20 );
      this.tbRedLightAdjustment.Maximum = 127;
      this.tbRedLightAdjustment.Name = "tbRedLightAdjustment";
      this.tbRedLightAdjustment.Size = new System.Drawing.Size( 140, 45 );
      this.tbRedLightAdjustment.TabIndex = 1;
      this.tbRedLightAdjustment.TickFrequency = 8;
      this.tbRedLightAdjustment.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.tbRedLightAdjustment_KeyPress );
      this.tbRedLightAdjustment.MouseUp += new System.Windows.Forms.MouseEventHandler( this.tbRedLightAdjustment_MouseUp );
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point( 10, 2 );
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size( 27, 13 );
      this.label1.TabIndex = 0;
      this.label1.Text = "Red";
      // 
      // panelBitMode
      // 
      this.panelBitMode.Controls.Add( this.rb12Bit );
      this.panelBitMode.Controls.Add( this.rb8bit );
      this.panelBitMode.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelBitMode.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelBitMode.Location = new System.Drawing.Point( 0, 0 );
      this.panelBitMode.Name = "panelBitMode";
      this.panelBitMode.Size = new System.Drawing.Size( 140, 524 );
      this.panelBitMode.TabIndex = 9;
      this.panelBitMode.Visible = false;
      // 
      // rb12Bit
      // 
      this.rb12Bit.AutoSize = true;
      this.rb12Bit.Location = new System.Drawing.Point( 10, 35 );
      this.rb12Bit.Name = "rb12Bit";
      this.rb12Bit.Size = new System.Drawing.Size( 51, 17 );
      this.rb12Bit.TabIndex = 1;
      this.rb12Bit.Text = "12 bit";
      this.rb12Bit.UseVisualStyleBackColor = true;
      this.rb12Bit.CheckedChanged += new System.EventHandler( this.rbPixelModes_CheckedChanged );
      // 
      // rb8bit
      // 
      this.rb8bit.AutoSize = true;
      this.rb8bit.Location = new System.Drawing.Point( 10, 10 );
      this.rb8bit.Name = "rb8bit";
      this.rb8bit.Size = new System.Drawing.Size( 45, 17 );
      this.rb8bit.TabIndex = 0;
      this.rb8bit.Text = "8 bit";
      this.rb8bit.UseVisualStyleBackColor = true;
      this.rb8bit.CheckedChanged += new System.EventHandler( this.rbPixelModes_CheckedChanged );
      // 
      // panelReadOutModes
      // 
      this.panelReadOutModes.Controls.Add( this.rb4TO1 );
      this.panelReadOutModes.Controls.Add( this.rb2TO1 );
      this.panelReadOutModes.Controls.Add( this.rb1TO1 );
      this.panelReadOutModes.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelReadOutModes.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelReadOutModes.Location = new System.Drawing.Point( 0, 0 );
      this.panelReadOutModes.Name = "panelReadOutModes";
      this.panelReadOutModes.Size = new System.Drawing.Size( 140, 524 );
      this.panelReadOutModes.TabIndex = 8;
      this.panelReadOutModes.Visible = false;
      // 
      // rb4TO1
      // 
      this.rb4TO1.AutoSize = true;
      this.rb4TO1.Location = new System.Drawing.Point( 10, 60 );
      this.rb4TO1.Name = "rb4TO1";
      this.rb4TO1.Size = new System.Drawing.Size( 40, 17 );
      this.rb4TO1.TabIndex = 2;
      this.rb4TO1.Text = "4:1";
      this.rb4TO1.UseVisualStyleBackColor = true;
      this.rb4TO1.CheckedChanged += new System.EventHandler( this.rbReadOutModes_CheckedChanged );
      // 
      // rb2TO1
      // 
      this.rb2TO1.AutoSize = true;
      this.rb2TO1.Location = new System.Drawing.Point( 10, 35 );
      this.rb2TO1.Name = "rb2TO1";
      this.rb2TO1.Size = new System.Drawing.Size( 40, 17 );
      this.rb2TO1.TabIndex = 1;
      this.rb2TO1.Text = "2:1";
      this.rb2TO1.UseVisualStyleBackColor = true;
      this.rb2TO1.CheckedChanged += new System.EventHandler( this.rbReadOutModes_CheckedChanged );
      // 
      // rb1TO1
      // 
      this.rb1TO1.AutoSize = true;
      this.rb1TO1.Location = new System.Drawing.Point( 10, 10 );
      this.rb1TO1.Name = "rb1TO1";
      this.rb1TO1.Size = new System.Drawing.Size( 40, 17 );
      this.rb1TO1.TabIndex = 0;
      this.rb1TO1.Text = "1:1";
      this.rb1TO1.UseVisualStyleBackColor = true;
      this.rb1TO1.CheckedChanged += new System.EventHandler( this.rbReadOutModes_CheckedChanged );
      // 
      // PanelVDDA
      // 
      this.PanelVDDA.Controls.Add( this.rb34V );
      this.PanelVDDA.Controls.Add( this.rb33V );
      this.PanelVDDA.Controls.Add( this.rb32V );
      this.PanelVDDA.Dock = System.Windows.Forms.DockStyle.Left;
      this.PanelVDDA.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.PanelVDDA.Location = new System.Drawing.Point( 0, 0 );
      this.PanelVDDA.Name = "PanelVDDA";
      this.PanelVDDA.Size = new System.Drawing.Size( 140, 524 );
      this.PanelVDDA.TabIndex = 7;
      this.PanelVDDA.Visible = false;
      // 
      // rb34V
      // 
      this.rb34V.AutoSize = true;
      this.rb34V.Location = new System.Drawing.Point( 10, 60 );
      this.rb34V.Name = "rb34V";
      this.rb34V.Size = new System.Drawing.Size( 79, 17 );
      this.rb34V.TabIndex = 2;
      this.rb34V.Text = "VDDA 3.4 V";
      this.rb34V.UseVisualStyleBackColor = true;
      this.rb34V.CheckedChanged += new System.EventHandler( this.rbVDDA_CheckedChanged );
      // 
      // rb33V
      // 
      this.rb33V.AutoSize = true;
      this.rb33V.Location = new System.Drawing.Point( 10, 35 );
      this.rb33V.Name = "rb33V";
      this.rb33V.Size = new System.Drawing.Size( 79, 17 );
      this.rb33V.TabIndex = 1;
      this.rb33V.Text = "VDDA 3.3 V";
      this.rb33V.UseVisualStyleBackColor = true;
      this.rb33V.CheckedChanged += new System.EventHandler( this.rbVDDA_CheckedChanged );
      // 
      // rb32V
      // 
      this.rb32V.AutoSize = true;
      this.rb32V.Location = new System.Drawing.Point( 10, 10 );
      this.rb32V.Name = "rb32V";
      this.rb32V.Size = new System.Drawing.Size( 79, 17 );
      this.rb32V.TabIndex = 0;
      this.rb32V.Text = "VDDA 3.2 V";
      this.rb32V.UseVisualStyleBackColor = true;
      this.rb32V.CheckedChanged += new System.EventHandler( this.rbVDDA_CheckedChanged );
      // 
      // PanelVDDD
      // 
      this.PanelVDDD.Controls.Add( this.rb19V );
      this.PanelVDDD.Controls.Add( this.rb18V );
      this.PanelVDDD.Controls.Add( this.rb17V );
      this.PanelVDDD.Dock = System.Windows.Forms.DockStyle.Left;
      this.PanelVDDD.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.PanelVDDD.Location = new System.Drawing.Point( 0, 0 );
      this.PanelVDDD.Name = "PanelVDDD";
      this.PanelVDDD.Size = new System.Drawing.Size( 140, 524 );
      this.PanelVDDD.TabIndex = 6;
      this.PanelVDDD.Visible = false;
      // 
      // rb19V
      // 
      this.rb19V.AutoSize = true;
      this.rb19V.Location = new System.Drawing.Point( 10, 60 );
      this.rb19V.Name = "rb19V";
      this.rb19V.Size = new System.Drawing.Size( 80, 17 );
      this.rb19V.TabIndex = 2;
      this.rb19V.Text = "VDDD 1.9 V";
      this.rb19V.UseVisualStyleBackColor = true;
      this.rb19V.CheckedChanged += new System.EventHandler( this.rbVDDD_CheckedChanged );
      // 
      // rb18V
      // 
      this.rb18V.AutoSize = true;
      this.rb18V.Location = new System.Drawing.Point( 10, 35 );
      this.rb18V.Name = "rb18V";
      this.rb18V.Size = new System.Drawing.Size( 80, 17 );
      this.rb18V.TabIndex = 1;
      this.rb18V.Text = "VDDD 1.8 V";
      this.rb18V.UseVisualStyleBackColor = true;
      this.rb18V.CheckedChanged += new System.EventHandler( this.rbVDDD_CheckedChanged );
      // 
      // rb17V
      // 
      this.rb17V.AutoSize = true;
      this.rb17V.Location = new System.Drawing.Point( 10, 10 );
      this.rb17V.Name = "rb17V";
      this.rb17V.Size = new System.Drawing.Size( 80, 17 );
      this.rb17V.TabIndex = 0;
      this.rb17V.Text = "VDDD 1.7 V";
      this.rb17V.UseVisualStyleBackColor = true;
      this.rb17V.CheckedChanged += new System.EventHandler( this.rbVDDD_CheckedChanged );
      // 
      // panelVDDAVDDD
      // 
      this.panelVDDAVDDD.Controls.Add( this.rb19V34V );
      this.panelVDDAVDDD.Controls.Add( this.rb18V33V );
      this.panelVDDAVDDD.Controls.Add( this.rb17V32V );
      this.panelVDDAVDDD.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelVDDAVDDD.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelVDDAVDDD.Location = new System.Drawing.Point( 0, 0 );
      this.panelVDDAVDDD.Name = "panelVDDAVDDD";
      this.panelVDDAVDDD.Size = new System.Drawing.Size( 160, 524 );
      this.panelVDDAVDDD.TabIndex = 5;
      this.panelVDDAVDDD.Visible = false;
      // 
      // rb19V34V
      // 
      this.rb19V34V.AutoSize = true;
      this.rb19V34V.Location = new System.Drawing.Point( 10, 60 );
      this.rb19V34V.Name = "rb19V34V";
      this.rb19V34V.Size = new System.Drawing.Size( 88, 17 );
      this.rb19V34V.TabIndex = 2;
      this.rb19V34V.Text = "1.9 V / 3.4 V";
      this.myToolTip.SetToolTip( this.rb19V34V, "VDDD / VDDA" );
      this.rb19V34V.UseVisualStyleBackColor = true;
      this.rb19V34V.CheckedChanged += new System.EventHandler( this.rbVDDDVDDA_CheckedChanged );
      // 
      // rb18V33V
      // 
      this.rb18V33V.AutoSize = true;
      this.rb18V33V.Location = new System.Drawing.Point( 10, 35 );
      this.rb18V33V.Name = "rb18V33V";
      this.rb18V33V.Size = new System.Drawing.Size( 88, 17 );
      this.rb18V33V.TabIndex = 1;
      this.rb18V33V.Text = "1.8 V / 3.3 V";
      this.myToolTip.SetToolTip( this.rb18V33V, "VDDD / VDDA" );
      this.rb18V33V.UseVisualStyleBackColor = true;
      this.rb18V33V.CheckedChanged += new System.EventHandler( this.rbVDDDVDDA_CheckedChanged );
      // 
      // rb17V32V
      // 
      this.rb17V32V.AutoSize = true;
      this.rb17V32V.Location = new System.Drawing.Point( 10, 10 );
      this.rb17V32V.Name = "rb17V32V";
      this.rb17V32V.Size = new System.Drawing.Size( 88, 17 );
      this.rb17V32V.TabIndex = 0;
      this.rb17V32V.Text = "1.7 V / 3.2 V";
      this.myToolTip.SetToolTip( this.rb17V32V, "VDDD / VDDA" );
      this.rb17V32V.UseVisualStyleBackColor = true;
      this.rb17V32V.CheckedChanged += new System.EventHandler( this.rbVDDDVDDA_CheckedChanged );
      // 
      // panelTapSelection
      // 
      this.panelTapSelection.Controls.Add( this.rbBTM );
      this.panelTapSelection.Controls.Add( this.rbTop );
      this.panelTapSelection.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelTapSelection.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelTapSelection.Location = new System.Drawing.Point( 0, 0 );
      this.panelTapSelection.Name = "panelTapSelection";
      this.panelTapSelection.Size = new System.Drawing.Size( 140, 524 );
      this.panelTapSelection.TabIndex = 4;
      this.panelTapSelection.Visible = false;
      // 
      // rbBTM
      // 
      this.rbBTM.AutoSize = true;
      this.rbBTM.Location = new System.Drawing.Point( 10, 35 );
      this.rbBTM.Name = "rbBTM";
      this.rbBTM.Size = new System.Drawing.Size( 58, 17 );
      this.rbBTM.TabIndex = 1;
      this.rbBTM.Text = "Bottom";
      this.rbBTM.UseVisualStyleBackColor = true;
      this.rbBTM.CheckedChanged += new System.EventHandler( this.rbTop_CheckedChanged );
      // 
      // rbTop
      // 
      this.rbTop.AutoSize = true;
      this.rbTop.Location = new System.Drawing.Point( 10, 10 );
      this.rbTop.Name = "rbTop";
      this.rbTop.Size = new System.Drawing.Size( 44, 17 );
      this.rbTop.TabIndex = 0;
      this.rbTop.Text = "Top";
      this.rbTop.UseVisualStyleBackColor = true;
      this.rbTop.CheckedChanged += new System.EventHandler( this.rbTop_CheckedChanged );
      // 
      // panelVideoFormat
      // 
      this.panelVideoFormat.Controls.Add( this.btnRecord );
      this.panelVideoFormat.Controls.Add( this.rbAvi );
      this.panelVideoFormat.Controls.Add( this.rbAwVideo );
      this.panelVideoFormat.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelVideoFormat.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelVideoFormat.Location = new System.Drawing.Point( 0, 0 );
      this.panelVideoFormat.Name = "panelVideoFormat";
      this.panelVideoFormat.Size = new System.Drawing.Size( 140, 524 );
      this.panelVideoFormat.TabIndex = 3;
      this.panelVideoFormat.Visible = false;
      // 
      // btnRecord
      // 
      this.btnRecord.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnRecord.Location = new System.Drawing.Point( 10, 65 );
      this.btnRecord.Name = "btnRecord";
      this.btnRecord.Size = new System.Drawing.Size( 110, 27 );
      this.btnRecord.TabIndex = 2;
      this.btnRecord.Text = "Capture";
      this.myToolTip.SetToolTip( this.btnRecord, "Start or stop recording" );
      this.btnRecord.UseVisualStyleBackColor = true;
      this.btnRecord.Click += new System.EventHandler( this.btnRecord_Click );
      // 
      // rbAvi
      // 
      this.rbAvi.AutoSize = true;
      this.rbAvi.Location = new System.Drawing.Point( 10, 35 );
      this.rbAvi.Name = "rbAvi";
      this.rbAvi.Size = new System.Drawing.Size( 42, 17 );
      this.rbAvi.TabIndex = 1;
      this.rbAvi.Text = "AVI";
      this.rbAvi.UseVisualStyleBackColor = true;
      // 
      // rbAwVideo
      // 
      this.rbAwVideo.AutoSize = true;
      this.rbAwVideo.Checked = true;
      this.rbAwVideo.Location = new System.Drawing.Point( 10, 10 );
      this.rbAwVideo.Name = "rbAwVideo";
      this.rbAwVideo.Size = new System.Drawing.Size( 68, 17 );
      this.rbAwVideo.TabIndex = 0;
      this.rbAwVideo.TabStop = true;
      this.rbAwVideo.Text = "AwVideo";
      this.rbAwVideo.UseVisualStyleBackColor = true;
      // 
      // panelSaveImages
      // 
      this.panelSaveImages.Controls.Add( this.btnCapture );
      this.panelSaveImages.Controls.Add( this.rdbSaveAsPGMCSV );
      this.panelSaveImages.Controls.Add( this.rdbSaveAsPGM );
      this.panelSaveImages.Controls.Add( this.btnOutFolder );
      this.panelSaveImages.Controls.Add( this.txtOutFolder );
      this.panelSaveImages.Controls.Add( this.lblOutFolder );
      this.panelSaveImages.Controls.Add( this.nudNumImages );
      this.panelSaveImages.Controls.Add( this.lblNumImages );
      this.panelSaveImages.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelSaveImages.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelSaveImages.Location = new System.Drawing.Point( 0, 0 );
      this.panelSaveImages.Name = "panelSaveImages";
      this.panelSaveImages.Size = new System.Drawing.Size( 200, 524 );
      this.panelSaveImages.TabIndex = 2;
      this.panelSaveImages.Visible = false;
      // 
      // btnCapture
      // 
      this.btnCapture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnCapture.Location = new System.Drawing.Point( 10, 160 );
      this.btnCapture.Name = "btnCapture";
      this.btnCapture.Size = new System.Drawing.Size( 110, 27 );
      this.btnCapture.TabIndex = 7;
      this.btnCapture.Text = "Capture";
      this.myToolTip.SetToolTip( this.btnCapture, "Capture the images into the folder" );
      this.btnCapture.UseVisualStyleBackColor = true;
      this.btnCapture.Click += new System.EventHandler( this.btnCapture_Click );
      // 
      // rdbSaveAsPGMCSV
      // 
      this.rdbSaveAsPGMCSV.AutoSize = true;
      this.rdbSaveAsPGMCSV.Location = new System.Drawing.Point( 10, 130 );
      this.rdbSaveAsPGMCSV.Name = "rdbSaveAsPGMCSV";
      this.rdbSaveAsPGMCSV.Size = new System.Drawing.Size( 82, 17 );
      this.rdbSaveAsPGMCSV.TabIndex = 6;
      this.rdbSaveAsPGMCSV.Text = "PGM + CSV";
      this.rdbSaveAsPGMCSV.UseVisualStyleBackColor = true;
      // 
      // rdbSaveAsPGM
      // 
      this.rdbSaveAsPGM.AutoSize = true;
      this.rdbSaveAsPGM.Checked = true;
      this.rdbSaveAsPGM.Location = new System.Drawing.Point( 10, 107 );
      this.rdbSaveAsPGM.Name = "rdbSaveAsPGM";
      this.rdbSaveAsPGM.Size = new System.Drawing.Size( 48, 17 );
      this.rdbSaveAsPGM.TabIndex = 5;
      this.rdbSaveAsPGM.TabStop = true;
      this.rdbSaveAsPGM.Text = "PGM";
      this.rdbSaveAsPGM.UseVisualStyleBackColor = true;
      // 
      // btnOutFolder
      // 
      this.btnOutFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnOutFolder.Location = new System.Drawing.Point( 160, 73 );
      this.btnOutFolder.Name = "btnOutFolder";
      this.btnOutFolder.Size = new System.Drawing.Size( 30, 22 );
      this.btnOutFolder.TabIndex = 4;
      this.btnOutFolder.Text = "...";
      this.myToolTip.SetToolTip( this.btnOutFolder, "Choose the output folder" );
      this.btnOutFolder.UseVisualStyleBackColor = true;
      this.btnOutFolder.Click += new System.EventHandler( this.btnOutFolder_Click );
      // 
      // txtOutFolder
      // 
      this.txtOutFolder.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ) );
      this.txtOutFolder.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.txtOutFolder.Location = new System.Drawing.Point( 10, 74 );
      this.txtOutFolder.Name = "txtOutFolder";
      this.txtOutFolder.Size = new System.Drawing.Size( 145, 20 );
      this.txtOutFolder.TabIndex = 3;
      // 
      // lblOutFolder
      // 
      this.lblOutFolder.AutoSize = true;
      this.lblOutFolder.Location = new System.Drawing.Point( 10, 56 );
      this.lblOutFolder.Name = "lblOutFolder";
      this.lblOutFolder.Size = new System.Drawing.Size( 71, 13 );
      this.lblOutFolder.TabIndex = 2;
      this.lblOutFolder.Text = "Output folder:";
      // 
      // nudNumImages
      // 
      this.nudNumImages.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ) );
      this.nudNumImages.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.nudNumImages.Location = new System.Drawing.Point( 10, 26 );
      this.nudNumImages.Maximum = new decimal( new int[] {
            1000,
            0,
            0,
            0} );
      this.nudNumImages.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
      this.nudNumImages.Name = "nudNumImages";
      this.nudNumImages.Size = new System.Drawing.Size( 80, 20 );
      this.nudNumImages.TabIndex = 1;
      this.nudNumImages.Value = new decimal( new int[] {
            10,
            0,
            0,
            0} );
      // 
      // lblNumImages
      // 
      this.lblNumImages.AutoSize = true;
      this.lblNumImages.Location = new System.Drawing.Point( 10, 8 );
      this.lblNumImages.Name = "lblNumImages";
      this.lblNumImages.Size = new System.Drawing.Size( 92, 13 );
      this.lblNumImages.TabIndex = 0;
      this.lblNumImages.Text = "Number of images:";
      // 
      // panelRegionOfInterest
      // 
      this.panelRegionOfInterest.Controls.Add( this.btnResetRegionOfInterest );
      this.panelRegionOfInterest.Controls.Add( this.nudLength );
      this.panelRegionOfInterest.Controls.Add( this.label10 );
      this.panelRegionOfInterest.Controls.Add( this.nudXMin );
      this.panelRegionOfInterest.Controls.Add( this.label8 );
      this.panelRegionOfInterest.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelRegionOfInterest.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelRegionOfInterest.Location = new System.Drawing.Point( 0, 0 );
      this.panelRegionOfInterest.Name = "panelRegionOfInterest";
      this.panelRegionOfInterest.Size = new System.Drawing.Size( 140, 524 );
      this.panelRegionOfInterest.TabIndex = 1;
      this.panelRegionOfInterest.Visible = false;
      // 
      // btnResetRegionOfInterest
      // 
      this.btnResetRegionOfInterest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnResetRegionOfInterest.Location = new System.Drawing.Point( 10, 105 );
      this.btnResetRegionOfInterest.Name = "btnResetRegionOfInterest";
      this.btnResetRegionOfInterest.Size = new System.Drawing.Size( 110, 27 );
      this.btnResetRegionOfInterest.TabIndex = 4;
      this.btnResetRegionOfInterest.Text = "Full width";
      this.myToolTip.SetToolTip( this.btnResetRegionOfInterest, "Reset the region to the full sensor width" );
      this.btnResetRegionOfInterest.UseVisualStyleBackColor = true;
      this.btnResetRegionOfInterest.Click += new System.EventHandler( this.btnResetRegionOfInterest_Click );
      // 
      // nudLength
      // 
      this.nudLength.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ) );
      this.nudLength.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.nudLength.Location = new System.Drawing.Point( 10, 74 );
      this.nudLength.Maximum = new decimal( new int[] {
            65535,
            0,
            0,
            0} );
      this.nudLength.Name = "nudLength";
      this.nudLength.Size = new System.Drawing.Size( 110, 20 );
      this.nudLength.TabIndex = 3;
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point( 10, 56 );
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size( 43, 13 );
      this.label10.TabIndex = 2;
      this.label10.Text = "Length:";
      // 
      // nudXMin
      // 
      this.nudXMin.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ) );
      this.nudXMin.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.nudXMin.Location = new System.Drawing.Point( 10, 26 );
      this.nudXMin.Maximum = new decimal( new int[] {
            65535,
            0,
            0,
            0} );
      this.nudXMin.Name = "nudXMin";
      this.nudXMin.Size = new System.Drawing.Size( 110, 20 );
      this.nudXMin.TabIndex = 1;
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point( 10, 8 );
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size( 57, 13 );
      this.label8.TabIndex = 0;
      this.label8.Text = "First pixel:";
      // 
      // panelHeight
      // 
      this.panelHeight.Controls.Add( this.nudHeight );
      this.panelHeight.Controls.Add( this.labelLines );
      this.panelHeight.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelHeight.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.panelHeight.Location = new System.Drawing.Point( 0, 0 );
      this.panelHeight.Name = "panelHeight";
      this.panelHeight.Size = new System.Drawing.Size( 140, 524 );
      this.panelHeight.TabIndex = 0;
      this.panelHeight.Visible = false;
      // 
      // nudHeight
      // 
      this.nudHeight.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ) );
      this.nudHeight.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.nudHeight.Increment = new decimal( new int[] {
            2,
            0,
            0,
            0} );
      this.nudHeight.Location = new System.Drawing.Point( 10, 26 );
      this.nudHeight.Maximum = new decimal( new int[] {
            8192,
            0,
            0,
            0} );
      this.nudHeight.Minimum = new decimal( new int[] {
            2,
            0,
            0,
            0} );
      this.nudHeight.Name = "nudHeight";
      this.nudHeight.Size = new System.Drawing.Size( 110, 20 );
      this.nudHeight.TabIndex = 1;
      this.myToolTip.SetToolTip( this.nudHeight, "Ctrl+Up / Ctrl+Down" );
      this.nudHeight.Value = new decimal( new int[] {
            2,
            0,
            0,
            0} );
      // 
      // labelLines
      // 
      this.labelLines.AutoSize = true;
      this.labelLines.Location = new System.Drawing.Point( 10, 8 );
      this.labelLines.Name = "labelLines";
      this.labelLines.Size = new System.Drawing.Size( 35, 13 );
      this.labelLines.TabIndex = 0;
      this.labelLines.Text = "Lines:";
      // 
      // tsImageControl
      // 
      this.tsImageControl.Dock = System.Windows.Forms.DockStyle.Right;
      this.tsImageControl.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.tsImageControl.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.btnZoomIn,
            this.btnZoomOut,
            this.btnMaxLineRate} );
      this.tsImageControl.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
      this.tsImageControl.Location = new System.Drawing.Point( 740, 0 );
      this.tsImageControl.Name = "tsImageControl";
      this.tsImageControl.Size = new System.Drawing.Size( 74, 524 );
      this.tsImageControl.TabIndex = 12;
      this.tsImageControl.Text = "Image";
      // 
      // btnZoomIn
      // 
      this.btnZoomIn.Image = global::_4lsopalkellyviewer.Properties.Resources.Zoom_In_26;
      this.btnZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnZoomIn.Name = "btnZoomIn";
      this.btnZoomIn.Size = new System.Drawing.Size( 71, 35 );
      this.btnZoomIn.Text = "Zoom in";
      this.btnZoomIn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.btnZoomIn.ToolTipText = "Zoom in (Ctrl++)";
      this.btnZoomIn.Click += new System.EventHandler( this.btnZoomIn_Click );
      // 
      // btnZoomOut
      // 
      this.btnZoomOut.Image = global::_4lsopalkellyviewer.Properties.Resources.Zoom_Out_26;
      this.btnZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnZoomOut.Name = "btnZoomOut";
      this.btnZoomOut.Size = new System.Drawing.Size( 71, 35 );
      this.btnZoomOut.Text = "Zoom out";
      this.btnZoomOut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.btnZoomOut.ToolTipText = "Zoom out (Ctrl+-)";
      this.btnZoomOut.Click += new System.EventHandler( this.btnZoomOut_Click );
      // 
      // btnMaxLineRate
      // 
      this.btnMaxLineRate.Image = global::_4lsopalkellyviewer.Properties.Resources.fast;
      this.btnMaxLineRate.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnMaxLineRate.Name = "btnMaxLineRate";
      this.btnMaxLineRate.Size = new System.Drawing.Size( 71, 35 );
      this.btnMaxLineRate.Text = "Max rate";
      this.btnMaxLineRate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.btnMaxLineRate.ToolTipText = "Maximum line rate on or off";
      this.btnMaxLineRate.Click += new System.EventHandler( this.btnMaxLineRate_Click );
      // 
      // btnExpandBottom
      // 
      this.btnExpandBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.btnExpandBottom.FlatAppearance.BorderSize = 0;
      this.btnExpandBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnExpandBottom.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.btnExpandBottom.Image = global::_4lsopalkellyviewer.Properties.Resources.iconfinder_Arrow_arrow_up_chevron_chevron_up_up_previous_user_interface_4567712;
      this.btnExpandBottom.Location = new System.Drawing.Point( 0, 524 );
      this.btnExpandBottom.Name = "btnExpandBottom";
      this.btnExpandBottom.Size = new System.Drawing.Size( 814, 20 );
      this.btnExpandBottom.TabIndex = 13;
      this.btnExpandBottom.Text = "Line plots";
      this.btnExpandBottom.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.myToolTip.SetToolTip( this.btnExpandBottom, "Show or hide the line plots and histograms" );
      this.btnExpandBottom.UseVisualStyleBackColor = true;
      this.btnExpandBottom.Click += new System.EventHandler( this.btnExpandBottom_Click );
      // 
      // splitContainer2
      // 
      this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer2.Location = new System.Drawing.Point( 0, 0 );
      this.splitContainer2.Name = "splitContainer2";
      // 
      // splitContainer2.Panel1
      // 
      this.splitContainer2.Panel1.Controls.Add( this.CustomPanel1 );
      // 
      // splitContainer2.Panel2
      // 
      this.splitContainer2.Panel2.Controls.Add( this.CustomPanel2 );
      this.splitContainer2.Size = new System.Drawing.Size( 814, 180 );
      this.splitContainer2.SplitterDistance = 570;
      this.splitContainer2.TabIndex = 0;
      // 
      // CustomPanel1
      // 
      this.CustomPanel1.Controls.Add( this.tableLayoutPanel1 );
      this.CustomPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.CustomPanel1.Location = new System.Drawing.Point( 0, 0 );
      this.CustomPanel1.Name = "CustomPanel1";
      this.CustomPanel1.Padding = new System.Windows.Forms.Padding( 3 );
      this.CustomPanel1.Size = new System.Drawing.Size( 570, 180 );
      this.CustomPanel1.TabIndex = 0;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
      this.tableLayoutPanel1.Controls.Add( this.linePlot0, 0, 0 );
      this.tableLayoutPanel1.Controls.Add( this.linePlot1, 0, 1 );
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point( 3, 3 );
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
      this.tableLayoutPanel1.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
      this.tableLayoutPanel1.Size = new System.Drawing.Size( 564, 174 );
      this.tableLayoutPanel1.TabIndex = 0;
      // 
      // linePlot0
      // 
      this.linePlot0.AlternateBackColor = System.Drawing.Color.Black;
      this.linePlot0.BackColor = System.Drawing.Color.Black;
      this.linePlot0.ContextMenuStrip = this.linePlotCtxMenu;
      this.linePlot0.Dock = System.Windows.Forms.DockStyle.Fill;
      this.linePlot0.Font = new System.Drawing.Font( "Calibri", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.linePlot0.ForeColor = System.Drawing.Color.SteelBlue;
      this.linePlot0.GridColor = System.Drawing.Color.Gray;
      this.linePlot0.Location = new System.Drawing.Point( 3, 3 );
      this.linePlot0.Name = "linePlot0";
      this.linePlot0.ShowMouseXYPosition = true;
      this.linePlot0.Size = new System.Drawing.Size( 558, 81 );
      this.linePlot0.TabIndex = 0;
      this.linePlot0.Tag = "line0";
      this.linePlot0.Text = "Line 0";
      this.linePlot0.XAxis.Color = System.Drawing.Color.White;
      this.linePlot0.YAxis.Color = System.Drawing.Color.White;
      this.linePlot0.MouseDownCoordinates += new Ralveto.Controls.Charting.Events.MouseDownCoordinatesEventHandler( this.linePlot_MouseDownCoordinates );
      // 
      // linePlotCtxMenu
      // 
      this.linePlotCtxMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.autoScaleYAxisToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveImageToolStripMenuItem} );
      this.linePlotCtxMenu.Name = "linePlotCtxMenu";
      this.linePlotCtxMenu.Size = new System.Drawing.Size( 171, 70 );
      // 
      // autoScaleYAxisToolStripMenuItem
      // 
      this.autoScaleYAxisToolStripMenuItem.Image = global::_4lsopalkellyviewer.Properties.Resources.check;
      this.autoScaleYAxisToolStripMenuItem.Name = "autoScaleYAxisToolStripMenuItem";
      this.autoScaleYAxisToolStripMenuItem.Size = new System.Drawing.Size( 170, 22 );
      this.autoScaleYAxisToolStripMenuItem.Text = "Auto scale Y axis";
      this.autoScaleYAxisToolStripMenuItem.Click += new System.EventHandler( this.autoScaleYAxisToolStripMenuItem_Click );
      // 
      // saveToolStripMenuItem
      // 
      this.saveToolStripMenuItem.Image = global::_4lsopalkellyviewer.Properties.Resources.save_as;
      this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
      this.saveToolStripMenuItem.Size = new System.Drawing.Size( 170, 22 );
      this.saveToolStripMenuItem.Text = "Save plot...";
      this.saveToolStripMenuItem.Click += new System.EventHandler( this.savePlotMenuItem_Click );
      // 
      // saveImageToolStripMenuItem
      // 
      this.saveImageToolStripMenuItem.Image = global::_4lsopalkellyviewer.Properties.Resources.imagebtn;
      this.saveImageToolStripMenuItem.Name = "saveImageToolStripMenuItem";
      this.saveImageToolStripMenuItem.Size = new System.Drawing.Size( 170, 22 );
      this.saveImageToolStripMenuItem.Text = "Save image line...";
      this.saveImageToolStripMenuItem.Click += new System.EventHandler( this.saveImagePlotMenuItem_Click );
      // 
      // linePlot1
      // 
      this.linePlot1.AlternateBackColor = System.Drawing.Color.Black;
      this.linePlot1.BackColor = System.Drawing.Color.Black;
      this.linePlot1.ContextMenuStrip = this.linePlotCtxMenu;
      this.linePlot1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.linePlot1.Font = new System.Drawing.Font( "Calibri", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.linePlot1.ForeColor = System.Drawing.Color.SteelBlue;
      this.linePlot1.GridColor = System.Drawing.Color.Gray;
      this.linePlot1.Location = new System.Drawing.Point( 3, 90 );
      this.linePlot1.Name = "linePlot1";
      this.linePlot1.ShowMouseXYPosition = true;
      this.linePlot1.Size = new System.Drawing.Size( 558, 81 );
      this.linePlot1.TabIndex = 1;
      this.linePlot1.Tag = "line1";
      this.linePlot1.Text = "Line 1";
      this.linePlot1.XAxis.Color = System.Drawing.Color.White;
      this.linePlot1.YAxis.Color = System.Drawing.Color.White;
      this.linePlot1.MouseDownCoordinates += new Ralveto.Controls.Charting.Events.MouseDownCoordinatesEventHandler( this.linePlot_MouseDownCoordinates );
      // 
      // CustomPanel2
      // 
      this.CustomPanel2.Controls.Add( this.tableLayoutPanel2 );
      this.CustomPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.CustomPanel2.Location = new System.Drawing.Point( 0, 0 );
      this.CustomPanel2.Name = "CustomPanel2";
      this.CustomPanel2.Padding = new System.Windows.Forms.Padding( 3 );
      this.CustomPanel2.Size = new System.Drawing.Size( 240, 180 );
      this.CustomPanel2.TabIndex = 0;
      // 
      // tableLayoutPanel2
      // 
      this.tableLayoutPanel2.ColumnCount = 1;
      this.tableLayoutPanel2.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
      this.tableLayoutPanel2.Controls.Add( this.histogramPlot0, 0, 0 );
      this.tableLayoutPanel2.Controls.Add( this.histogramPlot1, 0, 1 );
      this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel2.Location = new System.Drawing.Point( 3, 3 );
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      this.tableLayoutPanel2.RowCount = 2;
      this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
      this.tableLayoutPanel2.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
      this.tableLayoutPanel2.Size = new System.Drawing.Size( 234, 174 );
      this.tableLayoutPanel2.TabIndex = 0;
      // 
      // histogramPlot0
      // 
      this.histogramPlot0.AlternateBackColor = System.Drawing.Color.Black;
      this.histogramPlot0.BackColor = System.Drawing.Color.Black;
      this.histogramPlot0.ContextMenuStrip = this.histogramCtxMenu;
      this.histogramPlot0.Dock = System.Windows.Forms.DockStyle.Fill;
      this.histogramPlot0.Font = new System.Drawing.Font( "Calibri", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.histogramPlot0.ForeColor = System.Drawing.Color.SteelBlue;
      this.histogramPlot0.GridColor = System.Drawing.Color.Gray;
      this.histogramPlot0.Location = new System.Drawing.Point( 3, 3 );
      this.histogramPlot0.Name = "histogramPlot0";
      this.histogramPlot0.ShowMouseXYPosition = true;
      this.histogramPlot0.Size = new System.Drawing.Size( 228, 81 );
      this.histogramPlot0.TabIndex = 0;
      this.histogramPlot0.Tag = "line0";
      this.histogramPlot0.Text = "Histogram 0";
      this.histogramPlot0.XAxis.Color = System.Drawing.Color.White;
      this.histogramPlot0.YAxis.Color = System.Drawing.Color.White;
      // 
      // histogramCtxMenu
      // 
      this.histogramCtxMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2} );
      this.histogramCtxMenu.Name = "histogramCtxMenu";
      this.histogramCtxMenu.Size = new System.Drawing.Size( 171, 48 );
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Image = global::_4lsopalkellyviewer.Properties.Resources.save_as;
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new System.Drawing.Size( 170, 22 );
      this.toolStripMenuItem1.Text = "Save plot...";
      this.toolStripMenuItem1.Click += new System.EventHandler( this.savePlotMenuItem_Click );
      // 
      // toolStripMenuItem2
      // 
      this.toolStripMenuItem2.Image = global::_4lsopalkellyviewer.Properties.Resources.imagebtn;
      this.toolStripMenuItem2.Name = "toolStripMenuItem2";
      this.toolStripMenuItem2.Size = new System.Drawing.Size( 170, 22 );
      this.toolStripMenuItem2.Text = "Save image line...";
      this.toolStripMenuItem2.Click += new System.EventHandler( this.saveImagePlotMenuItem_Click );
      // 
      // histogramPlot1
      // 
      this.histogramPlot1.AlternateBackColor = System.Drawing.Color.Black;
      this.histogramPlot1.BackColor = System.Drawing.Color.Black;
      this.histogramPlot1.ContextMenuStrip = this.histogramCtxMenu;
      this.histogramPlot1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.histogramPlot1.Font = new System.Drawing.Font( "Calibri", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.histogramPlot1.ForeColor = System.Drawing.Color.SteelBlue;
      this.histogramPlot1.GridColor = System.Drawing.Color.Gray;
      this.histogramPlot1.Location = new System.Drawing.Point( 3, 90 );
      this.histogramPlot1.Name = "histogramPlot1";
      this.histogramPlot1.ShowMouseXYPosition = true;
      this.histogramPlot1.Size = new System.Drawing.Size( 228, 81 );
      this.histogramPlot1.TabIndex = 1;
      this.histogramPlot1.Tag = "line1";
      this.histogramPlot1.Text = "Histogram 1";
      this.histogramPlot1.XAxis.Color = System.Drawing.Color.White;
      this.histogramPlot1.YAxis.Color = System.Drawing.Color.White;
      // 
      // lblFrameCount
      // 
      this.lblFrameCount.AutoSize = true;
      this.lblFrameCount.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.lblFrameCount.Location = new System.Drawing.Point( 10, 10 );
      this.lblFrameCount.Name = "lblFrameCount";
      this.lblFrameCount.Size = new System.Drawing.Size( 48, 13 );
      this.lblFrameCount.TabIndex = 0;
      this.lblFrameCount.Text = "Frame: 0";
      // 
      // lblFPS
      // 
      this.lblFPS.AutoSize = true;
      this.lblFPS.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.lblFPS.Location = new System.Drawing.Point( 10, 30 );
      this.lblFPS.Name = "lblFPS";
      this.lblFPS.Size = new System.Drawing.Size( 89, 13 );
      this.lblFPS.TabIndex = 1;
      this.lblFPS.Text = "0.00 system FPS";
      // 
      // lblExposureTime
      // 
      this.lblExposureTime.AutoSize = true;
      this.lblExposureTime.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.lblExposureTime.Location = new System.Drawing.Point( 10, 50 );
      this.lblExposureTime.Name = "lblExposureTime";
      this.lblExposureTime.Size = new System.Drawing.Size( 82, 13 );
      this.lblExposureTime.TabIndex = 2;
      this.lblExposureTime.Text = "0.000 Exp (µs)";
      // 
      // lblLineRate
      // 
      this.lblLineRate.AutoSize = true;
      this.lblLineRate.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.lblLineRate.Location = new System.Drawing.Point( 10, 70 );
      this.lblLineRate.Name = "lblLineRate";
      this.lblLineRate.Size = new System.Drawing.Size( 104, 13 );
      this.lblLineRate.TabIndex = 3;
      this.lblLineRate.Text = "0.00 Line rate (Hz)";
      // 
      // lblSerialNumber
      // 
      this.lblSerialNumber.AutoSize = true;
      this.lblSerialNumber.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.lblSerialNumber.Location = new System.Drawing.Point( 10, 110 );
      this.lblSerialNumber.Name = "lblSerialNumber";
      this.lblSerialNumber.Size = new System.Drawing.Size( 74, 13 );
      this.lblSerialNumber.TabIndex = 4;
      this.lblSerialNumber.Text = "Serial number:";
      // 
      // txtSerialNumber
      // 
      this.txtSerialNumber.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.txtSerialNumber.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ) );
      this.txtSerialNumber.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.txtSerialNumber.Location = new System.Drawing.Point( 10, 128 );
      this.txtSerialNumber.Name = "txtSerialNumber";
      this.txtSerialNumber.Size = new System.Drawing.Size( 186, 20 );
      this.txtSerialNumber.TabIndex = 5;
      this.myToolTip.SetToolTip( this.txtSerialNumber, "Serial number of the sensor, used in file names and test reports" );
      // 
      // txtParams
      // 
      this.txtParams.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.txtParams.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ), ( (int)( ( (byte)( 35 ) ) ) ) );
      this.txtParams.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.txtParams.Location = new System.Drawing.Point( 10, 160 );
      this.txtParams.Multiline = true;
      this.txtParams.Name = "txtParams";
      this.txtParams.ReadOnly = true;
      this.txtParams.Size = new System.Drawing.Size( 186, 60 );
      this.txtParams.TabIndex = 6;
      this.txtParams.TabStop = false;
      this.myToolTip.SetToolTip( this.txtParams, "Test script of the selected sensor" );
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
      this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
      this.pictureBox1.Image = global::_4lsopalkellyviewer.Properties.Resources.logo_s_white;
      this.pictureBox1.Location = new System.Drawing.Point( 10, 435 );
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size( 64, 61 );
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.pictureBox1.TabIndex = 7;
      this.pictureBox1.TabStop = false;
      // 
      // assemblyVersionChecker1
      // 
      this.assemblyVersionChecker1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.assemblyVersionChecker1.ForeColor = System.Drawing.Color.WhiteSmoke;
      this.assemblyVersionChecker1.Location = new System.Drawing.Point( 0, 504 );
      this.assemblyVersionChecker1.Name = "assemblyVersionChecker1";
      this.assemblyVersionChecker1.Size = new System.Drawing.Size( 206, 40 );
      this.assemblyVersionChecker1.TabIndex = 8;
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 64 ) ) ) ), ( (int)( ( (byte)( 64 ) ) ) ), ( (int)( ( (byte)( 64 ) ) ) ) );
      this.ClientSize = new System.Drawing.Size( 1024, 640 );
      this.Controls.Add( this.splitContainer3 );
      this.Controls.Add( this.toolStripContainer );
      this.Controls.Add( this.statusStrip );
      this.Controls.Add( this.menuStrip1 );
      this.MainMenuStrip = this.menuStrip1;
      this.MinimumSize = new System.Drawing.Size( 800, 560 );
      this.Name = "MainForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "4LS Viewer";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.MainForm_Closing );
      this.Load += new System.EventHandler( this.MainForm_Load );
      this.menuStrip1.ResumeLayout( false );
      this.menuStrip1.PerformLayout();
      this.toolStripContainer.ResumeLayout( false );
      this.toolStripContainer.PerformLayout();
      this.toolStrip5.ResumeLayout( false );
      this.toolStrip5.PerformLayout();
      this.toolStrip1.ResumeLayout( false );
      this.toolStrip1.PerformLayout();
      this.toolStrip3.ResumeLayout( false );
      this.toolStrip3.PerformLayout();
      this.tsUserTogglePanels.ResumeLayout( false );
      this.tsUserTogglePanels.PerformLayout();
      this.toolStrip2.ResumeLayout( false );
      this.toolStrip2.PerformLayout();
      this.advancedSettingsToolstrip.ResumeLayout( false );
      this.advancedSettingsToolstrip.PerformLayout();
      this.statusStrip.ResumeLayout( false );
      this.statusStrip.PerformLayout();
      this.splitContainer3.Panel1.ResumeLayout( false );
      this.splitContainer3.Panel2.ResumeLayout( false );
      this.splitContainer3.Panel2.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.splitContainer3 ) ).EndInit();
      this.splitContainer3.ResumeLayout( false );
      this.splitContainer1.Panel1.ResumeLayout( false );
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.splitContainer1 ) ).EndInit();
      this.splitContainer1.ResumeLayout( false );
      this.panelLightAdjustment.ResumeLayout( false );
      this.panelLightAdjustment.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.tbClearLightAdjustment ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this.tbBlueLightAdjustment ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this.tbGreenLightAdjustment ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this.tbRedLightAdjustment ) ).EndInit();
      this.panelBitMode.ResumeLayout( false );
      this.panelBitMode.PerformLayout();
      this.panelReadOutModes.ResumeLayout( false );
      this.panelReadOutModes.PerformLayout();
      this.PanelVDDA.ResumeLayout( false );
      this.PanelVDDA.PerformLayout();
      this.PanelVDDD.ResumeLayout( false );
      this.PanelVDDD.PerformLayout();
      this.panelVDDAVDDD.ResumeLayout( false );
      this.panelVDDAVDDD.PerformLayout();
      this.panelTapSelection.ResumeLayout( false );
      this.panelTapSelection.PerformLayout();
      this.panelVideoFormat.ResumeLayout( false );
      this.panelVideoFormat.PerformLayout();
      this.panelSaveImages.ResumeLayout( false );
      this.panelSaveImages.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.nudNumImages ) ).EndInit();
      this.panelRegionOfInterest.ResumeLayout( false );
      this.panelRegionOfInterest.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.nudLength ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this.nudXMin ) ).EndInit();
      this.panelHeight.ResumeLayout( false );
      this.panelHeight.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.nudHeight ) ).EndInit();
      this.tsImageControl.ResumeLayout( false );
      this.tsImageControl.PerformLayout();
      this.splitContainer2.Panel1.ResumeLayout( false );
      this.splitContainer2.Panel2.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.splitContainer2 ) ).EndInit();
      this.splitContainer2.ResumeLayout( false );
      this.CustomPanel1.ResumeLayout( false );
      this.tableLayoutPanel1.ResumeLayout( false );
      this.linePlotCtxMenu.ResumeLayout( false );
      this.CustomPanel2.ResumeLayout( false );
      this.tableLayoutPanel2.ResumeLayout( false );
      this.histogramCtxMenu.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).EndInit();
      this.ResumeLayout( false );
      this.PerformLayout();
    }

    #endregion
  }
}
