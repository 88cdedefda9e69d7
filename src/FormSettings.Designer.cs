namespace VisualSegueEditorv2
{
    partial class FormSettings
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.TextBox txtDirectoryPath;
        private System.Windows.Forms.TextBox textTagLocation;
        private System.Windows.Forms.ComboBox comboBoxDisplayModeDefault;
        private System.Windows.Forms.ComboBox comboBoxSpectralDisplayTheme;
        private System.Windows.Forms.Button buttonSaveSettings;
        private System.Windows.Forms.Button buttonRadioDjSettings;
        private System.Windows.Forms.CheckBox checkBoxAutoPopulate;
        private System.Windows.Forms.ComboBox comboBoxMetadataVersion;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBoxAutoPopulateSubFolders;
        private System.Windows.Forms.CheckBox checkBoxSendUserTelemetry;
        private System.Windows.Forms.CheckBox checkBoxWriteDebugLog;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.txtDirectoryPath = new System.Windows.Forms.TextBox();
            this.textTagLocation = new System.Windows.Forms.TextBox();
            this.comboBoxDisplayModeDefault = new System.Windows.Forms.ComboBox();
            this.comboBoxSpectralDisplayTheme = new System.Windows.Forms.ComboBox();
            this.buttonSaveSettings = new System.Windows.Forms.Button();
            this.buttonRadioDjSettings = new System.Windows.Forms.Button();
            this.checkBoxAutoPopulate = new System.Windows.Forms.CheckBox();
            this.comboBoxMetadataVersion = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxAutoPopulateSubFolders = new System.Windows.Forms.CheckBox();
            this.checkBoxSendUserTelemetry = new System.Windows.Forms.CheckBox();
            this.checkBoxWriteDebugLog = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            //
            // button1
            //
            this.button1.Location = new System.Drawing.Point(397, 234);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(148, 32);
            this.button1.TabIndex = 0;
            this.button1.Text = "Close";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(745, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "Last Used Path";
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(745, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Tag.exe file Location";
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 98);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 15);
            this.label3.TabIndex = 1;
            this.label3.Text = "Display mode Default";
            //
            // label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 14);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(130, 15);
            this.label4.TabIndex = 1;
            this.label4.Text = "Spectral Display Theme";
            //
            // checkBox1
            //
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(403, 57);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(142, 19);
            this.checkBox1.TabIndex = 2;
            this.checkBox1.Text = "Play from Cue if exists";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Visible = false;
            //
            // txtDirectoryPath
            //
            this.txtDirectoryPath.Location = new System.Drawing.Point(913, 24);
            this.txtDirectoryPath.Name = "txtDirectoryPath";
            this.txtDirectoryPath.Size = new System.Drawing.Size(364, 23);
            this.txtDirectoryPath.TabIndex = 3;
            //
            // textTagLocation
            //
            this.textTagLocation.Location = new System.Drawing.Point(913, 60);
            this.textTagLocation.Name = "textTagLocation";
            this.textTagLocation.Size = new System.Drawing.Size(364, 23);
            this.textTagLocation.TabIndex = 3;
            //
            // comboBoxDisplayModeDefault
            //
            this.comboBoxDisplayModeDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDisplayModeDefault.FormattingEnabled = true;
            this.comboBoxDisplayModeDefault.Items.AddRange(new object[] {
            "Wave View",
            "Spectral View",
            "Overlay View",
            "Split View"});
            this.comboBoxDisplayModeDefault.Location = new System.Drawing.Point(181, 95);
            this.comboBoxDisplayModeDefault.Name = "comboBoxDisplayModeDefault";
            this.comboBoxDisplayModeDefault.Size = new System.Drawing.Size(365, 23);
            this.comboBoxDisplayModeDefault.TabIndex = 4;
            //
            // comboBoxSpectralDisplayTheme
            //
            this.comboBoxSpectralDisplayTheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSpectralDisplayTheme.FormattingEnabled = true;
            this.comboBoxSpectralDisplayTheme.Items.AddRange(new object[] {
            "Argo",
            "Blues",
            "Greyscale",
            "GreyscaleInverted",
            "Greens",
            "Inferno",
            "Lopora",
            "Magma",
            "Plasma",
            "Turbo",
            "Viridis"});
            this.comboBoxSpectralDisplayTheme.Location = new System.Drawing.Point(180, 11);
            this.comboBoxSpectralDisplayTheme.Name = "comboBoxSpectralDisplayTheme";
            this.comboBoxSpectralDisplayTheme.Size = new System.Drawing.Size(365, 23);
            this.comboBoxSpectralDisplayTheme.TabIndex = 4;
            //
            // buttonSaveSettings
            //
            this.buttonSaveSettings.Location = new System.Drawing.Point(243, 234);
            this.buttonSaveSettings.Name = "buttonSaveSettings";
            this.buttonSaveSettings.Size = new System.Drawing.Size(148, 32);
            this.buttonSaveSettings.TabIndex = 0;
            this.buttonSaveSettings.Text = "Save Settings";
            this.buttonSaveSettings.UseVisualStyleBackColor = true;
            this.buttonSaveSettings.Click += new System.EventHandler(this.button2_Click);
            //
            // buttonRadioDjSettings
            //
            this.buttonRadioDjSettings.Location = new System.Drawing.Point(20, 234);
            this.buttonRadioDjSettings.Name = "buttonRadioDjSettings";
            this.buttonRadioDjSettings.Size = new System.Drawing.Size(160, 32);
            this.buttonRadioDjSettings.TabIndex = 20;
            this.buttonRadioDjSettings.Text = "RadioDJ Database...";
            this.buttonRadioDjSettings.UseVisualStyleBackColor = true;
            this.buttonRadioDjSettings.Click += new System.EventHandler(this.buttonRadioDjSettings_Click);
            //
            // checkBoxAutoPopulate
            //
            this.checkBoxAutoPopulate.AutoSize = true;
            this.checkBoxAutoPopulate.Location = new System.Drawing.Point(13, 57);
            this.checkBoxAutoPopulate.Name = "checkBoxAutoPopulate";
            this.checkBoxAutoPopulate.Size = new System.Drawing.Size(123, 19);
            this.checkBoxAutoPopulate.TabIndex = 5;
            this.checkBoxAutoPopulate.Text = "Auto Load File List";
            this.checkBoxAutoPopulate.UseVisualStyleBackColor = true;
            this.checkBoxAutoPopulate.CheckedChanged += new System.EventHandler(this.checkBoxAutoPopulate_CheckedChanged);
            //
            // comboBoxMetadataVersion
            //
            this.comboBoxMetadataVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMetadataVersion.FormattingEnabled = true;
            this.comboBoxMetadataVersion.Items.AddRange(new object[] {
            "Version 6.01 and below",
            "Version 6.10 and above"});
            this.comboBoxMetadataVersion.Location = new System.Drawing.Point(180, 136);
            this.comboBoxMetadataVersion.Name = "comboBoxMetadataVersion";
            this.comboBoxMetadataVersion.Size = new System.Drawing.Size(365, 23);
            this.comboBoxMetadataVersion.TabIndex = 7;
            //
            // label5
            //
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 139);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(125, 15);
            this.label5.TabIndex = 6;
            this.label5.Text = "Date Metadata Version";
            //
            // checkBoxAutoPopulateSubFolders
            //
            this.checkBoxAutoPopulateSubFolders.AutoSize = true;
            this.checkBoxAutoPopulateSubFolders.Location = new System.Drawing.Point(181, 57);
            this.checkBoxAutoPopulateSubFolders.Name = "checkBoxAutoPopulateSubFolders";
            this.checkBoxAutoPopulateSubFolders.Size = new System.Drawing.Size(145, 19);
            this.checkBoxAutoPopulateSubFolders.TabIndex = 8;
            this.checkBoxAutoPopulateSubFolders.Text = "Auto Load Sub Folders";
            this.checkBoxAutoPopulateSubFolders.UseVisualStyleBackColor = true;
            //
            // checkBoxSendUserTelemetry
            //
            this.checkBoxSendUserTelemetry.AutoSize = true;
            this.checkBoxSendUserTelemetry.Location = new System.Drawing.Point(13, 170);
            this.checkBoxSendUserTelemetry.Name = "checkBoxSendUserTelemetry";
            this.checkBoxSendUserTelemetry.Size = new System.Drawing.Size(133, 19);
            this.checkBoxSendUserTelemetry.TabIndex = 9;
            this.checkBoxSendUserTelemetry.Text = "Send User Telemetry";
            this.checkBoxSendUserTelemetry.UseVisualStyleBackColor = true;
            this.checkBoxSendUserTelemetry.CheckedChanged += new System.EventHandler(this.checkBoxSendUserTelemetry_CheckedChanged);
            //
            // checkBoxWriteDebugLog
            //
            this.checkBoxWriteDebugLog.AutoSize = true;
            this.checkBoxWriteDebugLog.Location = new System.Drawing.Point(13, 207);
            this.checkBoxWriteDebugLog.Name = "checkBoxWriteDebugLog";
            this.checkBoxWriteDebugLog.Size = new System.Drawing.Size(190, 19);
            this.checkBoxWriteDebugLog.TabIndex = 10;
            this.checkBoxWriteDebugLog.Text = "Write a debug log (for support)";
            this.checkBoxWriteDebugLog.UseVisualStyleBackColor = true;
            this.checkBoxWriteDebugLog.CheckedChanged += new System.EventHandler(this.checkBoxWriteDebugLog_CheckedChanged);
            //
            // FormSettings
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(557, 278);
            this.ControlBox = false;
            this.Controls.Add(this.checkBoxSendUserTelemetry);
            this.Controls.Add(this.checkBoxWriteDebugLog);
            this.Controls.Add(this.checkBoxAutoPopulateSubFolders);
            this.Controls.Add(this.comboBoxMetadataVersion);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.checkBoxAutoPopulate);
            this.Controls.Add(this.comboBoxSpectralDisplayTheme);
            this.Controls.Add(this.comboBoxDisplayModeDefault);
            this.Controls.Add(this.textTagLocation);
            this.Controls.Add(this.txtDirectoryPath);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonSaveSettings);
            this.Controls.Add(this.buttonRadioDjSettings);
            this.Controls.Add(this.button1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
