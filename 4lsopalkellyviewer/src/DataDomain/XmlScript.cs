/*
 * Reads calibration settings from a schema-validated XML test script and writes light calibration
 * results back. ValidateAndLoad records the script path and validates the file against a schema
 * embedded in the assembly. The getters read from root, inherited from XmlValidator, and turn any
 * lookup or parse error into FileLoadException. The LightCalibration setter edits root in memory
 * first, then copies the resulting element into every file in the script's directory, using the
 * path stored by ValidateAndLoad.
 */
using _4LSOpalKellyAPI.Camera;
using SensorTestFramework.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace _4lsopalkellyviewer.DataDomain
{
    internal class XmlScript : XmlValidator
    {
        private static XmlScript instance;
        /// <summary>
        /// Set by ValidateAndLoad. The LightCalibration setter uses its directory to find the
        /// scripts to update, and while it is still null the setter fails with IOException.
        /// </summary>
        private string path;
        /// <summary>
        /// Namespace prefixed to every element name looked up here. Attributes are read
        /// unqualified.
        /// </summary>
        private XNamespace myNs = "www.draderex.com";

        /// <summary>
        /// Creates the instance on first access and returns that same instance on every later
        /// access.
        /// </summary>
        public static XmlScript Singleton
        {
            get
            {
                if (instance == null)
                {
                    instance = new XmlScript();
                }

                return instance;
            }
        }

        /// <summary>
        /// Builds a new LightCalibrationTestParams on every read, so changing the returned object
        /// changes nothing in the script until it is assigned back through the setter.
        /// </summary>
        public LightCalibrationTestParams LightCalibration
        {
            get
            {
                try
                {
                    // The ToList calls force every Step and Channel to be parsed here, inside the
                    // try. A missing element or attribute (NullReferenceException), a bad number
                    // (FormatException) or an unknown color (ArgumentException) is therefore
                    // caught below and not thrown later during enumeration.
                    LightCalibrationTestParams lightCalibrationTestParams = new LightCalibrationTestParams
                    {
                        LastCalibration = DateTime.Parse(root.Element(myNs + "LightCalibration").Attribute("LastCalibration").Value),
                        Steps = root
                        .Element(myNs + "LightCalibration")
                        .Elements(myNs + "Step")
                        .Select(x => new LightCalibrationTestParams.Step
                        {
                            Percentage = Convert.ToInt32(x.Attribute("Percentage").Value),
                            TargetDN = Convert.ToInt32(x.Attribute("TargetDN").Value),
                            BitDepth = Convert.ToInt32(x.Attribute("BitDepth").Value),
                            Light = new LightCalibrationTestParams.Step.LightInfo
                            {
                                Channel = x.Element(myNs + "Light")
                                .Elements(myNs + "Channel")
                                .Select(i => new LightCalibrationTestParams.Step.ChannelSetpoint
                                {
                                    Channel = (DriverStackBase.COLOR)Enum.Parse(typeof(DriverStackBase.COLOR), i.Attribute("Value").Value.ToUpper()),
                                    Setpoint = Convert.ToInt32(i.Attribute("Setpoint").Value)
                                })
                                .ToList()
                            },
                            LightMeter = new LightCalibrationTestParams.Step.LightMeterInfo
                            {
                                Threshold = Convert.ToInt32(x.Element(myNs + "LightMeter").Attribute("Threshold").Value),

                                Channel = x.Element(myNs + "LightMeter")
                                .Elements(myNs + "Channel")
                                .Select(i => new LightCalibrationTestParams.Step.ChannelSetpoint
                                {
                                    Channel = (DriverStackBase.COLOR)Enum.Parse(typeof(DriverStackBase.COLOR), i.Attribute("Value").Value.ToUpper()),
                                    Setpoint = Convert.ToInt32(i.Attribute("Setpoint").Value)
                                })
                                .ToList()
                            }
                        })
                        .ToList()
                    };

                    // Limits is optional, and without it the property stays null. A Limits element
                    // that lacks either attribute fails the whole read, and Convert.ToSingle
                    // parses with the current culture.
                    if (root.Element(myNs + "LightCalibration").Element(myNs + "Limits") != null)
                    {
                        lightCalibrationTestParams.Limits = new LightCalibrationTestParams.LightCalibrationLimits
                        {
                            LightThreshold = Convert.ToSingle(root.Element(myNs + "LightCalibration").Element(myNs + "Limits").Attribute("LightThreshold").Value),
                            LightMeterThreshold = Convert.ToSingle(root.Element(myNs + "LightCalibration").Element(myNs + "Limits").Attribute("LightMeterThreshold").Value)
                        };
                    }

                    return lightCalibrationTestParams;
                }
                catch (Exception)
                {
                    // Every failure is reported with this one message, and the original exception
                    // is not attached as InnerException.
                    throw new FileLoadException("Error retrieving LightCalibration from the XML script.");
                }
            }
            // Writes back only LastCalibration and the channel setpoints. Percentage and BitDepth
            // serve as the key for each Step, while TargetDN, Threshold and Limits in the XML stay
            // as they are.
            set
            {
                try
                {
                    // This is the live element inside root, so the edits below change the
                    // in-memory script at once and remain even if a later file save fails.
                    XElement xLightCalibration = root.Element(myNs + "LightCalibration");

                    // Written as a four-digit year, two-digit month and two-digit day, which the
                    // getter reads back with DateTime.Parse.
                    xLightCalibration.Attribute("LastCalibration").Value = value
                        .LastCalibration.ToString("yyyy-MM-dd");


                    foreach (LightCalibrationTestParams.Step step in value.Steps)
                    {
                        // Each value step must match exactly one XML Step with the same Percentage
                        // and BitDepth. Single throws when there are none or several, and that
                        // ends as IOException. XML steps with no matching value step are left
                        // untouched.
                        XElement xStep = xLightCalibration
                            .Elements(myNs + "Step")
                            .Where(x => Convert.ToInt32(x.Attribute("Percentage").Value) == step.Percentage
                                    && Convert.ToInt32(x.Attribute("BitDepth").Value) == step.BitDepth).Single();

                        XElement xLight = xStep.Element(myNs + "Light");
                        XElement xLightMeter = xStep.Element(myNs + "LightMeter");

                        // Channels are matched by parsed color, so Light must hold exactly one
                        // Channel per color written, and the loop below needs the same in
                        // LightMeter.
                        foreach (LightCalibrationTestParams.Step.ChannelSetpoint color in step.Light.Channel)
                        {
                            // The Value text is upper-cased before Enum.Parse, so "blue" and
                            // "Blue" resolve to the same name.
                            xLight.Elements(myNs + "Channel").Single(x => (DriverStackBase.COLOR)Enum.Parse(typeof(DriverStackBase.COLOR), x.Attribute("Value").Value.ToUpper()) == color.Channel)
                                .Attribute("Setpoint").Value = color.Setpoint.ToString();
                        }

                        foreach (LightCalibrationTestParams.Step.ChannelSetpoint color in step.LightMeter.Channel)
                        {
                            xLightMeter.Elements(myNs + "Channel").Single(x => (DriverStackBase.COLOR)Enum.Parse(typeof(DriverStackBase.COLOR), x.Attribute("Value").Value.ToUpper()) == color.Channel)
                                .Attribute("Setpoint").Value = color.Setpoint.ToString(); ;
                        }
                    }

                    //Save to all scripts in the Scripts folder
                    var files = Directory.GetFiles(Path.GetDirectoryName(path));
                    // Every file in the directory is rewritten, including the one at path. A file
                    // that is not XML, or that has no LightCalibration element, throws, and files
                    // handled before it keep their new content.
                    foreach (var file in files)
                    {
                        XDocument xDocument;

                        // The reader is disposed before Save, so the file is no longer open for
                        // reading when it is overwritten.
                        using (XmlReader reader = XmlReader.Create(file))
                        {
                            xDocument = XDocument.Load(reader);
                        }

                        // Because xLightCalibration already has root as its parent, LINQ to XML
                        // inserts a copy into xDocument. Root's own element stays in place for the
                        // next file.
                        xDocument.Root.Element(myNs + "LightCalibration").ReplaceWith(xLightCalibration);
                        xDocument.Save(file);
                    }
                }
                catch (Exception)
                {
                    throw new IOException("Error Saving LightCalibration from the XML script.");
                }
            }
        }

        /// <summary>
        /// Value holder for one calibration element's SetpointDN, RegisterStart and RegisterStop.
        /// As a struct, every copy is independent.
        /// </summary>
        public struct CalibrationTestParams
        {
            private int setpointDN;
            private int registerStart;
            private int registerStop;

            public int SetpointDN
            {
                get { return setpointDN; }
                set { setpointDN = value; }
            }

            public int RegisterStart
            {
                get { return registerStart; }
                set { registerStart = value; }
            }

            public int RegisterStop
            {
                get { return registerStop; }
                set { registerStop = value; }
            }
        }

        /// <summary>
        /// Reads the three attributes of GainCalibration12Bit. The 8-bit gain getter and both
        /// offset getters below follow the same pattern with their own element names.
        /// </summary>
        public CalibrationTestParams GainCalibration12Bit
        {
            get
            {
                try
                {
                    CalibrationTestParams test = new CalibrationTestParams();
                    // The explicit int conversion of XAttribute parses with XmlConvert, so it does
                    // not depend on culture. A missing attribute or element throws, and the catch
                    // turns that into FileLoadException.
                    test.SetpointDN = (int)root.Element(myNs + "GainCalibration12Bit").Attribute("SetpointDN");
                    test.RegisterStart = (int)root.Element(myNs + "GainCalibration12Bit").Attribute("RegisterStart");
                    test.RegisterStop = (int)root.Element(myNs + "GainCalibration12Bit").Attribute("RegisterStop");

                    return test;
                }
                catch (Exception)
                {
                    throw new FileLoadException("Error retrieving GainCalibration12Bit from the XML script.");
                }
            }
        }

        public CalibrationTestParams GainCalibration8Bit
        {
            get
            {
                try
                {
                    CalibrationTestParams test = new CalibrationTestParams();
                    test.SetpointDN = (int)root.Element(myNs + "GainCalibration8Bit").Attribute("SetpointDN");
                    test.RegisterStart = (int)root.Element(myNs + "GainCalibration8Bit").Attribute("RegisterStart");
                    test.RegisterStop = (int)root.Element(myNs + "GainCalibration8Bit").Attribute("RegisterStop");

                    return test;
                }
                catch (Exception)
                {
                    throw new FileLoadException("Error retrieving GainCalibration8Bit from the XML script.");
                }
            }
        }
             
        public CalibrationTestParams Offset12BitCalibration
        {
            get
            {
                try
                {
                    CalibrationTestParams test = new CalibrationTestParams();
                    test.SetpointDN = (int)root.Element(myNs + "Offset12BitCalibration").Attribute("SetpointDN");
                    test.RegisterStart = (int)root.Element(myNs + "Offset12BitCalibration").Attribute("RegisterStart");
                    test.RegisterStop = (int)root.Element(myNs + "Offset12BitCalibration").Attribute("RegisterStop");

                    return test;
                }
                catch (Exception)
                {
                    throw new FileLoadException("Error retrieving Offset12BitCalibration from the XML script.");
                }
            }
        }

        public CalibrationTestParams Offset8BitCalibration
        {
            get
            {
                try
                {
                    CalibrationTestParams test = new CalibrationTestParams();
                    test.SetpointDN = (int)root.Element(myNs + "Offset8BitCalibration").Attribute("SetpointDN");
                    test.RegisterStart = (int)root.Element(myNs + "Offset8BitCalibration").Attribute("RegisterStart");
                    test.RegisterStop = (int)root.Element(myNs + "Offset8BitCalibration").Attribute("RegisterStop");

                    return test;
                }
                catch (Exception)
                {
                    throw new FileLoadException("Error retrieving Offset8BitCalibration from the XML script.");
                }
            }
        }

        /// <summary>
        /// Must run before the LightCalibration setter, which needs the stored path to locate the
        /// other scripts.
        /// </summary>
        public override void ValidateAndLoad(string path)
        {
            this.path = path;

            // Manifest name of the embedded schema. It must match the assembly's resource naming,
            // or GetManifestResourceStream returns null.
            string resourceName = "_4lsopalkellyviewer.ScriptSchema.TestScriptSchema.xsd";
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                this.TestAgainstSchema(stream, path);
            }
        }

        public class LightCalibrationTestParams : ICloneable
        {
            private DateTime dateTime;
            private List<Step> steps;

            public object Clone()
            {
                // Shallow copy: the clone shares the same Steps list, Step objects and Limits with
                // the original, so editing a step through either one changes both.
                return this.MemberwiseClone();
            }


            public DateTime LastCalibration
            {
                get { return dateTime; }
                set { dateTime = value; }
            }

            public List<Step> Steps
            {
                get { return steps; }
                set { steps = value; }
            }

            /// <summary>
            /// Null when the script has no Limits element. The setter never writes it back.
            /// </summary>
            public LightCalibrationLimits Limits { get; set; }

            public class Step
            {
                private LightInfo light;
                private LightMeterInfo lightMeter;
                private int percentage;
                private int targetDN;
                /// <summary>
                /// Stays 12 only for a Step built in code without a BitDepth, because the XML
                /// getter always assigns it from the BitDepth attribute.
                /// </summary>
                int bitDepth = 12;

                public int Percentage
                {
                    get { return percentage; }
                    set { percentage = value; }
                }

                public int TargetDN
                {
                    get { return targetDN; }
                    set { targetDN = value; }
                }

                public int BitDepth
                {
                    get { return bitDepth; }
                    set { bitDepth = value; }
                }

                public LightInfo Light
                {
                    get { return light; }
                    set { light = value; }
                }

                public LightMeterInfo LightMeter
                {
                    get { return lightMeter; }
                    set { lightMeter = value; }
                }

                public class LightInfo
                {
                    private List<ChannelSetpoint> channel;

                    public List<ChannelSetpoint> Channel
                    {
                        get { return channel; }
                        set { channel = value; }
                    }
                }

                public class LightMeterInfo
                {
                    private List<ChannelSetpoint> channel;
                    private int threshold;

                    public List<ChannelSetpoint> Channel
                    {
                        get { return channel; }
                        set { channel = value; }
                    }
                    public int Threshold
                    {
                        get { return threshold; }
                        set { threshold = value; }
                    }
                }

                public class ChannelSetpoint
                {
                    public DriverStackBase.COLOR Channel { get; set; }

                    public int Setpoint { get; set; }

                    public override string ToString()
                    {
                        // Gives the enum name, a dash and the setpoint, so a Setpoint of 350
                        // yields "<name> - 350".
                        return Channel.ToString() + " - " + Setpoint.ToString();
                    }
                }
            }

            public class LightCalibrationLimits
            {
                private float lightThreshold;
                private float lightMeterThreshold;

                public float LightThreshold
                {
                    get { return lightThreshold; }
                    set { lightThreshold = value; }
                }

                public float LightMeterThreshold
                {
                    get { return lightMeterThreshold; }
                    set { lightMeterThreshold = value; }
                }
            }
        }

    }
}
