/*
 * A small launcher window whose buttons each open a separate form for recording, editing, settings
 * or converting, hiding this window until that form closes. A single IRecording is shared among
 * them: it is handed to the recorder, editor and convert forms, and replaced when the recorder
 * reports a created recording or the editor a loaded one. Before closing, an unsaved recording
 * prompts to save, discard or cancel; once closed, the recording is closed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GoonCam
{
    public partial class ProgramForm : Form
    {
        /// <summary>
        /// Null until the recorder or editor reports one; child forms are given it as is, possibly
        /// null.
        /// </summary>
        private IRecording _recording;

        public ProgramForm()
        {
            this.InitializeComponent();
        }

        private void _recordButton_Click(object sender, EventArgs e)
        {
            var form = new RecorderForm();
            form.Recording = _recording;
            // The field changes only when this event fires, so closing the recorder without
            // creating a recording keeps the previous one.
            form.RecordingCreated += this.RecorderForm_RecordingCreated;
            // Pairs with the Hide below: the child is shown first, and closing it shows this
            // window again.
            form.FormClosed += (s, a) => { this.Show(); };
            form.Show();
            this.Hide();
        }

        private void RecorderForm_RecordingCreated(object sender, EventArgs e)
        {
            // The sender must be the RecorderForm that raised the event, or the cast throws.
            _recording = ((RecorderForm)sender).Recording;
        }

        private void _editButton_Click(object sender, EventArgs e)
        {
            var form = new Editor();
            form.Recording = _recording;
            form.RecordingLoaded += this.EditorForm_RecordingLoaded;
            form.FormClosed += (s, a) => { this.Show(); };
            form.Show();
            this.Hide();
        }

        void EditorForm_RecordingLoaded(object sender, EventArgs e)
        {
            _recording = ((Editor)sender).Recording;
        }

        private void _settingsButton_Click(object sender, EventArgs e)
        {
            var form = new SettingsForm();
            form.FormClosed += (s, a) => { this.Show(); };
            form.Show();
            this.Hide();
        }

        private void _saveButton_Click(object sender, EventArgs e)
        {
            var form = new ConvertForm();
            form.Recording = _recording;
            form.FormClosed += (s, a) => { this.Show(); };
            form.Show();
            this.Hide();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape is detected from the message's WParam rather than keyData; closing still runs
            // the save prompt in FormClosing, and the key continues to base handling.
            if (msg.WParam.ToInt32() == (int)Keys.Escape)
            {
                this.Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ProgramForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs only after FormClosing let the close proceed, so any save prompt has been
            // answered.
            if (_recording != null)
            {
                _recording.Close();
            }
        }

        private void ProgramForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_recording != null && _recording.Unsaved)
            {
                var result = MessageBox.Show(Properties.Resources.UnsavedRecordingMessage, "Save",
                    MessageBoxButtons.YesNoCancel);

                // Cancel keeps the form open; No falls through and lets it close without saving.
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (result == DialogResult.Yes)
                {
                    // A recording without a file name needs a path first; dismissing that dialog
                    // also cancels the close.
                    if (string.IsNullOrEmpty(_recording.FileName))
                    {
                        SaveFileDialog form = new SaveFileDialog();
                        form.Filter = Properties.Resources.RecordingTypeFilter;
                        form.DefaultExt = Properties.Resources.RecordingExtension;

                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            _recording.SaveAs(form.FileName);
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        _recording.Save();
                    }
                }
            }
        }

        private void ProgramForm_Paint(object sender, PaintEventArgs e)
        {
            // Recomputed on every paint rather than when the recording changes; the designer
            // starts the button disabled, and converting needs at least one frame.
            _convertButton.Enabled = _recording != null && _recording.FramesCount > 0;
        }
    }
}
