using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Sends usage and error events as JSON to {serverUrl}/beta_telemetry.php. Nothing is sent
    /// until InitializeAsync has run, which Form1_Load does only when telemetry is switched on.
    /// A failed send (no network, server down, error status) is written to the debug log and
    /// never reaches the user or the caller.
    /// </summary>
    public static class BetaTelemetry
    {
        /// <summary>
        /// One client for every event, since UI events arrive often; the 10-second cap matches
        /// BetaVerification so a stalled server cannot hold a send for long.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private static string sessionId;
        private static string version;
        private static string serverUrl;
        private static string applicationId;

        /// <summary>
        /// Starts a new session: a fresh session id, and the version, server and application id
        /// sent with every later event. A trailing slash on the server URL is dropped, since
        /// endpoint paths are appended to it.
        /// </summary>
        public static Task InitializeAsync(string appVersion, string serverBaseUrl, string appId)
        {
            version = appVersion;
            serverUrl = serverBaseUrl?.TrimEnd('/');
            applicationId = appId;
            sessionId = Guid.NewGuid().ToString("N");
            Global.ShowDebug("[Telemetry] Session " + sessionId + " started for " + serverUrl);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends an error event carrying the context message and, when given, the exception's
        /// type, message and stack trace.
        /// </summary>
        public static Task LogErrorAsync(string message, Exception ex)
        {
            return SendAsync("error", new
            {
                message = message,
                exception_type = ex?.GetType().FullName,
                exception_message = ex?.Message,
                stack_trace = ex?.ToString()
            });
        }

        /// <summary>
        /// Sends a named event; data is serialised as it is, so anonymous objects become JSON
        /// objects.
        /// </summary>
        public static Task LogEventAsync(string eventName, object data = null)
        {
            return SendAsync(eventName, data);
        }

        /// <summary>
        /// Sends the end of the session; graceful is true when the user closed the program
        /// normally.
        /// </summary>
        public static Task LogAppShutdownAsync(bool graceful)
        {
            return SendAsync("app_shutdown", new { graceful = graceful });
        }

        /// <summary>
        /// The current session id, or null before InitializeAsync.
        /// </summary>
        public static string GetSessionId()
        {
            return sessionId;
        }

        /// <summary>
        /// The version given to InitializeAsync, or null before it.
        /// </summary>
        public static string GetVersion()
        {
            return version;
        }

        /// <summary>
        /// The server base URL given to InitializeAsync, without a trailing slash; null before it.
        /// </summary>
        public static string GetServerUrl()
        {
            return serverUrl;
        }

        /// <summary>
        /// The beta tester's email from beta_user.json, or null when there is none.
        /// </summary>
        public static string GetUserEmail()
        {
            return BetaManager.ReadUserField("email");
        }

        /// <summary>
        /// The beta tester's name from beta_user.json, or null when there is none.
        /// </summary>
        public static string GetUserName()
        {
            return BetaManager.ReadUserField("name");
        }

        /// <summary>
        /// Posts one event. Does nothing before InitializeAsync; every failure is caught and
        /// written with Global.ShowDebug. ConfigureAwait(false) keeps the send off the UI thread,
        /// as Global.ShutDownAppForTelemetryAsync expects.
        /// </summary>
        private static async Task SendAsync(string eventType, object eventData)
        {
            string url = serverUrl;
            if (string.IsNullOrEmpty(url) || sessionId == null)
            {
                return;
            }

            try
            {
                var payload = new
                {
                    session_id = sessionId,
                    application_id = applicationId,
                    version = version,
                    event_type = eventType,
                    event_data = eventData,
                    user_email = GetUserEmail(),
                    timestamp = DateTime.UtcNow.ToString("o")
                };

                string json = JsonSerializer.Serialize(payload);

                using (var request = new HttpRequestMessage(HttpMethod.Post, $"{url}/beta_telemetry.php"))
                {
                    request.Headers.Add("User-Agent", $"BetaTester/{version}");
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");

                    using (HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            Global.ShowDebug($"[Telemetry] {eventType} refused by server: {(int)response.StatusCode}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug($"[Telemetry] Could not send {eventType}: {ex.Message}");
            }
        }
    }
}
