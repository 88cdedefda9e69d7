/*
 * The tests talk to the program's static services over HTTP. Each network test starts a
 * LoopbackServer, gives its Url to the call under test, and then pulls what arrived with Take so
 * it can check the method, path, query and JSON body. Count is checked afterwards to show that no
 * extra request came. Global.SendTelemetry and the verification cache are shared static state, so
 * tests that change them put them back in finally blocks. The registration test reads the text of
 * a message box through a timer that ticks inside that box's modal loop.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace VisualSegueEditorv2.Tests
{
    /// <summary>
    /// Beta telemetry, email verification, the beta expiry gate and the licence key errors. The
    /// network tests talk to an HttpListener on 127.0.0.1 that the test starts itself.
    /// </summary>
    public class BetaTelemetryTests
    {
        /// <summary>
        /// Passed to every InitializeAsync and check call; the first test expects the JSON version
        /// field to carry this exact text back.
        /// </summary>
        private const string Version = "9.9.9-test";
        /// <summary>
        /// Must reach the verification server as the application_id query value, which the
        /// verification test asserts.
        /// </summary>
        private const string AppId = "VSE2-TEST";

        /// <summary>
        /// InitializeAsync runs before LogErrorAsync so the telemetry knows where to post. The
        /// answer "{}" is enough because only the request itself is inspected.
        /// </summary>
        [Fact]
        public async Task LogErrorPostsJsonWithMessageAndSessionId()
        {
            using (var server = new LoopbackServer("{}"))
            {
                await BetaTelemetry.InitializeAsync(Version, server.Url, AppId);
                await BetaTelemetry.LogErrorAsync("Could not save the settings.", new IOException("disk full"));

                // Take waits up to ten seconds. A request posted from another thread therefore
                // still arrives before the asserts run.
                Received request = server.Take();
                Assert.Equal("POST", request.Method);
                Assert.Equal("/beta_telemetry.php", request.Path);
                Assert.StartsWith("application/json", request.ContentType);

                // The body is parsed as JSON, and the session id in it must equal the one
                // GetSessionId returns after the same initialisation.
                JsonElement json = JsonDocument.Parse(request.Body).RootElement;
                string sessionId = json.GetProperty("session_id").GetString();
                Assert.False(string.IsNullOrEmpty(sessionId));
                Assert.Equal(BetaTelemetry.GetSessionId(), sessionId);
                Assert.Equal("error", json.GetProperty("event_type").GetString());
                Assert.Equal(Version, json.GetProperty("version").GetString());
                // The logged message and the exception's Message go into separate fields under
                // event_data.
                Assert.Equal("Could not save the settings.", json.GetProperty("event_data").GetProperty("message").GetString());
                Assert.Equal("disk full", json.GetProperty("event_data").GetProperty("exception_message").GetString());
            }
        }

        /// <summary>
        /// The test has no asserts: it passes only if none of the three awaited calls throws when
        /// the send fails.
        /// </summary>
        [Fact]
        public async Task TelemetryFailureDoesNotReachTheCaller()
        {
            // Nothing listens on this port, so every send fails.
            await BetaTelemetry.InitializeAsync(Version, $"http://127.0.0.1:{TestSupport.FreePort()}", AppId);

            await BetaTelemetry.LogErrorAsync("no server", new Exception("x"));
            await BetaTelemetry.LogEventAsync("ui_button_click", new { control = "button1" });
            await BetaTelemetry.LogAppShutdownAsync(true);
        }

        [Fact]
        public async Task TelemetryHelperSendsTheErrorOnlyWhenTelemetryIsOn()
        {
            // SendTelemetry is static and seen by every test, so its value is saved here and
            // restored in finally.
            string saved = Global.SendTelemetry;
            try
            {
                using (var server = new LoopbackServer("{}"))
                {
                    await BetaTelemetry.InitializeAsync(Version, server.Url, AppId);

                    // The first LogException call is made with SendTelemetry empty and the second
                    // with "true"; only the second may produce a request.
                    Global.SendTelemetry = "";
                    TelemetryHelper.LogException("sent while off", new Exception("off"));
                    Global.SendTelemetry = "true";
                    TelemetryHelper.LogException("sent while on", new Exception("on"));

                    // The first request taken must carry the "sent while on" message. A request
                    // from the first call would show up here with the wrong message.
                    Received request = server.Take();
                    JsonElement data = JsonDocument.Parse(request.Body).RootElement.GetProperty("event_data");
                    Assert.Equal("sent while on", data.GetProperty("message").GetString());

                    // LogException is called without await, so a late request could still come in.
                    // The 300 ms pause gives it time, and Count 0 then shows none arrived.
                    Thread.Sleep(300);
                    Assert.Equal(0, server.Count);
                }
            }
            finally
            {
                Global.SendTelemetry = saved;
            }
        }

        /// <summary>
        /// The two server answers differ only in email_verified, and IsVerified must follow that
        /// field. UsedCache must be false because the cache was just cleared.
        /// </summary>
        [Theory]
        [InlineData("{\"email_verified\": true, \"verified_at\": \"2026-12-01T10:00:00Z\"}", true)]
        [InlineData("{\"email_verified\": false, \"verified_at\": null}", false)]
        public async Task VerificationFollowsTheServerAnswer(string answer, bool verified)
        {
            // Clearing the cache before and after the test stops a cached answer from this test or
            // another one from replacing the request.
            BetaVerification.ClearCache();
            try
            {
                using (var server = new LoopbackServer(answer))
                {
                    BetaVerification.VerificationResult result =
                        await BetaVerification.CheckVerificationAsync("tester@example.com", Version, server.Url, AppId);

                    Received request = server.Take();
                    Assert.Equal("/check_verification.php", request.Path);
                    // The @ of the address is percent-encoded as %40 in the query string.
                    Assert.Contains("email=tester%40example.com", request.Query);
                    Assert.Contains("application_id=" + AppId, request.Query);

                    Assert.Equal(verified, result.IsVerified);
                    Assert.False(result.UsedCache);
                }
            }
            finally
            {
                BetaVerification.ClearCache();
            }
        }

        [Fact]
        public void ExpiredBetaIsRefusedBeforeAnythingIsShownOrSent()
        {
            // The expiry passed below is already in the past, so the check must return a text
            // containing "expired" without contacting the server.
            using (var server = new LoopbackServer("{\"email_verified\": true}"))
            {
                // Run apart from the test thread: a broken check would show the modal agreement
                // form, and the wait below then fails instead of hanging.
                Task<string> check = Task.Run(() => BetaManager.CheckBetaAccessAsync(
                    Version, "2020-01-01T00:00:00Z", server.Url, null, "VSE", AppId));

                // Waiting with a timeout turns a hang into a failed assert.
                Assert.True(check.Wait(TimeSpan.FromSeconds(10)), "the expired beta was not refused at once");
                Assert.Contains("expired", check.Result);
                // Count 0 shows that the refusal came before any request was sent.
                Assert.Equal(0, server.Count);
            }
        }

        /// <summary>
        /// Each key must make the registration form show a message box whose text contains the
        /// given error code.
        /// </summary>
        [Theory]
        [InlineData("ABC", "ERROR #LIC0")]
        [InlineData("VSE2-BBBBBB-BBBBBB-BBBBBB-BBBBBB-BBBBBB-BBBBBBB", "ERROR #LIC1")]
        public void RegistrationReportsBadKeys(string key, string error)
        {
            // The second key has the 47 characters the check wants, but its first block does not
            // validate.
            string shown = null;

            using (var form = new registration())
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                ((TextBox)form.Controls.Find("textBoxSerial", true).Single()).Text = key;

                // Under Mono a MessageBox is a form of its own whose text sits in msgbox_text;
                // the timer ticks inside its modal loop, reads the text and closes it.
                timer.Tick += (s, e) =>
                {
                    // OpenForms is copied with ToList first because closing a form changes that
                    // collection while it is being walked.
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // GetField returns null for forms without a private msgbox_text field, so
                        // only the message box is read and closed.
                        FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null)
                        {
                            shown = (string)text.GetValue(open);
                            timer.Stop();
                            open.Close();
                        }
                    }
                };
                // The timer is started before registercode because the message box's modal loop
                // holds registercode until the timer closes the box.
                timer.Start();

                form.registercode(0);
            }

            // shown stays null if no message box appeared or the timer never found it.
            Assert.NotNull(shown);
            Assert.Contains(error, shown);
        }

        /// <summary>
        /// One recorded request: Serve fills it on the listener's thread and Take hands it to the
        /// test thread.
        /// </summary>
        private sealed class Received
        {
            public string Method;
            public string Path;
            public string Query;
            public string ContentType;
            public string Body;
        }

        /// <summary>
        /// An HttpListener on a free loopback port that answers every request with the same JSON
        /// and keeps what it received.
        /// </summary>
        private sealed class LoopbackServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// BlockingCollection lets Serve add from its thread while Take waits on the test
            /// thread.
            /// </summary>
            private readonly BlockingCollection<Received> received = new BlockingCollection<Received>();
            /// <summary>
            /// The same body is written back for every request.
            /// </summary>
            private readonly string answer;

            public LoopbackServer(string answer)
            {
                this.answer = answer;
                int port = TestSupport.FreePort();
                Url = $"http://127.0.0.1:{port}";
                // HttpListener prefixes must end in "/", so a slash is added to the Url, which has
                // none.
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                // Serve runs on the thread pool so the constructor returns as soon as the listener
                // is started.
                Task.Run(Serve);
            }

            /// <summary>
            /// Base URL without a trailing slash, as the program's server URLs are.
            /// </summary>
            public string Url { get; }

            /// <summary>
            /// Counts requests recorded but not yet taken; the tests use 0 to show nothing more
            /// arrived.
            /// </summary>
            public int Count => received.Count;

            /// <summary>
            /// The next request, waiting up to ten seconds for it.
            /// </summary>
            public Received Take()
            {
                Assert.True(received.TryTake(out Received request, TimeSpan.FromSeconds(10)), "no request reached the listener");
                return request;
            }

            /// <summary>
            /// Loops while the listener is open. Once Dispose closes it, GetContext throws, Serve
            /// returns, and the loop ends.
            /// </summary>
            private void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    // The whole request body is read and recorded before any response is sent.
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        received.Add(new Received
                        {
                            Method = context.Request.HttpMethod,
                            Path = context.Request.Url.AbsolutePath,
                            Query = context.Request.Url.Query,
                            ContentType = context.Request.ContentType,
                            Body = reader.ReadToEnd()
                        });
                    }

                    // Every answer goes out as UTF-8 JSON, and closing the response ends that
                    // exchange.
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                try
                {
                    // Close stops the listener and makes the blocked GetContext in Serve throw;
                    // any exception Close raises itself is ignored.
                    listener.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
