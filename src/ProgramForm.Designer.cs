namespace GoonCam
{
    partial class ProgramForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _recordButton;
        private System.Windows.Forms.Button _editButton;
        private System.Windows.Forms.Button _settingsButton;
        private System.Windows.Forms.Button _convertButton;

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
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._convertButton = new System.Windows.Forms.Button();
            this._settingsButton = new System.Windows.Forms.Button();
            this._editButton = new System.Windows.Forms.Button();
            this._recordButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _convertButton
            // 
            this._convertButton.Enabled = false;
            this._convertButton.Image = global::GoonCam.Properties.Resources.convert;
            this._convertButton.Location = new System.Drawing.Point(231, 2);
            this._convertButton.Name = "_convertButton";
            this._convertButton.Size = new System.Drawing.Size(70, 70);
            this._convertButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this._convertButton, "Convert");
            this._convertButton.UseVisualStyleBackColor = true;
            this._convertButton.Click += new System.EventHandler(this._saveButton_Click);
            // 
            // _settingsButton
            // 
            this._settingsButton.Image = global::GoonCam.Properties.Resources.settings;
            this._settingsButton.Location = new System.Drawing.Point(155, 2);
            this._settingsButton.Name = "_settingsButton";
            this._settingsButton.Size = new System.Drawing.Size(70, 70);
            this._settingsButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this._settingsButton, "Settings");
            this._settingsButton.UseVisualStyleBackColor = true;
            this._settingsButton.Click += new System.EventHandler(this._settingsButton_Click);
            // 
            // _editButton
            // 
            this._editButton.Image = global::GoonCam.Properties.Resources.edit;
            this._editButton.Location = new System.Drawing.Point(79, 2);
            this._editButton.Name = "_editButton";
            this._editButton.Size = new System.Drawing.Size(70, 70);
            this._editButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this._editButton, "Edit");
            this._editButton.UseVisualStyleBackColor = true;
            this._editButton.Click += new System.EventHandler(this._editButton_Click);
            // 
            // _recordButton
            // 
            this._recordButton.Image = global::GoonCam.Properties.Resources.record1;
            this._recordButton.Location = new System.Drawing.Point(3, 2);
            this._recordButton.Name = "_recordButton";
            this._recordButton.Size = new System.Drawing.Size(70, 70);
            this._recordButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this._recordButton, "Record");
            this._recordButton.UseVisualStyleBackColor = true;
             this._recordButton.Click += new System.EventHandler(this._recordButton_Click);
            // 
            // ProgramForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(305, 74);
            this.Controls.Add(this._convertButton);
            this.Controls.Add(this._settingsButton);
            this.Controls.Add(this._editButton);
            this.Controls.Add(this._recordButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ProgramForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GoonCam";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgramForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProgramForm_FormClosed);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ProgramForm_Paint);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
    }
}
