using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ScottPlot;
using Image = ScottPlot.Image;

namespace VisualSegueEditorv2
{


    public partial class Form1
    {












        public static string ExtractTagValue_psu(string filePath, string keyword)
        {
            try
            {
                // Define the number of bytes to read from the end of the file
                int bytesToRead = 4096; // Adjust this size as needed

                // Read the last N bytes of the file into a buffer
                byte[] binaryBuffer;
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // Clamps the window to the file length so the negative seek below never goes
                    // past the start of a short file.
                    bytesToRead = (int)Math.Min(bytesToRead, fileStream.Length);
                    binaryBuffer = new byte[bytesToRead];
                    fileStream.Seek(-bytesToRead, SeekOrigin.End);
                    // A single Read call may return fewer bytes than asked for; any unfilled tail
                    // of the buffer stays zero.
                    fileStream.Read(binaryBuffer, 0, bytesToRead);
                }

                /// Convert the keyword to hexadecimal
                string keywordHex = BitConverter.ToString(Encoding.ASCII.GetBytes(keyword)).Replace("-", "").ToLower();
                // The value sits right after this marker: five zero bytes, then the ASCII keyword,
                // matched as lowercase hex text. Because each byte is two hex chars, IndexOf can
                // also match at an odd offset that straddles two bytes.
                string searchPattern = "00000000"+"00" + keywordHex;

                // Convert the buffer bytes to hex representation in Big Endian order
                string hexString = BitConverter.ToString(binaryBuffer).Replace("-", "").ToLower();

                // Find the pattern in the hexadecimal representation
                int index = hexString.IndexOf(searchPattern);
                Global.ShowDebug($"Search Pattern: "+searchPattern);
                Global.ShowDebug($"Hex String: " + hexString);
                Global.ShowDebug($"Pattern Index: {index}");

                // If the pattern is found, extract the value after it
                if (index != -1)
                {
                    // Takes 8 hex chars (4 bytes) right after the keyword. Substring throws if
                    // fewer than 8 chars remain, and the catch then returns "".
                    string valuesHex = hexString.Substring(index + searchPattern.Length,8);
                    byte[] valuesBytes = Enumerable.Range(0, valuesHex.Length / 2)
                                        .Select(x => Convert.ToByte(valuesHex.Substring(x * 2, 2), 16))
                                        .ToArray();

                    // Convert byte array to numeric values
                    int numericValue = ConvertBytesToNumericValue(valuesBytes);
                    Global.ShowDebug($"Numeric Value after '{keyword}': {numericValue}\n");

                    // Convert numeric value to ASCII text
                    string asciiValue = ConvertNumericValueToASCII(numericValue);
                    Global.ShowDebug($"ASCII Value: {asciiValue}");
                    Global.ShowDebug($"ASCII Value:{Encoding.ASCII.GetString(valuesBytes)}");

                    // Returns the Int32 read from those 4 bytes, in the machine's byte order, as
                    // decimal text. The ASCII forms above only go to the debug output.
                    return numericValue.ToString();
                }
                else
                {
                    Global.ShowDebug($"Keyword '{keyword}' not found.");
                    return "";
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug($"Error: {ex.Message}");
                return "";
            }
        }
        public static string ConvertKeywordToHex(string keyword)
{
    // Convert keyword to bytes using ASCII encoding
    byte[] keywordBytes = Encoding.ASCII.GetBytes(keyword);

    // Convert bytes to hexadecimal string representation
    return BitConverter.ToString(keywordBytes).Replace("-", "");
}

/// <summary>
/// Unlike the extractors, this does not clamp bufferSize to the file length. A file shorter than
/// bufferSize makes Seek throw, and nothing here catches it.
/// </summary>
public static byte[] ReadLastBytesOfFile(string filePath, int bufferSize)
{
    // Open the file for reading
    using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
    {
        // Allocate a buffer to read the last bytes
        byte[] buffer = new byte[bufferSize];

        // Seek to the end of the file minus the buffer size
        fileStream.Seek(-bufferSize, SeekOrigin.End);

        // Read the last bytes of the file into the buffer
        fileStream.Read(buffer, 0, bufferSize);

        return buffer;
    }
}
/// <summary>
/// Returns a byte index: the match position in the uppercase hex string divided by 2. An odd
/// position (a match straddling two bytes) rounds down to the byte before it. The pattern must be
/// uppercase hex, because IndexOf here is case-sensitive.
/// </summary>
public static int FindPatternInBuffer(byte[] buffer, string pattern, int startIndex = 0)
{
    // Convert buffer from its binary representation to a string representation
    string bufferString = BitConverter.ToString(buffer).Replace("-", "");

    // Find the index of the pattern in the string
    int index = bufferString.IndexOf(pattern, startIndex);

    // If the pattern is found, return the index; otherwise, return -1
    if (index != -1)
    {
        // Convert the index from string representation to binary representation
        return index / 2;
    }
    else
    {
        return -1;
    }
}


/// <summary>
/// Reads the first 4 bytes in the machine's byte order and ignores any extra bytes. Fewer than 4
/// bytes gives 0, so a stored value of 0 and a short input look the same.
/// </summary>
public static int ConvertBytesToNumericValue(byte[] bytes)
{
    if (bytes.Length >= 4)
    {
        return BitConverter.ToInt32(bytes, 0);
    }
    else
    {
        // Handle error: Not enough bytes to convert to numeric value
        Global.ShowDebug("Error: Byte array does not have enough bytes to represent Int32 value.");
        return 0;
    }
}

        /// <summary>
        /// Always yields 4 characters, including any zero bytes as '\0'. Non-ASCII bytes become
        /// '?'.
        /// </summary>
        public static string ConvertNumericValueToASCII(int numericValue)
        {
            return Encoding.ASCII.GetString(BitConverter.GetBytes(numericValue));
        }
        public static string ConvertHexValueToASCII(string hexValue)
        {
            // Remove any spaces from the hex value if present
            hexValue = hexValue.Replace(" ", "");

            // An odd-length input drops its last hex digit. Any non-hex pair makes Convert.ToByte
            // throw.
            byte[] byteArray = new byte[hexValue.Length / 2];

            for (int i = 0; i < byteArray.Length; i++)
            {
                byteArray[i] = Convert.ToByte(hexValue.Substring(i * 2, 2), 16);
            }

            return Encoding.ASCII.GetString(byteArray);
        }
        /// <summary>
        /// Different layout from ExtractTagValue_psu. This one expects the value before the
        /// keyword, between the nearest preceding run of five zero bytes and the keyword itself. It
        /// returns the first signed integer found in that span as text, or "" on any failure.
        /// </summary>
        public static string ExtractTagValue(string filePath, string keyword)
        {
            try
            {
                // Define the number of bytes to read from the end of the file
                int bytesToRead = 4096; // Adjust this size as needed

                // Read the last N bytes of the file into a buffer
                byte[] rawBuffer;
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    bytesToRead = (int)Math.Min(bytesToRead, fileStream.Length);
                    rawBuffer = new byte[bytesToRead];
                    fileStream.Seek(-bytesToRead, SeekOrigin.End);
                    fileStream.Read(rawBuffer, 0, bytesToRead);
                }

                // Find the keyword in the raw buffer using raw bytes
                int keywordIndex = FindPatternInRawBuffer(rawBuffer, Encoding.ASCII.GetBytes(keyword));

                // If the keyword is found, extract the value after it
                if (keywordIndex != -1)
                {
                    // Find the last occurrence of '00 00 00 00 00' before the keyword in raw bytes
                    byte[] pattern = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 };
                    // Scans backwards from keywordIndex, so the five-zero run may overlap the
                    // keyword's first bytes only if those bytes are zero. For normal ASCII
                    // keywords, the run lies wholly before the keyword.
                    int startIndex = LastIndexOfPatternInRawBuffer(rawBuffer, pattern, keywordIndex);

                    if (startIndex != -1)
                    {
                        int valueStartIndex = startIndex + pattern.Length;
                        // Can be zero when the zeros sit directly before the keyword. The regex
                        // then finds nothing and the method returns "".
                        int valueLength = keywordIndex - valueStartIndex;

                        // Extract the portion of the buffer containing the numeric value
                        byte[] numericBytes = new byte[valueLength];
                        Array.Copy(rawBuffer, valueStartIndex, numericBytes, 0, valueLength);

                        // Convert binary to text
                        string binaryToText = Encoding.ASCII.GetString(numericBytes);

                        // Find the first sequence of one or more digits in the output
                        Match digitMatch = Regex.Match(binaryToText, @"(-?\d+)");

                        if (digitMatch.Success)
                        {
                            string digitValue = digitMatch.Groups[1].Value;
                            Global.ShowDebug($"Value after '{keyword}': '{digitValue}'\n");
                            return digitValue;
                        }
                        else
                        {
                            Global.ShowDebug($"Numeric value after '{keyword}' not found.");
                            return "";
                        }
                    }
                    else
                    {
                        Global.ShowDebug($"Pattern '00 00 00 00 00' not found before the keyword '{keyword}'.");
                        return "";

                    }
                }
                else
                {
                    Global.ShowDebug($"Keyword '{keyword}' not found.");
                    return "";

                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug($"Error: {ex.Message}");
                return "";


            }
        }

        static int FindPatternInRawBuffer(byte[] rawBuffer, byte[] pattern)
        {
            // This is an O(n·m) scan that calls Skip/Take at every offset. That is acceptable for
            // the 4 KB window read above.
            for (int i = 0; i < rawBuffer.Length - pattern.Length + 1; i++)
            {
                if (rawBuffer.Skip(i).Take(pattern.Length).SequenceEqual(pattern))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Searches for a pattern that ends at or before startIndex. The returned value is the
        /// pattern's first byte. The loop stops once fewer than pattern.Length bytes remain before
        /// i.
        /// </summary>
        static int LastIndexOfPatternInRawBuffer(byte[] rawBuffer, byte[] pattern, int startIndex)
        {
            for (int i = startIndex; i >= pattern.Length - 1; i--)
            {
                if (rawBuffer.Skip(i - pattern.Length + 1).Take(pattern.Length).SequenceEqual(pattern))
                {
                    return i - pattern.Length + 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the text between the end of keyValue and the next '\0'. For example, data
        /// "xxArtistBob\0" with keyValue "Artist" gives "Bob". The keyword is matched
        /// case-insensitively, and the debug messages always say 'Artist' whatever keyValue is.
        /// </summary>
        public static string ExtractArtistFromCustomString(string data,string keyValue)
        {
            try
            {
                // Find the index of the keyword 'Artist'
                int artistIndex = data.IndexOf(keyValue, StringComparison.OrdinalIgnoreCase);



                // If the keyword is found, find the index of the next null character
                if (artistIndex != -1)
                {
                    // The search starts at the keyword itself. If keyValue contains '\0', the
                    // computed length can be negative, Substring throws, and the catch returns "".
                    int nullIndex = data.IndexOf('\0', artistIndex);

                    // If the null character is found, extract the artist name
                    if (nullIndex != -1)
                    {
                        string artist = data.Substring(artistIndex + keyValue.Length, nullIndex - (artistIndex + keyValue.Length));
                       
                        artist = artist.TrimEnd('\0');// Remove any trailing null characters
                        Global.ShowDebug(keyValue+":" + artist);
                        
                        return artist;
                    }
                    else
                    {
                        Global.ShowDebug("Null character after 'Artist' not found.");
                        return "";

                    }
                }
                else
                {
                    Global.ShowDebug("Keyword 'Artist' not found.");
                    return "";

                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug($"Error: {ex.Message}");
                return "";


            }
        }

        /// <summary>
        /// Only writes diagnostics; nothing is returned. It looks for the ASCII text "00" after the
        /// keyword, then for an 8-byte end marker, and logs 5 characters after that "00".
        /// </summary>
        public static void ExtractDataAroundKeyword(string filePath, string keyword)
        {
            try
            {


                // Define the number of bytes to read from the end of the file
                int bytesToRead = 1024; // Adjust this size as needed

                // Read the last N bytes of the file into a buffer
                byte[] binaryBuffer;
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    bytesToRead = (int)Math.Min(bytesToRead, fileStream.Length);
                    binaryBuffer = new byte[bytesToRead];
                    fileStream.Seek(-bytesToRead, SeekOrigin.End);
                    fileStream.Read(binaryBuffer, 0, bytesToRead);
                }

                byte[] patternValue = Encoding.ASCII.GetBytes("00");

                byte[] endPattern = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                // Convert the buffer to a string representation
                string textBuffer = Encoding.ASCII.GetString(binaryBuffer);

                // Find the keyword in the text buffer (case-insensitive)
                int keywordIndex = textBuffer.IndexOf(keyword, StringComparison.OrdinalIgnoreCase);


                if (keywordIndex != -1)
                {
                    // Positions match between textBuffer and binaryBuffer because ASCII decoding
                    // maps exactly one char to each byte.
                    int startIndex = textBuffer.IndexOf(Encoding.ASCII.GetString(patternValue), keywordIndex + keyword.Length, StringComparison.OrdinalIgnoreCase);

                    if (startIndex != -1)
                    {
                        // Find the end pattern after the value

                        int endPatternIndex = IndexOfByteArray(binaryBuffer, endPattern, startIndex + 2);

                        if (endPatternIndex != -1)
                        {
                            // The 5 characters are taken from right after "00", not from up to the
                            // end marker. Substring throws when fewer than 5 remain, and the catch
                            // logs it.
                            string extractedValue = textBuffer.Substring(startIndex + 2, 5); // Extract 5 characters after the pattern
                            Global.ShowDebug($"Value after '{keyword}': {extractedValue}\n");

                        }
                        else
                        {
                            Global.ShowDebug($"End pattern '02 00 00 00 00 00 00 00' not found after '{keyword}'.");
                        }
                    }
                    else
                    {
                        Global.ShowDebug($"Second '00' not found after '{keyword}'.");
                    }
                }
                else
                {
                    Global.ShowDebug($"Keyword '{keyword}' not found.");
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug($"Error: {ex.Message}");
            }

        }

        public static int IndexOfByteArray(byte[] source, byte[] pattern, int startIndex)
        {
            // A startIndex past the end simply returns -1. A negative startIndex makes the
            // indexing throw.
            for (int i = startIndex; i < source.Length - pattern.Length + 1; i++)
            {
                bool found = true;
                for (int j = 0; j < pattern.Length; j++)
                {
                    if (source[i + j] != pattern[j])
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                {
                    return i;
                }
            }

            return -1;
        }


        public static void SearchForKeyword(string filePath, string keyword)
        {
            try
            {
                // Define the number of bytes to read from the end of the file
                int bytesToRead = 1024; // Adjust this size as needed

                // Read the last N bytes of the file into a buffer
                byte[] binaryBuffer;
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    bytesToRead = (int)Math.Min(bytesToRead, fileStream.Length);
                    binaryBuffer = new byte[bytesToRead];
                    fileStream.Seek(-bytesToRead, SeekOrigin.End);
                    fileStream.Read(binaryBuffer, 0, bytesToRead);
                }

                // Convert the buffer to a string representation
                string textBuffer = Encoding.ASCII.GetString(binaryBuffer);

                // Find the keyword in the text buffer (case-insensitive)
                int keywordIndex = textBuffer.IndexOf(keyword, StringComparison.OrdinalIgnoreCase);

                // If the keyword is found, display the next 50 characters from it as hexadecimal
                if (keywordIndex != -1)
                {
                    int startIndex = keywordIndex;
                    int endIndex = Math.Min(keywordIndex + 50, textBuffer.Length); // Extract up to 50 characters

                    Global.ShowDebug($"ASCII values in hexadecimal format around '{keyword}':");
                    for (int i = startIndex; i < endIndex; i++)
                    {
                        // Writes to the Console, not to Global.ShowDebug, so in a WinForms app
                        // this byte dump may not appear anywhere visible. ASCII decoding has
                        // already turned bytes ≥ 0x80 into '?' (3F).
                        Console.Write($"{(byte)textBuffer[i]:X2} "); // Display each byte as hexadecimal
                    }
                    Global.ShowDebug("\n");
                }
                else
                {
                    Global.ShowDebug($"Keyword '{keyword}' not found.");
                }
            }
            catch (Exception ex)
            {
                Global.ShowDebug($"Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns null, not "", on error. Callers must handle null, unlike with the other
        /// extractors.
        /// </summary>
        public static string ReadCustomTagFromFile(string filePath, string tagName, int offsetFromEnd)
        {
            try
            {
                // Define the number of bytes to read from the end of the file
                int bytesToRead = 1024; // Adjust this size as needed

                // Read the last N bytes of the file into a buffer
                byte[] binaryBuffer;
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    bytesToRead = (int)Math.Min(bytesToRead, fileStream.Length);
                    binaryBuffer = new byte[bytesToRead];

                    // Move the file pointer to the specified offset from the end
                    long position = fileStream.Length - bytesToRead - offsetFromEnd;
                    position = Math.Max(position, 0); // Ensure the position is non-negative
                    fileStream.Seek(position, SeekOrigin.Begin);

                    // Read the buffer
                    fileStream.Read(binaryBuffer, 0, bytesToRead);
                }

                // Convert the buffer to a hexadecimal string representation
                string hexString = BitConverter.ToString(binaryBuffer).Replace("-", "");
                Global.ShowDebug("Hex Data: " + hexString);


                // Extract and return the value as a string
                return ReadCustomTag(hexString, tagName);
            }
            catch (Exception ex)
            {
                Global.ShowDebug($"Error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Parses the data as back-to-back records: a 4-byte ASCII name, a 4-byte Int32 length in
        /// machine byte order, then that many ASCII bytes. It returns the first record whose name
        /// matches case-insensitively, or null.
        /// </summary>
        public static string ReadCustomTag(string hexData, string tagName)
        {
            try
            {
                // Convert the hex data to a byte array
                byte[] data = StringToByteArray(hexData);
                int index = 0;
                while (index < data.Length)
{
    // Read the tag name (4 bytes ASCII text)
    string name = System.Text.Encoding.ASCII.GetString(data, index, Math.Min(4, data.Length - index));
    // When fewer than 8 bytes remain, ToInt32 throws and the catch returns null. So a missing tag
    // often ends as an exception rather than at the loop exit.
    index += 4;

    // Read the length of the data (4 bytes Int)
    int length = Math.Min(BitConverter.ToInt32(data, index), data.Length - index - 4);
    index += 4;


    // Read the data
    string tagValue = System.Text.Encoding.ASCII.GetString(data, index, length);

    // A zero length still advances by 8 bytes per record, so the loop always moves forward and
    // ends.
    index += length;


    // Check if the tag name matches the specified tag
    if (name.Equals(tagName, StringComparison.OrdinalIgnoreCase))
    {
        // Append the unit if it's the duration
        if (tagName.Equals("Duration", StringComparison.OrdinalIgnoreCase))
        {
            // The unit is added only when the requested tag is "Duration".
            return tagValue +" seconds";
        }
        else
        {
            return tagValue;
        }
    }
}




                // Tag not found
                return null;
            }
            catch (Exception ex)
            {
                Global.ShowDebug($"Error: {ex.Message}");
                return null;
            }
        }








        private void pictureBoxNextFile_Click(object sender, EventArgs e)
        {
            OpenNeighbouringRow(true);
        }

        private void pictureBoxPreviousFile_Click(object sender, EventArgs e)
        {
            OpenNeighbouringRow(false);
        }

        /// <summary>
        /// Moves the grid's current row to the shown row after or before the open file's row (or the
        /// current row, where no open file is shown) and opens that file as a double-click on the
        /// row does. On the first or last row nothing happens.
        /// </summary>
        private void OpenNeighbouringRow(bool next)
        {
            DataGridViewCell current = dataGridView_MAIN_Filelist.CurrentCell;
            if (current == null) return;
            DataGridViewRow? open = dataGridView_MAIN_Filelist.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Visible && Audio_Filename1.Length > 0 && r.Cells["_main_Full_Path"].Value?.ToString() == Audio_Filename1);
            int from = open?.Index ?? current.RowIndex;
            int row = next ? dataGridView_MAIN_Filelist.Rows.GetNextRow(from, DataGridViewElementStates.Visible)
                           : dataGridView_MAIN_Filelist.Rows.GetPreviousRow(from, DataGridViewElementStates.Visible);
            if (row < 0) return;
            dataGridView_MAIN_Filelist.CurrentCell = dataGridView_MAIN_Filelist.Rows[row].Cells[current.ColumnIndex];
            dataGridView_MAIN_Filelist_CellDoubleClick(dataGridView_MAIN_Filelist, new DataGridViewCellEventArgs(current.ColumnIndex, row));
        }

        private void dBLevelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Captured before the radio flags are changed. After the flags are changed, this state
            // can no longer be recovered.
            bool alreadyInWave = (dBSpectralToolStripMenuItem.Checked ||
                                  splitWaveSpectralToolStripMenuItem.Checked ||
                                  spectralToolStripMenuItem.Checked) &&
                                 dataX1_plot != null;

            // mutually exclusive radios
            dBLevelsToolStripMenuItem.Checked = true;
            dBSpectralToolStripMenuItem.Checked = false;
            spectralToolStripMenuItem.Checked = false;
            splitWaveSpectralToolStripMenuItem.Checked = false;

            // Only do lightweight switch if we’re ALREADY in a wave view
            if (alreadyInWave && SwitchToWaveViewLightweight())
                return;   // we’ve flipped to wave-only; no need to reload

            // Otherwise (first time, or not initialized yet) do the normal full load
            LoadFilesFromListView();
        }

        private bool SwitchToWaveViewLightweight()
        {
            if (dataX1_plot == null || dataX2_plot == null)
                return false;

            // hide (or remove) the image
            if (imgTop != null)
            {
                // Removing the image and nulling imgTop makes update_Spectral_Intensity add a
                // fresh image later, rather than swapping the bitmap of a hidden one.
                formsPlot2.Plot.Remove(imgTop);
                imgTop = null;
            }

            // Make sure any spectral-related axis tweaks are undone
            ResetSplitLayout();

            // make waves visible
            dataX1_plot.IsVisible = true;
            dataX2_plot.IsVisible = true;

            // reset alpha in case you previously had the spectrogram in mix
            dataX1_plot.Color = dataX1_plot.Color.WithAlpha(1.0);
            dataX2_plot.Color = dataX2_plot.Color.WithAlpha(1.0);

            refresh_v_lines();
            formsPlot2.Refresh();
            return true;
        }



        private void spectraldBLevelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool alreadyInWave = (dBLevelsToolStripMenuItem.Checked ||
                                  splitWaveSpectralToolStripMenuItem.Checked ||
                                  spectralToolStripMenuItem.Checked) &&
                                 dataX1_plot != null;

            dBLevelsToolStripMenuItem.Checked = false;
            dBSpectralToolStripMenuItem.Checked = true;
            spectralToolStripMenuItem.Checked = false;
            splitWaveSpectralToolStripMenuItem.Checked = false;

            if (alreadyInWave && SwitchToOverlayViewLightweight())
                return;

            LoadFilesFromListView();
        }
        private void spectralToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool alreadyInWave = (dBLevelsToolStripMenuItem.Checked ||
                                  dBSpectralToolStripMenuItem.Checked ||
                                  splitWaveSpectralToolStripMenuItem.Checked) &&
                                 dataX1_plot != null;

            dBLevelsToolStripMenuItem.Checked = false;
            dBSpectralToolStripMenuItem.Checked = false;
            spectralToolStripMenuItem.Checked = true;
            splitWaveSpectralToolStripMenuItem.Checked = false;

            if (alreadyInWave && SwitchToSpectrogramViewLightweight())
                return;

            LoadFilesFromListView();
        }

        private bool SwitchToSpectrogramViewLightweight()
        {
            if (dataX1_plot == null || dataX2_plot == null)
                return false;

            // Make sure the spectrogram and its colourised base bitmap exist
            if (!EnsureSpectralBuilt())
                return false;

            // Remove splitter/layout hacks from Split View
            ResetSplitLayout();

            // Hide waveforms so only spectral shows
            dataX1_plot.IsVisible = false;
            dataX2_plot.IsVisible = false;

            // The track's end on the time axis, whatever part of it is zoomed into view
            double maxx = Global.SampleMaxLimit_Calculated;

            // Remove old overlay image
            formsPlot2.Plot.Remove(imgTop);

            // Image covers the full height (0..1)
            CoordinateRect rect = new CoordinateRect(0, maxx, 0, 1);

            // The previous blended image is dropped before it is replaced. The base bitmap is kept
            // so that later alpha changes don't rebuild the spectrogram.
            try { Global.tempbmp?.Dispose(); } catch { }
            Global.tempbmp = BlendSpectralForMix(spectralBaseBitmap);

            // (Re)create the overlay image covering full height
            imgTop = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, rect);
            SendSpectralImageToBack(imgTop);

            imgTop.AntiAlias = true;

            refresh_v_lines();
            formsPlot2.Refresh();

            // Reclaim RAM after switching views
            GC.Collect();
            GC.WaitForPendingFinalizers();

            return true;
        }


        private void splitWaveSpectralToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool alreadyInWave = (dBLevelsToolStripMenuItem.Checked ||
                                  dBSpectralToolStripMenuItem.Checked ||
                                  spectralToolStripMenuItem.Checked) &&
                                 dataX1_plot != null;

            dBLevelsToolStripMenuItem.Checked = false;
            dBSpectralToolStripMenuItem.Checked = false;
            spectralToolStripMenuItem.Checked = false;
            splitWaveSpectralToolStripMenuItem.Checked = true;

            if (alreadyInWave && SwitchToSplitViewLightweight())
                return;

            LoadFilesFromListView();
        }

        private void trackBarSpectral_Intensity_Scroll(object sender, EventArgs e)
        {
            update_Spectral_Intensity();
        }

        private void update_Spectral_Intensity()
        {
            if (Global.sg != null)
            {
                // Clear existing lines
                formsPlot2.Plot.Remove(vLine_cue);
                formsPlot2.Plot.Remove(vLine_overlap);
                formsPlot2.Plot.Remove(vLine_intro);
                formsPlot2.Plot.Remove(vLine_hook_start);
                formsPlot2.Plot.Remove(vLine_hook_len);
                formsPlot2.Plot.Remove(vLine_outro);
                formsPlot2.Plot.Remove(vLine_segue);
                formsPlot2.Plot.Remove(vLineCueMinus);
                formsPlot2.Plot.Remove(vLineHookSpan);

                // Update colormap
                if (argoToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Argo);
                if (bluesToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Blues);
                if (greyscaleToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Grayscale);
                if (greyscaleInvertedToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.GrayscaleReversed);
                if (greensToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Greens);
                if (infernoToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Inferno);
                if (loporaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Lopora);
                if (magmaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Magma);
                if (plasmaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Plasma);
                if (turboToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Turbo);
                if (viridisToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Viridis);

             

                // Make sure cache exists for current Global.sg/colormap
                RefreshSpectralCache();   // builds spectralBaseBitmap once per change

                // Apply alpha on a COPY only (base stays alpha=1)
                var alphaBmp = BlendSpectralForMix(spectralBaseBitmap);

                try { Global.tempbmp?.Dispose(); } catch { }
                Global.tempbmp = alphaBmp;

                CoordinateRect rect = new CoordinateRect(0, Global.SampleMaxLimit_Calculated, 0, 1);

                if (dBSpectralToolStripMenuItem.Checked
                    || spectralToolStripMenuItem.Checked
                    || splitWaveSpectralToolStripMenuItem.Checked)
                {
                    if (imgTop == null)
                    {
                        // imgTop is null here, so this Remove only mirrors the other paths. A new
                        // image is added just after it.
                        formsPlot2.Plot.Remove(imgTop);

                        // Split view uses the lower half of the y range (0 to 0.5). The other
                        // spectral views use the full 0 to 1.
                        CoordinateRect altRect = splitWaveSpectralToolStripMenuItem.Checked
                            ? new CoordinateRect(0, Global.SampleMaxLimit_Calculated, 0, 0.5)
                            : rect;

                        imgTop = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, altRect);
                        SendSpectralImageToBack(imgTop);

                        imgTop.AntiAlias = true;

                        if (splitWaveSpectralToolStripMenuItem.Checked)
                            formsPlot2.Plot.MoveToBack(imgTop);
                    }
                    else
                    {
                        // Swapping only the bitmap keeps the plottable's layer order and
                        // rectangle. The rectangle therefore stays as set when the image was first
                        // added.
                        imgTop.Image = Global.tempbmp;     // change only bitmap (no remove/add)
                        imgTop.AntiAlias = true;
                    }
                }

                refresh_v_lines();
                formsPlot2.Refresh();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }


        /// <summary>
        /// Converts the track bar position to a [0..1] alpha for the WAVE:
        /// - below midpoint  → 1.0 (fully wave)
        /// - above midpoint  → fade toward 0.0 (hide wave)
        /// Always clamps into [0,1].
        /// </summary>
        private double MixWaveAlpha()
        {
            double mix = trackBarSpectralWaveMix.Maximum / 2.0;
            double v = trackBarSpectralWaveMix.Value;

            // Example: with Maximum 100, mix is 50. Value 50 gives 1.0, value 75 gives 0.5, and
            // value 100 gives 0.
            double a = 1.0 - Math.Max(0, (v - mix) / mix);
            if (a < 0) a = 0;
            if (a > 1) a = 1;
            return a;
        }

        /// <summary>
        /// Converts the track bar position to a [0..1] alpha for the SPECTRO:
        /// - 0 at left (hidden spectro)
        /// - up to 1.0 at the midpoint (full spectro)
        /// Always clamps into [0,1].
        /// </summary>
        private double MixSpectralAlpha()
        {
            double mix = trackBarSpectralWaveMix.Maximum / 2.0;
            // Example: with Maximum 100, value 25 gives 0.5. Anything from 50 up is clamped to
            // 1.0, so the two alphas cross only at the midpoint.
            double v = trackBarSpectralWaveMix.Value / mix;

            if (v < 0) v = 0;
            if (v > 1) v = 1;
            return v;
        }

        /// <summary>
        /// Applies the current wave alpha ([0..1]) to dataX1_plot & dataX2_plot.
        /// Keeps RGB, only changes alpha. ScottPlot's Color.WithAlpha expects [0..1].
        /// </summary>
        private void ApplyWaveAlpha()
        {
            double waveAlpha = MixWaveAlpha();
            if (dataX1_plot != null) dataX1_plot.Color = dataX1_plot.Color.WithAlpha(waveAlpha);
            if (dataX2_plot != null) dataX2_plot.Color = dataX2_plot.Color.WithAlpha(waveAlpha);
        }

        /// <summary>
        /// Takes the spectral bitmap and returns a ScottPlot.Image for layering.
        /// In the overlay view the SPECTRO alpha from the track bar is applied; otherwise it stays opaque.
        /// </summary>
        private Image BlendSpectralForMix(System.Drawing.Bitmap bmp)
        {
            // With no base bitmap, this returns the current Global.tempbmp unchanged. Callers
            // dispose that before calling, so the result can be an image already disposed.
            if (bmp == null) return Global.tempbmp;

            // Only the overlay view (dBSpectral) is translucent. The spectrogram-only and split
            // views always draw it fully opaque.
            float alpha = (float)(dBSpectralToolStripMenuItem.Checked ? MixSpectralAlpha() : 1);

            using (var dst = new System.Drawing.Bitmap(
                       bmp.Width, bmp.Height,
                       System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (var g = System.Drawing.Graphics.FromImage(dst))
                {
                    // transparent base so blank parts don’t cover the waveform
                    g.Clear(System.Drawing.Color.Transparent);

                    // multiply the source by the chosen alpha
                    var cm = new System.Drawing.Imaging.ColorMatrix(new[]
                    {
                new float[] {1, 0, 0, 0, 0},
                new float[] {0, 1, 0, 0, 0},
                new float[] {0, 0, 1, 0, 0},
                new float[] {0, 0, 0, alpha, 0},
                new float[] {0, 0, 0, 0, 1},
            });

                    using (var ia = new System.Drawing.Imaging.ImageAttributes())
                    {
                        ia.SetColorMatrix(cm);
                        g.DrawImage(
                            bmp,
                            new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                            0, 0, bmp.Width, bmp.Height,
                            System.Drawing.GraphicsUnit.Pixel,
                            ia);
                    }
                }

                using (var ms = new System.IO.MemoryStream())
                {
                    dst.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    // The PNG round trip turns the GDI+ bitmap into the ScottPlot image type. The
                    // GDI+ bitmap is then released by the using block.
                    return new Image(ms.ToArray());
                }
            }
        }


        /// <summary>
        /// Pass true only when the file changes. False keeps spectralBaseBitmap so a colour or
        /// alpha change can reuse it.
        /// </summary>
        private void DisposeSpectralResources(bool includeBaseBitmap)
        {
            try { Global.ms?.Dispose(); } catch { }
            Global.ms = null;

            try { Global.tempbmp?.Dispose(); } catch { }
            Global.tempbmp = null;

            // Global.sg is cleared even if Dispose throws, so later checks treat the spectrogram
            // as absent.
            try { (Global.sg as IDisposable)?.Dispose(); } catch { }
            Global.sg = null;

            if (includeBaseBitmap)
            {
                spectralBaseBitmap?.Dispose();
                spectralBaseBitmap = null;
                lastSpectralAlphaApplied = -1;
            }
        }


      



        private void HookTickRelabel()
        {
            // The handler is added at most once. A second subscription would relabel the ticks
            // twice on every render.
            if (_tickRelabelSubscribed) return;

            formsPlot2.Plot.RenderManager.RenderStarting += (s, e) =>
            {
                var ticks = formsPlot2.Plot.Axes.Bottom.TickGenerator.Ticks;
                for (int i = 0; i < ticks.Length; i++)
                {
                    // Tick positions are read as OLE Automation dates, so the x axis must hold
                    // OADate values for these labels to make sense.
                    var dt = DateTime.FromOADate(ticks[i].Position);
                    string label = $"{dt:HH:mm:ss:fff}";
                    ticks[i] = new Tick(ticks[i].Position, label);
                }
            };

            _tickRelabelSubscribed = true;
        }

        /// <summary>
        /// Uses if/else, so only the first checked item in this order is applied.
        /// </summary>
        private void ApplySelectedColormap()
        {
            if (Global.sg == null) return;
            if (argoToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Argo);
            else if (bluesToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Blues);
            else if (greyscaleToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Grayscale);
            else if (greyscaleInvertedToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.GrayscaleReversed);
            else if (greensToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Greens);
            else if (infernoToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Inferno);
            else if (loporaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Lopora);
            else if (magmaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Magma);
            else if (plasmaToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Plasma);
            else if (turboToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Turbo);
            else if (viridisToolStripMenuItem.Checked) Global.sg.SetColormap(Spectrogram.Colormap.Viridis);
        }
        /// <summary>
        /// Ensure Global.sg and spectralBaseBitmap exist for the current Audio_Filename1.
        /// Builds + colourises once per file (or when colormap changes via RefreshSpectralCache).
        /// </summary>
        private bool EnsureSpectralBuilt()
        {
            if (string.IsNullOrEmpty(Audio_Filename1))
                return false;

            // If we already built for this file, just reuse cache.
            if (spectralLoadedForFile == Audio_Filename1 &&
                Global.sg != null &&
                spectralBaseBitmap != null)
            {
                return true;
            }

            // Otherwise we need to build for this new file (one-time heavy step)
            SetLoadingProgress(40);

            // read mono signal
            var (y, sampleRate) = ReadMono(Audio_Filename1, 16000, 1);

            if (y == null || y.Length == 0)
            {
                FinishLoadingProgress();
                return false;
            }

            SetLoadingProgress(70);

            // FFT size and step size
            const int fftSize = 2048;
            int targetFrameCount = 5000;
            // The step size is the sample count divided by targetFrameCount. Example:
            // 1,600,000 samples / 5000 = 320 samples per step, so the image width stays near 5000
            // columns whatever the file length.
            int stepSize = y.Length / targetFrameCount;
            if (stepSize < 1) stepSize = 1;

            // dispose old spectral resources including the base bitmap
            DisposeSpectralResources(includeBaseBitmap: true);

            // build spectrogram generator (slow part)
            Global.sg = new Spectrogram.SpectrogramGenerator(
                sampleRate,
                fftSize,
                stepSize,
                0, 3000,
                null,
                0,
                null
            );

            Global.sg.Add(y, true);

            // The colormap is set before RefreshSpectralCache so the base bitmap is built in the
            // chosen colours.
            ApplySelectedColormap();
            y = null;
            RefreshSpectralCache();
            // Recorded only after a successful build, so a failed or empty read is retried on the
            // next call.
            spectralLoadedForFile = Audio_Filename1;

            // housekeeping
            GC.Collect();
            GC.WaitForPendingFinalizers();

            FinishLoadingProgress();
            return true;
        }

        private bool SwitchToSplitViewLightweight()
        {
            if (dataX1_plot == null || dataX2_plot == null)
                return false;

            // Ensure Global.sg/spectralBaseBitmap exist for THIS file
            if (!EnsureSpectralBuilt())
                return false; // fallback will reload

            // The track's end on the time axis, whatever part of it is zoomed into view
            double maxx = Global.SampleMaxLimit_Calculated;

            // Remove current overlay image only
            formsPlot2.Plot.Remove(imgTop);

            // Make the spectral occupy half the height (split view expectations)
            CoordinateRect halfRect = new CoordinateRect(0, maxx, 0, 0.5);

            // Apply current mix/alpha and send the spectral image behind the waveform
            try { Global.tempbmp?.Dispose(); } catch { }
            Global.tempbmp = BlendSpectralForMix(spectralBaseBitmap);
            imgTop = formsPlot2.Plot.Add.ImageRect(Global.tempbmp, halfRect);
            SendSpectralImageToBack(imgTop);

            imgTop.AntiAlias = true;

            dataX1_plot.IsVisible = true;
            dataX2_plot.IsVisible = true;

            // Enforce split axis layout
            ApplySplitLayout();

            // Re-draw overlay lines on top
            refresh_v_lines();
            formsPlot2.Refresh();

            // cleanup
            GC.Collect();
            GC.WaitForPendingFinalizers();

            return true;
        }







    }
}
