/*
 * Shows a topmost window with a magenta-keyed panel that is see-through, so the area under it
 * marks what to capture. A global hotkey with id 1 arrives as WM_HOTKEY in WndProc and calls
 * ToggleRecording. That method creates an ImageCapturer on first use, over the panel's screen
 * rectangle or the whole screen; if no Recording was assigned, it first creates one and raises
 * RecordingCreated. Moves and resizes after Load save the window bounds to Settings. Closing stops
 * any capture, cleans it up and unregisters the hotkey.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using GDI32;

namespace GoonCam
{
    public class RecorderForm : Form
    {
        private IContainer components = null;

        private Panel _viewfinder;

        /// <summary>
        /// Created on the first toggle and reused afterwards; its capture rectangle is fixed at
        /// creation, so moving the window later does not change what is captured.
        /// </summary>
        private ImageCapturer _capture;

        public IRecording Recording { get; set; }

        public event System.EventHandler RecordingCreated;

        public RecorderForm()
        {
            InitializeComponent();
            // Hotkey id 1 must match the id checked in WndProc and the one released on close and
            // in the finalizer.
            User32.RegisterHotKey(this.Handle, 1, Settings.GetHotkeyModifiers(), Settings.GetHotkeyCode());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 786) // WM_HOTKEY
            {
                if (m.WParam.ToInt32() == 1)
                {
                    ToggleRecording();
                }
            }

            base.WndProc(ref m);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._viewfinder = new Panel();
            this.SuspendLayout();
            // 
            // _viewfinder
            // 
            this._viewfinder.BackColor = System.Drawing.Color.Magenta;
            this._viewfinder.Dock = System.Windows.Forms.DockStyle.Fill;
            this._viewfinder.Location = new System.Drawing.Point(0, 0);
            this._viewfinder.Name = "_viewfinder";
            this._viewfinder.Size = new System.Drawing.Size(587, 404);
            this._viewfinder.TabIndex = 0;
            // 
            // RecorderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(587, 404);
            this.Controls.Add(this._viewfinder);
            this.Name = "RecorderForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Press Space to start recording...";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Magenta;
            this.FormClosed += RecorderForm_FormClosed;
            this.Load += new EventHandler(RecorderForm_Load);
            this.ResizeEnd += new System.EventHandler(this.RecorderForm_ResizeEnd);
            this.Move += new System.EventHandler(this.RecorderForm_Move);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Guards the Move and ResizeEnd handlers so events raised during construction and Load do
        /// not overwrite the saved bounds.
        /// </summary>
        bool _loaded = false;
        private void RecorderForm_Load(object sender, EventArgs e)
        {
            this.TopMost = true;

            this.Icon = Properties.Resources.record;
            this.Text = string.Format(Properties.Resources.StartRecordingMessage, Settings.GetHotkeyText());

            if (!Settings.RecordingWindowPosition.IsEmpty)
            {
                var bounds = Settings.RecordingWindowPosition;
                // Mono centers the form after Load, so the saved place must end the centering.
                this.StartPosition = FormStartPosition.Manual;
                this.Left = bounds.Left;
                this.Top = bounds.Top;
                this.Width = bounds.Width;
                this.Height = bounds.Height;
            }
            
            _loaded = true;
        }

        private void ToggleRecording()
        {
            if (_capture == null)
            {
                var screen = Screen.GetBounds(this);
                // Screen coordinates of the panel's top-left corner; because of the magenta
                // transparency key, this is the corner of the visible capture area.
                var pos = _viewfinder.PointToScreen(new Point(0, 0));
                var fps = Settings.FPS;
                if (Recording == null)
                {
                    Recording = new Recording();
                    if (RecordingCreated != null)
                    {
                        RecordingCreated(this, EventArgs.Empty);
                    }
                }
                if (Settings.FullScreen)
                {
                    _capture = new ImageCapturer(Recording, screen.X, screen.Y, screen.Width, screen.Height, fps);
                }
                else
                {
                    _capture = new ImageCapturer(Recording, pos.X, pos.Y, _viewfinder.Width, _viewfinder.Height, fps);
                }
            }
            // Example: the first press creates the capturer and starts it, the second press stops
            // it, and a third press starts the same capturer again.
            if (!_capture.IsRecording)
            {
                this.Text = string.Format(Properties.Resources.StopRecordingMessage, Settings.GetHotkeyText());
                this.Icon = Properties.Resources.stop;
                if (Settings.FullScreen)
                {
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                }
                _capture.StartRecording();
            }
            else
            {
                _capture.StopRecording();
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                this.Text = string.Format(Properties.Resources.StartRecordingMessage, Settings.GetHotkeyText());
                this.Icon = Properties.Resources.record;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the form, which runs FormClosed to stop capture and release the
            // hotkey; the key still passes on to the base handler.
            if (msg.WParam.ToInt32() == (int)Keys.Escape)
            {
                this.Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void RecorderForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            User32.UnregisterHotKey(this.Handle, 1);
            if (_capture != null)
            {
                if (_capture.IsRecording)
                {
                    _capture.StopRecording();
                }
                _capture.Cleanup();
            }
        }

        private void RecorderForm_ResizeEnd(object sender, System.EventArgs e)
        {
            if (_loaded)
            {
                // Location and Size are stored together so Load can restore both the next time the
                // form opens.
                Settings.RecordingWindowPosition = new Rectangle(this.Location, this.Size);
            }
        }

        private void RecorderForm_Move(object sender, System.EventArgs e)
        {
            if (_loaded)
            {
                Settings.RecordingWindowPosition = new Rectangle(this.Location, this.Size);
            }
        }

        /// <summary>
        /// Releases the hotkey again if the finalizer runs; FormClosed already does this on a
        /// normal close.
        /// </summary>
        ~RecorderForm()
        {
            User32.UnregisterHotKey(this.Handle, 1);
        }
    }
}
