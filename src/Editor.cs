/*
 * Shows the frames of a recording in a thumbnail grid and turns each toolbar click into a command
 * object handed to the recording's Execute, or into Undo, Redo or a jump in the history. The form
 * changes no frames itself. It listens to the recording's Changed and SelectionChanged events, and
 * those rebuild the history list and enable or disable the buttons. Opening a file swaps in a new
 * recording through the Recording setter, which moves the subscriptions and the grid to it, and
 * then RecordingLoaded is raised. Dialogs go through wrappers that give the keyboard back to the
 * editor.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace GoonCam
{
    /// <summary>
    /// Shows the frames of a recording and runs the edit commands on the selected ones, with undo,
    /// redo, the command history, opening, saving and a preview.
    /// </summary>
    public partial class Editor : Form
    {
        private IRecording _recording;

        /// <summary>
        /// Set while the history list is filled, so that filling it does not jump in the history.
        /// </summary>
        private bool _updatingHistory;

        /// <summary>
        /// Raised when a recording was opened from a file; Recording then holds it.
        /// </summary>
        public event EventHandler RecordingLoaded;

        public Editor()
        {
            this.InitializeComponent();
        }

        public IRecording Recording
        {
            get { return _recording; }
            set
            {
                // Unsubscribing from the old recording before the swap keeps its later events from
                // refreshing this editor. The grid gets the same recording and is cleared, then
                // the history and buttons are rebuilt, with all of them disabled when the value is
                // null.
                if (_recording != null)
                {
                    _recording.Changed -= this.Recording_Changed;
                    _recording.SelectionChanged -= this.Recording_SelectionChanged;
                }
                _recording = value;
                if (_recording != null)
                {
                    _recording.Changed += this.Recording_Changed;
                    _recording.SelectionChanged += this.Recording_SelectionChanged;
                }
                _grid.Recording = value;
                _grid.Clear();
                this.UpdateHistory();
                this.UpdateControls();
            }
        }

        private void Recording_Changed(object sender, EventArgs e)
        {
            this.UpdateHistory();
            this.UpdateControls();
        }

        private void Recording_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateControls();
        }

        /// <summary>
        /// Lists the commands; the current one is the last that was applied.
        /// </summary>
        private void UpdateHistory()
        {
            // Items.Clear and the SelectedIndex assignment both raise SelectedIndexChanged. The
            // flag keeps that handler from calling GoToCommandIndex while the list is only being
            // refilled.
            _updatingHistory = true;
            _historyComboBox.Items.Clear();
            if (_recording != null)
            {
                _historyComboBox.Items.AddRange(_recording.CommandNames.ToArray<object>());
                // CurrentCommandIndex counts the applied commands while the list is zero-based.
                // With three applied, item 2 is selected; with none applied, -1 leaves nothing
                // selected. The selection handler adds the 1 back.
                _historyComboBox.SelectedIndex = _recording.CurrentCommandIndex - 1;
            }
            _historyComboBox.Enabled = _historyComboBox.Items.Count > 0;
            _updatingHistory = false;
        }

        /// <summary>
        /// Enables what can act on the recording as it is now.
        /// </summary>
        private void UpdateControls()
        {
            bool hasRecording = _recording != null;
            bool hasFrames = hasRecording && _recording.FramesCount > 0;
            bool hasSelection = hasRecording && _recording.HasFramesSelected;
            int delay;
            float multiplier;

            _saveButton.Enabled = hasRecording && _recording.Unsaved;
            _saveAsButton.Enabled = hasRecording;
            _undoButton.Enabled = hasRecording && _recording.CanUndo;
            // The tooltip names the command Undo would revert. _recording is only read when the
            // button is enabled, which already implies a recording.
            _undoButton.ToolTipText = _undoButton.Enabled ? _recording.PreviousCommand : "";
            _redoButton.Enabled = hasRecording && _recording.CanRedo;
            _redoButton.ToolTipText = _redoButton.Enabled ? _recording.NextCommand : "";
            _selectAllButton.Enabled = hasFrames;
            _deleteButton.Enabled = hasSelection;
            _deleteAndAddDelayButton.Enabled = hasSelection;
            _copyButton.Enabled = hasSelection;
            _cutButton.Enabled = hasSelection;
            // Paste depends on the clipboard holding frames, not on a selection.
            _pasteButton.Enabled = hasRecording && _recording.Clipboard.Count > 0;
            _reverseButton.Enabled = hasSelection;
            // The delay buttons need text that parses in the current culture. 100 enables Set, Add
            // and Multiply; 1.5 enables only Multiply where the decimal separator is a period;
            // empty text enables none. The parsed values are thrown away.
            _setDelayButton.Enabled = hasSelection && int.TryParse(_valueTextBox.Text, out delay);
            _addDelayButton.Enabled = _setDelayButton.Enabled;
            _multiplyDelayButton.Enabled = hasSelection && float.TryParse(_valueTextBox.Text, out multiplier);
            _previewButton.Enabled = hasFrames;
        }

        /// <summary>
        /// Under Mono without a window manager the keyboard stays with a dialog after it closes,
        /// and Escape would no longer reach the editor, so the editor takes it back.
        /// </summary>
        private DialogResult ShowDialog(CommonDialog dialog)
        {
            var result = dialog.ShowDialog();
            this.Focus();
            return result;
        }

        /// <summary>
        /// Shows a message and takes the keyboard back afterwards, as ShowDialog does.
        /// </summary>
        private void ShowMessage(string text, string caption)
        {
            MessageBox.Show(text, caption);
            this.Focus();
        }

        private void _openButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog form = new OpenFileDialog();
            form.Filter = Properties.Resources.RecordingTypeFilter;
            if (this.ShowDialog(form) == DialogResult.OK)
            {
                IRecording recording;
                // Only IncorrectMetadataFormatException is caught. It is shown, and the current
                // recording is kept.
                try
                {
                    recording = GoonCam.Recording.Load(form.FileName);
                }
                catch (IncorrectMetadataFormatException exception)
                {
                    this.ShowMessage(exception.Message, "Open");
                    return;
                }
                // The setter moves the subscriptions and the grid to the new recording before
                // RecordingLoaded is raised, so listeners that read Recording get the new one.
                this.Recording = recording;
                if (RecordingLoaded != null)
                {
                    RecordingLoaded(this, EventArgs.Empty);
                }
            }
        }

        private void _saveButton_Click(object sender, EventArgs e)
        {
            // A recording never saved has no file name, so it is saved as a new one.
            if (string.IsNullOrEmpty(_recording.FileName))
            {
                this.SaveAs();
                return;
            }
            try
            {
                _recording.Save();
            }
            catch (FileCanNotBeDeletedException exception)
            {
                this.ShowMessage(exception.Message, "Save");
            }
            // Save's enabled state follows Unsaved, so it is recomputed after the attempt, whether
            // the attempt succeeded or its error was shown.
            this.UpdateControls();
        }

        private void _saveAsButton_Click(object sender, EventArgs e)
        {
            this.SaveAs();
        }

        private void SaveAs()
        {
            SaveFileDialog form = new SaveFileDialog();
            form.Filter = Properties.Resources.RecordingTypeFilter;
            form.DefaultExt = Properties.Resources.RecordingExtension;
            if (this.ShowDialog(form) == DialogResult.OK)
            {
                try
                {
                    _recording.SaveAs(form.FileName);
                }
                catch (FileCanNotBeDeletedException exception)
                {
                    this.ShowMessage(exception.Message, "Save");
                }
            }
            // A cancelled dialog saves nothing, but the buttons are refreshed either way.
            this.UpdateControls();
        }

        private void _undoButton_Click(object sender, EventArgs e)
        {
            // Nothing is refreshed here. The history and buttons are redrawn only by the
            // recording's Changed and SelectionChanged handlers.
            _recording.Undo();
        }

        private void _redoButton_Click(object sender, EventArgs e)
        {
            _recording.Redo();
        }

        private void _historyComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes made while the list is being refilled are ignored. Picking item 0 goes to
            // command index 1, the state after the first listed command.
            if (!_updatingHistory && _historyComboBox.SelectedIndex >= 0)
            {
                _recording.GoToCommandIndex(_historyComboBox.SelectedIndex + 1);
            }
        }

        private void _selectAllButton_Click(object sender, EventArgs e)
        {
            _grid.SelectAll();
        }

        private void _deleteButton_Click(object sender, EventArgs e)
        {
            // Each edit button wraps the recording's current selection in a command and passes it
            // to Execute rather than changing frames itself.
            _recording.Execute(new DeleteCommand(_recording.Selection));
        }

        private void _deleteAndAddDelayButton_Click(object sender, EventArgs e)
        {
            _recording.Execute(new DeleteAndAddDelayCommand(_recording.Selection));
        }

        private void _copyButton_Click(object sender, EventArgs e)
        {
            _recording.Execute(new CopyCommand(_recording.Selection));
        }

        private void _cutButton_Click(object sender, EventArgs e)
        {
            _recording.Execute(new CutCommand(_recording.Selection));
        }

        private void _pasteButton_Click(object sender, EventArgs e)
        {
            // The frames go after the anchor frame, or before frame 0 when the anchor is the
            // grid's empty first cell.
            _recording.Execute(new PasteCommand(_recording.Selection));
        }

        private void _reverseButton_Click(object sender, EventArgs e)
        {
            _recording.Execute(new ReverseCommand(_recording.Selection));
        }

        private void _setDelayButton_Click(object sender, EventArgs e)
        {
            // int.Parse only sees text that enabled this button, because UpdateControls reruns on
            // every text change and uses the same culture rules.
            _recording.Execute(new SetDelayCommand(_recording.Selection, int.Parse(_valueTextBox.Text)));
        }

        private void _addDelayButton_Click(object sender, EventArgs e)
        {
            _recording.Execute(new AddDelayCommand(_recording.Selection, int.Parse(_valueTextBox.Text)));
        }

        private void _multiplyDelayButton_Click(object sender, EventArgs e)
        {
            _recording.Execute(new MultiplyDelayCommand(_recording.Selection, float.Parse(_valueTextBox.Text)));
        }

        private void _valueTextBox_TextChanged(object sender, EventArgs e)
        {
            // Rechecks whether the text parses, so the delay buttons follow each keystroke.
            this.UpdateControls();
        }

        private void _previewButton_Click(object sender, EventArgs e)
        {
            // The preview is modal, so no edit changes the frames while it plays them.
            var form = new PreviewForm();
            form.Recording = _recording;
            // ShowDialog(this) makes the editor the owner and blocks it until the preview closes.
            // Focus then takes the keyboard back, as the wrapper does for common dialogs.
            form.ShowDialog(this);
            this.Focus();
        }

        private void Editor_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_recording != null)
            {
                // Unsubscribing stops the recording's later events from reaching a closed form.
                _recording.Changed -= this.Recording_Changed;
                _recording.SelectionChanged -= this.Recording_SelectionChanged;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // WParam holds the key code without modifiers, so Escape closes the editor whatever
            // modifier keys are held. The message still goes on to the base class.
            if (msg.WParam.ToInt32() == (int)Keys.Escape)
            {
                this.Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
