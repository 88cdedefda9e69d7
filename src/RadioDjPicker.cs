/*
 * A modal dialog that searches the RadioDJ songs table through RadioDjLibrary, shows each match
 * with its cue values, and hands the ticked songs back as CueTarget values. A search runs when the
 * form loads, on the Search button and on Enter in the search box. The results are kept in _songs,
 * and Populate rebuilds the grid from that list, applying the two checkbox filters client-side
 * without another query. Each row's Tag holds its RadioDjSong, which the tick handlers and Add
 * read back. Rows whose audio file is missing are shown in red; Select All and Space skip them,
 * and Add ignores them even when ticked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Library browser for RadioDJ.
    ///
    /// The search runs in the database and is capped, so the table is never loaded whole.
    /// </summary>
    internal sealed class RadioDjPicker : Form
    {
        private readonly RadioDjSettings _settings;

        private TextBox txtSearch;
        private Button btnSearch;
        private Button btnAdd;
        private Button btnCancel;
        private Button btnSelectAll;
        private Button btnSelectNone;
        private CheckBox chkOnlyWithCues;
        private CheckBox chkOnlyExisting;
        private DataGridView grid;
        private Label lblStatus;

        /// <summary>
        /// Set for the whole of RunSearch, including its error dialog, so any nested call returns
        /// at once instead of starting a second query.
        /// </summary>
        private bool _searching;
        /// <summary>
        /// Holds the last search result before filtering. It starts empty, so a Populate before the
        /// first search shows 0 songs.
        /// </summary>
        private List<RadioDjSong> _songs = new List<RadioDjSong>();

        /// <summary>The songs ticked at the time the user chose Add.</summary>
        public List<CueTarget> SelectedTargets { get; } = new List<CueTarget>();

        /// <summary>
        /// The first search does not run here; it waits for the Load event wired at the end of
        /// BuildUi.
        /// </summary>
        public RadioDjPicker(RadioDjSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            BuildUi();
        }

        private void RadioDjPicker_Load(object sender, EventArgs e) => RunSearch();

        /// <summary>Queries the library and repopulates the grid. Watch cursor via <see cref="SetBusy"/>.</summary>
        private void RunSearch()
        {
            if (_searching) return;

            _searching = true;

            try
            {
                SetBusy(true);

                var library = new RadioDjLibrary(_settings);
                // The default cap of 5000 rows applies, so an empty box lists the first 5000 songs
                // by artist and title.
                _songs = library.Search(txtSearch.Text);

                // Re-applies whichever filter checkboxes are currently ticked to the new result.
                Populate();
            }
            catch (Exception ex)
            {
                // _songs is only replaced when Search returns, so after a failure the grid keeps
                // showing the previous rows.
                lblStatus.ForeColor = Color.Red;
                lblStatus.Text = "Could not reach RadioDJ.";

                MessageBox.Show(
                    "Could not read the RadioDJ library at " + _settings.DescribeTarget() + ".\n\n" + ex.Message,
                    "RadioDJ",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Runs after a failure too, so the controls are always re-enabled and the guard
                // flag cleared.
                SetBusy(false);
                _searching = false;
            }
        }

        private void SetBusy(bool busy)
        {
            // Add is disabled during a search as well. Select All, Select None and the grid stay
            // enabled.
            UseWaitCursor = busy;
            btnSearch.Enabled = !busy;
            txtSearch.Enabled = !busy;
            btnAdd.Enabled = !busy;
            chkOnlyWithCues.Enabled = !busy;
            chkOnlyExisting.Enabled = !busy;
        }

        /// <summary>
        /// Filters in place and repopulates. Cheap: the search itself is server-side, so
        /// this only runs the two client-side filters.
        /// </summary>
        private void Populate()
        {
            // Returns if the grid has not been built yet.
            if (grid == null) return;

            grid.SuspendLayout();
            // Clearing the rows drops every tick, so changing a filter or searching again starts
            // with nothing selected.
            grid.Rows.Clear();

            IEnumerable<RadioDjSong> shown = _songs;

            // The filters are deferred and combine as AND: with both ticked, a song must have
            // detailed cues and an existing file.
            if (chkOnlyWithCues.Checked) shown = shown.Where(s => s.HasDetailedCues);
            if (chkOnlyExisting.Checked) shown = shown.Where(s => s.FileExists);

            // Materialised once so the loop and the status count use the same rows.
            List<RadioDjSong> visible = shown.ToList();
            int missing = 0;

            foreach (RadioDjSong song in visible)
            {
                // Read once per row and used both for the Cues column and for the red style.
                bool fileExists = song.FileExists;

                // Values must follow the column order added in BuildUi, starting with the unticked
                // checkbox. The Cues column shows the cue count, or "missing" when the file is
                // absent.
                int index = grid.Rows.Add(
                    false,
                    song.Id,
                    song.Artist,
                    song.Title,
                    song.DurationDisplay,
                    fileExists ? song.CueCount.ToString(CultureInfo.InvariantCulture) : "missing",
                    song.CueDisplay,
                    song.IntroDisplay,
                    song.HookStartDisplay,
                    song.HookEndDisplay,
                    song.OutroDisplay,
                    song.SegueDisplay,
                    song.DateAddedDisplay,
                    song.Path);

                DataGridViewRow row = grid.Rows[index];
                // The song rides on the row so Add, the tick buttons and Space can tell whether
                // its file exists without looking it up again.
                row.Tag = song;

                if (!fileExists)
                {
                    missing++;
                    row.DefaultCellStyle = MissingFileStyle;
                }
            }

            grid.ResumeLayout();

            lblStatus.ForeColor = SystemColors.ControlText;

            // Counts only visible rows. For example, 120 shown with 3 missing gives "120 songs  (3
            // whose audio file is missing)".
            lblStatus.Text = missing > 0
                ? $"{visible.Count} songs  ({missing} whose audio file is missing)"
                : $"{visible.Count} songs";
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Rebuilt from scratch on every click, so a second Add after the warning does not add
            // duplicates.
            SelectedTargets.Clear();

            foreach (DataGridViewRow row in grid.Rows)
            {
                // An unset or non-bool cell value counts as unticked.
                if (!(row.Cells["rdjSelect"].Value is bool ticked) || !ticked) continue;
                // A missing-file row ticked by mouse is still skipped here.
                if (!(row.Tag is RadioDjSong song) || !song.FileExists) continue;

                // The target keeps the song's ID alongside its path.
                SelectedTargets.Add(CueTarget.ForRadioDj(song.Path, song.Id));
            }

            // Nothing usable was ticked: the dialog stays open and SelectedTargets stays empty.
            if (SelectedTargets.Count == 0)
            {
                MessageBox.Show(
                    "No songs are ticked, or the ticked songs' audio files could not be found.",
                    "RadioDJ",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // The OK result is set before Close, so the caller sees OK only on this path.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void SetAllTicks(bool ticked)
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (!(row.Tag is RadioDjSong song)) continue;
                // Select All skips missing files. Select None clears every row, including missing
                // ones ticked by hand.
                if (ticked && !song.FileExists) continue;

                row.Cells["rdjSelect"].Value = ticked;
            }
        }

        /// <summary>
        /// One shared style instance is assigned to every missing-file row.
        /// </summary>
        private static readonly DataGridViewCellStyle MissingFileStyle = new DataGridViewCellStyle
        {
            // Red text on the default background.
            ForeColor = Color.Firebrick
        };
        private void BuildUi()
        {
            Text = "Add from RadioDJ";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            Font = new Font("Segoe UI", 9F);
            ClientSize = new Size(900, 520);
            MinimumSize = new Size(700, 400);

            txtSearch = new TextBox { Location = new Point(12, 14), Width = 320 };
            // KeyDown, not KeyPress: KeyPress delivers Enter as '\r' (13), not as
            // Keys.Enter, so an `e.KeyCode == Keys.Enter` check against it never fires.
            txtSearch.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    RunSearch();
                }
            };

            btnSearch = new Button { Text = "Search", Location = new Point(340, 12), Size = new Size(80, 26) };
            btnSearch.Click += (s, e) => RunSearch();

            chkOnlyWithCues = new CheckBox
            {
                Text = "Only songs with cue points",
                Location = new Point(440, 16),
                AutoSize = true
            };
            // Each toggle re-runs Populate without a new query, which also clears the ticks.
            chkOnlyWithCues.CheckedChanged += (s, e) => Populate();

            chkOnlyExisting = new CheckBox
            {
                Text = "Hide missing files",
                Location = new Point(640, 16),
                AutoSize = true
            };
            chkOnlyExisting.CheckedChanged += (s, e) => Populate();

            // EditOnEnter lets a single click on the checkbox cell toggle it. The grid is anchored
            // on all four sides so it grows with the form.
            grid = new DataGridView
            {
                Location = new Point(12, 48),
                Size = new Size(876, 400),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,

                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = true,
                EditMode = DataGridViewEditMode.EditOnEnter,
                // No auto-sizing: measuring every row's content on every repopulate is what
                // made checkbox ticks visibly slow to register.
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None,
                ShowCellToolTips = false
            };

            // Double-buffer the grid to eliminate ghosting when repopulating rows.
            typeof(DataGridView).InvokeMember(
                "DoubleBuffered",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty,
                null, grid, new object[] { true });

            // The column order here defines the value order in Populate. The name "rdjSelect" is
            // the key every tick handler looks up.
            grid.Columns.Add(new DataGridViewCheckBoxColumn
            {
                Name = "rdjSelect",
                HeaderText = "",
                Width = 30
            });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjId", HeaderText = "ID", Width = 50, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjArtist", HeaderText = "Artist", Width = 170, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjTitle", HeaderText = "Title", Width = 240, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjDuration", HeaderText = "Length", Width = 60, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjStatus", HeaderText = "Cues", Width = 60, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjCue", HeaderText = "Cue", Width = 75, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjIntro", HeaderText = "Intro", Width = 75, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjHookStart", HeaderText = "Hook Start", Width = 80, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjHookEnd", HeaderText = "Hook End", Width = 80, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjOutro", HeaderText = "Outro", Width = 75, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjSegue", HeaderText = "Segue", Width = 75, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjAdded", HeaderText = "Added", Width = 85, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "rdjPath", HeaderText = "Path", Width = 240, ReadOnly = true });

            grid.KeyDown += (s, e) =>
            {
                // Only Space is handled; every other key keeps the grid's default behaviour.
                if (e.KeyCode != Keys.Space) return;

                // Marks the key handled so the grid does not also act on it.
                e.Handled = true;
                // Each selected row flips on its own, so a mixed selection is inverted row by row
                // rather than all set to one value.
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    if (row.Tag is RadioDjSong song && !song.FileExists) continue;
                    // A null cell value counts as unticked, so the first Space press ticks it.
                    bool ticked = row.Cells["rdjSelect"].Value is bool t && t;
                    row.Cells["rdjSelect"].Value = !ticked;
                }
            };

            btnSelectAll = new Button
            {
                Text = "Select All",
                Location = new Point(12, 458),
                Size = new Size(90, 28),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left
            };
            btnSelectAll.Click += (s, e) => SetAllTicks(true);

            btnSelectNone = new Button
            {
                Text = "Select None",
                Location = new Point(108, 458),
                Size = new Size(90, 28),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left
            };
            btnSelectNone.Click += (s, e) => SetAllTicks(false);

            lblStatus = new Label
            {
                Location = new Point(210, 464),
                AutoSize = true,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left
            };

            btnAdd = new Button
            {
                Text = "Add",
                Location = new Point(700, 458),
                Size = new Size(90, 28),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };

            btnAdd.Click += btnAdd_Click;

            // Cancel closes the dialog through its DialogResult without touching SelectedTargets.
            btnCancel = new Button
            {
                Text = "Cancel",
                Location = new Point(798, 458),
                Size = new Size(90, 28),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                DialogResult = DialogResult.Cancel
            };

            Controls.AddRange(new Control[] { txtSearch, btnSearch, chkOnlyWithCues, chkOnlyExisting, grid, btnSelectAll, btnSelectNone, lblStatus, btnAdd, btnCancel });
            // Enter anywhere on the form runs a search rather than Add.
            AcceptButton = btnSearch;
            CancelButton = btnCancel;
            // Wired last, after every control exists, because the handler searches and then fills
            // the grid.
            Load += RadioDjPicker_Load;
        }
    }
}
