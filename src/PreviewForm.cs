/*
 * Hosts a PlaybackControl that fills the window and shows a recording. Setting Recording passes it
 * to the control, sizes the window to the recording's ThumbnailSize and starts playback. The
 * control's Load event runs the same resize again. Escape closes the form, and closing the form
 * calls the control's Close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace GoonCam
{
    /// <summary>
    /// Represents a form for previewing a recording.
    /// </summary>
    public class PreviewForm : Form
    {
        private IContainer components;
        private PlaybackControl _playbackControl;
        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">is disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._playbackControl = new PlaybackControl();
            this.SuspendLayout();

            this._playbackControl.Dock = DockStyle.Fill;
            this._playbackControl.Location = new Point(0, 0);
            this._playbackControl.Name = "_playbackControl";

            this._playbackControl.Recording = null;
            this._playbackControl.Size = new Size(744, 468);
            this._playbackControl.TabIndex = 0;
            this._playbackControl.Load += new EventHandler(this._playbackControl_Load);
            
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(744, 468);
            this.Controls.Add(this._playbackControl);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "PreviewForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Preview";
            this.FormClosed += new FormClosedEventHandler(this.PreviewForm_FormClosed);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Initializes a new PreviewForm.
        /// </summary>
        public PreviewForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The recording viewed by the preview window.
        /// </summary>
        public IRecording Recording
        {
            get
            {
                return _playbackControl.Recording;
            }
            set
            {
                _playbackControl.Recording = value;
                // A null recording is still stored in the control, but the window is not resized
                // and playback does not start.
                if (value!=null)
                {

                    ResizeWindowToRecording();
                
                    _playbackControl.Play();
                }
            }
        }
        /// <summary>
        /// Used to capture the escape key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Checks the message's WParam for Escape. The key still goes on to the base handler
            // after Close.
            if (msg.WParam.ToInt32() == (int)Keys.Escape)
            {
                Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);

        }

        private void PreviewForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _playbackControl.Close();
        }

        private void _playbackControl_Load(object sender, EventArgs e)
        {
            // Resizes again once the control has loaded, so a recording that is already set sizes
            // the window at that point too.
            ResizeWindowToRecording();
        }

        private void ResizeWindowToRecording()
        {
            if (Recording!= null)
            {
                // SizeFromClientSize adds the border and caption to ThumbnailSize, so the client
                // area and the docked control come out exactly that size.
                Size = this.SizeFromClientSize(Recording.ThumbnailSize);
            }
        }

    }
}
