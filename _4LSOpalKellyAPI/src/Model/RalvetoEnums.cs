/*
 * Shared enumerations for the 4LS model: sensor segments, taps, register access and operations,
 * line labels, power levels, bit depth, readout modes and sensor color.
 */
using System.ComponentModel;

namespace _4LSOpalKellyAPI.Model
{
    public enum Segment
    {
        A,
        B,
        C,
        D,
        E,
        F,
        ALL
    }

    /// <summary>
    /// The Description attributes carry the short labels Top and Btm.
    /// </summary>
    public enum Tap
    {
        [Description("Top")]
        Top,
        [Description("Btm")]
        Bottom
    }

    public enum Access
    {
        ReadOnly,
        WriteOnly,
        ReadWrite
    }

    public enum LineDescription
    {
        [Description("Mono")]
        Mono,
        [Description("Red")]
        RED,
        [Description("Blue")]
        BLUE,
        [Description("Green")]
        GREEN,
        [Description("Top 2")]
        TOP2,
        [Description("Top 1")]
        TOP1,
        [Description("Bottom 2")]
        BOTTOM2,
        [Description("Bottom 1")]
        BOTTOM1
    }

    public enum PowerLevel
    {
        Min,
        Nominal,
        Max
    }

    /// <summary>
    /// Each value equals its bit depth, so casting to int gives 8 or 12.
    /// </summary>
    public enum BitMode
    {
        EightBit = 8,
        TwelveBit = 12
    }
    public enum RegisterOperation
    {
        Read,
        Write
    }
    public enum ReadOutMode
    {
        Read4TO1,
        Read2TO1,
        Read1TO1
    };

    /// <summary>
    /// SensorFamily.Color tests a sensor's Name for the ToString text of RGB.
    /// </summary>
    public enum SensorColor
    {
        RGB,
        Mono
    }
}
