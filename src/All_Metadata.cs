using System;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Lists every APE item of the file in Global.fileformetadata, and opens the schedule
    /// calendar for the ticked rows of the main file list.
    /// </summary>
    public class All_Metadata : Form
    {
        private readonly DataGridView gridItems = new DataGridView();
        private readonly Button buttonCalendar = new Button();

        /// <summary>
        /// The main window, whose file list the schedule calendar reads.
        /// </summary>
        public static Form1 Instance => Form1.Instance;

        public All_Metadata()
        {
            Text = "Metadata - " + System.IO.Path.GetFileName(Global.fileformetadata);
            Size = new Size(700, 500);
            StartPosition = FormStartPosition.CenterParent;

            buttonCalendar.Text = "Schedule Calendar...";
            buttonCalendar.Dock = DockStyle.Bottom;
            buttonCalendar.Click += (s, e) => new ScheduleCalendar(this).ShowDialog(this);

            gridItems.Dock = DockStyle.Fill;
            gridItems.ReadOnly = true;
            gridItems.AllowUserToAddRows = false;
            gridItems.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridItems.Columns.Add("Name", "Name");
            gridItems.Columns.Add("Value", "Value");
            Controls.Add(gridItems);
            Controls.Add(buttonCalendar);

            var tag = new APETag.TAPETag();
            if (tag.ReadFromFile(Global.fileformetadata) > 2)
            {
                foreach (APETag.RField field in tag.Fields)
                    gridItems.Rows.Add(field.Name, System.Text.Encoding.UTF8.GetString(field.Value ?? new byte[0]));
            }
        }
    }
}
