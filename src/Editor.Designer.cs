namespace GoonCam
{
    partial class Editor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _openButton;
        private System.Windows.Forms.ToolStripButton _saveButton;
        private System.Windows.Forms.ToolStripButton _saveAsButton;
        private System.Windows.Forms.ToolStripSeparator _fileSeparator;
        private System.Windows.Forms.ToolStripButton _undoButton;
        private System.Windows.Forms.ToolStripButton _redoButton;
        private System.Windows.Forms.ToolStripComboBox _historyComboBox;
        private System.Windows.Forms.ToolStripSeparator _historySeparator;
        private System.Windows.Forms.ToolStripButton _selectAllButton;
        private System.Windows.Forms.ToolStripButton _deleteButton;
        private System.Windows.Forms.ToolStripButton _deleteAndAddDelayButton;
        private System.Windows.Forms.ToolStripButton _copyButton;
        private System.Windows.Forms.ToolStripButton _cutButton;
        private System.Windows.Forms.ToolStripButton _pasteButton;
        private System.Windows.Forms.ToolStripButton _reverseButton;
        private System.Windows.Forms.ToolStripSeparator _framesSeparator;
        private System.Windows.Forms.ToolStripTextBox _valueTextBox;
        private System.Windows.Forms.ToolStripButton _setDelayButton;
        private System.Windows.Forms.ToolStripButton _addDelayButton;
        private System.Windows.Forms.ToolStripButton _multiplyDelayButton;
        private System.Windows.Forms.ToolStripSeparator _delaySeparator;
        private System.Windows.Forms.ToolStripButton _previewButton;
        private ThumbnailsGrid _grid;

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
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._openButton = new System.Windows.Forms.ToolStripButton();
            this._saveButton = new System.Windows.Forms.ToolStripButton();
            this._saveAsButton = new System.Windows.Forms.ToolStripButton();
            this._fileSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._undoButton = new System.Windows.Forms.ToolStripButton();
            this._redoButton = new System.Windows.Forms.ToolStripButton();
            this._historyComboBox = new System.Windows.Forms.ToolStripComboBox();
            this._historySeparator = new System.Windows.Forms.ToolStripSeparator();
            this._selectAllButton = new System.Windows.Forms.ToolStripButton();
            this._deleteButton = new System.Windows.Forms.ToolStripButton();
            this._deleteAndAddDelayButton = new System.Windows.Forms.ToolStripButton();
            this._copyButton = new System.Windows.Forms.ToolStripButton();
            this._cutButton = new System.Windows.Forms.ToolStripButton();
            this._pasteButton = new System.Windows.Forms.ToolStripButton();
            this._reverseButton = new System.Windows.Forms.ToolStripButton();
            this._framesSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._valueTextBox = new System.Windows.Forms.ToolStripTextBox();
            this._setDelayButton = new System.Windows.Forms.ToolStripButton();
            this._addDelayButton = new System.Windows.Forms.ToolStripButton();
            this._multiplyDelayButton = new System.Windows.Forms.ToolStripButton();
            this._delaySeparator = new System.Windows.Forms.ToolStripSeparator();
            this._previewButton = new System.Windows.Forms.ToolStripButton();
            this._grid = new ThumbnailsGrid();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._openButton,
            this._saveButton,
            this._saveAsButton,
            this._fileSeparator,
            this._undoButton,
            this._redoButton,
            this._historyComboBox,
            this._historySeparator,
            this._selectAllButton,
            this._deleteButton,
            this._deleteAndAddDelayButton,
            this._copyButton,
            this._cutButton,
            this._pasteButton,
            this._reverseButton,
            this._framesSeparator,
            this._valueTextBox,
            this._setDelayButton,
            this._addDelayButton,
            this._multiplyDelayButton,
            this._delaySeparator,
            this._previewButton});
            this._toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this._toolStrip.Location = new System.Drawing.Point(0, 0);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Size = new System.Drawing.Size(1000, 25);
            this._toolStrip.TabIndex = 0;
            // 
            // _openButton
            // 
            this._openButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._openButton.Name = "_openButton";
            this._openButton.Text = "Open";
            this._openButton.Click += new System.EventHandler(this._openButton_Click);
            // 
            // _saveButton
            // 
            this._saveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._saveButton.Name = "_saveButton";
            this._saveButton.Text = "Save";
            this._saveButton.Click += new System.EventHandler(this._saveButton_Click);
            // 
            // _saveAsButton
            // 
            this._saveAsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._saveAsButton.Name = "_saveAsButton";
            this._saveAsButton.Text = "Save As";
            this._saveAsButton.Click += new System.EventHandler(this._saveAsButton_Click);
            // 
            // _fileSeparator
            // 
            this._fileSeparator.Name = "_fileSeparator";
            // 
            // _undoButton
            // 
            this._undoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._undoButton.Name = "_undoButton";
            this._undoButton.Text = "Undo";
            this._undoButton.Click += new System.EventHandler(this._undoButton_Click);
            // 
            // _redoButton
            // 
            this._redoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._redoButton.Name = "_redoButton";
            this._redoButton.Text = "Redo";
            this._redoButton.Click += new System.EventHandler(this._redoButton_Click);
            // 
            // _historyComboBox
            // 
            this._historyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._historyComboBox.Name = "_historyComboBox";
            this._historyComboBox.Size = new System.Drawing.Size(180, 25);
            this._historyComboBox.ToolTipText = "History";
            this._historyComboBox.SelectedIndexChanged += new System.EventHandler(this._historyComboBox_SelectedIndexChanged);
            // 
            // _historySeparator
            // 
            this._historySeparator.Name = "_historySeparator";
            // 
            // _selectAllButton
            // 
            this._selectAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._selectAllButton.Name = "_selectAllButton";
            this._selectAllButton.Text = "Select All";
            this._selectAllButton.Click += new System.EventHandler(this._selectAllButton_Click);
            // 
            // _deleteButton
            // 
            this._deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._deleteButton.Name = "_deleteButton";
            this._deleteButton.Text = "Delete";
            this._deleteButton.Click += new System.EventHandler(this._deleteButton_Click);
            // 
            // _deleteAndAddDelayButton
            // 
            this._deleteAndAddDelayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._deleteAndAddDelayButton.Name = "_deleteAndAddDelayButton";
            this._deleteAndAddDelayButton.Text = "Delete and Add Delay";
            this._deleteAndAddDelayButton.Click += new System.EventHandler(this._deleteAndAddDelayButton_Click);
            // 
            // _copyButton
            // 
            this._copyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._copyButton.Name = "_copyButton";
            this._copyButton.Text = "Copy";
            this._copyButton.Click += new System.EventHandler(this._copyButton_Click);
            // 
            // _cutButton
            // 
            this._cutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._cutButton.Name = "_cutButton";
            this._cutButton.Text = "Cut";
            this._cutButton.Click += new System.EventHandler(this._cutButton_Click);
            // 
            // _pasteButton
            // 
            this._pasteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._pasteButton.Name = "_pasteButton";
            this._pasteButton.Text = "Paste";
            this._pasteButton.Click += new System.EventHandler(this._pasteButton_Click);
            // 
            // _reverseButton
            // 
            this._reverseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._reverseButton.Name = "_reverseButton";
            this._reverseButton.Text = "Reverse";
            this._reverseButton.Click += new System.EventHandler(this._reverseButton_Click);
            // 
            // _framesSeparator
            // 
            this._framesSeparator.Name = "_framesSeparator";
            // 
            // _valueTextBox
            // 
            this._valueTextBox.Name = "_valueTextBox";
            this._valueTextBox.Size = new System.Drawing.Size(50, 25);
            this._valueTextBox.Text = "100";
            this._valueTextBox.ToolTipText = "Delay in milliseconds, or multiplier";
            this._valueTextBox.TextChanged += new System.EventHandler(this._valueTextBox_TextChanged);
            // 
            // _setDelayButton
            // 
            this._setDelayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._setDelayButton.Name = "_setDelayButton";
            this._setDelayButton.Text = "Set Delay";
            this._setDelayButton.Click += new System.EventHandler(this._setDelayButton_Click);
            // 
            // _addDelayButton
            // 
            this._addDelayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._addDelayButton.Name = "_addDelayButton";
            this._addDelayButton.Text = "Add Delay";
            this._addDelayButton.Click += new System.EventHandler(this._addDelayButton_Click);
            // 
            // _multiplyDelayButton
            // 
            this._multiplyDelayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._multiplyDelayButton.Name = "_multiplyDelayButton";
            this._multiplyDelayButton.Text = "Multiply Delay";
            this._multiplyDelayButton.Click += new System.EventHandler(this._multiplyDelayButton_Click);
            // 
            // _delaySeparator
            // 
            this._delaySeparator.Name = "_delaySeparator";
            // 
            // _previewButton
            // 
            this._previewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._previewButton.Name = "_previewButton";
            this._previewButton.Text = "Preview";
            this._previewButton.Click += new System.EventHandler(this._previewButton_Click);
            // 
            // _grid
            // 
            this._grid.Columns = 5;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 25);
            this._grid.Name = "_grid";
            this._grid.Recording = null;
            this._grid.Size = new System.Drawing.Size(1000, 555);
            this._grid.TabIndex = 1;
            // 
            // Editor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 580);
            this.Controls.Add(this._grid);
            this.Controls.Add(this._toolStrip);
            this.Name = "Editor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Editor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Editor_FormClosed);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
