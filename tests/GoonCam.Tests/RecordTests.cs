using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GoonCam.Tests
{
    public class RecordTests
    {
        [Fact]
        public void CapturedFramesShowTheScreenAndComeInOneAddFramesCommand()
        {
            using (var window = new Form { FormBorderStyle = FormBorderStyle.None, BackColor = Color.Red, StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(20, 20, 200, 150) })
            {
                window.Show();
                var shown = Stopwatch.StartNew();
                while (shown.ElapsedMilliseconds < 1000)
                {
                    Application.DoEvents();
                }
                var recording = new Recording();
                var capturer = new ImageCapturer(recording, 60, 50, 100, 80, Settings.FPS);

                capturer.StartRecording();
                Thread.Sleep(1000);
                capturer.StopRecording();
                capturer.Cleanup();

                var command = Assert.IsType<AddFramesCommand>(Assert.Single(recording.Commands));
                Assert.InRange(recording.FramesCount, 2, Settings.FPS + 2);
                Assert.All(command.Frames, f => Assert.Equal(1000 / Settings.FPS, f.Delay));
                Assert.Equal(new Size(100, 80), recording.ImageSize);
                recording.LoadThumbnails();
                Assert.True(Frames.Near(recording.GetFrameImage(recording.FramesCount - 1).GetPixel(50, 40), Color.Red));
            }
        }
    }
}
