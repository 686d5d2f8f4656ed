/*
 * Checks that ImgLib.Image.ResizeImage fits a picture inside a width-by-height box, keeping its
 * aspect ratio and never enlarging it. Each test saves a blank PNG of known size to the temp
 * folder and compares TransformedImage.Size with the expected result.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    public class ImgLibTests
    {
        private static string MakeImage(int width, int height)
        {
            // The size is part of the file name, so tests that use different sizes never overwrite
            // each other's picture.
            var path = Path.Combine(Path.GetTempPath(), "imglib-" + width + "x" + height + ".png");
            using (var bmp = new Bitmap(width, height))
            {
                bmp.Save(path);
            }
            return path;
        }

        [Fact]
        public void ResizesToTheWidthAskedKeepingTheAspect()
        {
            var img = new ImgLib.Image(MakeImage(400, 300));
            img.ResizeImage(200, 1000);
            Assert.Equal(new Size(200, 150), img.TransformedImage.Size);
        }

        [Fact]
        public void ResizesByHeightWhenTooTall()
        {
            var img = new ImgLib.Image(MakeImage(300, 600));
            img.ResizeImage(200, 100);
            // 300x600 scaled to width 200 would be 200x400, which is taller than 100. So the
            // height sets the scale: 100/600 gives 50x100.
            Assert.Equal(new Size(50, 100), img.TransformedImage.Size);
        }

        [Fact]
        public void DoesNotEnlargeASmallerImage()
        {
            var img = new ImgLib.Image(MakeImage(100, 50));
            img.ResizeImage(400, 400);
            Assert.Equal(new Size(100, 50), img.TransformedImage.Size);
        }
    }
}
