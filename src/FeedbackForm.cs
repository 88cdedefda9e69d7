/*
 * Builds a dialog where a tester picks a feedback type, fills in a subject and description and,
 * for bug reports, steps and severity, then posts it all as JSON to a feedback server. The
 * constructor stacks the sections in a scrolling column above a bottom button strip. It then reads
 * session details from BetaTelemetry into sessionData, which feeds both the on-screen summary and
 * the outgoing payload. The bug radio button drives ToggleBugFields, which shows or hides the
 * steps and severity sections. Clicking Send validates the input, gathers the fields into an
 * anonymous object, serializes and posts it, and closes the dialog only on success.
 */
using System;
using System.Drawing;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    public class FeedbackForm : Form
    {
        /// <summary>
        /// Filled once by LoadSessionContext during construction. GetSessionData returns an object
        /// on every path, so later reads of its members never meet a null sessionData.
        /// </summary>
        private FeedbackData sessionData;
        private RadioButton radioBug;
        private RadioButton radioSuggestion;
        private RadioButton radioPraise;
        private RadioButton radioQuestion;
        /// <summary>
        /// Kept in fields, unlike the other section panels, because ToggleBugFields changes their
        /// visibility after construction.
        /// </summary>
        private Panel stepsPanel;
        private Panel severityPanel;
        private TextBox txtSubject;
        private TextBox txtDescription;
        private TextBox txtSteps;
        private ComboBox cmbSeverity;
        private CheckBox chkIncludeSession;
        /// <summary>
        /// Kept as a field so ToggleBugFields can force it to restack when the bug sections appear
        /// or disappear.
        /// </summary>
        private FlowLayoutPanel flowLayout;

        public FeedbackForm()
        {
            InitializeForm();
        }

        /// <summary>
        /// Order matters here: the content builders assign the control fields that ToggleBugFields
        /// and ShowSessionData read, so building must finish before LoadSessionContext fills the
        /// session label and subject.
        /// </summary>
        private void InitializeForm()
        {
            // Form properties
            Text = "Send BETA Feedback";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(700, 750);
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            MinimumSize = new Size(650, 600);

            // Create scrollable panel to hold everything
            Panel scrollPanel = new Panel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                Padding = new Padding(10)
            };

            // Create flow layout panel for content
            flowLayout = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowOnly,
                WrapContents = false,
                Padding = new Padding(5),
                Width = 660
            };

            // Build form content
            BuildFormContent(flowLayout);

            // Add buttons at the bottom (always visible)
            Panel buttonsPanel = BuildButtonsPanel();

            scrollPanel.Controls.Add(flowLayout);

            // WinForms docks children starting from the last one added. Adding the fill panel
            // first lets the bottom button strip take its 50 pixels before the scroll panel fills
            // the rest, so swapping these two adds changes which control claims space first.
            Controls.Add(scrollPanel);
            Controls.Add(buttonsPanel);

            // Load session context
            LoadSessionContext();
        }

        private void BuildFormContent(FlowLayoutPanel flowLayout)
        {
            // This is 20 less than the flow panel's 660, leaving room for its 5-pixel padding on
            // each side so sections fit inside it.
            int contentWidth = 640;

            // Header
            var lblTitle = new Label
            {
                Text = "Send BETA Feedback",
                Font = new Font(Font.FontFamily, 12, FontStyle.Bold),
                AutoSize = true,
                Margin = new Padding(0, 0, 0, 15),
                Width = contentWidth
            };

            // Session info panel
            var sessionPanel = BuildSessionPanel(contentWidth);

            // Feedback type group
            var feedbackTypeGroup = BuildFeedbackTypeGroup(contentWidth);

            // Subject
            var subjectPanel = BuildSubjectPanel(contentWidth);

            // Description
            var descPanel = BuildDescriptionPanel(contentWidth);

            // Bug section (steps and severity)
            stepsPanel = BuildStepsPanel(contentWidth);
            severityPanel = BuildSeverityPanel(contentWidth);

            // Include session checkbox
            chkIncludeSession = BuildIncludeSessionCheckbox(contentWidth);

            // A TopDown flow with WrapContents off stacks everything in one column, so this
            // insertion order is the on-screen order from top to bottom.
            flowLayout.Controls.Add(lblTitle);
            flowLayout.Controls.Add(sessionPanel);
            flowLayout.Controls.Add(feedbackTypeGroup);
            flowLayout.Controls.Add(subjectPanel);
            flowLayout.Controls.Add(descPanel);
            flowLayout.Controls.Add(stepsPanel);
            flowLayout.Controls.Add(severityPanel);
            flowLayout.Controls.Add(chkIncludeSession);

            // Both bug sections start hidden, and the ToggleBugFields call just below resets them
            // from radioBug. Because radioBug starts checked, they end up visible when the dialog
            // opens.
            stepsPanel.Visible = false;
            severityPanel.Visible = false;

            // Force initial toggle
            ToggleBugFields();
        }

        private Panel BuildSessionPanel(int width)
        {
            var panel = new Panel
            {
                BorderStyle = BorderStyle.FixedSingle,
                Padding = new Padding(10),
                Margin = new Padding(0, 0, 0, 15),
                BackColor = Color.WhiteSmoke,
                Width = width,
                Height = 100
            };

            var lbl = new Label
            {
                Text = "Session Details",
                Font = new Font(Font, FontStyle.Bold),
                Location = new Point(5, 5),
                AutoSize = true
            };

            // ShowSessionData finds this label later by its Name, since the label is not kept in a
            // field. Renaming it here means the session text silently stops being filled in.
            var lblDetails = new Label
            {
                Name = "lblSessionDetails",
                Location = new Point(5, 30),
                Width = width - 30,
                Height = 60,
                Text = "Loading session information...",
                Font = new Font(Font, FontStyle.Regular)
            };

            panel.Controls.Add(lbl);
            panel.Controls.Add(lblDetails);
            return panel;
        }

        private GroupBox BuildFeedbackTypeGroup(int width)
        {
            var group = new GroupBox
            {
                Text = "Feedback Type",
                Width = width,
                Height = 80,
                Margin = new Padding(0, 0, 0, 15)
            };

            // Checked by default, so a new dialog starts as a bug report with the steps and
            // severity sections shown and the steps required.
            radioBug = new RadioButton
            {
                Text = "Bug Report",
                Checked = true,
                Location = new Point(15, 25),
                AutoSize = true
            };

            radioSuggestion = new RadioButton
            {
                Text = "Feature Suggestion",
                Location = new Point(150, 25),
                AutoSize = true
            };

            radioPraise = new RadioButton
            {
                Text = "Feedback/Praise",
                Location = new Point(15, 50),
                AutoSize = true
            };

            radioQuestion = new RadioButton
            {
                Text = "Question/Help",
                Location = new Point(150, 50),
                AutoSize = true
            };

            // Switching options raises CheckedChanged on both the button losing the check and the
            // one gaining it, so ToggleBugFields runs twice per switch. It reads only
            // radioBug.Checked, so both runs give the same result.
            radioBug.CheckedChanged += (s, e) => ToggleBugFields();
            radioSuggestion.CheckedChanged += (s, e) => ToggleBugFields();
            radioPraise.CheckedChanged += (s, e) => ToggleBugFields();
            radioQuestion.CheckedChanged += (s, e) => ToggleBugFields();

            group.Controls.Add(radioBug);
            group.Controls.Add(radioSuggestion);
            group.Controls.Add(radioPraise);
            group.Controls.Add(radioQuestion);

            return group;
        }

        private Panel BuildSubjectPanel(int width)
        {
            var panel = new Panel
            {
                Width = width,
                Height = 60,
                Margin = new Padding(0, 0, 0, 15)
            };

            var lbl = new Label
            {
                Text = "Subject:",
                Location = new Point(0, 5),
                Width = 80,
                TextAlign = ContentAlignment.MiddleRight
            };

            // ShowSessionData pre-fills this box, but ValidateInput never checks it, so an empty
            // subject is sent if the user clears the text.
            txtSubject = new TextBox
            {
                Location = new Point(0, 28),
                Width = width,
                MaxLength = 100
            };

            panel.Controls.Add(lbl);
            panel.Controls.Add(txtSubject);
            return panel;
        }

        private Panel BuildDescriptionPanel(int width)
        {
            var panel = new Panel
            {
                Width = width,
                Height = 150,
                Margin = new Padding(0, 0, 0, 15)
            };

            var lbl = new Label
            {
                Text = "Description:",
                Location = new Point(0, 5),
                AutoSize = true
            };

            // The description is the only field required for every feedback type, up to 2000
            // characters.
            txtDescription = new TextBox
            {
                Multiline = true,
                Location = new Point(0, 28),
                Width = width,
                Height = 115,
                ScrollBars = ScrollBars.Vertical,
                MaxLength = 2000
            };

            panel.Controls.Add(lbl);
            panel.Controls.Add(txtDescription);
            return panel;
        }

        private Panel BuildStepsPanel(int width)
        {
            var panel = new Panel
            {
                Width = width,
                Height = 130,
                Margin = new Padding(0, 0, 0, 15)
            };

            var lbl = new Label
            {
                Text = "Steps to Reproduce:",
                Location = new Point(0, 5),
                AutoSize = true
            };

            txtSteps = new TextBox
            {
                Multiline = true,
                Location = new Point(0, 28),
                Width = width,
                Height = 95,
                ScrollBars = ScrollBars.Vertical,
                MaxLength = 1000
            };

            panel.Controls.Add(lbl);
            panel.Controls.Add(txtSteps);
            return panel;
        }

        private Panel BuildSeverityPanel(int width)
        {
            var panel = new Panel
            {
                Width = width,
                Height = 60,
                Margin = new Padding(0, 0, 0, 15)
            };

            var lbl = new Label
            {
                Text = "Severity:",
                Location = new Point(0, 5),
                AutoSize = true
            };

            cmbSeverity = new ComboBox
            {
                Location = new Point(0, 28),
                Width = 200,
                DropDownStyle = ComboBoxStyle.DropDownList
            };

            // DropDownList limits the severity to these four entries. Index 1 makes Medium the
            // default, and CollectFeedbackData sends the chosen entry's text.
            cmbSeverity.Items.AddRange(new object[] { "Low", "Medium", "High", "Critical" });
            cmbSeverity.SelectedIndex = 1;

            panel.Controls.Add(lbl);
            panel.Controls.Add(cmbSeverity);
            return panel;
        }

        private CheckBox BuildIncludeSessionCheckbox(int width)
        {
            // Its state travels to the server as the includeSessionData value in the payload.
            return new CheckBox
            {
                Text = "Include session workflow data (helps with debugging)",
                Checked = true,
                Width = width,
                AutoSize = false,
                Height = 40,
                Margin = new Padding(0, 0, 0, 15)
            };
        }

        private Panel BuildButtonsPanel()
        {
            var panel = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 50,
                Padding = new Padding(10)
            };

            var btnSend = new Button
            {
                Text = "Send Feedback",
                Location = new Point(panel.Width - 250, 10),
                Width = 120,
                Height = 30,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };
            // The async lambda lets the dialog stay responsive while the request runs; failures
            // are handled inside SendFeedbackAsync. The button is off meanwhile, so a second
            // click cannot send the feedback twice.
            btnSend.Click += async (s, e) =>
            {
                btnSend.Enabled = false;
                await SendFeedbackAsync();
                btnSend.Enabled = true;
            };

            // With DialogResult set to Cancel, a click ends a ShowDialog call without any Click
            // handler.
            var btnCancel = new Button
            {
                Text = "Cancel",
                Location = new Point(panel.Width - 120, 10),
                Width = 100,
                Height = 30,
                DialogResult = DialogResult.Cancel,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };

            panel.Controls.Add(btnSend);
            panel.Controls.Add(btnCancel);
            return panel;
        }

        /// <summary>
        /// Runs at build time and on every radio change. PerformLayout makes the flow panel restack
        /// immediately, and because a FlowLayoutPanel leaves hidden controls out of the flow, the
        /// include-session checkbox moves up under the description when the bug sections hide.
        /// </summary>
        private void ToggleBugFields()
        {
            bool isBug = radioBug.Checked;
            stepsPanel.Visible = isBug;
            severityPanel.Visible = isBug;
            flowLayout.PerformLayout();
        }

        private void LoadSessionContext()
        {
            sessionData = GetSessionData();
            ShowSessionData();
        }

        /// <summary>
        /// Each BetaTelemetry value that comes back null is replaced by a fallback. If any call
        /// throws, the partly built object is dropped and the same full set of fallbacks is
        /// returned, so no field here is ever null.
        /// </summary>
        private FeedbackData GetSessionData()
        {
            try
            {
                return new FeedbackData
                {
                    SessionId = BetaTelemetry.GetSessionId() ?? "unknown",
                    Version = BetaTelemetry.GetVersion() ?? "unknown",
                    ServerUrl = BetaTelemetry.GetServerUrl() ?? "https://beta.vendor.example",
                    UserEmail = BetaTelemetry.GetUserEmail() ?? "unknown",
                    UserName = BetaTelemetry.GetUserName() ?? "unknown"
                };
            }
            catch (Exception ex)
            {
                // The console line is the only trace of the failure; the dialog still opens, using
                // the fallback values.
                Console.WriteLine($"Error loading session context: {ex.Message}");
            }

            return new FeedbackData
            {
                SessionId = "unknown",
                Version = "unknown",
                ServerUrl = "https://beta.vendor.example",
                UserEmail = "unknown",
                UserName = "unknown"
            };
        }

        /// <summary>
        /// Runs once at construction, so the timestamp shown is when the dialog was built, in local
        /// time. The payload instead records UTC at send time.
        /// </summary>
        private void ShowSessionData()
        {
            try
            {
                // The search starts at the form itself, so it reaches the label nested in the
                // session panel, inside the flow and scroll panels.
                var lblDetails = FindControlByName<Label>(this, "lblSessionDetails");
                if (lblDetails != null)
                {
                    lblDetails.Text = $"Session ID: {sessionData.SessionId}\n" +
                                     $"User: {sessionData.UserName} ({sessionData.UserEmail})\n" +
                                     $"Version: {sessionData.Version}\n" +
                                     $"Timestamp: {DateTime.Now:yyyy-MM-dd HH:mm:ss}";
                }

                // Pre-fill subject with context
                if (string.IsNullOrEmpty(txtSubject?.Text))
                {
                    // The subject box is empty at construction, so this always fills it. With the
                    // fallback user name it reads "Feedback from unknown - " followed by the local
                    // date and time in yyyy-MM-dd HH:mm form.
                    txtSubject.Text = $"Feedback from {sessionData.UserName} - {DateTime.Now:yyyy-MM-dd HH:mm}";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error loading session data: {ex.Message}");
            }
        }

        /// <summary>
        /// Depth-first search that checks a control before its children, taking children in
        /// collection order. It returns the first control whose Name matches and whose type is T,
        /// or null when none does; a name match of the wrong type is skipped and the search goes
        /// on.
        /// </summary>
        private T FindControlByName<T>(Control parent, string name) where T : Control
        {
            if (parent.Name == name && parent is T)
                return (T)parent;

            foreach (Control child in parent.Controls)
            {
                var found = FindControlByName<T>(child, name);
                if (found != null)
                    return found;
            }

            return null;
        }

        /// <summary>
        /// Every failure ends in a message box and leaves the dialog open with the user's text
        /// intact; only a successful post closes it. The click handler re-enables the send button
        /// once this returns.
        /// </summary>
        private async Task SendFeedbackAsync()
        {
            try
            {
                // A failed check has already shown its own message and moved focus, so this
                // returns without another message.
                if (!ValidateInput())
                    return;

                var feedbackData = CollectFeedbackData();

                bool success = await SendFeedbackToServerAsync(feedbackData);

                if (success)
                {
                    MessageBox.Show("Thank you for your feedback! It has been sent successfully.",
                                  "Feedback Sent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Setting DialogResult ends ShowDialog with OK for the caller, and Close also
                    // shuts the form when it was shown without ShowDialog.
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    MessageBox.Show("Failed to send feedback. Please try again later.",
                                  "Send Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // SendFeedbackToServerAsync turns its own errors into false, so this catch only
                // sees exceptions from validation, collecting the fields or the message boxes.
                MessageBox.Show($"Error sending feedback: {ex.Message}", "Error",
                              MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Whitespace-only text counts as empty. Steps are required only for Bug Report, the same
        /// condition under which ToggleBugFields shows them.
        /// </summary>
        private bool ValidateInput()
        {
            // Validate description
            if (string.IsNullOrWhiteSpace(txtDescription?.Text))
            {
                MessageBox.Show("Please provide a description of your feedback.",
                              "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtDescription.Focus();
                return false;
            }

            // If bug is selected, validate steps to reproduce
            if (radioBug.Checked)
            {
                if (string.IsNullOrWhiteSpace(txtSteps?.Text))
                {
                    MessageBox.Show("For bug reports, please provide steps to reproduce the issue.",
                                  "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtSteps.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The anonymous object's property names become the JSON keys unchanged under
        /// JsonSerializer's default options. The type chain falls through to "question" when none
        /// of the first three buttons is checked. For non-bug types, steps and severity are null,
        /// which default serialization writes as JSON null rather than omitting them. The session
        /// fields are filled in whatever the checkbox state, and that state travels separately as
        /// includeSessionData.
        /// </summary>
        private object CollectFeedbackData()
        {
            return new
            {
                feedbackType = radioBug.Checked ? "bug" :
                              radioSuggestion.Checked ? "suggestion" :
                              radioPraise.Checked ? "feedback" : "question",
                subject = txtSubject.Text,
                description = txtDescription.Text,
                stepsToReproduce = radioBug.Checked ? txtSteps.Text : null,
                severity = radioBug.Checked ? cmbSeverity.Text : null,
                includeSessionData = chkIncludeSession.Checked,
                sessionId = sessionData.SessionId,
                userEmail = sessionData.UserEmail,
                userName = sessionData.UserName,
                version = sessionData.Version,
                timestamp = DateTime.UtcNow,
                machineName = Environment.MachineName,
                osVersion = Environment.OSVersion.ToString()
            };
        }

        private async Task<bool> SendFeedbackToServerAsync(object feedbackData)
        {
            // ServerUrl gets a fallback whenever BetaTelemetry returns null, so this early false
            // can only come from an empty string.
            if (string.IsNullOrEmpty(sessionData.ServerUrl))
                return false;

            try
            {
                // A new client is created and disposed for each send. When the 30-second timeout
                // runs out, it surfaces as an exception that the catch below turns into false.
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
                client.DefaultRequestHeaders.Add("User-Agent", $"BetaTester/{sessionData.Version}");

                var json = JsonSerializer.Serialize(feedbackData, new JsonSerializerOptions { WriteIndented = false });
                Console.WriteLine($"[Feedback] Sending to: {sessionData.ServerUrl}/beta_feedback.php");
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await client.PostAsync($"{sessionData.ServerUrl}/beta_feedback.php", content);
                Console.WriteLine($"[Feedback] Response: {response.StatusCode}");
                // Only IsSuccessStatusCode is checked, so a 4xx or 5xx reply yields false rather
                // than an exception, and the response body is not read.
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                // Network, timeout and serialization failures all end here, so the caller shows
                // the same generic failure message as for an error status.
                Console.WriteLine($"[Feedback] Error sending feedback: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Snapshot of the session values shown in the dialog and sent with the feedback. ServerUrl
        /// is used only to address the post and is not part of the payload.
        /// </summary>
        private class FeedbackData
        {
            public string SessionId { get; set; }
            public string Version { get; set; }
            public string ServerUrl { get; set; }
            public string UserEmail { get; set; }
            public string UserName { get; set; }
        }
    }
}
