// Stand-in for the native driverstack binding (DriverStackBase, the class that declares the
// driverstack DLL's calls) and, through SimulatedBoard, for the board behind it: FPGA, 4LS sensor,
// LS8 light source, TCS light power meter, voltage and temperature monitors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace _4LSOpalKellyAPI.Camera
{
    /// <summary>
    /// The driverstack's calls. Every call returns a status (0 = OK) and never throws; handles
    /// are small numbers that stand for a system, a named part of it (bus, trigger, monitor...)
    /// or a grabbed image.
    /// </summary>
    public class DriverStackBase
    {
        #region Constants and enums

        public const uint driverstackWrapperApi = 0x34C50001;
        public const uint driverstackWrapperVersion = 1;

        public enum COLOR { RED, GREEN, BLUE, WHITE }

        public enum TYPE { UINT16 }

        public enum REGTYPE { READ_WRITE, READ_ONLY }

        public enum LSI_MODE { DISABLED, ENABLED }

        internal const uint OK = 0, INVALID_HANDLE = 1, NOT_FOUND = 2, NOT_LOADED = 3, DEVICE_CLOSED = 4,
            BUS_NOT_OPEN = 5, OUT_OF_RANGE = 6, ACCESS_DENIED = 7, FILE_INVALID = 8, NO_DATA = 9;

        private static readonly string[] statusTexts = { "OK", "invalid handle", "name not found", "no system file loaded",
            "device closed", "register bus not open", "value out of range", "access denied", "invalid system file", "no data" };

        #endregion

        #region Handles

        /// <summary>A named part of a system: its kind ("regbus", "trigger"...) and name.</summary>
        private sealed class Part
        {
            public SimulatedBoard Board;
            public string Kind, Name;
            public bool Open;
        }

        /// <summary>A grabbed image; its pixels stay valid until img_delete.</summary>
        private sealed class Image
        {
            public IntPtr Data;
            public uint Width, Height, Depth;
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
        private static int nextHandle = 0x10000;

        private static IntPtr NewHandle(object target)
        {
            var handle = new IntPtr(++nextHandle);
            handles[handle] = target;
            return handle;
        }

        private static T Find<T>(IntPtr handle) where T : class
        {
            handles.TryGetValue(handle, out var target);
            return target is SimulatedBoard board && board.Deleted || target is Part part && part.Board.Deleted ? null : target as T;
        }

        /// <summary>Looks a part up by name; the same name gives the same handle.</summary>
        private static uint Lookup(IntPtr system, string kind, string name, out IntPtr handle)
        {
            lock (sync)
            {
                handle = IntPtr.Zero;
                var board = Find<SimulatedBoard>(system);
                if (board == null) return INVALID_HANDLE;
                if (!board.Loaded) return NOT_LOADED;
                if (!board.Has(kind, name)) return NOT_FOUND;
                if (!board.Handles.TryGetValue(kind + ":" + name, out handle))
                    handle = board.Handles[kind + ":" + name] = NewHandle(new Part { Board = board, Kind = kind, Name = name });
                return OK;
            }
        }

        /// <summary>Runs an action on a part of the given kind, under the stand-in's lock.</summary>
        private static uint On(IntPtr handle, string kind, Func<Part, uint> action)
        {
            lock (sync)
            {
                var part = Find<Part>(handle);
                return part == null || part.Kind != kind ? INVALID_HANDLE : action(part);
            }
        }

        /// <summary>Reads a value of a part of the given kind; it is the default when the handle is bad.</summary>
        private static uint Get<T>(IntPtr handle, string kind, Func<Part, T> read, out T value)
        {
            var result = default(T);
            var status = On(handle, kind, p => { result = read(p); return OK; });
            value = result;
            return status;
        }

        #endregion

        #region System

        public static uint driverstack_api_signature() => driverstackWrapperApi;

        public static uint driverstack_version() => driverstackWrapperVersion;

        public static string status_text(uint status) => status < statusTexts.Length ? statusTexts[status] : "unknown status " + status;

        public static IntPtr system_create()
        {
            // The callers check a system file's '\' path with File.Exists before they load it, and Mono takes that '\'
            // as part of the name (MONO_IOMAP maps no relative path there): the working folder's system files are
            // also linked under such names.
            if (Path.DirectorySeparatorChar != '\\' && Directory.Exists("Driverstack Files"))
                foreach (string file in Directory.GetFiles("Driverstack Files", "*.system"))
                    symlink(file, "Driverstack Files\\" + Path.GetFileName(file));
            lock (sync) return NewHandle(new SimulatedBoard());
        }

        [DllImport("libc")]
        private static extern int symlink(string target, string link);

        public static uint system_option_set(IntPtr system, string option) => OnSystem(system, board => board.SetOption(option) ? OK : NOT_FOUND);

        /// <summary>Loads a ".system" file: the magic line "4LS-SIM-SYSTEM" then key=value lines; '\' separates folders.</summary>
        public static uint system_load(IntPtr system, string filePath)
        {
            string[] lines;
            try { lines = File.ReadAllLines(filePath.Replace('\\', Path.DirectorySeparatorChar)); }
            catch (Exception) { return NOT_FOUND; }
            return OnSystem(system, board => board.Load(lines) ? OK : FILE_INVALID);
        }

        public static uint system_delete(IntPtr system) => OnSystem(system, board => { board.Deleted = true; return OK; });

        public static uint system_clear_events(IntPtr system) => OnSystem(system, board => { board.Pending = null; return OK; });

        private static uint OnSystem(IntPtr system, Func<SimulatedBoard, uint> action)
        {
            lock (sync)
            {
                var board = Find<SimulatedBoard>(system);
                return board == null ? INVALID_HANDLE : action(board);
            }
        }

        public static uint system_get_regbus(IntPtr system, string name, out IntPtr regbus) => Lookup(system, "regbus", name, out regbus);
        public static uint system_get_grabber(IntPtr system, string name, out IntPtr grabber) => Lookup(system, "grabber", name, out grabber);
        public static uint system_get_lsi(IntPtr system, string name, out IntPtr lsi) => Lookup(system, "lsi", name, out lsi);
        public static uint system_get_region(IntPtr system, string name, out IntPtr region) => Lookup(system, "region", name, out region);
        public static uint system_get_counter(IntPtr system, string name, out IntPtr counter) => Lookup(system, "counter", name, out counter);
        public static uint system_get_setting(IntPtr system, string name, out IntPtr setting) => Lookup(system, "setting", name, out setting);
        public static uint system_get_monitor(IntPtr system, string name, out IntPtr monitor) => Lookup(system, "monitor", name, out monitor);
        public static uint system_get_trigger(IntPtr system, string name, out IntPtr trigger) => Lookup(system, "trigger", name, out trigger);
        public static uint system_get_stream(IntPtr system, string name, out IntPtr stream) => Lookup(system, "stream", name, out stream);

        #endregion

        #region Register buses and maps

        public static uint regbus_open(IntPtr regbus) => On(regbus, "regbus", p => p.Board.IsOpen ? Set(p, true) : DEVICE_CLOSED);

        public static uint regbus_close(IntPtr regbus) => On(regbus, "regbus", p => Set(p, false));

        private static uint Set(Part bus, bool open)
        {
            bus.Open = open;
            return OK;
        }

        public static uint regbus_write(IntPtr regbus, string register, uint value) =>
            On(regbus, "regbus", p => !p.Board.IsOpen ? DEVICE_CLOSED : !p.Open ? BUS_NOT_OPEN : p.Board.WriteRegister(p.Name, register, value));

        public static uint regbus_read(IntPtr regbus, string register, out uint value)
        {
            uint read = 0;
            var status = On(regbus, "regbus", p => !p.Board.IsOpen ? DEVICE_CLOSED : !p.Open ? BUS_NOT_OPEN : p.Board.ReadRegister(p.Name, register, out read));
            value = read;
            return status;
        }

        public static uint regbus_read_string(IntPtr regbus, string register, out string value, ref uint length)
        {
            var status = regbus_read(regbus, register, out var read);
            value = status == OK ? read.ToString() : string.Empty;
            if (value.Length > length) value = value.Substring(0, (int)length);
            length = (uint)value.Length;
            return status;
        }

        public static uint regbus_regmap(IntPtr regbus, out IntPtr regmap)
        {
            var map = IntPtr.Zero;
            var status = On(regbus, "regbus", p => Lookup(HandleOf(p.Board), "regmap", p.Board.MapOf(p.Name), out map));
            regmap = map;
            return status;
        }

        private static IntPtr HandleOf(SimulatedBoard board)
        {
            foreach (var entry in handles)
                if (entry.Value == board) return entry.Key;
            return IntPtr.Zero;
        }

        public static uint regmap_count(IntPtr regmap, out uint count) => Get(regmap, "regmap", p => (uint)SimulatedBoard.Map(p.Name).Count, out count);

        public static uint regmap_get_name(IntPtr regmap, uint index, out string name)
        {
            string found = null;
            var status = On(regmap, "regmap", p =>
            {
                var map = SimulatedBoard.Map(p.Name);
                if (index >= map.Count) return OUT_OF_RANGE;
                found = map[(int)index].Name;
                return OK;
            });
            name = found ?? string.Empty;
            return status;
        }

        public static uint regmap_get_reg(IntPtr regmap, string name, out uint address, out uint position, out uint length, out uint defaultValue, out REGTYPE type)
        {
            SimulatedBoard.Register reg = null;
            var status = On(regmap, "regmap", p => (reg = SimulatedBoard.Map(p.Name).Find(r => r.Name == name)) == null ? NOT_FOUND : OK);
            address = reg?.Address ?? 0;
            position = 0;
            length = 16;
            defaultValue = reg?.Default ?? 0;
            type = reg?.ReadOnly == true ? REGTYPE.READ_ONLY : REGTYPE.READ_WRITE;
            return status;
        }

        #endregion

        #region Triggers, counters, region, settings, monitors, streams

        public static uint trigger_start(IntPtr trigger) => On(trigger, "trigger", p => p.Board.Fire(p.Name));

        public static uint counter_get(IntPtr counter, out uint value) => Get(counter, "counter", p => p.Board.Counters[p.Name], out value);

        public static uint counter_set(IntPtr counter, uint value) => On(counter, "counter", p => { p.Board.Counters[p.Name] = value; return OK; });

        public static uint region_get_window(IntPtr region, out uint left, out uint top, out uint width, out uint height)
        {
            left = top = 0;
            height = 2;
            return Get(region, "region", p => (uint)p.Board.Width, out width);
        }

        public static uint setting_write(IntPtr setting, double value) => On(setting, "setting", p => p.Board.WriteSetting(p.Name, value));

        public static uint setting_setpoint(IntPtr setting, out double setpoint) => ReadSetting(setting, 0, out setpoint);

        public static uint setting_read(IntPtr setting, out double value) => ReadSetting(setting, 1, out value);

        public static uint setting_range(IntPtr setting, out double min, out double max)
        {
            ReadSetting(setting, 2, out min);
            return ReadSetting(setting, 3, out max);
        }

        /// <summary>What 0 = setpoint, 1 = actual output, 2 = minimum, 3 = maximum.</summary>
        private static uint ReadSetting(IntPtr setting, int what, out double value) => Get(setting, "setting", p => p.Board.ReadSetting(p.Name, what), out value);

        public static uint monitor_read(IntPtr monitor, out double value)
        {
            double read = 0;
            var status = On(monitor, "monitor", p => p.Board.IsOpen ? p.Board.ReadMonitor(p.Name, out read) : DEVICE_CLOSED);
            value = read;
            return status;
        }

        /// <summary>The board has no streams, so no stream handle exists to read from.</summary>
        public static uint stream_read(IntPtr stream, byte[] buffer, ref uint length) => On(stream, "stream", p => NO_DATA);

        #endregion

        #region Grabber and images

        /// <summary>
        /// Takes the snapped frame (or snaps one) and waits until the sensor has read it out.
        /// </summary>
        public static uint grabber_grab(IntPtr grabber, uint timeout, out IntPtr img)
        {
            SimulatedBoard.Frame frame = null;
            var status = On(grabber, "grabber", p =>
            {
                if (!p.Board.IsOpen) return DEVICE_CLOSED;
                frame = p.Board.Pending ?? p.Board.Snap();
                p.Board.Pending = null;
                return OK;
            });
            img = IntPtr.Zero;
            if (status != OK) return status;

            var wait = frame.ReadyAt - DateTime.Now;
            if (wait > TimeSpan.Zero) Thread.Sleep(wait);

            var image = new Image { Width = (uint)frame.Width, Height = (uint)frame.Height, Depth = (uint)frame.Depth };
            image.Data = Marshal.AllocHGlobal(Math.Max(1, frame.Pixels.Length * 2));
            Marshal.Copy(frame.Pixels, 0, image.Data, frame.Pixels.Length);
            lock (sync) img = NewHandle(image);
            return OK;
        }

        public static uint img_size(IntPtr img, out uint sizeX, out uint sizeY, out uint depth)
        {
            lock (sync)
            {
                var image = Find<Image>(img);
                sizeX = image?.Width ?? 0;
                sizeY = image?.Height ?? 0;
                depth = image?.Depth ?? 0;
                return image == null ? INVALID_HANDLE : OK;
            }
        }

        public static uint img_array(IntPtr img, out IntPtr array, out uint sizeX, out uint sizeY, out uint stride, out TYPE type)
        {
            var status = img_size(img, out sizeX, out sizeY, out _);
            lock (sync) array = Find<Image>(img)?.Data ?? IntPtr.Zero;
            stride = sizeX * 2;
            type = TYPE.UINT16;
            return status;
        }

        public static uint img_delete(IntPtr img)
        {
            lock (sync)
            {
                var image = Find<Image>(img);
                if (image == null) return INVALID_HANDLE;
                handles.Remove(img);
                Marshal.FreeHGlobal(image.Data);
                return OK;
            }
        }

        #endregion

        #region Light source

        public static uint lsi_init(IntPtr lsi) => On(lsi, "lsi", p => p.Board.Light.Init());
        public static uint lsi_set_magnitude(IntPtr lsi, double magnitude) => On(lsi, "lsi", p => p.Board.Light.Stage(4, magnitude));
        public static uint lsi_set_modulation(IntPtr lsi, double modulation) => On(lsi, "lsi", p => p.Board.Light.Stage(5, modulation));
        public static uint lsi_set_mode(IntPtr lsi, LSI_MODE mode) => On(lsi, "lsi", p => p.Board.Light.Stage(6, (double)mode));
        public static uint lsi_commit(IntPtr lsi) => On(lsi, "lsi", p => p.Board.Light.Commit());

        public static uint lsi_set_rgbw(IntPtr lsi, uint r, uint g, uint b, uint w) =>
            On(lsi, "lsi", p => Math.Max(Math.Max(r, g), Math.Max(b, w)) > SimulatedBoard.LightSource.FullScale ? OUT_OF_RANGE
                : p.Board.Light.Stage(0, r) | p.Board.Light.Stage(1, g) | p.Board.Light.Stage(2, b) | p.Board.Light.Stage(3, w));

        #endregion
    }
}
