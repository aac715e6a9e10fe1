// Stand-in for the board behind the native driverstack: the FPGA and its registers, the 4LS
// sensor (register maps per tap and segment, pixels), the LS8 light source, the TCS light power
// meter and the voltage, current and temperature monitors. DriverStackBase drives it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace _4LSOpalKellyAPI.Camera
{
    internal sealed class SimulatedBoard
    {
        #region Tables

        internal sealed class Register
        {
            public string Name;
            public uint Address, Default;
            public bool ReadOnly;
        }

        /// <summary>Register maps: "name=default", a trailing '!' marks a read-only register.</summary>
        private static readonly List<Register> sensorMap = Parse(
            "CRReg=65! STS1Reg=58 STS2Reg! STS3Reg BLOReg=32 AGL1Reg=32 AGL2Reg=32 CT1Reg CT2Reg CT3Reg EORReg! PBCReg PLVDReg TMXReg " +
            "TMDReg=16! TSQ1L1Reg! TSQ2L1Reg! TSQ3L1Reg! TDSL1Reg! TSQ1L2Reg! TSQ2L2Reg! TSQ3L2Reg! TDSL2Reg! SMT1Reg SMT2Reg SROIReg " +
            "EROIReg TEMPReg! RRQReg STS4Reg! STS5Reg! STS6Reg!");

        private static readonly List<Register> fpgaMap = Parse(
            "fpga_version_major! fpga_version_minor! sensor_spi_register_address timing_gen_en auto_start_up led_activate sensor_adc_mode " +
            "reset_mclk_change ext_sync fpga_clk_select_mode fpga_select_mode rst_cvc_off rst_cds_off sample_off start_ad_off " +
            "start_readout_off rst_sp_off rst_sp_cds_en trigger sequence segment_select topbtm_select vrst_special mclk_enable n_rst_spi " +
            "n_rst_pll n_rst_logic training_done_check training_pattern video_switch_dest data_output_enable test_pattern_enable " +
            "test_pattern_select outputs_per_segment jtag_image_select LPM_REG_WRITE LPM_VAL_WRITE LPM_CLEAR LPM_RED LPM_GREEN LPM_BLUE " +
            "line_rate_clocks_MSB line_rate_clocks_LSB TIMING_8BIT_STARTAD TIMING_8BIT_RESETA TIMING_8BIT_RESETB TIMING_8BIT_EXPOSURE " +
            "TIMING_8BIT_SAMPLE TIMING_8BIT_READOUT TIMING_8BIT_IDLE TIMING_12BIT_STARTAD TIMING_12BIT_RESETA TIMING_12BIT_RESETB " +
            "TIMING_12BIT_EXPOSURE TIMING_12BIT_SAMPLE TIMING_12BIT_READOUT TIMING_12BIT_IDLE exp_time_select=8 sensor_line_rate=16 " +
            "roi_enable! roi_columns!");

        private static List<Register> Parse(string map) => map.Split(' ').Select((entry, i) => new Register
        {
            Name = entry.Split('=', '!')[0],
            Address = (uint)i,
            Default = entry.Contains('=') ? uint.Parse(entry.Split('=')[1].TrimEnd('!')) : 0,
            ReadOnly = entry.EndsWith("!")
        }).ToList();

        internal static List<Register> Map(string name) => name == "fpga" ? fpgaMap : sensorMap;

        private static readonly string[] triggers = ("open close init init_8bit_HFR init_12bit_HFR snap sensor_live_mode sensor_test_mode " +
            "Force_Data_Alig top_lines_select btm_lines_select SensorPS_off FPGA_timing_enable FPGA_timing_disable load_settings_power_min " +
            "load_settings_power_on load_settings_power_max 8bit_Readout4TO1_selected 8bit_Readout2TO1_selected 8bit_Readout1TO1_selected " +
            "12bit_Readout4TO1_selected 12bit_Readout2TO1_selected 12bit_Readout1TO1_selected").Split(' ').Select(t => "trigger_" + t).ToArray();

        private static readonly string[] monitors = { "monitor_MON_IN13", "monitor_MON_IN14", "monitor_MON_IN15", "monitor_MON_IN16",
            "monitor_4LS_Temp", "temperature_max31826", "monitor_lpm_red", "monitor_lpm_green", "monitor_lpm_blue", "monitor_lpm_clear" };

        /// <summary>Line width per system option (the sensor's size); segments are 2576 pixels wide.</summary>
        private static readonly Dictionary<string, int> widths = new Dictionary<string, int>
            { ["15K"] = 15456, ["12K5"] = 12880, ["10K"] = 10304, ["5K"] = 5152, ["5K_ROI"] = 5152 };

        private const double referenceExposure = (8 * 256 + 680) * 16.667e-9;

        #endregion

        #region State

        internal sealed class Frame
        {
            public short[] Pixels;
            public int Width, Height, Depth;
            public DateTime ReadyAt;
        }

        public bool Deleted, Loaded, IsOpen, Powered;
        public int Width = 15456;
        public readonly Dictionary<string, IntPtr> Handles = new Dictionary<string, IntPtr>();
        /// <summary>The frame buffer: the last snapped frame not yet grabbed.</summary>
        public Frame Pending;
        public readonly Dictionary<string, uint> Counters = new Dictionary<string, uint> { ["counter_number_of_frames"] = 128, ["counter_sts1value"] = 0 };
        public readonly LightSource Light = new LightSource();

        private string option = "15K";
        private uint version;
        private DateTime poweredSince;
        private uint seed = 2463534242;
        /// <summary>Sensor registers: 6 segments of the top tap, then 6 of the bottom tap.</summary>
        private readonly Dictionary<string, uint[]> sensor = new Dictionary<string, uint[]>();
        private readonly Dictionary<string, uint> fpga = new Dictionary<string, uint>();
        /// <summary>Setpoint, range, then the power-min, power-on and power-max presets.</summary>
        private readonly Dictionary<string, double[]> settings = new Dictionary<string, double[]>
        {
            ["setting_voltage_sensor_vdda"] = new[] { 3.3, 3.0, 3.6, 3.2, 3.3, 3.4 },
            ["setting_voltage_sensor_vddd"] = new[] { 1.8, 1.5, 2.1, 1.7, 1.8, 1.9 }
        };

        #endregion

        #region System

        public bool Has(string kind, string name)
        {
            switch (kind)
            {
                case "regbus": return name == "regbus_fpga" || SensorBus(name, out _, out _);
                case "regmap": return name == "fpga" || name == "sensor";
                case "grabber": return name == "grabber_full_frame";
                case "lsi": return name == "lsi";
                case "region": return name == "region_target";
                case "counter": return Counters.ContainsKey(name);
                case "setting": return settings.ContainsKey(name);
                case "monitor": return monitors.Contains(name);
                case "trigger": return triggers.Contains(name);
                default: return false;
            }
        }

        public bool SetOption(string name)
        {
            if (!widths.ContainsKey(name)) return false;
            option = name;
            Width = widths[name];
            return true;
        }

        public bool Load(string[] lines)
        {
            var content = lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
            if (content.FirstOrDefault() != "4LS-SIM-SYSTEM") return false;
            var board = content.FirstOrDefault(l => l.StartsWith("board=V"));
            version = board == null ? 1 : uint.Parse(board.Substring(7));
            foreach (var reg in fpgaMap) fpga[reg.Name] = reg.Default;
            fpga["fpga_version_major"] = version;
            fpga["roi_enable"] = option == "5K_ROI" ? 1u : 0;
            fpga["roi_columns"] = option == "5K_ROI" ? (uint)Width : 0;
            ResetSensor();
            return Loaded = true;
        }

        private void ResetSensor()
        {
            foreach (var reg in sensorMap) sensor[reg.Name] = Enumerable.Repeat(reg.Default, 12).ToArray();
        }

        #endregion

        #region Registers

        internal string MapOf(string bus) => bus == "regbus_fpga" ? "fpga" : "sensor";

        /// <summary>"regbus_sensor_spi" (both taps) or "regbus_sensor_spi_top|btm_A..F|all"; -1 means all.</summary>
        private static bool SensorBus(string bus, out int tap, out int seg)
        {
            var parts = bus.Split('_');
            tap = parts.Length == 5 ? Array.IndexOf(new[] { "top", "btm" }, parts[3]) : -1;
            seg = parts.Length == 5 && parts[4].Length == 1 ? "ABCDEF".IndexOf(parts[4], StringComparison.Ordinal) : -1;
            return bus == "regbus_sensor_spi" || bus.StartsWith("regbus_sensor_spi_") && tap >= 0 && (seg >= 0 || parts[4] == "all");
        }

        /// <summary>A read through "all" or the root bus answers segment A (of the top tap).</summary>
        public uint ReadRegister(string bus, string name, out uint value)
        {
            value = 0;
            if (bus == "regbus_fpga") return fpga.TryGetValue(name, out value) ? DriverStackBase.OK : DriverStackBase.NOT_FOUND;
            if (!sensor.TryGetValue(name, out var values) || !SensorBus(bus, out var tap, out var seg)) return DriverStackBase.NOT_FOUND;
            value = values[Math.Max(tap, 0) * 6 + Math.Max(seg, 0)];
            return DriverStackBase.OK;
        }

        /// <summary>A write through "all" reaches every segment of the tap, through the root bus both taps.</summary>
        public uint WriteRegister(string bus, string name, uint value)
        {
            var reg = Map(MapOf(bus)).Find(r => r.Name == name);
            if (reg == null) return DriverStackBase.NOT_FOUND;
            if (reg.ReadOnly) return DriverStackBase.ACCESS_DENIED;
            if (bus == "regbus_fpga")
            {
                fpga[name] = value & 0xFFFF;
                return DriverStackBase.OK;
            }
            SensorBus(bus, out var tap, out var seg);
            for (var i = 0; i < 12; i++)
                if ((tap < 0 || i / 6 == tap) && (seg < 0 || i % 6 == seg)) sensor[name][i] = value & 0xFFFF;
            return DriverStackBase.OK;
        }

        #endregion

        #region Triggers and settings

        public uint Fire(string name)
        {
            if (name == "trigger_close" || name == "trigger_open")
            {
                IsOpen = Powered = name == "trigger_open";
                poweredSince = DateTime.Now;
                return DriverStackBase.OK;
            }
            if (!IsOpen) return DriverStackBase.DEVICE_CLOSED;
            switch (name)
            {
                case "trigger_init":
                case "trigger_init_8bit_HFR":
                case "trigger_init_12bit_HFR":
                    ResetSensor();
                    foreach (var reg in "outputs_per_segment fpga_select_mode topbtm_select exp_time_select sensor_line_rate".Split(' '))
                        fpga[reg] = fpgaMap.Find(r => r.Name == reg).Default;
                    fpga["sensor_adc_mode"] = name.Contains("8bit") ? 1u : 0;
                    break;
                case "trigger_sensor_live_mode":
                case "trigger_sensor_test_mode":
                    sensor["TMDReg"] = Enumerable.Repeat(name.Contains("live") ? 16u : 0, 12).ToArray();
                    break;
                case "trigger_top_lines_select":
                case "trigger_btm_lines_select":
                    fpga["fpga_select_mode"] = fpga["topbtm_select"] = name.Contains("btm") ? 1u : 0;
                    break;
                case "trigger_Force_Data_Alig": fpga["training_done_check"] = 1; break;
                case "trigger_SensorPS_off": Powered = false; break;
                case "trigger_FPGA_timing_enable": fpga["timing_gen_en"] = 1; break;
                case "trigger_FPGA_timing_disable": fpga["timing_gen_en"] = 0; break;
                case "trigger_snap": Pending = Snap(); break;
                default:
                    if (name.StartsWith("trigger_load_settings_power_"))
                    {
                        var preset = 3 + Array.IndexOf(new[] { "min", "on", "max" }, name.Substring(28));
                        foreach (var setting in settings.Values) setting[0] = setting[preset];
                    }
                    else
                    {
                        // trigger_<8|12>bit_Readout<4|2|1>TO1_selected
                        var ratio = name[name.IndexOf("Readout", StringComparison.Ordinal) + 7];
                        fpga["outputs_per_segment"] = ratio == '4' ? 1u : ratio == '2' ? 2u : 0;
                        fpga["sensor_adc_mode"] = name.Contains("_8bit_") ? 1u : 0;
                        fpga["sensor_line_rate"] = Math.Max(fpga["sensor_line_rate"], MinLineRate());
                    }
                    break;
            }
            return DriverStackBase.OK;
        }

        /// <summary>What 0 = setpoint, 1 = actual output (0 V unpowered), 2 = minimum, 3 = maximum.</summary>
        public double ReadSetting(string name, int what) => what == 1 ? (Powered ? settings[name][0] : 0) : settings[name][what == 0 ? 0 : what - 1];

        public uint WriteSetting(string name, double value)
        {
            var setting = settings[name];
            if (value < setting[1] || value > setting[2]) return DriverStackBase.OUT_OF_RANGE;
            setting[0] = value;
            return DriverStackBase.OK;
        }

        #endregion

        #region Monitors

        public uint ReadMonitor(string name, out double value)
        {
            double vdda = ReadSetting("setting_voltage_sensor_vdda", 1), vddd = ReadSetting("setting_voltage_sensor_vddd", 1);
            double[] light = { Light.Emission(0), Light.Emission(1), Light.Emission(2) };
            var colour = Array.IndexOf(monitors, name) - 6;
            switch (name)
            {
                case "monitor_MON_IN13": value = Powered ? vdda + Noise(0.001) : 0; break;
                case "monitor_MON_IN15": value = Powered ? vddd + Noise(0.001) : 0; break;
                case "monitor_MON_IN14": value = Powered ? 0.15 * vdda / 3.3 + 0.5e-6 / LinePeriod() + Noise(0.0005) : 0; break;
                case "monitor_MON_IN16":
                    value = Powered ? (0.04 + 0.06 * (EightBit ? 1 : 0.75) + 0.02 * fpga["timing_gen_en"]) * vddd / 1.8 + Noise(0.0005) : 0;
                    break;
                case "temperature_max31826": value = 24.5 + Noise(0.05); break;
                case "monitor_4LS_Temp":
                    value = 24.5 + (Powered ? 9 * (1 - Math.Exp(-(DateTime.Now - poweredSince).TotalSeconds / 120)) : 0) + Noise(0.05);
                    break;
                case "monitor_lpm_clear": value = 4 + 900 * light.Sum() + Noise(0.3); break;
                default: value = 4 + 1000 * (light[colour] + 0.03 * (light.Sum() - light[colour])) + Noise(0.3); break;
            }
            return DriverStackBase.OK;
        }

        private double Noise(double sigma) => sigma * Noise();

        #endregion

        #region Frames

        private bool EightBit => (fpga["sensor_adc_mode"] & 1) == 1;

        private uint MinLineRate() => (fpga["outputs_per_segment"] & 3) == 1 ? 16u : (fpga["outputs_per_segment"] & 3) == 2 ? 6u : 0;

        private double Clock => EightBit ? 12.5e-9 : 16.667e-9;

        private double LinePeriod() => (Math.Max(fpga["sensor_line_rate"], MinLineRate()) * 128 + fpga["exp_time_select"] * 255 + (EightBit ? 670 : 748)) * Clock;

        /// <summary>Fixed pseudo-random number in [0, 1) for an index (fixed pattern noise).</summary>
        private static double Fixed(int i)
        {
            var x = (uint)i * 2654435761u;
            x ^= x >> 15;
            x *= 2246822519u;
            x ^= x >> 13;
            return (x & 0xFFFFFF) / 16777216.0;
        }

        /// <summary>
        /// Reads the selected tap's two lines counter times: row 2k is line 0, row 2k+1 line 1. Values
        /// (12-bit DN, 8-bit mode divides by 16) are the black level set by BLOReg plus the light of
        /// every colour (it is told the sensor's size, not its colour filters), scaled by exposure and
        /// the AGL2Reg (line 0) or AGL1Reg (line 1) gain of the segment; the 16 columns at each end
        /// are dark; test mode gives a ramp.
        /// </summary>
        public Frame Snap()
        {
            var tap = (int)(fpga["fpga_select_mode"] & 1);
            var rows = 2 * (int)Counters["counter_number_of_frames"];
            var frame = new Frame { Width = Width, Height = rows, Depth = EightBit ? 8 : 12, Pixels = new short[Width * rows] };
            frame.ReadyAt = DateTime.Now + TimeSpan.FromSeconds(rows / 2 * LinePeriod());
            if (!Powered) return frame;

            var exposure = (fpga["exp_time_select"] * 256 + (EightBit ? 558 : 680)) * Clock / referenceExposure;
            double[] black = new double[6], signal = new double[12];
            for (var s = 0; s < 6; s++)
            {
                black[s] = 100 + 4 * (Math.Min(sensor["BLOReg"][tap * 6 + s], 255) - 32.0) + 24 * (Fixed(tap * 6 + s) - 0.5) + 3 * exposure;
                for (var line = 0; line < 2; line++)
                {
                    var gain = 0.5 + Math.Min(sensor[line == 0 ? "AGL2Reg" : "AGL1Reg"][tap * 6 + s], 255) / 64.0;
                    var light = Enumerable.Range(0, 3).Sum(c => Light.Emission(c));
                    signal[line * 6 + s] = 4000 * light * exposure * gain * (0.96 + 0.08 * Fixed(100 + tap * 12 + line * 6 + s));
                }
            }
            var scale = EightBit ? 1 / 16.0 : 1;
            var max = EightBit ? 255 : 4095;
            var test = sensor["TMDReg"].Skip(tap * 6).Take(6).Select(v => v != 16).ToArray();
            var response = Enumerable.Range(0, Width).Select(x => x < 16 || x >= Width - 16 ? 0 : 0.99 + 0.02 * Fixed(1000 + x)).ToArray();
            var pixels = frame.Pixels;
            for (var y = 0; y < rows; y++)
            {
                var line = y & 1;
                for (var x = 0; x < Width; x++)
                {
                    var s = x / 2576;
                    if (test[s])
                    {
                        pixels[y * Width + x] = (short)((x + 64 * line) & max);
                        continue;
                    }
                    var p = signal[line * 6 + s] * response[x];
                    var v = black[s] + p + Noise() * Math.Sqrt(2.25 + p / 4);
                    pixels[y * Width + x] = (short)Math.Max(0, Math.Min(max, (int)(v * scale + 0.5)));
                }
            }
            return frame;
        }

        /// <summary>Fast noise of deviation 1 (xorshift, triangular: the sum of two uniforms).</summary>
        private double Noise()
        {
            var x = seed;
            x ^= x << 13;
            x ^= x >> 17;
            x ^= x << 5;
            var y = x ^ x << 13;
            y ^= y >> 17;
            y ^= y << 5;
            seed = y;
            return ((double)x + y - 4294967296.0) * 5.7e-10;
        }

        #endregion

        #region Light source

        /// <summary>LS8 light source: staged values take effect on commit.</summary>
        internal sealed class LightSource
        {
            public const uint FullScale = 127;
            /// <summary>Red, green, blue, white, magnitude, modulation, mode.</summary>
            private readonly double[] staged = new double[7], active = new double[7];

            public uint Init()
            {
                Array.Clear(staged, 0, 7);
                staged[4] = staged[5] = 1;
                return Commit();
            }

            public uint Stage(int index, double value)
            {
                staged[index] = value;
                return DriverStackBase.OK;
            }

            public uint Commit()
            {
                Array.Copy(staged, active, 7);
                return DriverStackBase.OK;
            }

            /// <summary>Emitted power of red (0), green (1) or blue (2), 0 to 1.</summary>
            public double Emission(int colour) =>
                active[6] == (double)DriverStackBase.LSI_MODE.ENABLED ? Math.Min(1, (active[colour] + active[3]) / FullScale) * active[4] * active[5] : 0;
        }

        #endregion
    }
}
