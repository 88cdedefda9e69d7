using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Automatically tracks user workflows during beta testing
    /// Records UI interactions, form transitions, and user behaviors
    /// </summary>
    public static class BetaWorkflowTracker
    {
        /// <summary>
        /// Holds the actions since the last save; the sent ones are removed only after a summary
        /// event is sent successfully, so a failed send keeps them for the next attempt.
        /// </summary>
        private static List<WorkflowAction> currentWorkflow = new();
        private static DateTime lastActionTime = DateTime.UtcNow;
        private static int actionSequence = 0;
        private static bool isInitialized = false;
        /// <summary>
        /// An action arriving more than 300 seconds after the previous one first flushes the
        /// pending actions as a finished workflow.
        /// </summary>
        private const int NEW_WORKFLOW_THRESHOLD_SECONDS = 300; // 5 minutes idle = new workflow
        private class WorkflowAction
        {
            public int Sequence { get; set; }
            public string ActionType { get; set; } = "";
            public string ControlName { get; set; } = "";
            public string ControlText { get; set; } = "";
            public string ControlType { get; set; } = "";
            public string FormName { get; set; } = "";
            public DateTime Timestamp { get; set; }
            public double SecondsSinceLastAction { get; set; }
        }

        /// <summary>
        /// Start tracking workflows for the current session
        /// Should be called on app startup after beta mode is confirmed
        /// </summary>
        public static void Initialize(Form mainForm)
        {
            // Outside beta mode nothing is hooked, and every later public entry point also returns
            // early because isInitialized stays false.
            if (!BetaManager.IsBetaMode)
                return;

            // Must be set before hooking, since HookIntoForm returns immediately while
            // isInitialized is false.
            isInitialized = true;

            // Hook into the main form's events
            HookIntoForm(mainForm);

            // Also hook into all other currently open forms; mainForm is usually among them and is
            // already hooked.
            Application.OpenForms.Cast<Form>().Where(form => form != mainForm).ToList().ForEach(form => HookIntoForm(form));
        }

        /// <summary>
        /// Hook into a form's controls to track interactions
        /// </summary>
        public static void HookIntoForm(Form form)
        {
            // Calling this twice for the same form adds duplicate handlers and records each event
            // twice, so Initialize hooks mainForm once and then every other open form.
            if (!isInitialized || !BetaManager.IsBetaMode)
                return;

            // Track form opens
            form.Shown += (s, e) =>
            {
                // form.Name and form.Text are read when the event fires, so a title changed after
                // hooking is recorded as it is at that moment.
                TrackAction("form_opened", form.Name, form.Text, "Form");
            };

            // Track form closes
            form.FormClosing += (s, e) =>
            {
                TrackAction("form_closing", form.Name, form.Text, "Form");
            };

            // Hook into all controls on the form
            HookIntoControls(form.Controls, form.Name);
        }

        /// <summary>
        /// Recursively hook into controls
        /// </summary>
        private static void HookIntoControls(Control.ControlCollection controls, string formName)
        {
            // Only controls present now are hooked; controls added to the form later are not
            // tracked unless hooked separately.
            foreach (Control control in controls)
            {
                HookIntoControl(control, formName);

                // Recursively hook nested controls
                if (control.Controls.Count > 0)
                {
                    HookIntoControls(control.Controls, formName);
                }
            }
        }

        /// <summary>
        /// Hook into a single control's events
        /// </summary>
        private static void HookIntoControl(Control control, string formName)
        {
            // Unnamed controls are skipped entirely, along with their children's own hooks through
            // this call, though HookIntoControls still recurses into them.
            if (string.IsNullOrEmpty(control.Name))
                return;

            // Button clicks
            if (control is Button button)
            {
                button.Click += (s, e) =>
                {
                    TrackAction("button_click", control.Name, control.Text, "Button", formName);
                };
            }
            // Checkbox changes - but skip track column checkboxes
            else if (control is CheckBox checkbox)
            {
                // Skip track column checkboxes (their names contain "checkBox_D")
                if (!control.Name.Contains("checkBox_D"))
                {
                    // CheckedChanged also fires on programmatic changes, so code that sets Checked
                    // is recorded as user activity.
                    checkbox.CheckedChanged += (s, e) =>
                    {
                        TrackAction("checkbox_changed", control.Name, control.Text, "CheckBox", formName, checkbox.Checked);
                    };
                }
            }
            // Radio button selections
            else if (control is RadioButton radio)
            {
                radio.CheckedChanged += (s, e) =>
                {
                    // CheckedChanged fires for both the button losing and the one gaining
                    // selection; only the newly selected one is recorded.
                    if (radio.Checked)
                    {
                        TrackAction("radio_selected", control.Name, control.Text, "RadioButton", formName);
                    }
                };
            }
            // ComboBox selections
            else if (control is ComboBox combo)
            {
                combo.SelectedIndexChanged += (s, e) =>
                {
                    // SelectedItem may be null when the selection is cleared, in which case null
                    // is sent as the data.
                    TrackAction("combobox_changed", control.Name, control.Text, "ComboBox", formName, combo.SelectedItem?.ToString());
                };
            }
            // ListBox selections
            else if (control is ListBox listbox)
            {
                listbox.SelectedIndexChanged += (s, e) =>
                {
                    TrackAction("listbox_changed", control.Name, "", "ListBox", formName, listbox.SelectedItem?.ToString());
                };
            }
            // NumericUpDown value changes
            else if (control is NumericUpDown numeric)
            {
                numeric.ValueChanged += (s, e) =>
                {
                    TrackAction("numeric_changed", control.Name, control.Text, "NumericUpDown", formName, numeric.Value);
                };
            }
            // TrackBar/Slider changes
            else if (control is TrackBar trackbar)
            {
                trackbar.ValueChanged += (s, e) =>
                {
                    TrackAction("trackbar_changed", control.Name, "", "TrackBar", formName, trackbar.Value);
                };
            }
            // TabControl tab changes
            else if (control is TabControl tabControl)
            {
                tabControl.SelectedIndexChanged += (s, e) =>
                {
                    TrackAction("tab_changed", control.Name, tabControl.SelectedTab?.Text ?? "", "TabControl", formName, tabControl.SelectedIndex);
                };
            }
        }

        /// <summary>
        /// Hook into menu items
        /// </summary>
        public static void HookIntoMenuStrip(MenuStrip menuStrip, string formName)
        {
            if (!isInitialized || !BetaManager.IsBetaMode)
                return;

            // Only menu items are hooked; separators, text boxes and combo boxes at the top level
            // are passed over, as they are in the submenus.
            foreach (var item in menuStrip.Items.OfType<ToolStripMenuItem>())
            {
                HookIntoMenuItem(item, formName);
            }
        }

        private static void HookIntoMenuItem(ToolStripMenuItem menuItem, string formName)
        {
            menuItem.Click += (s, e) =>
            {
                TrackAction("menu_click", menuItem.Name, menuItem.Text, "MenuItem", formName);
            };

            // Recursively hook submenu items
            foreach (var subItem in menuItem.DropDownItems.OfType<ToolStripMenuItem>())
            {
                HookIntoMenuItem(subItem, formName);
            }
        }

        /// <summary>
        /// Track an action and add to current workflow
        /// </summary>
        public static void TrackAction(string actionType, string actionName, string actionDetails = "",
                                       string controlType = "Custom", string formName = "", object? additionalData = null)
        {
            if (!isInitialized || !BetaManager.IsBetaMode)
                return;

            var now = DateTime.UtcNow;
            // On the first action of a session this measures from when the class was first
            // touched, not from a previous action.
            var timeSinceLastAction = (now - lastActionTime).TotalSeconds;

            // Start new workflow if idle for too long
            if (timeSinceLastAction > NEW_WORKFLOW_THRESHOLD_SECONDS && currentWorkflow.Count > 0)
            {
                // Fire-and-forget: the save sends the actions listed now, and this action, added
                // while it runs, stays for the next workflow.
                _ = SaveWorkflowAsync();
            }

            // Sequence restarts at 1 after each successful save, so numbers are unique only within
            // one workflow.
            actionSequence++;

            var action = new WorkflowAction
            {
                Sequence = actionSequence,
                ActionType = actionType,
                ControlName = actionName,
                ControlText = actionDetails, // Can be internal technical details
                ControlType = controlType,
                FormName = formName,
                Timestamp = now,
                SecondsSinceLastAction = timeSinceLastAction
            };

            currentWorkflow.Add(action);
            // Updated after the idle check so the gap is measured from the previous action, e.g.
            // actions at 0s and 400s give 400 and trigger a flush.
            lastActionTime = now;

            // Log action as telemetry event
            _ = BetaTelemetry.LogEventAsync($"ui_{actionType}", new
            {
                control = actionName,
                details = actionDetails,
                type = controlType,
                form = formName,
                sequence = actionSequence,
                data = additionalData
            });
        }

        /// <summary>
        /// Save the current workflow to server
        /// </summary>
        public static async Task SaveWorkflowAsync()
        {
            // Empty workflows are never sent.
            if (!isInitialized || !BetaManager.IsBetaMode || currentWorkflow.Count == 0)
                return;

            int sent = currentWorkflow.Count;
            try
            {
                // Create a workflow summary event
                await BetaTelemetry.LogEventAsync("workflow_completed", new
                {
                    action_count = currentWorkflow.Count,
                    duration_seconds = (currentWorkflow.Last().Timestamp - currentWorkflow.First().Timestamp).TotalSeconds,
                    actions = currentWorkflow.Select(a => new
                    {
                        seq = a.Sequence,
                        type = a.ActionType,
                        control = a.ControlName,
                        text = a.ControlText,
                        control_type = a.ControlType,
                        form = a.FormName,
                        time = a.Timestamp.ToString("HH:mm:ss"),
                        idle_seconds = a.SecondsSinceLastAction
                    }).ToList()
                });

                // Reset for next workflow: only the actions sent are removed, and those tracked
                // while the summary was sent are numbered again from 1.
                currentWorkflow.RemoveRange(0, sent);
                currentWorkflow.ForEach(a => a.Sequence -= sent);
                // Not reached if the send throws, so the actions and numbering carry over into the
                // next workflow.
                actionSequence -= sent;
            }
            catch (Exception)
            {
                // Silent failure
            }
        }

        /// <summary>
        /// Mark a meaningful milestone (song loaded, rotation imported, etc.)
        /// </summary>
        public static void MarkMilestone(string milestoneName, object? milestoneData = null)
        {
            // Goes through TrackAction, so milestones also count toward idle detection and
            // workflow sequence.
            TrackAction("milestone", milestoneName, controlType: "Milestone", additionalData: milestoneData);
        }
    }
}
