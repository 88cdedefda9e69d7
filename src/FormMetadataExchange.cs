using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Tools > Metadata Exchange: copies the SPL cue items of the files ticked in the main list
    /// into the APE tag of the files of the same name in another folder. The other items of the
    /// destination tags are kept. The last 20 folders used are kept in Settings.ini, section
    /// [MetaDataExchange], keys Recent01 to Recent20, the most recent first.
    /// </summary>
    internal sealed class FormMetadataExchange : Form
    {
        private const string Section = "MetaDataExchange";
        private const int MaxRecent = 20;

        /// <summary>
        /// The APE items copied: the cue points shown in the main list, with CueDB and SegueDB.
        /// </summary>
        private static readonly string[] CueItems = { "Cue", "CueDB", "CueOverlap", "Intro", "HookStart", "HookLen", "Outro", "Segue", "SegueDB" };

        private readonly Form1 _form;
        private readonly ComboBox comboFolder = new ComboBox();
        private readonly ListBox listLog = new ListBox();

        /// <summary>
        /// Builds the dialog for the files ticked in form's list, with the recent folders loaded.
        /// </summary>
        public FormMetadataExchange(Form1 form)
        {
            _form = form ?? throw new ArgumentNullException(nameof(form));
            BuildUi();
            comboFolder.Items.AddRange(ReadRecentFolders().ToArray());
            if (comboFolder.Items.Count > 0)
            {
                comboFolder.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Copies the cue items of every ticked file to the file of the same name in folder, and
        /// logs one line per ticked file. Returns the number of files written.
        /// </summary>
        internal int CopyTickedFiles(string folder)
        {
            int copied = 0;
            listLog.Items.Clear();
            foreach (DataGridViewRow row in _form.dataGridView_MAIN_Filelist.Rows)
            {
                string source = row.Cells["_main_Full_Path"].Value?.ToString();
                if (!(row.Cells["ColumnSelect"].Value is bool ticked && ticked) || string.IsNullOrEmpty(source))
                {
                    continue;
                }

                string result = CopyFile(source, Path.Combine(folder, Path.GetFileName(source)));
                copied += result.StartsWith("Copied") ? 1 : 0;
                listLog.Items.Add(Path.GetFileName(source) + ": " + result);
            }

            listLog.Items.Add(copied + " file(s) copied.");
            return copied;
        }

        /// <summary>
        /// Copies the cue items of source's tag into target's tag and says what happened.
        /// </summary>
        private static string CopyFile(string source, string target)
        {
            if (!File.Exists(target))
            {
                return "skipped, no file of that name in the folder";
            }

            if (string.Equals(Path.GetFullPath(source), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
            {
                return "skipped, it is the same file";
            }

            APETag.TAPETag sourceTag = new APETag.TAPETag();
            if (sourceTag.ReadFromFile(source) <= 2)
            {
                return "skipped, no readable SPL metadata";
            }

            List<APETag.RField> items = sourceTag.Fields.Where(f => CueItems.Contains(f.Name, StringComparer.OrdinalIgnoreCase)).ToList();
            if (items.Count == 0)
            {
                return "skipped, no cue points";
            }

            APETag.TAPETag targetTag = new APETag.TAPETag();
            foreach (APETag.RField item in items)
            {
                targetTag.UpdateField(item.Name, item.Value, target, item.Flags);
            }

            return targetTag.WriteTagInFile(target)
                ? "Copied " + string.Join(", ", items.Select(f => f.Name))
                : "FAILED, the tag could not be written";
        }

        /// <summary>
        /// The folders saved in Settings.ini, the most recent first.
        /// </summary>
        private static List<string> ReadRecentFolders()
        {
            IniFile ini = new IniFile("Settings.ini");
            return Enumerable.Range(1, MaxRecent).Select(i => ini.Read("Recent" + i.ToString("00"), Section)).Where(f => f != "").ToList();
        }

        /// <summary>
        /// Puts folder first in the recent list, in the box and in Settings.ini.
        /// </summary>
        private void RememberFolder(string folder)
        {
            List<string> recent = ReadRecentFolders();
            recent.RemoveAll(f => string.Equals(f, folder, StringComparison.OrdinalIgnoreCase));
            recent.Insert(0, folder);
            IniFile ini = new IniFile("Settings.ini");
            for (int i = 0; i < MaxRecent; i++)
            {
                ini.Write("Recent" + (i + 1).ToString("00"), i < recent.Count ? recent[i] : "", Section);
            }

            comboFolder.Items.Clear();
            comboFolder.Items.AddRange(recent.Take(MaxRecent).ToArray());
            comboFolder.Text = folder;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = comboFolder.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    comboFolder.Text = dialog.SelectedPath;
                }
            }
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            string folder = comboFolder.Text.Trim();
            if (!Directory.Exists(folder))
            {
                MessageBox.Show("Choose a folder that exists.", "Metadata Exchange", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            RememberFolder(folder);
            UseWaitCursor = true;
            CopyTickedFiles(folder);
            UseWaitCursor = false;
        }

        private void BuildUi()
        {
            Text = "Metadata Exchange";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(640, 400);

            Label labelIntro = new Label
            {
                Text = "Copies the cue points of the files ticked in the list to the files of the same name in this folder:",
                Location = new Point(12, 12),
                Size = new Size(616, 20)
            };
            comboFolder.Location = new Point(12, 38);
            comboFolder.Width = 520;
            Button buttonBrowse = new Button { Text = "Browse...", Location = new Point(540, 36), Size = new Size(88, 26) };
            buttonBrowse.Click += buttonBrowse_Click;
            listLog.Location = new Point(12, 72);
            listLog.Size = new Size(616, 280);
            listLog.HorizontalScrollbar = true;
            Button buttonCopy = new Button { Text = "Copy", Location = new Point(444, 362), Size = new Size(88, 28) };
            buttonCopy.Click += buttonCopy_Click;
            Button buttonClose = new Button { Text = "Close", Location = new Point(540, 362), Size = new Size(88, 28), DialogResult = DialogResult.Cancel };

            Controls.AddRange(new Control[] { labelIntro, comboFolder, buttonBrowse, listLog, buttonCopy, buttonClose });
            CancelButton = buttonClose;
        }
    }
}
