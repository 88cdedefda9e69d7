using System.Reflection;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Hands a text to a control from another thread through Invoke.
    /// </summary>
    public delegate void SetTextCallback(string text);

    public static class Helper
    {
        /// <summary>
        /// The check value of one serial group: x * (x - 1) * (x - 3).
        /// </summary>
        public static long HashValue(int x)
        {
            return x * (x - 1) * (x - 3);
        }

        /// <summary>
        /// Turns the protected DoubleBuffered property of a control on or off, to stop flicker.
        /// </summary>
        public static void DoubleBuffering(this Control control, bool enable)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(control, enable, null);
        }
    }
}
