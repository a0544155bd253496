/*
 * Converts a recording, or a chosen span of its frames, into GIF bytes in the background, then
 * shows those bytes and saves them. Assigning Recording subscribes to the recording's completion
 * event and fills in the frame and size limits. The Convert click starts the work and shows the
 * wait image. The completion event arrives on another thread and is moved to the UI thread through
 * BeginInvoke, where ConversionDone reads the bytes. UpdateControls runs again after each step,
 * and closing is refused while the recording reports a conversion in progress.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GoonCam
{
    /// <summary>
    /// Converts the recording, or a part of it, to an animated GIF, shows it and saves it.
    /// </summary>
    public partial class ConvertForm : Form
    {
        private IRecording _recording;

        /// <summary>
        /// The GIF of the last conversion that finished, or null before one does.
        /// </summary>
        private byte[] _gif;

        /// <summary>
        /// Shown while a conversion runs.
        /// </summary>
        private readonly Image _waitImage = Properties.Resources.wait;

        public ConvertForm()
        {
            this.InitializeComponent();
        }

        public IRecording Recording
        {
            get { return _recording; }
            set
            {
                // Setting a recording subscribes to its completion event and resets the inputs to
                // the whole recording at its own size. Null leaves the inputs as they were and
                // only disables them.
                _recording = value;
                if (_recording != null)
                {
                    _recording.GifConversionDone += this.Recording_GifConversionDone;
                    // The whole recording at its own size is converted unless the form says
                    // otherwise.
                    _startFrameNumericUpDown.Maximum = Math.Max(0, _recording.FramesCount - 1);
                    // With 10 frames, the first frame runs from 0 to 9 and the length from 1 to
                    // 10. With no frames, the limits stay at 0 and 1, and 1 is the designer's
                    // Minimum for the length.
                    _lengthNumericUpDown.Maximum = Math.Max(1, _recording.FramesCount);
                    _lengthNumericUpDown.Value = _lengthNumericUpDown.Maximum;
                    var size = _recording.ImageSize;
                    // NumericUpDown throws when Value falls outside Minimum and Maximum, so the
                    // size is clamped: a 12000-pixel width becomes 10000 and a zero height becomes
                    // 1.
                    _widthNumericUpDown.Value = Math.Max(_widthNumericUpDown.Minimum, Math.Min(_widthNumericUpDown.Maximum, size.Width));
                    _heightNumericUpDown.Value = Math.Max(_heightNumericUpDown.Minimum, Math.Min(_heightNumericUpDown.Maximum, size.Height));
                }
                this.UpdateControls();
            }
        }

        private void UpdateControls()
        {
            bool converting = _recording != null && _recording.GifConversionInProgress;
            bool canConvert = !converting && _recording != null && _recording.FramesCount > 0;
            _startFrameNumericUpDown.Enabled = canConvert;
            _lengthNumericUpDown.Enabled = canConvert;
            _resizeCheckBox.Enabled = canConvert;
            // Width and height only matter when resizing, so they also follow the check box.
            _widthNumericUpDown.Enabled = canConvert && _resizeCheckBox.Checked;
            _heightNumericUpDown.Enabled = canConvert && _resizeCheckBox.Checked;
            _convertButton.Enabled = canConvert;
            _cancelButton.Enabled = converting;
            // Save needs finished, non-empty bytes, and it stays off while a new conversion runs.
            _saveButton.Enabled = !converting && _gif != null && _gif.Length > 0;
        }

        private void ShowImage(Image image)
        {
            // The new image is assigned before the old one is disposed, so the box never holds a
            // disposed image. The wait image is kept, because every conversion shows it again.
            var old = _pictureBox.Image;
            _pictureBox.Image = image;
            if (old != null && old != _waitImage)
            {
                old.Dispose();
            }
        }

        private void _convertButton_Click(object sender, EventArgs e)
        {
            // Clearing the old bytes keeps Save off until this conversion delivers new ones.
            _gif = null;
            this.ShowImage(_waitImage);
            // The fuzz factor belongs to the common colour table, so it counts only with it.
            bool globalColorTable = Settings.GlobalColorTable;
            _recording.ConvertToGif((int)_startFrameNumericUpDown.Value, (int)_lengthNumericUpDown.Value,
                globalColorTable ? Settings.FuzzFactor : 0, globalColorTable,
                _resizeCheckBox.Checked, (int)_widthNumericUpDown.Value, (int)_heightNumericUpDown.Value, Settings.KeepAspect);
            this.UpdateControls();
        }

        /// <summary>
        /// Raised on the conversion's own thread, so the controls are reached through BeginInvoke.
        /// </summary>
        private void Recording_GifConversionDone(object sender, EventArgs e)
        {
            // BeginInvoke needs a window handle, so a result that arrives after the form is gone
            // is dropped.
            if (this.IsHandleCreated && !this.IsDisposed)
            {
                this.BeginInvoke(new Action(this.ConversionDone));
            }
        }

        private void ConversionDone()
        {
            _gif = _recording.Gif;
            // The MemoryStream is left open because an Image made by Image.FromStream keeps
            // reading its stream while it lives. Null or empty bytes clear the box instead.
            this.ShowImage(_gif != null && _gif.Length > 0 ? Image.FromStream(new MemoryStream(_gif)) : null);
            this.UpdateControls();
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            _recording.CancelGifConversion();
            // Clearing the box removes the wait image. _gif is still null from the Convert click,
            // so Save stays off.
            this.ShowImage(null);
            this.UpdateControls();
        }

        private void _saveButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog form = new SaveFileDialog();
            form.Filter = "GIF images|*.gif";
            form.DefaultExt = "gif";
            if (form.ShowDialog() == DialogResult.OK)
            {
                File.WriteAllBytes(form.FileName, _gif);
            }
            // Under Mono without a window manager the keyboard stays with the closed dialog.
            this.Focus();
        }

        private void _resizeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateControls();
        }

        private void ConvertForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While a conversion runs, closing is cancelled and a message is shown. Escape reaches
            // this check too, because it closes through Close.
            if (_recording != null && _recording.GifConversionInProgress)
            {
                MessageBox.Show(Properties.Resources.ConversionInProgress, "Convert");
                this.Focus();
                e.Cancel = true;
            }
        }

        private void ConvertForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_recording != null)
            {
                // Unsubscribing stops the recording from reaching this form, and ShowImage(null)
                // disposes the last GIF image.
                _recording.GifConversionDone -= this.Recording_GifConversionDone;
            }
            this.ShowImage(null);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // WParam holds the key code without modifiers, so Escape closes the form whatever
            // modifier keys are held. The message still goes on to the base class.
            if (msg.WParam.ToInt32() == (int)Keys.Escape)
            {
                this.Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
