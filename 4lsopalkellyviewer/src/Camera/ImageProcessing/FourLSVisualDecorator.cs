using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using _4lsopalkellyviewer.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;

namespace _4lsopalkellyviewer.Camera.ImageProcessing
{
    /// <summary>
    /// Lines of the Visual region of a 4LS device.
    /// </summary>
    public class FourLSVisualDecorator : GenericImageDecorator
    {
        private int tap;
        private bool isRGB;

        private static string[] lineDescriptions;

        /// <summary>
        /// Initializes static data for the FourLSVisualDecorator class.
        /// </summary>
        static FourLSVisualDecorator()
        {
            List<string> names = new List<string>();
            // Sorting by enum value makes the array index equal the order of the LineDescription
            // values, which the index arithmetic below depends on.
            foreach (_4LSOpalKellyAPI.Model.LineDescription des in ((_4LSOpalKellyAPI.Model.LineDescription[])Enum.GetValues(typeof(_4LSOpalKellyAPI.Model.LineDescription))).OrderBy(x => x))
            {
                names.Add(des.GetDescription());
            }

            lineDescriptions = names.ToArray();
        }

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="image">Original image.</param>
        /// <param name="device">Acquisition device.</param>
        /// <param name="tap">Number of the current tap.</param>
        public FourLSVisualDecorator(GrayImage image, SensorFamily device, _4LSOpalKellyAPI.Model.Tap tap)
            : base(image)
        {
            // Colour devices use the first block of labels. Any other device is offset by 4
            // entries.
            if (device.Color == _4LSOpalKellyAPI.Model.SensorColor.RGB)
            {
                this.isRGB = true;
            }
            else
            {
                this.isRGB = false;
            }

            this.tap = (int)tap;
        }

        /// <summary>
        /// Gets the visual label of the first line of a Visual Tap.
        /// </summary>
        public string Line0Description
        {
            // Each tap owns two consecutive labels. For example, tap 1 on a mono device gives
            // 1*2+4 = index 6 for line 0 and index 7 for line 1. Tap values too large for the
            // array throw IndexOutOfRangeException.
            get { return lineDescriptions[(tap) * 2 + (isRGB ? 0 : 4)]; }
        }

        /// <summary>
        /// Gets the visual label of the second line of a Visual Tap.
        /// </summary>
        public string Line1Description
        {
            get { return lineDescriptions[tap * 2 + 1 + (isRGB ? 0 : 4)]; }
        }
    }
}
