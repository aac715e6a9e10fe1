/*
 * A single shared set of colors for the controls, created on the first read of Singleton and
 * reused after that. The constructor fixes every color; the properties only return them, with no
 * setters. The array properties return the palette's own arrays, so a change made through one
 * caller is seen by every other. ProcessNotificationForm reads the two border colors to draw its
 * inset frame.
 */
using System.Drawing;

namespace Ralveto.Controls
{
    /// <summary>
    /// Manages the color scheme for all controls, can be changed as necessary
    /// </summary>
    public class ThemePalette
    {
        //singleton object
        private static ThemePalette instance;

        //base colors
        private Color clrBase;
        /// <summary>
        /// Light and dark border colors are paired to draw one edge bright and the next dark.
        /// </summary>
        private Color clrLightBorder;
        private Color clrDarkBorder;
        private Color clrHighlight;
        private Color clrComplementaryHighlight;
        private Color clrHeader;
        private Color clrText;

        //colors for transition blend when the color is surrounding the controls area
        private Color[] clrsSurroundGlow;

        //colors for transition blend when the color is normal
        private Color[] clrBlend;

        //colors for transition blend when the color is translucent
        private Color[] clrTransluscentBlend;
		
        /// <summary>
        /// Private, so Singleton is the only way to get an instance.
        /// </summary>
        private ThemePalette()
        {
            // The three-argument FromArgb is fully opaque, the same gray the notification form
            // uses as its BackColor.
            this.clrBase = System.Drawing.Color.FromArgb(64, 64, 64);
            this.clrLightBorder = System.Drawing.Color.FromArgb(255, 70, 70, 70);
            this.clrDarkBorder = System.Drawing.Color.FromArgb(255, 20, 20, 20);

            // Alpha 150 of 255 leaves the highlight partly see-through; the complementary white at
            // alpha 70 is fainter still.
            this.clrHighlight = Color.FromArgb(150, 31, 144, 255);
            this.clrComplementaryHighlight = Color.FromArgb(70, 255, 255, 255);

            this.clrHeader = System.Drawing.Color.DarkOrange;
            this.clrText = Color.WhiteSmoke;

            // Alpha 0 makes this single glow color fully transparent.
            this.clrsSurroundGlow = new Color[]{Color.FromArgb(0, 229, 121, 13)};
            // Five opaque grays running from light to dark and back up slightly at the end.
            this.clrBlend = new Color[] { Color.FromArgb(255, 200, 200, 200), Color.FromArgb(255, 93, 93, 93), System.Drawing.Color.FromArgb(255, 45, 45, 45), System.Drawing.Color.FromArgb(255, 30, 30, 30), System.Drawing.Color.FromArgb(255, 52, 52, 52) };
            // Five blue tones, each at alpha 100, so they blend with whatever lies beneath.
            this.clrTransluscentBlend = new Color[] { Color.FromArgb(100, 192, 204, 226), Color.FromArgb(100, 145, 166, 204), Color.FromArgb(100, 81, 113, 172), System.Drawing.Color.FromArgb(100, 70, 99, 151), System.Drawing.Color.FromArgb(100, 51, 71, 108) };
        }

        /// <summary>
        /// Creates the instance on first read and returns that same object on every later read.
        /// </summary>
        public static ThemePalette Singleton
        {
            get
            {
                if (instance == null)
                {
                    instance = new ThemePalette();
                }

                return instance;
            }
        }

        #region Properties

        public Color BaseColor
        {
            get { return clrBase; }
        }

        public Color LightBorderColor
        {
            get { return clrLightBorder; }
        }

        public Color DarkBorderColor
        {
            get { return clrDarkBorder; }
        }

        public Color NormalHightlight
        {
            get { return clrHighlight; }
        }

        public Color ComplementaryHighlight
        {
            get { return clrComplementaryHighlight; }
        }

        public Color HeaderColor
        {
            get { return clrHeader; }
        }

        public Color TextColor
        {
            get { return clrText; }
        }

        /// <summary>
        /// Returns the stored array, not a copy.
        /// </summary>
        public Color[] NormalColorBlend
        {
            get { return clrBlend; }
        }

        public Color[] TransluscentColorBlend
        {
            get { return clrTransluscentBlend; }
        }

        public Color[] GlowSurroundColors
        {
            get { return clrsSurroundGlow; }
        }

        #endregion
    }
}
