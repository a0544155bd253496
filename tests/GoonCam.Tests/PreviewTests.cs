using System.Drawing;
using System.Threading;
using Xunit;

namespace GoonCam.Tests
{
    public class PreviewTests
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
    }
}
