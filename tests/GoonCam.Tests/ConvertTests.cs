using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Xunit;

namespace GoonCam.Tests
{
    public class ConvertTests
    {
        [Fact]
        public void ConvertToGifKeepsEachFrameWithItsDelay()
        {
            var colors = new[] { Color.Red, Color.Lime, Color.Blue };
            var recording = Frames.WithColors(colors, new[] { 100, 200, 300 });

            using (var gif = Convert(recording))
            {
                Assert.Equal(3, gif.GetFrameCount(FrameDimension.Time));
                for (int i = 0; i < 3; i++)
                {
                    // libgdiplus gives each frame's own delay, in hundredths of a second.
                    gif.SelectActiveFrame(FrameDimension.Time, i);
                    Assert.Equal((i + 1) * 10, System.BitConverter.ToInt32(gif.GetPropertyItem(0x5100).Value, 0));
                    Assert.True(Frames.Near(((Bitmap)gif).GetPixel(20, 15), colors[i]));
                }
            }
        }

        [Fact]
        public void ConvertAfterAnEditTakesTheEditedFrames()
        {
            var recording = Frames.WithColors(new[] { Color.Red, Color.Lime, Color.Blue }, new[] { 100, 100, 100 });
            Convert(recording).Dispose();
            Frames.Select(recording, 0);
            recording.Execute(new DeleteCommand(recording.Selection));

            using (var gif = Convert(recording))
            {
                Assert.Equal(2, gif.GetFrameCount(FrameDimension.Time));
                Assert.True(Frames.Near(((Bitmap)gif).GetPixel(20, 15), Color.Lime));
            }
        }

        [Fact]
        public void ConvertTakesEachFrameFromItsOwnImageAfterAReverseAndAPaste()
        {
            var colors = new[] { Color.Red, Color.Lime, Color.Blue };
            var recording = Frames.WithColors(colors, new[] { 100, 100, 100 });
            Frames.Select(recording, 0, 1, 2);
            recording.Execute(new ReverseCommand(recording.Selection));
            Frames.Select(recording, 0);
            recording.Execute(new CopyCommand(recording.Selection));
            recording.LastSelectedFrame = 2;
            recording.Execute(new PasteCommand(recording.Selection));

            using (var gif = Convert(recording))
            {
                var expected = new[] { Color.Blue, Color.Lime, Color.Red, Color.Blue };
                Assert.Equal(4, gif.GetFrameCount(FrameDimension.Time));
                for (int i = 0; i < 4; i++)
                {
                    gif.SelectActiveFrame(FrameDimension.Time, i);
                    Assert.True(Frames.Near(((Bitmap)gif).GetPixel(20, 15), expected[i]), "frame " + i);
                }
            }
        }

        [Fact]
        public void ImageSizeIsTheLargestOfTheFramesLeft()
        {
            var recording = Frames.WithColors(new[] { Color.Red, Color.Lime }, new[] { 100, 100 });
            var large = recording.SaveImage(new Size(80, 60), new byte[1]);
            recording.Execute(new AddFramesCommand(new List<FrameInfo> { new FrameInfo { FileIndex = large, Delay = 100, Visible = true } }));
            Assert.Equal(new Size(80, 60), recording.ImageSize);

            Frames.Select(recording, 2);
            recording.Execute(new DeleteCommand(recording.Selection));

            Assert.Equal(new Size(40, 30), recording.ImageSize);
        }

        /// <summary>
        /// The whole recording at its own size, as the Convert screen does by default.
        /// </summary>
        static Image Convert(Recording recording)
        {
            var done = new ManualResetEvent(false);
            recording.GifConversionDone += (s, e) => done.Set();
            recording.ConvertToGif(0, recording.FramesCount, 0, false, false, 40, 30, true);
            Assert.True(done.WaitOne(30000));
            return Image.FromStream(new MemoryStream(recording.Gif));
        }
    }
}
