/*
 * A settings dialog that keeps the static Global values, the controls and the "Main" section of
 * Settings.ini in step. On load it reads most keys from the INI into Global, and writes a default
 * through Form1.CreateSettingsValue whenever a value comes back empty, then shows each value in
 * its control. Save Settings copies each control back into Global and persists it through
 * Form1.SaveSettingsValue. Both paths look up the open form named "Form1", so that form must be
 * open while this dialog runs.
 */
using System;
using System.Windows.Forms;
     
namespace VisualSegueEditorv2
{
    public partial class FormSettings : Form
    {
        public FormSettings()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Close only hides a dialog shown modally, so this instance keeps its control values.
            // Hide would end the dialog too, but under Mono it leaves the main window disabled.
            this.Close();
        }

        /// <summary>
        /// Maps a stored display-mode string onto one of the four items in the display-mode combo.
        /// It also accepts "WaveForm" and "Spectrogram". Any other value, including empty or null,
        /// falls to "Wave View"; for example "Spectrogram" gives "Spectral View".
        /// </summary>
        public static string NormalizeDisplayMode(string value)
        {
            switch (value)
            {
                case "WaveForm":
                case "Wave View":
                    return "Wave View";
                case "Spectrogram":
                case "Spectral View":
                    return "Spectral View";
                case "Overlay View":
                    return "Overlay View";
                case "Split View":
                    return "Split View";
                default:
                    return "Wave View";
            }
        }

        /// <summary>
        /// Each setting is written to Global and saved before the next one is read. If a step
        /// throws, the earlier settings are already stored and the rest are not; the catch shows
        /// the message. A combo with no selection or a missing Form1 ends the save at that point.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {

            Form1 openForm = System.Windows.Forms.Application.OpenForms["Form1"] as Form1;

            try
            {

                Global.LastFolderLocation = this.txtDirectoryPath.Text;
                openForm.SaveSettingsValue("LastFolderLocation",Global.LastFolderLocation, "Main");

                Global.TagLocation = this.textTagLocation.Text;
                openForm.SaveSettingsValue("TagLocation", Global.TagLocation, "Main");

                Global.DisplayModeDefault = this.comboBoxDisplayModeDefault.SelectedItem.ToString();
                openForm.SaveSettingsValue("DisplayModeDefault", Global.DisplayModeDefault, "Main");

                Global.SpectralDisplayThemeDefault = this.comboBoxSpectralDisplayTheme.SelectedItem.ToString();
                openForm.SaveSettingsValue("SpectralDisplayThemeDefault", Global.SpectralDisplayThemeDefault, "Main");

                // Booleans are stored as the strings "true" and "false", which the load path
                // compares against.
                Global.AutoPopulateFileList = this.checkBoxAutoPopulate.Checked == true ? "true" : "false";
                openForm.SaveSettingsValue("AutoPopulateFileList", Global.AutoPopulateFileList, "Main");

                Global.AutoPopulateFileListSubFolders = this.checkBoxAutoPopulateSubFolders.Checked == true ? "true" : "false";
                openForm.SaveSettingsValue("AutoPopulateFileListSubFolders", Global.AutoPopulateFileListSubFolders, "Main");

                Global.MetadataVersion = this.comboBoxMetadataVersion.SelectedItem.ToString();
                // The key is spelled "MetadateVersion" here and in the load path, so both must
                // stay matched to find the same INI entry.
                openForm.SaveSettingsValue("MetadateVersion", Global.MetadataVersion, "Main");

                Global.SendTelemetry = this.checkBoxSendUserTelemetry.Checked == true ? "true" : "false";
                openForm.SaveSettingsValue("SendTelemetry", Global.SendTelemetry, "Main");

                Global.WriteDebugLog = this.checkBoxWriteDebugLog.Checked;
                openForm.SaveSettingsValue("WriteDebugLog", Global.WriteDebugLog ? "true" : "false", "Main");

                MessageBox.Show("Settings saved successfully!");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not save the settings: " + ex.Message);
            }
        }

        /// <summary>
        /// The database settings live in their own modal dialog, disposed when this handler
        /// returns.
        /// </summary>
        private void buttonRadioDjSettings_Click(object sender, EventArgs e)
        {
            using var dlg = new RadioDjSettingsForm();
            dlg.ShowDialog(this);
        }

        private void FormSettings_Load(object? sender, EventArgs e)
        {
            Form1 openForm = System.Windows.Forms.Application.OpenForms["Form1"] as Form1;
            var MyIni = new IniFile("Settings.ini");

            // Load settings from INI file
            Global.LastFolderLocation = MyIni.Read("LastFolderLocation", "Main");

            // always populate the settings with whats in memory
            this.txtDirectoryPath.Text = Global.LastFolderLocation;

            // AutoPopulateFileListSubFolders, SendTelemetry and WriteDebugLog are not read here;
            // further down they take whatever Global already holds.
            Global.TagLocation = MyIni.Read("TagLocation", "Main");
            Global.DisplayModeDefault = MyIni.Read("DisplayModeDefault", "Main");
            Global.SpectralDisplayThemeDefault = MyIni.Read("SpectralDisplayThemeDefault", "Main");
            Global.AutoPopulateFileList = MyIni.Read("AutoPopulateFileList", "Main");
            Global.MetadataVersion = MyIni.Read("MetadateVersion", "Main");

            // If nothing loading from INI file then create value for both object anmd INI file
            if (this.txtDirectoryPath.Text == "")
            {
                // An empty path is replaced with "C:\\" both in the INI and in memory, so the next
                // load finds a value.
                openForm.CreateSettingsValue("LastFolderLocation", "C:\\", "Main");
                Global.LastFolderLocation = "C:\\";
                this.txtDirectoryPath.Text = Global.LastFolderLocation;
            }
            else
            {
                this.txtDirectoryPath.Text = Global.LastFolderLocation;
            }

            if (Global.DisplayModeDefault == "")
            {
                openForm.CreateSettingsValue("DisplayModeDefault", "Wave View", "Main");
                Global.DisplayModeDefault = "Wave View";
            }

            // Normalizing first makes the value equal one of the combo's items, since SelectedItem
            // only selects an item equal to the value given.
            Global.DisplayModeDefault = NormalizeDisplayMode(Global.DisplayModeDefault);
            this.comboBoxDisplayModeDefault.SelectedItem = Global.DisplayModeDefault;

            if (Global.TagLocation == "")
            {
                openForm.CreateSettingsValue("TagLocation", "Tag.exe", "Main");
                Global.TagLocation = "Tag.exe";
                this.textTagLocation.Text = Global.TagLocation;
            }
            else
            {
                this.textTagLocation.Text = Global.TagLocation;
            }

            if (Global.SpectralDisplayThemeDefault == "")
            {
                openForm.CreateSettingsValue("SpectralDisplayThemeDefault", "Viridis", "Main");
                Global.SpectralDisplayThemeDefault = "Viridis";
            }

            this.comboBoxSpectralDisplayTheme.SelectedItem = Global.SpectralDisplayThemeDefault;


            // The default is the second combo item, "Version 6.10 and above", written to the INI
            // under the same key the save path uses.
            if (Global.MetadataVersion == "")
            {
                openForm.CreateSettingsValue("MetadateVersion", "Version 6.10 and above", "Main");
                Global.MetadataVersion = "Version 6.10 and above";
            }

            this.comboBoxMetadataVersion.SelectedItem = Global.MetadataVersion;

            if (Global.AutoPopulateFileList == "")
            {
                openForm.CreateSettingsValue("AutoPopulateFileList", "false", "Main");
                Global.AutoPopulateFileList = "false";
            }

            // Only the exact string "true" checks the box; "True" or any other text leaves it
            // unchecked.
            if (Global.AutoPopulateFileList == "true")
            {
                checkBoxAutoPopulate.Checked = true;
            }
            else
            {
                checkBoxAutoPopulate.Checked = false;
            }

            if (Global.AutoPopulateFileListSubFolders == "")
            {
                openForm.CreateSettingsValue("AutoPopulateFileListSubFolders", "false", "Main");
                Global.AutoPopulateFileListSubFolders = "false";
            }

            if (Global.AutoPopulateFileListSubFolders == "true")
            {
                checkBoxAutoPopulateSubFolders.Checked = true;
            }
            else
            {
                checkBoxAutoPopulateSubFolders.Checked = false;
            }

            // Unlike the other flags, no default is written for an empty telemetry value; it just
            // shows as unchecked.
            if (Global.SendTelemetry == "true")
            {
                checkBoxSendUserTelemetry.Checked = true;
            }
            else
            {
                checkBoxSendUserTelemetry.Checked = false;
            }

            // This flag is held as a bool in Global, so it maps straight onto the checkbox without
            // a string compare.
            checkBoxWriteDebugLog.Checked = Global.WriteDebugLog;
        }

        /// <summary>
        /// Wired to the checkbox in the designer but does nothing; the checkbox state is read only
        /// when settings are saved.
        /// </summary>
        private void checkBoxAutoPopulate_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Does nothing; the telemetry checkbox is read only by the save handler.
        /// </summary>
        private void checkBoxSendUserTelemetry_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Does nothing; the debug-log checkbox takes effect in Global only when settings are
        /// saved.
        /// </summary>
        private void checkBoxWriteDebugLog_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
