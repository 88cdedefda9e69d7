/*
 * Decodes a restriction byte array into per-day hour lists, a schedule image and date and time
 * strings, picking the layout from the array's length. Each known length (32, 52, 73) reads dates
 * from the first eight bytes and hours from later bytes, and writes its results into shared Global
 * fields such as startdate, enddate, starttime, endtime, SPLVersionActive and
 * tempColumnDayPartImage. Only the 52-byte layout fills the returned dictionary. Lengths 0, 35, 45
 * and any other length set SPLVersionActive to "Unknown" and put a message in Global.FileError.
 * ConvertScheduleToHex flattens a bool grid into "01"/"00" tokens, and the 73-byte case uses that
 * text to spot the all-set schedule and reuse a cached image.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using static System.Linq.Enumerable;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Returns a dictionary keyed Monday to Sunday, where each list holds the hours 0 to 23
        /// that are set for that day. Callers need both this return value and the Global fields
        /// written along the way. restrictions must not be null, because its Length is read at
        /// once.
        /// </summary>
        public Dictionary<string, List<int>> InterpretRestrictions(byte[] restrictions)
        {

            // Dates are cleared first so that a layout that decodes no date leaves them empty
            // rather than keeping values from an earlier call. starttime and endtime are not reset
            // here, and only the 52-byte case assigns them.
            Global.startdate = "";
            Global.enddate = "";


            // Case 52 takes a day's list with Values.ElementAt(i) and its name with
            // Keys.ElementAt(i), so the order of these entries is the day order the decoder uses,
            // with index 0 meaning Monday.
            var retvalue = new Dictionary<string, List<int>>
            {
                { "Monday", new List<int>() },
                { "Tuesday", new List<int>() },
                { "Wednesday", new List<int>() },
                { "Thursday", new List<int>() },
                { "Friday", new List<int>() },
                { "Saturday", new List<int>() },
                { "Sunday", new List<int>() }
            };


            // This default is overwritten by every case below.
            Global.SPLVersionActive = "None";


            switch (restrictions.Length)
            {

                // For an empty array the seven lists come back empty and only the version and
                // error fields change.
                case 0:

                    Global.SPLVersionActive = "Unknown";
                    Global.ShowDebug("restrictions.Length: " + restrictions.Length);
                    Global.FileError = "This XRestriction data format is presently not known. Length:" + restrictions.Length;


                    break;

                // A 45-byte array is reported as unknown with an error message, in the same way as
                // case 0.
                case 45:

                    Global.SPLVersionActive = "45*";

                    Global.SPLVersionActive = "Unknown";


                    Global.FileError = "This XRestriction data format is presently not known. Length:" + restrictions.Length;

                    break;


                case 32:

                    // V5.1 and lower (32)

                    Global.SPLVersionActive = "5.1-";

                    // In this layout bytes 0 to 7 hold the two dates and bytes 10 onward hold the
                    // time ranges.
                    Global.ShowDebug("This is an the older format case 32 - 5.1-");

                    // The date bytes are logged one per line and then turned into text, because
                    // v61lower_DecodeHexToDate_32 takes a hex string rather than bytes.
                    byte[] OldFileStartData = restrictions.Skip(0).Take(8).ToArray();
                    Global.ShowDebug(OldFileStartData[0].ToString());
                    Global.ShowDebug(OldFileStartData[1].ToString());
                    Global.ShowDebug(OldFileStartData[2].ToString());
                    Global.ShowDebug(OldFileStartData[3].ToString());
                    Global.ShowDebug(OldFileStartData[4].ToString());
                    Global.ShowDebug(OldFileStartData[5].ToString());
                    Global.ShowDebug(OldFileStartData[6].ToString());
                    Global.ShowDebug(OldFileStartData[7].ToString());


                    // BitConverter gives "1A-00-..." and the dashes become spaces, so eight bytes
                    // make a 23-character string such as "1A 00 ...".
                    string hex = BitConverter.ToString(OldFileStartData).Replace("-", " ");



                    Global.ShowDebug("Hex: " + hex);

                    // Use tuple deconstruction to assign the values to separate variables
                    (DateTime start, DateTime end) = v61lower_DecodeHexToDate_32(hex);

                    // Access the resulting variables
                    Global.ShowDebug("Start Date: " + start.ToString("yyyy-MMM-dd"));
                    Global.ShowDebug("End Date: " + end.ToString("yyyy-MMM-dd"));

                    // Unlike case 52, this case does not check for the base date, so whatever the
                    // decoder returns is stored. The month abbreviation is upper-cased, so "Mar"
                    // becomes "MAR".
                    Global.startdate = start.ToString("yyyy-MMM-dd").ToUpper();
                    Global.enddate = end.ToString("yyyy-MMM-dd").ToUpper();


                    // Take stops at the end of the array without throwing, so for this 32-byte
                    // input it yields the 22 bytes from offset 10 on.
                    byte[] OldFileRestrictions = restrictions.Skip(10).Take(63).ToArray();

                    hex = BitConverter.ToString(OldFileRestrictions).Replace("-", " ");

                    Global.ShowDebug(hex);

                    // The grid is rendered with GenerateScheduleImageFromHex. This case leaves the
                    // returned day lists empty.
                    bool[,] TData = ProcessTimeRangesv6lower(hex);

                    Global.tempColumnDayPartImage = GenerateScheduleImageFromHex(TData);

                    break;


                case 35:

                    // Unknown at the moment

                    Global.ShowDebug("This is the really old format");

                    // The whole array is logged as hex so it can be inspected, and the length is
                    // then reported as unknown.
                    string hex35 = BitConverter.ToString(restrictions).Replace("-", " ");

                    Global.ShowDebug("Hex: " + hex35);

                    Global.SPLVersionActive = "Unknown";



                    Global.FileError = "This XRestriction data format is presently not known. Length:" + restrictions.Length;


                    break;




                // In this layout bytes 0 to 7 are the dates, 8 to 15 the start and end times, and
                // 17 to 51 seven day records of five bytes each. Byte 16 is not read, and 17 + 35
                // ends exactly at the array's end.
                case 52:

                    // New Format 6.1+

                    Global.SPLVersionActive = "6.1+";


                    Global.ShowDebug("This is the current format 6.1+");


                    // Starting at 17 is start of days

                    byte[] dayData = restrictions.Skip(17).Take(35).ToArray();


                    // Process each day

                    string RValue = "";


                    // The grid of 7 days by 24 hours is filled alongside the lists so that the
                    // image below shows the same hours.
                    bool[,] hourGrid = new bool[7, 24];

                    for (int i = 0; i < 7; i++)
                    {

                        List<int> dayHours = retvalue.Values.ElementAt(i);

                        // Each day record is five bytes long: Monday is dayData[0..4], Tuesday is
                        // dayData[5..9], and Sunday is dayData[30..34].
                        int index = i * 5;


                        byte A = dayData[index];

                        byte rawSecondByte = dayData[index + 1];
                        byte rawThirdByte = dayData[index + 2];
                        byte rawFourthByte = dayData[index + 3];
                        byte rawFifthByte = dayData[index + 4];

                        Global.ShowDebug($"Raw Day Data (before swapping): {A:X2} {rawSecondByte:X2} {rawThirdByte:X2} {rawFourthByte:X2}");

                        // The flag byte stays first, raw bytes two to four are reversed and the
                        // fifth stays last. For example, raw 01 AA BB CC DD becomes 01 CC BB AA
                        // DD, so hours 0 to 7 come from the raw fourth byte and hours 16 to 23
                        // from the raw second byte.
                        byte[] dayInfoD = new byte[5] { A, rawFourthByte, rawThirdByte, rawSecondByte, rawFifthByte };


                        Global.ShowDebug($"Swapped Day Data: {dayInfoD[0]:X2} {dayInfoD[1]:X2} {dayInfoD[2]:X2} {dayInfoD[3]:X2}");



                        // Any nonzero flag counts as active. An inactive day keeps an empty list
                        // and an all-false row in hourGrid.
                        if (dayInfoD[0] == 0) // Day is not active
                        {

                            Global.ShowDebug("Day " + retvalue.Keys.ElementAt(i) + " is not active.");

                            continue;
                        }

                        // Process hours
                        for (int m = 1; m < 5; m++)  // Start from index 1 because index 0 is the active day indicator
                        {
                            // The most significant bit is the earliest hour of each 8-hour block.
                            // For m=1 a mask of 0x80 gives j=0 and hour 0, and for m=2 a mask of
                            // 0x01 gives j=7 and hour 8+7=15.
                            byte hourMaskValue = dayInfoD[m];


                            // Loop through each bit in the byte
                            for (int j = 0; j < 8; j++)
                            {
                                // Check if the corresponding bit is set (1) by shifting 1 to the left
                                if ((hourMaskValue & (1 << 7 - j)) != 0)
                                {


                                    // Calculate the exact hour (using 0-based indexing for 24-hour format)

                                    int hourValue = (m - 1) * 8 + j;


                                    // For m=4 the hours would be 24 to 31, so every one of them is
                                    // rejected and the fifth byte of a record never adds hours.
                                    if (hourValue < 24) // Validate hour is within 24-hour format
                                    {
                                        // Hours are appended in ascending order because m and j
                                        // only increase.
                                        dayHours.Add(hourValue);

                                        hourGrid[i, hourValue] = true;
                                    }
                                }
                            }
                        }
                    }
                    // This layout renders with GenerateScheduleImage, which takes the 7x24 grid,
                    // and not with the FromHex variant used by the older layouts.
                    Global.tempColumnDayPartImage = GenerateScheduleImage(hourGrid);

                    // Interpret start and end times in bytes 8 to 15

                    byte[] startEndPeriodBytes = restrictions.Skip(8).Take(8).ToArray();

                    Global.ShowDebug(startEndPeriodBytes[0].ToString());
                    Global.ShowDebug(startEndPeriodBytes[1].ToString());
                    Global.ShowDebug(startEndPeriodBytes[2].ToString());
                    Global.ShowDebug(startEndPeriodBytes[3].ToString());
                    Global.ShowDebug(startEndPeriodBytes[4].ToString());
                    Global.ShowDebug(startEndPeriodBytes[5].ToString());
                    Global.ShowDebug(startEndPeriodBytes[6].ToString());
                    Global.ShowDebug(startEndPeriodBytes[7].ToString());

                    // RValue is rebuilt more than once. Only the space-separated form set below is
                    // sliced for the times.
                    RValue = BitConverter.ToString(startEndPeriodBytes).Replace("-", "");


                    Global.ShowDebug("Hex: " + RValue);



                    // Concatenate the bytes into a single string representing the hex values

                    RValue = BitConverter.ToString(startEndPeriodBytes);



                    // Every byte takes three characters ("XX "), so Substring(0, 11) covers bytes
                    // 0 to 3 of this slice and Substring(12, 11) covers bytes 4 to 7.
                    RValue = BitConverter.ToString(startEndPeriodBytes).Replace("-", " ");

                    // Interpret the bytes as start and end times

                    // START TIME

                    string starttime = RValue.Substring(0, 11);

                    // From the text "b0 b1 b2 b3", offsets 3, 6 and 9 pick b1, b2 and b3, which
                    // are passed as "00 b2 b1 b3", and b0 is dropped. For example, "11 22 33 44"
                    // becomes "00 33 22 44".
                    Global.starttime = ConvertHexToTime("00 " + starttime.Substring(6, 2) + " " + starttime.Substring(3, 2) + " " + starttime.Substring(9, 2));

                    Global.ShowDebug("Start Time: " + Global.starttime);




                    // END TIME

                    string endtime = RValue.Substring(12, 11);

                    // The same reordering is applied to bytes 12 to 15 of the array to get the end
                    // time.
                    Global.endtime = ConvertHexToTime("00 " + endtime.Substring(6, 2) + " " + endtime.Substring(3, 2) + " " + endtime.Substring(9, 2));

                    Global.ShowDebug("End Time: " + Global.endtime);



                    // START YEARMONTH

                    byte[] dateBytes = restrictions.Skip(0).Take(8).ToArray();


                    // Concatenate the bytes into a single string holding both dates

                    string dateHex = BitConverter.ToString(dateBytes).Replace("-", " ");



                    Global.ShowDebug("Hex: " + dateHex);


                    // When all eight date bytes are zero, the fixed-date decode is skipped and
                    // both dates stay empty from the reset at the top.
                    if (dateHex != "00 00 00 00 00 00 00 00")
                    {

                        // START YEARMONTH

                        (DateTime startDate, DateTime endDate) = v61lower_DecodeHexToDate(dateHex);

                        // Access the resulting variables
                        Global.ShowDebug("Start Date: " + startDate.ToString("yyyy-MMM-dd"));
                        Global.ShowDebug("End Date: " + endDate.ToString("yyyy-MMM-dd"));

                        // The base date (raw 0) is treated as no date, and an empty string is
                        // stored instead.
                        if (startDate != new DateTime(1899, 12, 30))
                        {
                            Global.startdate = startDate.ToString("yyyy-MMM-dd").ToUpper();
                        }
                        else
                        {
                            Global.startdate = "";

                        }

                        if (endDate != new DateTime(1899, 12, 30))
                        {
                            Global.enddate = endDate.ToString("yyyy-MMM-dd").ToUpper();
                        }
                        else
                        {
                            Global.enddate = "";

                        }

                    }


                    // START DYNAMIC

                    dynamic result = ReadDatesByHex(dateHex, 0);
                    // ReadDatesByHex runs even when the date bytes are all zero, and index 0 is
                    // used for the start date. When it returns non-null, its text replaces the
                    // startdate set above. The cast throws if the object does not implement
                    // IDictionary<string, object>.
                    if (result != null)
                    {
                        IDictionary<string, object> dict = (IDictionary<string, object>)result;



                        // A missing key or a null value becomes the literal text "null" so that
                        // the join below can strip it.
                        var hashValue = dict.ContainsKey("hash") ? dict["hash"]?.ToString() ?? "null" : "null";
                        var yearValue = dict.ContainsKey("year") ? dict["year"]?.ToString() ?? "null" : "null";
                        var monthValue = dict.ContainsKey("month") ? dict["month"]?.ToString() ?? "null" : "null";
                        var dayValue = dict.ContainsKey("day") ? dict["day"]?.ToString() ?? "null" : "null";
                        var idValue = dict.ContainsKey("id") ? dict["id"]?.ToString() ?? "null" : "null";


                        string from_hash = hashValue;
                        string from_year = yearValue;
                        string from_month = monthValue;
                        string from_day = dayValue;
                        string from_id = idValue;

                        Global.ShowDebug("from_hash: " + from_hash);
                        Global.ShowDebug("from_year: " + from_year);
                        Global.ShowDebug("from_month:" + from_month);
                        Global.ShowDebug("from_day: " + from_day);
                        Global.ShowDebug("from_id: " + from_id);



                        // Worked example: year "null", month "3", day "7" gives "null-3-7", then
                        // "-3-7" after removing "null", and "3-7" after trimming. If all three
                        // parts are "null", the result is an empty string.
                        Global.startdate = ((from_year) + "-" + from_month + "-" + from_day).Replace("-null", "").Replace("null", "").Replace("--", "-").Trim().TrimEnd('-').TrimStart('-').TrimStart('-');

                    }


                    // END YEARMONTH
                    dynamic endresult = ReadDatesByHex(dateHex, 1);


                    // Index 1 reads the end date, which is joined and stripped in the same way as
                    // the start date.
                    if (endresult != null)
                    {
                        IDictionary<string, object> dict = (IDictionary<string, object>)endresult;

                        var hashValue = dict.ContainsKey("hash") ? dict["hash"]?.ToString() ?? "null" : "null";
                        var yearValue = dict.ContainsKey("year") ? dict["year"]?.ToString() ?? "null" : "null";
                        var monthValue = dict.ContainsKey("month") ? dict["month"]?.ToString() ?? "null" : "null";
                        var dayValue = dict.ContainsKey("day") ? dict["day"]?.ToString() ?? "null" : "null";
                        var idValue = dict.ContainsKey("id") ? dict["id"]?.ToString() ?? "null" : "null";


                        string to_hash = hashValue;
                        string to_year = yearValue;
                        string to_month = monthValue;
                        string to_day = dayValue;
                        string to_id = idValue;

                        Global.ShowDebug("to_hash: " + to_hash);
                        Global.ShowDebug("to_year: " + to_year);
                        Global.ShowDebug("to_month: " + to_month);
                        Global.ShowDebug("to_day: " + to_day);
                        Global.ShowDebug("to_id: " + to_id);

                        Global.enddate = ((to_year + "-" + to_month + "-" + to_day)).Replace("-null", "").Replace("null", "").Replace("--", "-").Trim().TrimEnd('-').TrimStart('-').TrimStart('-');

                    }



                    break;


                case 73:

                    Global.SPLVersionActive = "6.1-";




                    // In this layout bytes 0 to 3 are the start date, bytes 4 to 7 the end date,
                    // and bytes 10 to 72 the time ranges.
                    Global.ShowDebug("This is an older format prior than 6.1");


                    byte[] OldFileStartData73 = restrictions.Skip(0).Take(8).ToArray();
                    Global.ShowDebug(OldFileStartData73[0].ToString());
                    Global.ShowDebug(OldFileStartData73[1].ToString());
                    Global.ShowDebug(OldFileStartData73[2].ToString());
                    Global.ShowDebug(OldFileStartData73[3].ToString());
                    Global.ShowDebug(OldFileStartData73[4].ToString());
                    Global.ShowDebug(OldFileStartData73[5].ToString());
                    Global.ShowDebug(OldFileStartData73[6].ToString());
                    Global.ShowDebug(OldFileStartData73[7].ToString());


                    string hex73 = BitConverter.ToString(OldFileStartData73).Replace("-", " ");



                    Global.ShowDebug("Hex: " + hex73);


                    // With spaces removed the text has 16 hex digits. Digits 0 to 7 are bytes 0 to
                    // 3 and digits 8 to 15 are bytes 4 to 7.
                    string hextrim73 = hex73.Replace(" ", "");

                    // When all eight bytes are zero, neither date is decoded and both are left
                    // empty.
                    if (hextrim73.Substring(0, 16) == "0000000000000000")
                    {

                        Global.ShowDebug("No date set");
                        Global.startdate = "";
                        Global.enddate = "";
                    }
                    else
                    {
                        // Digits 4 to 7 are bytes 2 and 3. When they are zero the start is decoded
                        // as a fixed date, and otherwise it is read through ReadDatesByHex.
                        if (hextrim73.Substring(4, 4) == "0000")
                        {
                            Global.ShowDebug("This is a full date");

                            // Use tuple deconstruction to assign the values to separate variables
                            (var startFull, _) = v61lower_DecodeHexToDate(hex73);

                            // Access the resulting variables
                            Global.ShowDebug("Start Date: " + startFull.ToString("yyyy-MMM-dd"));

                            // If bytes 0 to 3 are all zero, the start is treated as not set even
                            // though the fixed decode returned a date.
                            if (hextrim73.Substring(0, 8) != "00000000")
                            {
                                Global.startdate = startFull.ToString("yyyy-MMM-dd").ToUpper();
                            }
                            else
                            {

                                Global.startdate = "";
                            }
                        }
                        else
                        {

                            // This branch joins the dictionary fields with the same
                            // "null"-stripping rule used in case 52.
                            dynamic result73a = ReadDatesByHex(hex73, 0);
                            if (result73a != null)
                            {
                                IDictionary<string, object> dict = (IDictionary<string, object>)result73a;



                                var hashValue = dict.ContainsKey("hash") ? dict["hash"]?.ToString() ?? "null" : "null";
                                var yearValue = dict.ContainsKey("year") ? dict["year"]?.ToString() ?? "null" : "null";
                                var monthValue = dict.ContainsKey("month") ? dict["month"]?.ToString() ?? "null" : "null";
                                var dayValue = dict.ContainsKey("day") ? dict["day"]?.ToString() ?? "null" : "null";
                                var idValue = dict.ContainsKey("id") ? dict["id"]?.ToString() ?? "null" : "null";


                                string from_hash = hashValue;
                                string from_year = yearValue;
                                string from_month = monthValue;
                                string from_day = dayValue;
                                string from_id = idValue;

                                Global.ShowDebug("from_hash: " + from_hash);
                                Global.ShowDebug("from_year: " + from_year);
                                Global.ShowDebug("from_month:" + from_month);
                                Global.ShowDebug("from_day: " + from_day);
                                Global.ShowDebug("from_id: " + from_id);



                                Global.startdate = ((from_year) + "-" + from_month + "-" + from_day).Replace("-null", "").Replace("null", "").Replace("--", "-").Trim().TrimEnd('-').TrimStart('-').TrimStart('-');

                            }
                        }


                        // Digits 12 to 15 are bytes 6 and 7, and zero there selects the fixed-date
                        // decode for the end date.
                        if (hextrim73.Substring(12, 4) == "0000")
                        {
                            Global.ShowDebug("This is a full date");

                            var decoded73 = v61lower_DecodeHexToDate(hex73);

                            var endFull = decoded73.Item2;


                            // Access the resulting variables
                            Global.ShowDebug("End Date: " + endFull.ToString("yyyy-MMM-dd"));
                            if (hextrim73.Length >= 8)
                            {
                                // The last eight digits are bytes 4 to 7. If they are all zero,
                                // the end date is stored as empty.
                                if (hextrim73.Substring(hextrim73.Length - 8) != "00000000")
                                {
                                    Global.enddate = endFull.ToString("yyyy-MMM-dd").ToUpper();
                                }
                                else
                                {
                                    Global.enddate = "";
                                }
                            }

                        }
                        else
                        {

                            // END DYNAMIC
                            dynamic result73b = ReadDatesByHex(hex73, 1);
                            // Index 1 reads the end date when bytes 6 and 7 are nonzero.
                            if (result73b != null)
                            {
                                IDictionary<string, object> dict = (IDictionary<string, object>)result73b;

                                var hashValue = dict.ContainsKey("hash") ? dict["hash"]?.ToString() ?? "null" : "null";
                                var yearValue = dict.ContainsKey("year") ? dict["year"]?.ToString() ?? "null" : "null";
                                var monthValue = dict.ContainsKey("month") ? dict["month"]?.ToString() ?? "null" : "null";
                                var dayValue = dict.ContainsKey("day") ? dict["day"]?.ToString() ?? "null" : "null";
                                var idValue = dict.ContainsKey("id") ? dict["id"]?.ToString() ?? "null" : "null";


                                string to_hash = hashValue;
                                string to_year = yearValue;
                                string to_month = monthValue;
                                string to_day = dayValue;
                                string to_id = idValue;

                                Global.ShowDebug("to_hash: " + to_hash);
                                Global.ShowDebug("to_year: " + to_year);
                                Global.ShowDebug("to_month: " + to_month);
                                Global.ShowDebug("to_day: " + to_day);
                                Global.ShowDebug("to_id: " + to_id);

                                Global.enddate = ((to_year + "-" + to_month + "-" + to_day)).Replace("-null", "").Replace("null", "").Replace("--", "-").Trim().TrimEnd('-').TrimStart('-').TrimStart('-');

                            }
                        }


                    }


                    // For a 73-byte array this takes exactly bytes 10 to 72. This case leaves the
                    // returned day lists empty.
                    byte[] timerangev6lower = restrictions.Skip(10).Take(63).ToArray();

                    hex73 = BitConverter.ToString(timerangev6lower).Replace("-", " ");

                    Global.ShowDebug(hex73);

                    bool[,] timeRangeGrid = ProcessTimeRangesv6lower(hex73);

                    // The grid is flattened into tokens so that it can be compared with the
                    // all-set literal below.
                    string scheduleHex = ConvertScheduleToHex(timeRangeGrid);

                    // The match succeeds only when every cell is true and the grid has as many
                    // cells as the literal has tokens. That schedule's image is built once, stored
                    // in tempColumnDayPartImage_norestrictions, and flagged with the text "done",
                    // so later calls reuse the same image object.
                    if (scheduleHex == "01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01 01")
                    {

                        if (Global.tempColumnDayPartImage_norestrictions_made == "done")
                        {
                            Global.tempColumnDayPartImage = Global.tempColumnDayPartImage_norestrictions;
                        }
                        else
                        {

                            Global.tempColumnDayPartImage = GenerateScheduleImageFromHex(timeRangeGrid);
                            Global.tempColumnDayPartImage_norestrictions = Global.tempColumnDayPartImage;

                            Global.tempColumnDayPartImage_norestrictions_made = "done";
                        }
                    }

                    else
                    {

                        // Any other schedule is rendered again on every call.
                        Global.tempColumnDayPartImage = GenerateScheduleImageFromHex(timeRangeGrid);
                    }


                    break;



                default:

                    Global.SPLVersionActive = "Unknown";

                    Global.ShowDebug("restrictions.Length: " + restrictions.Length);


                    // An unlisted length returns seven empty lists and leaves the date fields
                    // cleared.
                    Global.FileError = "This XRestriction data format is presently not known. Length:" + restrictions.Length;


                    break;
            }

            // Only case 52 adds hours to these lists, so for other lengths every list is empty.
            return retvalue;
        }


        /// <summary>
        /// Walks the grid row by row, with day as the outer loop and hour as the inner loop,
        /// writing "01" for true and "00" for false, each followed by a space. For example, a 1x2
        /// grid of {true, false} gives "01 00", and a grid with no cells gives "".
        /// </summary>
        public string ConvertScheduleToHex(bool[,] schedule)
        {
            StringBuilder hexBuilder = new StringBuilder();
            for (int day = 0; day < schedule.GetLength(0); day++)
            {
                for (int hour = 0; hour < schedule.GetLength(1); hour++)
                {
                    hexBuilder.Append(schedule[day, hour] ? "01" : "00").Append(" ");
                }
            }
            // Trim removes the space left after the last token.
            return hexBuilder.ToString().Trim();
        }

    }
}
