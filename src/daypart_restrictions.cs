/*
 * Edits daypart templates kept in a local SQLite file, through a Windows Forms dialog with two tab
 * pages. The constructor builds the connection string and then makes sure the Templates_61 table
 * exists. The table has one row per template and one integer column per weekday-hour cell, so the
 * table is in place before the Load event fills the template dropdown. The load button reads the
 * chosen item's id and type, switches tabs, and reads that row back. The two save handlers each
 * take the name from their own text box. That name decides between updating an existing row and
 * inserting a new one, and a modal prompt supplies a name when the box is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Data.Common;

namespace VisualSegueEditorv2
{
    public partial class daypart_restrictions : Form
    {
        /// <summary>
        /// Set once in the constructor and readonly afterwards. InitializeDatabase opens a fresh
        /// connection from it and closes it again, so the form holds no open connection between
        /// calls.
        /// </summary>
        private readonly string _connectionString;
        /// <summary>
        /// Container for designer-created components such as toolTip1. A Form's Dispose override
        /// uses it to release those components.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Holds the two pages. Once tabPage1 is removed on load, positions in its TabPages
        /// collection refer only to the pages still attached.
        /// </summary>
        private TabControl tabControl1;
        /// <summary>
        /// Removed from tabControl1 during Load. The field still holds the page object, so controls
        /// on it can still be reached from this class after removal.
        /// </summary>
        private TabPage tabPage1;
        private Label label28;
        private ComboBox comboBoxTemplates;
        private Label label26;
        private Label label25;
        private CheckBox checkBoxActiveV6Below;
        private TextBox textBoxSunTo;
        private TextBox textBoxSunFrom;
        private TextBox textBoxSatTo;
        private TextBox textBoxSatFrom;
        private TextBox textBoxFriTo;
        private TextBox textBoxFriFrom;
        private TextBox textBoxThuTo;
        private TextBox textBoxThuFrom;
        private TextBox textBoxWedTo;
        private TextBox textBoxWedFrom;
        private TextBox textBoxTueTo;
        private TextBox textBoxTueFrom;
        private TextBox textBoxMonTo;
        private TextBox textBoxMonFrom;
        private TabPage tabPage2;
        private CheckBox checkBoxActiveV61Above;
        private Label label1;
        /// <summary>
        /// Each checkBox_Dn_Hmm field carries the same suffix as a column in Templates_61; for
        /// example checkBox_D6_H23 pairs by name with D6_H23. There are 7 × 24 = 168 of them, one
        /// for each D0..D6 and H00..H23 combination, declared in interleaved rather than sorted
        /// order.
        /// </summary>
        private CheckBox checkBox_D6_H23;
        private CheckBox checkBox_D0_H00;
        private CheckBox checkBox_D6_H22;
        private Label label2;
        private CheckBox checkBox_D6_H21;
        private Label label4;
        private CheckBox checkBox_D6_H20;
        private Label label3;
        private CheckBox checkBox_D6_H19;
        private Label label8;
        private CheckBox checkBox_D6_H18;
        private Label label7;
        private CheckBox checkBox_D6_H17;
        private Label label6;
        private CheckBox checkBox_D6_H16;
        private Label label5;
        private CheckBox checkBox_D6_H15;
        private Label label16;
        private CheckBox checkBox_D6_H14;
        private Label label15;
        private CheckBox checkBox_D6_H13;
        private Label label14;
        private CheckBox checkBox_D6_H12;
        private Label label13;
        private CheckBox checkBox_D6_H11;
        private Label label12;
        private CheckBox checkBox_D6_H10;
        private Label label11;
        private CheckBox checkBox_D6_H09;
        private Label label10;
        private CheckBox checkBox_D6_H08;
        private Label label9;
        private CheckBox checkBox_D6_H07;
        private Label label24;
        private CheckBox checkBox_D6_H06;
        private Label label23;
        private CheckBox checkBox_D6_H05;
        private Label label22;
        private CheckBox checkBox_D6_H04;
        private Label label21;
        private CheckBox checkBox_D6_H03;
        private Label label20;
        private CheckBox checkBox_D6_H02;
        private Label label19;
        private CheckBox checkBox_D6_H01;
        private Label label18;
        private CheckBox checkBox_D6_H00;
        private Label label17;
        private CheckBox checkBox_D5_H23;
        private CheckBox checkBox_D0_H01;
        private CheckBox checkBox_D5_H22;
        private CheckBox checkBox_D0_H02;
        private CheckBox checkBox_D5_H21;
        private CheckBox checkBox_D0_H03;
        private CheckBox checkBox_D5_H20;
        private CheckBox checkBox_D0_H04;
        private CheckBox checkBox_D5_H19;
        private CheckBox checkBox_D0_H05;
        private CheckBox checkBox_D5_H18;
        private CheckBox checkBox_D0_H06;
        private CheckBox checkBox_D5_H17;
        private CheckBox checkBox_D0_H07;
        private CheckBox checkBox_D5_H16;
        private CheckBox checkBox_D0_H08;
        private CheckBox checkBox_D5_H15;
        private CheckBox checkBox_D0_H09;
        private CheckBox checkBox_D5_H14;
        private CheckBox checkBox_D0_H10;
        private CheckBox checkBox_D5_H13;
        private CheckBox checkBox_D0_H11;
        private CheckBox checkBox_D5_H12;
        private CheckBox checkBox_D0_H12;
        private CheckBox checkBox_D5_H11;
        private CheckBox checkBox_D0_H13;
        private CheckBox checkBox_D5_H10;
        private CheckBox checkBox_D0_H14;
        private CheckBox checkBox_D5_H09;
        private CheckBox checkBox_D0_H15;
        private CheckBox checkBox_D5_H08;
        private CheckBox checkBox_D0_H16;
        private CheckBox checkBox_D5_H07;
        private CheckBox checkBox_D0_H17;
        private CheckBox checkBox_D5_H06;
        private CheckBox checkBox_D0_H18;
        private CheckBox checkBox_D5_H05;
        private CheckBox checkBox_D0_H19;
        private CheckBox checkBox_D5_H04;
        private CheckBox checkBox_D0_H20;
        private CheckBox checkBox_D5_H03;
        private CheckBox checkBox_D0_H21;
        private CheckBox checkBox_D5_H02;
        private CheckBox checkBox_D0_H22;
        private CheckBox checkBox_D5_H01;
        private CheckBox checkBox_D0_H23;
        private CheckBox checkBox_D5_H00;
        private CheckBox checkBox_D1_H00;
        private CheckBox checkBox_D4_H23;
        private CheckBox checkBox_D1_H01;
        private CheckBox checkBox_D4_H22;
        private CheckBox checkBox_D1_H02;
        private CheckBox checkBox_D4_H21;
        private CheckBox checkBox_D1_H03;
        private CheckBox checkBox_D4_H20;
        private CheckBox checkBox_D1_H04;
        private CheckBox checkBox_D4_H19;
        private CheckBox checkBox_D1_H05;
        private CheckBox checkBox_D4_H18;
        private CheckBox checkBox_D1_H06;
        private CheckBox checkBox_D4_H17;
        private CheckBox checkBox_D1_H07;
        private CheckBox checkBox_D4_H16;
        private CheckBox checkBox_D1_H08;
        private CheckBox checkBox_D4_H15;
        private CheckBox checkBox_D1_H09;
        private CheckBox checkBox_D4_H14;
        private CheckBox checkBox_D1_H10;
        private CheckBox checkBox_D4_H13;
        private CheckBox checkBox_D1_H11;
        private CheckBox checkBox_D4_H12;
        private CheckBox checkBox_D1_H12;
        private CheckBox checkBox_D4_H11;
        private CheckBox checkBox_D1_H13;
        private CheckBox checkBox_D4_H10;
        private CheckBox checkBox_D1_H14;
        private CheckBox checkBox_D4_H09;
        private CheckBox checkBox_D1_H15;
        private CheckBox checkBox_D4_H08;
        private CheckBox checkBox_D1_H16;
        private CheckBox checkBox_D4_H07;
        private CheckBox checkBox_D1_H17;
        private CheckBox checkBox_D4_H06;
        private CheckBox checkBox_D1_H18;
        private CheckBox checkBox_D4_H05;
        private CheckBox checkBox_D1_H19;
        private CheckBox checkBox_D4_H04;
        private CheckBox checkBox_D1_H20;
        private CheckBox checkBox_D4_H03;
        private CheckBox checkBox_D1_H21;
        private CheckBox checkBox_D4_H02;
        private CheckBox checkBox_D1_H22;
        private CheckBox checkBox_D4_H01;
        private CheckBox checkBox_D1_H23;
        private CheckBox checkBox_D4_H00;
        private CheckBox checkBox_D2_H00;
        private CheckBox checkBox_D3_H23;
        private CheckBox checkBox_D2_H01;
        private CheckBox checkBox_D3_H22;
        private CheckBox checkBox_D2_H02;
        private CheckBox checkBox_D3_H21;
        private CheckBox checkBox_D2_H03;
        private CheckBox checkBox_D3_H20;
        private CheckBox checkBox_D2_H04;
        private CheckBox checkBox_D3_H19;
        private CheckBox checkBox_D2_H05;
        private CheckBox checkBox_D3_H18;
        private CheckBox checkBox_D2_H06;
        private CheckBox checkBox_D3_H17;
        private CheckBox checkBox_D2_H07;
        private CheckBox checkBox_D3_H16;
        private CheckBox checkBox_D2_H08;
        private CheckBox checkBox_D3_H15;
        private CheckBox checkBox_D2_H09;
        private CheckBox checkBox_D3_H14;
        private CheckBox checkBox_D2_H10;
        private CheckBox checkBox_D3_H13;
        private CheckBox checkBox_D2_H11;
        private CheckBox checkBox_D3_H12;
        private CheckBox checkBox_D2_H12;
        private CheckBox checkBox_D3_H11;
        private CheckBox checkBox_D2_H13;
        private CheckBox checkBox_D3_H10;
        private CheckBox checkBox_D2_H14;
        private CheckBox checkBox_D3_H09;
        private CheckBox checkBox_D2_H15;
        private CheckBox checkBox_D3_H08;
        private CheckBox checkBox_D2_H16;
        private CheckBox checkBox_D3_H07;
        private CheckBox checkBox_D2_H17;
        private CheckBox checkBox_D3_H06;
        private CheckBox checkBox_D2_H18;
        private CheckBox checkBox_D3_H05;
        private CheckBox checkBox_D2_H19;
        private CheckBox checkBox_D3_H04;
        private CheckBox checkBox_D2_H20;
        private CheckBox checkBox_D3_H03;
        private CheckBox checkBox_D2_H21;
        private CheckBox checkBox_D3_H02;
        private CheckBox checkBox_D2_H22;
        private CheckBox checkBox_D3_H01;
        private CheckBox checkBox_D2_H23;
        private CheckBox checkBox_D3_H00;
        /// <summary>
        /// This is a DateTimePicker despite its textBox prefix, so it exposes Value rather than
        /// free text. textBoxDateRangeFrom below is the same.
        /// </summary>
        private DateTimePicker textBoxDateRangeTo;
        private Label labelTimeFrom;
        private Label labelTimeTo;
        private Label label30;
        private Label label29;
        private TextBox textBoxTimeTo;
        private ToolTip toolTip1;
        private TextBox textBoxTimeFrom;
        private Button button4;
        private Button button3;
        /// <summary>
        /// One active flag per weekday, matching the seven day-flag columns MonActive through
        /// SunActive in the table.
        /// </summary>
        private CheckBox checkBox_Sunday_Active;
        private CheckBox checkBox_Saturday_Active;
        private CheckBox checkBox_Friday_Active;
        private CheckBox checkBox_Thursday_Active;
        private CheckBox checkBox_Wednesday_Active;
        private CheckBox checkBox_Tuesday_Active;
        private CheckBox checkBox_Monday_Active;
        private DateTimePicker textBoxDateRangeFrom;
        private Button buttonSaveTemplate;
        private Button buttonTemplateNew;
        private Button button6;
        private Button button1;
        private Button button2;
        private Button button5;
        private ComboBox comboBox1;
        private Label label31;
        /// <summary>
        /// Holds the template name that buttonSaveTemplate_Click saves under. Its text at click
        /// time, not the dropdown selection, decides update versus insert.
        /// </summary>
        private TextBox textBox2;
        private Label label27;
        /// <summary>
        /// Holds the template name that buttonSaveTemplate61Above_Click saves under. It plays the
        /// same role as textBox2 in the other handler.
        /// </summary>
        private TextBox textBoxTemplateName6Plus;
        private Button button7;
        private Button button8;
        private Button buttonTemplateDelete;
        private Button buttonTemplateLoad;

        /// <summary>
        /// Builds the database access state for the form. The order of steps matters: controls
        /// first, then the path and connection string, then the schema.
        /// </summary>
        public daypart_restrictions()
        {
            // Must run first, because the designer-created controls are all null until this call
            // creates them.
            InitializeComponent();
            // The file name is fixed, so every instance of this form uses the same database file
            // at the path AppPaths resolves.
            string databasePath = AppPaths.DatabaseFile("dptemplate.db");
            Global.ShowDebug("Database Path: " + databasePath);
            // Version=3 asks System.Data.SQLite for the SQLite 3 file format. The path is inserted
            // into the string as it is, without quoting.
            _connectionString = $"Data Source={databasePath};Version=3;";
            // Runs during construction, before the Load event. PopulateTemplateDropdown(0) in the
            // Load handler therefore queries a table that already exists, even on a first run with
            // no database file yet.
            InitializeDatabase();
        }

        /// <summary>
        /// Handles the form's Load event. It fixes which page shows and fills the dropdown once,
        /// before the user can press any button.
        /// </summary>
        private void daypart_restrictions_Load(object sender, EventArgs e)
        {
            // One page is removed as soon as the form loads, which leaves only the other tab
            // visible and shifts the remaining pages down by one index. The kept page is selected
            // first, because Mono leaves the remaining page hidden when the selected one goes.
            tabControl1.SelectedTab = tabPage2;
            // After this line tabPage2 is the only page in tabControl1.TabPages and sits at index
            // 0.
            tabControl1.TabPages.Remove(tabPage1);
            // 0 lists every template without reselecting a typed name; only 1 reselects it.
            PopulateTemplateDropdown(0);
        }

        // -------------------------------
        // DATABASE INITIALIZATION
        // -------------------------------
        private void InitializeDatabase()
        {
            // With System.Data.SQLite's default settings, Open creates an empty database file if
            // none exists at the path. The using block closes the connection when the statement
            // finishes, even if it throws.
            using (var conn = new SQLiteConnection(_connectionString))
            {
                conn.Open();

                // IF NOT EXISTS makes this safe to run on every construction, but it never alters
                // a table that is already there. A column added to this text reaches only newly
                // created files; an existing file keeps its old column set. The table has 180
                // columns: Id, TemplateName, StartDate, StopDate, seven day flags, TemplateActive
                // and 168 hour cells (7 days × 24 hours). Every flag and cell defaults to 0, so an
                // insert that omits a cell stores 0 for it. Dates are stored as TEXT.
                string sql = @"
            CREATE TABLE IF NOT EXISTS Templates_61 (

            Id INTEGER PRIMARY KEY AUTOINCREMENT,
            TemplateName TEXT NOT NULL,
            StartDate TEXT,
            StopDate TEXT,
            MonActive INTEGER NOT NULL DEFAULT 0,
            TueActive INTEGER NOT NULL DEFAULT 0,
            WedActive INTEGER NOT NULL DEFAULT 0,
            ThuActive INTEGER NOT NULL DEFAULT 0,
            FriActive INTEGER NOT NULL DEFAULT 0,
            SatActive INTEGER NOT NULL DEFAULT 0,
            SunActive INTEGER NOT NULL DEFAULT 0,        
            TemplateActive INTEGER NOT NULL DEFAULT 0,
  
            D0_H00 INTEGER NOT NULL DEFAULT 0,
            D0_H01 INTEGER NOT NULL DEFAULT 0,
            D0_H02 INTEGER NOT NULL DEFAULT 0,
            D0_H03 INTEGER NOT NULL DEFAULT 0,
            D0_H04 INTEGER NOT NULL DEFAULT 0,
            D0_H05 INTEGER NOT NULL DEFAULT 0,
            D0_H06 INTEGER NOT NULL DEFAULT 0,
            D0_H07 INTEGER NOT NULL DEFAULT 0,
            D0_H08 INTEGER NOT NULL DEFAULT 0,
            D0_H09 INTEGER NOT NULL DEFAULT 0,
            D0_H10 INTEGER NOT NULL DEFAULT 0,
            D0_H11 INTEGER NOT NULL DEFAULT 0,
            D0_H12 INTEGER NOT NULL DEFAULT 0,
            D0_H13 INTEGER NOT NULL DEFAULT 0,
            D0_H14 INTEGER NOT NULL DEFAULT 0,
            D0_H15 INTEGER NOT NULL DEFAULT 0,
            D0_H16 INTEGER NOT NULL DEFAULT 0,
            D0_H17 INTEGER NOT NULL DEFAULT 0,
            D0_H18 INTEGER NOT NULL DEFAULT 0,
            D0_H19 INTEGER NOT NULL DEFAULT 0,
            D0_H20 INTEGER NOT NULL DEFAULT 0,
            D0_H21 INTEGER NOT NULL DEFAULT 0,
            D0_H22 INTEGER NOT NULL DEFAULT 0,
            D0_H23 INTEGER NOT NULL DEFAULT 0,

            D1_H00 INTEGER NOT NULL DEFAULT 0,
            D1_H01 INTEGER NOT NULL DEFAULT 0,
            D1_H02 INTEGER NOT NULL DEFAULT 0,
            D1_H03 INTEGER NOT NULL DEFAULT 0,
            D1_H04 INTEGER NOT NULL DEFAULT 0,
            D1_H05 INTEGER NOT NULL DEFAULT 0,
            D1_H06 INTEGER NOT NULL DEFAULT 0,
            D1_H07 INTEGER NOT NULL DEFAULT 0,
            D1_H08 INTEGER NOT NULL DEFAULT 0,
            D1_H09 INTEGER NOT NULL DEFAULT 0,
            D1_H10 INTEGER NOT NULL DEFAULT 0,
            D1_H11 INTEGER NOT NULL DEFAULT 0,
            D1_H12 INTEGER NOT NULL DEFAULT 0,
            D1_H13 INTEGER NOT NULL DEFAULT 0,
            D1_H14 INTEGER NOT NULL DEFAULT 0,
            D1_H15 INTEGER NOT NULL DEFAULT 0,
            D1_H16 INTEGER NOT NULL DEFAULT 0,
            D1_H17 INTEGER NOT NULL DEFAULT 0,
            D1_H18 INTEGER NOT NULL DEFAULT 0,
            D1_H19 INTEGER NOT NULL DEFAULT 0,
            D1_H20 INTEGER NOT NULL DEFAULT 0,
            D1_H21 INTEGER NOT NULL DEFAULT 0,
            D1_H22 INTEGER NOT NULL DEFAULT 0,
            D1_H23 INTEGER NOT NULL DEFAULT 0,

            D2_H00 INTEGER NOT NULL DEFAULT 0,
            D2_H01 INTEGER NOT NULL DEFAULT 0,
            D2_H02 INTEGER NOT NULL DEFAULT 0,
            D2_H03 INTEGER NOT NULL DEFAULT 0,
            D2_H04 INTEGER NOT NULL DEFAULT 0,
            D2_H05 INTEGER NOT NULL DEFAULT 0,
            D2_H06 INTEGER NOT NULL DEFAULT 0,
            D2_H07 INTEGER NOT NULL DEFAULT 0,
            D2_H08 INTEGER NOT NULL DEFAULT 0,
            D2_H09 INTEGER NOT NULL DEFAULT 0,
            D2_H10 INTEGER NOT NULL DEFAULT 0,
            D2_H11 INTEGER NOT NULL DEFAULT 0,
            D2_H12 INTEGER NOT NULL DEFAULT 0,
            D2_H13 INTEGER NOT NULL DEFAULT 0,
            D2_H14 INTEGER NOT NULL DEFAULT 0,
            D2_H15 INTEGER NOT NULL DEFAULT 0,
            D2_H16 INTEGER NOT NULL DEFAULT 0,
            D2_H17 INTEGER NOT NULL DEFAULT 0,
            D2_H18 INTEGER NOT NULL DEFAULT 0,
            D2_H19 INTEGER NOT NULL DEFAULT 0,
            D2_H20 INTEGER NOT NULL DEFAULT 0,
            D2_H21 INTEGER NOT NULL DEFAULT 0,
            D2_H22 INTEGER NOT NULL DEFAULT 0,
            D2_H23 INTEGER NOT NULL DEFAULT 0,

            D3_H00 INTEGER NOT NULL DEFAULT 0,
            D3_H01 INTEGER NOT NULL DEFAULT 0,
            D3_H02 INTEGER NOT NULL DEFAULT 0,
            D3_H03 INTEGER NOT NULL DEFAULT 0,
            D3_H04 INTEGER NOT NULL DEFAULT 0,
            D3_H05 INTEGER NOT NULL DEFAULT 0,
            D3_H06 INTEGER NOT NULL DEFAULT 0,
            D3_H07 INTEGER NOT NULL DEFAULT 0,
            D3_H08 INTEGER NOT NULL DEFAULT 0,
            D3_H09 INTEGER NOT NULL DEFAULT 0,
            D3_H10 INTEGER NOT NULL DEFAULT 0,
            D3_H11 INTEGER NOT NULL DEFAULT 0,
            D3_H12 INTEGER NOT NULL DEFAULT 0,
            D3_H13 INTEGER NOT NULL DEFAULT 0,
            D3_H14 INTEGER NOT NULL DEFAULT 0,
            D3_H15 INTEGER NOT NULL DEFAULT 0,
            D3_H16 INTEGER NOT NULL DEFAULT 0,
            D3_H17 INTEGER NOT NULL DEFAULT 0,
            D3_H18 INTEGER NOT NULL DEFAULT 0,
            D3_H19 INTEGER NOT NULL DEFAULT 0,
            D3_H20 INTEGER NOT NULL DEFAULT 0,
            D3_H21 INTEGER NOT NULL DEFAULT 0,
            D3_H22 INTEGER NOT NULL DEFAULT 0,
            D3_H23 INTEGER NOT NULL DEFAULT 0,

            D4_H00 INTEGER NOT NULL DEFAULT 0,
            D4_H01 INTEGER NOT NULL DEFAULT 0,
            D4_H02 INTEGER NOT NULL DEFAULT 0,
            D4_H03 INTEGER NOT NULL DEFAULT 0,
            D4_H04 INTEGER NOT NULL DEFAULT 0,
            D4_H05 INTEGER NOT NULL DEFAULT 0,
            D4_H06 INTEGER NOT NULL DEFAULT 0,
            D4_H07 INTEGER NOT NULL DEFAULT 0,
            D4_H08 INTEGER NOT NULL DEFAULT 0,
            D4_H09 INTEGER NOT NULL DEFAULT 0,
            D4_H10 INTEGER NOT NULL DEFAULT 0,
            D4_H11 INTEGER NOT NULL DEFAULT 0,
            D4_H12 INTEGER NOT NULL DEFAULT 0,
            D4_H13 INTEGER NOT NULL DEFAULT 0,
            D4_H14 INTEGER NOT NULL DEFAULT 0,
            D4_H15 INTEGER NOT NULL DEFAULT 0,
            D4_H16 INTEGER NOT NULL DEFAULT 0,
            D4_H17 INTEGER NOT NULL DEFAULT 0,
            D4_H18 INTEGER NOT NULL DEFAULT 0,
            D4_H19 INTEGER NOT NULL DEFAULT 0,
            D4_H20 INTEGER NOT NULL DEFAULT 0,
            D4_H21 INTEGER NOT NULL DEFAULT 0,
            D4_H22 INTEGER NOT NULL DEFAULT 0,
            D4_H23 INTEGER NOT NULL DEFAULT 0,

            D5_H00 INTEGER NOT NULL DEFAULT 0,
            D5_H01 INTEGER NOT NULL DEFAULT 0,
            D5_H02 INTEGER NOT NULL DEFAULT 0,
            D5_H03 INTEGER NOT NULL DEFAULT 0,
            D5_H04 INTEGER NOT NULL DEFAULT 0,
            D5_H05 INTEGER NOT NULL DEFAULT 0,
            D5_H06 INTEGER NOT NULL DEFAULT 0,
            D5_H07 INTEGER NOT NULL DEFAULT 0,
            D5_H08 INTEGER NOT NULL DEFAULT 0,
            D5_H09 INTEGER NOT NULL DEFAULT 0,
            D5_H10 INTEGER NOT NULL DEFAULT 0,
            D5_H11 INTEGER NOT NULL DEFAULT 0,
            D5_H12 INTEGER NOT NULL DEFAULT 0,
            D5_H13 INTEGER NOT NULL DEFAULT 0,
            D5_H14 INTEGER NOT NULL DEFAULT 0,
            D5_H15 INTEGER NOT NULL DEFAULT 0,
            D5_H16 INTEGER NOT NULL DEFAULT 0,
            D5_H17 INTEGER NOT NULL DEFAULT 0,
            D5_H18 INTEGER NOT NULL DEFAULT 0,
            D5_H19 INTEGER NOT NULL DEFAULT 0,
            D5_H20 INTEGER NOT NULL DEFAULT 0,
            D5_H21 INTEGER NOT NULL DEFAULT 0,
            D5_H22 INTEGER NOT NULL DEFAULT 0,
            D5_H23 INTEGER NOT NULL DEFAULT 0,
    
            D6_H00 INTEGER NOT NULL DEFAULT 0,
            D6_H01 INTEGER NOT NULL DEFAULT 0,
            D6_H02 INTEGER NOT NULL DEFAULT 0,
            D6_H03 INTEGER NOT NULL DEFAULT 0,
            D6_H04 INTEGER NOT NULL DEFAULT 0,
            D6_H05 INTEGER NOT NULL DEFAULT 0,
            D6_H06 INTEGER NOT NULL DEFAULT 0,
            D6_H07 INTEGER NOT NULL DEFAULT 0,
            D6_H08 INTEGER NOT NULL DEFAULT 0,
            D6_H09 INTEGER NOT NULL DEFAULT 0,
            D6_H10 INTEGER NOT NULL DEFAULT 0,
            D6_H11 INTEGER NOT NULL DEFAULT 0,
            D6_H12 INTEGER NOT NULL DEFAULT 0,
            D6_H13 INTEGER NOT NULL DEFAULT 0,
            D6_H14 INTEGER NOT NULL DEFAULT 0,
            D6_H15 INTEGER NOT NULL DEFAULT 0,
            D6_H16 INTEGER NOT NULL DEFAULT 0,
            D6_H17 INTEGER NOT NULL DEFAULT 0,
            D6_H18 INTEGER NOT NULL DEFAULT 0,
            D6_H19 INTEGER NOT NULL DEFAULT 0,
            D6_H20 INTEGER NOT NULL DEFAULT 0,
            D6_H21 INTEGER NOT NULL DEFAULT 0,
            D6_H22 INTEGER NOT NULL DEFAULT 0,
            D6_H23 INTEGER NOT NULL DEFAULT 0
        );";

                // The statement returns no rows, so ExecuteNonQuery is enough. The using disposes
                // the command before the connection closes.
                using (var cmd = new SQLiteCommand(sql, conn))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Loads the template chosen in the dropdown. The item supplies the row id and the template
        /// type, and the type picks the tab before the row is read.
        /// </summary>
        private void buttonTemplateLoad_Click(object sender, EventArgs e)
        {
            // SelectedItem is read as dynamic, so Value, Tag and DisplayName are looked up only at
            // run time. Every item in the dropdown must carry those members with those exact
            // names. A missing member throws at run time, not at compile time.
            dynamic selected = comboBoxTemplates.SelectedItem;
            // Nothing is selected, for example when the dropdown is empty or was cleared. The
            // handler then leaves the form unchanged.
            if (selected == null)
                return;

            // Assigning a dynamic to int applies C# implicit conversion rules at run time. Value
            // must therefore already be an int, or a type that converts implicitly; a boxed long
            // or a string here throws RuntimeBinderException.
            int templateId = selected.Value;
            // Tag goes through Convert.ToInt32, so it may hold a boxed number or a numeric string.
            // For example, the string "61" becomes 61.
            int templateType = Convert.ToInt32(selected.Tag);

            // Only the exact value 61 selects index 1. Every other type, such as 6 or 0, selects
            // index 0. Both are positions in TabPages at the moment of the call.
            tabControl1.SelectedIndex = templateType == 61 ? 1 : 0;

            // The tab switch above runs first, so the target page is already showing while the
            // row is read.
            ReadTemplateById(templateId);
        }

        /// <summary>
        /// Saves the current form contents under the name in textBox2, or under a name asked for in
        /// a modal dialog when that box is blank.
        /// </summary>
        private void buttonSaveTemplate_Click(object sender, EventArgs e)
        {
            // The name typed into textBox2 decides between update and insert, whatever the
            // dropdown shows: the name of an existing template updates it in place, any other
            // name is inserted as a new template, and an empty box brings up the name prompt
            // below.
            if (!string.IsNullOrWhiteSpace(textBox2.Text))
            {
                // Arguments are evaluated left to right, so TemplateData() gathers the form state
                // before the name lookup runs. The third argument is true when the typed name
                // already exists. For example, typing "Morning" while a template "Morning" exists
                // passes true, so the save goes to that row.
                SaveTemplate(textBox2.Text, TemplateData(), TemplateNameExists(textBox2.Text));

            }
            else
            {
                // A form shown with ShowDialog is not disposed when it closes. The using block
                // disposes it after ResultText has been read inside the block.
                using (var inputForm = new template_name_input())
                {
                    // Cancel or closing the prompt returns a result other than OK. The handler
                    // then does nothing and shows no message.
                    if (inputForm.ShowDialog() == DialogResult.OK)
                    {
                        if (!string.IsNullOrWhiteSpace(inputForm.ResultText))
                        {
                            // The name must be in the text box before SaveTemplate runs,
                            // because the insert takes its name from this form's controls.
                            textBox2.Text = inputForm.ResultText; // set original name                            
                            // This path passes false without calling TemplateNameExists, the same
                            // value the typed-name path passes for a name that was not found.
                            SaveTemplate(textBox2.Text, TemplateData(), false);
                        }
                        else
                        {
                            // Reached when the prompt was confirmed with an empty or
                            // whitespace-only name. Nothing is saved, and textBox2 stays blank.
                            MessageBox.Show("Please enter a template name or edit one that already exists before saving..", "Notification", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Wired to a save button other than buttonSaveTemplate_Click. Only the control that holds
        /// the name differs from that handler.
        /// </summary>
        private void buttonSaveTemplate61Above_Click(object sender, EventArgs e)
        {
            // This handler follows the same update-or-insert rule as buttonSaveTemplate_Click. It
            // uses textBoxTemplateName6Plus as the name holder, which choosing a template fills
            // with that template's name.
            if (!string.IsNullOrWhiteSpace(textBoxTemplateName6Plus.Text))
            {
                // The existence check runs again on every click. Editing the name box to another
                // template's name therefore directs the save to that other row, not the one that
                // was loaded.
                SaveTemplate(textBoxTemplateName6Plus.Text, TemplateData(), TemplateNameExists(textBoxTemplateName6Plus.Text));

            }
            else
            {
                // Same modal prompt and disposal as the other handler. Cancel leaves everything
                // untouched.
                using (var inputForm = new template_name_input())
                {
                    if (inputForm.ShowDialog() == DialogResult.OK)
                    {
                        if (!string.IsNullOrWhiteSpace(inputForm.ResultText))
                        {
                            textBoxTemplateName6Plus.Text = inputForm.ResultText; // set original name                            
                            // As in the other handler, a name taken from the prompt goes in with
                            // false and no lookup.
                            SaveTemplate(textBoxTemplateName6Plus.Text, TemplateData(), false);
                        }
                        else
                        {
                            // Shown when the prompt was confirmed without a usable name.
                            // textBoxTemplateName6Plus stays blank and no row is written.
                            MessageBox.Show("Please enter a template name or edit one that already exists before saving..", "Notification", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }

                }
            }
        }    
    }
}
