using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.Dynamic;
using System.IO;
using System.Text;
using System.Windows.Forms;



namespace VisualSegueEditorv2
{




    public partial class Form1 : Form
    {
        /// <summary>
        /// Converts hex (2x 4byte) to the dates they each represent.
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public static (DateTime, DateTime) v61lower_DecodeHexToDate(string hex)
        {
            Global.ShowDebug(hex);

            // Remove whitespace and convert hex string to a byte array
            string cleanedHex = hex.Replace(" ", "");
            // The buffer is fixed at 8 bytes (16 hex digits). Shorter input leaves the remaining
            // bytes zero, so missing values decode as the base date.
            byte[] bytes = new byte[8];
            for (int i = 0; i < cleanedHex.Length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(cleanedHex.Substring(i, 2), 16);
            }

            // Swap every two bytes before parsing
            byte[] swappedBytes = v61lower_SwapBytes(bytes);

            // Apply the offsets
            int minRaw = (swappedBytes[0] << 8) + swappedBytes[1];
            // After the pair swap, bytes 0-1 give the first value and bytes 4-5 the second; bytes
            // 2-3 and 6-7 are not read. For example, input "01 00 00 00 02 00 00 00" swaps to 00
            // 01 .. 00 02, giving minRaw 1 and maxRaw 2.
            int maxRaw = (swappedBytes[4] << 8) + swappedBytes[5];
            Global.ShowDebug(minRaw.ToString());
            Global.ShowDebug(maxRaw.ToString());



            // Define the base date
            DateTime baseDate = new DateTime(1899, 12, 30);

            // Convert to DateTime
            DateTime min = baseDate.AddDays(minRaw);
            // Raw values count whole days from 1899-12-30. Raw 0 is the base date itself, raw 1 is
            // 1899-12-31, and the largest 16-bit value, 65535, lands in 2079.
            DateTime max = baseDate.AddDays(maxRaw);

            return (min, max);
        }

        /// <summary>
        /// Swaps each adjacent byte pair (01 02 03 04 becomes 02 01 04 03). The array length must
        /// be even or the last pair reads past the end; both callers pass 8 bytes.
        /// </summary>
        private static byte[] v61lower_SwapBytes(byte[] bytes)
        {
            // Create a new array depending on the requirements
            byte[] swapped = new byte[bytes.Length];

            for (int i = 0; i < bytes.Length; i += 2)
            {
                swapped[i] = bytes[i + 1];
                swapped[i + 1] = bytes[i];
            }

            return swapped;
        }

        /// <summary>
        /// Reads the first 8 hex digits as one SPL date value, the way v61lower_DecodeHexToDate
        /// reads its first value, and gives its year and its "MMM-dd" day, so that year-day
        /// reads as the yyyy-MMM-dd dates the rest of the list holds. The base date (raw 0) is
        /// no date, and both parts are then null.
        /// </summary>
        private static (int?, string?) DecodeSplHex1996(string hex)
        {
            string digits = hex.Replace(" ", "");
            (DateTime date, _) = v61lower_DecodeHexToDate(digits.Substring(0, Math.Min(8, digits.Length)));
            if (date == new DateTime(1899, 12, 30)) return (null, null);
            return (date.Year, date.ToString("MMM-dd", System.Globalization.CultureInfo.InvariantCulture).ToUpper());
        }





        /// <summary>
        /// Position 0 takes the first 8 hex digits and position 1 the next 8; any other position
        /// uses the whole cleaned string. The tables are tried in order and the first hit wins, so
        /// a hash stored in several tables resolves to the earliest one listed. The result always
        /// has id, hash, year, month and day keys.
        /// </summary>
        public object? ReadDatesByHex(string hexString, int position)
        {
            using (SQLiteConnection connection = new SQLiteConnection(_connectionString_hashes))
            {
                connection.Open();

                // Clean up the hex string: Remove whitespace and trim
                hexString = hexString.Replace(" ", "").Trim().ToUpper();  // Ensure uppercase

                if (position == 0)
                {
                    // Input shorter than 8 digits is looked up whole rather than padded.
                    hexString = hexString.Length >= 8 ? hexString.Substring(0, 8) : hexString;
                }
                else if (position == 1)
                {
                    // Under 16 digits the whole string is kept, not the second half.
                    hexString = hexString.Length >= 16 ? hexString.Substring(8, 8) : hexString;
                }

                // Queries to find match
                string[] queries = new[]
                {
            "SELECT * FROM date_hashes_day WHERE hash = @hash",
            "SELECT * FROM date_hashes_month WHERE hash = @hash",
            "SELECT * FROM date_hashes_month_day WHERE hash = @hash",
            "SELECT * FROM date_hashes_year WHERE hash = @hash",
            "SELECT * FROM date_hashes_year_day WHERE hash = @hash",
            "SELECT * FROM date_hashes_year_month WHERE hash = @hash"
        };

                foreach (var query in queries)
                {
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@hash", hexString);

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                IDictionary<string, object?> resultData = new System.Dynamic.ExpandoObject();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    object? cell = reader.GetValue(i);
                                    // DBNull becomes null so callers can test missing columns with
                                    // a plain null check.
                                    if (cell == DBNull.Value) cell = null;
                                    resultData[reader.GetName(i)] = cell;
                                }

                                // Backwards compatibility
                                EnsureKey(resultData, "id", -1);
                                EnsureKey(resultData, "hash", hexString);
                                EnsureKey(resultData, "year", null);
                                EnsureKey(resultData, "month", null);
                                EnsureKey(resultData, "day", null);

                                return resultData;
                            }
                        }
                    }
                }

                // Fallback to 1996 SPL logic if no database match found
                try
                {
                    // Reached only when no table matched. Item1 is stored as the year and Item2 as
                    // the day; month stays null.
                    var splDate = DecodeSplHex1996(hexString);

                    // "source" marks these results as computed; rows from the database carry no
                    // such key unless the table has that column.
                    var fallback = new System.Dynamic.ExpandoObject();
                    ((IDictionary<string, object?>)fallback)["id"] = -1;
                    ((IDictionary<string, object?>)fallback)["hash"] = hexString;
                    ((IDictionary<string, object?>)fallback)["year"] = splDate.Item1;
                    ((IDictionary<string, object?>)fallback)["month"] = null;
                    ((IDictionary<string, object?>)fallback)["day"] = splDate.Item2;
                    ((IDictionary<string, object?>)fallback)["source"] = "calculated";

                    return fallback;
                }
                catch
                {
                    // Any exception from the decoder lands here, so this path returns an all-null
                    // result instead of throwing.
                    var fallback = new System.Dynamic.ExpandoObject();
                    ((IDictionary<string, object?>)fallback)["id"] = -1;
                    ((IDictionary<string, object?>)fallback)["hash"] = hexString;
                    ((IDictionary<string, object?>)fallback)["year"] = null;
                    ((IDictionary<string, object?>)fallback)["month"] = null;
                    ((IDictionary<string, object?>)fallback)["day"] = null;
                    ((IDictionary<string, object?>)fallback)["source"] = "unknown";

                    return fallback;
                }
            }
        }


        // Helper to avoid missing key errors
        private static void EnsureKey(IDictionary<string, object?> dict, string key, object? defaultValue)
        {
            if (!dict.ContainsKey(key))
                dict[key] = defaultValue;
        }

        /// <summary>
        /// Unlike ReadDatesByHex, this does not uppercase the input, keeps DBNull values as they
        /// are, adds no default keys, and lets decoder exceptions propagate.
        /// </summary>
        public object? ReadDatesByHex1(string hexString, int position)
        {
            using (SQLiteConnection connection = new SQLiteConnection(_connectionString_hashes))
            {
                connection.Open();

                // Clean up the hex string: Remove whitespace
                hexString = hexString.Replace(" ", "");

                if (position == 0)
                {
                    hexString = hexString.Length > 8 ? hexString.Substring(0, 8) : hexString;
                }
                else if (position == 1)
                {
                    hexString = hexString.Length > 8 ? hexString.Substring(8, 8) : hexString;
                }

                // Queries to find match
                string[] queries = new[]
                {
            "SELECT * FROM date_hashes_day WHERE hash = @hash",
            "SELECT * FROM date_hashes_month WHERE hash = @hash",
            "SELECT * FROM date_hashes_month_day WHERE hash = @hash",
            "SELECT * FROM date_hashes_year WHERE hash = @hash",
            "SELECT * FROM date_hashes_year_day WHERE hash = @hash",
            "SELECT * FROM date_hashes_year_month WHERE hash = @hash"
                };

                foreach (var query in queries)
                {
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        command.Parameters.AddWithValue("@hash", hexString);
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                IDictionary<string, object?> resultData = new System.Dynamic.ExpandoObject();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    resultData[reader.GetName(i)] = reader.GetValue(i);
                                }
                                return resultData;
                            }
                        }
                    }
                }

                // No results found, use SPL 1996 format
                var splFallback = DecodeSplHex1996(hexString);
                var splDict = new System.Dynamic.ExpandoObject();
                ((IDictionary<string, object?>)splDict)["year"] = splFallback.Item1;
                ((IDictionary<string, object?>)splDict)["day"] = splFallback.Item2;
                ((IDictionary<string, object?>)splDict)["hash"] = hexString;
                return splDict;
            }
        }





        /// <summary>
        /// Returns null when no table matches; there is no computed fallback here.
        /// </summary>
        public object? ReadDatesByHexOld(string hexString, int position)
        {
            // Connect to the date_hashes table
            using (SQLiteConnection connection = new SQLiteConnection(_connectionString_hashes))
            {
                connection.Open();

                // Clean the string
                hexString = hexString.Replace(" ", "");


                if (position == 0)
                {
                    hexString = hexString.Length > 8 ? hexString.Substring(0, 8) : hexString;
                }
                else if (position == 1)
                {
                    hexString = hexString.Length > 8 ? hexString.Substring(8, 8) : hexString;
                }

                // Try multiple queries until a match is found
                string[] queries = new[]
                {
                    "SELECT * FROM date_hashes_day WHERE hash = @hash",
                    "SELECT * FROM date_hashes_month WHERE hash = @hash",
                    "SELECT * FROM date_hashes_month_day WHERE hash = @hash",
                    "SELECT * FROM date_hashes_year WHERE hash = @hash",
                    "SELECT * FROM date_hashes_year_day WHERE hash = @hash",
                    "SELECT * FROM date_hashes_year_month WHERE hash = @hash",
                };

                foreach (var query in queries)
                {
                    using (SQLiteCommand command = new SQLiteCommand(query, connection))
                    {
                        // Use parameters to avoid SQL injection
                        command.Parameters.AddWithValue("@hash", hexString);

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                IDictionary<string, object?> resultData = new ExpandoObject();

                                // Dynamically add columns to resultData
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    string columnName = reader.GetName(i); // Get column name
                                    object? value = reader.GetValue(i);    // Get column value
                                    resultData[columnName] = value;       // Add to ExpandoObject
                                }

                                return resultData;
                            }
                        }
                    }
                }

                // No match found
                return null;
            }
        }

        /// <summary>
        /// Same as v61lower_DecodeHexToDate, except both values come from the first 4 bytes (0-1
        /// and 2-3). The last 4 bytes are parsed but ignored.
        /// </summary>
        public static (DateTime, DateTime) v61lower_DecodeHexToDate_32(string hex)
        {
            Global.ShowDebug(hex);

            // Remove whitespace and convert hex string to a byte array
            string cleanedHex = hex.Replace(" ", "");
            byte[] bytes = new byte[8];
            for (int i = 0; i < cleanedHex.Length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(cleanedHex.Substring(i, 2), 16);
            }

            // Swap every two bytes before parsing
            byte[] swappedBytes = v61lower_SwapBytes(bytes);

            // Apply the offsets
            int minRaw = (swappedBytes[0] << 8) + swappedBytes[1];
            // For example, input "01 00 02 00" swaps to 00 01 00 02, giving raw 1 and raw 2, which
            // decode to 1899-12-31 and 1900-01-01.
            int maxRaw = (swappedBytes[2] << 8) + swappedBytes[3];
            Global.ShowDebug(minRaw.ToString());
            Global.ShowDebug(maxRaw.ToString());



            // Define the base date
            DateTime baseDate = new DateTime(1899, 12, 30);

            // Convert to DateTime
            DateTime min = baseDate.AddDays(minRaw);
            DateTime max = baseDate.AddDays(maxRaw);

            return (min, max);
        }

        /// <summary>
        /// Each day is a 9-byte record: an active flag, then start and end as Int32 seconds since
        /// midnight. The records run Sunday first.
        /// </summary>
        private void ProcessTimeRanges(string hexData)
        {
            // Remove spaces from the hex string and convert it to a byte array
            string cleanedHex = hexData.Replace(" ", "");
            byte[] bytes = new byte[cleanedHex.Length / 2];
            for (int i = 0; i < cleanedHex.Length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(cleanedHex.Substring(i, 2), 16);
            }

            int day = 0;  // 0 = Sunday, 1 = Monday, ..., 6 = Saturday
            // The stride of 9 must match the record size; each pass moves on one day.
            for (int i = 0; i < bytes.Length; i += 9)
            {
                // First byte is a flag (0 = Not active, 1 = Active)
                byte activeFlag = bytes[i];

                // Parse the start and end times
                byte[] startTimeBytes = new byte[4];
                byte[] endTimeBytes = new byte[4];

                Array.Copy(bytes, i + 1, startTimeBytes, 0, 4);
                Array.Copy(bytes, i + 5, endTimeBytes, 0, 4);

                // Convert the byte arrays to integers (seconds since midnight)
                int startTimeSeconds = BitConverter.ToInt32(startTimeBytes, 0);
                // BitConverter uses the machine byte order, which is little-endian on x86/x64
                // Windows. So "10 0E 00 00" is 3600 seconds, shown as 01:00:00.
                int endTimeSeconds = BitConverter.ToInt32(endTimeBytes, 0);

                // Convert from seconds to HH:mm:ss format
                string startTime = ConvertSecondsToTime(startTimeSeconds);
                string endTime = ConvertSecondsToTime(endTimeSeconds);

                // Debug information to print parsed values
                Global.ShowDebug("Day: " + day.ToString());
                Global.ShowDebug("Active: " + (activeFlag == 0 ? "No" : "Yes"));
                Global.ShowDebug("Start Time: " + startTime);
                Global.ShowDebug("End Time: " + endTime);
                Global.ShowDebug("---------------");

                switch (day)
                {
                    case 0: //sun
                        if (activeFlag != 1) { break; }

                        break;
                    case 1: //mon
                        if (activeFlag != 1) { break; }

                        break;
                    case 2: //tue

                        if (activeFlag != 1) { break; }

                        break;
                    case 3: //wed

                        if (activeFlag != 1) { break; }

                        break;
                    case 4: //thu

                        if (activeFlag != 1) { break; }

                        break;
                    case 5: //fri

                        if (activeFlag != 1) { break; }

                        break;
                    case 6: //sat

                        break;
                    default:
                        break;
                }

                day++;
            }
        }


        /// <summary>
        /// Builds a [day, hour] grid from up to seven 9-byte day records. Days with no record, or
        /// with a flag other than 1, stay all false.
        /// </summary>
        public bool[,] ProcessTimeRangesv6lower(string hexData)
        {
            // 2D array [7 days][24 hours]
            bool[,] grid = new bool[7, 24];

            // Strip all spaces for safe hex conversion
            string cleanedHex = hexData.Replace(" ", "");

            // Convert hex string to byte[] without spaces
            byte[] bytes = new byte[cleanedHex.Length / 2];
            for (int i = 0; i < cleanedHex.Length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(cleanedHex.Substring(i, 2), 16);
            }

            // 7 days × 9 bytes per day
            int chunkCount = 7;
            for (int day = 0; day < chunkCount; day++)
            {
                int offset = day * 9;
                // A truncated final record ends the parse; earlier days are kept.
                if (offset + 9 > bytes.Length) break;

                byte active = bytes[offset];
                // Only the value 1 counts as active; any other flag byte skips the day.
                if (active != 1) continue;

                int startSeconds = BitConverter.ToInt32(bytes, offset + 1);
                int endSeconds = BitConverter.ToInt32(bytes, offset + 5);

                // Convert seconds directly to hours in the grid (0-23)
                int startHour = startSeconds / 3600;
                // Hours are floored and the end hour is inclusive. Start 28800 (08:00) and end
                // 61200 (17:00) mark hours 8 through 17, which is 10 cells. An end of 08:59 still
                // marks hour 8.
                int endHour = endSeconds / 3600;

                for (int h = startHour; h <= endHour; h++)
                {
                    // Clips out-of-range hours. An end of 86400 (24:00) gives hour 24, which is
                    // dropped here.
                    if (h >= 0 && h < 24)
                    {
                        grid[day, h] = true;
                    }
                }
            }

            return grid;
        }

        /// <summary>
        /// A schedule with every hour of every day available, in the same 7x24 shape as
        /// ProcessTimeRangesv6lower.
        /// </summary>
        private bool[,] ProcessTimeRangesv6lower_Always_available()
        {
            // Create a 7x24 grid, all set to false
            bool[,] grid = new bool[7, 24];

            // Populate the array to be fully filled with `true`
            for (int day = 0; day < 7; day++)
            {
                for (int hour = 0; hour < 24; hour++)
                {
                    if (hour >= 0 && hour <= 24) // Always include hours 0-24
                    {
                        grid[day, hour] = true; // Set everything to `true`
                    }
                }
            }

            return grid;
        }



        /// <summary>
        /// Integer division gives 3 px per day (21 / 7) and 4 px per hour (100 / 24). The hour
        /// blocks therefore cover only 96 px, and the last 4 px show background only. The stripes
        /// use the unrounded width of about 4.17 px per hour.
        /// </summary>
        public Bitmap GenerateScheduleImageFromHex(bool[,] schedule)
        {
            if (schedule.GetLength(0) != 7 || schedule.GetLength(1) != 24)
            {
                throw new ArgumentException("Schedule must be a 7x24 array.");
            }

            // Dimensions of the image
            int imageHeight = 21;
            int imageWidth = 100;

            // Create the base image
            Bitmap image = new Bitmap(imageWidth, imageHeight);

            using (Graphics graphics = Graphics.FromImage(image))
            {
                // Fill the background with stripes for better readability
                DrawStripedBackground(graphics, imageWidth, imageHeight);

                // Dimensions of each grid block
                int blockHeight = imageHeight / 7;
                int blockWidth = imageWidth / 24;

                // Default to lightblue if no version info could be detected
                Color scheduleColor = Color.LightBlue;
                // An empty version string keeps LightBlue; "6.1+" gives LimeGreen; any other
                // non-empty value gives Coral.
                if (Global.SPLVersionActive != "")
                {
                    // V6.1+ uses LimeGreen instead of Coral (V6.0-, 1996-)
                    if (Global.SPLVersionActive == "6.1+")
                    {
                        scheduleColor = Color.LimeGreen;
                    }
                    else
                    {
                        scheduleColor = Color.Coral;
                    }
                }

                for (int day = 0; day < 7; day++)
                {
                    for (int hour = 0; hour < 24; hour++)
                    {
                        if (schedule[day, hour])
                        {
                            using var brush = new SolidBrush(scheduleColor);
                            graphics.FillRectangle(
                                brush,
                                hour * blockWidth,
                                day * blockHeight,
                                blockWidth,
                                blockHeight
                            );
                        }
                    }
                }
            }

            return image;
        }

        // Function to convert seconds to time (HH:mm:ss format)
        public static string ConvertSecondsToTime(int totalSeconds)
        {
            int hours = totalSeconds / 3600;
            int minutes = (totalSeconds % 3600) / 60;
            int seconds = totalSeconds % 60;
            return $"{hours:D2}:{minutes:D2}:{seconds:D2}";
        }


        /// <summary>
        /// Same layout as GenerateScheduleImageFromHex, but always LimeGreen whatever the active
        /// version.
        /// </summary>
        public Bitmap GenerateScheduleImage(bool[,] schedule)
        {
            if (schedule.GetLength(0) != 7 || schedule.GetLength(1) != 24)
            {
                throw new ArgumentException("Schedule must be a 7x24 array.");
            }

            // Dimensions of the image
            int imageHeight = 21;
            int imageWidth = 100;

            // Create the base image
            Bitmap image = new Bitmap(imageWidth, imageHeight);

            using (Graphics graphics = Graphics.FromImage(image))
            {
                // Fill the background with stripes for better readability
                DrawStripedBackground(graphics, imageWidth, imageHeight);

                // Dimensions of each grid block
                int blockHeight = imageHeight / 7;
                int blockWidth = imageWidth / 24;

                for (int day = 0; day < 7; day++)
                {
                    for (int hour = 0; hour < 24; hour++)
                    {
                        if (schedule[day, hour])
                        {
                            using var brush = new SolidBrush(Color.LimeGreen);
                            graphics.FillRectangle(
                                brush,
                                hour * blockWidth,
                                day * blockHeight,
                                blockWidth,
                                blockHeight
                            );
                        }
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// Four bands with boundaries at hours 6, 12 and 18, alternating white and light gray. They
        /// are drawn before the blocks so active hours paint over them.
        /// </summary>
        private void DrawStripedBackground(Graphics g, int width, int height)
        {
            // Define stripe colors
            Color stripe1 = Color.White;          // Solid white for daytime
            Color stripe2 = Color.FromArgb(240, 240, 240); // Very light gray for nighttime

            // Calculate vertical stripe positions
            float hourWidth = width / 24.0f; // Divide width by 24 hours

            // Draw vertical stripes
            DrawStripe(g, stripe1, 0, 6, hourWidth, height);   // Night
            DrawStripe(g, stripe2, 6, 12, hourWidth, height);  // Morning
            DrawStripe(g, stripe1, 12, 18, hourWidth, height); // Afternoon
            DrawStripe(g, stripe2, 18, 24, hourWidth, height); // Evening
        }



        /// <summary>
        /// Background only, with no schedule blocks, at any size. The stripe width scales as width
        /// / 24.
        /// </summary>
        public Bitmap ResetImage(int width, int height)
        {
            Bitmap image = new Bitmap(width, height);

            using (Graphics g = Graphics.FromImage(image))
            {
                // Clear background
                g.Clear(Color.White);

                // Define stripe colors
                Color stripe1 = Color.White;          // Daytime
                Color stripe2 = Color.FromArgb(240, 240, 240); // Nighttime

                // Draw basic background stripes only
                float hourWidth = width / 24.0f;
                DrawStripe(g, stripe1, 0, 6, hourWidth, height);   // Night
                DrawStripe(g, stripe2, 6, 12, hourWidth, height);  // Morning
                DrawStripe(g, stripe1, 12, 18, hourWidth, height); // Afternoon
                DrawStripe(g, stripe2, 18, 24, hourWidth, height); // Evening
            }

            return image;
        }





        private void DrawStripe(Graphics g, Color color, int startHour, int endHour, float hourWidth, int height)
        {
            using (Brush brush = new SolidBrush(color))
            {
                float x1 = startHour * hourWidth;
                // Draws whole-hour bands in float pixels, so a width not divisible by 24 still
                // spans the full image with no gap.
                float width = ((endHour - startHour) * hourWidth);
                g.FillRectangle(brush, x1, 0, width, (float)height);
            }
        }


        /// <summary>
        /// The length check runs before spaces are removed, so "00 70 80 01" (11 chars) passes but
        /// the same value without spaces (8 chars) is rejected. Byte 0 is skipped, bytes 1-2 are
        /// big-endian seconds, and byte 3 is the AM/PM flag.
        /// </summary>
        public static string ConvertHexToTime(string hexValue)
        {
            if (string.IsNullOrEmpty(hexValue) || hexValue.Length < 10) // Ensure String is long enough
            {
                throw new ArgumentException("Invalid hex value format.");
            }


            // Remove spaces from the string
            hexValue = hexValue.Replace(" ", "");

            // Extract relevant bytes to show the time
            byte secondsHighByte = Convert.ToByte(hexValue.Substring(2, 2), 16); // High byte
            byte secondsLowByte = Convert.ToByte(hexValue.Substring(4, 2), 16);  // Low byte
            byte amPmByte = Convert.ToByte(hexValue.Substring(6, 2), 16);        // AM/PM


            // Combine the high and low bytes into a single integer
            int totalSeconds = (secondsHighByte << 8) | secondsLowByte;

            // Convert the total seconds to hours, minutes, and seconds
            int hour = totalSeconds / 3600;
            int minute = (totalSeconds % 3600) / 60;
            int second = totalSeconds % 60;

            // Handle AM/PM
            if (amPmByte == 1) // PM
            {
                // Flag 1 adds 12 except to hour 12; any other flag value counts as AM, where hour
                // 12 becomes 0.
                if (hour != 12)
                    hour += 12;
            }
            else // AM
            {
                if (hour == 12)
                    hour = 0;
            }

            // Format as HH:mm:ss
            return $"{hour:D2}:{minute:D2}:{second:D2}";
        }



        /// <summary>
        /// Writes the seconds into the half day (12-hour form) as two big-endian bytes plus an
        /// AM/PM flag, as ConvertHexToTime reads them. For example, 08:00:00 is 28800 = 0x7080,
        /// giving "00 70 80 00", and 20:00:00 gives "00 70 80 01".
        /// </summary>
        public static string ConvertTimeToHex(DateTime time)
        {
            if (time.Hour < 0 || time.Hour > 23 ||
                time.Minute < 0 || time.Minute > 59 ||
                time.Second < 0 || time.Second > 59)
            {
                throw new ArgumentException("Invalid time value.");
            }

            // Calculate total seconds
            int totalSeconds = ((time.Hour % 12) * 3600) + (time.Minute * 60) + time.Second;

            // Split into high and low bytes
            byte high = (byte)(totalSeconds >> 8);
            // At most 43199, so totalSeconds fits the 16 bits of high and low.
            byte low = (byte)(totalSeconds & 0xFF);

            // AM/PM flag: PM = 1, AM = 0
            byte amPmFlag = (byte)(time.Hour >= 12 ? 1 : 0);

            // Format as hex string with the AM/PM flag at the end
            return $"00 {high:X2} {low:X2} {amPmFlag:X2}";
        }

        /// <summary>
        /// Returns the index of every set bit, reading each byte most significant bit first and
        /// byte after byte. So 0x80 gives [0] and 0x01 0x80 gives [7, 8].
        /// </summary>
        private static List<int> GetActiveHours(byte[] dayData)
        {
            List<int> activeHours = new List<int>();

            // Convert bytes to a binary string
            string binary = "";
            foreach (var b in dayData)
            {
                binary += Convert.ToString(b, 2).PadLeft(8, '0');  // Convert byte to binary string with 8 bits
            }

            // Parse the binary string
            for (int i = 0; i < binary.Length; i++)
            {
                if (binary[i] == '1')  // Active bit found
                {
                    activeHours.Add(i);  // Assuming hour = index in the binary string
                }
            }

            return activeHours;
        }















        /// <summary>
        /// Checked each time the menu opens, so Paste reflects the clipboard at that moment.
        /// </summary>
        private void ContextMenu_Opening(object? sender, CancelEventArgs e)
        {
            // Enable paste item only if there's something in the clipboard
            menuItemPaste.Enabled = Clipboard.ContainsText();
        }

        /// <summary>
        /// The file list's cue columns and the APE keys their values are kept under.
        /// </summary>
        private static readonly Dictionary<string, string> CueColumns = new Dictionary<string, string>
        {
            { "_main_Cue", "Cue" },
            { "_main_Overlap", "CueOverlap" },
            { "_main_Intro", "Intro" },
            { "_main_HookStart", "HookStart" },
            { "_main_HookLength", "HookLen" },
            { "_main_Outro", "Outro" },
            { "_main_Segue", "Segue" }
        };

        private void menuItemEditCueValue_Click(object? sender, EventArgs e)
        {
            DataGridViewCell? cell = dataGridView_MAIN_Filelist.CurrentCell;
            if (cell == null)
            {
                return;
            }

            string? columnName = cell.OwningColumn?.Name;
            if (columnName == null || !CueColumns.ContainsKey(columnName))
            {
                return;
            }

            // The path comes from the _main_Full_Path cell of the same row, not from the clicked
            // cell.
            string? filename = dataGridView_MAIN_Filelist.Rows[cell.RowIndex].Cells["_main_Full_Path"].Value?.ToString();
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                MessageBox.Show("That file could not be found." + Environment.NewLine + Environment.NewLine + filename,
                    "File not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string fieldLabel = cell.OwningColumn!.HeaderText;
            string currentValue = cell.Value?.ToString() ?? "";

            // null means cancelled; "" means remove the cue point.
            string? newValue = PromptForCueValue(fieldLabel, currentValue);
            if (newValue == null)
            {
                return;
            }

            // The file loaded in the waveform is never written here. Its value goes to the editor
            // and is saved with the rest of the tag, so the two saves cannot race on the same
            // file.
            if (filename == Audio_Filename1)
            {
                ApplyCueValueToEditor(columnName, newValue);
                return;
            }

            WriteCueValueToFile(filename, columnName, newValue, cell);
        }

        /// <summary>
        /// For files other than the one currently open. After the user confirms,
        /// the value is written straight into the file's tag.
        /// The one open in the waveform is handled by ApplyCueValueToEditor.
        /// </summary>
        private void WriteCueValueToFile(string filename, string columnName, string milliseconds, DataGridViewCell cell)
        {
            // CueColumns maps the grid column name to the tag key; the caller has already checked
            // that the key exists.
            string apeKey = CueColumns[columnName];

            if (MessageBox.Show(
                "Write " + apeKey + " = " + (milliseconds == "" ? "(removed)" : milliseconds) + " to this file now?" +
                Environment.NewLine + Environment.NewLine + Path.GetFileName(filename) + Environment.NewLine + Environment.NewLine +
                "This file is not the one open in the waveform, so the change is saved immediately rather than when you press Save.",
                "Save straight to the file?",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

            try
            {
                APETag.TAPETag apeTag = new APETag.TAPETag();
                apeTag.UpdateField(apeKey, Encoding.UTF8.GetBytes(milliseconds), filename, 0);

                // A false return is turned into an exception so the catch below reports it like
                // any other failure.
                if (!apeTag.WriteTagInFile(filename))
                {
                    throw new Exception("The tag could not be written to the file.");
                }

                // Keep the grid in step with what is now on disk, without it
                // being marked as an unsaved change.
                suppressCellValueChanged = true;
                try
                {
                    cell.Value = milliseconds;
                }
                finally
                {
                    suppressCellValueChanged = false;
                }

                Global.ShowDebug("Wrote " + apeKey + "=" + milliseconds + " to " + filename);
            }
            catch (Exception ex)
            {
                Global.ShowDebug("Could not write " + apeKey + " to " + filename + ": " + ex.Message);
                MessageBox.Show("That value could not be saved." + Environment.NewLine + Environment.NewLine + ex.Message,
                    "Could not save", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Asks for a cue value to be typed in, in milliseconds.
        /// Returns null if the user cancels.
        /// </summary>
        private string? PromptForCueValue(string fieldLabel, string currentValue)
        {
            using (Form promptForm = new Form())
            {
                promptForm.Text = "Edit " + fieldLabel;
                promptForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                promptForm.StartPosition = FormStartPosition.CenterParent;
                promptForm.MinimizeBox = false;
                promptForm.MaximizeBox = false;
                promptForm.ClientSize = new Size(430, 210);

                Label caption = new Label();
                caption.Left = 12;
                caption.Top = 12;
                caption.Width = 406;
                caption.Height = 60;
                caption.Text = fieldLabel + " position, in milliseconds." + Environment.NewLine + Environment.NewLine +
                    "Leave it empty to remove this cue point."; 

                TextBox valueBox = new TextBox();
                valueBox.Left = 12;
                valueBox.Top = 80;
                valueBox.Width = 406;
                valueBox.Text = currentValue;

                Label noteCaption = new Label();
                noteCaption.Left = 12;
                noteCaption.Top = 110;
                noteCaption.Width = 406;
                noteCaption.Height = 40;
                noteCaption.ForeColor = Color.DimGray;
                noteCaption.Text = "-1 is what StationPlaylist writes when a cue point is not set. It is accepted " +
                    "here, but its exact effect in StationPlaylist has not been verified.";

                Button okButton = new Button();
                okButton.Text = "OK";
                okButton.DialogResult = DialogResult.OK;
                okButton.Left = 262;
                okButton.Top = 160;
                okButton.Width = 75;

                Button cancelButton = new Button();
                cancelButton.Text = "Cancel";
                cancelButton.DialogResult = DialogResult.Cancel;
                cancelButton.Left = 343;
                cancelButton.Top = 160;
                cancelButton.Width = 75;

                promptForm.Controls.AddRange(new Control[] { caption, valueBox, noteCaption, okButton, cancelButton });
                promptForm.AcceptButton = okButton;
                promptForm.CancelButton = cancelButton;

                // The loop reopens the same form after a rejected entry, so the typed text stays
                // in the box for correction.
                while (true)
                {
                    if (promptForm.ShowDialog(this) != DialogResult.OK)
                    {
                        return null;
                    }

                    string typedValue = valueBox.Text.Trim();

                    // Leaving it empty removes the cue point.
                    if (typedValue == "")
                    {
                        return "";
                    }

                    // Accepts 0 and above, or exactly -1; other negatives and non-integers are
                    // rejected. Returning ToString normalises input such as "+05" to "5".
                    if (int.TryParse(typedValue, out int milliseconds) && (milliseconds >= 0 || milliseconds == -1))
                    {
                        return milliseconds.ToString();
                    }

                    MessageBox.Show("Enter a whole number of milliseconds, or -1, or leave it empty.",
                        "That value cannot be used", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// For the value being edited in the waveform. This only puts it in the
        /// box; it is written to the file when Save is pressed, like editing any
        /// other part of the tag.
        /// </summary>
        private void ApplyCueValueToEditor(string columnName, string milliseconds)
        {
            string formattedValue = milliseconds;

            // "" and "-1" go into the box as they are; every other number is converted to the
            // display format.
            if (milliseconds != "" && milliseconds != "-1" && double.TryParse(milliseconds, out double millisecondsAsDouble))
            {
                formattedValue = ConvertMillisecondsToFormatted(millisecondsAsDouble);
            }

            switch (columnName)
            {
                case "_main_Cue":
                    itemText_Cue.Text = formattedValue;
                    label_Name_Cue.BackColor = Color.LightPink;
                    break;
                case "_main_Overlap":
                    itemText_CueOverLap.Text = formattedValue;
                    label_Name_CueOverLap.BackColor = Color.LightPink;
                    break;
                case "_main_Intro":
                    itemText_Intro.Text = formattedValue;
                    label_Name_Intro.BackColor = Color.LightPink;
                    break;
                case "_main_HookStart":
                    itemText_HookStart.Text = formattedValue;
                    label_Name_HookStart.BackColor = Color.LightPink;
                    break;
                case "_main_HookLength":
                    itemText_HookLen.Text = formattedValue;
                    label_Name_HookLen.BackColor = Color.LightPink;
                    break;
                case "_main_Outro":
                    itemText_Outro.Text = formattedValue;
                    label_Name_Outro.BackColor = Color.LightPink;
                    break;
                case "_main_Segue":
                    itemText_Segue.Text = formattedValue;
                    label_Name_Segue.BackColor = Color.LightPink;
                    break;
                // An unknown column leaves the save button and labels unchanged.
                default:
                    return;
            }

            // Enables Save so the typed value can be written with the rest of the tag.
            button_APE_SaveData.BackColor = Color.LightPink;
            button_APE_SaveData.Enabled = true;

            Global.ShowDebug("Cue value typed in for " + columnName + ": " + milliseconds);
        }

        private void menuItemCopy_Click(object? sender, EventArgs e)
        {
            if (dataGridView_MAIN_Filelist.SelectedCells.Count > 0)
            {
                // Uses the row of the first selected cell, so this works whether cells or rows are
                // selected.
                int rowIndex = dataGridView_MAIN_Filelist.SelectedCells[0].RowIndex;
                string? filePath = dataGridView_MAIN_Filelist.Rows[rowIndex].Cells["_main_Full_Path"].Value?.ToString();
                if (!string.IsNullOrEmpty(filePath))
                {
                    Clipboard.SetText(filePath);
                }
            }
        }

        private void menuItemCopyFilename_Click(object? sender, EventArgs e)
        {
            if (dataGridView_MAIN_Filelist.SelectedCells.Count > 0)
            {
                // Uses the row of the first selected cell, so this works whether cells or rows are
                // selected.
                int rowIndex = dataGridView_MAIN_Filelist.SelectedCells[0].RowIndex;
                if (dataGridView_MAIN_Filelist.Rows[rowIndex].Cells["_main_Full_Path"].Value is string fullPath && !string.IsNullOrEmpty(fullPath))
                {
                    string filename = Path.GetFileName(fullPath);
                    Clipboard.SetText(filename);
                }
            }
        }

        private void menuItemPaste_Click(object? sender, EventArgs e)
        {
            if (dataGridView_MAIN_Filelist.SelectedCells.Count > 0 && Clipboard.ContainsText())
            {
                string clipboardText = Clipboard.GetText();
                DataGridViewCell currentCell = dataGridView_MAIN_Filelist.SelectedCells[0];
                // Set the new value in a property as it's easier to handle
                dataGridView_MAIN_Filelist.Rows[currentCell.RowIndex].Cells[currentCell.ColumnIndex].Value = clipboardText;
            }
        }

        private void menuItemRemoveAPETag_process_Click(object? sender, EventArgs e) // removes existing tag, process all remaining
        {


            // Open the form that cleans and reprocesses tags
            process_remove_spl_tags removeTagsForm = new process_remove_spl_tags(this);
            // Shown modelessly, so this form stays usable while it runs.
            removeTagsForm.Show();
        }
    }


}
