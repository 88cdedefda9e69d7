/*
 * Reads and edits tag items in the last 4096 bytes of a file by turning those bytes into an
 * uppercase hex string and searching it for byte patterns. WriteMetadata finds a key's item and
 * takes its size and flags from the bytes before the key. It then overwrites the value in place
 * or, for a longer value, passes the change to APETag.TAPETag. ReadMetadata returns the text from
 * the first LIST marker to the next four zero bytes. Exceptions are caught and shown through
 * Global.ShowDebug.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using VisualSegueEditorv2;

internal class WavMetadataCRUD
{
    /// <summary>
    /// An item whose key pattern lies outside this tail is not found.
    /// </summary>
    private const int MetadataBufferSize = 4096;

    /// <summary>
    /// When the key is absent, nothing is written and nothing is shown. Any exception ends as a
    /// debug message, so callers never see a failure.
    /// </summary>
    public static void WriteMetadata(string filePath, string key, string value, bool useHex = false)
    {
        try
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite))
            {
                long readStartPosition = Math.Max(0, fileStream.Length - MetadataBufferSize);
                fileStream.Seek(readStartPosition, SeekOrigin.Begin);

                byte[] buffer = new byte[MetadataBufferSize];
                int bytesRead = fileStream.Read(buffer, 0, MetadataBufferSize);

                // The pattern is five zero bytes, the ASCII key, then its terminating zero. The
                // five zeros are the size field's top byte plus the four flag bytes, so only items
                // with zero flags and a size under 16 MiB match. Key case matters: Title does not
                // match TITLE.
                string keyHex = "0000000000" + BitConverter.ToString(Encoding.ASCII.GetBytes(key)).Replace("-", "") + "00";
                string hexData = BitConverter.ToString(buffer, 0, bytesRead).Replace("-", "");
                // When the key occurs more than once, the match nearest the end of the file wins.
                int position = hexData.LastIndexOf(keyHex);

                if (position != -1)
                {
                    // The write is skipped unless four zero bytes follow the key.
                    int nextNullHex = hexData.IndexOf("00000000", position + keyHex.Length);
                    if (position + keyHex.Length >= 0 && nextNullHex != -1)
                    {
                        // With useHex the value must already be pairs of hex digits. A trailing
                        // odd digit is dropped, and a non-hex character throws, which the catch
                        // below reports.
                        byte[] bytesToWrite = StringToByteArray(useHex ? value : BitConverter.ToString(Encoding.ASCII.GetBytes(value)).Replace("-", ""));
                        // The stored value's length is the item's size field, eight bytes before
                        // the key.
                        int storedLength = BitConverter.ToInt32(buffer, position / 2 - 3);
                        if (bytesToWrite.Length > storedLength)
                        {
                            // A longer value does not fit in place, so the tag is written again
                            // with the item resized, keeping its flags (the four bytes before the key).
                            fileStream.Dispose();
                            APETag.TAPETag tag = new APETag.TAPETag();
                            tag.UpdateField(key, bytesToWrite, filePath, BitConverter.ToInt32(buffer, position / 2 + 1));
                            Global.ShowDebug(tag.WriteTagInFile(filePath) ? "Metadata written successfully." : "Error: the tag could not be written.");
                            return;
                        }
                        // A shorter value is padded with zero bytes up to that length, so no byte
                        // of the old value stays behind.
                        Array.Resize(ref bytesToWrite, storedLength);
                        // Hex offsets are halved to get byte offsets; the new bytes overwrite the
                        // stored value in place.
                        fileStream.Seek(readStartPosition + (position + keyHex.Length) / 2, SeekOrigin.Begin);
                        // Example: key Title gives a 22-digit keyHex. If it is found at hex index
                        // 200 in a tail starting at file offset 5904, the size field is buffer
                        // bytes 97–100 and the flags are 101–104. The value then starts at
                        // (200+22)/2 = 111, which is file offset 6015.
                        fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);

                        Global.ShowDebug("Metadata written successfully.");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Global.ShowDebug("Error: " + ex.Message);
        }
    }

    private static string RemoveHexSequence(string hexString, string sequenceToRemove)
    {
        return Regex.Replace(hexString, sequenceToRemove, "", RegexOptions.IgnoreCase);
    }


    /// <summary>
    /// Reads two hex digits per byte, in either case. An odd final digit is ignored, so ABC yields
    /// the single byte 0xAB.
    /// </summary>
    private static byte[] StringToByteArray(string hex)
    {
        int numberChars = hex.Length / 2;
        byte[] bytes = new byte[numberChars];
        for (int i = 0; i < numberChars; i++)
        {
            bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
        }
        return bytes;
    }

    public static string ReadMetadata(string filePath)
    {
        try
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                long readStartPosition = Math.Max(0, fileStream.Length - MetadataBufferSize);
                fileStream.Seek(readStartPosition, SeekOrigin.Begin);

                byte[] buffer = new byte[MetadataBufferSize];
                int bytesRead = fileStream.Read(buffer, 0, MetadataBufferSize);
                return HexToAscii(ExtractMetadataHex(BitConverter.ToString(buffer, 0, bytesRead).Replace("-", "")));
            }
        }
        catch (Exception ex)
        {
            Global.ShowDebug("2 Error: " + ex.Message);
            return null;
        }
    }

    private static string UpdateMetadata(string existingMetadata, string key, string value, bool isHex)
    {
        string newValue = isHex ? value : AsciiToHex(value);
        string apeHeaderHex = "4150455441474558D0070000";
        existingMetadata = RemoveHexSequence(existingMetadata, apeHeaderHex);

        return $"{existingMetadata}0000000000{AsciiToHex(key)}00{newValue}0000";
    }

    public static void DeleteMetadata(string filePath, string key)
    {
        try
        {
            string existingMetadata = ReadMetadata(filePath);
            string keyHex = "0000000000" + AsciiToHex(key);
            string updatedMetadata = RemoveHexSequence(existingMetadata, keyHex);

            WriteMetadataToFile(filePath, updatedMetadata);
        }
        catch (Exception ex)
        {
            Global.ShowDebug("3 Error: " + ex.Message);
        }
    }

    private static void WriteMetadataToFile(string filePath, string updatedMetadata)
    {
        try
        {
            byte[] fileBytes = File.ReadAllBytes(filePath);
            int headerPosition = Array.IndexOf(fileBytes, Encoding.ASCII.GetBytes("LIST"));
            byte[] metadataBytes = Encoding.ASCII.GetBytes(updatedMetadata);

            Array.Copy(metadataBytes, 0, fileBytes, headerPosition, metadataBytes.Length);

            File.WriteAllBytes(filePath, fileBytes);
        }
        catch (Exception ex)
        {
            Global.ShowDebug("4 Error: " + ex.Message);
        }
    }

    /// <summary>
    /// The result keeps the LIST marker. For 4C4953544142000000000A it returns 4C4953544142, which
    /// HexToAscii turns into LISTAB. The result is empty when there is no marker or no later run of
    /// four zero bytes.
    /// </summary>
    private static string ExtractMetadataHex(string hexData)
    {
        int start = hexData.IndexOf("4C495354"); // for LIST
        if (start != -1)
        {
            int end = hexData.IndexOf("00000000", start);
            if (end != -1)
            {
                return hexData.Substring(start, end - start);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Characters outside ASCII become 3F, the code of '?', because Encoding.ASCII replaces them.
    /// </summary>
    private static string AsciiToHex(string ascii)
    {
        return BitConverter.ToString(Encoding.ASCII.GetBytes(ascii)).Replace("-", "");
    }

    /// <summary>
    /// Expects an even-length string. Each pair becomes one char with code 0–255, and zero pairs
    /// are skipped, so 41004200 gives AB.
    /// </summary>
    private static string HexToAscii(string hex)
    {
        StringBuilder ascii = new StringBuilder();
        for (int i = 0; i < hex.Length; i += 2)
        {
            string hexChar = hex.Substring(i, 2);
            if (hexChar == "00")
                continue;

            char ch = Convert.ToChar(Convert.ToInt32(hexChar, 16));
            ascii.Append(ch);
        }
        return ascii.ToString();
    }
}
