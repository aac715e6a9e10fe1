using System;
using System.Drawing;
using System.IO;
using System.Text;
using Ralveto.Imaging;
using Xunit;

namespace Program.Tests
{
    public class NetpbmTests
    {
        [Fact]
        public void Pgm16BitSurvivesSaveAndLoad()
        {
            var img = new PGMImage(5, 3, 12);
            img[1, 2] = 4000;
            var ms = new MemoryStream();
            img.Save(ms);
            ms.Position = 0;
            var back = PGMImage.FromStream(ms);
            Assert.Equal(5, back.Width);
            Assert.Equal(3, back.Height);
            Assert.Equal(4000, back[1, 2]);
            // The text form's maximum is the depth's, not the brightest sample.
            Assert.StartsWith(string.Join(Environment.NewLine, "P2", "5 3", "4095", "0"), img.ToString());

            // A loaded maximum that is no power of two less one is written back as read.
            var read = PGMImage.FromStream(Ascii("P5\n1 1\n1000\n\u0003\u0001"));
            ms = new MemoryStream();
            read.Save(ms);
            Assert.Equal("P5\n1 1\n1000\n\u0003\u0001", Encoding.ASCII.GetString(ms.ToArray()));
        }

        [Fact]
        public void PpmSurvivesSaveAndLoadWithItsTags()
        {
            var img = new PPMImage(4, 2, 8);
            img.Tags.Add("lot 7");
            img[1, 3] = unchecked((int)0xFF102030);
            var ms = new MemoryStream();
            img.Save(ms);
            ms.Position = 0;
            var back = PPMImage.FromStream(ms);
            Assert.Equal(new[] { 4, 2 }, new[] { back.Width, back.Height });
            Assert.Equal(unchecked((int)0xFF102030), back[1, 3]);
            Assert.Equal("lot 7", Assert.Single(back.Tags));
            // The maximum is the samples' full scale, not the brightest sample (0x30).
            Assert.StartsWith("P6\n#lot 7\n4 2\n255\n", Encoding.ASCII.GetString(ms.ToArray()));
            var black = new MemoryStream();
            new PPMImage(1, 1, 16).Save(black);
            Assert.Equal("P6\n1 1\n65535\n\0\0\0\0\0\0", Encoding.ASCII.GetString(black.ToArray()));
        }

        [Fact]
        public void PlainPgmIsRead()
        {
            var back = PGMImage.FromStream(Ascii("P2\n# plain\n3 2\n255\n1 2 3\n4 5 6\n"));
            Assert.Equal(6, back[1, 2]);
            Assert.Equal(255, back.MaxGreyValue);
        }

        [Theory]
        [InlineData("P7\n2 2\n255\n")]      // not a PGM magic number
        [InlineData("P5\n2 x 2\n255\n")]    // letter inside the sizes
        [InlineData("P5\n2 2\n")]           // header ends before the maximum
        public void BadHeaderIsRefusedAndTheNextImageStillLoads(string header)
        {
            Assert.Throws<FormatException>(() => PGMImage.FromStream(Ascii(header)));
            var good = PGMImage.FromStream(Ascii("P5\n3 2\n255\n\u0001\u0002\u0003\u0004\u0005\u0006"));
            Assert.Equal(new[] { 3, 2, 6 }, new[] { good.Width, good.Height, good[1, 2] });
        }

        [Fact]
        public void ShortPixelDataIsRefused()
        {
            Assert.Throws<FormatException>(() => PPMImage.FromStream(Ascii("P6\n2 2\n255\n\u0001\u0002")));
        }

        [Fact]
        public void AnyMaxvalIsReadWithItsSampleSizeAndScale()
        {
            // One byte per sample below 256, else two; 16-bit colour scaled by the file's maxval.
            var bits = PGMImage.FromStream(Ascii("P5\n2 1\n1\n\u0001\u0000"));
            Assert.Equal(new[] { 1, 0 }, new[] { bits[0, 0], bits[0, 1] });
            Assert.Equal(300, PGMImage.FromStream(Ascii("P5\n1 1\n300\n\u0001\u002C"))[0, 0]);
            var ppm = PPMImage.FromStream(new MemoryStream(Encoding.GetEncoding(28591).GetBytes("P6\n1 1\n4095\n\u000F\u00FF\u0008\u0000\u0000\u0000")));
            Assert.Equal(unchecked((int)0xFFFF7F00), ppm[0, 0]);
            Assert.Equal("P3\n1 1\n4095\n4095 2039 0\n", ppm.ToString());
        }

        [Fact]
        public void BitmapWithTransparentPixelsBecomesAnOpaquePpm()
        {
            var bmp = new Bitmap(2, 1);
            bmp.SetPixel(1, 0, Color.FromArgb(0x10, 0x20, 0x30));
            var ppm = (PPMImage)bmp;
            Assert.Equal(new[] { unchecked((int)0xFF000000), unchecked((int)0xFF102030) }, new[] { ppm[0, 0], ppm[0, 1] });
        }

        private static Stream Ascii(string s)
        {
            return new MemoryStream(Encoding.ASCII.GetBytes(s));
        }
    }
}
