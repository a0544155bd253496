/*
 * Plays a recording's frames centered in the control by driving itself through repeated paints.
 * Play resets to the first frame and starts the stopwatch; each Paint while playing checks whether
 * the current frame's delay has passed, then loads the next image and its delay, wrapping to frame
 * zero at the end, draws the image and invalidates to ask for another paint. Stop resets the index
 * and pauses the stopwatch.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace GoonCam
{
	public class PlaybackControl : UserControl
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PlaybackControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PlaybackControl";
			this.Size = new System.Drawing.Size(644, 420);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.PlaybackControl_Paint);
			this.Resize += new System.EventHandler(this.PlaybackControl_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		Graphics _graphics;
		long _lastFrameTimestamp;
		int _lastFrameDelay;
		Image _image;
		Stopwatch _stopwatch = new Stopwatch();
		int _frameIndex;
		bool _isPlaying;
		IRecording _recording;
		public IRecording Recording
		{
			get { return _recording; }
			// Moves the Changed subscription from the old recording to the new one.
			set
			{
				if (_recording != null) {
					_recording.Changed -= _recording_Changed;
				}
				_recording = value;
				if (_recording != null) {
					_recording.Changed += _recording_Changed;
				}
			}
		}

		public PlaybackControl()
		{
			InitializeComponent();
		}

		void _recording_Changed(object sender, System.EventArgs e)
		{
		}

		public void Play()
		{
			_frameIndex = 0;
			_isPlaying = true;
			_stopwatch.Start();
		}

		public void Stop()
		{
			_frameIndex = 0;
			_isPlaying = false;
			_stopwatch.Stop();
		}

		void PlaybackControl_Paint(object sender, PaintEventArgs e)
		{
			if(_graphics == null) {
				_graphics = CreateGraphics();
			}
			if (Recording != null && _isPlaying) {
				// If the last frame was loaded at 1000 ms with a 100 ms delay, the next one loads
				// once elapsed time passes 1100 ms.
				if (_stopwatch.ElapsedMilliseconds - _lastFrameTimestamp > _lastFrameDelay) {
					Recording.LoadThumbnails();
					_image = Recording.GetFrameImage(_frameIndex);
					_lastFrameTimestamp = _stopwatch.ElapsedMilliseconds;
					_lastFrameDelay = Recording.GetFrameDelay(_frameIndex);

					_frameIndex++;
					if (_frameIndex >= Recording.FramesCount) {
						_frameIndex = 0;
					}
				}

				if (_image != null) {
					// A 644 wide control and a 400 wide image give x = 122.
					int x = (Width - _image.Width) / 2;
					int y = (Height - _image.Height) / 2;
					// The frame goes on the surface that Paint gives, which the composited window
					// buffers.
					e.Graphics.DrawImage(_image, x, y, _image.Width, _image.Height);
				}
				// Invalidating from inside Paint queues another paint, so playback needs no timer
				// and ends once _isPlaying is false.
				Invalidate();
			}
		}

		void PlaybackControl_Resize(object sender, EventArgs e)
		{
			// Drops the cached Graphics so the next paint creates one for the new size.
			if (_graphics != null) {
				_graphics.Dispose();
			}
			_graphics = null;
		}

		public void Close()
		{
			if(_image != null) {
				_image.Dispose();
			}
			if(_graphics != null) {
				_graphics.Dispose();
			}
		}

		/// <summary>
		/// Applies to the whole window, so the continuous repainting from Paint is double buffered.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x2000000;    // Turn on WS_EX_COMPOSITED
				return cp;
			}
		}
	}
}
