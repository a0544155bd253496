namespace GoonCam
{
    partial class ConvertForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _startFrameLabel;
        private System.Windows.Forms.NumericUpDown _startFrameNumericUpDown;
        private System.Windows.Forms.Label _lengthLabel;
        private System.Windows.Forms.NumericUpDown _lengthNumericUpDown;
        private System.Windows.Forms.CheckBox _resizeCheckBox;
        private System.Windows.Forms.NumericUpDown _widthNumericUpDown;
        private System.Windows.Forms.Label _sizeLabel;
        private System.Windows.Forms.NumericUpDown _heightNumericUpDown;
        private System.Windows.Forms.Button _convertButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _saveButton;
        private System.Windows.Forms.PictureBox _pictureBox;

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
            this._startFrameLabel = new System.Windows.Forms.Label();
            this._startFrameNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._lengthLabel = new System.Windows.Forms.Label();
            this._lengthNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._resizeCheckBox = new System.Windows.Forms.CheckBox();
            this._widthNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._sizeLabel = new System.Windows.Forms.Label();
            this._heightNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._convertButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._saveButton = new System.Windows.Forms.Button();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._startFrameNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lengthNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._widthNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._heightNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _startFrameLabel
            // 
            this._startFrameLabel.AutoSize = true;
            this._startFrameLabel.Location = new System.Drawing.Point(6, 10);
            this._startFrameLabel.Name = "_startFrameLabel";
            this._startFrameLabel.Text = "First frame:";
            // 
            // _startFrameNumericUpDown
            // 
            this._startFrameNumericUpDown.Location = new System.Drawing.Point(80, 8);
            this._startFrameNumericUpDown.Name = "_startFrameNumericUpDown";
            this._startFrameNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this._startFrameNumericUpDown.TabIndex = 0;
            // 
            // _lengthLabel
            // 
            this._lengthLabel.AutoSize = true;
            this._lengthLabel.Location = new System.Drawing.Point(150, 10);
            this._lengthLabel.Name = "_lengthLabel";
            this._lengthLabel.Text = "Frames:";
            // 
            // _lengthNumericUpDown
            // 
            this._lengthNumericUpDown.Location = new System.Drawing.Point(204, 8);
            this._lengthNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._lengthNumericUpDown.Name = "_lengthNumericUpDown";
            this._lengthNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this._lengthNumericUpDown.TabIndex = 1;
            this._lengthNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _resizeCheckBox
            // 
            this._resizeCheckBox.AutoSize = true;
            this._resizeCheckBox.Location = new System.Drawing.Point(8, 38);
            this._resizeCheckBox.Name = "_resizeCheckBox";
            this._resizeCheckBox.TabIndex = 2;
            this._resizeCheckBox.Text = "Resize to";
            this._resizeCheckBox.CheckedChanged += new System.EventHandler(this._resizeCheckBox_CheckedChanged);
            // 
            // _widthNumericUpDown
            // 
            this._widthNumericUpDown.Location = new System.Drawing.Point(90, 36);
            this._widthNumericUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this._widthNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._widthNumericUpDown.Name = "_widthNumericUpDown";
            this._widthNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this._widthNumericUpDown.TabIndex = 3;
            this._widthNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _sizeLabel
            // 
            this._sizeLabel.AutoSize = true;
            this._sizeLabel.Location = new System.Drawing.Point(154, 38);
            this._sizeLabel.Name = "_sizeLabel";
            this._sizeLabel.Text = "x";
            // 
            // _heightNumericUpDown
            // 
            this._heightNumericUpDown.Location = new System.Drawing.Point(170, 36);
            this._heightNumericUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this._heightNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._heightNumericUpDown.Name = "_heightNumericUpDown";
            this._heightNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this._heightNumericUpDown.TabIndex = 4;
            this._heightNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _convertButton
            // 
            this._convertButton.Location = new System.Drawing.Point(280, 6);
            this._convertButton.Name = "_convertButton";
            this._convertButton.Size = new System.Drawing.Size(75, 23);
            this._convertButton.TabIndex = 5;
            this._convertButton.Text = "Convert";
            this._convertButton.UseVisualStyleBackColor = true;
            this._convertButton.Click += new System.EventHandler(this._convertButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Location = new System.Drawing.Point(280, 34);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 6;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _saveButton
            // 
            this._saveButton.Location = new System.Drawing.Point(361, 6);
            this._saveButton.Name = "_saveButton";
            this._saveButton.Size = new System.Drawing.Size(75, 23);
            this._saveButton.TabIndex = 7;
            this._saveButton.Text = "Save";
            this._saveButton.UseVisualStyleBackColor = true;
            this._saveButton.Click += new System.EventHandler(this._saveButton_Click);
            // 
            // _pictureBox
            // 
            this._pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pictureBox.Location = new System.Drawing.Point(6, 64);
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(432, 300);
            this._pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pictureBox.TabStop = false;
            // 
            // ConvertForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 370);
            this.Controls.Add(this._startFrameLabel);
            this.Controls.Add(this._startFrameNumericUpDown);
            this.Controls.Add(this._lengthLabel);
            this.Controls.Add(this._lengthNumericUpDown);
            this.Controls.Add(this._resizeCheckBox);
            this.Controls.Add(this._widthNumericUpDown);
            this.Controls.Add(this._sizeLabel);
            this.Controls.Add(this._heightNumericUpDown);
            this.Controls.Add(this._convertButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._saveButton);
            this.Controls.Add(this._pictureBox);
            this.Name = "ConvertForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Convert";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConvertForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConvertForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this._startFrameNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lengthNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._widthNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._heightNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
