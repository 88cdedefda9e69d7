using System;
using System.Security.Cryptography;
using System.Text;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Obscures values that are written to the settings file.
    ///
    /// This uses DPAPI, which is bound to the Windows user, so reads by another user and
    /// file copies between machines fail. A different user re-enters the value rather
    /// than being able to read this one's.
    /// </summary>
    internal static class RadioDjSecret
    {
        private const string Prefix = "dpapi:";
        /// <summary>
        /// The entropy has to match between Protect and Unprotect; changing it makes every stored
        /// value unreadable.
        /// </summary>
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("DravoVex.VSE2.RadioDJ");

        /// <summary>Returns the value to store on disk. Empty string passes through.</summary>
        public static string Protect(string? plaintext)
        {
            if (string.IsNullOrEmpty(plaintext)) return "";
            // Off Windows the value is stored as plain text with no prefix, and Unprotect returns
            // it unchanged.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return plaintext;

            try
            {
                byte[] cipher = ProtectedData.Protect(
                    Encoding.UTF8.GetBytes(plaintext), Entropy, DataProtectionScope.CurrentUser);

                // The prefix marks protected values, so Unprotect can tell them apart from plain
                // text.
                return Prefix + Convert.ToBase64String(cipher);
            }
            catch
            {
                // Protection is best-effort; a plaintext value that still loads is better
                // than a settings file that cannot be written.
                return plaintext;
            }
        }

        /// <summary>Returns the plaintext value. Empty or undecryptable input yields <c>""</c>.</summary>
        public static string Unprotect(string? stored)
        {
            if (string.IsNullOrEmpty(stored)) return "";
            // A value without the prefix is taken as plain text and returned as stored.
            if (!stored.StartsWith(Prefix, StringComparison.Ordinal)) return stored;
            // A protected value cannot be read off Windows, so it is treated as not set.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return "";

            string payload = stored.Substring(Prefix.Length);

            try
            {
                byte[] plain = ProtectedData.Unprotect(
                    Convert.FromBase64String(payload), Entropy, DataProtectionScope.CurrentUser);

                return Encoding.UTF8.GetString(plain);
            }
            catch
            {
                // A copied file or a different user. Losing the value for the session
                // beats refusing to start.
                return "";
            }
        }
    }
}
