/*
 * Captures a screen rectangle at a fixed rate into a pool of GDI bitmaps and turns each capture
 * into a saved frame through three background threads. The record thread takes a free slot index,
 * copies the desktop region into that slot's bitmap and queues the index. The convert thread
 * encodes up to four queued slots at a time into PNG images and JPEG thumbnails, returns the slots
 * to the free list and queues the bytes. The save thread writes them through the recording and
 * collects frame info. StopRecording clears the flag, joins the threads in pipeline order, then
 * hands the collected frames to the recording as one command.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GoonCam
{
	public class ImageCapturer : IDisposable
	{
		int _fps;
		bool _isRecording;
		Stopwatch _stopwatch;

		/// <summary>
		/// Indexes of bitmap slots not in use: the record thread takes from it and the convert
		/// thread returns to it, so the slot count caps how many captures are in flight.
		/// </summary>
		ConcurrentQueue<int> _freeList;
		ConcurrentQueue<int> _convertQueue;
		/// <summary>
		/// Items are full image size, thumbnail size, PNG bytes and JPEG thumbnail bytes, in the
		/// order SaveThread reads them.
		/// </summary>
		ConcurrentQueue<Tuple<Size, Size, byte[], byte[]>> _saveQueue; 

		int _x;
		int _y;
		int _width;
		int _height;
		IntPtr _hdcSrc;
		IntPtr[] _hdcDest;
		IntPtr[] _hBitmap;
		Thread _recordThread;
		Thread _convertThread;
		Thread _saveThread;
		IRecording _recording;
		CursorCapturer _cursorCapturer;

		bool _cleanedUp;

		public bool IsRecording
		{
			get { return _isRecording; }
		}

		public IRecording Recording
		{
			get { return _recording; }
		}

		public ImageCapturer(IRecording recording, int x, int y, int width, int height, int fps)
		{
			// For example 10 fps gives 20 slots, while 2 fps still gets the minimum of 5.
			int bitmapCount = Math.Max(5, fps * 2);

			_x = x;
			_y = y;
			_width = width;
			_height = height;
			_fps = fps;
			// Released in Cleanup.
			_hdcSrc = GDI32.User32.GetWindowDC(GDI32.User32.GetDesktopWindow());
			_hdcDest = new IntPtr[bitmapCount];
			_hBitmap = new IntPtr[bitmapCount];
			for (int i = 0; i < bitmapCount; i++) {
				_hdcDest[i] = GDI32.CreateCompatibleDC(_hdcSrc);
				_hBitmap[i] = GDI32.CreateCompatibleBitmap(_hdcSrc, _width, _height);
				// Selecting the bitmap into its memory DC makes a BitBlt into _hdcDest[i] land in
				// _hBitmap[i], which ConvertThread reads by the same index.
				GDI32.SelectObject(_hdcDest[i], _hBitmap[i]);
			}

			_isRecording = false;
			_stopwatch = new Stopwatch();

			_convertQueue = new ConcurrentQueue<int>();
			_saveQueue = new ConcurrentQueue<Tuple<Size, Size, byte[], byte[]>>();
			_freeList = new ConcurrentQueue<int>();
			for (int i = 0; i < bitmapCount; ++i) {
				_freeList.Enqueue(i);
			}

			_recording = recording;

			if (Settings.CaptureMouse) {
				_cursorCapturer = new CursorCapturer(_x, _y);
			}
		}

		public void StartRecording()
		{
			_recording.InvalidateThumbnails();
			// Each pause hands its list to a command, so every start begins a new one.
			_addedFrames = new List<FrameInfo>();

			_isRecording = true;
			_stopwatch.Start();

			_recordThread = new Thread(RecordThread);
			_recordThread.IsBackground = true;
			_recordThread.Start();

			_convertThread = new Thread(ConvertThread);
			_convertThread.IsBackground = true;
			_convertThread.Start();

			_saveThread = new Thread(SaveThread);
			_saveThread.IsBackground = true;
			_saveThread.Start();
		}

		public void StopRecording()
		{
			_stopwatch.Stop();

			_isRecording = false;
			_recordThread.Join();
			_convertThread.Join();
			_saveThread.Join();

			_recording.Execute(new AddFramesCommand(_addedFrames));
		}

		void RecordThread()
		{
			while (_isRecording) {
				int slotIndex;
				// With no free slot the frame is skipped and the loop polls every millisecond, so
				// a slow convert thread lowers the capture rate instead of growing a queue.
				if (!_freeList.IsEmpty && _freeList.TryDequeue(out slotIndex)) {
					long timestamp = _stopwatch.ElapsedMilliseconds;
					GDI32.BitBlt(_hdcDest[slotIndex], 0, 0, _width, _height, _hdcSrc, _x, _y, GDI32.TernaryRasterOperations.SRCCOPY);
					_convertQueue.Enqueue(slotIndex);

					int captureTime = (int)(_stopwatch.ElapsedMilliseconds - timestamp);
					// At 10 fps the budget is 100 ms, so a 30 ms capture sleeps 70 ms; at 30 fps
					// integer division gives 33 ms.
					int timeDelta = 1000 / _fps - captureTime;
					if(timeDelta < 0) {
						timeDelta = 0;
					}
					if(timeDelta > 0) {
						Thread.Sleep(timeDelta);
					}
					else {
						Thread.Yield();
					}
				}
				else {
					Thread.Sleep(1);
				}
			}
			_stopwatch.Stop();
		}

		/// <summary>
		/// Reused across batches, one stream per position in a batch, which fixes the batch size at
		/// four.
		/// </summary>
		MemoryStream[] _convertStreams = new MemoryStream[4];
		void ConvertThread()
		{
			int screenWidth = Screen.GetWorkingArea(new Point(_x, _y)).Width;

			// This keeps running after recording stops, and after the record thread has queued its
			// last slot, until every captured slot has been encoded.
			while (_isRecording || _recordThread.IsAlive || !_convertQueue.IsEmpty) {
				int[] bitmapIndexes = new int[4];
				// Position i stores its PNG at 2i and its JPEG thumbnail at 2i+1.
				byte[][] bitmaps = new byte[8][];
				Size[] thumbnailSizes = new Size[4];
				Size[] imageSizes = new Size[4];

				int processCount = 0;
				for (int i = 0; i < 4; i++) {
					if (_convertStreams[i] == null) {
						_convertStreams[i] = new MemoryStream();
					}
					else {
						_convertStreams[i].Seek(0, SeekOrigin.Begin);
					}
					
					int bitmapIndex;
					// Filling stops at the first failed dequeue, so a batch may hold fewer than
					// four slots.
					if(_convertQueue.IsEmpty || !_convertQueue.TryDequeue(out bitmapIndex)) {
						break;
					}
					bitmapIndexes[i] = bitmapIndex;
					++processCount;
				}

				if(processCount == 0) {
					Thread.Sleep(5);
					continue;
				}

				// Each iteration writes only its own index i of the arrays and its own stream.
				Parallel.For(0, processCount, i =>
				{
					// FromHbitmap makes a managed copy, which is why the slot can go back to the
					// free list once encoding is done.
					Bitmap bitmap = Image.FromHbitmap(_hBitmap[bitmapIndexes[i]]);
					if (_cursorCapturer != null) {
						_cursorCapturer.DrawMouseCursor(bitmap);
					}

					_convertStreams[i].Seek(0, SeekOrigin.Begin);
					// The last thumbnail is cut off, so no byte of it stays behind a shorter PNG.
					_convertStreams[i].SetLength(0);
					bitmap.Save(_convertStreams[i], ImageFormat.Png);
					bitmaps[i * 2] = _convertStreams[i].ToArray();
					imageSizes[i] = bitmap.Size;

					{
						_convertStreams[i].Seek(0, SeekOrigin.Begin);
						_convertStreams[i].SetLength(0);

						// Thumbnails are a third of the working-area width with the aspect ratio
						// kept: a 1920 wide screen and a 1280x720 frame give 640x360.
						if (bitmap.Width > screenWidth / 3) {
							Image thumbnailImage = bitmap.GetThumbnailImage(screenWidth / 3, (int)((float)bitmap.Height / bitmap.Width * screenWidth / 3), ThumbnailCallback, IntPtr.Zero);
							thumbnailImage.Save(_convertStreams[i], ImageFormat.Jpeg);
							thumbnailSizes[i] = thumbnailImage.Size;
							thumbnailImage.Dispose();
						}
						else {
							bitmap.Save(_convertStreams[i], ImageFormat.Jpeg);
							thumbnailSizes[i] = bitmap.Size;
						}
						bitmaps[i * 2 + 1] = _convertStreams[i].ToArray();
					}
					bitmap.Dispose();

					_freeList.Enqueue(bitmapIndexes[i]);
				});

				// Results are queued in batch order only after all parallel work ends, so frames
				// keep capture order whatever order they were encoded in.
				for (int i = 0; i < processCount; ++i) {
					_saveQueue.Enqueue(new Tuple<Size, Size, byte[], byte[]>(imageSizes[i], thumbnailSizes[i], bitmaps[i * 2], bitmaps[i * 2 + 1]));
				}
			}
		}

		/// <summary>
		/// GetThumbnailImage requires an abort callback; returning false never aborts.
		/// </summary>
		public bool ThumbnailCallback()
		{
			return false;
		}

		List<FrameInfo> _addedFrames = new List<FrameInfo>();
		void SaveThread()
		{
			// The convert thread may still be encoding a batch after recording stops, so this
			// runs until it has queued its last frames.
			while (_isRecording || _convertThread.IsAlive || !_saveQueue.IsEmpty) {
				Tuple<Size, Size, byte[], byte[]> queueItem = null;
				if (!_saveQueue.IsEmpty && _saveQueue.TryDequeue(out queueItem)) {
					_recording.SaveThumbnail(queueItem.Item2, queueItem.Item4);
					int fileIndex = _recording.SaveImage(queueItem.Item1, queueItem.Item3);
					// Every frame gets the nominal delay 1000 / _fps, not the measured interval
					// between captures.
					_addedFrames.Add(new FrameInfo
					{
						FileIndex = fileIndex,
						Delay = 1000 / _fps,
						Selected = false,
						Visible = true
					});
				}
			}
		}

		public void Cleanup()
		{
			// The flag lets Dispose and the finalizer both call this while the handles are freed
			// once.
			if (!_cleanedUp) {
				GDI32.User32.ReleaseDC(GDI32.User32.GetDesktopWindow(), _hdcSrc);
				for (int i = 0; i < _hdcDest.Length; ++i) {
					GDI32.DeleteDC(_hdcDest[i]);
					GDI32.DeleteObject(_hBitmap[i]);
				}

				_cleanedUp = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		~ImageCapturer()
		{
			Dispose(false);
		}
		protected void Dispose(bool calledFromDispose)
		{
			Cleanup();
		}
	}
}
