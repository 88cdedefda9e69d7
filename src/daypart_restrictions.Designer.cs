using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    public partial class daypart_restrictions : Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            button7 = new Button();
            label31 = new Label();
            textBox2 = new TextBox();
            button1 = new Button();
            label25 = new Label();
            button2 = new Button();
            checkBoxActiveV6Below = new CheckBox();
            button5 = new Button();
            comboBox1 = new ComboBox();
            textBoxSunTo = new TextBox();
            textBoxSunFrom = new TextBox();
            textBoxSatTo = new TextBox();
            textBoxSatFrom = new TextBox();
            textBoxFriTo = new TextBox();
            textBoxFriFrom = new TextBox();
            textBoxThuTo = new TextBox();
            textBoxThuFrom = new TextBox();
            textBoxWedTo = new TextBox();
            textBoxWedFrom = new TextBox();
            textBoxTueTo = new TextBox();
            textBoxTueFrom = new TextBox();
            textBoxMonTo = new TextBox();
            textBoxMonFrom = new TextBox();
            tabPage2 = new TabPage();
            buttonTemplateDelete = new Button();
            label27 = new Label();
            textBoxTemplateName6Plus = new TextBox();
            buttonTemplateLoad = new Button();
            checkBoxActiveV61Above = new CheckBox();
            buttonTemplateNew = new Button();
            buttonSaveTemplate = new Button();
            comboBoxTemplates = new ComboBox();

            // Hour column headers of the weekly grid
            label1 = CreateHourLabel("label1", 0, 2);
            label2 = CreateHourLabel("label2", 1, 10);
            label4 = CreateHourLabel("label4", 2, 11);
            label3 = CreateHourLabel("label3", 3, 12);
            label8 = CreateHourLabel("label8", 4, 13);
            label7 = CreateHourLabel("label7", 5, 14);
            label6 = CreateHourLabel("label6", 6, 15);
            label5 = CreateHourLabel("label5", 7, 16);
            label16 = CreateHourLabel("label16", 8, 17);
            label15 = CreateHourLabel("label15", 9, 18);
            label14 = CreateHourLabel("label14", 10, 19);
            label13 = CreateHourLabel("label13", 11, 20);
            label12 = CreateHourLabel("label12", 12, 21);
            label11 = CreateHourLabel("label11", 13, 22);
            label10 = CreateHourLabel("label10", 14, 23);
            label9 = CreateHourLabel("label9", 15, 24);
            label24 = CreateHourLabel("label24", 16, 25);
            label23 = CreateHourLabel("label23", 17, 26);
            label22 = CreateHourLabel("label22", 18, 27);
            label21 = CreateHourLabel("label21", 19, 28);
            label20 = CreateHourLabel("label20", 20, 29);
            label19 = CreateHourLabel("label19", 21, 30);
            label18 = CreateHourLabel("label18", 22, 31);
            label17 = CreateHourLabel("label17", 23, 32);

            // Weekly grid: one checkbox per day (row) and hour (column)
            checkBox_D0_H00 = CreateHourCheckBox(0, 0);
            checkBox_D0_H01 = CreateHourCheckBox(0, 1);
            checkBox_D0_H02 = CreateHourCheckBox(0, 2);
            checkBox_D0_H03 = CreateHourCheckBox(0, 3);
            checkBox_D0_H04 = CreateHourCheckBox(0, 4);
            checkBox_D0_H05 = CreateHourCheckBox(0, 5);
            checkBox_D0_H06 = CreateHourCheckBox(0, 6);
            checkBox_D0_H07 = CreateHourCheckBox(0, 7);
            checkBox_D0_H08 = CreateHourCheckBox(0, 8);
            checkBox_D0_H09 = CreateHourCheckBox(0, 9);
            checkBox_D0_H10 = CreateHourCheckBox(0, 10);
            checkBox_D0_H11 = CreateHourCheckBox(0, 11);
            checkBox_D0_H12 = CreateHourCheckBox(0, 12);
            checkBox_D0_H13 = CreateHourCheckBox(0, 13);
            checkBox_D0_H14 = CreateHourCheckBox(0, 14);
            checkBox_D0_H15 = CreateHourCheckBox(0, 15);
            checkBox_D0_H16 = CreateHourCheckBox(0, 16);
            checkBox_D0_H17 = CreateHourCheckBox(0, 17);
            checkBox_D0_H18 = CreateHourCheckBox(0, 18);
            checkBox_D0_H19 = CreateHourCheckBox(0, 19);
            checkBox_D0_H20 = CreateHourCheckBox(0, 20);
            checkBox_D0_H21 = CreateHourCheckBox(0, 21);
            checkBox_D0_H22 = CreateHourCheckBox(0, 22);
            checkBox_D0_H23 = CreateHourCheckBox(0, 23);
            checkBox_D1_H00 = CreateHourCheckBox(1, 0);
            checkBox_D1_H01 = CreateHourCheckBox(1, 1);
            checkBox_D1_H02 = CreateHourCheckBox(1, 2);
            checkBox_D1_H03 = CreateHourCheckBox(1, 3);
            checkBox_D1_H04 = CreateHourCheckBox(1, 4);
            checkBox_D1_H05 = CreateHourCheckBox(1, 5);
            checkBox_D1_H06 = CreateHourCheckBox(1, 6);
            checkBox_D1_H07 = CreateHourCheckBox(1, 7);
            checkBox_D1_H08 = CreateHourCheckBox(1, 8);
            checkBox_D1_H09 = CreateHourCheckBox(1, 9);
            checkBox_D1_H10 = CreateHourCheckBox(1, 10);
            checkBox_D1_H11 = CreateHourCheckBox(1, 11);
            checkBox_D1_H12 = CreateHourCheckBox(1, 12);
            checkBox_D1_H13 = CreateHourCheckBox(1, 13);
            checkBox_D1_H14 = CreateHourCheckBox(1, 14);
            checkBox_D1_H15 = CreateHourCheckBox(1, 15);
            checkBox_D1_H16 = CreateHourCheckBox(1, 16);
            checkBox_D1_H17 = CreateHourCheckBox(1, 17);
            checkBox_D1_H18 = CreateHourCheckBox(1, 18);
            checkBox_D1_H19 = CreateHourCheckBox(1, 19);
            checkBox_D1_H20 = CreateHourCheckBox(1, 20);
            checkBox_D1_H21 = CreateHourCheckBox(1, 21);
            checkBox_D1_H22 = CreateHourCheckBox(1, 22);
            checkBox_D1_H23 = CreateHourCheckBox(1, 23);
            checkBox_D2_H00 = CreateHourCheckBox(2, 0);
            checkBox_D2_H01 = CreateHourCheckBox(2, 1);
            checkBox_D2_H02 = CreateHourCheckBox(2, 2);
            checkBox_D2_H03 = CreateHourCheckBox(2, 3);
            checkBox_D2_H04 = CreateHourCheckBox(2, 4);
            checkBox_D2_H05 = CreateHourCheckBox(2, 5);
            checkBox_D2_H06 = CreateHourCheckBox(2, 6);
            checkBox_D2_H07 = CreateHourCheckBox(2, 7);
            checkBox_D2_H08 = CreateHourCheckBox(2, 8);
            checkBox_D2_H09 = CreateHourCheckBox(2, 9);
            checkBox_D2_H10 = CreateHourCheckBox(2, 10);
            checkBox_D2_H11 = CreateHourCheckBox(2, 11);
            checkBox_D2_H12 = CreateHourCheckBox(2, 12);
            checkBox_D2_H13 = CreateHourCheckBox(2, 13);
            checkBox_D2_H14 = CreateHourCheckBox(2, 14);
            checkBox_D2_H15 = CreateHourCheckBox(2, 15);
            checkBox_D2_H16 = CreateHourCheckBox(2, 16);
            checkBox_D2_H17 = CreateHourCheckBox(2, 17);
            checkBox_D2_H18 = CreateHourCheckBox(2, 18);
            checkBox_D2_H19 = CreateHourCheckBox(2, 19);
            checkBox_D2_H20 = CreateHourCheckBox(2, 20);
            checkBox_D2_H21 = CreateHourCheckBox(2, 21);
            checkBox_D2_H22 = CreateHourCheckBox(2, 22);
            checkBox_D2_H23 = CreateHourCheckBox(2, 23);
            checkBox_D3_H00 = CreateHourCheckBox(3, 0);
            checkBox_D3_H01 = CreateHourCheckBox(3, 1);
            checkBox_D3_H02 = CreateHourCheckBox(3, 2);
            checkBox_D3_H03 = CreateHourCheckBox(3, 3);
            checkBox_D3_H04 = CreateHourCheckBox(3, 4);
            checkBox_D3_H05 = CreateHourCheckBox(3, 5);
            checkBox_D3_H06 = CreateHourCheckBox(3, 6);
            checkBox_D3_H07 = CreateHourCheckBox(3, 7);
            checkBox_D3_H08 = CreateHourCheckBox(3, 8);
            checkBox_D3_H09 = CreateHourCheckBox(3, 9);
            checkBox_D3_H10 = CreateHourCheckBox(3, 10);
            checkBox_D3_H11 = CreateHourCheckBox(3, 11);
            checkBox_D3_H12 = CreateHourCheckBox(3, 12);
            checkBox_D3_H13 = CreateHourCheckBox(3, 13);
            checkBox_D3_H14 = CreateHourCheckBox(3, 14);
            checkBox_D3_H15 = CreateHourCheckBox(3, 15);
            checkBox_D3_H16 = CreateHourCheckBox(3, 16);
            checkBox_D3_H17 = CreateHourCheckBox(3, 17);
            checkBox_D3_H18 = CreateHourCheckBox(3, 18);
            checkBox_D3_H19 = CreateHourCheckBox(3, 19);
            checkBox_D3_H20 = CreateHourCheckBox(3, 20);
            checkBox_D3_H21 = CreateHourCheckBox(3, 21);
            checkBox_D3_H22 = CreateHourCheckBox(3, 22);
            checkBox_D3_H23 = CreateHourCheckBox(3, 23);
            checkBox_D4_H00 = CreateHourCheckBox(4, 0);
            checkBox_D4_H01 = CreateHourCheckBox(4, 1);
            checkBox_D4_H02 = CreateHourCheckBox(4, 2);
            checkBox_D4_H03 = CreateHourCheckBox(4, 3);
            checkBox_D4_H04 = CreateHourCheckBox(4, 4);
            checkBox_D4_H05 = CreateHourCheckBox(4, 5);
            checkBox_D4_H06 = CreateHourCheckBox(4, 6);
            checkBox_D4_H07 = CreateHourCheckBox(4, 7);
            checkBox_D4_H08 = CreateHourCheckBox(4, 8);
            checkBox_D4_H09 = CreateHourCheckBox(4, 9);
            checkBox_D4_H10 = CreateHourCheckBox(4, 10);
            checkBox_D4_H11 = CreateHourCheckBox(4, 11);
            checkBox_D4_H12 = CreateHourCheckBox(4, 12);
            checkBox_D4_H13 = CreateHourCheckBox(4, 13);
            checkBox_D4_H14 = CreateHourCheckBox(4, 14);
            checkBox_D4_H15 = CreateHourCheckBox(4, 15);
            checkBox_D4_H16 = CreateHourCheckBox(4, 16);
            checkBox_D4_H17 = CreateHourCheckBox(4, 17);
            checkBox_D4_H18 = CreateHourCheckBox(4, 18);
            checkBox_D4_H19 = CreateHourCheckBox(4, 19);
            checkBox_D4_H20 = CreateHourCheckBox(4, 20);
            checkBox_D4_H21 = CreateHourCheckBox(4, 21);
            checkBox_D4_H22 = CreateHourCheckBox(4, 22);
            checkBox_D4_H23 = CreateHourCheckBox(4, 23);
            checkBox_D5_H00 = CreateHourCheckBox(5, 0);
            checkBox_D5_H01 = CreateHourCheckBox(5, 1);
            checkBox_D5_H02 = CreateHourCheckBox(5, 2);
            checkBox_D5_H03 = CreateHourCheckBox(5, 3);
            checkBox_D5_H04 = CreateHourCheckBox(5, 4);
            checkBox_D5_H05 = CreateHourCheckBox(5, 5);
            checkBox_D5_H06 = CreateHourCheckBox(5, 6);
            checkBox_D5_H07 = CreateHourCheckBox(5, 7);
            checkBox_D5_H08 = CreateHourCheckBox(5, 8);
            checkBox_D5_H09 = CreateHourCheckBox(5, 9);
            checkBox_D5_H10 = CreateHourCheckBox(5, 10);
            checkBox_D5_H11 = CreateHourCheckBox(5, 11);
            checkBox_D5_H12 = CreateHourCheckBox(5, 12);
            checkBox_D5_H13 = CreateHourCheckBox(5, 13);
            checkBox_D5_H14 = CreateHourCheckBox(5, 14);
            checkBox_D5_H15 = CreateHourCheckBox(5, 15);
            checkBox_D5_H16 = CreateHourCheckBox(5, 16);
            checkBox_D5_H17 = CreateHourCheckBox(5, 17);
            checkBox_D5_H18 = CreateHourCheckBox(5, 18);
            checkBox_D5_H19 = CreateHourCheckBox(5, 19);
            checkBox_D5_H20 = CreateHourCheckBox(5, 20);
            checkBox_D5_H21 = CreateHourCheckBox(5, 21);
            checkBox_D5_H22 = CreateHourCheckBox(5, 22);
            checkBox_D5_H23 = CreateHourCheckBox(5, 23);
            checkBox_D6_H00 = CreateHourCheckBox(6, 0);
            checkBox_D6_H01 = CreateHourCheckBox(6, 1);
            checkBox_D6_H02 = CreateHourCheckBox(6, 2);
            checkBox_D6_H03 = CreateHourCheckBox(6, 3);
            checkBox_D6_H04 = CreateHourCheckBox(6, 4);
            checkBox_D6_H05 = CreateHourCheckBox(6, 5);
            checkBox_D6_H06 = CreateHourCheckBox(6, 6);
            checkBox_D6_H07 = CreateHourCheckBox(6, 7);
            checkBox_D6_H08 = CreateHourCheckBox(6, 8);
            checkBox_D6_H09 = CreateHourCheckBox(6, 9);
            checkBox_D6_H10 = CreateHourCheckBox(6, 10);
            checkBox_D6_H11 = CreateHourCheckBox(6, 11);
            checkBox_D6_H12 = CreateHourCheckBox(6, 12);
            checkBox_D6_H13 = CreateHourCheckBox(6, 13);
            checkBox_D6_H14 = CreateHourCheckBox(6, 14);
            checkBox_D6_H15 = CreateHourCheckBox(6, 15);
            checkBox_D6_H16 = CreateHourCheckBox(6, 16);
            checkBox_D6_H17 = CreateHourCheckBox(6, 17);
            checkBox_D6_H18 = CreateHourCheckBox(6, 18);
            checkBox_D6_H19 = CreateHourCheckBox(6, 19);
            checkBox_D6_H20 = CreateHourCheckBox(6, 20);
            checkBox_D6_H21 = CreateHourCheckBox(6, 21);
            checkBox_D6_H22 = CreateHourCheckBox(6, 22);
            checkBox_D6_H23 = CreateHourCheckBox(6, 23);

            label28 = new Label();
            label26 = new Label();
            textBoxDateRangeTo = new DateTimePicker();
            labelTimeFrom = new Label();
            labelTimeTo = new Label();
            label30 = new Label();
            label29 = new Label();
            textBoxTimeTo = new TextBox();
            toolTip1 = new ToolTip(components);
            textBoxTimeFrom = new TextBox();
            button4 = new Button();
            button3 = new Button();
            checkBox_Sunday_Active = new CheckBox();
            checkBox_Saturday_Active = new CheckBox();
            checkBox_Friday_Active = new CheckBox();
            checkBox_Thursday_Active = new CheckBox();
            checkBox_Wednesday_Active = new CheckBox();
            checkBox_Tuesday_Active = new CheckBox();
            checkBox_Monday_Active = new CheckBox();
            textBoxDateRangeFrom = new DateTimePicker();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            SuspendLayout();

            // tabControl1
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Location = new Point(124, 12);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(617, 332);
            tabControl1.TabIndex = 223;

            // tabPage1
            tabPage1.Controls.Add(button7);
            tabPage1.Controls.Add(label31);
            tabPage1.Controls.Add(textBox2);
            tabPage1.Controls.Add(button1);
            tabPage1.Controls.Add(label25);
            tabPage1.Controls.Add(button2);
            tabPage1.Controls.Add(checkBoxActiveV6Below);
            tabPage1.Controls.Add(button5);
            tabPage1.Controls.Add(comboBox1);
            tabPage1.Controls.Add(textBoxSunTo);
            tabPage1.Controls.Add(textBoxSunFrom);
            tabPage1.Controls.Add(textBoxSatTo);
            tabPage1.Controls.Add(textBoxSatFrom);
            tabPage1.Controls.Add(textBoxFriTo);
            tabPage1.Controls.Add(textBoxFriFrom);
            tabPage1.Controls.Add(textBoxThuTo);
            tabPage1.Controls.Add(textBoxThuFrom);
            tabPage1.Controls.Add(textBoxWedTo);
            tabPage1.Controls.Add(textBoxWedFrom);
            tabPage1.Controls.Add(textBoxTueTo);
            tabPage1.Controls.Add(textBoxTueFrom);
            tabPage1.Controls.Add(textBoxMonTo);
            tabPage1.Controls.Add(textBoxMonFrom);
            tabPage1.Location = new Point(4, 24);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(609, 304);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "SPL Version 6.0 below";
            tabPage1.UseVisualStyleBackColor = true;

            // button7
            button7.Location = new Point(513, 15);
            button7.Name = "button7";
            button7.Size = new Size(80, 23);
            button7.TabIndex = 244;
            button7.Text = "New";
            button7.UseVisualStyleBackColor = true;
            button7.Click += new EventHandler(button7_Click);

            // label31
            label31.AutoSize = true;
            label31.Location = new Point(137, 51);
            label31.Name = "label31";
            label31.Size = new Size(90, 15);
            label31.TabIndex = 243;
            label31.Text = "Template Name";

            // textBox2
            textBox2.Location = new Point(241, 47);
            textBox2.Name = "textBox2";
            textBox2.Size = new Size(351, 23);
            textBox2.TabIndex = 242;

            // button1
            button1.Location = new Point(340, 15);
            button1.Name = "button1";
            button1.Size = new Size(80, 23);
            button1.TabIndex = 241;
            button1.Text = "Load";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);

            // label25
            label25.AutoSize = true;
            label25.Location = new Point(23, 79);
            label25.Name = "label25";
            label25.Size = new Size(35, 15);
            label25.TabIndex = 15;
            label25.Text = "From";

            // button2
            button2.Location = new Point(428, 15);
            button2.Name = "button2";
            button2.Size = new Size(80, 23);
            button2.TabIndex = 240;
            button2.Text = "New";
            button2.UseVisualStyleBackColor = true;

            // checkBoxActiveV6Below
            checkBoxActiveV6Below.AutoSize = true;
            checkBoxActiveV6Below.Location = new Point(9, 49);
            checkBoxActiveV6Below.Name = "checkBoxActiveV6Below";
            checkBoxActiveV6Below.Size = new Size(59, 19);
            checkBoxActiveV6Below.TabIndex = 14;
            checkBoxActiveV6Below.Text = "Active";
            checkBoxActiveV6Below.UseVisualStyleBackColor = true;

            // button5
            button5.Location = new Point(254, 15);
            button5.Name = "button5";
            button5.Size = new Size(80, 23);
            button5.TabIndex = 239;
            button5.Text = "Save";
            button5.UseVisualStyleBackColor = true;
            button5.Click += new EventHandler(button5_Click);

            // comboBox1
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new Point(7, 15);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new Size(240, 23);
            comboBox1.TabIndex = 238;

            // Time controls (V6.0 Below), one row per weekday
            SetUpDayTimeBox(textBoxSunTo, "textBoxSunTo", 160, 254, 13, "23:59:59");
            SetUpDayTimeBox(textBoxSunFrom, "textBoxSunFrom", 19, 254, 12, "00:00:00");
            SetUpDayTimeBox(textBoxSatTo, "textBoxSatTo", 160, 229, 11, "23:59:59");
            SetUpDayTimeBox(textBoxSatFrom, "textBoxSatFrom", 19, 229, 10, "00:00:00");
            SetUpDayTimeBox(textBoxFriTo, "textBoxFriTo", 160, 204, 9, "23:59:59");
            SetUpDayTimeBox(textBoxFriFrom, "textBoxFriFrom", 19, 204, 8, "00:00:00");
            SetUpDayTimeBox(textBoxThuTo, "textBoxThuTo", 160, 179, 7, "23:59:59");
            SetUpDayTimeBox(textBoxThuFrom, "textBoxThuFrom", 19, 179, 6, "00:00:00");
            SetUpDayTimeBox(textBoxWedTo, "textBoxWedTo", 160, 154, 5, "23:59:59");
            SetUpDayTimeBox(textBoxWedFrom, "textBoxWedFrom", 19, 154, 4, "00:00:00");
            SetUpDayTimeBox(textBoxTueTo, "textBoxTueTo", 160, 129, 3, "23:59:59");
            SetUpDayTimeBox(textBoxTueFrom, "textBoxTueFrom", 19, 129, 2, "00:00:00");
            SetUpDayTimeBox(textBoxMonTo, "textBoxMonTo", 160, 104, 1, "23:59:59");
            SetUpDayTimeBox(textBoxMonFrom, "textBoxMonFrom", 19, 104, 0, "00:00:00");

            // tabPage2
            tabPage2.Controls.AddRange(new Control[]
            {
                buttonTemplateDelete, label27, textBoxTemplateName6Plus, buttonTemplateLoad,
                checkBoxActiveV61Above, buttonTemplateNew, label1, buttonSaveTemplate,
                checkBox_D6_H23, checkBox_D0_H00, checkBox_D6_H22, comboBoxTemplates,
                label2, checkBox_D6_H21, label4, checkBox_D6_H20, label3, checkBox_D6_H19,
                label8, checkBox_D6_H18, label7, checkBox_D6_H17, label6, checkBox_D6_H16,
                label5, checkBox_D6_H15, label16, checkBox_D6_H14, label15, checkBox_D6_H13,
                label14, checkBox_D6_H12, label13, checkBox_D6_H11, label12, checkBox_D6_H10,
                label11, checkBox_D6_H09, label10, checkBox_D6_H08, label9, checkBox_D6_H07,
                label24, checkBox_D6_H06, label23, checkBox_D6_H05, label22, checkBox_D6_H04,
                label21, checkBox_D6_H03, label20, checkBox_D6_H02, label19, checkBox_D6_H01,
                label18, checkBox_D6_H00, label17,
                checkBox_D5_H23, checkBox_D0_H01, checkBox_D5_H22, checkBox_D0_H02,
                checkBox_D5_H21, checkBox_D0_H03, checkBox_D5_H20, checkBox_D0_H04,
                checkBox_D5_H19, checkBox_D0_H05, checkBox_D5_H18, checkBox_D0_H06,
                checkBox_D5_H17, checkBox_D0_H07, checkBox_D5_H16, checkBox_D0_H08,
                checkBox_D5_H15, checkBox_D0_H09, checkBox_D5_H14, checkBox_D0_H10,
                checkBox_D5_H13, checkBox_D0_H11, checkBox_D5_H12, checkBox_D0_H12,
                checkBox_D5_H11, checkBox_D0_H13, checkBox_D5_H10, checkBox_D0_H14,
                checkBox_D5_H09, checkBox_D0_H15, checkBox_D5_H08, checkBox_D0_H16,
                checkBox_D5_H07, checkBox_D0_H17, checkBox_D5_H06, checkBox_D0_H18,
                checkBox_D5_H05, checkBox_D0_H19, checkBox_D5_H04, checkBox_D0_H20,
                checkBox_D5_H03, checkBox_D0_H21, checkBox_D5_H02, checkBox_D0_H22,
                checkBox_D5_H01, checkBox_D0_H23, checkBox_D5_H00,
                checkBox_D1_H00, checkBox_D4_H23, checkBox_D1_H01, checkBox_D4_H22,
                checkBox_D1_H02, checkBox_D4_H21, checkBox_D1_H03, checkBox_D4_H20,
                checkBox_D1_H04, checkBox_D4_H19, checkBox_D1_H05, checkBox_D4_H18,
                checkBox_D1_H06, checkBox_D4_H17, checkBox_D1_H07, checkBox_D4_H16,
                checkBox_D1_H08, checkBox_D4_H15, checkBox_D1_H09, checkBox_D4_H14,
                checkBox_D1_H10, checkBox_D4_H13, checkBox_D1_H11, checkBox_D4_H12,
                checkBox_D1_H12, checkBox_D4_H11, checkBox_D1_H13, checkBox_D4_H10,
                checkBox_D1_H14, checkBox_D4_H09, checkBox_D1_H15, checkBox_D4_H08,
                checkBox_D1_H16, checkBox_D4_H07, checkBox_D1_H17, checkBox_D4_H06,
                checkBox_D1_H18, checkBox_D4_H05, checkBox_D1_H19, checkBox_D4_H04,
                checkBox_D1_H20, checkBox_D4_H03, checkBox_D1_H21, checkBox_D4_H02,
                checkBox_D1_H22, checkBox_D4_H01, checkBox_D1_H23, checkBox_D4_H00,
                checkBox_D2_H00, checkBox_D3_H23, checkBox_D2_H01, checkBox_D3_H22,
                checkBox_D2_H02, checkBox_D3_H21, checkBox_D2_H03, checkBox_D3_H20,
                checkBox_D2_H04, checkBox_D3_H19, checkBox_D2_H05, checkBox_D3_H18,
                checkBox_D2_H06, checkBox_D3_H17, checkBox_D2_H07, checkBox_D3_H16,
                checkBox_D2_H08, checkBox_D3_H15, checkBox_D2_H09, checkBox_D3_H14,
                checkBox_D2_H10, checkBox_D3_H13, checkBox_D2_H11, checkBox_D3_H12,
                checkBox_D2_H12, checkBox_D3_H11, checkBox_D2_H13, checkBox_D3_H10,
                checkBox_D2_H14, checkBox_D3_H09, checkBox_D2_H15, checkBox_D3_H08,
                checkBox_D2_H16, checkBox_D3_H07, checkBox_D2_H17, checkBox_D3_H06,
                checkBox_D2_H18, checkBox_D3_H05, checkBox_D2_H19, checkBox_D3_H04,
                checkBox_D2_H20, checkBox_D3_H03, checkBox_D2_H21, checkBox_D3_H02,
                checkBox_D2_H22, checkBox_D3_H01, checkBox_D2_H23, checkBox_D3_H00
            });
            tabPage2.Location = new Point(4, 24);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(609, 304);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "SPL Version 6.1 above";
            tabPage2.UseVisualStyleBackColor = true;

            // buttonTemplateDelete
            buttonTemplateDelete.Location = new Point(518, 16);
            buttonTemplateDelete.Name = "buttonTemplateDelete";
            buttonTemplateDelete.Size = new Size(80, 23);
            buttonTemplateDelete.TabIndex = 240;
            buttonTemplateDelete.Text = "Delete";
            buttonTemplateDelete.UseVisualStyleBackColor = true;
            buttonTemplateDelete.Click += new EventHandler(buttonTemplateDelete_Click);

            // label27
            label27.AutoSize = true;
            label27.Location = new Point(157, 51);
            label27.Name = "label27";
            label27.Size = new Size(90, 15);
            label27.TabIndex = 239;
            label27.Text = "Template Name";

            // textBoxTemplateName6Plus
            textBoxTemplateName6Plus.Location = new Point(261, 47);
            textBoxTemplateName6Plus.Name = "textBoxTemplateName6Plus";
            textBoxTemplateName6Plus.Size = new Size(337, 23);
            textBoxTemplateName6Plus.TabIndex = 238;

            // buttonTemplateLoad
            buttonTemplateLoad.Location = new Point(347, 15);
            buttonTemplateLoad.Name = "buttonTemplateLoad";
            buttonTemplateLoad.Size = new Size(80, 23);
            buttonTemplateLoad.TabIndex = 237;
            buttonTemplateLoad.Text = "Load";
            buttonTemplateLoad.UseVisualStyleBackColor = true;
            buttonTemplateLoad.Click += new EventHandler(button6_Click);

            // checkBoxActiveV61Above
            checkBoxActiveV61Above.AutoSize = true;
            checkBoxActiveV61Above.Location = new Point(9, 49);
            checkBoxActiveV61Above.Name = "checkBoxActiveV61Above";
            checkBoxActiveV61Above.Size = new Size(59, 19);
            checkBoxActiveV61Above.TabIndex = 14;
            checkBoxActiveV61Above.Text = "Active";
            checkBoxActiveV61Above.UseVisualStyleBackColor = true;

            // buttonTemplateNew
            buttonTemplateNew.Location = new Point(433, 15);
            buttonTemplateNew.Name = "buttonTemplateNew";
            buttonTemplateNew.Size = new Size(80, 23);
            buttonTemplateNew.TabIndex = 236;
            buttonTemplateNew.Text = "New";
            buttonTemplateNew.UseVisualStyleBackColor = true;
            buttonTemplateNew.Click += new EventHandler(buttonTemplateNew_Click);

            // buttonSaveTemplate
            buttonSaveTemplate.Location = new Point(261, 15);
            buttonSaveTemplate.Name = "buttonSaveTemplate";
            buttonSaveTemplate.Size = new Size(80, 23);
            buttonSaveTemplate.TabIndex = 235;
            buttonSaveTemplate.Text = "Save";
            buttonSaveTemplate.UseVisualStyleBackColor = true;
            buttonSaveTemplate.Click += new EventHandler(ButtonSaveTemplate_Click);

            // comboBoxTemplates
            comboBoxTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxTemplates.FormattingEnabled = true;
            comboBoxTemplates.Location = new Point(7, 15);
            comboBoxTemplates.Name = "comboBoxTemplates";
            comboBoxTemplates.Size = new Size(240, 23);
            comboBoxTemplates.TabIndex = 204;
            comboBoxTemplates.SelectedIndexChanged += new EventHandler(comboBoxTemplates_SelectedIndexChanged);

            // label28
            label28.AutoSize = true;
            label28.Location = new Point(12, 51);
            label28.Name = "label28";
            label28.Size = new Size(95, 15);
            label28.TabIndex = 203;
            label28.Text = "Template Names";
            label28.Visible = false;

            // label26
            label26.AutoSize = true;
            label26.Location = new Point(284, 52);
            label26.Name = "label26";
            label26.Size = new Size(19, 15);
            label26.TabIndex = 16;
            label26.Text = "To";

            // textBoxDateRangeTo
            textBoxDateRangeTo.CustomFormat = "yyyy-MM-dd";
            textBoxDateRangeTo.Format = DateTimePickerFormat.Custom;
            textBoxDateRangeTo.Location = new Point(555, 419);
            textBoxDateRangeTo.Name = "textBoxDateRangeTo";
            textBoxDateRangeTo.Size = new Size(111, 23);
            textBoxDateRangeTo.TabIndex = 234;

            // labelTimeFrom
            labelTimeFrom.AutoSize = true;
            labelTimeFrom.Location = new Point(316, 422);
            labelTimeFrom.Name = "labelTimeFrom";
            labelTimeFrom.Size = new Size(64, 15);
            labelTimeFrom.TabIndex = 232;
            labelTimeFrom.Text = "Time From";

            // labelTimeTo
            labelTimeTo.AutoSize = true;
            labelTimeTo.Location = new Point(675, 422);
            labelTimeTo.Name = "labelTimeTo";
            labelTimeTo.Size = new Size(48, 15);
            labelTimeTo.TabIndex = 231;
            labelTimeTo.Text = "Time To";

            // label30
            label30.AutoSize = true;
            label30.Location = new Point(503, 422);
            label30.Name = "label30";
            label30.Size = new Size(46, 15);
            label30.TabIndex = 230;
            label30.Text = "Date To";

            // label29
            label29.AutoSize = true;
            label29.Location = new Point(124, 425);
            label29.Name = "label29";
            label29.Size = new Size(62, 15);
            label29.TabIndex = 229;
            label29.Text = "Date From";

            // textBoxTimeTo
            textBoxTimeTo.Location = new Point(727, 419);
            textBoxTimeTo.MaxLength = 8;
            textBoxTimeTo.Name = "textBoxTimeTo";
            textBoxTimeTo.Size = new Size(57, 23);
            textBoxTimeTo.TabIndex = 227;
            textBoxTimeTo.Text = "23:59:59";
            toolTip1.SetToolTip(textBoxTimeTo, "Time format: HH:MM:SS");

            // textBoxTimeFrom
            textBoxTimeFrom.Location = new Point(385, 419);
            textBoxTimeFrom.MaxLength = 8;
            textBoxTimeFrom.Name = "textBoxTimeFrom";
            textBoxTimeFrom.Size = new Size(56, 23);
            textBoxTimeFrom.TabIndex = 226;
            textBoxTimeFrom.Text = "00:00:00";
            toolTip1.SetToolTip(textBoxTimeFrom, "Time format: HH:MM:SS");

            // button4
            button4.Location = new Point(23, 425);
            button4.Name = "button4";
            button4.Size = new Size(49, 23);
            button4.TabIndex = 225;
            button4.Text = "Load test data";
            button4.UseVisualStyleBackColor = true;
            button4.Visible = false;

            // button3
            button3.Location = new Point(23, 321);
            button3.Name = "button3";
            button3.Size = new Size(87, 23);
            button3.TabIndex = 224;
            button3.Text = "Reset";
            button3.UseVisualStyleBackColor = true;
            button3.Click += new EventHandler(button3_Click);

            // Day checkboxes
            SetUpDayCheckBox(checkBox_Sunday_Active, "checkBox_Sunday_Active", "Sunday", 293, 65, 222);
            SetUpDayCheckBox(checkBox_Saturday_Active, "checkBox_Saturday_Active", "Saturday", 268, 72, 221);
            SetUpDayCheckBox(checkBox_Friday_Active, "checkBox_Friday_Active", "Friday", 243, 58, 220);
            SetUpDayCheckBox(checkBox_Thursday_Active, "checkBox_Thursday_Active", "Thursday", 218, 74, 219);
            SetUpDayCheckBox(checkBox_Wednesday_Active, "checkBox_Wednesday_Active", "Wednesday", 193, 87, 218);
            SetUpDayCheckBox(checkBox_Tuesday_Active, "checkBox_Tuesday_Active", "Tuesday", 168, 69, 217);
            SetUpDayCheckBox(checkBox_Monday_Active, "checkBox_Monday_Active", "Monday", 143, 70, 216);

            // textBoxDateRangeFrom
            textBoxDateRangeFrom.CustomFormat = "yyyy-MM-dd";
            textBoxDateRangeFrom.Format = DateTimePickerFormat.Custom;
            textBoxDateRangeFrom.Location = new Point(192, 419);
            textBoxDateRangeFrom.Name = "textBoxDateRangeFrom";
            textBoxDateRangeFrom.Size = new Size(111, 23);
            textBoxDateRangeFrom.TabIndex = 233;

            // daypart_restrictions
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(746, 353);
            Controls.Add(label28);
            Controls.Add(tabControl1);
            Controls.Add(textBoxDateRangeTo);
            Controls.Add(label26);
            Controls.Add(labelTimeFrom);
            Controls.Add(labelTimeTo);
            Controls.Add(label30);
            Controls.Add(label29);
            Controls.Add(textBoxTimeTo);
            Controls.Add(textBoxTimeFrom);
            Controls.Add(button4);
            Controls.Add(button3);
            Controls.Add(checkBox_Sunday_Active);
            Controls.Add(checkBox_Saturday_Active);
            Controls.Add(checkBox_Friday_Active);
            Controls.Add(checkBox_Thursday_Active);
            Controls.Add(checkBox_Wednesday_Active);
            Controls.Add(checkBox_Tuesday_Active);
            Controls.Add(checkBox_Monday_Active);
            Controls.Add(textBoxDateRangeFrom);
            Name = "daypart_restrictions";
            Text = "Day Part Restrictions";
            Load += new EventHandler(daypart_restrictions_Load);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        // Grid checkbox for one day (row) and hour (column) of the V6.1 Above tab
        private CheckBox CreateHourCheckBox(int day, int hour)
        {
            var box = new CheckBox();
            box.AutoSize = true;
            // Cells are spaced 25 px apart, so hour 23 sits at x = 582, inside the 609 px page.
            box.Location = new Point(7 + hour * 25, 111 + day * 25);
            // Two-digit hours keep the name matching the field, e.g. checkBox_D3_H07.
            box.Name = $"checkBox_D{day}_H{hour:D2}";
            box.Size = new Size(15, 14);
            // Cell 0/0 gets 3 because 32 is already used by the hour-23 header label. Every other
            // cell takes 32 + day*24 + hour, so day 1, hour 5 gives 61.
            box.TabIndex = (day == 0 && hour == 0) ? 3 : 32 + day * 24 + hour;
            box.UseVisualStyleBackColor = true;
            return box;
        }

        // Hour header above a grid column
        private Label CreateHourLabel(string name, int hour, int tabIndex)
        {
            var label = new Label();
            label.AutoSize = true;
            // Headers sit 3 px left of their column's checkbox so the two-digit text centres over
            // the box.
            label.Location = new Point(4 + hour * 25, 85);
            label.Name = name;
            label.Size = new Size(19, 15);
            label.TabIndex = tabIndex;
            label.Text = hour.ToString("D2");
            return label;
        }

        private void SetUpDayTimeBox(TextBox box, string name, int x, int y, int tabIndex, string text)
        {
            box.Location = new Point(x, y);
            box.Name = name;
            box.Size = new Size(100, 23);
            box.TabIndex = tabIndex;
            box.Text = text;
        }

        private void SetUpDayCheckBox(CheckBox box, string name, string text, int y, int width, int tabIndex)
        {
            box.AutoSize = true;
            box.Location = new Point(23, y);
            box.Name = name;
            box.Size = new Size(width, 19);
            box.TabIndex = tabIndex;
            box.Text = text;
            box.UseVisualStyleBackColor = true;
        }
    }
}
