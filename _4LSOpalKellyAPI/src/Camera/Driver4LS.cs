/*
 * Controls a sensor board through the inherited DriverStack calls. It builds a list of sensor and
 * FPGA registers, switches the readout, bit and tap modes and the supply levels by firing named
 * triggers, and grabs frames. InitializeSensor has to run first, because it loads the register
 * list and caches the power setpoints that RefreshModes, SetVDDA and SetVDDD compare against or
 * write. Each Set method takes lockObj, fires its triggers, realigns the data, and reads the modes
 * back into bindable properties that raise PropertyChanged. StartCapture runs GrabImage in a loop
 * on a pool thread, each frame leaving through ImageTransaction, until StopCapture cancels it. A
 * register notification handler keeps the cached exposure and line-rate values, and IsMaxFramerate
 * built on them, current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.Grabbers.Events;
using Ralveto.Imaging;
using _4LSOpalKellyAPI.Model;
using _4LSOpalKellyAPI.Utilities;

namespace _4LSOpalKellyAPI.Camera
{
    /// <summary>
    /// Besides driving the hardware, the class takes part in Windows Forms data binding: it carries
    /// its own BindingContext and DataBindings, and its property setters raise PropertyChanged only
    /// when the value actually changes.
    /// </summary>
    public class Driver4LS : DriverStack, ICameraDataProvider, IBindableComponent, INotifyPropertyChanged
    {
        #region Delegates & Events

        /// <summary>
        /// Notify the application when the attribute value is changed.
        /// </summary>
        /// <param name="propertyname">The attribute whose value has been changed.</param>
        protected void Notify([CallerMemberName] string propertyname = null)
        {
            // CallerMemberName fills in the calling member's name, so setters call Notify() bare;
            // derived values such as IsMaxFramerate or ExposureSetting have no setter and are
            // passed by name.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Called when the driver gets disposed of.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// Called when an image data buffer is available.
        /// </summary>
        public event EventHandler<ImageReceivedEventArgs> ImageTransaction;

        /// <summary>
        /// Called when receiving a FX3 interrupt.
        /// </summary>
        public event EventHandler<InterruptEventArgs> Interrupt;

        /// <summary>
        /// Raised on whatever thread changes the value; nothing here marshals it to the UI thread.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Fields

        /// <summary>
        /// Per-tap and per-segment sensor bus names are built from this by appending the tap and
        /// segment, as in ReadRegister(Register).
        /// </summary>
        private readonly string busSensor = "regbus_sensor_spi";
        /// <summary>
        /// Used as is, with no tap or segment suffix.
        /// </summary>
        private readonly string busFPGA = "regbus_fpga";

        /// <summary>
        /// Serializes hardware access: register reads and writes, the Set methods, the register-map
        /// walk and each frame grab take it, and RaiseImageTransaction lets it go while handlers
        /// run.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Upper bound on attempts in GrabImage(): with 2, a first failure is retried once and a
        /// second failure is rethrown.
        /// </summary>
        private int numOfRetries = 2;

        private Registers registers;
        /// <summary>
        /// Created fresh by each StartCapture and cancelled by StopCapture; GrabImage checks it
        /// between its steps.
        /// </summary>
        private CancellationTokenSource token;

        /// <summary>
        /// Frame counter passed with each image; being a byte, it wraps from 255 back to 0.
        /// </summary>
        private byte framCtr;
        /// <summary>
        /// Set at the end of InitializeSensor; each frame's elapsed time is measured from it.
        /// </summary>
        private DateTime powerUpTime;

        private bool isConnected;
        private bool isConfigured;
        private bool isCapturing;

        private BitMode currBitMode = BitMode.TwelveBit;
        private ReadOutMode currReadOutMode = ReadOutMode.Read1TO1;
        private Tap currTap;
        private PowerLevel currVDDD = PowerLevel.Nominal;
        private PowerLevel currVDDA = PowerLevel.Nominal;
        /// <summary>
        /// UInt32.MaxValue marks a value not yet read; ExposureSetting and LineRateSetting then
        /// fetch it from the FPGA, and RecalculateLineRateExpTime puts the marker back after a mode
        /// change.
        /// </summary>
        private uint currExp = UInt32.MaxValue;
        private uint currLineRate = UInt32.MaxValue;

        /// <summary>
        /// True while RefreshModes copies hardware state into the properties; the Set methods
        /// return at once while it is set, so a property change raised there that reaches one of
        /// them does not fire triggers again.
        /// </summary>
        private bool updatingUI;

        private bool disposed;

        /// <summary>
        /// Exposure and line rate saved by ToggleMaxFrameRate before it switches to max frame rate,
        /// so the next toggle can restore them; UInt32.MaxValue means nothing has been saved.
        /// </summary>
        private uint cacheExpTime = UInt32.MaxValue;
        private uint cacheLinerate = UInt32.MaxValue;

        private BindingContext bindingContext;
        private ControlBindingsCollection dataBindings;

        /// <summary>
        /// Kept in a field so Dispose can remove the same delegate from the static event.
        /// </summary>
        private RegisterNotificationEventHandler registerNotification;

        #endregion

        #region Private Structures

        /// <summary>
        /// Power setpoints read once by CacheSettings; RefreshModes maps the live setpoints onto
        /// PowerLevel values by comparing against these, and SetVDDA and SetVDDD write them back.
        /// </summary>
        private CacheItems Cache { get; } = new CacheItems();

        private class CacheItems
        {
            /// <summary>
            /// Holds the setpoint found after loading the minimum preset, the one read before any
            /// preset, and the one found after loading the maximum preset.
            /// </summary>
            public (double power_min, double nominal, double power_max) SettingVoltageSensorVDDA { get; set; }

            public (double power_min, double nominal, double power_max) SettingVoltageSensorVDDD { get; set; }
        }

        #endregion

        #region Constructor

        public Driver4LS(SensorFamily sensor)
        {
            // Supplies the tap, line and segment layout that GetAllRegistersForRegbus expands
            // sensor registers over.
            Sensor = sensor;

            // Starts disconnected; only InitializeSensor sets it true.
            this.IsConnected = false;

            // Every register operation reported by the driver stack passes through here, until
            // Dispose unhooks it. This keeps the exposure and line-rate cache, and the related
            // bindings, in step with the hardware.
            registerNotification = (object source, RegisterOperationNotification e) =>
            {
                CacheRegister(e.Register, e.Value);
            };
            OnRegisterNotification += registerNotification;
        }

        #endregion

        #region IBindableComponent Members

        public ISite Site { get; set; }

        [Browsable(false)]
        public BindingContext BindingContext
        {
            get
            {
                // Created on first use; a value assigned through the setter replaces it.
                if (bindingContext == null)
                {
                    bindingContext = new BindingContext();
                }
                return bindingContext;
            }
            set
            {
                bindingContext = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ControlBindingsCollection DataBindings
        {
            get
            {
                // Created on first read, with this component as its owner.
                if (dataBindings == null)
                {
                    dataBindings = new ControlBindingsCollection(this);
                }
                return dataBindings;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get the bit-mode of the image data.
        /// </summary>
        public BitMode BitMode
        {
            get { return currBitMode; }
            private set
            {
                // Setting the same mode raises nothing; a change also refreshes bindings on
                // IsMaxFramerate.
                if (value != currBitMode)
                {
                    this.currBitMode = value;
                    this.Notify();
                    this.Notify("IsMaxFramerate");
                }
            }
        }

        /// <summary>
        /// Get the sensors that are being controlled/monitored by the driver.
        /// </summary>
        internal SensorFamily Sensor { get; }

        /// <summary>
        /// Get the register list.
        /// </summary>
        public Registers Registers => this.registers;

        /// <summary>
        /// Returns true if the board communication is established.
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            private set
            {
                if (isConnected != value)
                {
                    this.isConnected = value;
                    this.Notify();
                }
            }
        }

        /// <summary>
        /// Return true if the sensor is configured and ready for capturing.
        /// </summary>
        public bool IsConfigured
        {
            get { return isConfigured; }
            private set
            {
                if (isConfigured != value)
                {
                    isConfigured = value;
                    Notify();
                }
            }
        }

        /// <summary>
        /// Returns true if the sensor is capturing images.
        /// </summary>
        public bool IsCapturing => this.isCapturing;

        /// <summary>
        /// Get true if the mode is set to live mode.
        /// </summary>
        public bool IsLiveMode
        {
            get
            {
                // Queried from the sensor bus on every read rather than cached; only the value 16
                // counts as live mode.
                return ReadRegister(busSensor, "TMDReg") == 16;
            }
        }

        /// <summary>
        /// Get the readout mode values.
        /// </summary>
        public ReadOutMode ReadOutMode
        {
            get { return currReadOutMode; }
            private set
            {
                if (value != currReadOutMode)
                {
                    this.currReadOutMode = value;
                    this.Notify();
                }
            }
        }

        /// <summary>
        /// Get the tap (top/bottom).
        /// </summary>
        public Tap Tap
        {
            get { return this.currTap; }
            private set
            {
                if (value != this.currTap)
                {
                    this.currTap = value;
                    this.Notify();
                }
            }
        }

        /// <summary>
        /// Get the VDDD power level.
        /// </summary>
        public PowerLevel VDDD
        {
            get { return this.currVDDD; }
            private set
            {
                if (value != this.currVDDD)
                {
                    this.currVDDD = value;
                    this.Notify();
                }
            }
        }

        /// <summary>
        /// Get the VDDA power level.
        /// </summary>
        public PowerLevel VDDA
        {
            get { return this.currVDDA; }
            private set
            {
                if (value != this.currVDDA)
                {
                    this.currVDDA = value;
                    this.Notify();
                }
            }
        }

        internal uint ExposureSetting
        {
            get
            {
                // The FPGA register is read only while the cache holds the UInt32.MaxValue marker;
                // after that, CacheRegister keeps the value current from register notifications.
                if (currExp == UInt32.MaxValue)
                {
                    currExp = ReadRegister(busFPGA, "exp_time_select");
                }
                return currExp;
            }
        }

        internal uint LineRateSetting
        {
            get
            {
                if (currLineRate == UInt32.MaxValue)
                {
                    currLineRate = ReadRegister(busFPGA, "sensor_line_rate");
                }
                return currLineRate;
            }
        }

        /// <summary>
        /// Compares the cached fields directly rather than the lazy properties, so while they hold
        /// the UInt32.MaxValue marker it reports false. The thresholds match what SetMaxFrameRate
        /// writes: in 2:1 readout, line rate 6 with exposure 0 gives true, while line rate 7 gives
        /// false.
        /// </summary>
        public bool IsMaxFramerate
        {
            get
            {
                switch (ReadOutMode)
                {
                    case ReadOutMode.Read4TO1:
                        return currLineRate == 16 && currExp == 0;

                    case ReadOutMode.Read2TO1:
                        return currLineRate == 6 && currExp == 0;

                    case ReadOutMode.Read1TO1:
                    // Any readout mode not listed falls into the 1:1 test.
                    default:
                        return currLineRate == 0 && currExp == 0;
                }
            }
        }

        #endregion

        #region Public Event Handlers

        #endregion

        #region Public Methods

        public int ReadRegister(IRegisterPayload payload)
        {
            throw new NotSupportedException();
        }

        public void WriteRegister(IRegisterPayload payload)
        {
            throw new NotSupportedException();
        }

        public void StartCapture()
        {
            // Must be called on a thread with a synchronization context, such as the UI thread,
            // because TaskScheduler.FromCurrentSynchronizationContext throws when there is none;
            // the fault continuation then traces errors on that thread.
            lock (lockObj)
            {
                // The flag is raised before the task starts, so a StopCapture right after this
                // call still waits for the loop to end.
                this.isCapturing = true;
                token = new CancellationTokenSource();

                // The loop runs on a pool thread. isCapturing is cleared once the loop ends, on the
                // cancellation or on a fault, and StopCapture waits for that; the token is not
                // given to Task.Run, so a loop cancelled before it starts still runs and clears the
                // flag.
                Task.Run(() =>
                {
                    try
                    {
                        // Each pass grabs one frame; GrabImage itself returns early once the token
                        // is cancelled.
                        while (!token.IsCancellationRequested)
                        {
                            GrabImage(token);
                        }
                    }
                    finally
                    {
                        this.isCapturing = false;
                    }
                }).ContinueWith(t =>
                {
                    // Runs only when the loop faulted, which ends the loop after the first
                    // exception; every inner exception message is traced.
                    if (t.Exception != null)
                    {
                        foreach (var ex in t.Exception.Flatten().InnerExceptions)
                        {
                            Trace.TraceError(ex.Message);
                        }
                    }
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public void StopCapture()
        {
            // With no capture ever started, the token is null and the flag false, so this returns
            // at once. Otherwise it polls every 100 ms until the loop's finally clears
            // isCapturing, which happens only after the frame in progress ends.
            this.token?.Cancel();
            while (this.isCapturing)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Cache the supported setting values.
        /// </summary>
        private void CacheSettings()
        {
            // The nominal values are the setpoints read before any preset is loaded.
            var originalVDDA = DriverStack.ReadSettingSetpoint("setting_voltage_sensor_vdda");
            var originalVDDD = DriverStack.ReadSettingSetpoint("setting_voltage_sensor_vddd");

            // Each preset trigger changes the live setpoints, so the reads that follow it capture
            // that preset.
            DriverStack.ActivateTrigger("trigger_load_settings_power_min");
            var minVDDA = DriverStack.ReadSettingSetpoint("setting_voltage_sensor_vdda");
            var minVDDD = DriverStack.ReadSettingSetpoint("setting_voltage_sensor_vddd");

            DriverStack.ActivateTrigger("trigger_load_settings_power_max");
            var maxVDDA = DriverStack.ReadSettingSetpoint("setting_voltage_sensor_vdda");
            var maxVDDD = DriverStack.ReadSettingSetpoint("setting_voltage_sensor_vddd");

            // Ends on the power-on preset; the cached nominal stays the reading taken before any
            // preset, not what this trigger loads.
            DriverStack.ActivateTrigger("trigger_load_settings_power_on");

            // Must complete before RefreshModes runs, since its comparisons use these tuples.
            Cache.SettingVoltageSensorVDDA = (minVDDA, originalVDDA, maxVDDA);
            Cache.SettingVoltageSensorVDDD = (minVDDD, originalVDDD, maxVDDD);
        }

        private void RefreshModes()
        {
            // The guard stays set for the whole read-back, so bound Set methods ignore the
            // property changes raised below.
            this.updatingUI = true;

            // Read the ADC bit-mode.
            uint adcMode = ReadRegister(busFPGA, "sensor_adc_mode") & 0x01;
            // Only bit 0 counts: 0 means 12-bit and 1 means 8-bit.
            switch (adcMode)
            {
                case 0:
                    this.BitMode = BitMode.TwelveBit;
                    break;

                case 1:
                    this.BitMode = BitMode.EightBit;
                    break;
            }

            // Read the ReadOut mode.
            uint outputMode = ReadRegister(busFPGA, "outputs_per_segment") & 0x03;
            // The low two bits select the mode: 0 is 1:1, 1 is 4:1 and 2 is 2:1, while 3 leaves
            // ReadOutMode unchanged. A register value of 6 gives 6 & 3 = 2, so 2:1.
            switch (outputMode)
            {
                case 0:
                    this.ReadOutMode = ReadOutMode.Read1TO1;
                    break;

                case 1:
                    this.ReadOutMode = ReadOutMode.Read4TO1;
                    break;

                case 2:
                    this.ReadOutMode = ReadOutMode.Read2TO1;
                    break;

                case 3: // Reserved
                    break;
            }

            // Bit 0 picks the tap: 0 is top and 1 is bottom.
            uint tap = ReadRegister(busFPGA, "fpga_select_mode") & 0x01;
            switch (tap)
            {
                case 0: // top-only: 0
                    this.Tap = Tap.Top;
                    break;

                case 1: // bottom-only: 1
                    this.Tap = Tap.Bottom;
                    break;
            }

            // Matched by exact equality against the three cached setpoints; a value that matches
            // none leaves VDDA as it was and only traces a warning.
            var currVDDA = DriverStack.ReadSettingSetpoint("setting_voltage_sensor_vdda");
            if (currVDDA == Cache.SettingVoltageSensorVDDA.power_min)
            {
                this.VDDA = PowerLevel.Min;
            }
            else if (currVDDA == Cache.SettingVoltageSensorVDDA.nominal)
            {
                this.VDDA = PowerLevel.Nominal;
            }
            else if (currVDDA == Cache.SettingVoltageSensorVDDA.power_max)
            {
                this.VDDA = PowerLevel.Max;
            }
            else
            {
                Trace.TraceError("WARNING: default voltage vdda does not match the UI options.");
            }

            // Same matching as for VDDA, against the VDDD tuple.
            var currVDDD = DriverStack.ReadSettingSetpoint("setting_voltage_sensor_vddd");
            if (currVDDD == Cache.SettingVoltageSensorVDDD.power_min)
            {
                this.VDDD = PowerLevel.Min;
            }
            else if (currVDDD == Cache.SettingVoltageSensorVDDD.nominal)
            {
                this.VDDD = PowerLevel.Nominal;
            }
            else if (currVDDD == Cache.SettingVoltageSensorVDDD.power_max)
            {
                this.VDDD = PowerLevel.Max;
            }
            else
            {
                Trace.TraceError("WARNING: default voltage vddd does not match the UI options.");
            }

            this.updatingUI = false;
        }

        private void RecalculateLineRateExpTime()
        {
            // Resets both to the UInt32.MaxValue marker, so the next ExposureSetting or
            // LineRateSetting read fetches them from the FPGA; IsMaxFramerate reports false until
            // then.
            currLineRate = currExp = UInt32.MaxValue;
        }


        private void CacheRegister(Register reg)
        {
            CacheRegister(reg.Name, reg.Value);
        }

        /// <summary>
        /// Only the exposure and line-rate names are acted on; any other register name has no
        /// effect. Called from the register notification handler, so it runs on whatever thread
        /// reported the operation.
        /// </summary>
        private void CacheRegister(string regName, uint regValue)
        {
            switch (regName)
            {
                case "exp_time_select":
                    currExp = regValue;
                    this.Notify("ExposureSetting");
                    this.Notify("IsMaxFramerate");
                    break;
 
                case "sensor_line_rate":
                    currLineRate = regValue;
                    this.Notify("LineRateSetting");
                    this.Notify("IsMaxFramerate");
                    break;
            }
        }

        private void AdjustUpdateRequest(Register reg)
        {
            // STS1Reg serves as its own update register; any other register uses the update
            // register of its tap from the register list.
            Register updateReg = reg.Name == "STS1Reg" ? reg : this.registers.GetUpdateReg(reg.Tap);

            // A zero value is treated as unknown and read from the hardware; the value read is
            // stored back in the Register object, so later calls reuse it.
            updateReg.Value = (updateReg.Value == 0) ? ReadRegister(updateReg) : updateReg.Value;

            // Keeps bits 5 to 15 and replaces the low five bits with 0x1A. For example, 0x1234
            // masks to 0x1220 and then becomes 0x123A.
            uint setValue = (updateReg.Value & 0xFFE0) | 0x1A;

            // The result goes to a counter rather than a register; WriteRegister calls this before
            // each sensor-bus write.
            DriverStack.SetCounter("counter_sts1value", setValue);
        }

        // Load all the registers in dictionaries and dictionary inside dictionaries.
        private void LoadRegisters()
        {
            {
                // One index runs across both lists, so FPGA registers are numbered straight after
                // the sensor ones. With 3 sensor and 2 FPGA entries, the indices are 0 to 2 and
                // then 3 and 4.
                int i = 0;

                // Sensor registers are rebuilt with their address, tap and segment; FPGA registers
                // use the shorter constructor, with visibility copied afterwards.
                var registerList = GetAllRegistersForRegbus(busSensor)
                        .Select(reg => new Register(i++,
                                                    reg.Name,
                                                    reg.Address,
                                                    true,
                                                    reg.Tap,
                                                    reg.Segment,
                                                    reg.Value,
                                                    reg.Length,
                                                    reg.Accessibility,
                                                    reg.IsVisible))
                    .ToList();

                var fpgaRegisters = GetAllRegistersForRegbus(busFPGA)
                        .Select(reg => new Register(i++,
                                                    reg.Name,
                                                    reg.Value,
                                                    reg.Length,
                                                    reg.Accessibility)
                            { IsVisible = reg.IsVisible })
                    .ToList();

                registerList.AddRange(fpgaRegisters);

                // Every register is read from the hardware, so the list starts with live values
                // rather than the map defaults; a read that throws stops the whole load.
                foreach (var reg in registerList)
                {
                    reg.Value = ReadRegister(reg);
                }

                // Replaced in one step, only after all the reads have succeeded.
                this.registers = new Registers(registerList);
            }
        }

        private List<Register> GetAllRegistersForRegbus(string regBus)
        {
            var taps = Sensor.TapInfo;

            // The segment layout comes from the first line of the first tap and is used for every
            // tap.
            var segments = taps.First().Lines.First().Segments.ToList();
            // The extra ALL segment spans from the first segment's first pixel to the last
            // segment's last pixel.
            segments.Add(new SegmentInfo(Segment.ALL, segments.First().FirstPixel, segments.Last().LastPixel));

            var hiddenRegs = new Dictionary<string, List<string>>();
            // Each HiddenRegisters entry is trimmed of spaces and split on ';': the first field is
            // a register name and the rest are segment descriptions to hide. An entry X;S0;S1
            // hides the S0 and S1 copies of X. A name listed twice makes Dictionary.Add throw.
            Settings.Default.HiddenRegisters
                .Cast<string>()
                .Select(x => x.Trim(' ').Split(';'))
                .ToList()
                .ForEach(x => hiddenRegs.Add(x.First(), x.Skip(1).ToList()));

            // The map walk runs under lockObj, so no other hardware call interleaves with it.
            lock (lockObj)
            {
                var regmap = DriverStack.GetRegMap(DriverStack.GetRegBus(regBus));
                var regmapSize = DriverStack.RegMapCount(regmap);
                var registers = new List<Register>();
                int i = 0;
                // The index i is local to this call; LoadRegisters renumbers the results.
                for (var r = 0; r < regmapSize; r++)
                {
                    uint address = 0, defaultValue = 0, length = 0, position = 0;
                    var name = DriverStack.GetRegMapName(regmap, (uint)r);

                    DriverStackBase.REGTYPE regStrType;
                    DriverStack.GetRegMapReg(regmap, name, out address, out position, out length, out defaultValue, out regStrType);

                    // ReadOnlyRegisters is checked first, so a name in both lists is read-only; a
                    // name in neither list is read-write.
                    Access accessibility = Settings.Default.ReadOnlyRegisters.Contains(name) ? Access.ReadOnly : (Settings.Default.WriteOnlyRegisters.Contains(name) ? Access.WriteOnly : Access.ReadWrite);

                    // Sensor registers have new information
                    if (regBus.Equals(busSensor))
                    {
                        // Generate all possible register combination per tap and segment (ALL or individual)
                        //  ex. 4LSSensor; top: ALL, S0, S1, .., S15; bottom: ALL, S0, S1, .., S15.
                        var tmpRegisters = taps.SelectMany(tap => segments, (tap, segment) =>
                             new Register(i++,
                                          name,
                                          address, true,
                                          tap.Description,
                                          segment.Description,
                                          defaultValue,
                                          length,
                                          accessibility,
                                          true)
                            {
                                Position = position,
                                IsVisible = hiddenRegs.ContainsKey(name) ? !hiddenRegs[name].Contains(segment.Description.ToString()) : true
                            }).ToList();

                        // Each map entry yields taps times segments registers: two taps of 16
                        // segments plus ALL give 34 registers for one name.
                        registers.AddRange(tmpRegisters);
                    }
                    else
                    {
                        // FPGA registers have no tap or segment. One is hidden only when a
                        // HiddenRegisters entry equals its name exactly, so an entry of the form
                        // name;segment does not hide it.
                        registers.Add(new Register(i++, name, defaultValue, length, accessibility)
                        {
                            Position = position,
                            IsVisible = !Settings.Default.HiddenRegisters.Contains(name)
                        });
                    }
                }

                return registers;
            }
        }

        /// <summary>
        /// This function returns a 2D array of monochome pixels ordered as a 1D array of bytes.
        /// If the bit-depth is higher than 8bits (10bits & 12bits) a 16bit array is returned instead.
        /// </summary>
        private byte[] ConvertToByteArray(short[] img, uint depth)
        {
            byte[] pixelArray;

            // A depth above 8 gives two bytes per pixel, high byte first: 0x0ABC becomes 0x0A and
            // then 0xBC. At 8 bits or less, only the low byte of each pixel is kept.
            if (depth > 8)
            {
                pixelArray = new byte[img.Length * 2];
                for (var i = 0; i < img.Length; i++)
                {
                    pixelArray[i * 2] = (byte)(img[i] >> 8);
                    pixelArray[i * 2 + 1] = (byte)img[i];
                }
            }
            else
            {
                pixelArray = new byte[img.Length];
                for (var i = 0; i < img.Length; i++)
                {
                    pixelArray[i] = (byte)img[i];
                }
            }

            return pixelArray;
        }

        private void RaiseImageTransaction(int width, int height, byte bitsPerPixel, byte[] img)
        {
            framCtr++;
            // Ticks are 100 ns units; the cast to uint keeps only the low 32 bits, so the value
            // wraps about every 429.5 seconds.
            var elapsedTimeSinceBoot = (uint)(DateTime.Now - this.powerUpTime).Ticks;
            // The grab holds lockObj; it is let go while the handlers run, as they may wait on the
            // UI thread, where a setting can be waiting on that lock.
            Monitor.Exit(lockObj);
            try
            {
                this.ImageTransaction?.Invoke(this, new ImageReceivedEventArgs(framCtr, width, height, bitsPerPixel, elapsedTimeSinceBoot, img, 0));
            }
            finally
            {
                // Re-entered even when a handler throws, so the caller's lock statement still owns
                // the lock when it exits.
                Monitor.Enter(lockObj);
            }
        }

        #endregion

        #region Camera Features & Settings

        public void InitializeSensor()
        {
            try
            {
                // The order matters: registers are loaded and the power setpoints cached before
                // RefreshModes compares against them, and the flags are set only after every step
                // succeeds. Any exception is rethrown with the flags unchanged.
                DriverStack.ActivateTrigger("trigger_init");
                AlignData();
                LoadRegisters();
                RecalculateLineRateExpTime();
                CacheSettings();
                RefreshModes();
                this.IsConnected = this.IsConfigured = true;
                this.powerUpTime = DateTime.Now;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Read the current sensor temperature.
        /// </summary>
        /// <returns>The temperature value.</returns>
        public double ReadSensorTemperature()
        {
            // Read through the monitor call with no timing triggers around it, unlike the voltage
            // and current reads below.
            return ReadMonitor("monitor_4LS_Temp");

        }

        /// <summary>
        /// Read the ambient temperature.
        /// </summary>
        /// <returns>The temperature value.</returns>
        public double ReadAmbientTemperature()
        {
            return ReadMonitor("temperature_max31826");
        }

        public double ReadVoltageVDD()
        {
            // Each supply reading is bracketed by the timing enable and disable triggers; the
            // three readers below repeat this with a different monitor channel.
            DriverStack.ActivateTrigger("trigger_FPGA_timing_enable");
            double retval = DriverStack.ReadMonitor("monitor_MON_IN15");
            DriverStack.ActivateTrigger("trigger_FPGA_timing_disable");
            return retval;
        }

        public double ReadVoltageVDDA()
        {
            DriverStack.ActivateTrigger("trigger_FPGA_timing_enable");
            double retval = DriverStack.ReadMonitor("monitor_MON_IN13"); //VDDA
            DriverStack.ActivateTrigger("trigger_FPGA_timing_disable");
            return retval;
        }

        public double ReadCurrentVDD()
        {
            DriverStack.ActivateTrigger("trigger_FPGA_timing_enable");
            double retval = DriverStack.ReadMonitor("monitor_MON_IN16"); //VDD
            DriverStack.ActivateTrigger("trigger_FPGA_timing_disable");
            return retval;
        }

        public double ReadCurrentVDDA()
        {
            DriverStack.ActivateTrigger("trigger_FPGA_timing_enable");
            double retval = DriverStack.ReadMonitor("monitor_MON_IN14"); //VDDA
            DriverStack.ActivateTrigger("trigger_FPGA_timing_disable");
            return retval;
        }

        /// <summary>
        /// Sets the VDDA power value.
        /// </summary>
        public void SetVDDA(PowerLevel value)
        {
            // Skipped during the RefreshModes read-back. A value outside the three levels writes
            // nothing but still realigns and refreshes.
            if( this.updatingUI )
            {
                return;
            }

            lock (lockObj)
            {
                switch (value)
                {
                    case PowerLevel.Min:
                        DriverStack.WriteSetting("setting_voltage_sensor_vdda", Cache.SettingVoltageSensorVDDA.power_min);
                        break;

                    case PowerLevel.Nominal:
                        DriverStack.WriteSetting("setting_voltage_sensor_vdda", Cache.SettingVoltageSensorVDDA.nominal);
                        break;

                    case PowerLevel.Max:
                        DriverStack.WriteSetting("setting_voltage_sensor_vdda", Cache.SettingVoltageSensorVDDA.power_max);
                        break;
                }

                // Realigns after the supply change, then reads the modes back so VDDA reflects
                // what the hardware now reports.
                AlignData();
                RefreshModes();
            }
        }

        /// <summary>
        /// Sets the VDDD power value.
        /// </summary>
        public void SetVDDD(PowerLevel value)
        {
            if (this.updatingUI)
            {
                return;
            }

            lock (lockObj)
            {
                switch (value)
                {
                    case PowerLevel.Min:
                        DriverStack.WriteSetting("setting_voltage_sensor_vddd", Cache.SettingVoltageSensorVDDD.power_min);
                        break;

                    case PowerLevel.Nominal:
                        DriverStack.WriteSetting("setting_voltage_sensor_vddd", Cache.SettingVoltageSensorVDDD.nominal);
                        break;

                    case PowerLevel.Max:
                        DriverStack.WriteSetting("setting_voltage_sensor_vddd", Cache.SettingVoltageSensorVDDD.power_max);
                        break;
                }

                AlignData();
                RefreshModes();
            }
        }

        /// <summary>
        /// Sets the readout mode.
        /// </summary>
        /// <param name="value">The mode value.</param>
        public void SetReadOutMode(ReadOutMode value)
        {
            if (this.updatingUI)
            {
                return;
            }

            lock (lockObj)
            {
                // The trigger depends on the current BitMode, so the bit mode has to be set before
                // the readout mode.
                switch (value)
                {
                    case ReadOutMode.Read4TO1:
                        if (this.BitMode == BitMode.EightBit)
                        {
                            DriverStack.ActivateTrigger("trigger_8bit_Readout4TO1_selected");
                        }
                        else
                        {
                            DriverStack.ActivateTrigger("trigger_12bit_Readout4TO1_selected");
                        }
                        break;
                       
                    
                    case ReadOutMode.Read2TO1:
                        if (this.BitMode == BitMode.EightBit)
                        {
                            DriverStack.ActivateTrigger("trigger_8bit_Readout2TO1_selected");
                        }
                        else
                        {
                            DriverStack.ActivateTrigger("trigger_12bit_Readout2TO1_selected");
                        }
                        break;
                        
                    case ReadOutMode.Read1TO1:
                        if (this.BitMode == BitMode.EightBit)
                        {
                            DriverStack.ActivateTrigger("trigger_8bit_Readout1TO1_selected");
                        }
                        else
                        {
                            DriverStack.ActivateTrigger("trigger_12bit_Readout1TO1_selected");
                        }
                        break;

                }

                AlignData();
                // The exposure and line-rate cache is cleared, so those values are read from the
                // FPGA again after the mode change.
                RecalculateLineRateExpTime();
                RefreshModes();
            }
        }

        public void EnableTestMode()
        {

            // Fires the trigger directly; unlike the Set methods, it does not lock, realign or
            // refresh the modes.
            DriverStack.ActivateTrigger("trigger_sensor_test_mode");
        }

        public void EnableLiveMode()
        {
            DriverStack.ActivateTrigger("trigger_sensor_live_mode");
        }

        /// <summary>
        /// Sets the bit-mode.
        /// </summary>
        /// <param name="value">The mode value.</param>
        public void SetBitMode(BitMode value)
        {
            if (this.updatingUI)
            {
                return;
            }

            lock (lockObj)
            {
                switch (value)
                {
                    // Initializes the sensor with the specified mode for max frame rate
                    case BitMode.EightBit:
                        // Eight-bit mode also switches the sensor supply off before reopening,
                        // while twelve-bit mode only closes and reopens; in both cases the init
                        // trigger for that bit mode follows.
                        DriverStack.ActivateTrigger("trigger_SensorPS_off");
                        DriverStack.ActivateTrigger("trigger_close");
                        DriverStack.ActivateTrigger("trigger_open");

                        DriverStack.ActivateTrigger("trigger_init_8bit_HFR");
                        break;
                        
                    case BitMode.TwelveBit:
                        DriverStack.ActivateTrigger("trigger_close");
                        DriverStack.ActivateTrigger("trigger_open");

                        DriverStack.ActivateTrigger("trigger_init_12bit_HFR");
                        break;
                }

                AlignData();
                RecalculateLineRateExpTime();
                RefreshModes();
            }
        }

        public void SetTap(Tap value)
        {
            if (this.updatingUI)
            {
                return;
            }

            lock (lockObj)
            {
                switch (value)
                {
                    case Tap.Top:
                        DriverStack.ActivateTrigger("trigger_top_lines_select");
                        break;

                    case Tap.Bottom:
                        DriverStack.ActivateTrigger("trigger_btm_lines_select");
                        break;
                }
                // A tap change leaves the exposure and line-rate cache alone, unlike bit and
                // readout mode changes.
                AlignData();
                RefreshModes();
            }
        }

        public void PowerOff()
        {
            DriverStack.ActivateTrigger("trigger_SensorPS_off");
            // Only IsConfigured is cleared; IsConnected stays true.
            this.IsConfigured = false;
        }

        /// <summary>
        /// Perform the data align.
        /// </summary>
        public void AlignData()
        {
            // Ends by firing the live-mode trigger, so every Set method leaves the sensor in live
            // mode; AlignDataPatternMode aligns without that step.
            AlignDataPatternMode();
            DriverStack.ActivateTrigger("trigger_sensor_live_mode");
        }

        public void AlignDataPatternMode()
        {
            DriverStack.ActivateTrigger("trigger_Force_Data_Alig");
        }

        #endregion

        #region Register Operations

        public void WriteRegister(Register reg)
        {
            lock (lockObj)
            {
                // Sensor registers go to the bus of their own tap and segment after
                // AdjustUpdateRequest sets the update counter; FPGA registers go straight to the
                // FPGA bus.
                if (reg.IsSensorRegister)
                {
                    AdjustUpdateRequest(reg);
                    // For a tap whose description is Top and segment ALL, the bus is
                    // regbus_sensor_spi_top_all; a named segment keeps its case, so S3 gives
                    // regbus_sensor_spi_top_S3.
                    var reg_bus = busSensor + "_" + reg.Tap.GetDescription().ToLower() + "_" + (reg.Segment != Segment.ALL ? reg.Segment.ToString() : reg.Segment.ToString().ToLower());
                    DriverStack.WriteRegister(reg_bus, reg.Name, reg.Value);
                }
                else
                {
                    DriverStack.WriteRegister(busFPGA, reg.Name, reg.Value);
                }
            }
        }

        public uint ReadRegister(Register reg)
        {
            lock (lockObj)
            {
                // Uses the same bus name as WriteRegister, so a value read here comes from the tap
                // and segment that a write targets.
                return (reg.IsSensorRegister) ?
                    DriverStack.ReadRegister((reg.IsSensorRegister ? busSensor : busFPGA) + "_" + reg.Tap.GetDescription().ToLower() + "_" + (reg.Segment != Segment.ALL ? reg.Segment.ToString() : reg.Segment.ToString().ToLower()), reg.Name) :
                    DriverStack.ReadRegister(busFPGA, reg.Name);
            }
        }

        #endregion

        #region Grabbing Methods

        /// <summary>
        /// Enters the capture loop for capturing images and embedded metadata.
        /// </summary>
        /// <exception cref="Ralveto.Drivers.Grabbers.FX3SystemException"/>
        /// <exception cref="Ralveto.Drivers.Grabbers.FX3DeviceException"/>
        /// <exception cref="Ralveto.Drivers.Grabbers.FX3UsbException"/>
        /// <exception cref="Ralveto.Drivers.Grabbers.FX3GpifException"/>
        /// <exception cref="Ralveto.Drivers.Grabbers.FX3DataException"/>
        public void GrabImage(CancellationTokenSource token)
        {
            // The whole grab holds lockObj, so Set methods and register access wait until the
            // frame is handed off; the lock is released only inside RaiseImageTransaction.
            lock (lockObj)
            {
                IntPtr img = IntPtr.Zero;
                try
                {
                    // Cancellation is checked between each hardware step; an early return skips
                    // the event, and the finally frees any image already grabbed.
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    // Opens if it's already open, it has no effect
                    DriverStack.GetGrabber();

                    // Trigger camera to capture image and metadata
                    DriverStack.ActivateTrigger("trigger_snap");

                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    // Allocate image buffer
                    img = DriverStack.Grab();

                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    // GetImageSize fills these first; GetImageArraySize then overwrites width and
                    // height, and those later values size the copy.
                    uint width = 0, height = 0;
                    uint bitDepth = 0;

                    // Get image and metadata array size from FPGA (2 x image rows)
                    DriverStack.GetImageSize(img, out width, out height, out bitDepth);

                    // Copy the received data (exposure status) onto a managed short array
                    IntPtr ptrImgData;
                    uint stride = 0;
                    DriverStackBase.TYPE depType;
                    DriverStack.GetImageArraySize(img, out ptrImgData, out width, out height, out stride, out depType);

                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    if (width == 0 || height == 0)
                    {
                        Trace.WriteLine("returning because size is 0");
                        // A zero-size frame still raises ImageTransaction, with an empty array.
                        this.RaiseImageTransaction((int)width, (int)height, (byte)bitDepth, new byte[0]);

                        return;
                    }

                    // One short per pixel: a frame 1024 wide and 2 high copies 2048 shorts from
                    // the driver buffer.
                    var shortArray = new short[height * width];

                    Marshal.Copy(ptrImgData, shortArray, 0, (int)(height * width));

                    // After coping to results and metadata array, free driver's image
                    DriverStack.DisposeImage(img);
                    // Cleared so the finally does not free the image a second time.
                    img = IntPtr.Zero;

                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    // The byte layout follows the bit depth reported by GetImageSize.
                    byte[] array = ConvertToByteArray(shortArray, bitDepth);

                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    this.RaiseImageTransaction((int)width, (int)height, (byte)bitDepth, array);
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // A grab left by a cancellation, a zero size or a fault still frees the
                    // driver's image.
                    if (img != IntPtr.Zero)
                    {
                        DriverStack.DisposeImage(img);
                    }
                }
            }
        }

        public PGMImage GrabImage()
        {
            lock (lockObj)
            {
                // Starts at 1 and rises on each failure; with numOfRetries at 2, the call makes at
                // most two attempts before the exception leaves.
                var retries = 1;
                while (true)
                {
                    // Reset on each pass, so the finally frees only an image grabbed by the
                    // current attempt.
                    IntPtr img = IntPtr.Zero;
                    try
                    {
                        // Opens if it's already open, it has no effect
                        DriverStack.GetGrabber();

                        // Trigger camera to capture image and metadata
                        DriverStack.ActivateTrigger("trigger_snap");

                        // Allocate image buffer
                        img = DriverStack.Grab();

                        uint width = 0, height = 0;
                        uint depth = 0;

                        // Get image and metadata array size from FPGA (2 x image rows)
                        DriverStack.GetImageSize(img, out width, out height, out depth);

                        // Copy the received data (exposure status) onto a managed short array
                        IntPtr ptrImgData;
                        uint stride = 0;
                        DriverStackBase.TYPE depType;
                        DriverStack.GetImageArraySize(img, out ptrImgData, out width, out height, out stride, out depType);

                        // A zero dimension returns an empty image without raising
                        // ImageTransaction, unlike the capture-loop grab.
                        if (width == 0 || height == 0)
                        {
                            Trace.WriteLine("returning because size is 0");
                            return PGMImage.From2DArray(new short[height, width]);
                        }

                        var shortArray = new short[height * width];

                        Marshal.Copy(ptrImgData, shortArray, 0, (int)(height * width));

                        var retval = new short[height, width];

                        // If bitSize is higher than 8 we need to copy two bytes per pixel.
                        for (var row = 0; row < height; row++)
                        {
                            for (var column = 0; column < width; column++)
                            {
                                // The flat buffer is row-major: a row starts at row * width. For
                                // example, width 1024, row = 2 and column = 5 gives index 2053.
                                retval[row, column] = shortArray[row * width + column]; 
                            }
                        }

                        // Unlike the loop grab, the event here carries the image's RawData as
                        // built by PGMImage.
                        var pgmImage = PGMImage.From2DArray(retval, (int)depth);

                        // After coping to results and metadata array, free driver's image
                        DriverStack.DisposeImage(img);
                        img = IntPtr.Zero;

                        // An exception thrown by an ImageTransaction handler also lands in the
                        // catch and counts as a failed attempt, so it can cause a second snap.
                        this.RaiseImageTransaction((int)width, (int)height, (byte)depth, pgmImage.RawData);
                        
                        return pgmImage;
                    }
                    catch (Exception)
                    {
                        Trace.WriteLine("retrying GrabImage");
                        retries++;
                        if (retries <= this.numOfRetries)
                        {
                            continue;
                        }
                        // Rethrown with throw, which keeps the original stack trace.
                        throw;
                    }
                    finally
                    {
                        // A zero-size frame or a fault frees the driver's image before it returns
                        // or retries.
                        if (img != IntPtr.Zero)
                        {
                            DriverStack.DisposeImage(img);
                        }
                    }
                }
            }

        }

        #endregion

        #region IDisposable Members

        private void Dispose(bool disposing)
        {
            // Calls after the first do nothing.
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
            // The notification event is static, so a replaced driver would go on answering it.
            OnRegisterNotification -= registerNotification;

            // Notify the world that we've been disposed.
            if (this.Disposed != null) this.Disposed(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public void SetMaxFrameRate()
        {
            // The line-rate values match IsMaxFramerate: 16 for 4:1, 6 for 2:1 and 0 for 1:1; any
            // other mode writes only the exposure.
            switch (ReadOutMode)
            {
                case ReadOutMode.Read4TO1:
                    WriteRegister(busFPGA, "sensor_line_rate", 16);
                    break;

                case ReadOutMode.Read2TO1:
                    WriteRegister(busFPGA, "sensor_line_rate", 6);
                    break;

                case ReadOutMode.Read1TO1:
                    WriteRegister(busFPGA, "sensor_line_rate", 0);
                    break;
            }

            // Exposure 0 is written in every case.
            WriteRegister(busFPGA, "exp_time_select", 0);
        }

        public void ToggleMaxFrameRate()
        {
            // The current values are read before any change, so they can be saved for restoring.
            var exp = ReadRegister(busFPGA, "exp_time_select");
            var lineRate = ReadRegister(busFPGA, "sensor_line_rate");

            // IsMaxFramerate uses the cached fields, so the branch is chosen from them, while exp
            // and lineRate come straight from the FPGA.
            if (!IsMaxFramerate)
            {
                SetMaxFrameRate();

                // Saved only on the way to max frame rate; the saved values remain after a
                // restore.
                cacheExpTime = exp;
                cacheLinerate = lineRate;
            }
            else
            {
                // Nothing is restored until an earlier toggle has saved both values.
                if (cacheExpTime != UInt32.MaxValue && cacheLinerate != UInt32.MaxValue)
                {
                    // A saved line rate below the current mode's value is raised to it: in 4:1
                    // mode a saved 10 becomes 16, and in 2:1 mode a saved 4 becomes 6; other
                    // values pass unchanged.
                    cacheLinerate = (ReadOutMode == ReadOutMode.Read4TO1 && cacheLinerate < 16) ? 16 :
                                    (ReadOutMode == ReadOutMode.Read2TO1 && cacheLinerate < 6) ? 6 :
                                    ((ReadOutMode == ReadOutMode.Read1TO1 && cacheLinerate < 0) ? 0 : cacheLinerate);

                    WriteRegister(busFPGA, "exp_time_select", cacheExpTime);
                    WriteRegister(busFPGA, "sensor_line_rate", cacheLinerate);
                }
            }

            // Raised in both branches, even when nothing was restored.
            this.Notify("IsMaxFramerate");

        }

    }
}
