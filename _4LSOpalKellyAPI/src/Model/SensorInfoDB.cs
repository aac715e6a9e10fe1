/*
 * Holds a fixed catalogue of line-scan sensor layouts as static SensorInfo objects, built once
 * during the class's static initialization. Every entry has the same shape: a system name, a
 * display name, a product key and two taps, Top then Bottom, each holding two lines indexed 0 and
 * 1. Each line carries a description, a COLOR, a list of pixel segments and a final count that is
 * the same for all four lines of an entry. CameraController4LS compares the SystemName of the 5K
 * ROI and 12K5 RGB entries to choose its timing formulas, so changing those strings changes which
 * formulas those sensors get.
 */
using _4LSOpalKellyAPI.Camera;
using System.Collections.Generic;

namespace _4LSOpalKellyAPI.Model
{
    /// <summary>
    /// The class is internal and static, so it can be reached only inside this assembly and cannot
    /// be instantiated, and its readonly fields cannot be reassigned. Segment bounds follow one
    /// pattern in every entry. Segment A always spans 16 to 2575. Each later segment starts one
    /// past the previous end. Middle segments span 2576 positions, while the first and last span
    /// 2560. Each line's final count equals the last segment's end plus 17.
    /// </summary>
    internal static class SensorInfoDB
    {
        /// <summary>
        /// There are six segments per line. A (16 to 2575) and F (12880 to 15439) each span 2560
        /// positions, and B to E span 2576 each, for 15424 in all; 15439 + 17 gives 15456. The
        /// colour layout, which the other RGB entries repeat, is as follows. Top index 0 is
        /// described as Mono and carries GREEN, and Top index 1 is RED. Bottom index 0 is BLUE and
        /// Bottom index 1 is GREEN. So GREEN appears on two lines and RED and BLUE on one each.
        /// CameraController4LS does not name this entry, so it gets the default timing offsets
        /// unless twelve-bit mode is on.
        /// </summary>
        public static readonly SensorInfo tapInfo15KRGB = new SensorInfo
        (
            systemName: "_4LS_15K_RGB",
            name: "4LS 15K RGB",
            productKey: "508030006",
            tapInfo: new List<TapInfo>
            {
                new TapInfo
                (
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.Mono, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12879),
                                new SegmentInfo(Segment.F, 12880, 15439)
                            }, 15456
                        ),
                        new LineInfo
                        (
                        LineDescription.RED, 1, DriverStackBase.COLOR.RED,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12879),
                                new SegmentInfo(Segment.F, 12880, 15439)
                            }, 15456
                        )
                    }
                ),
                new TapInfo
                (
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.BLUE, 0, DriverStackBase.COLOR.BLUE,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12879),
                                new SegmentInfo(Segment.F, 12880, 15439)
                            }, 15456
                        ),
                        new LineInfo
                        (
                        LineDescription.GREEN, 1, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12879),
                                new SegmentInfo(Segment.F, 12880, 15439)
                            }, 15456
                        )
                    }
                )
            }
        );

        /// <summary>
        /// Same six segments and final count 15456 as the 15K RGB entry, but the lines are
        /// described TOP1, TOP2, BOTTOM1 and BOTTOM2 and all four carry GREEN. The other mono
        /// entries below use the GREEN, RED, BLUE, GREEN order of the RGB entries instead, so code
        /// that reads COLOR gets a different answer here than for the 10K and 5K mono sensors.
        /// Nothing here links this entry to its RGB counterpart. They are separate objects built
        /// from separate lists, so a change to one layout must be repeated in the other.
        /// </summary>
        public static readonly SensorInfo tapInfo15KMono = new SensorInfo
        (
            systemName: "_4LS_15K_MONO",
            name: "4LS 15K Mono",
            productKey: "507830006",
            tapInfo: new List<TapInfo>
            {
                new TapInfo
                (
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.TOP1, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12879),
                                new SegmentInfo(Segment.F, 12880, 15439)
                            }, 15456
                        ),
                        new LineInfo
                        (
                            LineDescription.TOP2, 1, DriverStackBase.COLOR.GREEN,
                            new List<SegmentInfo>
                                {
                                    new SegmentInfo(Segment.A, 16, 2575),
                                    new SegmentInfo(Segment.B, 2576, 5151),
                                    new SegmentInfo(Segment.C, 5152, 7727),
                                    new SegmentInfo(Segment.D, 7728, 10303),
                                    new SegmentInfo(Segment.E, 10304, 12879),
                                    new SegmentInfo(Segment.F, 12880, 15439)
                                }, 15456
                        )
                    }
                ),
                new TapInfo(
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                            LineDescription.BOTTOM1, 0, DriverStackBase.COLOR.GREEN,
                            new List<SegmentInfo>
                                {
                                    new SegmentInfo(Segment.A, 16, 2575),
                                    new SegmentInfo(Segment.B, 2576, 5151),
                                    new SegmentInfo(Segment.C, 5152, 7727),
                                    new SegmentInfo(Segment.D, 7728, 10303),
                                    new SegmentInfo(Segment.E, 10304, 12879),
                                    new SegmentInfo(Segment.F, 12880, 15439)
                                }, 15456
                        ),
                        new LineInfo
                        (
                            LineDescription.BOTTOM2, 1, DriverStackBase.COLOR.GREEN,
                            new List<SegmentInfo>
                                {
                                    new SegmentInfo(Segment.A, 16, 2575),
                                    new SegmentInfo(Segment.B, 2576, 5151),
                                    new SegmentInfo(Segment.C, 5152, 7727),
                                    new SegmentInfo(Segment.D, 7728, 10303),
                                    new SegmentInfo(Segment.E, 10304, 12879),
                                    new SegmentInfo(Segment.F, 12880, 15439)
                                }, 15456
                        )
                    }
                )
            }
        );

        /// <summary>
        /// Five segments, A to E. E stops at 12863, 16 short of where a 2576-wide E would end
        /// (12879), so A and E span 2560 and B to D span 2576, 12848 in all; 12863 + 17 gives
        /// 12880. The field is named tapInfo12KRGB while its strings say 12K5. Its SystemName makes
        /// CameraController4LS use offsets 562 for exposure time and 674 for line rate with a
        /// 12.5e-9 period, but only when twelve-bit mode is off, because that mode is checked
        /// first.
        /// </summary>
        public static readonly SensorInfo tapInfo12KRGB = new SensorInfo
        (
            systemName: "_4LS_12K5_RGB",
            name: "4LS 12K5 RGB",
            productKey: "508060005",
            tapInfo: new List<TapInfo>
            {
                new TapInfo
                (
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.Mono, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12863)
                            }, 12880
                        ),
                        new LineInfo
                        (
                        LineDescription.RED, 1, DriverStackBase.COLOR.RED,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12863)
                            }, 12880
                        )
                    }
                ),
                new TapInfo
                (
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.BLUE, 0, DriverStackBase.COLOR.BLUE,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12863)
                            }, 12880
                        ),
                        new LineInfo
                        (
                        LineDescription.GREEN, 1, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10303),
                                new SegmentInfo(Segment.E, 10304, 12863)
                            }, 12880
                        )
                    }
                )
            }
        );

        /// <summary>
        /// Four segments: A 16 to 2575, B 2576 to 5151, C 5152 to 7727 and D 7728 to 10287,
        /// totalling 2560 + 2576 + 2576 + 2560 = 10272 positions; 10287 + 17 gives 10304. The 15K,
        /// 12K5 and 10K entries agree on every segment start they share. They differ only in how
        /// many segments there are and where the last one stops. CameraController4LS does not name
        /// this entry, so outside twelve-bit mode it takes the default offsets 558 and 670.
        /// </summary>
        public static readonly SensorInfo tapInfo10KRGB = new SensorInfo
        (
            systemName: "_4LS_10K_RGB",
            name: "4LS 10K RGB",
            productKey: "508080005",
            tapInfo: new List<TapInfo>
            {
                new TapInfo(
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.Mono, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10287)
                            }, 10304
                        ),
                        new LineInfo
                        (
                        LineDescription.RED, 1, DriverStackBase.COLOR.RED,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10287)
                            }, 10304
                        )
                    }
                ),
                new TapInfo
                (
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.BLUE, 0, DriverStackBase.COLOR.BLUE,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10287)
                            }, 10304
                        ),
                        new LineInfo
                        (
                        LineDescription.GREEN, 1, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10287)
                            }, 10304
                        )
                    }
                )
            }
        );

        /// <summary>
        /// Same segment bounds and count 10304 as the 10K RGB entry, with lines TOP1 and TOP2 on
        /// the Top tap and BOTTOM1 and BOTTOM2 on the Bottom tap. Taken as Top 0, Top 1, Bottom 0,
        /// Bottom 1, the colours are GREEN, RED, BLUE, GREEN, as in the RGB entries and unlike the
        /// 15K Mono entry. Indexes 0 and 1 restart within each tap, so the index alone repeats
        /// across taps and a line is fixed only by its tap together with its index.
        /// </summary>
        public static readonly SensorInfo tapInfo10KMono = new SensorInfo
        (
            systemName: "_4LS_10K_MONO",
            name: "4LS 10K Mono",
            productKey: "508070005",
            tapInfo: new List<TapInfo>
            {
                new TapInfo
                (
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.TOP1, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10287)
                            }, 10304
                        ),
                        new LineInfo
                        (
                        LineDescription.TOP2, 1, DriverStackBase.COLOR.RED,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10287)
                            }, 10304
                        )
                    }
                ),
                new TapInfo
                (
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.BOTTOM1, 0, DriverStackBase.COLOR.BLUE,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10287)
                            }, 10304
                        ),
                        new LineInfo
                        (
                        LineDescription.BOTTOM2, 1, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5151),
                                new SegmentInfo(Segment.C, 5152, 7727),
                                new SegmentInfo(Segment.D, 7728, 10287)
                            }, 10304
                        )
                    }
                )
            }
        );


        /// <summary>
        /// Two segments per line: A 16 to 2575 and B 2576 to 5135, each 2560 wide, 5120 in all;
        /// 5135 + 17 gives 5152. The product key is shared with the 5K ROI RGB entry, and the tap
        /// and segment lists are identical too, so only the system and display names differ.
        /// CameraController4LS compares SystemName, not product key, so this entry gets the default
        /// timing offsets, while the ROI entry gets 223 and 335.
        /// </summary>
        public static readonly SensorInfo tapInfo5KRGB = new SensorInfo
        (
            systemName: "_4LS_5K_RGB",
            name: "4LS 5K RGB",
            productKey: "508120002",
            tapInfo: new List<TapInfo>
            {
                new TapInfo
                (
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.Mono, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        ),
                        new LineInfo
                        (
                        LineDescription.RED, 1, DriverStackBase.COLOR.RED,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        )
                    }
                ),
                new TapInfo
                (
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.BLUE, 0, DriverStackBase.COLOR.BLUE,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        ),
                        new LineInfo(
                        LineDescription.GREEN, 1, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135) }, 5152
                        )
                    }
                )
            }
        );

        /// <summary>
        /// Two segments per line, as in the 5K RGB entry, with the descriptions TOP1, TOP2, BOTTOM1
        /// and BOTTOM2 and the GREEN, RED, BLUE, GREEN colour order. The product key is shared with
        /// the 5K ROI Mono entry, whose layout is identical. The two can therefore be told apart
        /// only by SystemName or display name. Like the other non-ROI 5K entry, it gets the default
        /// timing formulas.
        /// </summary>
        public static readonly SensorInfo tapInfo5KMono = new SensorInfo
        (
            systemName: "_4LS_5K_MONO",
            name: "4LS 5K Mono",
            productKey: "507830007",
            tapInfo: new List<TapInfo>
            {
                new TapInfo
                (
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.TOP1, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        ),
                        new LineInfo
                        (
                        LineDescription.TOP2, 1, DriverStackBase.COLOR.RED,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        )
                    }
                ),
                new TapInfo
                (
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                            LineDescription.BOTTOM1, 0, DriverStackBase.COLOR.BLUE,
                            new List<SegmentInfo>
                                {
                                    new SegmentInfo(Segment.A, 16, 2575),
                                    new SegmentInfo(Segment.B, 2576, 5135) 
                                }, 5152
                        ),
                        new LineInfo(
                        LineDescription.BOTTOM2, 1, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        )
                    }
                )
            }
        );

        /// <summary>
        /// Layout, colours and product key match the 5K RGB entry exactly; only the names differ.
        /// Its SystemName is one of two that make CameraController4LS use offset 223 for exposure
        /// time and 335 for line rate when twelve-bit mode is off, with exposure scaled by 256 in
        /// both. Example: an exposure setting of 4 gives (1024 + 223) * 0.0125 = 15.5875.
        /// </summary>
        public static readonly SensorInfo tapInfo5KROIRGB = new SensorInfo
        (
            systemName: "_4LS_5K_ROI_RGB",
            name: "4LS 5K ROI RGB",
            productKey: "508120002",
            tapInfo: new List<TapInfo>
            {
                new TapInfo
                (
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.Mono, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        ),
                        new LineInfo
                        (
                        LineDescription.RED, 1, DriverStackBase.COLOR.RED,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        )
                    }
                ),
                new TapInfo
                (
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo(
                        LineDescription.BLUE, 0, DriverStackBase.COLOR.BLUE,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        ),
                        new LineInfo
                        (
                        LineDescription.GREEN, 1, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        )
                    }
                )
            }
        );

        /// <summary>
        /// Matches the 5K Mono entry in layout, colours and product key and differs only in its
        /// names. Its SystemName is the second one that selects the ROI timing formulas. Example
        /// for line rate: line-rate setting 20 and exposure setting 4 give 2560 + 1024 + 335 =
        /// 3919, times 12.5e-9 is 4.89875e-5, about 20413.
        /// </summary>
        public static readonly SensorInfo tapInfo5KROIMono = new SensorInfo
        (
            systemName: "_4LS_5K_ROI_MONO",
            name: "4LS 5K ROI Mono",
            productKey: "507830007",
            tapInfo: new List<TapInfo>
            {
                new TapInfo
                (
                    desc: Tap.Top,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                        LineDescription.TOP1, 0, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        ),
                        new LineInfo
                        (
                        LineDescription.TOP2, 1, DriverStackBase.COLOR.RED,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        )
                    }
                ),
                new TapInfo(
                    desc: Tap.Bottom,
                    lines: new List<LineInfo>
                    {
                        new LineInfo
                        (
                            LineDescription.BOTTOM1, 0, DriverStackBase.COLOR.BLUE,
                            new List<SegmentInfo>
                                {
                                    new SegmentInfo(Segment.A, 16, 2575),
                                    new SegmentInfo(Segment.B, 2576, 5135)
                                }, 5152
                        ),
                        new LineInfo(
                        LineDescription.BOTTOM2, 1, DriverStackBase.COLOR.GREEN,
                        new List<SegmentInfo>
                            {
                                new SegmentInfo(Segment.A, 16, 2575),
                                new SegmentInfo(Segment.B, 2576, 5135)
                            }, 5152
                        )
                    }
                )
            }
        );
    }
}
