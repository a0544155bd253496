using System.Drawing;
using System.IO;
using Xunit;

namespace GoonCam.Tests
{
    public class RecordingFileTests
    {
        [Fact]
        public void SaveAsThenSaveKeepsEveryCommandForLoad()
        {
            var recording = Frames.WithColors(new[] { Color.Red, Color.Lime, Color.Blue }, new[] { 100, 100, 100 });
            Frames.Select(recording, 0);
            recording.Execute(new DeleteCommand(recording.Selection));
            var fileName = Frames.NewFileName();
            recording.SaveAs(fileName);

            Frames.Select(recording, 1);
            recording.Execute(new SetDelayCommand(recording.Selection, 70));
            recording.Save();
            recording.Close();

            var loaded = (Recording)Recording.Load(fileName);
            Assert.Equal(new[] { "Recording 3 frames", "Delete 0", "Set Delay 70 on 1" }, loaded.CommandNames);
            Assert.Equal(new[] { 100, 70 }, Frames.Delays(loaded));
            Assert.False(loaded.Unsaved);
            Assert.True(Frames.Near(loaded.GetFrameImage(1).GetPixel(20, 15), Color.Blue));
        }

        [Fact]
        public void LoadOfABrokenFileThrowsIncorrectMetadataFormat()
        {
            var fileName = Frames.NewFileName();
            File.WriteAllText(Path.ChangeExtension(fileName, ".xml"), "<Recording><Commands>");

            Assert.Throws<IncorrectMetadataFormatException>(() => Recording.Load(fileName));
        }
    }
}
