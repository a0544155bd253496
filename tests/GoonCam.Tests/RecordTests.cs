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
                Pump(1000);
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

        [Fact]
        public void EachPauseAddsEveryFrameCapturedBeforeIt()
        {
            using (var window = new Form { FormBorderStyle = FormBorderStyle.None, BackColor = Color.Red, StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(0, 0, 1280, 800) })
            {
                window.Show();
                Pump(1000);
                var recording = new Recording();
                var capturer = new ImageCapturer(recording, 0, 0, 1280, 800, 30);

                capturer.StartRecording();
                Thread.Sleep(700);
                capturer.StopRecording();
                window.BackColor = Color.Blue;
                Pump(500);
                capturer.StartRecording();
                Thread.Sleep(300);
                capturer.StopRecording();
                capturer.Cleanup();

                // Frames still being encoded at the first pause belong to the first command, and
                // the second pause leaves that command as it was.
                var commands = recording.Commands.Cast<AddFramesCommand>().ToList();
                var first = commands[0].Frames.Count;
                Assert.Equal(recording.FramesCount, first + commands[1].Frames.Count);
                recording.LoadThumbnails();
                for (int i = 0; i < recording.FramesCount; i++)
                {
                    var thumbnail = recording.GetFrameImage(i);
                    Assert.True(Frames.Near(thumbnail.GetPixel(thumbnail.Width / 4, thumbnail.Height / 4), i < first ? Color.Red : Color.Blue), "frame " + i);
                }
            }
        }

        static void Pump(int milliseconds)
        {
            var shown = Stopwatch.StartNew();
            while (shown.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
            }
        }
    }
}
