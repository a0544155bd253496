using System;
using System.Collections.Generic;
using System.Drawing;
using GDI32;

namespace GoonCam
{
    /// <summary>
    /// Represents a control for recording the mouse cursor during capture.
    /// </summary>
    class CursorCapturer : IDisposable
    {    
        #region Fields

        // Captured cursor location
        int _x = 0;
        /// <summary>
        /// The capture rectangle's origin is subtracted from the screen cursor position so the
        /// cursor is drawn in the image's own coordinates.
        /// </summary>
        int _y = 0;

        // Mapping of cursor icons and their hotspots
        Dictionary<IntPtr, Tuple<int, int, Bitmap>> _cursors = new Dictionary<IntPtr, Tuple<int, int, Bitmap>>();

        #endregion

        /// <summary>
        /// Initializes a CursorCapturer with the specified capture location.
        /// </summary>
        /// <param name="x">X coordinate of the capturing rectangle.</param>
        /// <param name="y">Y coordinate of the capturing rectangle.</param>
        public CursorCapturer(int x, int y)
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Finds the cursor specifications for the current cursor.
        /// </summary>
        /// <returns>Returns the x and y offset for the hotspot of the current cursor and the cursor's image.</returns>
        Tuple<int,int,Bitmap> GetCursorImageInternal()
        {
            Bitmap dst = null;
            int hotSpotX = 0;
            int hotSpotY = 0;

            // Get information about the current cursor           
            User32.CURSORINFO? cursorInfo = User32.GetCursorInfo();
            // If there is no cursor info or the cursor is hidden, the result is hotspot (0,0) with
            // a null bitmap, and the caller caches that result like any other.
            if (cursorInfo.HasValue
                && cursorInfo.Value.flags == User32.CURSOR_SHOWING)
            {
                // The copied icon belongs to this method and is destroyed once its image has been
                // taken out.
                IntPtr hicon = User32.CopyIcon(cursorInfo.Value.hCursor);                         
                User32.ICONINFO? iconInfo = User32.GetIconInfo(hicon);

                if (iconInfo.HasValue)
                {
                    hotSpotX = iconInfo.Value.xHotspot;
                    hotSpotY = iconInfo.Value.yHotspot;

                    // Only BitBlt AND/XOR mask union when cursor is black/white inverting type (I-beam).
                    using (Bitmap msk = Image.FromHbitmap(iconInfo.Value.hbmMask))
                    {
                        // A monochrome cursor keeps its AND mask in the top half and its XOR mask
                        // in the bottom half, so the mask is twice as tall as wide. For example, a
                        // 32x64 mask gives a 32x32 cursor image.
                        if (msk.Height == msk.Width * 2)
                        {
                            Bitmap dstTmp = new Bitmap(msk.Width, msk.Width);

                            Graphics graphicsTmp = Graphics.FromHwnd(User32.GetDesktopWindow());
                            IntPtr graphicsTmpHdc = graphicsTmp.GetHdc();

                            IntPtr mskTmpHdc = GDI32.CreateCompatibleDC(graphicsTmpHdc);
                            IntPtr mskTmpHBitmap = GDI32.SelectObject(mskTmpHdc, msk.GetHbitmap());

                            using (Graphics bmpGraphics = Graphics.FromImage(dstTmp))
                            {
                                IntPtr hdc = bmpGraphics.GetHdc();
                            
                                // The XOR half (source y = width) is copied first, and the AND
                                // half is then XORed over it, so this order matters. Transparent
                                // pixels (AND 1, XOR 0) come out white and inverting pixels (both
                                // 1) come out black, which lets the I-beam show on any background
                                // once white is removed.
                                GDI32.BitBlt(hdc, 0, 0, msk.Width, msk.Width, mskTmpHdc, 0, msk.Width, GDI32.TernaryRasterOperations.SRCCOPY);
                                GDI32.BitBlt(hdc, 0, 0, msk.Width, msk.Width, mskTmpHdc, 0, 0, GDI32.TernaryRasterOperations.SRCINVERT);

                                bmpGraphics.ReleaseHdc(hdc);
                            }

                            IntPtr hOrgBMP = GDI32.SelectObject(mskTmpHdc, mskTmpHBitmap);
                            GDI32.DeleteObject(hOrgBMP);
                            GDI32.DeleteDC(mskTmpHdc);

                            graphicsTmp.ReleaseHdc(graphicsTmpHdc);
                            graphicsTmp.Dispose();

                            // set white to transparent
                            dstTmp.MakeTransparent(Color.White);

                            // This bitmap is kept in the cache and is disposed only by Dispose.
                            dst = dstTmp;
                        }
                        else
                        {
                            // Use icon bitmask
                            using (Icon ic = Icon.FromHandle(hicon))
                            {
                                // ToBitmap makes a separate copy, so the image outlives both this
                                // Icon and the DestroyIcon below.
                                dst = ic.ToBitmap();
                            }
                        }
                    }

                    // remove bitmaps for icons
                    if (iconInfo.Value.hbmMask != IntPtr.Zero)
                    {
                        // GetIconInfo creates these bitmaps for the caller, so they must be
                        // deleted here or they stay allocated.
                        GDI32.DeleteObject(iconInfo.Value.hbmMask);
                    }
                    if (iconInfo.Value.hbmColor != IntPtr.Zero)
                    {
                        GDI32.DeleteObject(iconInfo.Value.hbmColor);
                    }
                    
                    if (hicon != IntPtr.Zero)
                    {
                        User32.DestroyIcon(hicon);
                    }
                }
            }

            return new Tuple<int, int, Bitmap>(hotSpotX, hotSpotY, dst);
        }

        /// <summary>
        /// Each distinct cursor handle is converted once and reused for every later frame. Entries
        /// stay until Dispose.
        /// </summary>
        Tuple<int, int, Bitmap> GetCursorImage()
        {
            // Get information about the current cursor           
            User32.CURSORINFO? cursorInfo = User32.GetCursorInfo();
            // Without cursor info there is no cursor to draw, as with a hidden one.
            if (!cursorInfo.HasValue)
            {
                return new Tuple<int, int, Bitmap>(0, 0, null);
            }

            IntPtr hCursor = cursorInfo.Value.hCursor;

            if (!_cursors.ContainsKey(hCursor) )
            {
                _cursors.Add(hCursor, GetCursorImageInternal());
            }

            return _cursors[hCursor];
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes of any cursor resources.
        /// </summary>
        public void Dispose()
        {
            // After Clear the capturer can still be used, and later frames fill the cache again.
            foreach (Tuple<int, int, Bitmap> bi in _cursors.Values)
            {
                if (bi.Item3 != null)
                {
                    bi.Item3.Dispose();
                }
            }
            _cursors.Clear();
        }

        /// <summary>
        /// Disposes of any cursor resources.
        /// </summary>
        ~CursorCapturer()
        {
            Dispose();
        }

        #endregion

        #region WinAPI

        /// <summary>
        /// The draw point is the top-left of the cursor image, not the hotspot. With a capture
        /// origin of (100,50), the cursor at (300,200) and a hotspot of (16,16), the image is drawn
        /// at (184,134).
        /// </summary>
        Point GetCursorCoordinates()
        {
            User32.CURSORINFO? cursorInfo = User32.GetCursorInfo();

            Tuple <int,int,Bitmap> result = GetCursorImage();
            int hotSpotX = result.Item1;
            int hotSpotY = result.Item2;
            
            // return mouse cursor coordinates
            return new Point(cursorInfo.Value.ptScreenPos.x - _x - hotSpotX, cursorInfo.Value.ptScreenPos.y - _y - hotSpotY);
        }

        Bitmap GetIcon()
        {
            return GetCursorImage().Item3;
         }
        #endregion

        #region GDI+

        /// <summary>
        /// Draws the cursor on top of the specified image.
        /// </summary>
        /// <param name="image">The image to draw the cursor.</param>
        public void DrawMouseCursor(Image image)
        {
            // Graphics.FromImage throws for indexed pixel formats, so frames must use a
            // non-indexed format. Frames are drawn on several threads at once, and the cursor
            // cache and its bitmaps are shared, so one frame is drawn at a time.
            lock (_cursors)
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    // A hidden cursor has no image, and nothing is drawn for it.
                    Bitmap icon = GetIcon();
                    if (icon != null)
                    {
                        g.DrawImage(icon, GetCursorCoordinates());
                    }
                }
            }
        }

        #endregion

    }
}
