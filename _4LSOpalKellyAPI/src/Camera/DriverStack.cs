namespace _4LSOpalKellyAPI.Camera
{
    #region Imports

    using _4LSOpalKellyAPI.Model;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.ExceptionServices;

    #endregion

    /// <summary>
    /// Static facade over the native calls declared in DriverStackBase. The handles and the lock
    /// are static, so every instance shares one attached system and one grabber, and the
    /// constructor only checks the DLL before use.
    /// </summary>
    public class DriverStack : DriverStackBase
    {
        #region Members
        /// <summary>
        /// One lock serialises every native call that takes it, including the retry loops, so a
        /// slow retry blocks all other callers until it returns or throws.
        /// </summary>
        private static object lockObj = new object();
        public delegate void RegisterNotificationEventHandler(Object source, RegisterOperationNotification e);
        public static event RegisterNotificationEventHandler OnRegisterNotification;
        /// <summary>
        /// Zero means detached. CreateDriverStack sets it and CloseDriverstack resets it to zero;
        /// IsAttached reads nothing else.
        /// </summary>
        private static IntPtr system;
        /// <summary>
        /// Set only by GetGrabber, so Grab uses whatever handle this holds, zero until GetGrabber
        /// succeeds.
        /// </summary>
        private static IntPtr grabber;
        /// <summary>
        /// Retries after the first failure, so each retrying method makes up to three attempts:
        /// with 2, the counter reaches 3 on the third failure and that failure is thrown.
        /// </summary>
        private static int numOfRetries = 2; 
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DriverStack()
        {
            // The API signature is checked first, so a DLL with a different signature is reported
            // as invalid rather than as a version mismatch.
            if (!isCompatibleDll())
            {
                throw new Exceptions.DriverstackException("Invalid Driverstack DLL.");
            }

            // Both checks must pass; a DLL with a matching signature but another version is still
            // refused.
            if(!isSameDll())
            {
                throw new Exceptions.DriverstackException("The wrapper does not support the current Driverstack DLL version.");
            }
        } 
        #endregion

        #region DriverStack Implementation

        /// <summary>
        /// Signals the attached/detached status of the driverstack.
        /// </summary>
        public static bool IsAttached
        {
            get
            {
                return system != IntPtr.Zero;
            } 
        }
        /// <summary>
        /// Compare wrapper API version values 
        /// with DLL API version values.
        /// </summary>
        /// <returns></returns>
        public static bool isCompatibleDll()
        {
            // Must equal the wrapper's expected signature exactly; any other value is treated as
            // an invalid DLL.
            return (driverstack_api_signature() == driverstackWrapperApi);    
        }
        /// <summary>
        /// Verifies if the wrapper's and the dll's versions matches
        /// </summary>
        /// <returns></returns>
        public static bool isSameDll()
        {
            // Exact equality, so a newer DLL is refused just like an older one.
            return (driverstack_version() == driverstackWrapperVersion);
        }

        /// <summary>
        /// Verifies communication status
        /// </summary>
        /// <param name="status"></param>
        public static void CheckStatus(uint status)
        {
            // Zero is the only success code; any other value, whatever its meaning, becomes a
            // DriverstackException.
            if (status != 0)
            {
                string message;
                // If status_text itself throws, a fixed placeholder is used, so the exception
                // below still carries the numeric status instead of being replaced by the lookup
                // failure.
                try
                {
                    message =" (" +status_text(status)+ ")";
                }
                catch
                {
                    message = " ( no message )";
                }
                // The message holds the raw status number plus its text, e.g. status 5 gives
                // "...device : 5 (text)".
                throw new Exceptions.DriverstackException("There is a problem communicating with device : " + status.ToString() + message );
            }    
        }
        /// <summary>
        /// It creates the driverstack connection. Should be the first method called to do so.
        /// </summary>
        public static void CreateDriverStack()
        {
            lock (lockObj)
            {
                // The process must be 64-bit; in a 32-bit process this throws before any native
                // call is made.
                if (!(Environment.Is64BitProcess))
                {
                    throw new global::_4LSOpalKellyAPI.Exceptions.DriverstackException("The app is not x64, DriverStack could not be lauched!");
                }

                Trace.TraceInformation("Attaching DriverStack");
                // The return value is not checked here. A second call replaces the stored handle
                // without deleting the earlier one.
                system = system_create();
            }
        }
        /// <summary>
        /// Loads a driverstack 'system' file (***.dll file generated through the driverstack Synthesis tool). 
        /// Should be done following the createDriverstack method.
        /// </summary>
        /// <param name="filePath"></param>
        public static void LoadSystemFile(string filePath)
        {
            lock (lockObj)
            {
                // A missing file is reported here before the native load, so the native status
                // code is only seen for files that exist.
                if (!(File.Exists(filePath)))
                {
                    throw new Exceptions.DriverstackException("Error loading driverstack: System file not found!");
                }
                try
                {
                    Trace.TraceInformation("Loading DriverStack system");  
                    // Needs CreateDriverStack to have run first; otherwise the handle passed is
                    // zero.
                    CheckStatus(system_load(system, filePath));
                
                    return;
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error loading DriverStack system!");
                    // Any failure, including a non-zero status, is wrapped again, so the native
                    // status sits in the inner exception.
                    throw new Exceptions.DriverstackException("Error loading DriverStack system!", e);            
                }
            }
        }
        /// <summary>
        /// Gets a light source from the driverstack system.
        /// </summary>
        /// <param name="name">name of the light source defined in the driverstack system config file(***.stack).</param>
        /// <returns></returns>
        public static IntPtr GetLightSource(String name)
        {
            lock (lockObj)
            {
                try
                {
                    Trace.TraceInformation("Getting light source");          
                    IntPtr lsi;
                    // The native lookup always asks for "lsi". The name parameter is only used in
                    // the error text, so any name returns the same handle.
                    CheckStatus(system_get_lsi(system, "lsi", out lsi));
                
                    return lsi;
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error getting light source: " + name);
                    throw new Exceptions.DriverstackException("Error getting light source: " + name, e);
                }
            }
        }
        /// <summary>
        /// Sends option to the driverstack system.
        /// Options are hardware dependent and can be take "manual" as value.
        /// This option release the power off the acquisition module upon driverstack deattach.
        /// </summary>
        /// <param name="option"></param>
        public static void SetOption(String option)
        {
            lock (lockObj)
            {
                try
                {
                    Trace.TraceInformation("Setting \""+option+"\" option");
                    // The native return value is not passed to CheckStatus, so only a thrown
                    // exception reaches the catch.
                    system_option_set(system, option);

                    return;
                    
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error setting option: "+option);
                    throw new Exceptions.DriverstackException("Error setting option: " + option, e);
                }  
            }
            
        }
        /// <summary>
        /// Creates the full frame grabber in the driverstack system.
        /// </summary>
        public static void GetGrabber()
        {
            lock (lockObj)
            {
                try
                {
                    // The second argument is a format string argument list, not a category.
                    // Messages tagged "extended" are how the high-rate grab and snap-trigger
                    // traces are marked.
                    Trace.TraceInformation("Get grabber: grabber_full_frame", "extended");
                    // On success the handle is stored in the static grabber field that Grab reads.
                    // Calling again replaces it.
                    CheckStatus(system_get_grabber(system, "grabber_full_frame", out grabber));
                 
                    return;
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error getting grabber: grabber_full_frame");
                    throw new Exceptions.DriverstackException("Error clearing DriverStack events!", e);
                }
            }
        }
        /// <summary>
        /// Grabs an image from the camera, by using the grabber selected with getGrabber.
        /// </summary>
        /// <returns>img</returns>
        public static IntPtr Grab()
        {
            lock (lockObj)
            {
                // No delay between attempts; a failing grab is retried at once while the lock is
                // still held.
                int retries = 0;
                while(true)
                {
                    try
                    {
                        IntPtr img;
                        Trace.TraceInformation("Grab Image", "extended");
                        // The second argument is passed as 0 on every attempt.
                        CheckStatus(grabber_grab(grabber, 0, out img));

                        // The caller owns the returned image and must release it with
                        // DisposeImage.
                        return img;
                    }
                    catch(Exception e)
                    {
                        Trace.TraceError("Re-trying Grab Image");
                        // Any exception counts as a failure, not just a non-zero status, so errors
                        // thrown by the tracing also use up attempts.
                        retries++;
                        // With numOfRetries at 2, the third failure throws; only its exception is
                        // kept as the inner one, and earlier failures are only traced.
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error grabbing image!", e);
                        }
                    }
                }     
            }
        }
        /// <summary>
        /// Calls an img from the driverstack system, and allows to get it in size x, in size y and in depth .
        /// </summary>
        /// <param name="img"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        /// <param name="depth"></param>
        public static void GetImageSize(IntPtr img, out uint sizeX, out uint sizeY, out uint depth)
        {
            lock (lockObj)
            {
                try
                {
                    Trace.TraceInformation("Getting image size", "extended");             
                    // The out values are set by the native call; on failure the method throws, so
                    // callers never see partial sizes.
                    CheckStatus(img_size(img, out sizeX, out sizeY, out depth));
                
                    return;
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error getting image size!");
                    throw new Exceptions.DriverstackException("Error getting image size!", e);
                }
            }
            
        }
        /// <summary>
        /// Calls an image from the driverstack system, and allows to get it in array, size x, size y, stride and type.
        /// </summary>
        /// <param name="img"></param>
        /// <param name="array"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        /// <param name="stride"></param>
        /// <param name="type"></param>
        public static void GetImageArraySize(IntPtr img, out IntPtr array, out uint sizeX, out uint sizeY, out uint stride, out TYPE type)
        {
            lock (lockObj)
            {
                try
                {
                    Trace.TraceInformation("Getting image array", "extended");             
                    // The returned array pointer points into the image, so it is only valid until
                    // DisposeImage is called on that image. The stride is passed back separately,
                    // so rows may be wider than sizeX times the pixel size.
                    CheckStatus(img_array(img, out array, out sizeX, out sizeY, out stride, out type));

                    return;
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error Getting image array!");
                    throw new Exceptions.DriverstackException("Error Getting image array!", e);
                }
            }
        }
        /// <summary>
        /// Releases an image of the driverstack system.
        /// </summary>
        /// <param name="img"></param>
        public static void DisposeImage(IntPtr img)
        {
            lock (lockObj)
            {
                // The status is not checked and nothing is thrown. Each image from Grab should be
                // passed here exactly once.
                img_delete(img);
            }
            
        }
        /// <summary>
        /// Gets a defined register bus for the driverstack system.
        /// </summary>
        /// <param name="regBus"></param>
        /// <returns></returns>
        public static IntPtr GetRegBus(string regBus)
        {
            lock(lockObj)
            {
                try
                {
                    // The trace and error text here say "image array" even though this call looks
                    // up a register bus.
                    Trace.TraceInformation("Getting image array");             
                    IntPtr _regBus;
                    CheckStatus(system_get_regbus(system, regBus, out _regBus));
                
                    return _regBus;
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error Getting image array!");
                    throw new Exceptions.DriverstackException("Error Getting image array!", e);
                }
            }
        }
        /// <summary>
        /// Gets a map containing the device information.
        /// This method is normally used to get regmap count, regmap name and registers.
        /// </summary>
        /// <param name="regbus"></param>
        /// <returns></returns>
        public static IntPtr GetRegMap(IntPtr regbus)
        {
            lock (lockObj)
            {
                try
                {
                    Trace.TraceInformation("Getting regmap");             
                    IntPtr regmap;
                    // One native call per bus; the map returned is then used with RegMapCount,
                    // GetRegMapName and GetRegMapReg.
                    CheckStatus(regbus_regmap(regbus, out regmap));

                    return regmap;
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error Getting regmap!");
                    throw new Exceptions.DriverstackException("Error Getting regmap!", e);
                }
            }
        }
        /// <summary>
        /// Gets a count of the regmap, to verify whether a regmap is empty or not.
        /// </summary>
        /// <param name="regmap"></param>
        /// <returns></returns>
        public static uint RegMapCount(IntPtr regmap)
        {
            lock(lockObj)
            {
                try
                {
                    Trace.TraceInformation("Getting regmap count");             
                    uint count;
                    // A count of zero means an empty map. Valid indexes for GetRegMapName are 0 to
                    // count minus 1.
                    CheckStatus(regmap_count(regmap, out count));

                    return count;   
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error getting regmap count!");
                    throw new Exceptions.DriverstackException("Error getting regmap count!", e);
                }
            }
        }
        /// <summary>
        /// Returns a string from a regmap associated to a device.
        /// </summary>
        /// <param name="regmap"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetRegMapName(IntPtr regmap, uint index)
        {
            lock (lockObj)
            {
                try
                {
                    Trace.TraceInformation(String.Format("Getting name of regmap #{0}", index));           
                    string name;
                    // The index should be below RegMapCount; an out-of-range index is only caught
                    // through the native status.
                    CheckStatus(regmap_get_name(regmap, index, out name));

                    return name;
                }
                catch(Exception e)
                {
                    Trace.TraceError(String.Format("Error getting name of regmap #{0}!", index));
                    throw new Exceptions.DriverstackException(String.Format("Error getting name of regmap #{0}!", index), e);
                }
            } 
        }
        /// <summary>
        /// Gets a register from a registermap of a device. Register particularities are associated with the adress, lenth, position, default value and type.
        /// </summary>
        /// <param name="regmap"></param>
        /// <param name="name"></param>
        /// <param name="address"></param>
        /// <param name="position"></param>
        /// <param name="length"></param>
        /// <param name="defaultValue"></param>
        /// <param name="type"></param>
        public static void GetRegMapReg(IntPtr regmap, string name, out uint address, out uint position, out uint length, out uint defaultValue, out REGTYPE type)
        {
            lock (lockObj)
            {
                try
                {
                    Trace.TraceInformation("Getting register " + name);              
                    // Looks a register up by name; all five out values come from the native call
                    // in one step.
                    CheckStatus(regmap_get_reg(regmap, name, out address, out position, out length, out defaultValue, out type));

                    return;
                }
                catch(Exception e)
                {
                    Trace.TraceError("Error getting register " + name + "!");
                    throw new Exceptions.DriverstackException("Error getting register " + name + "!", e); 
                }
            }
        }
        /// <summary>
        /// Writes a register value of the driverstack system.
        /// </summary>
        /// <param name="regBus"></param>
        /// <param name="register"></param>
        /// <param name="value"></param>
        public static void WriteRegister(string regBus, string register, uint value)
        {
            lock(lockObj)
            {
                // Each attempt looks the bus up again and reopens it, so a failure at any step
                // restarts the whole sequence.
                int retries = 0;
                while(true)
                {
                    try
                        {
                            IntPtr _regBus;
                            // Lookup, open, write and close run in this order on every attempt. If
                            // the write fails, close is skipped and the next attempt opens the bus
                            // again.
                            CheckStatus(system_get_regbus(system, regBus, out _regBus));
                            CheckStatus(regbus_open(_regBus));
                            // A write that succeeded but whose close then failed is retried, so
                            // the same value can reach the device more than once.
                            CheckStatus(regbus_write(_regBus, register, value));
                            CheckStatus(regbus_close(_regBus));

                            // Listeners are only notified after the close succeeds, and they run
                            // inside the lock, so a handler that calls back into this class on
                            // another thread would wait for the lock. An exception thrown by a
                            // handler is caught below and triggers a retry of the write.
                            OnRegisterNotification?.Invoke("Driverstack", new RegisterOperationNotification(regBus, register, value, RegisterOperation.Write));
                            // X2 sets a minimum of two hex digits, e.g. 10 traces as 0x0A and 300
                            // as 0x12C.
                            Trace.TraceInformation(string.Format("Write register: {0} {1} -> 0x{2:X2}", regBus, register, value));

                            return;
                        }
                    catch (Exception e)
                    {
                        Trace.TraceError(string.Format("Re-trying Write register: {0} {1} 0x{2:X2}", regBus, register, value));
                        retries++;
                        if (retries > numOfRetries)
                        {
                            // The final error shows the value in decimal, while the traces show it
                            // in hex.
                            throw new Exceptions.DriverstackException(string.Format("Error writing register: \"{0}\" \"{1}\" value {2}", regBus, register, value), e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads a register value of the driverstack system.
        /// </summary>
        /// <param name="regBus"></param>
        /// <param name="register"></param>
        /// <returns></returns>
        public static uint ReadRegister(string regBus, string register)
        {
            lock(lockObj)
            {
                // Same open, read, close sequence as WriteRegister, with up to three attempts.
                int retries = 0;
                while(true)
                {
                    try
                    {
                        IntPtr _regBus;
                        CheckStatus(system_get_regbus(system, regBus, out _regBus));
                        CheckStatus(regbus_open(_regBus));
                        uint value;
                        // The value counts as read only if the close also succeeds; a failed close
                        // discards it and the read is repeated.
                        CheckStatus(regbus_read(_regBus, register, out value));
                        CheckStatus(regbus_close(_regBus));

                        // As with writes, the notification runs under the lock, and a throwing
                        // handler causes the read to be repeated.
                        OnRegisterNotification?.Invoke("Driverstack", new RegisterOperationNotification(regBus, register, value, RegisterOperation.Read));
                        Trace.TraceInformation(string.Format("Read register: {0} {1} <- 0x{2:X2}", regBus, register, value));

                        return value;
                    }  
                    catch (Exception e)
                    {
                        Trace.TraceError("Re-trying Read register: " + regBus + " " + register);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error reading register: \"" + regBus + "\" \"" + register + "\"", e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads a register string value of the driverstack system.
        /// </summary>
        /// <param name="regBus"></param>
        /// <param name="register"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string ReadRegisterString(string regBus, string register, uint length)
        {
            lock(lockObj)
            {
                // Unlike ReadRegister, this sends no OnRegisterNotification.
                int retries = 0;
                while(true)
                {
                    try
                        {
                            IntPtr _regBus;
                            CheckStatus(system_get_regbus(system, regBus, out _regBus));

                            CheckStatus(regbus_open(_regBus));
                            string value;
                            // length is passed by ref and the native call may change it, so a
                            // retry starts from the changed value, and the final error reports the
                            // last value rather than the requested one.
                            CheckStatus(regbus_read_string(_regBus, register, out value, ref length));
                            CheckStatus(regbus_close(_regBus));

                            Trace.TraceInformation("Read register string: " + regBus + " " + register + " <- " + value);

                            return value;
                        }
                    catch (Exception e)
                    {
                        Trace.TraceError("Re-trying Read register string: " + regBus + " " + register);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException(string.Format("Error reading regisger string: \"{0}\" \"{1}\" length {2}", regBus, register, length), e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Does the same as readRegister, but it does not re-try.
        /// </summary>
        /// <param name="regBus"></param>
        /// <param name="register"></param>
        /// <returns></returns>
        public static uint TestReadRegister(string regBus, string register)
        {
            // One attempt only and no notification, so a failure throws on the first error. This
            // suits checking whether the device answers.
            lock(lockObj)
            {
                try
                {
                    IntPtr _regBus;
                    CheckStatus(system_get_regbus(system, regBus, out _regBus));
                    CheckStatus(regbus_open(_regBus));
                    uint value;
                    CheckStatus(regbus_read(_regBus, register, out value));
                    CheckStatus(regbus_close(_regBus));

                    Trace.TraceInformation(string.Format("Testing Read register: {0} {1} <- 0x{2:X2}", regBus, register, value));
                    return value;
                }
                catch(Exception e)
                {
                    // No error trace is written here, unlike the retrying methods.
                    throw new Exceptions.DriverstackException("Read register test Failed!", e);
                }
            }
        }
        /// <summary>
        /// Reads a stream from the driverstack system.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static byte[] ReadStream(string stream, uint length)
        {
            lock(lockObj)
            {
                int retries = 0;
                while(true)
                {
                    try
                    {
                        IntPtr _stream;
                        CheckStatus(system_get_stream(system, stream, out _stream));

                        // The buffer is reallocated on every attempt at the current value of
                        // length.
                        byte[] dataBuffer = new byte[length];
                        // length is passed by ref and may come back smaller than the buffer, but
                        // the whole buffer is returned; bytes past what was read stay zero. The
                        // changed length is also what the next attempt allocates.
                        CheckStatus(stream_read(_stream, dataBuffer, ref length));
                        Trace.TraceInformation("Read stream: " + stream);

                        return dataBuffer;
                    }
                    catch(Exception e)
                    {
                        Trace.TraceError("Re-trying Read stream: " + stream);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException(string.Format("Error reading stream: \"{0}\" length {1}", stream, length), e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets the frame size reading left, top, width and height in pixels.
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        public static (uint left, uint top, uint width, uint height) GetWindow(string region = "region_target")
        {
            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        IntPtr _region;
                        // A failing status is retried like a thrown exception, so an unknown
                        // region or a failed read never returns its out values as the window.
                        CheckStatus(system_get_region(system, region, out _region));
                        CheckStatus(region_get_window(_region, out var left, out var top, out var width, out var height));

                        Trace.TraceInformation($"Read region window: left: {left}px top: {top}px width: {width}px height: {height}px");

                        return (left, top, width, height);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("Re-trying Read region window: " + region);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error reading region window: \"" + region + "\"", e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads a counter value from the driverstack system.
        /// </summary>
        /// <param name="counter"></param>
        /// <returns></returns>
        public static uint ReadCounter(string counter)
        {

            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {

                        IntPtr _counter;
                        CheckStatus(system_get_counter(system, counter, out _counter));
                        uint value;
                        // Lookup and read are repeated together on each retry.
                        CheckStatus(counter_get(_counter, out value));

                        // X2 gives at least two hex digits, e.g. a count of 7 traces as 0x07.
                        Trace.TraceInformation(string.Format("Read Counter: {0} <- 0x{1:X2}", counter, value));

                        return value;
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("Re-trying Read Counter: " + counter);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error reading counter: \"" + counter + "\"", e);
                        }
                    }
                }
            }

            
        }
        /// <summary>
        /// Sets a counter value in the driverstack system.
        /// </summary>
        /// <param name="counter"></param>
        /// <param name="value"></param>
        public static void SetCounter(string counter, uint value)
        {
            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        IntPtr _counter;
                        CheckStatus(system_get_counter(system,counter, out _counter));
                        // A set that fails is retried with the same value, so up to three set
                        // attempts can reach the device.
                        CheckStatus(counter_set(_counter, value));

                        Trace.TraceInformation(String.Format("Set Counter: {0} -> 0x{1:X2}", counter, value));

                        return;
                    }
                    catch(Exception e)
                    {
                        Trace.TraceError(String.Format("Re-trying Set Counter: {0} -> 0x{1:X2}", counter, value));
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException(String.Format("Error setting counter: \"{0}\" value {1}", counter, value), e);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Write a value to the setting in the driverstack system.
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="value"></param>
        public static void WriteSetting(string setting, double value)
        {
            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        IntPtr _setting;
                        CheckStatus(system_get_setting(system, setting, out _setting));
                        // The value is a double and passed as is. Range checks, if any, come from
                        // the native call; ReadSettingSetpointRange gives the limits.
                        CheckStatus(setting_write(_setting, value));

                        Trace.TraceInformation(String.Format("Write setting: {0} -> {1}", setting, value));

                        return;
                    }
                    catch(Exception e)
                    {
                        Trace.TraceError(String.Format("Re-trying Write setting: {0} -> {1}", setting, value));
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException(String.Format("Error writing setting: \"{0}\" value {1}", setting, value), e);
                        }
                    }
                }
            }
            
        }
        /// <summary>
        /// Read the value of the setting in the driverstack system.
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static double ReadSetting(string setting)
        {
            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        IntPtr _setting;
                        CheckStatus(system_get_setting(system, setting, out _setting));
                        double value;
                        // setting_read returns the current value. The target set by WriteSetting
                        // is read by ReadSettingSetpoint, which calls setting_setpoint.
                        CheckStatus(setting_read(_setting, out value));

                        Trace.TraceInformation(String.Format("Read setting: {0} <- {1}", setting, value));

                        return value;
                    }
                    catch(Exception e)
                    {
                        Trace.TraceError("Re-trying Read setting: " + setting);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error reading setting: \"" + setting + "\"", e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads the minimum and maximum setting setpoint from the driverstack system.
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static (double min, double max) ReadSettingSetpointRange(string setting)
        {
            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        IntPtr _setting;
                        CheckStatus(system_get_setting(system, setting, out _setting));
                        // Both bounds come from one native call, so min and max belong to the same
                        // reading.
                        CheckStatus(setting_range(_setting, out var min, out var max));

                        Trace.TraceInformation(String.Format("Read setting range: {0} <- {1} to {2}", setting, min, max));

                        return (min, max);
                    }
                    catch(Exception e)
                    {
                        // The trace and error text say "setpoint" although this method reads the
                        // range.
                        Trace.TraceError("Re-trying Read setting setpoint: " + setting);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error reading setting setpoint: \"" + setting + "\"", e);
                        }
                    }
                }
            }
            
        }
        /// <summary>
        /// Reads the setting setpoint value from the driverstack system.
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static double ReadSettingSetpoint(string setting)
        {
            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        IntPtr _setting;
                        CheckStatus(system_get_setting(system, setting, out _setting));
                        double setpoint;
                        // Reads the setpoint, as opposed to setting_read in ReadSetting.
                        CheckStatus(setting_setpoint(_setting, out setpoint));

                        Trace.TraceInformation(String.Format("Read setting setpoint: {0} <- {1}", setting, setpoint));

                        return setpoint;
                    }
                    catch(Exception e)
                    {
                        Trace.TraceError("Re-trying Read setting setpoint: " + setting);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error reading setting setpoint: \"" + setting + "\"", e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads the monitor value from the driverstack system.
        /// </summary>
        /// <param name="monitorName"></param>
        /// <returns></returns>
        public static double ReadMonitor(string monitorName)
        {
            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        IntPtr _monitor;
                        CheckStatus(system_get_monitor(system, monitorName, out _monitor));
                        double value;
                        // One lookup and one read per attempt; a monitor is only read, never
                        // written.
                        CheckStatus(monitor_read(_monitor, out value));

                        Trace.TraceInformation(String.Format("Read monitor: {0} <- {1}", monitorName, value));

                        return value;
                    }
                    catch(Exception e)
                    {
                        Trace.TraceError("Re-trying Read monitor: " + monitorName);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error reading monitor: \"" + monitorName + "\"", e);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Activates a trigger of the driverstack system.
        /// The snap trigger causes the driverstack to perfom an image acquisition, on the diferent camera states.
        /// </summary>
        /// <param name="triggerName"></param>
        [HandleProcessCorruptedStateExceptions]
        public static void ActivateTrigger(string triggerName)
        {
            lock (lockObj)
            {
                int retries = 0;
                while (true)
                {
                    try
                    {
                        IntPtr _trigger;
                        CheckStatus(system_get_trigger(system, triggerName, out _trigger));
                        // Each retry starts the trigger again. If trigger_start acted but an
                        // exception followed, the trigger can fire more than once.
                        CheckStatus(trigger_start(_trigger));
                        // Snap triggers fire once per acquisition, so their trace gets the
                        // "extended" tag like the grab traces, and the others are traced plainly.
                        // A null name throws here after the trigger has started, and the retry
                        // fires it again.
                        if (triggerName.Equals("trigger_snap"))
                        {
                            Trace.TraceInformation("Activate trigger: " + triggerName, "extended");
                        }
                        else
                        {
                            Trace.TraceInformation("Activate trigger: " + triggerName);
                        }


                        return;
                    }
                    catch(Exception e)
                    {
                        Trace.TraceError("Re-trying Activate trigger: " + triggerName);
                        retries++;
                        if (retries > numOfRetries)
                        {
                            throw new Exceptions.DriverstackException("Error activating trigger: \"" + triggerName + "\"", e);
                        }
                    }
                }
            }
            

        }
        /// <summary>
        /// It deletes the driverstack system, by stopping the camera and sensor.
        /// To be used at the end of Driverstack communications.
        /// </summary>
        public static void CloseDriverstack()
        {
            // Takes the lock, so the system is not deleted while another thread is inside a
            // locked call that uses the handle. The status is not checked.
            lock (lockObj)
            {
                system_delete(system);
                // Reset after delete so that IsAttached reports detached; the grabber handle is
                // not reset.
                system = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Clears events from the driverstack system.
        /// It flushes the frame buffer, and clears camera information.
        /// To be used to clear driverstack system counters.
        /// </summary>
        public static void ClearEvents()
        {  
            lock (lockObj)
            {
                try
                { 
                    DriverStack.CheckStatus(system_clear_events(system));
                }
                catch (Exception e)
                {
                    Trace.TraceError("Error clearing DriverStack events!");
                    throw new Exceptions.DriverstackException("Error clearing DriverStack events!", e);
                }
            }
        }
    }
        #endregion
}
