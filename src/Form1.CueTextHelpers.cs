#region ========= Usings =========
using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;
using NAudio.Wave; // For visualization (WaveStream/WaveChannel32)
using static VisualSegueEditorv2.Form1;

#endregion

namespace VisualSegueEditorv2
{
    // Thread-safe setters for the marker text boxes, and parsing of cue times.
    public partial class Form1 : Form
    {
        #region Set Text Blocks
        private void SetTextitemText_Outro(string text)
        {
            if (itemText_Outro.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetTextitemText_Outro);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                itemText_Outro.Text = text;
            }
        }

        private void SetTextitemText_Segue(string text)
        {
            if (itemText_Segue.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetTextitemText_Segue);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                itemText_Segue.Text = text;
            }
        }
        
        private void SetTextitemText_HookStart(string text)
        {
            if (itemText_HookStart.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetTextitemText_HookStart);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                itemText_HookStart.Text = text;
            }
        }
        
        private void SetTextitemText_HookLen(string text)
        {
            if (itemText_HookLen.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetTextitemText_HookLen);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                itemText_HookLen.Text = text;
            }
        }
        
        /// <summary>
        /// Checks that the input is a time in the hh:mm:ss.fff format.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool IsValidTimeFormat(string input)
        {
            if (TimeSpan.TryParseExact(input.ToString(), "hh\\:mm\\:ss\\.fff", null, out TimeSpan result))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Compatability shim to return an int from an envelope secondary that pass arguments as either an integer or a double.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static int ParseCueMs(string s)
        {
            // Accept ints ("5000") or decimals ("5000.0", "4999.7") and return rounded ms.
            if (string.IsNullOrWhiteSpace(s)) return 0;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iv))
                return iv;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var dv))
                return (int)Math.Round(dv, MidpointRounding.AwayFromZero);
            return 0;
        }
    }
}
