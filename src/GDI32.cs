using System;
using System.Runtime.InteropServices;

namespace GDI32
{
    /// <summary>
    /// The user32.dll calls that the recorder makes: the screen's window and DC, the global hotkey
    /// and the mouse pointer's image.
    /// </summary>
    public class User32
    {
        public const int CURSOR_SHOWING = 0x00000001;

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CURSORINFO
        {
            public int cbSize;
            public int flags;
            public IntPtr hCursor;
            public POINT ptScreenPos;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct ICONINFO
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);

        [DllImport("user32.dll")]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        [DllImport("user32.dll")]
        public static extern IntPtr CopyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll", EntryPoint = "GetCursorInfo")]
        private static extern bool GetCursorInfoNative(ref CURSORINFO pci);

        [DllImport("user32.dll", EntryPoint = "GetIconInfo")]
        private static extern bool GetIconInfoNative(IntPtr hIcon, out ICONINFO piconinfo);

        /// <summary>
        /// The pointer's position, handle and visibility, or null when they can not be read.
        /// </summary>
        public static CURSORINFO? GetCursorInfo()
        {
            var cursorInfo = new CURSORINFO();
            cursorInfo.cbSize = Marshal.SizeOf(typeof(CURSORINFO));
            if (!GetCursorInfoNative(ref cursorInfo))
            {
                return null;
            }
            return cursorInfo;
        }

        /// <summary>
        /// The icon's hotspot and bitmaps, or null when the handle is no icon. The caller deletes
        /// both bitmaps.
        /// </summary>
        public static ICONINFO? GetIconInfo(IntPtr hIcon)
        {
            ICONINFO iconInfo;
            if (!GetIconInfoNative(hIcon, out iconInfo))
            {
                return null;
            }
            return iconInfo;
        }
    }
}

namespace GoonCam
{
    /// <summary>
    /// The gdi32.dll calls that copy the screen into bitmaps. User32 is reachable through it as
    /// GDI32.User32 as well.
    /// </summary>
    public class GDI32
    {
        public enum TernaryRasterOperations : uint
        {
            SRCCOPY = 0x00CC0020,
            SRCINVERT = 0x00660046
        }

        public class User32 : global::GDI32.User32
        {
        }

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
