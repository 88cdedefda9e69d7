/*
 * Part of the main form that loads song metadata into the title, artist and album boxes and gates
 * saving of segue data, plus static helpers for hex, binary and date conversions. ReadTheAPETag
 * fills the boxes from the file's APE tag first. It then overwrites them from text returned by the
 * tag or internal reader, as chosen in Settings.ini, or from TagLib's general tag. The
 * button_APE_SaveDate_Click handler counts saves in Global.numberofsaves, and this count limits
 * saving for unregistered, non-beta users. PlayDateConversion_ToHex packs date and time fields
 * into the 32-bit layout that FromDosFileTimeDate unpacks, and returns the hex bytes in reversed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

// Hardware access
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

// Scottplot
using ScottPlot;

using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

// Audio file information
using TagLib;

using System.Globalization;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Logs a debug tag and always returns 0, so callers that add this offset never shift the
        /// zoom markers.
        /// </summary>
        public int getZoomMarkerOffset()
        {
            Global.ShowDebug("ZoomOffset_Markers");
            return 0;
        }

        private void Form1_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only sb reaches the return value: each UTF-16 little-endian byte of str as two uppercase
        /// hex digits, so "A" gives "4100". The other encodings, the date conversion and the
        /// per-character loop only write debug output or local values.
        /// </summary>
        public static string ToHexString(string str)
        {
            StringBuilder sb = new StringBuilder();
            byte[] bytes = Encoding.Unicode.GetBytes(str);
            foreach (byte t in bytes)
            {
                sb.Append(t.ToString("X2"));
            }

            string hexString = BitConverter.ToString(Encoding.Default.GetBytes(str));
            hexString = hexString.Replace("-", "");
            Global.ShowDebug("hexString:" + hexString);

            string hexString1 = BitConverter.ToString(Encoding.ASCII.GetBytes(str));
            hexString1 = hexString1.Replace("-", "");
            Global.ShowDebug("hexString1:" + hexString1);

            string hexString2 = BitConverter.ToString(Encoding.Unicode.GetBytes(str));
            hexString2 = hexString2.Replace("-", "");
            Global.ShowDebug("hexString2:" + hexString2);

            string hexString3 = BitConverter.ToString(Encoding.UTF7.GetBytes(str));
            hexString3 = hexString3.Replace("-", "");
            Global.ShowDebug("hexString3:" + hexString3);

            string hexString4 = BitConverter.ToString(Encoding.UTF8.GetBytes(str));
            hexString4 = hexString4.Replace("-", "");
            Global.ShowDebug("hexString4:" + hexString4);

            string hexString5 = BitConverter.ToString(Encoding.BigEndianUnicode.GetBytes(str));
            hexString5 = hexString5.Replace("-", "");
            Global.ShowDebug("hexString5:" + hexString5);


            // The Final DateTime Conversion
            double secondsSince2013 = int.Parse("38919351", System.Globalization.NumberStyles.HexNumber);
            DateTime time1 = new DateTime(2013, 1, 1, 0, 0, 0, 0);
            time1 = time1.AddSeconds(secondsSince2013).ToLocalTime();

            Global.ShowDebug("Decimal Value: " + secondsSince2013);
            Global.ShowDebug(time1);

            char[] values = str.ToCharArray();
            foreach (char letter in values)
            {
                // Get the integral value of the character.
                int value = Convert.ToInt32(letter);
                // Convert the decimal value to a hexadecimal value in string form.
                string hexOutput = String.Format("{0:X}", value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses num as hex into a 32-bit int and writes its four bytes in BitConverter order,
        /// which is low byte first on little-endian machines: "12C" is 300, giving bytes 2C 01 00
        /// 00 and the string "2C010000". The result always has eight hex digits, and num must fit
        /// in an Int32 or Convert throws.
        /// </summary>
        private static string LittleEndian(string num)
        {
            byte[] intBytes = BitConverter.GetBytes(Convert.ToInt32(num, 16));

            string result = "";
            foreach (byte byteValue in intBytes)
            {
                result += byteValue.ToString("X2");
            }
            return result;
        }

        /// <summary>
        /// Reverses ToHexString: pairs of hex digits become bytes that are read as UTF-16
        /// little-endian, so "4100" gives "A". Integer division drops a trailing odd digit, and a
        /// non-hex pair makes Convert.ToByte throw.
        /// </summary>
        public static string FromHexString(string hexString)
        {
            byte[] bytes = new byte[hexString.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }

            return Encoding.Unicode.GetString(bytes);
        }

        public void ReadTheAPETag(string filename)
        {
            // Raised for the whole load and lowered on both the normal and the exception path, so
            // other handlers can tell these text-box changes come from loading and not from the
            // user.
            LoadingMetadata = true;
            if (customWaveViewer1.WaveStream == null)
            {
                Global.ShowDebug("no wavestream - readtheapetag");
            }
            try
            {
                TagLib.File f = TagLib.File.Create(filename);
                // Passing false means no APE tag is created when the file has none, so the cast
                // yields null and the APE block is skipped.
                var apeTag = (TagLib.Ape.Tag)f.GetTag(TagTypes.Ape, false);

                if (apeTag != null)
                {
                    var item_Add = apeTag.GetItem("XLastPlayed");
                    if (item_Add != null)
                    {
                        Global.ShowDebug("XLastPlayed: " + item_Add);
                    }
                    else
                    {
                        Global.ShowDebug("Found no XLastPlayed APE Info");
                    }

                    item_Add = apeTag.GetItem("FadeSpeed");
                    if (item_Add != null)
                    {
                        Global.ShowDebug("FadeSpeed: " + item_Add);
                    }
                    else
                    {
                        Global.ShowDebug("Found no item_FadeSpeed APE Info");
                    }

                    item_Add = apeTag.GetItem("Duration");
                    if (item_Add != null)
                    {
                        Global.ShowDebug("Duration: " + item_Add);
                    }
                    else
                    {
                        Global.ShowDebug("Found no item_Duration APE Info");
                        Global.ShowDebug("This may mean that the sound has not been played before.");
                    }

                    item_Add = apeTag.GetItem("Segue");
                    if (item_Add == null)
                    {
                        Global.ShowDebug("Found no item_FadeSpeed APE Info");
                    }

                    item_Add = apeTag.GetItem("Artist");
                    if (item_Add != null)
                    {
                        Global.ShowDebug("Artist:" + item_Add);
                        // The values set here from the APE tag are provisional, because the code
                        // after this block always assigns all three boxes again.
                        textBox_ArtistName.Text = item_Add.ToString();
                    }
                    else
                    {
                        Global.ShowDebug("Found no item_Category APE Info");
                    }

                    item_Add = apeTag.GetItem("Title");
                    if (item_Add != null)
                    {
                        Global.ShowDebug("Title:" + item_Add);
                        textBox_SongTitle.Text = item_Add.ToString();
                    }
                    else
                    {
                        Global.ShowDebug("Found no item_Category APE Info");
                    }
                    item_Add = apeTag.GetItem("Album");
                    if (item_Add != null)
                    {
                        Global.ShowDebug("Title:" + item_Add);
                        textBox_AlbumName.Text = item_Add.ToString();
                    }
                    else
                    {
                        Global.ShowDebug("Found no item_Category APE Info");
                    }
                    item_Add = apeTag.GetItem("MP3GAIN_MINMAX");
                    if (item_Add != null)
                    {
                        Global.ShowDebug("MP3GAIN_MINMAX:" + item_Add);
                    }
                    else
                    {
                        Global.ShowDebug("Found no item_Category APE Info");
                    }
                    f.Dispose();
                    // Restores the normal background on the three boxes.
                    textBox_SongTitle.BackColor = SystemColors.Window;
                    textBox_ArtistName.BackColor = SystemColors.Window;
                    textBox_AlbumName.BackColor = SystemColors.Window;
                }

                // Checking DB info


                string titleinfo = "";
                string artistinfo = "";
                string albuminfo = "";

                IniFile MyINIFile = new IniFile("Settings.ini");
                // Only the values "tag" and "internal" pick a reader. Any other setting leaves
                // captureoutput holding whatever it already held.
                string TagMethodReadWrite = MyINIFile.Read("TagMethod", "Main");
                if (TagMethodReadWrite == "tag")
                {
                    captureoutput = Read_TAG_metadata_from_file(filename, ""); // Read APE Tag
                }
                if (TagMethodReadWrite == "internal")
                {
                    captureoutput = Read_Internal_metadata_from_file(filename, ""); // Read Internal Metadata
                }
                Global.ShowDebug("Output 1:");

                string[] do_output_lines = captureoutput.Split('\n');
                // Unanchored, so each row gives its first run of word characters followed by '='
                // or ':' plus the rest of the line: "Title=My Song" and "Title: My Song" both
                // yield key Title and value "My Song".
                string pattern = @"(\w+)[=:]\s*(.+)"; // Equals or colon, depending on APE or Internal
                foreach (string row in do_output_lines)
                {
                    Match match = Regex.Match(row, pattern);
                    if (match.Success)
                    {
                        string key = match.Groups[1].Value.Trim();
                        string value = match.Groups[2].Value.Trim();
                        switch (key)
                        {
                            // Only Title, Artist and Album are used here. The segue keys are
                            // recognised but have no effect on this form.
                            case "Duration":
                                break;
                            case "SegueDB":
                                break;
                            case "HookLen":
                                break;
                            case "HookStart":
                                break;
                            case "Cue":
                                break;
                            case "CueOverlap":
                                break;
                            case "Title":
                                titleinfo = value;
                                break;
                            case "Artist":
                                artistinfo = value;
                                break;
                            case "Album":
                                albuminfo = value;
                                break;
                            default:
                                // Unknown key
                                break;
                        }
                    }
                }


                // if we didn't find anything, use the tag's database
                if (titleinfo == "")
                {
                    textBox_SongTitle.Text = f.Tag.Title;
                }
                else
                {
                    textBox_SongTitle.Text = titleinfo;
                }

                if (artistinfo == "")
                {
                    textBox_ArtistName.Text = f.Tag.FirstArtist;
                }
                else
                {
                    textBox_ArtistName.Text = artistinfo;
                }

                if (albuminfo == "")
                {
                    textBox_AlbumName.Text = f.Tag.Album;
                }
                else
                {
                    textBox_AlbumName.Text = albuminfo;
                }
                f.Dispose();
            }
            catch (Exception ex)
            {
                // Any failure in opening, parsing or reading ends the load here. Boxes that were
                // already assigned keep their new text.
                Global.ShowDebug("Error with reading tag: " + ex.Message);
                LoadingMetadata = false;
                return;

            }
            LoadingMetadata = false;
        }

        private static string ConvertMillisecondsToFormatted(double milliseconds)
        {
            // NaN or infinity returns an empty string before TimeSpan is built, because
            // TimeSpan.FromMilliseconds throws on those values.
            if (Double.IsNaN(milliseconds) || Double.IsInfinity(milliseconds))
            {
                Global.ShowDebug("ConvertMillisecondsToFormatted value is NaN - Not a problem. You just clicked on the form without a file being loaded");
                return "";
            }
            try
            {
                TimeSpan t = TimeSpan.FromMilliseconds(milliseconds);
                // Only the Hours component is printed, so whole days drop out: 90061001 ms is 1
                // day 1:01:01.001 and prints as "01:01:01.001".
                return string.Format("{0:00}:{1:00}:{2:00}.{3:000}", t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
            }
            catch (Exception ex)
            {
                // Frame 1 is the caller, so the log shows which method passed the value that
                // overflowed TimeSpan.
                Global.ShowDebug(new StackTrace().GetFrame(1).GetMethod().Name);
                Global.ShowDebug(ex.Message);
                Global.ShowDebug(ex.StackTrace);
                Global.ShowDebug(milliseconds.ToString());
                Global.ShowDebug("Generic Time stamp had an error: ConvertMillisecondsToFormatted line 3598");
            }
            // An empty string is returned whenever formatting failed.
            return "";
        }

        private void aToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void button_APE_SaveDate_Click(object sender, EventArgs e)
        {
            // Beta or registered users always save, and the button is then disabled until
            // something enables it again.
            if (BetaManager.IsBetaMode || Global.registered == 1)
            {
                SaveAPE_Data();
                button_APE_SaveData.Enabled = false;
            }
            else
            {
                // Other users can save only while the counter is 4 or less. Once it passes 4,
                // every click opens the registration form.
                if (Global.numberofsaves <= 4)
                {
                    SaveAPE_Data();
                }
                else
                {
                    ShowRegistrationForm();
                }
            }
            // The counter goes up on every click, including registered clicks and clicks that were
            // refused.
            Global.numberofsaves++;


            // Color back to normal
            buttonPlayHook.BackColor = SystemColors.ButtonFace;
            buttonPlayHook.ForeColor = System.Drawing.Color.Empty;
            buttonPlayHookLoop.BackColor = SystemColors.ButtonFace;
            buttonPlayHookLoop.ForeColor = System.Drawing.Color.Empty;
            playButton.BackColor = SystemColors.ButtonFace;
            playButton.ForeColor = System.Drawing.Color.Empty;
            pauseButton.BackColor = SystemColors.ButtonFace;
            pauseButton.ForeColor = System.Drawing.Color.Empty;

            buttonPlayHook.BackColor = SystemColors.ButtonFace;
            buttonPlayHook.ForeColor = System.Drawing.Color.Empty;

            // Clear up any Color highlighting errors on the saved song.
            pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
            vLine_PlayHead.IsVisible = false;
            formsPlot2.Refresh();
        }

        /// <summary>
        /// Builds the digits by repeated division by 2 and then reverses them: 13 gives remainders
        /// 1,0,1,1, so "1101", padded to "01101" for leadingzeros 5. Zero or a negative value gives
        /// only padding zeros, and PadLeft never shortens a result wider than leadingzeros.
        /// </summary>
        public static string ToBinary(Int64 value, int leadingzeros)
        {
            Int64 BinaryHolder;
            char[] BinaryArray;
            string BinaryResult = "";
            while (value > 0)
            {
                BinaryHolder = value % 2;
                BinaryResult += BinaryHolder;
                value = value / 2;
            }
            BinaryArray = BinaryResult.ToCharArray();
            Array.Reverse(BinaryArray);
            BinaryResult = new string(BinaryArray);
            return BinaryResult.ToString().PadLeft(leadingzeros, '0');
        }

        /// <summary>
        /// HumanDate holds six numeric strings in this order: year field, month, day, hour, minute,
        /// second. FromDosFileTimeDate adds 1980 to the 7-bit year field, so that field holds years
        /// past 1980.
        /// </summary>
        public string PlayDateConversion_ToHex(string[] HumanDate)
        {
            Global.ShowDebug("This is the Binary:");
            Global.ShowDebug(ToBinary(Convert.ToInt32(HumanDate[0]), 7));
            Global.ShowDebug(ToBinary(Convert.ToInt32(HumanDate[1]), 4));
            Global.ShowDebug(ToBinary(Convert.ToInt32(HumanDate[2]), 5));
            // The date field widths are 7+4+5 = 16 bits: year 5, month 3 and day 9 become
            // "0000101"+"0011"+"01001", which is hex 0A69.
            string DateBin = ToBinary(Convert.ToInt32(HumanDate[0]), 7) + ToBinary(Convert.ToInt32(HumanDate[1]), 4) + ToBinary(Convert.ToInt32(HumanDate[2]), 5);
            Global.ShowDebug("DateBin:" + DateBin);

            Global.ShowDebug(ToBinary(Convert.ToInt32(HumanDate[3]), 5));
            Global.ShowDebug(ToBinary(Convert.ToInt32(HumanDate[4]), 6));
            Global.ShowDebug(ToBinary(Convert.ToInt32(HumanDate[5]) / 2, 5));
            // Time fields use 5, 6 and 5 bits. Seconds are stored halved, as FromDosFileTimeDate
            // reads them, so 0 to 59 fit the 5 bits and an odd second rounds down.
            string TimeBin = ToBinary(Convert.ToInt32(HumanDate[3]), 5) + ToBinary(Convert.ToInt32(HumanDate[4]), 6) + ToBinary(Convert.ToInt32(HumanDate[5]) / 2, 5);
            Global.ShowDebug("TimeBin:" + TimeBin);

            string temp = "";
            string HexResult = "";
            // Normally 32 characters, with the date in the high half as FromDosFileTimeDate
            // expects. A value too wide for its field makes the string longer, and because only
            // the first 32 characters are read, the later fields shift.
            string packedBits = DateBin + TimeBin;
            Global.ShowDebug(packedBits);
            // Takes the string four bits at a time and maps each group to one hex digit, giving
            // eight digits.
            for (int i = 0; i < 32; i = i + 4)
            {
                Global.ShowDebug(i);
                Global.ShowDebug(packedBits.Substring(i, 4));
                switch (packedBits.Substring(i, 4))
                {
                    case "0000":
                        temp = "0";
                        break;
                    case "0001":
                        temp = "1";
                        break;
                    case "0010":
                        temp = "2";
                        break;
                    case "0011":
                        temp = "3";
                        break;
                    case "0100":
                        temp = "4";
                        break;
                    case "0101":
                        temp = "5";
                        break;
                    case "0110":
                        temp = "6";
                        break;
                    case "0111":
                        temp = "7";
                        break;
                    case "1000":
                        temp = "8";
                        break;
                    case "1001":
                        temp = "9";
                        break;
                    case "1010":
                        temp = "A";
                        break;
                    case "1011":
                        temp = "B";
                        break;
                    case "1100":
                        temp = "C";
                        break;
                    case "1101":
                        temp = "D";
                        break;
                    case "1110":
                        temp = "E";
                        break;
                    case "1111":
                        temp = "F";
                        break;
                    default:
                        return "Invalid number";
                }
                HexResult += temp;
            }
            Global.ShowDebug("HexDate: " + HexResult);

            string HexDate = "";
            // Reverses the four byte pairs so the low byte comes first: "0A690000" becomes
            // "0000690A".
            HexDate = HexResult.Substring(6, 2) + HexResult.Substring(4, 2) + HexResult.Substring(2, 2) + HexResult.Substring(0, 2);
            Global.ShowDebug("Remixed HexDate: " + HexDate);
            return HexDate;
        }

        /// <summary>
        /// The upper 16 bits hold the date (7-bit year from 1980, 4-bit month, 5-bit day) and the
        /// lower 16 bits hold the time (5-bit hour, 6-bit minute, 5-bit half-seconds). This matches
        /// HexResult in PlayDateConversion_ToHex before the bytes are reversed.
        /// </summary>
        public static DateTime FromDosFileTimeDate(uint ui)
        {
            ushort x = (ushort)(ui >> 16), y = (ushort)(ui & 0xFFFF);
            DateTime dt;
            try
            {
                int
                    yr = (x >> 9) + 1980,
                    mon = (x >> 5) & 0x000F,
                    day = x & 0x0001F,
                    hh = y >> 11,
                    mm = (y >> 5) & 0x003F,
                    ss = (y & 0x001F) << 1;
                // A year more than ten years away from the current year returns the fixed fallback
                // date instead of a DateTime.
                if (yr > DateTime.Now.Year + 10 || yr < DateTime.Now.Year - 10)
                {
                    dt = new DateTime(1900, 1, 1, 00, 00, 00, 0000, System.DateTimeKind.Local); // Date anomaly as a "safed" bad date
                }
                else
                {
                    dt = new DateTime(yr, mon, day, hh, mm, ss, System.DateTimeKind.Local);
                }
            }
            catch
            {
                dt = new DateTime(1900, 1, 1, 00, 00, 00, 0000, System.DateTimeKind.Local); // Date anomaly as a "safed" bad date
            }
            return dt;
        }

        public static byte[] ConvertHexStringToByteArray(string str)
        {
            //Create a dictionary of hex string representations (as keys) and their equivalent byte representation (as values)
            try
            {
                // The keys are only uppercase "00" to "FF", so lowercase digits such as "ff" miss
                // the lookup and the method returns null.
                Dictionary<string, byte> hexindex = new Dictionary<string, byte>();
                for (int i = 0; i <= 255; i++)
                {
                    hexindex.Add(i.ToString("X2"), (byte)i);
                }
                List<byte> hexres = new List<byte>();
                //Loop through the passed-in str, 2 characters at a time.
                for (int i = 0; i < str.Length; i += 2)
                {
                    hexres.Add(hexindex[str.Substring(i, 2)]);
                }
                return hexres.ToArray();
            }
            catch
            {
                //User entered a character that couldn't be converted (such as "z" or "!"). Our 'hexindex' dictionary doesn't know what to do, so our function needs to return null.
                return null;
            }
        } // end ConvertHexStringToByteArray
    }
}
