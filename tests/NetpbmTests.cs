using System.IO;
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
        }
    }
}
