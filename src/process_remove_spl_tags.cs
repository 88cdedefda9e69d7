using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// "Remove SPL Metadata - Process...": removes the tags of the files ticked in the main list
    /// with Form1.Remove_ALL_TAGs_metadata_file, one file after the other, listing the result of
    /// each. The rows of the files whose APE tag is gone are blanked to show it.
    /// </summary>
    internal sealed class process_remove_spl_tags : Form
    {
        /// <summary>
        /// The list columns filled from the tag, blanked once a file's tag is removed.
        /// </summary>
        private static readonly string[] TagColumns =
        {
            "_main_Title", "_main_Artist", "_main_Album", "_main_Cue", "_main_Overlap", "_main_Intro", "_main_HookStart",
            "_main_HookLength", "_main_Outro", "_main_Segue", "ColumnSPLTagVersion", "ColumnDateFrom", "ColumnDateTo"
        };

        private readonly Form1 _form;
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly ListBox listLog = new ListBox();
    
        /// <summary>
        /// Builds the dialog for the files ticked in form's list; nothing is removed until Start.
        /// </summary>
        public process_remove_spl_tags(Form1 form)
        {
            _form = form ?? throw new ArgumentNullException(nameof(form));
            BuildUi();
        }

        /// <summary>
        /// Removes the tags of every ticked file, logging one line per file, and blanks the rows
        /// of the files left without an APE tag. Returns the number of those files.
        /// </summary>
        internal int RemoveFromTickedFiles()
        {
            DataGridViewRow[] rows = _form.dataGridView_MAIN_Filelist.Rows.Cast<DataGridViewRow>()
                .Where(r => r.Cells["ColumnSelect"].Value is bool ticked && ticked && !string.IsNullOrEmpty(r.Cells["_main_Full_Path"].Value?.ToString()))
                .ToArray();
            int removed = 0;
            listLog.Items.Clear();
            progressBar.Maximum = Math.Max(rows.Length, 1);
            progressBar.Value = 0;

            // The player and the waveform let go of their file, so the tool can rewrite it.
            _form.ReleaseAudioFile();
            foreach (DataGridViewRow row in rows)
            {
                string file = row.Cells["_main_Full_Path"].Value.ToString();
                string result;
                try
                {
                    _form.Remove_ALL_TAGs_metadata_file(file);
                    result = new APETag.TAPETag().ReadFromFile(file) == 2 ? "removed" : "FAILED, the tag is still there";
                }
                catch (Exception ex)
                {
                    result = "FAILED, " + ex.Message;
                }

                if (result == "removed")
                {
                    removed++;
                    // Set as loaded values, not as edits waiting to be saved.
                    Global.isSaving = true;
                    foreach (string column in TagColumns)
                    {
                        row.Cells[column].Value = "";
                    }

                    Global.isSaving = false;
                }

                listLog.Items.Add(Path.GetFileName(file) + ": " + result);
                listLog.TopIndex = listLog.Items.Count - 1;
                progressBar.Value++;
                Application.DoEvents();
            }

            listLog.Items.Add("Done: " + removed + " of " + rows.Length + " file(s) cleared.");
            return removed;
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // Disabled while it runs, so neither Start nor Close can be clicked in between files.
            Enabled = false;
            RemoveFromTickedFiles();
            Enabled = true;
        }

        private void BuildUi()
        {
            Text = "Remove SPL Metadata";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(560, 360);

            Label labelIntro = new Label
            {
                Text = "Removes the SPL metadata (the whole tag) from the files ticked in the list. There is no undo.",
                Location = new Point(12, 12),
                Size = new Size(536, 20)
            };
            progressBar.Location = new Point(12, 38);
            progressBar.Size = new Size(536, 20);
            listLog.Location = new Point(12, 66);
            listLog.Size = new Size(536, 246);
            listLog.HorizontalScrollbar = true;
            Button buttonStart = new Button { Text = "Start", Location = new Point(364, 322), Size = new Size(88, 28) };
            buttonStart.Click += buttonStart_Click;
            Button buttonClose = new Button { Text = "Close", Location = new Point(460, 322), Size = new Size(88, 28) };
            buttonClose.Click += (s, e) => Close();

            Controls.AddRange(new Control[] { labelIntro, progressBar, listLog, buttonStart, buttonClose });
            CancelButton = buttonClose;
        }
    }
}
