/*
 * Checks a product serial locally, activates it with a web server and stores it in a licence file,
 * then re-checks that stored licence each time the form loads. The Register button runs
 * registercode, which checks the serial's shape and its two 18-character halves with ValidateKey
 * before it posts the serial, name, business and a machine label as a form POST. On success it
 * writes the Base64 licence file, sets Global.registered and Global.registeredName, and retitles
 * the main window. registration_Load reads that file back and runs the same checks to prefill or
 * lock the form. Shift held while clicking Register makes registercode also accept a response that
 * came back with an HTTP error status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Numerics;

namespace VisualSegueEditorv2
{
    public partial class registration : Form
    {

        public registration()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The designer wires the "Register" button (button2) to this handler and the "Close"
        /// button (button1) to button2_Click, so the handler names are the reverse of the buttons
        /// they serve.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            int offline = 0;
            if (ModifierKeys.HasFlag(Keys.Shift))
            {
                offline = 1;
            }
            registercode(offline);
            
        }


        /// <summary>
        /// Builds the device label sent to the server, for example "PC1 | &lt;OS description&gt;
        /// (64-bit) | VSE &lt;version&gt;"; any exception yields the plain "VSE" fallback.
        /// </summary>
        private static string BuildActivationLabel()
        {
            try
            {
                string bitness = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
                return Environment.MachineName + " | " + RuntimeInformation.OSDescription
                    + " (" + bitness + ") | VSE " + Application.ProductVersion;
            }
            catch
            {
                return "VSE";
            }
        }


        /// <summary>
        /// Builds the User-Agent header from the product version, OS description, OS architecture
        /// and .NET runtime description, falling back to a bare product name if any lookup throws.
        /// </summary>
        private static string BuildUserAgent()
        {
            try
            {
                return "VisualSegueEditor/" + Application.ProductVersion + " (" + RuntimeInformation.OSDescription
                    + "; " + RuntimeInformation.OSArchitecture + ") " + RuntimeInformation.FrameworkDescription;
            }
            catch
            {
                return "VisualSegueEditor";
            }
        }


        /// <summary>
        /// offline is 1 only when Shift was held; it clears the error flag after the response is
        /// read, so an HTTP error response is handled as a success without parsing its counts.
        /// </summary>
        public void registercode(int offline)
        {
            // button1 is the Close button, so its caption shows progress while the synchronous
            // request runs.
            button1.Text = "Contacting Server";
            string key2 = "";
            // x is an int, so the product is computed in unchecked int arithmetic and wraps before
            // being widened to long; the keys that pass depend on that wrapped value. The same
            // lambda is repeated in registration_Load and both must stay identical.
            Func<int, long> penisCalc = x => x * (x - 1) * (x - 3);


             string sersub = textBoxSerial.Text;
             sersub = sersub.Trim();
             string whathap = "";
            // A valid serial is 47 characters: eight 5-character groups joined by 7 dashes, e.g.
            // VSEBx-xxxxx-... (6 × 8 − 1 = 47).
            if (!(sersub.Length == 47))
            {
                whathap = "That licence doesn't have the correct amount of characters. Please try again: ERROR #LIC0.";
                string caption = "Error with the serial";
                MessageBox.Show(whathap, caption);
                return;
            }
          
           

            // Dropping the 4-character prefix leaves 43 characters; removing the 7 dashes leaves
            // 36, which are split into two 18-character keys. A 47-character input with fewer
            // dashes gives a longer string, so key2 becomes longer than 18.
            sersub = sersub.Substring(4, sersub.Length - 4);
            Console.WriteLine(sersub);
             sersub = sersub.Replace("-", "");

            string serkey1 = sersub.Substring(0, 18);
            key2 = sersub.Substring(18, sersub.Length - 18);
            


       

       
         // ValidateKey throws an uncaught ArgumentOutOfRangeException, rather than returning
         // false, when a key decodes to fewer digits than it needs.
         if(ValidateKey(serkey1, penisCalc, 3456) == false)
           {
                Console.WriteLine("Key 1 failed");
              whathap = "That licence isn't valid. Please try again: ERROR #LIC1.";
                string caption = "Error with the serial";
                MessageBox.Show(whathap, caption);
                return;
           }   
       
            

           if(ValidateKey(key2, penisCalc, 3456) == false)
            {
                Console.WriteLine("Key 2 failed");
                whathap = "That licence isn't valid. Please try again: ERROR #LIC2.";
                string caption = "Error with the serial";
                MessageBox.Show(whathap, caption);
                return;
            }




            var business = textBoxBusiness.Text;
            // The trimmed serial, including its prefix and dashes, is what gets sent and later
            // stored; only the local checks use the stripped form.
            string serial = textBoxSerial.Text.Trim();
            string label = BuildActivationLabel();
            string url = "https://harborlane-audio.example/store/activation/activate.php";
            string name = textBoxName.Text.Trim();
            string businesstext = textBoxBusiness.Text.Trim();
            // Each value is percent-encoded by Uri.EscapeDataString, so spaces, "&" or "=" in the
            // name or business cannot break the form fields.
            string body = "key=" + Uri.EscapeDataString(serial)
                + "&label=" + Uri.EscapeDataString(label)
                + "&name=" + Uri.EscapeDataString(name)
                + "&business=" + Uri.EscapeDataString(businesstext)
                + "&product=vse";

            byte[] payload = Encoding.UTF8.GetBytes(body);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.AutomaticDecompression = DecompressionMethods.GZip;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = payload.Length;
            // Both the connect/response timeout and the stream read/write timeout are 45 seconds,
            // and the call blocks the UI thread for that long.
            request.Timeout = 45000;
            request.ReadWriteTimeout = 45000;
            request.KeepAlive = false;
            request.UserAgent = BuildUserAgent();

            try
            {
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(payload, 0, payload.Length);
                }
            }
            catch (WebException ex)
            {
                Global.ShowDebug("Registration failed sending the request: " + ex.Status + " - " + ex.Message);
                TelemetryHelper.LogException("Registration request could not be sent", ex);
                string unableMessage = ex.Status == WebExceptionStatus.Timeout
                    ? "The registration server did not respond in time."
                    : "Could not reach the registration server.";
                MessageBox.Show(unableMessage
                        + "\n\nPlease check your internet connection and try again in a moment."
                        + "\n\nIf it keeps happening, open a support ticket at"
                        + "\nhttps://harborlane-audio.example/store/submit-ticket/ and we will get you registered.",
                        "Error Registering");
                button1.Text = "Register";
                return;
            }

            string convstr = "";
            HttpWebResponse response;
            // GetResponse throws WebException for non-success HTTP statuses; the body of such a
            // response is still read below, with convstr set to "problem" to route it to the error
            // branch.
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                response = ex.Response as HttpWebResponse;
                convstr = "problem";
                // A null Response means the server was never reached (DNS, timeout, connection
                // failure), so there is no body to read and the method stops here.
                if (response == null)
                {
                    string unableMessage = ex.Status == WebExceptionStatus.Timeout
                        ? "The registration server did not respond in time."
                        : "Could not reach the registration server.";
                    Global.ShowDebug("Registration failed: " + ex.Status + " - " + ex.Message);
                    TelemetryHelper.LogException("Registration request failed", ex);
                    MessageBox.Show(unableMessage
                            + "\n\nPlease check your internet connection and try again in a moment."
                            + "\n\nIf it keeps happening, open a support ticket at"
                            + "\nhttps://harborlane-audio.example/store/submit-ticket/ and we will get you registered.",
                            "Error Registering");
                    button1.Text = "Register";
                    return;
                }
            }
            string json;
            using (Stream stream = response.GetResponseStream())
            {
                json = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }

            Console.WriteLine(json);

            if (offline == 1)
            {
                convstr = "";
            }


            if (convstr == "problem")
            {
                // The error body is expected to carry message and data.status; if data is missing,
                // data.data.status throws a runtime binder exception that is not caught here.
                dynamic data = JsonConvert.DeserializeObject(json);
                dynamic code = data.code;
                string errorout = (string)data.message;
                dynamic error = data.data;
                dynamic statuscode = data.data.status;


                whathap = errorout;
                // When the server reports a maximum activation count, extra guidance is appended
                // to its message.
                if (errorout != null && errorout.EndsWith("reached maximum activation count."))
                {
                    whathap += " Please deactivate a licence, or contact Harbor Lane Audio to purchase more activations.";
                }
                // A 404 status overrides the server's message with the generic invalid-licence
                // text.
                if (statuscode == "404")
                {
                    whathap = "That licence isn't valid. Please try again.  ERROR #LIC4.";
                }
                string caption = "Error Registering";
                MessageBox.Show(whathap, caption);

            }

            if (convstr == "")
            {
               var times = "";
               var timesmax = "";
               var calc = "";

                if (offline == 0)
                {
                    dynamic data = JsonConvert.DeserializeObject(json);
                    dynamic code = data.code;
                    string errorout = (string)data.message;
                    dynamic error = data.data;
                    dynamic statuscode = data.data.status;
                    // The activation counts are read only for an online success; with offline set
                    // the JSON is never parsed.
                    times = data.data.timesActivated;
                    timesmax = data.data.timesActivatedMax;

                }


                business = textBoxBusiness.Text;

                if (business == "")
                {
                    // The licence is later split with RemoveEmptyEntries, so an empty business
                    // would vanish and shift the serial into index 1; "." keeps three fields.
                    business = ".";
                }

                // Stored format before Base64 is name:::::business:::::serial, which
                // registration_Load splits back into three parts in that order.
                string val = textBoxName.Text + ":::::" + business + ":::::" + serial;


                string encodedlic = Convert.ToBase64String(Encoding.UTF8.GetBytes(val));
               
                File.WriteAllText(AppPaths.LicenceWritePath(), encodedlic);



                if(offline == 0)
                {
                    calc = "Thankyou for registering. You have " + times + " / " + timesmax + " activations left.";
                }
                else
                {
                    calc = "Thankyou for registering.";
                }

                // These globals are what UpdateMainWindowTitle and the rest of the program read to
                // treat the copy as registered.
                Global.registered = 1;
                Global.registeredName = textBoxName.Text.Trim();
                button2.Enabled = false;
                button2.Text = "Registered";
                button1.Enabled = true;
                button1.Text = "Close";

                textBoxName.Enabled = false;
                textBoxBusiness.Enabled = false;
                textBoxSerial.Enabled = false;
                UpdateMainWindowTitle();
                Refresh();
                string caption = "Registration Successful";
                MessageBox.Show(calc, caption);


            }


        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        /// <summary>
        /// Retitles only the first open Form1, marshalling to its UI thread with Invoke when
        /// needed; any failure is only logged through Global.ShowDebug.
        /// </summary>
        private void UpdateMainWindowTitle()
        {
            try
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!(form is Form1))
                    {
                        continue;
                    }

                    string registeredName = Global.registeredName;
                    string updatedCaption = string.IsNullOrWhiteSpace(registeredName)
                        ? "Visual Segue Editor 2 - Registered"
                        : "Visual Segue Editor 2 - Registered to: " + registeredName;

                    if (form.InvokeRequired)
                    {
                        form.Invoke(new Action(() =>
                        {
                            form.Text = updatedCaption;
                            form.Refresh();
                        }));
                    }
                    else
                    {
                        form.Text = updatedCaption;
                        form.Refresh();
                    }

                    break;
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Could not update the main window title: " + ex.Message);
            }
        }


        /// <summary>
        /// Decodes the key to decimal digits, then three times takes the 4 digits after the first
        /// digit as x, checks that f(x) mod 3456 equals the next 4 digits, and drops the first 8
        /// digits. Example: x = 10 gives 10·9·7 = 630, so the next digits must be "0630". At least
        /// 25 digits are needed to finish the third round.
        /// </summary>
        static bool ValidateKey(string key, Func<int, long> f, int mod)
        {
          string base10key = base26ToBase10(key);

            // The window width is the digit count of mod, so 3456 gives 4-digit fields.
            int length = mod.ToString().Length;
            for(int i = 0; i < 3; i++) {

                if (modulo(f(Convert.ToInt32(base10key.Substring(1, length))), mod) == Convert.ToInt32(base10key.Substring(length+1, length)))
                {
                    base10key = base10key.Substring(2*length, base10key.Length-2*length); 
                } else
                {
                    return false;
                }
            }

            return true;
            
        }

        /// <summary>
        /// Reads the string as a base-25 number over the 25 letters A to Y, most significant first;
        /// e.g. "BA" is 1·25 + 0 = 25. A character outside that set gets IndexOf −1 and lowers the
        /// total.
        /// </summary>
        static string base26ToBase10(string s)
        {
            string letters = "ABCDEFGHIJKLMNOPQRSTUVWXY";

            BigInteger decimalNum = 0;
          
           
            for (int i = 0; i <= s.Length - 1; i++)
            {
                // BigInteger is needed because 18 digits in base 25 reach about 3.6 × 10^25,
                // beyond long.
                BigInteger curOf = powof(25, s.Length - i - 1);
                decimalNum = decimalNum + (letters.IndexOf(s.Substring(i,1)) * curOf);

            }
         

            return decimalNum.ToString();
        }

        /// <summary>
        /// Integer power by repeated multiplication; y of 0 or 1 returns early, and a negative y
        /// skips the loop and returns 1.
        /// </summary>
        static BigInteger powof(int x, int y)
        {
            BigInteger output = 1;

            if (y == 0) //Anything to the power of zero (except zero itself) equals 1
            {
                return 1;
            } else
            {
                if (y == 1) //return x
                {
                    return x;
                }
                else
                {
                    for (int i = 0; i <= y -1; i++)
                    {
                        output = output * x;
                    }
                }
            }


            return output;
        }
       
        static int modulo(long _num, long _base)
        {
            // Floor-based modulo, so a negative wrapped f value still gives a result in 0..3455,
            // e.g. −5 becomes 3451; a C# % would give −5 and fail the 4-digit comparison.
            return (int)(_num - (_base * Convert.ToInt64(Math.Floor((decimal)_num / (decimal)_base))));
        }
       
        private void registration_Load(object sender, EventArgs e)
        {
            LinkLabel.Link link = new LinkLabel.Link();
         link.LinkData = "http://www.harborlane-audio.example/store/";
            linkLabel1.Links.Add(link);




            // Only a copy already marked registered re-checks its licence file; either failure
            // clears Global.registered and leaves the form unlocked.
            if (Global.registered == 1)
            {
                label5.Text = "Thank you for your support.";

                Func<int, long> penisCalc = x => x * (x - 1) * (x - 3);
                string data = "";
                string data2 = "";
                string licencePath = AppPaths.ResolveLicenceFile();
                    if (!File.Exists(licencePath))
                    {
                        Global.registered = 0;
                        Console.WriteLine("Licence Key doesn't exists.");
                        return;
                    }
                    var encoding = Encoding.UTF8;
                    var licenceContents = File.ReadAllText(licencePath);
                    var decoded = Convert.FromBase64String(licenceContents);
                    var output = encoding.GetString(decoded);
                    // Splitting on ":::::" with RemoveEmptyEntries expects exactly name, business
                    // and serial; fewer parts make the indexing below throw.
                    String[] substrings = output.Split(new String[] { ":::::" }, StringSplitOptions.RemoveEmptyEntries);
                    Console.WriteLine(output);

                    var name = substrings[0];
                    var business = substrings[1];
                    data2 = substrings[2];
                    // Repeats registercode's parsing: drop the 4-character prefix, remove dashes
                    // and split 18 + 18.
                    data2 = data2.Substring(4, data2.Length - 4);
                    Console.WriteLine(data2);
                    data2 = data2.Replace("-", "");
                    String key1 = data2.Substring(0, 18);
                    data = data2.Substring(18, data2.Length - 18);

                Console.WriteLine(data2);
                Console.WriteLine(key1);
                Console.WriteLine(data);

            

                if (ValidateKey(key1, penisCalc, 3456) == false)
                    {
                        Global.registered = 0;
                        Console.WriteLine("Key 1 failed");
                        return;
                    }



                    if (ValidateKey(data, penisCalc, 3456) == false)
                    {
                        Global.registered = 0;
                        Console.WriteLine("Key 2 failed");
                        return;
                         
                    }

                // Rebuilds the display form of the serial: "VSEB" plus 36 characters is 40, the
                // regex puts a dash after each of the 8 groups of 5, and the trailing dash is
                // removed to give 47 characters.
                data2 = "VSEB" + data2;
                data2 = Regex.Replace(data2, ".{5}", "$0-");
                data2 = data2.Remove(data2.Length - 1, 1);


                textBoxName.Text = name;
                textBoxBusiness.Text = business;
                textBoxSerial.Text = data2;

                textBoxName.Enabled = false;
                textBoxBusiness.Enabled = false;
                textBoxSerial.Enabled = false;
                Global.registered = 1;
                Global.registeredName = name;
                button2.Enabled = false;
                button2.Text = "Registered";

            }
            else
            {
                // The save counter is only read here for the message; the limit itself is enforced
                // elsewhere.
                if (Global.numberofsaves >= 5)
                {
                  labelMessage.Text =  "Thank you for your interest in supporting independant developers. \n\n" +
                 "You have reached the 5 save limit on this unregistered version. Please restart the program, or register the program to release the restriction.";
                }
                button2.Enabled = true;
            }
            
        }


        private void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // UseShellExecute is required on .NET Core and later for a URL to open in the
                // default browser; any failure shows the address in a message box instead.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://harborlane-audio.example/store/") { UseShellExecute = true });
                linkLabel1.LinkVisited = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open your web browser.\n\nPlease visit:\nhttps://harborlane-audio.example/store/\n\n" + ex.Message,
                    "Visit the Store", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
