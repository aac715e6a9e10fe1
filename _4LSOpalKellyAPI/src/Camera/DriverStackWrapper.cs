using Ralveto.Components;
using Ralveto.Drivers;
using Ralveto.Drivers.Grabbers;
using _4LSOpalKellyAPI.Model;
using _4LSOpalKellyAPI.Utilities;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace _4LSOpalKellyAPI.Camera
{
    public enum BoardType
    {
        V1_X,
        V2_X
    }

    public enum ProgressStatus
    {
        [Description("Initializing system...")]
        INITIALIZE_SYSTEM,
        [Description("Initializing device communication...")]
        INITIALIZE_COMMUNICATION,
        [Description("Initializing Power Meter...")]
        INITIALIZE_POWERMETER,
        [Description("Initializing Light Controller...")]
        INITIALIZE_LIGHTSOURCE,
        [Description("Restarting system...")]
        RESTART_SYSTEM,
        [Description("Completed")]
        FINISHED
    }

    /// <summary>
    /// Class that controls the interfaces and orchestrates the communication
    /// between CameraController4LS and DriverStack.
    /// </summary>
    public class DriverStackWrapper : IDisposable, IBindableComponent, INotifyPropertyChanged
    {
        private bool isConfiguredDriverstack = false;
        private CameraController4LS cameraController;
        private TCSDriverstackPowermeter powerMeter;
        private LS8DriverstackLightController lightController;
        private bool isConfigured;

        #region events
        /// <summary>
        /// Event handler for update progress status.
        /// </summary>
        public event EventHandler<ProgressStatus> OnProgressMessage;

        /// <summary>
        /// Event raised when this instance is disposed.
        /// </summary>
        public event EventHandler Disposed;
        #endregion

        #region IDispose implementation
        /// <summary>
        /// Flag for disposal requests validation procedure.
        /// </summary> 
        private bool disposed;

        /// <summary>
        /// Calls the Dispose(bool disposing) auxiliary method and suppress finalize 
        /// procedure for garbage collection on this instance of the Driver for deterministic
        /// disposal request.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Auxiliary method for dispose management following C# recommended pattern.
        /// </summary>
        /// <param name="disposing">Flag to validate if disposal was requested (true) 
        /// or if it is a result from garbage collection (false).</param>
        private void Dispose(bool disposing)
        {
            // Dispose can be called more than once; only the first call releases resources and
            // raises Disposed.
            if (disposed == true) return;

            if ((disposing == true))
            {
                //Clean disposable data bindings
                if (dataBindings != null)
                {
                    dataBindings.Clear();
                    dataBindings = null;
                }

                bindingContext = null;

                // The close runs on a worker thread and is waited for, so the DriverStack has
                // closed before the camera, power meter and light controller below are disposed
                // and before the program ends. WaitAny does not throw, so a failed close still
                // goes unreported.
                Task.WaitAny(Task.Run(() =>
                {
                    //Closes Driverstack gracefully
                    DriverStack.ActivateTrigger(@"trigger_close");
                    DriverStack.CloseDriverstack();
                }));
                cameraController?.Controller?.Dispose();
                cameraController?.Dispose();
                powerMeter?.Dispose();

                lightController?.Dispose();
            }

            disposed = true;
            // Disposed is raised even when the finalizer path skipped the managed cleanup.
            Disposed?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region INotifyPropertyChange
        /// <summary>
        /// Event handler for observed attributes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify([CallerMemberName] string propertyname = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        #endregion

        #region IBindableComponent and IComponent
        /// <summary>
        /// Class resources and instance DataBindings used for 
        /// .NET binding interaction
        /// </summary>
        private BindingContext bindingContext;
        private ControlBindingsCollection dataBindings;

        public ISite Site { get; set; }

        [Browsable(false)]
        public BindingContext BindingContext
        {
            get
            {
                if (this.bindingContext == null)
                    this.bindingContext = new BindingContext();
                return this.bindingContext;
            }
            set => this.bindingContext = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ControlBindingsCollection DataBindings
        {
            get
            {
                if (this.dataBindings == null)
                    this.dataBindings = new ControlBindingsCollection(this);
                return this.dataBindings;
            }
        }
        #endregion

        #region Properties
        public TCSDriverstackPowermeter PowerMeter => powerMeter;

        public LS8DriverstackLightController LightController => lightController;

        public CameraController4LS CameraController => cameraController;

        /// <summary>
        /// Get the driver (wrapper around CameraController.Controller implementation).
        /// </summary>
        public Driver4LS Driver => (Driver4LS)this.cameraController?.Controller;

        /// <summary>
        /// Is the communication with the device functional.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Is Driver functional.
        /// </summary>
        public bool IsConfigured
        {
            get => this.isConfigured;
            set
            {
                if (this.isConfigured != value)
                {
                    this.isConfigured = value;
                    this.Notify(nameof(this.IsConfigured));
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes the DriverStack and the camera controller.
        /// </summary>
        /// <param name="sensorType">Sensor to configure.</param>
        /// <param name="boardType">Board version to load the system file for.</param>
        public async Task InitializeFullSystem(SensorFamily sensorType, BoardType boardType)
        {
            // A running capture is stopped before the DriverStack is rebuilt underneath it.
            if (this.cameraController != null && this.cameraController.IsCapturing)
                this.cameraController.StopCapture();
            try
            {
                await InitializeDriverStack(sensorType, boardType);

                // The flag stays false when the DriverStack setup failed, so the camera is not
                // configured on a stack that never opened; the error was already shown.
                if (!isConfiguredDriverstack) return;

                await ConfigureCameraController(sensorType);
            }
            catch (Exception initEx)
            {
                MessageBox.Show(@"There was an error: " + initEx.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Errors are reported with a message box instead of thrown, so callers must check
        /// isConfiguredDriverstack. FINISHED is raised on success and on failure.
        /// </summary>
        internal async Task InitializeDriverStack(SensorFamily sensorType, BoardType boardType)
        {
            OnProgressMessage?.Invoke(this, ProgressStatus.INITIALIZE_SYSTEM);

            try
            {
                await Task.Run(() =>
                {
                    // When a stack is already attached it is closed first, and the light
                    // controller and power meter are released because they depend on the closed
                    // stack.
                    if (DriverStack.IsAttached)
                    {
                        DriverStack.ActivateTrigger(@"trigger_close");
                        DriverStack.ClearEvents();
                        DriverStack.CloseDriverstack();
                        lightController?.Dispose();
                        powerMeter?.Dispose();
                        // The references are cleared, as in PowerOff, so the released ones are
                        // neither used nor disposed again.
                        lightController = null;
                        powerMeter = null;
                    }
                    //force garbage collector
                    GC.Collect();
                    DriverStack.CreateDriverStack();
                    // The option comes from the sensor passed to InitializeFullSystem. Example:
                    // "_4LS_15K_RGB" becomes "15K".
                    DriverStack.SetOption(sensorType.SystemName
                        .Replace(@"_4LS_", string.Empty)
                        .Replace(@"_RGB", string.Empty)
                        .Replace(@"_MONO", string.Empty));

                    // Any other board value loads no system file, but the trigger still fires and
                    // the stack is still marked configured.
                    switch (boardType)
                    {
                        case BoardType.V1_X:
                            DriverStack.LoadSystemFile(@"Driverstack Files\4LS_V1_Full_System.system");
                            break;
                        case BoardType.V2_X:
                            DriverStack.LoadSystemFile(@"Driverstack Files\4LS_V2_Full_System.system");
                            break;
                    }

                    DriverStack.ActivateTrigger(@"trigger_open");
                    
                    // This is set only after the open trigger has run without throwing.
                    isConfiguredDriverstack = true;
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Could not initiate DriverStack." + Environment.NewLine + ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                isConfiguredDriverstack = false;
            }

            OnProgressMessage?.Invoke(this, ProgressStatus.FINISHED);
        }

        public async Task ConfigureCameraController(SensorFamily sensorType)
        {
            OnProgressMessage?.Invoke(this, ProgressStatus.INITIALIZE_COMMUNICATION);
            try
            {
                // The controller instance is reused between calls; only its Controller is
                // replaced.
                if (cameraController == null)
                {
                    cameraController = new CameraController4LS();
                }
                await Task.Run(() =>
                {
                    // The driver replaced is disposed, so it stops answering the static register
                    // notifications and pushing its state below.
                    Driver?.Dispose();
                    // Driver creation runs off the UI thread. The Controller must implement
                    // Driver4LS, because the Driver property casts to it.
                    this.cameraController.Controller = (ICameraDataProvider)sensorType.CreateInstance();
                });

                // This runs on the calling thread after the await, so it follows the same context
                // as the caller.
                this.Driver.InitializeSensor();

                var targetWindow = DriverStack.GetWindow(@"region_target");
                cameraController.Width = (int)targetWindow.Item3;
                // The height is twice the frame counter. Example: a counter of 512 gives a height
                // of 1024.
                cameraController.Height = (int)DriverStack.ReadCounter(@"counter_number_of_frames") * 2;
                // The driver's IsConnected and IsConfigured are pushed into this object only, never
                // back to the driver (Mono refuses a Binding to the driver's read-only properties).
                var driver = Driver;
                PropertyChangedEventHandler push = (sender, e) => { IsConnected = driver.IsConnected; IsConfigured = driver.IsConfigured; };
                driver.PropertyChanged += push;
                push(driver, null);
            }
            catch (Exception ex)
            {
                // The controller is cleared so that Driver returns null after a failed load.
                this.cameraController.Controller = null;
                MessageBox.Show(@"Camera driver could not be loaded." + Environment.NewLine + ex.Message, @"Loading Camera Controller Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            OnProgressMessage?.Invoke(this, ProgressStatus.FINISHED);
        }

        public async Task InitializePowerMeter()
        {
            OnProgressMessage?.Invoke(this, ProgressStatus.INITIALIZE_POWERMETER);
            // Driver is null until a camera driver has loaded; then there is no capture to stop.
            var wasCapturing = Driver?.IsCapturing == true;
            if(wasCapturing)
                Driver.StopCapture();
            try
            {
                await Task.Run(() =>
                {
                    powerMeter?.Dispose();
                    if (lightController != null)
                    {
                        // The light is turned off before zeroing, so the power meter's zero
                        // reading has no light on it.
                        lightController.ControlValue = 0;
                    }

                    // This waits 2 seconds, which gives the light time to go dark before the meter
                    // is zeroed.
                    Thread.Sleep(2000);
                    powerMeter = new TCSDriverstackPowermeter();
                    powerMeter.ZeroDevice();
                    
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Could not initiate Power Meter." + Environment.NewLine + ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Capture resumes even if the power meter failed to start.
                if (wasCapturing)
                    Driver.StartCapture();
            }

            OnProgressMessage?.Invoke(this, ProgressStatus.FINISHED);
        }

        public async Task InitializeLightController()
        {
            OnProgressMessage?.Invoke(this, ProgressStatus.INITIALIZE_LIGHTSOURCE);
            var wasCapturing = Driver?.IsCapturing == true;
            if (wasCapturing)
                Driver.StopCapture();
            try
            {
                await Task.Run(() =>
                {
                    // The previous light controller is released once the new one has come up,
                    // so a failed start keeps it.
                    var previous = lightController;
                    lightController = new LS8DriverstackLightController();
                    previous?.Dispose();
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Could not initiate Ligut Source." + Environment.NewLine + ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (wasCapturing)
                    Driver.StartCapture();
            }
            OnProgressMessage?.Invoke(this, ProgressStatus.FINISHED);
        }

        public async Task RestartDriverStack()
        {
            OnProgressMessage?.Invoke(this, ProgressStatus.RESTART_SYSTEM);
            try
            {
                await Task.Run(() =>
                {
                    // The triggers run in this order: close, open, then init.
                    DriverStack.ActivateTrigger(@"trigger_close");
                    DriverStack.ActivateTrigger(@"trigger_open");
                    DriverStack.ActivateTrigger(@"trigger_init");
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Could not restart DriverStack: " + Environment.NewLine + ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            OnProgressMessage?.Invoke(this, ProgressStatus.FINISHED);
        }

        public void PowerOff()
        {
            Driver?.PowerOff();
            powerMeter?.Dispose();
            lightController?.Dispose();
            // The references are cleared so that a later Dispose or re-initialise does not dispose
            // them twice.
            powerMeter = null;
            lightController = null;
        }
    }
}
