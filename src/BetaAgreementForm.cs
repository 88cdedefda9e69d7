/*
 * Shows a beta-program disclaimer dialog and records whether the user accepted it, registering
 * them with a server the first time. The constructor parses the expiry, refuses to build the form
 * once it has passed, and then lays out the controls. Two timers run while the form is open: one
 * refreshes the countdown each second and closes the form at expiry, and one polls the
 * disclaimer's scroll bar until it reaches the bottom and enables "I Agree". Whether `ConfigFile`
 * exists decides whether name and email fields are built and validated and whether the server POST
 * happens. The caller reads `UserAgreed` after the form closes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Globalization;
using VisualSegueEditorv2;

namespace VisualSegueEditorv2
{
    public class BetaAgreementForm : Form
    {
        /// <summary>
        /// Its existence marks the user as registered; `SendUserInfoIfNeeded` writes it after any
        /// POST attempt, whether the attempt succeeds, fails or throws.
        /// </summary>
        private static readonly string ConfigFile = AppPaths.LogFile("beta_user.json");
        /// <summary>
        /// Each `Log` call appends one timestamped line here.
        /// </summary>
        private static readonly string LogFile = AppPaths.LogFile("beta_registration.log");

        /// <summary>
        /// `txtName` and `txtEmail` are only created by `CreateInputFields`, so they stay null when
        /// `ConfigFile` already existed at construction.
        /// </summary>
        private TextBox txtName;
        private TextBox txtEmail;
        private TextBox txtDisclaimer;
        private Button btnAgree;
        private Button btnExit;
        private Label lblCountdown;
        private Label lblName;
        private Label lblEmail;
        /// <summary>
        /// Both timers are stopped, disposed and set to null in `OnFormClosing`, so `Dispose` only
        /// disposes them when closing never ran.
        /// </summary>
        private System.Windows.Forms.Timer countdownTimer;
        private System.Windows.Forms.Timer scrollCheckTimer;

        private string betaVersion;
        private string applicationName;
        private string applicationId;
        /// <summary>
        /// Held in UTC after the constructor, so every comparison is against `DateTime.UtcNow`.
        /// </summary>
        private DateTime expiryDate;
        private string serverUrl;

        /// <summary>
        /// `SB_VERT` selects the vertical scroll bar; `SIF_ALL` asks `GetScrollInfo` for range,
        /// page size and positions.
        /// </summary>
        private const int SB_VERT = 1;
        private const int SIF_ALL = 0x17;

        [DllImport("user32.dll")]
        private static extern int GetScrollPos(IntPtr hWnd, int nBar);

        /// <summary>
        /// Fills the passed `SCROLLINFO` for the text box's vertical scroll bar and returns false
        /// when the call fails.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetScrollInfo(IntPtr hwnd, int nBar, ref SCROLLINFO lpsi);

        /// <summary>
        /// Mirrors the Win32 `SCROLLINFO` layout: seven 32-bit fields in this exact order, because
        /// the struct is marshalled by reference.
        /// </summary>
        private struct SCROLLINFO
        {
            public int cbSize;
            public int fMask;
            public int nMin;
            public int nMax;
            public int nPage;
            public int nPos;
            public int nTrackPos;
        }

        /// <summary>
        /// Set to true only just before the registration await in `BtnAgree_Click`, and reset to
        /// false on an error, on Exit or at expiry.
        /// </summary>
        public bool UserAgreed { get; private set; }

        /// <summary>
        /// Throws before any control is created, so a caller that constructs this form must handle
        /// both an unparsable and an already-expired date.
        /// </summary>
        public BetaAgreementForm(string version, string expires, string message,
                                 string serverEndpoint, string appName = null, string appId = null)
        {
            betaVersion = version;
            applicationName = appName ?? "Application";
            applicationId = appId;
            serverUrl = serverEndpoint;

            // With `RoundtripKind`, a trailing "Z" yields a UTC value, an explicit offset yields
            // local time, and a string without either yields an unspecified kind.
            if (!DateTime.TryParse(expires, CultureInfo.InvariantCulture,
                                   DateTimeStyles.RoundtripKind, out expiryDate))
            {
                throw new ArgumentException("Invalid expiry date format. Expected ISO 8601 format.");
            }

            // An unspecified kind is treated as local time by `ToUniversalTime`, so a date without
            // a zone is read in the machine's time zone.
            expiryDate = expiryDate.ToUniversalTime();
            if (DateTime.UtcNow >= expiryDate)
            {
                throw new InvalidOperationException("This beta version has expired.");
            }

            InitializeUI(message);
        }

        private void InitializeUI(string message)
        {
            // The dialog has a fixed size, and the controls below are placed at absolute pixel
            // positions inside it.
            this.Text = $"{applicationName} - Beta Version Disclaimer";
            this.Width = 540;
            this.Height = 600;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            // Warning Header
            Label lblWarning = new Label
            {
                Left = 0,
                Top = 0,
                Width = this.ClientSize.Width,
                Height = 50,
                Text = applicationName.ToUpper() + "\nBETA VERSION " + betaVersion,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.Red,
                ForeColor = System.Drawing.Color.White,
                Font = new System.Drawing.Font("Segoe UI", 12, System.Drawing.FontStyle.Bold),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            this.Controls.Add(lblWarning);

            // Expiry Countdown
            lblCountdown = new Label
            {
                Left = 20,
                Top = 60,
                Width = 480,
                Height = 20,
                Text = GetCountdownText(),
                Font = new System.Drawing.Font("Segoe UI", 9, System.Drawing.FontStyle.Bold)
            };
            this.Controls.Add(lblCountdown);

            // Refreshes the countdown label every second; see `CountdownTimer_Tick` for closing
            // the form at expiry.
            countdownTimer = new System.Windows.Forms.Timer { Interval = 1000 };
            countdownTimer.Tick += CountdownTimer_Tick;
            countdownTimer.Start();

            // Message
            Label lblMessage = new Label
            {
                Left = 20,
                Top = 85,
                Width = 480,
                Height = 40,
                Text = SanitizeMessage(message),
                ForeColor = System.Drawing.Color.DarkBlue
            };
            this.Controls.Add(lblMessage);

            // Disclaimer Text (read-only, selection kept at zero)
            txtDisclaimer = new TextBox
            {
                Left = 20,
                Top = 130,
                Width = 480,
                Height = 200
            };
            // Multiline with a vertical scroll bar is what gives `CheckDisclaimerScrolled` a
            // scroll range to measure.
            txtDisclaimer.Multiline = true;
            txtDisclaimer.ScrollBars = ScrollBars.Vertical;
            txtDisclaimer.ReadOnly = true;

            txtDisclaimer.BackColor = System.Drawing.Color.White;
            txtDisclaimer.Text = GetDisclaimerText();
            txtDisclaimer.TabStop = false;  // Prevent tab focus
            txtDisclaimer.HideSelection = true;  // Hide selection highlight when unfocused
            // Starts with the caret at the top and nothing selected.
            txtDisclaimer.SelectionStart = 0;
            txtDisclaimer.SelectionLength = 0;

            // Focusing the box can select its text, so the selection is reset to empty on every
            // entry.
            txtDisclaimer.Enter += (s, e) => {
                txtDisclaimer.SelectionStart = 0;
                txtDisclaimer.SelectionLength = 0;
            };

            this.Controls.Add(txtDisclaimer);

            // Timer to check scroll position
            scrollCheckTimer = new System.Windows.Forms.Timer { Interval = 100 };
            // Polls every 100 ms, because the read-only text box is checked by querying its scroll
            // bar rather than through an event.
            scrollCheckTimer.Tick += (s, e) => CheckDisclaimerScrolled();
            scrollCheckTimer.Start();

            // Instruction Label
            Label lblScrollInstruction = new Label
            {
                Left = 20,
                Top = 335,
                Width = 480,
                Height = 20,
                Text = "⬆ Please scroll to the bottom of the disclaimer to continue",
                Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Italic),
                ForeColor = System.Drawing.Color.DarkRed,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            this.Controls.Add(lblScrollInstruction);

            // Input Fields
            if (!File.Exists(ConfigFile))
            {
                // Name and email fields appear only before the first registration.
                CreateInputFields();
            }
            else
            {
                // Shown instead of the input fields, in the same vertical slot.
                Label lblReadOnly = new Label
                {
                    Left = 20,
                    Top = 365,
                    Width = 480,
                    Height = 60,
                    Text = "You are already registered for this beta version.\n\nEmail verification will be checked when you continue.",
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Font = new System.Drawing.Font("Segoe UI", 9, System.Drawing.FontStyle.Regular),
                    ForeColor = System.Drawing.Color.Green
                };
                this.Controls.Add(lblReadOnly);
            }

            // Buttons
            btnAgree = new Button
            {
                Text = "I Agree",
                Left = 140,
                Top = 520,
                Width = 120,
                Height = 35,
                Font = new System.Drawing.Font("Segoe UI", 10, System.Drawing.FontStyle.Bold),
                Enabled = false
            };
            // `btnAgree` starts disabled, and `CheckDisclaimerScrolled` is the only code that
            // enables it before the first click.
            btnAgree.Click += BtnAgree_Click;

            btnExit = new Button
            {
                Text = "Exit",
                Left = 280,
                Top = 520,
                Width = 120,
                Height = 35,
                Font = new System.Drawing.Font("Segoe UI", 10, System.Drawing.FontStyle.Regular)
            };
            // Exit leaves `UserAgreed` false without any registration or file write.
            btnExit.Click += (s, e) => {
                UserAgreed = false;
                this.Close();
            };

            this.Controls.Add(btnAgree);
            this.Controls.Add(btnExit);
        }

        /// <summary>
        /// Fills the area between the scroll instruction and the buttons, from Top 363 to about
        /// 470, with name and email rows and a consent note.
        /// </summary>
        private void CreateInputFields()
        {
            lblName = new Label
            {
                Left = 20,
                Top = 365,
                Width = 100,
                Height = 20,
                Text = "Full Name:",
                Font = new System.Drawing.Font("Segoe UI", 9, System.Drawing.FontStyle.Bold),
                TextAlign = System.Drawing.ContentAlignment.MiddleRight
            };
            this.Controls.Add(lblName);

            txtName = new TextBox
            {
                Left = 125,
                Top = 363,
                Width = 375,
                Height = 25
            };
            this.Controls.Add(txtName);

            lblEmail = new Label
            {
                Left = 20,
                Top = 395,
                Width = 100,
                Height = 20,
                Text = "Email Address:",
                Font = new System.Drawing.Font("Segoe UI", 9, System.Drawing.FontStyle.Bold),
                TextAlign = System.Drawing.ContentAlignment.MiddleRight
            };
            this.Controls.Add(lblEmail);

            txtEmail = new TextBox
            {
                Left = 125,
                Top = 393,
                Width = 375,
                Height = 25
            };
            this.Controls.Add(txtEmail);

            Label lblConsentNote = new Label
            {
                Left = 20,
                Top = 425,
                Width = 480,
                Height = 45,
                Text = "Your information will be stored securely and used only for beta program management. " +
                       "You may request deletion at any time by contacting the developer. " +
                       "Email verification will be checked each time you run the application.",
                Font = new System.Drawing.Font("Segoe UI", 7.5f, System.Drawing.FontStyle.Italic),
                ForeColor = System.Drawing.Color.DarkGray
            };
            this.Controls.Add(lblConsentNote);
        }

        /// <summary>
        /// Once the button is enabled this returns immediately; it has also stopped its own timer
        /// by then.
        /// </summary>
        private void CheckDisclaimerScrolled()
        {
            if (btnAgree.Enabled) return;

            try
            {
                SCROLLINFO si = new SCROLLINFO();
                // Win32 requires `cbSize` to hold the struct size, and `fMask` picks which fields
                // are filled.
                si.cbSize = Marshal.SizeOf(si);
                si.fMask = SIF_ALL;

                if (GetScrollInfo(txtDisclaimer.Handle, SB_VERT, ref si))
                {
                    // Counts as the bottom when the position is within 10 units of `nMax - nPage`.
                    // For example, with nMax 500 and nPage 200 the threshold is 290, so nPos 290
                    // passes and 280 does not. It also counts when the text fits without scrolling
                    // (`nMax <= nPage`).
                    bool isAtBottom = si.nPos >= (si.nMax - si.nPage - 10) || si.nMax <= si.nPage;

                    if (isAtBottom)
                    {
                        btnAgree.Enabled = true;
                        btnAgree.BackColor = System.Drawing.Color.LightGreen;
                        // Stops polling once the condition is met, so the button is not re-enabled
                        // or recoloured on later ticks.
                        scrollCheckTimer?.Stop();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The expiry date is shown in local time and is built once, when `InitializeUI` runs.
        /// </summary>
        private string GetDisclaimerText()
        {
            return
                "BETA SOFTWARE AGREEMENT AND TERMS OF USE:\r\n\r\n" +
                "1. THIS SOFTWARE IS PROVIDED AS-IS, IN BETA FORM FOR TESTING PURPOSES ONLY.\r\n\r\n" +
                "2. UNRESTRICTED ACCESS & DETAILED USAGE TRACKING: During the beta testing period, all features and functionality " +
                "are fully unlocked and available without restriction. To help improve the software, detailed usage data is collected " +
                "including button clicks, feature usage, navigation patterns, user workflows, and interaction timing. " +
                "This data is used solely to understand how users interact with the software and improve user experience.\r\n\r\n" +
                "3. USE AT YOUR OWN RISK. This software may contain bugs, errors, or defects that could cause system instability, data loss, or other issues.\r\n\r\n" +
                "4. THE DEVELOPER DISCLAIMS ALL WARRANTIES, EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED TO WARRANTIES OF MERCHANTABILITY, " +
                "FITNESS FOR A PARTICULAR PURPOSE, AND NON-INFRINGEMENT.\r\n\r\n" +
                "5. THE DEVELOPER IS NOT LIABLE FOR ANY DAMAGES, INCLUDING BUT NOT LIMITED TO DIRECT, INDIRECT, INCIDENTAL, CONSEQUENTIAL, " +
                "OR PUNITIVE DAMAGES ARISING FROM USE OF THIS SOFTWARE, INCLUDING DATA LOSS, SYSTEM FAILURES, OR BUSINESS INTERRUPTION.\r\n\r\n" +
                "6. DATA COLLECTION: Your name, email address, IP address, and system information will be collected, stored securely, " +
                "and used solely for beta program management, bug tracking, and communication about this software. " +
                "This data will not be shared with third parties except as required by law.\r\n\r\n" +
                "7. PRIVACY RIGHTS: You have the right to request access to, correction of, or deletion of your data at any time " +
                "by contacting the developer.\r\n\r\n" +
                "8. BETA EXPIRATION: This beta version will expire on " + expiryDate.ToLocalTime().ToString("MMMM dd, yyyy") + ". " +
                "After this date, the software will cease to function.\r\n\r\n" +
                "9. EMAIL VERIFICATION: Your email address must be verified before you can use this software. " +
                "Verification status is checked with our server each time you run the application.\r\n\r\n" +
                "10. FEEDBACK: By using this beta software, you agree that any feedback, suggestions, or bug reports you provide " +
                "may be used by the developer without compensation.\r\n\r\n" +
                "11. BY CLICKING 'I AGREE', YOU ACKNOWLEDGE THAT YOU HAVE READ, UNDERSTOOD, AND ACCEPT THESE TERMS, " +
                "CONSENT TO DATA COLLECTION AS DESCRIBED, AND ACCEPT ALL RISKS ASSOCIATED WITH USING BETA SOFTWARE.\r\n\r\n" +
                "Please scroll to the bottom to enable the 'I Agree' button.";
        }

        private string GetCountdownText()
        {
            // The cast truncates toward zero. With 1.9 days left this shows "Expires in 1 day",
            // and with 0.5 days left it shows "Expires TODAY". Because -0.5 also truncates to 0,
            // "EXPIRED" only appears a full day after expiry; `CountdownTimer_Tick` closes the
            // form first.
            TimeSpan timeLeft = expiryDate - DateTime.UtcNow;
            int daysLeft = (int)timeLeft.TotalDays;

            if (daysLeft < 0) return "EXPIRED";
            if (daysLeft == 0) return "Expires TODAY";
            if (daysLeft == 1) return "Expires in 1 day";
            return $"Expires in {daysLeft} days ({expiryDate.ToLocalTime():MMM dd, yyyy})";
        }

        /// <summary>
        /// Null or whitespace input gets a default text. Otherwise anything between angle brackets
        /// is removed, and the result is cut to at most 200 characters.
        /// </summary>
        private string SanitizeMessage(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
                return "Thank you for participating in our beta program.";

            // Removes every `<...>` run, including a `>` that has no matching tag.
            message = System.Text.RegularExpressions.Regex.Replace(message, "<[^>]*>", string.Empty);

            // A 250-character message becomes its first 197 characters plus "...", which is
            // exactly 200.
            if (message.Length > 200)
                message = message.Substring(0, 197) + "...";

            return message;
        }

        private void CountdownTimer_Tick(object sender, EventArgs e)
        {
            lblCountdown.Text = GetCountdownText();

            // Checked on every tick, so a form left open past expiry shows a warning and closes
            // with `UserAgreed` false.
            if (DateTime.UtcNow >= expiryDate)
            {
                countdownTimer.Stop();
                MessageBox.Show("This beta version has expired.", "Beta Expired",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                UserAgreed = false;
                this.Close();
            }
        }

        /// <summary>
        /// Disables the button before awaiting, so the button cannot start a second registration
        /// while one is in progress. On success the form closes; any exception is logged and shown,
        /// and the button is restored for another attempt.
        /// </summary>
        private async void BtnAgree_Click(object sender, EventArgs e)
        {
            if (!ValidateUserInfo()) return;

            btnAgree.Enabled = false;
            btnAgree.Text = "Processing...";

            try
            {
                // Set before the await so that `UserAgreed` is already true when `Close` runs on
                // the success path.
                UserAgreed = true;
                await SendUserInfoIfNeeded();
                this.Close();
            }
            catch (Exception ex)
            {
                LogError("Error during agreement: " + ex.Message);
                MessageBox.Show("An error occurred during registration.\n\nPlease try again or contact the developer if this persists.",
                    "Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                btnAgree.Enabled = true;
                btnAgree.Text = "I Agree";
                UserAgreed = false;
            }
        }

        private bool ValidateUserInfo()
        {
            // When `ConfigFile` exists the text boxes were never created, so validation is skipped
            // entirely.
            if (File.Exists(ConfigFile))
                return true;

            if (string.IsNullOrWhiteSpace(txtName.Text) || string.IsNullOrWhiteSpace(txtEmail.Text))
            {
                MessageBox.Show("Please enter your name and email address.",
                    "Information Required", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Requires at least two characters after trimming, so "A" or " B " is rejected.
            if (txtName.Text.Trim().Length < 2)
            {
                MessageBox.Show("Please enter a valid name.",
                    "Invalid Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            string emailPattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(txtEmail.Text.Trim(), emailPattern))
            {
                MessageBox.Show("Please enter a valid email address.",
                    "Invalid Email", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns at once when `ConfigFile` exists, so the server only sees a user who has no
        /// local record yet.
        /// </summary>
        private async Task SendUserInfoIfNeeded()
        {
            // If user data already exists, skip server call
            if (File.Exists(ConfigFile))
            {
                LogInfo("User already registered, skipping server submission.");
                return;
            }

            // Ensure config directory exists
            try
            {
                // Creates the folder that holds `ConfigFile` if it is missing; a failure is logged
                // and rethrown to `BtnAgree_Click`.
                string? configDir = Path.GetDirectoryName(Path.GetFullPath(ConfigFile));
                if (!string.IsNullOrEmpty(configDir) && !Directory.Exists(configDir))
                {
                    Directory.CreateDirectory(configDir);
                }
            }
            catch (Exception ex)
            {
                LogError("Cannot create config directory: " + ex.Message);
                throw;
            }

            // Prepare payload
            var userData = new
            {
                appId = applicationId,
                version = betaVersion,
                name = txtName?.Text.Trim(),
                email = txtEmail?.Text.Trim(),
                os = System.Runtime.InteropServices.RuntimeInformation.OSDescription,
                framework = System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription,
                architecture = System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString(),
                timestamp = DateTime.UtcNow.ToString("o")
            };

            try
            {
                LogInfo("Attempting to register with server: " + serverUrl);

                // A new client per call with a 10-second timeout. A timeout or a network failure
                // throws and is handled by the catch below.
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(10);
                    // Sends `BetaTester/` followed by the beta version as the User-Agent.
                    client.DefaultRequestHeaders.Add("User-Agent", $"BetaTester/{betaVersion}");

                    var json = JsonSerializer.Serialize(userData);
                    var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

                    var response = await client.PostAsync(serverUrl, content);
                    var responseString = await response.Content.ReadAsStringAsync();

                    // On a success status the payload is saved as indented JSON and a verification
                    // notice is shown.
                    if (response.IsSuccessStatusCode)
                    {
                        LogInfo("Server registration successful: " + responseString);

                        var json2 = JsonSerializer.Serialize(userData, new JsonSerializerOptions { WriteIndented = true });
                        File.WriteAllText(ConfigFile, json2);

                        LogInfo("User data saved locally to " + ConfigFile);

                        MessageBox.Show(
                            "✅ Registration successful!\n\n" +
                            "A verification email has been sent to:\n" +
                            userData.email + "\n\n" +
                            "Please check your inbox and click the verification link.\n\n" +
                            "Your email will be verified when you continue.",
                            "Please Verify Email",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information
                        );
                        return;
                    }
                    else
                    {
                        // A non-success status still writes `ConfigFile` and returns normally. The
                        // form then closes with `UserAgreed` true, and later runs skip
                        // registration.
                        LogWarning($"Server returned error {response.StatusCode}: {responseString}");

                        var json2 = JsonSerializer.Serialize(userData, new JsonSerializerOptions { WriteIndented = true });
                        File.WriteAllText(ConfigFile, json2);

                        MessageBox.Show(
                            "Registration with server failed, but your information has been saved locally.\n\n" +
                            "Please check your email for verification instructions.",
                            "Registration Warning",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning
                        );
                        return;
                    }
                }

            }
            catch (Exception ex)
            {
                // Writes `ConfigFile` before rethrowing. `BtnAgree_Click` then reports an error,
                // and a second click passes validation and skips the POST because the file now
                // exists.
                LogError("Error during registration: " + ex.Message);
                var json2 = JsonSerializer.Serialize(userData, new JsonSerializerOptions { WriteIndented = true });
                File.WriteAllText(ConfigFile, json2);
                throw;
            }
        }


        /// <summary>
        /// `LogInfo`, `LogWarning` and `LogError` only select the level tag passed to `Log`.
        /// </summary>
        private void LogInfo(string message)
        {
            Log("INFO", message);
        }

        private void LogWarning(string message)
        {
            Log("WARN", message);
        }

        private void LogError(string message)
        {
            Log("ERROR", message);
        }

        /// <summary>
        /// Each line uses local time, the level in brackets and the message. Any I/O error is
        /// swallowed so logging can never interrupt the dialog.
        /// </summary>
        private void Log(string level, string message)
        {
            try
            {
                string logMessage = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{level}] {message}";
                File.AppendAllText(LogFile, logMessage + Environment.NewLine);
            }
            catch { }
        }

        /// <summary>
        /// Stops and releases both timers when closing, so no tick fires against a form that is
        /// closing.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (countdownTimer != null)
            {
                countdownTimer.Stop();
                countdownTimer.Tick -= CountdownTimer_Tick;
                countdownTimer.Dispose();
                countdownTimer = null;
            }

            if (scrollCheckTimer != null)
            {
                scrollCheckTimer.Stop();
                scrollCheckTimer.Dispose();
                scrollCheckTimer = null;
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Disposes whichever timers `OnFormClosing` did not already release and set to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                countdownTimer?.Dispose();
                scrollCheckTimer?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
