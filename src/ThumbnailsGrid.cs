/*
 * Draws a recording's frames as a scrolling grid of thumbnails, each with a drop shadow, the frame
 * index, the delay and the start time, and lets the user select frames. Cell 0 is left empty and
 * stands for index -1, which serves as the "before the first frame" position. Each paint rebuilds
 * the layout in UpdateThumbnailDimensions, using the column count and the aspect ratio of frame 0.
 * It then draws shadows, thumbnails and labels for the visible cells only, followed by selection
 * overlays. Mouse and keyboard handlers update the Recording's selection or the scroll offset and
 * then invalidate the panel. _graphics is the current paint's surface, and the layout fields are
 * shared by drawing and hit testing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GoonCam
{
    public partial class ThumbnailsGrid : UserControl
    {
        private int _columns = 5;
        /// <summary>
        /// A half-transparent fill laid over the images of selected frames.
        /// </summary>
        private readonly Brush _selectionBrush = new SolidBrush(Color.FromArgb(128, 170, 223, 255));
        private readonly Brush _whiteBrush = new SolidBrush(Color.White);
        /// <summary>
        /// A 3-pixel outline marking the recording's LastSelectedFrame.
        /// </summary>
        private readonly Pen _selectionPen = new Pen(Color.FromArgb(170, 223, 255), 3);
        private readonly Brush _blackBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// Tiled shadow strips. Their transforms are reset before each draw so the tile lines up
        /// with the strip being filled.
        /// </summary>
        private readonly TextureBrush _shadowRightBrush = new TextureBrush(Properties.Resources.shadow_right, WrapMode.Tile);
        private readonly TextureBrush _shadowBottomBrush = new TextureBrush(Properties.Resources.shadow_bottom, WrapMode.Tile);
        public ThumbnailsGrid()
        {
            InitializeComponent();
        }

        private IRecording _recording;
        public IRecording Recording
        {
            get { return _recording; }
            // Moves the Changed handler to the new recording so the old one no longer triggers
            // repaints. It also zeroes the cached frame size so the next layout re-reads frame 0.
            set
            {
                if (_recording != null)
                {
                    _recording.Changed -= _recording_Changed;
                }
                _recording = value;
                if (_recording != null)
                {
                    _recording.Changed += _recording_Changed;
                    _bitmapWidth = 0;
                    _bitmapHeight = 0;
                }
            }
        }

        public int Columns
        {
            get { return _columns; }
            set
            {
                // Clamped to 3 to 10, so a value of 12 becomes 10 and a value of 1 becomes 3. The
                // layout is recomputed only when there is a frame 0 to measure.
                _columns = Math.Max(3, Math.Min(10, value));
                if (RecordingHasFrames)
                    UpdateThumbnailDimensions();

                _drawingPanel.Invalidate();
            }
        }

        /// <summary>
        /// Any change to the recording may alter the frame size or count, so the cached size is
        /// cleared and the next paint rebuilds everything.
        /// </summary>
        void _recording_Changed(object sender, EventArgs e)
        {
            _bitmapWidth = 0;
            _bitmapHeight = 0;
            _drawingPanel.Invalidate();
        }

        public bool RecordingHasFrames
        {
            get { return Recording != null && Recording.FramesCount > 0; }
        }

        /// <summary>
        /// Compares the message's key code in WParam, so modifier keys do not change the behavior.
        /// Each branch sets the scroll bar and then calls the scroll handler directly to bring
        /// _verticalOffset in line. The key is always passed on to the base class as well.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.WParam.ToInt32() == (int)Keys.Home)
            {
                _scrollBar.Value = _scrollBar.Minimum;
                _scrollBar_Scroll(null, null);
            }
            if (msg.WParam.ToInt32() == (int)Keys.End)
            {
                _scrollBar.Value = _scrollBar.Maximum;
                _scrollBar_Scroll(null, null);
            }
            if (msg.WParam.ToInt32() == (int)Keys.Down)
            {
                // Down and Up scroll by one cell height, clamped to the scroll bar's range.
                _scrollBar.Value = Math.Min(_scrollBar.Maximum, _scrollBar.Value + _thumbnailWindowHeight);
                _scrollBar_Scroll(null, null);
            }
            if (msg.WParam.ToInt32() == (int)Keys.Up)
            {
                _scrollBar.Value = Math.Max(_scrollBar.Minimum, _scrollBar.Value - _thumbnailWindowHeight);
                _scrollBar_Scroll(null, null);
            }
            if (msg.WParam.ToInt32() == (int)Keys.PageDown)
            {
                // Page keys scroll by the visible panel height.
                _scrollBar.Value = Math.Min(_scrollBar.Maximum, _scrollBar.Value + _drawingPanel.ClientSize.Height);
                _scrollBar_Scroll(null, null);
            }
            if (msg.WParam.ToInt32() == (int)Keys.PageUp)
            {
                _scrollBar.Value = Math.Max(_scrollBar.Minimum, _scrollBar.Value - _drawingPanel.ClientSize.Height);
                _scrollBar_Scroll(null, null);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Resets the layout so the next paint rebuilds it. Setting _graphics to null drops the
        /// last paint's Graphics.
        /// </summary>
        public void Clear()
        {
            _thumbnailWindowWidth = 0;
            _thumbnailWindowHeight = 0;
            _columns = 5;
            _rows = 0;
            _graphics = null;
            _verticalOffset = 0;
            // With the maximum at zero, the next layout computes a scroll ratio of 0 and starts
            // again at the top.
            _scrollBar.Maximum = 0;

            _drawingPanel.Invalidate();
        }
        /// <summary>
        /// Passed as the abort callback that GetThumbnailImage requires.
        /// </summary>
        public bool ThumbnailCallback() { return false; }

        /// <summary>
        /// Each tuple holds the frame index, the frame's start time and its cell rectangle. The
        /// images are scaled in parallel into an array indexed by position, and all drawing then
        /// happens on _graphics in one sequential loop.
        /// </summary>
        private void DrawImages(List<Tuple<int, int, Rectangle>> visibleFrames)
        {
            var bitmaps = new Bitmap[visibleFrames.Count];

            Recording.LoadThumbnails();
            Parallel.For(0, visibleFrames.Count, (int i) =>
            {
                Image b = Recording.GetFrameImage(visibleFrames[i].Item1);
                Rectangle rect = visibleFrames[i].Item3;
                // The thumbnail is 20 pixels smaller than the cell, which leaves a 10-pixel margin
                // on each side. A 200×150 cell gives a 180×130 image drawn at left+10, top+10.
                bitmaps[i] = (Bitmap)b.GetThumbnailImage(rect.Width - 20, rect.Height - 20, ThumbnailCallback, IntPtr.Zero);
                b.Dispose();
            });

            for (int i = 0; i < visibleFrames.Count; i++)
            {
                Rectangle rect = visibleFrames[i].Item3;
                _graphics.DrawImage(bitmaps[i], new Rectangle(rect.Left + 10, rect.Top + 10, rect.Width - 20, rect.Height - 20));
            }
            for (int i = 0; i < visibleFrames.Count; i++)
            {
                bitmaps[i].Dispose();
            }
        }

        /// <summary>
        /// x, y, width and height are the image rectangle passed by DrawThumbnails. Each label sits
        /// a further 10 pixels inside it, on a black box sized by MeasureString: the index at top
        /// left, the delay at bottom left and the start time at bottom right.
        /// </summary>
        private void DrawFrameInfo(int index, int time, int x, int y, int width, int height)
        {
            SizeF size = _graphics.MeasureString(index.ToString(), Font);
            _graphics.FillRectangle(_blackBrush, x + 10, y + 10, size.Width, size.Height);
            _graphics.DrawString(index.ToString(), Font, _whiteBrush, x + 10, y + 10);

            size = _graphics.MeasureString("Delay: " + Recording.GetFrameDelay(index), Font);
            _graphics.FillRectangle(_blackBrush, x + 10, y + height - size.Height - 10, size.Width, size.Height);
            _graphics.DrawString("Delay: " + Recording.GetFrameDelay(index), Font, _whiteBrush, x + 10, y + height - size.Height - 10);

            // The time is divided by 1000 and shown with three decimals, so 1250 becomes "1.250".
            string timeString = (time / 1000.0f).ToString("0.000");
            size = _graphics.MeasureString(timeString, Font);
            _graphics.FillRectangle(_blackBrush, x + width - size.Width - 10, y + height - size.Height - 10, size.Width, size.Height);
            _graphics.DrawString(timeString, Font, _whiteBrush, x + width - size.Width - 10, y + height - size.Height - 10);
        }

        /// <summary>
        /// Shrinks the cell to the image rectangle, then draws an 8-pixel shadow along its right
        /// and bottom edges. Corner images go at top-right, bottom-right and bottom-left, with
        /// tiled strips between them.
        /// </summary>
        private void DrawFrameBorder(Graphics graphics, int x, int y, int width, int height)
        {
            x += 10;
            y += 10;
            width -= 20;
            height -= 20;

            graphics.DrawImage(Properties.Resources.shadow_topright, x + width, y, 8, 8);

            _shadowRightBrush.ResetTransform();
            _shadowRightBrush.TranslateTransform(x + width, 0);
            graphics.FillRectangle(_shadowRightBrush, x + width, y + 8, 8, height - 8);

            graphics.DrawImage(Properties.Resources.shadow_bottomright, x + width, y + height, 8, 8);
            graphics.DrawImage(Properties.Resources.shadow_bottomleft, x, y + height, 8, 8);

            _shadowBottomBrush.ResetTransform();
            _shadowBottomBrush.TranslateTransform(0, y + height);
            graphics.FillRectangle(_shadowBottomBrush, x + 8, y + height, width - 8, 8);
        }

        /// <summary>
        /// Returns -2 when the point is outside the panel or right of the last column, the layout is
        /// not built yet, or the cell is past the last frame. Returns -1 for the first cell, which
        /// holds no frame, and a frame index otherwise.
        /// </summary>
        private int ScreenPointToIndex(Point p)
        {
            if (_thumbnailWindowWidth == 0 || _thumbnailWindowHeight == 0) return -2;

            Rectangle screenRect = _drawingPanel.RectangleToScreen(_drawingPanel.ClientRectangle);
            if (!screenRect.Contains(p)) return -2;

            int x, y, index;
            // Coordinates come from the current cursor position. p is used only for the bounds
            // check above.
            x = Control.MousePosition.X - screenRect.Left;
            // Adding the scroll offset turns panel coordinates into content coordinates.
            y = Control.MousePosition.Y - screenRect.Top + _verticalOffset;

            // Where the panel width is not a multiple of the columns, a strip right of the last
            // column holds no cell.
            if (x / _thumbnailWindowWidth >= _columns)
                return -2;
            // The -1 accounts for the empty first cell. With 200×150 cells, 5 columns and no
            // scroll, a click at (450,320) is column 2, row 2, giving 2+10-1=11.
            index = x / _thumbnailWindowWidth + _columns * (y / _thumbnailWindowHeight) - 1;
            if (index >= Recording.FramesCount)
                return -2;
            return index;
        }

        /// <summary>
        /// The inverse of ScreenPointToIndex. Index 11 becomes cell 12, which is column 2, row 2,
        /// so x is 400 and y is 300 minus the scroll offset. Index -1 maps to the empty cell 0.
        /// </summary>
        private Rectangle IndexToRect(int index)
        {
            var x = ((index + 1) % _columns) * _thumbnailWindowWidth;
            var y = ((index + 1) / _columns) * _thumbnailWindowHeight;
            return new Rectangle(x, y - _verticalOffset, _thumbnailWindowWidth, _thumbnailWindowHeight);
        }

        private void DrawSelectionFrame(int index)
        {
            if (RecordingHasFrames)
            {
                Rectangle rect = IndexToRect(index);
                _graphics.DrawRectangle(_selectionPen, rect.Left + 11, rect.Top + 11, rect.Width - 22, rect.Height - 22);
            }
        }

        /// <summary>
        /// Must be called only when frame 0 exists, because it measures that frame. For a panel
        /// 1000 pixels wide, 5 columns and 640×480 frames, the cell is 200 wide, the image is
        /// 180×135, and the cell is 155 high. With 12 frames the grid has ceil(13/5)=3 rows, 465
        /// pixels in total.
        /// </summary>
        private void UpdateThumbnailDimensions()
        {
            int panelWidth = _drawingPanel.Width;
            if (_bitmapWidth == 0 || _bitmapHeight == 0)
            {
                Recording.LoadThumbnails();
                Bitmap bitmap = Recording.GetFrameImage(0);
                _bitmapWidth = bitmap.Width;
                _bitmapHeight = bitmap.Height;
                bitmap.Dispose();
            }

            // A zero-sized frame leaves the previous layout in place.
            if (_bitmapWidth == 0 || _bitmapHeight == 0)
                return;

            float ratio = (float)_bitmapHeight / _bitmapWidth;

            // Keeps the width division away from zero.
            _columns = Math.Max(_columns, 1);
            _thumbnailWindowWidth = panelWidth / _columns;

            int thumbWidth = _thumbnailWindowWidth - 20;
            int thumbHeight = (int)(ratio * thumbWidth);

            _thumbnailWindowHeight = thumbHeight + 20;
            _rows = (int)Math.Ceiling((float)(Recording.FramesCount + 1) / _columns);

            int totalHeight = _rows * _thumbnailWindowHeight;

            // Keeps the scroll position proportional when the content height changes. Being
            // halfway down before a column change leaves the view halfway down after it.
            float oldRatio = _scrollBar.Maximum != 0 ? (float)_scrollBar.Value / _scrollBar.Maximum : 0.0f;
            _scrollBar.Maximum = Math.Max(totalHeight - _drawingPanel.ClientSize.Height, 0);
            _scrollBar.Value = (int)(oldRatio * _scrollBar.Maximum);
            _verticalOffset = _scrollBar.Value;
        }

        /// <summary>
        /// These layout fields are zero until the first layout runs, and ScreenPointToIndex returns
        /// -2 while they are zero.
        /// </summary>
        private int _thumbnailWindowWidth;
        private int _thumbnailWindowHeight;
        private int _rows;
        /// <summary>
        /// Valid only during a Paint call. It is set there and cleared on resize and in Clear.
        /// </summary>
        private Graphics _graphics;
        private int _verticalOffset;

        /// <summary>
        /// The pixel size of frame 0. Zero forces UpdateThumbnailDimensions to load and measure it
        /// again.
        /// </summary>
        private int _bitmapWidth;
        private int _bitmapHeight;

        private void DrawThumbnails()
        {

            if (RecordingHasFrames)
            {
                UpdateThumbnailDimensions();
                int time = 0;

                var visibleFrames = new List<Tuple<int, int, Rectangle>>();

                // Loops over every frame, including those off screen, because each frame's start
                // time is the sum of the delays of all frames before it.
                for (int i = 0; i < Recording.FramesCount; i++)
                {
                    Rectangle rect = IndexToRect(i);
                    // A cell is drawn only if it overlaps the panel vertically.
                    if (rect.Bottom > 0 && rect.Top < _drawingPanel.Height)
                    {
                        DrawFrameBorder(_graphics, rect.Left, rect.Top, rect.Width, rect.Height);
                        visibleFrames.Add(new Tuple<int, int, Rectangle>(i, time, rect));
                    }
                    time += Recording.GetFrameDelay(i);
                }

                DrawImages(visibleFrames);

                foreach (var frame in visibleFrames)
                {
                    DrawFrameInfo(frame.Item1, frame.Item2, frame.Item3.Left + 10, frame.Item3.Top + 10, frame.Item3.Width - 20, frame.Item3.Height - 20);
                }
            }
        }

        private void DrawSelectionRect(int index)
        {
            if (RecordingHasFrames)
            {
                Rectangle rect = IndexToRect(index);
                _graphics.FillRectangle(_selectionBrush, rect.Left + 10, rect.Top + 10, rect.Width - 20, rect.Height - 20);
            }
        }

        private void _drawingPanel_Resize(object sender, EventArgs e)
        {
            // The last paint's Graphics was for the old size, so it is dropped, and the next paint
            // brings its own.
            _graphics = null;
            _drawingPanel.Invalidate();
        }

        private void _drawingPanel_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Each paint draws on the surface that Paint gives, which the composited panel
                // buffers.
                _graphics = e.Graphics;

                DrawThumbnails();

                // Selection overlays are drawn after the thumbnails so they sit on top: first the
                // outline around LastSelectedFrame, then a fill over each selected frame.
                if (Recording != null && Recording.FramesCount > 0)
                {
                    DrawSelectionFrame(Recording.LastSelectedFrame);

                    for (int i = 0; i < Recording.FramesCount; i++)
                    {
                        if (Recording.GetFrameSelected(i))
                        {
                            DrawSelectionRect(i);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void _drawingPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ProcessLeftMouseClick();
            }
            if (e.Button == MouseButtons.Right)
            {
                ProcessRightMouseClick();
            }
        }

        /// <summary>
        /// Clicks that return -2 are ignored. Ctrl+Shift extends the selection from
        /// LastSelectedFrame to the clicked frame while keeping the rest. Ctrl toggles one frame
        /// and moves LastSelectedFrame. Shift replaces the selection with that range. A plain click
        /// selects a single frame. Clicking the empty cell sets LastSelectedFrame to -1 and selects
        /// nothing, and range selection treats that cell as frame 0.
        /// </summary>
        private void ProcessLeftMouseClick()
        {
            if (Recording != null)
            {
                int index = ScreenPointToIndex(Control.MousePosition);
                if (index > -2)
                {
                    if ((ModifierKeys & Keys.Control) != 0 && (ModifierKeys & Keys.Shift) != 0)
                    {
                        SelectRange(index > -1 ? index : 0);
                    }
                    else if ((ModifierKeys & Keys.Control) != 0)
                    {
                        Recording.LastSelectedFrame = index;
                        if (index > -1)
                        {
                            Recording.SetFrameSelected(index, !Recording.GetFrameSelected(index));
                        }
                    }
                    else if ((ModifierKeys & Keys.Shift) != 0)
                    {
                        Recording.ClearSelection();
                        SelectRange(index > -1 ? index : 0);
                    }
                    else
                    {
                        Recording.LastSelectedFrame = index;
                        Recording.ClearSelection();
                        if (index > -1)
                        {
                            Recording.SetFrameSelected(index, true);
                        }
                    }
                    _drawingPanel.Invalidate();
                }
            }
        }

        /// <summary>
        /// Right-clicking an unselected frame selects only that frame. Right-clicking a selected
        /// frame leaves the selection as it is. Right-clicking the empty cell clears the selection
        /// and sets LastSelectedFrame to -1. A click that returns -2 changes nothing.
        /// </summary>
        private void ProcessRightMouseClick()
        {
            if (Recording != null)
            {
                int index = ScreenPointToIndex(Control.MousePosition);
                if (index > -1 && !Recording.GetFrameSelected(index))
                {
                    Recording.LastSelectedFrame = index;
                    Recording.ClearSelection();
                    Recording.SetFrameSelected(index, true);
                    _drawingPanel.Invalidate();
                }
                if (index == -1)
                {
                    Recording.LastSelectedFrame = index;
                    Recording.ClearSelection();
                    _drawingPanel.Invalidate();
                }
            }
        }

        /// <summary>
        /// Selects both ends inclusively in either direction, treating a negative LastSelectedFrame
        /// as 0. LastSelectedFrame 7 with index 3 selects 3 through 7, and LastSelectedFrame 2 with
        /// index 6 selects 2 through 6. LastSelectedFrame itself is not moved.
        /// </summary>
        private void SelectRange(int index)
        {
            int start = Math.Max(0, Recording.LastSelectedFrame);
            int end = Math.Max(start, index);
            for (int i = Math.Min(start, index); i <= end; i++)
            {
                Recording.SetFrameSelected(i, true);
            }
        }

        /// <summary>
        /// Copies the scroll bar position into the offset used by painting and hit testing.
        /// </summary>
        private void _scrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            _verticalOffset = _scrollBar.Value;
            _drawingPanel.Invalidate();
        }

        public void SelectAll()
        {
            if (Recording != null)
            {
                // Toggles: when every frame is already selected, it deselects all of them.
                Recording.SelectAllFrames(!Recording.AllFramesSelected);
                _drawingPanel.Invalidate();
            }
        }

        private void ThumbnailsGrid_Load(object sender, EventArgs e)
        {
            _drawingPanel.BackColor = Color.White;
            // The wheel handler is attached to the control itself, not to the drawing panel.
            this.MouseWheel += new MouseEventHandler(ThumbnailsGrid_MouseWheel);
        }

        private void ThumbnailsGrid_MouseWheel(object sender, MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) != 0)
            {
                // Ctrl with the wheel rolled up (positive delta) removes a column, which makes the
                // thumbnails larger. The Columns setter clamps the result.
                Columns -= Math.Sign(e.Delta);
            }
            else
            {
                // One notch of 120 at 3 lines per notch scrolls by -3×10 = -30 pixels. The result
                // is then clamped to the scroll bar's range.
                int verticalDelta = (-e.Delta * SystemInformation.MouseWheelScrollLines / 120) * 10;
                int value = _scrollBar.Value + verticalDelta;
                value = Math.Min(_scrollBar.Maximum, Math.Max(0, value));
                _scrollBar.Value = value;
                _verticalOffset = _scrollBar.Value;
                _drawingPanel.Invalidate();
            }
        }
    }
}
