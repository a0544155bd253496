using System;
using System.Drawing;
using System.Windows.Forms;
using GoonCam.Properties;

namespace GoonCam
{
    /// <summary>
    /// Provides access to GoonCam application settings.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Recording speed in Frames per Second
        /// </summary>
        public static int FPS
        {
            set
            {
                // Every setter saves at once, so each assignment writes the user settings file.
                // Setting several values in a row saves several times.
                GoonCam.Properties.Settings.Default.FPS = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.FPS;
            }
        }
        /// <summary>
        /// Full Screen recording
        /// </summary>
        public static bool FullScreen
        {
            set
            {
                GoonCam.Properties.Settings.Default.FullScreen = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.FullScreen;
            }
        }
        /// <summary>
        /// Capture mouse cursor
        /// </summary>
        public static bool CaptureMouse
        {
            set
            {
                GoonCam.Properties.Settings.Default.CaptureMouse = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.CaptureMouse;
            }
        }
        /// <summary>
        /// Build GIF89 file with a common color table
        /// </summary>
        public static bool GlobalColorTable
        {
            set
            {
                GoonCam.Properties.Settings.Default.GlobalColorTable = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.GlobalColorTable;
            }
        }
        /// <summary>
        /// Keep the aspect ratio when resizing the preview window
        /// </summary>
        public static bool KeepAspect
        {
            set
            {
                GoonCam.Properties.Settings.Default.KeepAspect = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.KeepAspect;
            }
        }
        /// <summary>
        /// Enable partial preview, adds a box showing the latest recorded images
        /// </summary>
        public static bool PartialPreview
        {
            set
            {
                GoonCam.Properties.Settings.Default.PartialPreview = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.PartialPreview;
            }
        }
        /// <summary>
        /// Maximum color fuzz in case of a global color table, per byte color difference. 
        /// </summary>
        public static int FuzzFactor
        {
            set
            {
                // The value is stored exactly as given; no range is enforced here.
                GoonCam.Properties.Settings.Default.FuzzFactor= value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.FuzzFactor;
            }
        }
        /// <summary>
        /// Partial preview length in number of images
        /// </summary>
        public static int PartialPreviewLength
        {
            set
            {
                GoonCam.Properties.Settings.Default.PartialPreviewLength = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.PartialPreviewLength;
            }
        }
        /// <summary>
        /// The position of the recording window
        /// </summary>
        public static Rectangle RecordingWindowPosition
        {
            set
            {
                GoonCam.Properties.Settings.Default.RecordingWindowPosition = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.RecordingWindowPosition;
            }
        }
        /// <summary>
        /// The hotkey used to switch between start and pause recoding as a string of the format Modfier1;Modfier2;Modfier3;Key
        /// </summary>
        public static string Hotkey
        {
            set
            {
                GoonCam.Properties.Settings.Default.Hotkey = value;
                GoonCam.Properties.Settings.Default.Save();
            }
            get
            {
                return GoonCam.Properties.Settings.Default.Hotkey;
            }
        }
        /// <summary>
        /// Gets the text representation of the hotkey.
        /// </summary>
        /// <returns>Returns the text representation of the hotkey.</returns>
        public static string GetHotkeyText()
        {
            // Hotkey must hold at least four ';'-separated fields: three booleans (Shift, Control,
            // Alt) followed by an integer Keys value. Fewer fields throw IndexOutOfRangeException,
            // and a field that is not "True"/"False" or not a number throws FormatException.
            // Fields after the fourth are ignored.
            string[] bits = Hotkey.Split(';');
            string result = "";

            if ( Convert.ToBoolean(bits[0]) )
            {
                result += "SHIFT+";
            }
            if ( Convert.ToBoolean(bits[1]) )
            {
                result += "CONTROL+";
            }
            if ( Convert.ToBoolean(bits[2]))
            {
                result += "ALT+";
            }
         
            // The key code is shown by its Keys name. For example, "True;True;False;65" gives
            // "SHIFT+CONTROL+A".
            result += (Keys)Convert.ToInt32(bits[3]);
                return result;
        }
        /// <summary>
        /// Gets the Hotkey code.
        /// </summary>
        /// <returns>Returns the Hotkey code.</returns>
        public static int GetHotkeyCode()
        {
            // Only the fourth field is read here, so the modifier fields are not checked.
            string[] bits = Hotkey.Split(';');
            return Convert.ToInt32(bits[3]);
        }
        /// <summary>
        /// Gets the Hotkey modifier.
        /// </summary>
        /// <returns>Returns the Hotkey modifier.</returns>
        public static int GetHotkeyModifiers()
        {
            // The result is a sum of RegisterHotKey modifier flags, so several modifiers combine.
            // For example, Shift and Control give 4 + 2 = 6, and no modifiers give 0.
            string[] bits = Hotkey.Split(';');
            int result = 0;

            if (Convert.ToBoolean(bits[0]))
            {
                result += 4; // MOD_SHIFT
            }
            if (Convert.ToBoolean(bits[1]))
            {
                result += 2; // MOD_CONTROL
            }
            if (Convert.ToBoolean(bits[2]))
            {
                result += 1; // MOD_ALT
            }
            return result;
        }
    }
}
