using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

// Settings, the screen and the temporary files are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GoonCam.Tests
{
    /// <summary>
    /// Builds recordings the way the recorder does: frames added by one AddFramesCommand.
    /// </summary>
    static class Frames
    {
        /// <summary>
        /// Frames without images, numbered by FileIndex, for the commands that only move frames.
        /// </summary>
        public static Recording WithDelays(params int[] delays)
        {
            var recording = new Recording();
            recording.Execute(new AddFramesCommand(delays.Select((d, i) => new FrameInfo { FileIndex = i, Delay = d, Visible = true }).ToList()));
            return recording;
        }

        /// <summary>
        /// Frames with images of one colour each, stored as ImageCapturer stores them.
        /// </summary>
        public static Recording WithColors(Color[] colors, int[] delays)
        {
            var recording = new Recording();
            var frames = new List<FrameInfo>();
            for (int i = 0; i < colors.Length; i++)
            {
                using (var bitmap = new Bitmap(40, 30))
                using (var graphics = Graphics.FromImage(bitmap))
                using (var png = new MemoryStream())
                using (var jpeg = new MemoryStream())
                {
                    graphics.Clear(colors[i]);
                    bitmap.Save(png, ImageFormat.Png);
                    bitmap.Save(jpeg, ImageFormat.Jpeg);
                    recording.SaveThumbnail(bitmap.Size, jpeg.ToArray());
                    frames.Add(new FrameInfo { FileIndex = recording.SaveImage(bitmap.Size, png.ToArray()), Delay = delays[i], Visible = true });
                }
            }
            recording.Execute(new AddFramesCommand(frames));
            return recording;
        }

        public static int[] FileIndexes(Recording recording)
        {
            return recording.Frames.Select(f => f.FileIndex).ToArray();
        }

        public static int[] Delays(Recording recording)
        {
            return recording.Frames.Select(f => f.Delay).ToArray();
        }

        public static void Select(Recording recording, params int[] indexes)
        {
            recording.ClearSelection();
            foreach (var index in indexes)
            {
                recording.SetFrameSelected(index, true);
            }
        }

        /// <summary>
        /// A new folder for a recording's files; the file name is the one the Save dialog gives.
        /// </summary>
        public static string NewFileName()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "recording.gci");
        }

        /// <summary>
        /// Whether a colour is near another, as JPEG and GIF keep it.
        /// </summary>
        public static bool Near(Color actual, Color expected)
        {
            return System.Math.Abs(actual.R - expected.R) < 40 && System.Math.Abs(actual.G - expected.G) < 40 && System.Math.Abs(actual.B - expected.B) < 40;
        }
    }
}
