using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Gate for pre-release builds. A beta build runs only while its expiry date has not passed,
    /// after the user has accepted BetaAgreementForm and after BetaVerification confirms the
    /// registered email address; otherwise the program ends.
    /// </summary>
    public static class BetaManager
    {
        /// <summary>
        /// When a beta build stops running, in ISO 8601 as BetaAgreementForm expects. It is set
        /// for each beta release. The value left here is already past, so a build switched to
        /// beta without a new date refuses to start instead of running without an end.
        /// </summary>
        internal const string BetaExpiryDate = "2026-01-01T00:00:00Z";

        /// <summary>
        /// The registration record BetaAgreementForm writes; the same AppPaths.LogFile location,
        /// so it sits beside the log.
        /// </summary>
        private static readonly string UserFile = AppPaths.LogFile("beta_user.json");

        /// <summary>
        /// True only for a build marked as beta (Global.BetaTesting is exactly "true") whose
        /// expiry date has not passed; an expired beta build never counts as one.
        /// </summary>
        public static bool IsBetaMode
        {
            get
            {
                return Global.BetaTesting == "true" && !IsExpired(BetaExpiryDate);
            }
        }

        /// <summary>
        /// The name saved in beta_user.json, or "Unknown" when there is no readable record.
        /// </summary>
        public static string GetBetaUserName()
        {
            string name = ReadUserField("name");
            return string.IsNullOrWhiteSpace(name) ? "Unknown" : name;
        }

        /// <summary>
        /// The email address saved in beta_user.json, or null when there is no readable record.
        /// </summary>
        private static string GetBetaUserEmail()
        {
            string email = ReadUserField("email");
            return string.IsNullOrWhiteSpace(email) ? null : email;
        }

        /// <summary>
        /// Runs the beta gate and returns only when the user may go on. If the build has expired,
        /// the agreement is declined or the email cannot be verified, the reason is shown and the
        /// process ends with Environment.Exit: Application.Exit would raise Form1's FormClosing,
        /// which cancels the first close and asks the user, so it could not end the program here.
        /// </summary>
        public static async Task InitializeOrExitAsync(string version, string serverUrl, Form owner,
                                                       string appName, string appId)
        {
            string refusal = await CheckBetaAccessAsync(version, BetaExpiryDate, serverUrl, owner, appName, appId);
            if (refusal == null)
            {
                return;
            }

            Global.ShowDebug("Beta start refused: " + refusal);
            MessageBox.Show(refusal, (appName ?? "Application") + " - Beta",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Environment.Exit(0);
        }

        /// <summary>
        /// The checks behind InitializeOrExitAsync, in order: expiry, agreement, email
        /// verification. Returns null when every check passes, otherwise the message to show
        /// before the program ends. An expired build is refused before any form is shown.
        /// </summary>
        internal static async Task<string> CheckBetaAccessAsync(string version, string expires, string serverUrl,
                                                                IWin32Window owner, string appName, string appId)
        {
            const string ExpiredMessage = "This beta version has expired.";

            if (IsExpired(expires))
            {
                return ExpiredMessage;
            }

            BetaAgreementForm agreementForm;
            try
            {
                agreementForm = new BetaAgreementForm(version, expires,
                    $"Thank you for testing {appName} {version}.",
                    $"{serverUrl}/beta_register.php", appName, appId);
            }
            catch (InvalidOperationException)
            {
                // The form checks the expiry again; the date can pass between the two checks.
                return ExpiredMessage;
            }
            catch (ArgumentException)
            {
                return ExpiredMessage;
            }

            bool agreed;
            using (agreementForm)
            {
                agreementForm.ShowDialog(owner);
                agreed = agreementForm.UserAgreed;
            }

            if (!agreed)
            {
                return "The beta agreement was not accepted, so the program will close.";
            }

            string email = GetBetaUserEmail();
            if (email == null)
            {
                return "No beta registration was found. Please start the program again and register.";
            }

            BetaVerification.VerificationResult result =
                await BetaVerification.CheckVerificationAsync(email, version, serverUrl, appId);
            if (!result.IsVerified)
            {
                return result.Message ?? "Your email address could not be verified.";
            }

            Global.ShowDebug("Beta verification: " + result.Message);
            return null;
        }

        /// <summary>
        /// Parses the date the way BetaAgreementForm does and compares it in UTC. A date that
        /// cannot be parsed counts as expired.
        /// </summary>
        private static bool IsExpired(string expires)
        {
            if (!DateTime.TryParse(expires, CultureInfo.InvariantCulture,
                                   DateTimeStyles.RoundtripKind, out DateTime expiry))
            {
                return true;
            }

            return DateTime.UtcNow >= expiry.ToUniversalTime();
        }

        /// <summary>
        /// Reads one string property of beta_user.json. A missing or unreadable file gives null.
        /// </summary>
        internal static string ReadUserField(string field)
        {
            try
            {
                if (!File.Exists(UserFile))
                {
                    return null;
                }

                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(UserFile)))
                {
                    if (document.RootElement.ValueKind == JsonValueKind.Object
                        && document.RootElement.TryGetProperty(field, out JsonElement value)
                        && value.ValueKind == JsonValueKind.String)
                    {
                        return value.GetString();
                    }
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Could not read " + UserFile + ": " + ex.Message);
            }

            return null;
        }
    }
}
