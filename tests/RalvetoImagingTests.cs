using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralveto.Imaging;
using Ralveto.Imaging.ColorProcessing;
using Ralveto.Imaging.Processing;
using Ralveto.Imaging.Statistics;
using Ralveto.MathStatistics;
using Xunit;

namespace Program.Tests
{
    public class RalvetoImagingTests
    {
        // 4x4, 8 bits, pixel (i, j) = 4i + j.
        private static PGMImage Ramp()
        {
            var img = new PGMImage(4, 4, 8);
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    img[i, j] = 4 * i + j;
            return img;
        }

        // 2x2, 8 bits.
        private static PGMImage Frame(params int[] px)
        {
            return PGMImage.From2DArray(new int[2, 2] { { px[0], px[1] }, { px[2], px[3] } }, 8);
        }

        [Fact]
        public void GeometricDecoratorsChainAndSaveAsPgm()
        {
            var view = new SubImageDecorator(new FlipHorizontalImageDecorator(Ramp()), 1, 1, 2, 2);
            var ms = new MemoryStream();
            view.Save(ms);
            ms.Position = 0;
            Assert.Equal(new[] { 6, 5, 10, 9 }, PGMImage.FromStream(ms).GetRawData);

            Assert.Equal(new[] { 12, 13, 14, 15, 4, 5, 6, 7 }, new FlipVerticalImageDecorator(new OddLineDecorator(Ramp())).GetRawData);
            Assert.Equal(new[] { 0, 2, 4, 6, 8, 10, 12, 14 }, new EvenColumnDecorator(Ramp()).GetRawData);
            Assert.Throws<ArgumentException>(() => new SubImageDecorator(Ramp(), 3, 0, 2, 2));

            var tall = new EnlargeYDecorator(Ramp(), 2);
            Assert.Equal(new[] { 4, 5 }, new[] { tall[2, 0], tall[3, 1] });
            // 8 wide, 4 high: the diagonals run from column 2 to 5 over rows 0 to 3.
            var square = new DiagonalMiddleSquareDecorator(new PGMImage(8, 4, 8), 2);
            Assert.Equal(new[] { 128, 128, 0 }, new[] { square[1, 3], square[3, 2], square[0, 3] });
            var sub = new SubImageDecorator(Ramp(), 1, 1, 2, 2);
            Assert.Equal(new[] { 16, 8 }, new[] { sub.SubImageOutsideEdges.Count, sub.SubImageInsideEdges.Count });
        }

        [Fact]
        public void CircularCutUsesItsRadiusAndWritesThroughEachViewReadBack()
        {
            var cut = new CircularCutCornersDecorator(Ramp(), 1);
            Assert.Equal(new[] { 0, 10 }, new[] { cut[0, 3], cut[2, 2] });

            var img = Ramp();
            var h = new FlipHorizontalImageDecorator(img);
            var v = new FlipVerticalImageDecorator(img);
            h[1, 0] = 99;
            v[0, 1] = 98;
            Assert.Equal(new[] { 99, 98, 99, 98 }, new[] { h[1, 0], v[0, 1], img[1, 3], img[3, 1] });

            var add = new PixelValueAddition(Ramp(), 10);
            add[2, 2] = 50;
            Assert.Equal(50, add[2, 2]);
            var vis = new VisualDecorator(new PGMImage(2, 1, 16)) { Brightness = 10, Contrast = 2 };
            vis[0, 0] = 30;
            Assert.Equal(30, vis[0, 0]);
            vis.InFormat = InputFormat.TwelveBitsMSB;
            vis[0, 1] = 5000;
            Assert.Equal(5000, vis[0, 1]);
            // Four 12-bit rows make three colour rows, each reading red, green and blue from rows 1 to 3.
            var colour = new LinearInterpolator4LS(new PGMImage(1, 4, 12));
            for (int i = 0; i < 3; i++)
                colour[i, 0] = unchecked((int)0xFF102030);
            Assert.Equal(unchecked((int)0xFF102030), colour[1, 0]);
        }

        [Fact]
        public void LowPassMeanIsCentredAndCoversTheLastRowsAndColumns()
        {
            // 6x6 flat at 100 with one pixel of 190 at (3, 3): a 3x3 mean around it gives 110.
            var img = new PGMImage(6, 6, 8);
            for (int i = 0; i < 6; i++)
                for (int j = 0; j < 6; j++)
                    img[i, j] = i == 3 && j == 3 ? 190 : 100;
            var lp = new LowPassFilterMatrix(img, 3);
            Assert.Equal(new[] { 100, 110, 110, 110, 100 }, new[] { lp[1, 1], lp[2, 2], lp[4, 4], lp[2, 4], lp[5, 5] });
        }

        [Fact]
        public void FilterDecoratorsComputeTheirNeighbourhoods()
        {
            var img = Ramp();
            Assert.Equal(5, new MovingAverageDecorator(img, 3, 3)[1, 1]);
            Assert.Equal(10, new MaxPixelDecorator(img, 3, 3)[1, 1]);
            Assert.Equal(new[] { 1, 5, 9, 13 }, new LineAverageDecorator(img).GetRawData);
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 0, 255, 255, 255, 255, 255, 255, 255, 255 }, new BinaryImageDecorator(img, 7).GetRawData);
            Assert.Equal(150, new NormalizeDecorator(img, 0, 150)[3, 3]);
            Assert.Equal(255, new PixelValueAddition(img, 250)[3, 3]);
            var sharp = new HighPassFilterMatrix(img);
            Assert.Equal(5, sharp[1, 1]);

            img[1, 1] = 200;
            Assert.Equal(new[] { 255, 0 }, new[] { sharp[1, 1], sharp[1, 2] });
            Assert.Equal(6, new MedianDecorator(img, 3, 3)[1, 1]);
            Assert.Equal(200, new MedianDecorator(img, 3, 3, 250)[1, 1]);
            Assert.Equal(6, img.RemoveOutliers(3, 3, 0.1f)[1, 1]);
            Assert.Throws<InvalidOperationException>(() => new MedianDecorator(img, 3, 3)[0, 0] = 1);
        }

        [Theory]
        [InlineData(DebayerDecorator.Pattern.RGGB, "RG", "GB")]
        [InlineData(DebayerDecorator.Pattern.GRBG, "GR", "BG")]
        [InlineData(DebayerDecorator.Pattern.BGGR, "BG", "GR")]
        [InlineData(DebayerDecorator.Pattern.GBRG, "GB", "RG")]
        public void DebayerRestoresAFlatColourInsideTheImage(DebayerDecorator.Pattern pattern, string even, string odd)
        {
            // 12-bit mosaic of one colour: red 3200, green 1600, blue 800, i.e. 200/100/50 in 8 bits.
            var level = new Dictionary<char, int> { { 'R', 3200 }, { 'G', 1600 }, { 'B', 800 } };
            var raw = new PGMImage(8, 8, 12);
            for (int i = 0; i < 8; i++)
                for (int j = 0; j < 8; j++)
                    raw[i, j] = level[(i % 2 == 0 ? even : odd)[j % 2]];
            PPMImage colour = new DebayerDecorator(raw, pattern);
            for (int i = 2; i < 6; i++)
                for (int j = 2; j < 6; j++)
                    Assert.Equal(unchecked((int)0xFFC86432), colour[i, j]);
        }

        [Fact]
        public void ColourConversionFollowsTheSpectrumAndTheBlackBody()
        {
            Assert.Equal(Tuple.Create(0, 122, 255), RGBConverter.ConvertWavelengthToRGB(460));
            Assert.Equal(Tuple.Create(255, 190, 0), RGBConverter.ConvertWavelengthToRGB(600));
            Assert.Equal(Tuple.Create(0, 0, 0), RGBConverter.ConvertWavelengthToRGB(800));
            Assert.Equal(Tuple.Create(255, 254, 250), RGBConverter.ConvertKelvinToRGB(6500));
            Assert.Equal(Tuple.Create(201, 218, 255), RGBConverter.ConvertKelvinToRGB(10000));
            Assert.Equal(RGBConverter.ConvertKelvinToRGB(1000), RGBConverter.ConvertKelvinToRGB(500));
        }

        [Fact]
        public void ImageStatisticsOverOneFrameAndOverASeries()
        {
            var img = Frame(1, 2, 3, 4);
            Assert.Equal(2.5, img.MeanDN(), 6);
            Assert.Equal(2.5, img.MedianDN(), 6);
            Assert.Equal(5.0 / 3, img.VarianceDN(), 6);

            var series = new GrayImage[] { Frame(10, 10, 10, 10), Frame(20, 20, 20, 20), Frame(30, 30, 30, 30) };
            Assert.Equal(new[] { 20, 20, 20, 20 }, ImageStatistics.MeanImage(series).GetRawData);
            Assert.Equal(new[] { 100, 100, 100, 100 }, ImageStatistics.VarianceImage(series).GetRawData);
        }

        [Fact]
        public void EmvaFiguresAndTheirIlluminationChecks()
        {
            var dark = new GrayImage[] { Frame(10, 12, 14, 16), Frame(10, 12, 14, 16) };
            var mid = new GrayImage[] { Frame(100, 120, 140, 160), Frame(100, 120, 140, 160) };

            Assert.Equal(6, dark.DSNUpp());
            Assert.Equal(60.0 / 130 * 100, mid.PRNUpp(), 6);
            Assert.Equal((130 - 13) / 10.0, EMVAStatistics.Responsivity(dark, mid, 2, 5), 6);

            Assert.Throws<InvalidOperationException>(() => mid[0].DSNUrms());
            Assert.Throws<InvalidOperationException>(() => dark.PRNUrms());
            Assert.Throws<InvalidOperationException>(() => EMVAStatistics.DynamicRange(dark, mid));
        }

        [Fact]
        public void EmvaGainEfficiencyDarkNoiseAndDynamicRangeUseTheTemporalVariance()
        {
            // Temporal variance 2 in the dark (mean 11) and 50 at mid light (mean 105).
            var dark = new GrayImage[] { Frame(10, 10, 10, 10), Frame(12, 12, 12, 12) };
            var mid = new GrayImage[] { Frame(100, 100, 100, 100), Frame(110, 110, 110, 110) };
            Assert.Equal(48.0 / 94, EMVAStatistics.K(dark, mid), 6);
            Assert.Equal(94.0 / 10 / (48.0 / 94), EMVAStatistics.QuantumEfficiency(dark, mid, 2, 5), 6);
            Assert.Equal(Math.Sqrt(2), dark.DarkNoise(), 6);
            Assert.Equal((250 - 11) / Math.Sqrt(2), EMVAStatistics.DynamicRange(dark, new GrayImage[] { Frame(250, 250, 250, 250) }), 6);
        }

        [Fact]
        public void RegressionLineFitsTheChosenRange()
        {
            var x = new List<float> { 0, 1, 2, 3 };
            var y = new List<float> { 1, 3, 5, 100 };
            float r2, b, m;
            MathStatistics.LinearRegression(x, y, 0, 3, out r2, out b, out m);
            var line = new RegressionLine(m, b);
            Assert.Equal(1f, r2, 4);
            Assert.Equal(21f, line.Value(10), 4);
            Assert.True(line.IsValid);
            Assert.Throws<ArgumentException>(() => MathStatistics.LinearRegression(x, y.Take(3).ToList(), 0, 3, out r2, out b, out m));
        }
    }
}
