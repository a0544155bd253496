/*
 * Declares what a recording offers its windows, in one interface with no state of its own. The
 * members fall into groups: events, frame and selection queries, a command history, thumbnail and
 * image buffers, saving and closing, and GIF conversion. Selection and Clipboard expose the shown
 * Selection and FrameInfo types.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GoonCam
{
    /// <summary>
    /// A recording as the windows see it: its frames, their selection, the command history, saving
    /// and the GIF conversion.
    /// </summary>
    public interface IRecording
    {
        event EventHandler Changed;
        event EventHandler SelectionChanged;
        event EventHandler GifConversionDone;

        int FramesCount { get; }
        string FileName { get; }
        bool Unsaved { get; }
        /// <summary>
        /// LastSelectedFrame has a setter here, while Selection only has a getter. Selection
        /// carries its own LastSelectedFrame, so an anchor frame can be read in both places.
        /// </summary>
        int LastSelectedFrame { get; set; }
        Selection Selection { get; }
        bool AllFramesSelected { get; }
        bool HasFramesSelected { get; }
        List<FrameInfo> Clipboard { get; }
        Size ThumbnailSize { get; }
        Size ImageSize { get; }

        bool CanUndo { get; }
        bool CanRedo { get; }
        string PreviousCommand { get; }
        string NextCommand { get; }
        IEnumerable<string> CommandNames { get; }
        int CurrentCommandIndex { get; }

        byte[] Gif { get; }
        bool GifConversionInProgress { get; }

        void Execute(Command command);
        void Undo();
        void Redo();
        void GoToCommandIndex(int index);

        bool GetFrameSelected(int i);
        void SetFrameSelected(int i, bool value);
        void SelectAllFrames(bool value);
        void ClearSelection();
        int GetFrameDelay(int i);
        Bitmap GetFrameImage(int index);

        void LoadThumbnails();
        void InvalidateThumbnails();
        void SaveThumbnail(Size size, byte[] buffer);
        int SaveImage(Size size, byte[] buffer);

        void Save();
        void SaveAs(string archiveFilePath);
        void Close();

        /// <summary>
        /// The caller passes every conversion option as an argument; the interface itself reads no
        /// stored settings.
        /// </summary>
        void ConvertToGif(int startFrame, int length, int fuzz, bool dither, bool resize, int width, int height, bool keepAspect);
        void CancelGifConversion();
    }
}
