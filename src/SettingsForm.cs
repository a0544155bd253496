using System;
using System.Windows.Forms;

namespace GoonCam
{
    /// <summary>
    /// Edits the settings that recording and conversion read. Each change is saved at once.
    /// </summary>
    public partial class SettingsForm : Form
    {
        /// <summary>
        /// The hotkey's key without its modifiers, which the check boxes hold.
        /// </summary>
        private Keys _hotkeyKey;

        public SettingsForm()
        {
            this.InitializeComponent();
        }

        private void SettingsForm_Load(object sender, EventArgs e)
        {
            // The key is read first, because every modifier check box set below saves the hotkey
            // with it.
            _hotkeyKey = (Keys)Settings.GetHotkeyCode();
            _keyTextBox.Text = _hotkeyKey.ToString();
            string[] bits = Settings.Hotkey.Split(';');
            _shiftCheckBox.Checked = Convert.ToBoolean(bits[0]);
            _controlCheckBox.Checked = Convert.ToBoolean(bits[1]);
            _altCheckBox.Checked = Convert.ToBoolean(bits[2]);

            _fpsNumericUpDown.Value = Math.Max(_fpsNumericUpDown.Minimum, Math.Min(_fpsNumericUpDown.Maximum, Settings.FPS));
            _fullScreenCheckBox.Checked = Settings.FullScreen;
            _captureMouseCheckBox.Checked = Settings.CaptureMouse;
            _globalColorTableCheckBox.Checked = Settings.GlobalColorTable;
            _fuzzFactorNumericUpDown.Value = Math.Max(_fuzzFactorNumericUpDown.Minimum, Math.Min(_fuzzFactorNumericUpDown.Maximum, Settings.FuzzFactor));
            _keepAspectCheckBox.Checked = Settings.KeepAspect;
        }

        /// <summary>
        /// Mono's NumericUpDown does not always take a typed number when it loses focus; reading
        /// Value takes it, so both numbers are saved again when the form closes.
        /// </summary>
        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Settings.FPS = (int)_fpsNumericUpDown.Value;
            Settings.FuzzFactor = (int)_fuzzFactorNumericUpDown.Value;
        }

        private void _fpsNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            Settings.FPS = (int)_fpsNumericUpDown.Value;
        }

        private void _fullScreenCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Settings.FullScreen = _fullScreenCheckBox.Checked;
        }

        private void _captureMouseCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Settings.CaptureMouse = _captureMouseCheckBox.Checked;
        }

        private void _globalColorTableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Settings.GlobalColorTable = _globalColorTableCheckBox.Checked;
        }

        private void _fuzzFactorNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            Settings.FuzzFactor = (int)_fuzzFactorNumericUpDown.Value;
        }

        private void _keepAspectCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Settings.KeepAspect = _keepAspectCheckBox.Checked;
        }

        private void _modifierCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SaveHotkey();
        }

        private void _keyTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            e.SuppressKeyPress = true;
            // The modifiers have their check boxes, so a modifier alone is no hotkey key.
            if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.Menu)
            {
                return;
            }
            _hotkeyKey = e.KeyCode;
            _keyTextBox.Text = _hotkeyKey.ToString();
            SaveHotkey();
        }

        /// <summary>
        /// Writes the hotkey in the form "Shift;Control;Alt;KeyCode" that Settings reads.
        /// </summary>
        private void SaveHotkey()
        {
            Settings.Hotkey = string.Join(";", _shiftCheckBox.Checked, _controlCheckBox.Checked, _altCheckBox.Checked, (int)_hotkeyKey);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.WParam.ToInt32() == (int)Keys.Escape)
            {
                this.Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
