using System.Reflection;

namespace VisualSegueEditorv2.Tests
{
    /// <summary>
    /// Shared test plumbing: reaching a form's designer controls and answering message boxes.
    /// </summary>
    internal static class TestSupport
    {
        /// <summary>
        /// The control of that name anywhere on the form.
        /// </summary>
        public static T Control<T>(Form form, string name) where T : System.Windows.Forms.Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs action, closing each message box it shows; returns their texts in order. Under
        /// Mono a MessageBox is a form of its own whose text sits in msgbox_text.
        /// </summary>
        public static List<string> AnswerMessageBoxes(Action action, DialogResult answer = DialogResult.OK)
        {
            var shown = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                    {
                        FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null && open.Visible)
                        {
                            shown.Add((string)text.GetValue(open));
                            open.DialogResult = answer;
                            open.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }
    }
}
