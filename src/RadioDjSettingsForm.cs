/*
 * A dialog that edits the RadioDJ connection settings, with every control built in code by BuildUi
 * before LoadFrom fills the boxes from RadioDjSettings.Load. Test Connection and Save both go
 * through ReadForm, which checks the port and the required fields and then returns a new settings
 * object, or null after showing a warning. Test passes that object to
 * RadioDjCueStore.TestConnection and shows the song count or the error. Save writes it to
 * Settings.ini and closes with OK. The form has no timeout field, so settings built from it carry
 * the class default for ConnectTimeoutSeconds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    // Edits the RadioDJ database connection settings (Settings.ini's [RadioDJ]
    // section). Test Connection really tries to connect - a bad password or an
    // unreachable host says so immediately.
    internal sealed class RadioDjSettingsForm : Form
    {
        /// <summary>
        /// These are nullable because BuildUi assigns them rather than the declarations. Every
        /// later "!" relies on BuildUi having run first.
        /// </summary>
        private TextBox? txtHost;
        private TextBox? txtPort;
        private TextBox? txtDatabase;
        private TextBox? txtUser;
        private TextBox? txtPassword;
        private CheckBox? chkShowPassword;
        private Button? btnTest;
        private Button? btnSave;
        private Button? btnCancel;
        private Label? lblResult;

        public RadioDjSettingsForm()
        {
            // LoadFrom dereferences the text boxes with "!", so it would throw if BuildUi had not
            // created them yet.
            BuildUi();
            LoadFrom(RadioDjSettings.Load());
        }

        private void LoadFrom(RadioDjSettings s)
        {
            txtHost!.Text = s.Host;
            txtPort!.Text = s.Port.ToString(System.Globalization.CultureInfo.InvariantCulture);
            txtDatabase!.Text = s.Database;
            txtUser!.Text = s.User;
            txtPassword!.Text = s.Password;
        }

        private RadioDjSettings? ReadForm()
        {
            // "0", "70000" or "80a" all stop here, and focus moves back to the port box.
            if (!int.TryParse(txtPort!.Text.Trim(), System.Globalization.NumberStyles.Integer,
                    System.Globalization.CultureInfo.InvariantCulture, out int port) || port <= 0 || port > 65535)
            {
                Warn("Port must be a number between 1 and 65535.");
                txtPort.Focus();
                return null;
            }

            RadioDjSettings s = new()
            {
                Host = txtHost!.Text.Trim(),
                Port = port,
                Database = txtDatabase!.Text.Trim(),
                User = txtUser!.Text.Trim(),
                Password = txtPassword!.Text
            };

            // Because the values were trimmed first, a box holding only spaces counts as empty
            // here.
            if (!s.IsConfigured)
            {
                Warn("Host, database and user are all required.");
                return null;
            }

            return s;
        }

        private void btnTest_Click(object? sender, EventArgs e)
        {
            RadioDjSettings? s = ReadForm();
            if (s is null) return;

            // Disabling the button blocks a second click while the connection attempt runs on the
            // UI thread.
            btnTest!.Enabled = false;
            UseWaitCursor = true;
            lblResult!.ForeColor = SystemColors.ControlText;
            lblResult.Text = "Connecting...";
            // DoEvents lets "Connecting..." and the wait cursor paint before the blocking call.
            // Without it the label would change only after TestConnection returns.
            Application.DoEvents();

            try
            {
                // A zero count is reported as an empty songs table, not a failure.
                int count = new RadioDjCueStore(s).TestConnection();

                lblResult.ForeColor = Color.ForestGreen;
                lblResult.Text = count > 0 ? $"Connected to {s.DescribeTarget()}: {count} songs." : "Connected, but the songs table is empty.";
            }
            catch (Exception ex)
            {
                lblResult.ForeColor = Color.Firebrick;
                lblResult.Text = "Could not connect.";
                // The exception message is shown so that a rejected login can be told apart from
                // an unreachable host.
                MessageBox.Show($"Could not connect to {s.DescribeTarget()}.\n\n{ex.Message}",
                    "RadioDJ", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // This runs on both success and failure, so the cursor and the button are always
                // restored.
                UseWaitCursor = false;
                btnTest.Enabled = true;
            }
        }

        private void btnSave_Click(object? sender, EventArgs e)
        {
            RadioDjSettings? s = ReadForm();
            if (s is null) return;

            try
            {
                s.Save();
                // A failed Save never reaches this line, which leaves the dialog open so the user
                // can retry.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Could not save the RadioDJ settings.\n\n{ex.Message}",
                    "RadioDJ", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static void Warn(string message)
        {
            MessageBox.Show(message, "RadioDJ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void BuildUi()
        {
            const int pad = 14;
            const int rowH = 30;

            // The 3 px offset lines up each label's text with the text box in the same row.
            Label MakeLabel(string text, int top) => new()
            {
                Text = text,
                Location = new Point(pad, top + 3),
                AutoSize = true
            };

            Text = "RadioDJ Database";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            Font = new Font("Segoe UI", 9F);

            Label lblIntro = new()
            {
                Text = "Where RadioDJ keeps its library. Cue points for songs imported" + "\nfrom RadioDJ are saved back to this database, not to the file.",
                Location = new Point(pad, 12),
                Size = new Size(400, 34),
                ForeColor = Color.DimGray
            };

            // Rows are 30 px apart: Host at 58, Port 88, Database 118, User 148, Password 178. The
            // checkbox then sits at 204 and the result label at 242.
            int top = 58;
            const int valueLeft = 110;

            txtHost = new TextBox { Location = new Point(valueLeft, top), Width = 300 };
            Controls.Add(MakeLabel("Host:", top));
            top += rowH;

            txtPort = new TextBox { Location = new Point(valueLeft, top), Width = 80 };
            Controls.Add(MakeLabel("Port:", top));
            top += rowH;

            txtDatabase = new TextBox { Location = new Point(valueLeft, top), Width = 300 };
            Controls.Add(MakeLabel("Database:", top));
            top += rowH;

            txtUser = new TextBox { Location = new Point(valueLeft, top), Width = 300 };
            Controls.Add(MakeLabel("User:", top));
            top += rowH;

            txtPassword = new TextBox
            {
                Location = new Point(valueLeft, top),
                Width = 300,
                UseSystemPasswordChar = true
            };
            Controls.Add(MakeLabel("Password:", top));
            top += rowH;

            chkShowPassword = new CheckBox
            {
                Text = "Show password",
                Location = new Point(valueLeft, top - 4),
                AutoSize = true
            };
            // Ticking the box clears UseSystemPasswordChar, which shows the password; unticking it
            // masks the password again.
            chkShowPassword.CheckedChanged += (_, _) => txtPassword!.UseSystemPasswordChar = !chkShowPassword.Checked;
            top += rowH;

            lblResult = new Label
            {
                Location = new Point(pad, top + 4),
                Size = new Size(402, 18),
                Text = ""
            };

            // The label's bottom is 242 + 18 = 260, so the buttons start at 268.
            int buttonsTop = lblResult.Bottom + 8;

            btnTest = new Button { Text = "Test Connection", Location = new Point(pad, buttonsTop), Size = new Size(120, 28) };
            btnTest.Click += btnTest_Click;

            // right is 416, which puts Cancel at 326 and Save at 228 with an 8 px gap between
            // them. Cancel's right edge then keeps the same 14 px margin as pad.
            const int right = 430 - pad;
            int cancelLeft = right - 90;
            int saveLeft = cancelLeft - 8 - 90;

            btnSave = new Button { Text = "Save", Location = new Point(saveLeft, buttonsTop), Size = new Size(90, 28) };
            btnSave.Click += btnSave_Click;

            btnCancel = new Button
            {
                Text = "Cancel",
                Location = new Point(cancelLeft, buttonsTop),
                Size = new Size(90, 28),
                DialogResult = DialogResult.Cancel
            };

            // The height works out to 268 + 28 + 14 = 310.
            ClientSize = new Size(430, btnCancel.Bottom + 14);

            Controls.AddRange(new Control[]
            {
                lblIntro, txtHost, txtPort, txtDatabase, txtUser, txtPassword,
                chkShowPassword, lblResult, btnTest, btnSave, btnCancel
            });

            // Enter runs Save along with its validation. Esc closes the dialog through Cancel's
            // DialogResult.
            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }
    }
}
