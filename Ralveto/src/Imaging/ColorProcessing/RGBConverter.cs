/*
 * Maps a single wavelength, or a colour temperature, to an (R, G, B) tuple of integers from 0 to
 * 255. Each channel is first built as a double, in 0–1 for wavelengths and 0–255 for temperatures,
 * then floored to int. The two methods share no state and can be called in any order.
 */
using System;

namespace Ralveto.Imaging.ColorProcessing
{
    public static class RGBConverter
    {

        ///<summary>This function would convert a spectrum due to a wavelength to RGB values</summary>
        public static Tuple <int, int, int> ConvertWavelengthToRGB(double wavelength, double gamma = 0.8)
        {
            // Each band sets one channel to full, ramps another linearly across the band and
            // leaves the third at zero, raising the ramp to gamma. The tests use inclusive ends
            // and run in order, so a shared boundary such as 440 falls into the earlier band.
            // Example: 470 takes the second band, where g = (30/50)^0.8 ≈ 0.664, so the result is
            // (0, 169, 255).
            double r, g, b;

            if (wavelength >= 380 & wavelength <= 440)
            {
                // Fades the low end: attenuation runs from 0.3 at 380 to 1.0 at 440 and scales
                // both red and blue.
                double attenuation = 0.3 + 0.7 * (wavelength - 380) / (440 - 380);
                r = Math.Pow(-(wavelength - 440) / (440 - 380) * attenuation, gamma);
                g = 0;
                b = Math.Pow(1 * attenuation, gamma);
            }

            else if (wavelength >= 440 & wavelength <= 490)
            {
                r = 0;
                g = Math.Pow((wavelength - 440) / (490 - 440), gamma);
                b = 1;
            }

            else if (wavelength >= 490 & wavelength <= 510)
            {
                r = 0;
                g = 1;
                b = Math.Pow(-(wavelength - 510) / (510 - 490), gamma);
            }

            else if (wavelength >= 510 & wavelength <= 580)
            {
                r = Math.Pow((wavelength - 510) / (580 - 510), gamma);
                g = 1;
                b = 0;
            }

            else if (wavelength >= 580 & wavelength <= 645)
            {
                r = 1;
                g = Math.Pow(-(wavelength - 645) / (645 - 580), gamma);
                b = 0;
            }

            else if (wavelength >= 645 & wavelength <= 750)
            {
                // Mirrors the low-end fade, dropping from 1.0 at 645 to 0.3 at 750.
                double attenuation = 0.3 + 0.7 * (750 - wavelength) / (750 - 645);
                r = Math.Pow(1 * attenuation, gamma);
                g = 0;
                b = 0;
            }

            else
            {
                // Anything below 380, above 750 or NaN fails every test and is black.
                r = 0;
                g = 0;
                b = 0;
            }

            r *= 255;
            g *= 255;
            b *= 255;

            return new Tuple <int, int, int>((int)Math.Floor(r), (int)Math.Floor(g), (int)Math.Floor(b));
        }



        ///<summary>Converts a colour temperature in Kelvin to RGB values</summary>
        public static Tuple <int, int, int> ConvertKelvinToRGB(double colorTemperature)
        {
            // Clamps to 1000–40000, then works in hundreds of kelvin; each channel is either fixed
            // at 0 or 255 or taken from a fitted curve clamped to 0–255. Example: 6500 K gives
            // tmpCalc 65, so r = 255, g = 99.47·ln 65 − 161.12 ≈ 254.1 and b = 138.52·ln 55 −
            // 305.04 ≈ 250.0, returning (255, 254, 250).
            colorTemperature = colorTemperature < 1000 ? 1000 : colorTemperature;
            colorTemperature = colorTemperature > 40000 ? 40000 : colorTemperature;

            double r, g, b;
            double tmpCalc = colorTemperature / 100;

            if (tmpCalc <= 66)
            {
                r = 255.0;
            }

            else
            {
                // Note: the R-squared value for this approximation is .988
                var tmpRed = 329.698727446 * Math.Pow(tmpCalc - 60, -0.1332047592);
                r = tmpRed < 0 ? 0 : (tmpRed > 255 ? 255 : tmpRed);
            }

            if (tmpCalc <= 66)
            {
                // Note: the R-squared value for this approximation is .996
                var tmpGreen = 99.4708025861 * Math.Log(tmpCalc) - 161.1195681661;
                g = tmpGreen < 0 ? 0 : (tmpGreen > 255 ? 255 : tmpGreen);
            }

            else
            {
                // Note: the R-squared value for this approximation is .987
                var tmpGreen = 288.1221695283 * Math.Pow(tmpCalc - 60, -0.0755148492);
                g = tmpGreen < 0 ? 0 : (tmpGreen > 255 ? 255 : tmpGreen);
            }

            if (tmpCalc >= 66)
            {
                b = 255.0;
            }

            else if (tmpCalc <= 19)
            {
                b = 0.0;
            }

            else
            {
                // Note: the R-squared value for this approximation is .998
                var tmpBlue = 138.5177312231 * Math.Log(tmpCalc - 10) - 305.0447927307;
                b = tmpBlue < 0 ? 0 : (tmpBlue > 255 ? 255 : tmpBlue);
            }

            return new Tuple <int, int, int>((int)Math.Floor(r), (int)Math.Floor(g), (int)Math.Floor(b));
        }
    }
}
