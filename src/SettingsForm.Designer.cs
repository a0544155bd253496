namespace GoonCam
{
    partial class SettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox _recordingGroupBox;
        private System.Windows.Forms.Label _fpsLabel;
        private System.Windows.Forms.NumericUpDown _fpsNumericUpDown;
        private System.Windows.Forms.CheckBox _fullScreenCheckBox;
        private System.Windows.Forms.CheckBox _captureMouseCheckBox;
        private System.Windows.Forms.Label _hotkeyLabel;
        private System.Windows.Forms.CheckBox _shiftCheckBox;
        private System.Windows.Forms.CheckBox _controlCheckBox;
        private System.Windows.Forms.CheckBox _altCheckBox;
        private System.Windows.Forms.TextBox _keyTextBox;
        private System.Windows.Forms.GroupBox _conversionGroupBox;
        private System.Windows.Forms.CheckBox _globalColorTableCheckBox;
        private System.Windows.Forms.Label _fuzzFactorLabel;
        private System.Windows.Forms.NumericUpDown _fuzzFactorNumericUpDown;
        private System.Windows.Forms.CheckBox _keepAspectCheckBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._recordingGroupBox = new System.Windows.Forms.GroupBox();
            this._fpsLabel = new System.Windows.Forms.Label();
            this._fpsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._fullScreenCheckBox = new System.Windows.Forms.CheckBox();
            this._captureMouseCheckBox = new System.Windows.Forms.CheckBox();
            this._hotkeyLabel = new System.Windows.Forms.Label();
            this._shiftCheckBox = new System.Windows.Forms.CheckBox();
            this._controlCheckBox = new System.Windows.Forms.CheckBox();
            this._altCheckBox = new System.Windows.Forms.CheckBox();
            this._keyTextBox = new System.Windows.Forms.TextBox();
            this._conversionGroupBox = new System.Windows.Forms.GroupBox();
            this._globalColorTableCheckBox = new System.Windows.Forms.CheckBox();
            this._fuzzFactorLabel = new System.Windows.Forms.Label();
            this._fuzzFactorNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._keepAspectCheckBox = new System.Windows.Forms.CheckBox();
            this._recordingGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpsNumericUpDown)).BeginInit();
            this._conversionGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fuzzFactorNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // _recordingGroupBox
            // 
            this._recordingGroupBox.Controls.Add(this._fpsLabel);
            this._recordingGroupBox.Controls.Add(this._fpsNumericUpDown);
            this._recordingGroupBox.Controls.Add(this._fullScreenCheckBox);
            this._recordingGroupBox.Controls.Add(this._captureMouseCheckBox);
            this._recordingGroupBox.Controls.Add(this._hotkeyLabel);
            this._recordingGroupBox.Controls.Add(this._shiftCheckBox);
            this._recordingGroupBox.Controls.Add(this._controlCheckBox);
            this._recordingGroupBox.Controls.Add(this._altCheckBox);
            this._recordingGroupBox.Controls.Add(this._keyTextBox);
            this._recordingGroupBox.Location = new System.Drawing.Point(6, 6);
            this._recordingGroupBox.Name = "_recordingGroupBox";
            this._recordingGroupBox.Size = new System.Drawing.Size(308, 130);
            this._recordingGroupBox.TabIndex = 0;
            this._recordingGroupBox.TabStop = false;
            this._recordingGroupBox.Text = "Recording";
            // 
            // _fpsLabel
            // 
            this._fpsLabel.AutoSize = true;
            this._fpsLabel.Location = new System.Drawing.Point(8, 22);
            this._fpsLabel.Name = "_fpsLabel";
            this._fpsLabel.Text = "Frames per second:";
            // 
            // _fpsNumericUpDown
            // 
            this._fpsNumericUpDown.Location = new System.Drawing.Point(150, 20);
            this._fpsNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._fpsNumericUpDown.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
            this._fpsNumericUpDown.Name = "_fpsNumericUpDown";
            this._fpsNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this._fpsNumericUpDown.TabIndex = 0;
            this._fpsNumericUpDown.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this._fpsNumericUpDown.ValueChanged += new System.EventHandler(this._fpsNumericUpDown_ValueChanged);
            // 
            // _fullScreenCheckBox
            // 
            this._fullScreenCheckBox.AutoSize = true;
            this._fullScreenCheckBox.Location = new System.Drawing.Point(10, 48);
            this._fullScreenCheckBox.Name = "_fullScreenCheckBox";
            this._fullScreenCheckBox.TabIndex = 1;
            this._fullScreenCheckBox.Text = "Full screen";
            this._fullScreenCheckBox.CheckedChanged += new System.EventHandler(this._fullScreenCheckBox_CheckedChanged);
            // 
            // _captureMouseCheckBox
            // 
            this._captureMouseCheckBox.AutoSize = true;
            this._captureMouseCheckBox.Location = new System.Drawing.Point(10, 72);
            this._captureMouseCheckBox.Name = "_captureMouseCheckBox";
            this._captureMouseCheckBox.TabIndex = 2;
            this._captureMouseCheckBox.Text = "Capture mouse pointer";
            this._captureMouseCheckBox.CheckedChanged += new System.EventHandler(this._captureMouseCheckBox_CheckedChanged);
            // 
            // _hotkeyLabel
            // 
            this._hotkeyLabel.AutoSize = true;
            this._hotkeyLabel.Location = new System.Drawing.Point(8, 100);
            this._hotkeyLabel.Name = "_hotkeyLabel";
            this._hotkeyLabel.Text = "Hotkey:";
            // 
            // _shiftCheckBox
            // 
            this._shiftCheckBox.AutoSize = true;
            this._shiftCheckBox.Location = new System.Drawing.Point(60, 98);
            this._shiftCheckBox.Name = "_shiftCheckBox";
            this._shiftCheckBox.TabIndex = 3;
            this._shiftCheckBox.Text = "Shift";
            this._shiftCheckBox.CheckedChanged += new System.EventHandler(this._modifierCheckBox_CheckedChanged);
            // 
            // _controlCheckBox
            // 
            this._controlCheckBox.AutoSize = true;
            this._controlCheckBox.Location = new System.Drawing.Point(115, 98);
            this._controlCheckBox.Name = "_controlCheckBox";
            this._controlCheckBox.TabIndex = 4;
            this._controlCheckBox.Text = "Control";
            this._controlCheckBox.CheckedChanged += new System.EventHandler(this._modifierCheckBox_CheckedChanged);
            // 
            // _altCheckBox
            // 
            this._altCheckBox.AutoSize = true;
            this._altCheckBox.Location = new System.Drawing.Point(185, 98);
            this._altCheckBox.Name = "_altCheckBox";
            this._altCheckBox.TabIndex = 5;
            this._altCheckBox.Text = "Alt";
            this._altCheckBox.CheckedChanged += new System.EventHandler(this._modifierCheckBox_CheckedChanged);
            // 
            // _keyTextBox
            // 
            this._keyTextBox.Location = new System.Drawing.Point(232, 97);
            this._keyTextBox.Name = "_keyTextBox";
            this._keyTextBox.ReadOnly = true;
            this._keyTextBox.Size = new System.Drawing.Size(66, 20);
            this._keyTextBox.TabIndex = 6;
            this._keyTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._keyTextBox_KeyDown);
            // 
            // _conversionGroupBox
            // 
            this._conversionGroupBox.Controls.Add(this._globalColorTableCheckBox);
            this._conversionGroupBox.Controls.Add(this._fuzzFactorLabel);
            this._conversionGroupBox.Controls.Add(this._fuzzFactorNumericUpDown);
            this._conversionGroupBox.Controls.Add(this._keepAspectCheckBox);
            this._conversionGroupBox.Location = new System.Drawing.Point(6, 142);
            this._conversionGroupBox.Name = "_conversionGroupBox";
            this._conversionGroupBox.Size = new System.Drawing.Size(308, 98);
            this._conversionGroupBox.TabIndex = 1;
            this._conversionGroupBox.TabStop = false;
            this._conversionGroupBox.Text = "Conversion";
            // 
            // _globalColorTableCheckBox
            // 
            this._globalColorTableCheckBox.AutoSize = true;
            this._globalColorTableCheckBox.Location = new System.Drawing.Point(10, 20);
            this._globalColorTableCheckBox.Name = "_globalColorTableCheckBox";
            this._globalColorTableCheckBox.TabIndex = 0;
            this._globalColorTableCheckBox.Text = "Global color table";
            this._globalColorTableCheckBox.CheckedChanged += new System.EventHandler(this._globalColorTableCheckBox_CheckedChanged);
            // 
            // _fuzzFactorLabel
            // 
            this._fuzzFactorLabel.AutoSize = true;
            this._fuzzFactorLabel.Location = new System.Drawing.Point(8, 46);
            this._fuzzFactorLabel.Name = "_fuzzFactorLabel";
            this._fuzzFactorLabel.Text = "Fuzz factor (%):";
            // 
            // _fuzzFactorNumericUpDown
            // 
            this._fuzzFactorNumericUpDown.Location = new System.Drawing.Point(150, 44);
            this._fuzzFactorNumericUpDown.Name = "_fuzzFactorNumericUpDown";
            this._fuzzFactorNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this._fuzzFactorNumericUpDown.TabIndex = 1;
            this._fuzzFactorNumericUpDown.ValueChanged += new System.EventHandler(this._fuzzFactorNumericUpDown_ValueChanged);
            // 
            // _keepAspectCheckBox
            // 
            this._keepAspectCheckBox.AutoSize = true;
            this._keepAspectCheckBox.Location = new System.Drawing.Point(10, 70);
            this._keepAspectCheckBox.Name = "_keepAspectCheckBox";
            this._keepAspectCheckBox.TabIndex = 2;
            this._keepAspectCheckBox.Text = "Keep aspect ratio when resizing";
            this._keepAspectCheckBox.CheckedChanged += new System.EventHandler(this._keepAspectCheckBox_CheckedChanged);
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 246);
            this.Controls.Add(this._recordingGroupBox);
            this.Controls.Add(this._conversionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            this._recordingGroupBox.ResumeLayout(false);
            this._recordingGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpsNumericUpDown)).EndInit();
            this._conversionGroupBox.ResumeLayout(false);
            this._conversionGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fuzzFactorNumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
