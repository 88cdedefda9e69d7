/*
 * Shows scheduled episodes on a month-by-month calendar grid in a Windows Forms window. The
 * constructor builds the grid, reads the checked rows of the shared All_Metadata.Instance file
 * list into episodeSchedule, then draws the calendar from that dictionary. episodeSchedule is the
 * one piece of state the methods share: AddEpisode and RemoveEpisode change it, and
 * GenerateCalendar reads it. The grid is a snapshot, so every schedule change needs another
 * GenerateCalendar call to appear. The "Add Episode" context menu item opens a small dialog on a
 * day cell, adds the entry and redraws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VisualSegueEditorv2;


namespace VisualSegueEditorv2

{
    public class ScheduleCalendar : Form
    {
        private DataGridView dgvCalendar;
        /// <summary>
        /// Maps each calendar day to the entries covering it. An entry spanning several days is
        /// stored once in each day's list, and each copy carries the full start and stop range. The
        /// grid looks up midnight dates, so a key with any other time part would never be drawn.
        /// </summary>
        private Dictionary<DateTime, List<(string Index, string Title, DateTime StartDate, DateTime StopDate)>> episodeSchedule;
        public All_Metadata allMetadata;
        private IContainer components;
        /// <summary>
        /// Fonts of the month headers and of the cells, made once and shared by every redraw.
        /// </summary>
        private static readonly Font MonthFont = new Font("Segoe UI", 10, FontStyle.Bold);
        private static readonly Font CellFont = new Font("Segoe UI", 9);

        public ScheduleCalendar(All_Metadata allMetadata)
        {
            InitializeComponent();
            InitializeCalendarUI();
            // Must be created before PopulateFromAllMetadata and GenerateCalendar run, because
            // both use it.
            episodeSchedule = new Dictionary<DateTime, List<(string, string, DateTime, DateTime)>>();

            PopulateFromAllMetadata();

            // GenerateCalendar steps back monthsBefore months from its start, so 15 months are
            // drawn. They run from 12 months before the current month to 2 months after it. Only
            // the year and month of DateTime.Today are used.
            GenerateCalendar(DateTime.Today, 15, 12);
        }
        /// <summary>
        /// Shows numberOfMonths months ending with the current one. For example, 3 starts the grid
        /// on the first of the month two months back and passes monthsBefore 0, so no further step
        /// back happens.
        /// </summary>
        private void ShowPreviousMonths(int numberOfMonths)
        {
            DateTime today = DateTime.Today;
            DateTime startMonth = new DateTime(today.Year, today.Month, 1).AddMonths(-numberOfMonths + 1);
            GenerateCalendar(startMonth, numberOfMonths, 0);
        }

        /// <summary>
        /// Each call appends entries without checking for ones already present, so calling it again
        /// adds every row a second time. Problems with individual rows are collected rather than
        /// thrown, so one bad row never stops the others. All of them are reported together in one
        /// message box at the end.
        /// </summary>
        public void PopulateFromAllMetadata()
        {
            if (All_Metadata.Instance == null || All_Metadata.Instance.dataGridView_MAIN_Filelist == null)
            {
                MessageBox.Show("All_Metadata form or its DataGridView is not accessible.", "Error");
                return;
            }

            List<string> skippedEntries = new List<string>();

            Console.Write(All_Metadata.Instance.dataGridView_MAIN_Filelist.Rows.Count);
            foreach (DataGridViewRow row in All_Metadata.Instance.dataGridView_MAIN_Filelist.Rows)
            {
                // Only checked rows are read. The placeholder new row is skipped.
                if (!row.IsNewRow && Convert.ToBoolean(row.Cells["ColumnSelect"].Value))
                {
                    try
                    {
                        string dateFrom = row.Cells["ColumnDateFrom"].Value?.ToString();
                        string dateTo = row.Cells["ColumnDateTo"].Value?.ToString();
                        string filename = row.Cells["_main_Filename"].Value?.ToString();
                        // Only a null title falls back to the filename. An empty title cell stays
                        // empty and the row is skipped as missing data.
                        string title = row.Cells["_main_Title"].Value?.ToString() ?? filename;

                        if (string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo) || string.IsNullOrEmpty(filename) || string.IsNullOrEmpty(title))
                        {
                            skippedEntries.Add("Missing data in row with Filename: " + (filename ?? "Unknown"));
                            continue;
                        }

                        // Both dates must match the exact pattern four-digit year, three-letter
                        // English month abbreviation, two-digit day, separated by hyphens.
                        // Anything else throws FormatException, which is reported below.
                        DateTime startDate = DateTime.ParseExact(dateFrom, "yyyy-MMM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        DateTime stopDate = DateTime.ParseExact(dateTo, "yyyy-MMM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        // Equal start and stop dates are accepted and give a one-day entry.
                        if (startDate > stopDate)
                        {
                            skippedEntries.Add($"Invalid date range in row with Filename: {filename}. Start date ({dateFrom}) is after stop date ({dateTo}).");
                            continue;
                        }

                        AddEpisode(startDate, stopDate, filename, title);
                    }
                    catch (FormatException)
                    {
                        string filename = row.Cells["_main_Filename"].Value?.ToString() ?? "Unknown";
                        skippedEntries.Add("Invalid date format in row with Filename: " + filename + ". Expected YYYY-MMM-DD.");
                    }
                    catch (Exception ex)
                    {
                        string filename = row.Cells["_main_Filename"].Value?.ToString() ?? "Unknown";
                        skippedEntries.Add("Error processing row with Filename: " + filename + ". " + ex.Message);
                    }
                }
            }

            if (skippedEntries.Count > 0)
            {
                MessageBox.Show("The following entries were skipped due to errors:\n\n" + string.Join("\n", skippedEntries), "Invalid Entries");
            }
        }




        private void ScheduleCalendar_Load(object sender, EventArgs e)
        {
            
        }
        private void InitializeCalendarUI()
        {
            this.Text = "Radio Episode Calendar";
            this.Size = new Size(1000, 800);

            // AllCells row sizing lets a row grow to fit a day cell holding the day number plus
            // several title lines.
            dgvCalendar = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells,
                AllowUserToAddRows = false,
                AllowUserToResizeRows = true,
                RowHeadersVisible = false,
                BackgroundColor = Color.White
            };
            dgvCalendar.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;

            // The menu item works on whichever cell is current when it is clicked, not on a cell
            // passed to it.
            ContextMenuStrip contextMenu = new ContextMenuStrip();
            ToolStripMenuItem addEpisodeMenuItem = new ToolStripMenuItem("Add Episode");
            addEpisodeMenuItem.Click += AddEpisode_Click;
            contextMenu.Items.Add(addEpisodeMenuItem);
            dgvCalendar.ContextMenuStrip = contextMenu;

            this.Controls.Add(dgvCalendar);
        }

        private void AddEpisode_Click(object sender, EventArgs e)
        {
            if (dgvCalendar.CurrentCell != null)
            {
                int columnIndex = dgvCalendar.CurrentCell.ColumnIndex;
                int rowIndex = dgvCalendar.CurrentCell.RowIndex;

                // Only real day cells carry a DateTime Tag. The month header row, the Week column
                // and the blank padding cells are ignored, so nothing opens for them.
                if (dgvCalendar.Rows[rowIndex].Cells[columnIndex].Tag is DateTime selectedDate)
                {
                    Form addEpisodeForm = new Form
                    {
                        Text = "Add Episode",
                        Size = new Size(300, 200),
                        StartPosition = FormStartPosition.CenterParent
                    };

                    try
                    {
                        // The suggested index is the current time to the second, so two dialogs
                        // opened within the same second suggest the same index.
                        TextBox txtIndex = new TextBox { Location = new Point(10, 10), Width = 260, Text = $"Episode_{DateTime.Now:yyyyMMddHHmmss}" };
                        TextBox txtTitle = new TextBox { Location = new Point(10, 40), Width = 260 };
                        DateTimePicker dtpStart = new DateTimePicker { Location = new Point(10, 70), Width = 260, Value = selectedDate, Format = DateTimePickerFormat.Short };
                        DateTimePicker dtpStop = new DateTimePicker { Location = new Point(10, 100), Width = 260, Value = selectedDate, Format = DateTimePickerFormat.Short };
                        Button okButton = new Button { Text = "OK", Location = new Point(10, 130), Width = 100 };
                        Button cancelButton = new Button { Text = "Cancel", Location = new Point(120, 130), Width = 100 };

                        okButton.Click += (s, ev) =>
                        {
                            // On invalid input the dialog stays open so the user can correct it.
                            if (!string.IsNullOrEmpty(txtIndex.Text) && !string.IsNullOrEmpty(txtTitle.Text) && dtpStart.Value <= dtpStop.Value)
                            {
                                AddEpisode(dtpStart.Value, dtpStop.Value, txtIndex.Text, txtTitle.Text);
                                // Redraws with the constructor's default 15-month range, whatever
                                // range was on screen before.
                                GenerateCalendar(DateTime.Today, 15, 12);
                                addEpisodeForm.DialogResult = DialogResult.OK;
                                addEpisodeForm.Close();
                            }
                            else
                            {
                                MessageBox.Show("Please fill in all fields and ensure the start date is not after the stop date.", "Invalid Input");
                            }
                        };
                        cancelButton.Click += (s, ev) =>
                        {
                            addEpisodeForm.Close();
                        };

                        addEpisodeForm.Controls.AddRange(new Control[] { txtIndex, txtTitle, dtpStart, dtpStop, okButton, cancelButton });
                        addEpisodeForm.ShowDialog();
                    }
                    finally
                    {
                        // A form shown with ShowDialog is not disposed when it closes, so it is
                        // disposed here explicitly.
                        addEpisodeForm?.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Walks the inclusive range one day at a time, adding a copy of the entry under each day.
        /// For example, a start on the 1st and a stop on the 3rd adds three copies. If start is
        /// after stop, nothing is added. Every key keeps startDate's time of day.
        /// </summary>
        public void AddEpisode(DateTime startDate, DateTime stopDate, string index, string title)
        {
            for (DateTime currentDate = startDate; currentDate <= stopDate; currentDate = currentDate.AddDays(1))
            {
                if (!episodeSchedule.ContainsKey(currentDate))
                {
                    episodeSchedule[currentDate] = new List<(string, string, DateTime, DateTime)>();
                }
                episodeSchedule[currentDate].Add((index, title, startDate, stopDate));
            }
        }

        /// <summary>
        /// Removes matching entries from the given day only. Other days of the same multi-day entry
        /// keep their copies. An emptied list is removed so that the key no longer exists.
        /// </summary>
        public void RemoveEpisode(DateTime date, string index)
        {
            if (episodeSchedule.ContainsKey(date))
            {
                episodeSchedule[date].RemoveAll(e => e.Index == index);
                if (episodeSchedule[date].Count == 0)
                {
                    episodeSchedule.Remove(date);
                }
            }
        }

        private void GenerateCalendar(DateTime startMonth, int numberOfMonths, int monthsBefore)
        {
            // Every call rebuilds the whole grid, so the grid must be redrawn after schedule
            // changes. The current cell is let go first: under Mono, clearing the columns while a
            // day cell is being edited throws.
            dgvCalendar.CurrentCell = null;
            dgvCalendar.Columns.Clear();
            dgvCalendar.Rows.Clear();

            // Add the "Week" column and set its width
            dgvCalendar.Columns.Add("Week", "Week");
            dgvCalendar.Columns[0].Width = 150; // Width of the week column
            dgvCalendar.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;

            // Add days of the week columns
            string[] dayNames = { "Mon", "Tues", "Wed", "Thu", "Fri", "Sat", "Sun" };
            for (int i = 0; i < 7; i++)
            {
                dgvCalendar.Columns.Add($"Day{i}", dayNames[i]);
                dgvCalendar.Columns[i + 1].SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // Only the year and month of currentMonth are used below, so the day it carries does
            // not matter.
            DateTime currentMonth = startMonth.AddMonths(-monthsBefore);

            for (int monthIndex = 0; monthIndex < numberOfMonths; monthIndex++)
            {
                // Each month begins with a header row, whose seven day cells are shaded gray.
                int monthRowIndex = dgvCalendar.Rows.Add();
                dgvCalendar.Rows[monthRowIndex].Cells[0].Value = currentMonth.ToString("MMMM yyyy");
                dgvCalendar.Rows[monthRowIndex].Cells[0].Style.Font = MonthFont;

                for (int col = 1; col < 8; col++)
                {
                    dgvCalendar.Rows[monthRowIndex].Cells[col].Style.BackColor = Color.LightGray;
                    dgvCalendar.Rows[monthRowIndex].Cells[col].Style.Alignment = DataGridViewContentAlignment.TopLeft;
                }

                int daysInMonth = DateTime.DaysInMonth(currentMonth.Year, currentMonth.Month);
                DateTime firstOfMonth = new DateTime(currentMonth.Year, currentMonth.Month, 1);
                // DayOfWeek counts Sunday as 0, and the shift turns that into Monday 0 through
                // Sunday 6. For example, a month starting on Wednesday gives (3 + 6) % 7 = 2, so
                // day 1 lands in the third day column.
                int startColumn = (int)(firstOfMonth.DayOfWeek + 6) % 7; // Monday = 0

                int day = 1;
                // Each pass adds one week row and fills up to seven days. The loop stops once the
                // last day of the month is placed.
                while (day <= daysInMonth)
                {
                    int weekRow = dgvCalendar.Rows.Add();
                    DataGridViewRow weekRowData = dgvCalendar.Rows[weekRow];

                    // Add week number to the week row in the "Week" column
                    string weekLabel = (day == 1) ? $"Week {GetWeekOfMonth(firstOfMonth)}" : ""; // Show only on the first row of each month
                    weekRowData.Cells[0].Value = weekLabel;
                    weekRowData.Cells[0].Style.Alignment = DataGridViewContentAlignment.TopLeft;

                    for (int col = 0; col < 7; col++) // Only 7 days in the week
                    {
                        // Leading blanks fill the first row before startColumn, and trailing
                        // blanks fill the last row after the month ends. These cells get no Tag.
                        if (day > daysInMonth || (day == 1 && col < startColumn))
                        {
                            weekRowData.Cells[col + 1].Style.BackColor = Color.LightGray;
                            weekRowData.Cells[col + 1].Style.Alignment = DataGridViewContentAlignment.TopLeft;
                        }
                        else
                        {
                            DateTime currentDate = new DateTime(currentMonth.Year, currentMonth.Month, day);

                            weekRowData.Cells[col + 1].Tag = currentDate;
                            // The trailing newline puts each scheduled title, bulleted, on its own
                            // line under the day number.
                            weekRowData.Cells[col + 1].Value = $"{day}\n";
                            weekRowData.Cells[col + 1].Style.Alignment = DataGridViewContentAlignment.TopLeft;

                            if (episodeSchedule.ContainsKey(currentDate))
                            {
                                string episodeInfo = string.Join("\n", episodeSchedule[currentDate].Select(e => $"• {e.Title}"));
                                weekRowData.Cells[col + 1].Value += episodeInfo;
                            }

                            day++;
                        }
                    }
                }

                currentMonth = currentMonth.AddMonths(1);
            }

            // Set global cell style for better readability
            dgvCalendar.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvCalendar.DefaultCellStyle.Font = CellFont;
            dgvCalendar.DefaultCellStyle.Padding = new Padding(2, 2, 2, 2);
        }
        /// <summary>
        /// Returns the Monday-based week row a date falls in within its month. For example, if the
        /// month starts on Sunday (shifted value 6), day 2 gives (2 + 6 - 1) / 7 + 1 = 2, because
        /// Monday the 2nd starts the second row.
        /// </summary>
        private int GetWeekOfMonth(DateTime date)
        {
            DateTime firstOfMonth = new DateTime(date.Year, date.Month, 1);
            int day = date.Day;
            int startDayOfWeek = (int)firstOfMonth.DayOfWeek;
            startDayOfWeek = (startDayOfWeek + 6) % 7; // Monday = 0
            return ((day + startDayOfWeek - 1) / 7) + 1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs before InitializeCalendarUI, which then replaces the caption and size set here with
        /// its own.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Name = "ScheduleCalendar";
            this.Text = "ScheduleCalendar - Please wait while it loads";
            this.Load += new EventHandler(ScheduleCalendar_Load);
            this.ResumeLayout(false);
        }
    }
}
