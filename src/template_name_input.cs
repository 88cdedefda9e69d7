/*
 * Modal dialog asking for a template name; the OK click handler stores the trimmed text in
 * ResultText before ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Asks for a template name. OK closes with DialogResult.OK and the trimmed name in
    /// ResultText; Cancel or closing the window leaves ResultText empty.
    /// </summary>
    public class template_name_input : Form
    {
        private Label labelName;
        private TextBox textBoxName;
        private Button buttonOK;
        private Button buttonCancel;

        public string ResultText { get; private set; } = string.Empty;

        public template_name_input()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            labelName = new Label();
            textBoxName = new TextBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();

            // labelName
            labelName.AutoSize = true;
            labelName.Location = new Point(12, 18);
            labelName.Name = "labelName";
            labelName.Text = "Template Name:";

            // textBoxName
            textBoxName.Location = new Point(120, 15);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new Size(200, 23);
            textBoxName.TabIndex = 0;

            // buttonOK
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(164, 52);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 1;
            buttonOK.Text = "OK";
            buttonOK.Click += new EventHandler(buttonOK_Click);

            // buttonCancel
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(245, 52);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Cancel";

            // template_name_input
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(334, 88);
            Controls.Add(labelName);
            Controls.Add(textBoxName);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "template_name_input";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Enter Template Name";
            ResumeLayout(false);
            PerformLayout();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A name of only spaces trims to empty, yet the dialog still returns OK.
            ResultText = textBoxName.Text.Trim();
        }
    }
}
