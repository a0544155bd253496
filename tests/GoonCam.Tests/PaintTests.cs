using System.Drawing;
using System.Linq;
using System.Threading;
using Xunit;

namespace GoonCam.Tests
{
    public class PaintTests
    {
        [Fact]
        public void PlaybackPaintsTheFrameOnTheSurfaceThatPaintGives()
        {
            var recording = Frames.WithColors(new[] { Color.Red }, new[] { 100 });
            using (var control = new PlaybackControl { Size = new Size(40, 30), Recording = recording })
            using (var bitmap = new Bitmap(40, 30))
            {
                control.Play();
                Thread.Sleep(50);

                control.DrawToBitmap(bitmap, new Rectangle(0, 0, 40, 30));

                Assert.True(Frames.Near(bitmap.GetPixel(20, 15), Color.Red));
            }
        }

        [Fact]
        public void GridPaintsTheThumbnailsOnTheSurfaceThatPaintGives()
        {
            var recording = Frames.WithColors(new[] { Color.Red, Color.Red }, new[] { 100, 100 });
            using (var grid = new ThumbnailsGrid { Size = new Size(600, 400), Recording = recording })
            using (var bitmap = new Bitmap(600, 400))
            {
                grid.Controls.OfType<DrawingPanel>().Single().DrawToBitmap(bitmap, new Rectangle(0, 0, 600, 400));

                // Frame 0 stands in the second cell of the first row.
                Assert.True(Frames.Near(bitmap.GetPixel(174, 46), Color.Red));
            }
        }
    }
}
