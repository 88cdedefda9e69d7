using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace APETag
{
    /// <summary>
    /// Reads and writes the APEv2 tag kept at the end of an audio file, in front of an ID3v1
    /// "TAG" block when the file has one. The object holds the fields of one file's tag: it is
    /// filled by ReadFromFile, changed by UpdateField / AppendField and saved by WriteTagInFile,
    /// which always writes a version 2000 tag with both a header and a footer.
    /// </summary>
    public class TAPETag
    {
        // Header and footer share one 32-byte layout: "APETAGEX", version, size, item count,
        // flags, 8 reserved bytes. The size counts the items and the footer, not the header.
        private const int HeaderSize = 32;
        private const int Id3v1Size = 128;
        private const int ApeVersion1 = 1000;
        private const int ApeVersion2 = 2000;
        private const uint FlagHasHeader = 0x80000000;
        private const uint FlagIsHeader = 0x20000000;

        // Anything larger is taken as a damaged footer rather than a real tag.
        private const long MaxTagSize = 256L * 1024 * 1024;

        private static readonly byte[] Preamble = Encoding.ASCII.GetBytes("APETAGEX");

        // The file whose tag the fields are based on, with its length and write time at the last
        // read or write. UpdateField reads the tag again when the file differs or has changed on
        // disk while there are no unsaved changes here.
        private string baseFile;
        private long baseLength = -1;
        private DateTime baseWriteTime;

        // True when fields were changed after the last read or write.
        private bool modified;

        // True when the tag of baseFile could not be read; writing to it would lose its items.
        private bool baseUnreadable;

        /// <summary>
        /// Creates an empty tag that holds no fields.
        /// </summary>
        public TAPETag()
        {
            Fields = new List<RField>();
        }

        /// <summary>
        /// True when the last file read, or the last file written with at least one field, holds
        /// an APE tag.
        /// </summary>
        public bool Exists { get; private set; }

        /// <summary>
        /// The tag's items in file order. ReadFromFile fills it; UpdateField and AppendField
        /// change it.
        /// </summary>
        public List<RField> Fields { get; private set; }

        /// <summary>
        /// Reads the APE tag at the end of the file (in front of an ID3v1 tag if there is one)
        /// into Fields, replacing whatever this object held. Returns the tag's size in bytes,
        /// header and footer included, when a tag was read; 2 when the file has no APE tag;
        /// -1 when the file cannot be opened or read; 0 when the tag is damaged.
        /// </summary>
        public int ReadFromFile(string file)
        {
            Fields = new List<RField>();
            Exists = false;
            modified = false;
            baseUnreadable = true;
            baseFile = FullPath(file);
            baseLength = -1;

            if (baseFile == null)
            {
                return -1;
            }

            int result;
            try
            {
                using (FileStream stream = new FileStream(baseFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    result = ReadTag(stream, Fields);
                }
            }
            catch (Exception)
            {
                Fields = new List<RField>();
                return -1;
            }

            if (result <= 0)
            {
                Fields = new List<RField>();
                return result;
            }

            Exists = result != 2;
            baseUnreadable = false;
            RememberStamp();
            return result;
        }

        /// <summary>
        /// Returns every item of the file's APE tag as (name, value bytes, flags), or null when
        /// the file or its tag cannot be read; a file without a tag gives an empty list. This
        /// object is left with no fields, as the start of a new tag for that file: the
        /// AppendField calls that follow build a tag holding only what they append, which
        /// WriteTagInFile then saves.
        /// </summary>
        public List<(string, byte[], int)> ReadAllFromFile(string file)
        {
            int result = ReadFromFile(file);
            List<RField> read = Fields;

            Fields = new List<RField>();
            if (result <= 0)
            {
                return null;
            }

            List<(string, byte[], int)> items = new List<(string, byte[], int)>();
            foreach (RField field in read)
            {
                items.Add((field.Name, field.Value, field.Flags));
            }

            // The empty field list is a new tag for this file, not a copy of it.
            modified = true;
            return items;
        }

        /// <summary>
        /// Adds an item at the end of the field list without reading any file and without
        /// checking for an item of the same name. A null value is stored as an empty one.
        /// </summary>
        public void AppendField(string name, byte[] value, int flags)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Fields.Add(NewField(name, value, flags));
            modified = true;
        }

        /// <summary>
        /// Sets one item of the file's tag, keeping its other items. When this object does not
        /// hold that file's tag yet (or the file changed on disk and nothing here is unsaved),
        /// the tag is read from the file first. The name is matched without case: the first
        /// match is replaced in place, taking the given name, value and flags, and any further
        /// matches are dropped; with no match the item is appended. Nothing is written until
        /// WriteTagInFile.
        /// </summary>
        public void UpdateField(string name, byte[] value, string file, int flags)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            string full = FullPath(file);
            bool sameFile = full != null && baseFile != null && SamePath(full, baseFile);

            if (!sameFile || (!modified && !baseUnreadable && !StampMatches()))
            {
                // A failed read leaves baseUnreadable set, so WriteTagInFile refuses to
                // overwrite a tag whose items could not be kept.
                ReadFromFile(file);
            }

            RField replacement = NewField(name, value, flags);
            int index = Fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                Fields.Add(replacement);
            }
            else
            {
                Fields[index] = replacement;
                for (int i = Fields.Count - 1; i > index; i--)
                {
                    if (string.Equals(Fields[i].Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        Fields.RemoveAt(i);
                    }
                }
            }

            modified = true;
        }

        /// <summary>
        /// Replaces the file's APE tag, if any, with this object's fields as an APEv2 tag with
        /// header and footer, written right after the audio and in front of an existing ID3v1
        /// tag, which is kept. The bytes before the old tag are not touched. With no fields the
        /// APE tag is removed. Returns false when the file cannot be written, its existing tag
        /// is damaged or could not be read for UpdateField, or a field name is not a valid APE
        /// key (2 to 255 printable ASCII characters).
        /// </summary>
        public bool WriteTagInFile(string file)
        {
            string full = FullPath(file);
            if (full == null)
            {
                return false;
            }

            if (baseUnreadable && baseFile != null && SamePath(full, baseFile))
            {
                return false;
            }

            byte[] tag = BuildTag(Fields);
            if (tag == null)
            {
                return false;
            }

            try
            {
                using (FileStream stream = new FileStream(full, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    long tagStart;
                    byte[] id3v1;
                    if (!FindTagStart(stream, out tagStart, out id3v1))
                    {
                        return false;
                    }

                    stream.Position = tagStart;
                    stream.Write(tag, 0, tag.Length);
                    if (id3v1 != null)
                    {
                        stream.Write(id3v1, 0, id3v1.Length);
                    }

                    stream.SetLength(stream.Position);
                    stream.Flush();
                }
            }
            catch (Exception)
            {
                return false;
            }

            baseFile = full;
            baseUnreadable = false;
            modified = false;
            Exists = Fields.Count > 0;
            RememberStamp();
            return true;
        }

        /// <summary>
        /// Reads the tag at the end of the stream into fields. Returns the tag size, 2 for no
        /// tag, or 0 for a damaged tag.
        /// </summary>
        private static int ReadTag(Stream stream, List<RField> fields)
        {
            long end = AudioAndTagEnd(stream, out _);
            if (end < HeaderSize)
            {
                return 2;
            }

            byte[] footer = ReadAt(stream, end - HeaderSize, HeaderSize);
            if (!HasPreamble(footer, 0))
            {
                return 2;
            }

            int version = BitConverter.ToInt32(footer, 8);
            long size = BitConverter.ToUInt32(footer, 12);
            long count = BitConverter.ToUInt32(footer, 16);
            uint flags = BitConverter.ToUInt32(footer, 20);

            if ((version != ApeVersion1 && version != ApeVersion2) || size < HeaderSize || size > MaxTagSize || size > end)
            {
                return 0;
            }

            // Items take at least 11 bytes each: two 4-byte numbers, a 2-byte key and its NUL.
            long itemsLength = size - HeaderSize;
            if (count > itemsLength / 11)
            {
                return 0;
            }

            long itemsStart = end - size;
            byte[] items = ReadAt(stream, itemsStart, (int)itemsLength);
            int pos = 0;
            for (long i = 0; i < count; i++)
            {
                if (items.Length - pos < 9)
                {
                    return 0;
                }

                long valueLength = BitConverter.ToUInt32(items, pos);
                int itemFlags = BitConverter.ToInt32(items, pos + 4);
                pos += 8;

                int keyEnd = Array.IndexOf(items, (byte)0, pos);
                if (keyEnd <= pos)
                {
                    return 0;
                }

                string key = Encoding.UTF8.GetString(items, pos, keyEnd - pos);
                pos = keyEnd + 1;
                if (valueLength > items.Length - pos)
                {
                    return 0;
                }

                byte[] value = new byte[valueLength];
                Array.Copy(items, pos, value, 0, valueLength);
                pos += (int)valueLength;

                fields.Add(new RField { Name = key, Value = value, ValueLength = value.Length, Flags = itemFlags });
            }

            long total = size;
            if (version == ApeVersion2 && (flags & FlagHasHeader) != 0 && HasHeaderAt(stream, itemsStart - HeaderSize))
            {
                total += HeaderSize;
            }

            return (int)total;
        }

        /// <summary>
        /// Finds where the APE tag begins, or where the audio ends when there is no tag, and
        /// returns the ID3v1 block that follows (null without one). False for a damaged tag.
        /// </summary>
        private static bool FindTagStart(Stream stream, out long tagStart, out byte[] id3v1)
        {
            long end = AudioAndTagEnd(stream, out id3v1);
            tagStart = end;
            if (end < HeaderSize)
            {
                return true;
            }

            byte[] footer = ReadAt(stream, end - HeaderSize, HeaderSize);
            if (!HasPreamble(footer, 0))
            {
                return true;
            }

            int version = BitConverter.ToInt32(footer, 8);
            long size = BitConverter.ToUInt32(footer, 12);
            uint flags = BitConverter.ToUInt32(footer, 20);
            if ((version != ApeVersion1 && version != ApeVersion2) || size < HeaderSize || size > MaxTagSize || size > end)
            {
                return false;
            }

            tagStart = end - size;

            // The header is removed only when it is really there, so a wrong "has header" flag
            // can never cost audio bytes.
            if ((flags & FlagHasHeader) != 0 && HasHeaderAt(stream, tagStart - HeaderSize))
            {
                tagStart -= HeaderSize;
            }

            return true;
        }

        /// <summary>
        /// Returns the offset where an APE tag would end: the file length, less the ID3v1 block
        /// when the last 128 bytes start with "TAG", which are returned in id3v1.
        /// </summary>
        private static long AudioAndTagEnd(Stream stream, out byte[] id3v1)
        {
            id3v1 = null;
            long length = stream.Length;
            if (length >= Id3v1Size)
            {
                byte[] block = ReadAt(stream, length - Id3v1Size, Id3v1Size);
                if (block[0] == (byte)'T' && block[1] == (byte)'A' && block[2] == (byte)'G')
                {
                    id3v1 = block;
                    return length - Id3v1Size;
                }
            }

            return length;
        }

        /// <summary>
        /// True when a 32-byte APE header (preamble with the "is header" flag) starts at offset.
        /// </summary>
        private static bool HasHeaderAt(Stream stream, long offset)
        {
            if (offset < 0)
            {
                return false;
            }

            byte[] header = ReadAt(stream, offset, HeaderSize);
            return HasPreamble(header, 0) && (BitConverter.ToUInt32(header, 20) & FlagIsHeader) != 0;
        }

        /// <summary>
        /// Builds the whole tag (header, items, footer), or an empty array for no fields. Returns
        /// null when a name is not a valid APE key.
        /// </summary>
        private static byte[] BuildTag(List<RField> fields)
        {
            if (fields.Count == 0)
            {
                return new byte[0];
            }

            using (MemoryStream items = new MemoryStream())
            {
                foreach (RField field in fields)
                {
                    if (!IsValidKey(field.Name))
                    {
                        return null;
                    }

                    byte[] value = field.Value ?? new byte[0];
                    WriteUInt32(items, (uint)value.Length);
                    WriteUInt32(items, (uint)field.Flags);
                    byte[] key = Encoding.ASCII.GetBytes(field.Name);
                    items.Write(key, 0, key.Length);
                    items.WriteByte(0);
                    items.Write(value, 0, value.Length);
                }

                long size = items.Length + HeaderSize;
                if (size > MaxTagSize)
                {
                    return null;
                }

                using (MemoryStream tag = new MemoryStream())
                {
                    WriteHeaderOrFooter(tag, (uint)size, (uint)fields.Count, FlagHasHeader | FlagIsHeader);
                    items.WriteTo(tag);
                    WriteHeaderOrFooter(tag, (uint)size, (uint)fields.Count, FlagHasHeader);
                    return tag.ToArray();
                }
            }
        }

        /// <summary>
        /// Writes one 32-byte header or footer.
        /// </summary>
        private static void WriteHeaderOrFooter(Stream stream, uint size, uint count, uint flags)
        {
            stream.Write(Preamble, 0, Preamble.Length);
            WriteUInt32(stream, ApeVersion2);
            WriteUInt32(stream, size);
            WriteUInt32(stream, count);
            WriteUInt32(stream, flags);
            stream.Write(new byte[8], 0, 8);
        }

        /// <summary>
        /// Writes a little-endian 32-bit number.
        /// </summary>
        private static void WriteUInt32(Stream stream, uint value)
        {
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 24));
        }

        /// <summary>
        /// APE keys are 2 to 255 characters from 0x20 to 0x7E.
        /// </summary>
        private static bool IsValidKey(string name)
        {
            if (name == null || name.Length < 2 || name.Length > 255)
            {
                return false;
            }

            foreach (char c in name)
            {
                if (c < 0x20 || c > 0x7E)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads exactly count bytes at offset, or throws EndOfStreamException.
        /// </summary>
        private static byte[] ReadAt(Stream stream, long offset, int count)
        {
            byte[] buffer = new byte[count];
            stream.Position = offset;
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }

                done += read;
            }

            return buffer;
        }

        /// <summary>
        /// True when "APETAGEX" starts at offset in the buffer.
        /// </summary>
        private static bool HasPreamble(byte[] buffer, int offset)
        {
            if (buffer.Length - offset < Preamble.Length)
            {
                return false;
            }

            for (int i = 0; i < Preamble.Length; i++)
            {
                if (buffer[offset + i] != Preamble[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Makes a field holding a copy of the value; null is stored as an empty value.
        /// </summary>
        private static RField NewField(string name, byte[] value, int flags)
        {
            byte[] copy = value == null ? new byte[0] : (byte[])value.Clone();
            return new RField { Name = name, Value = copy, ValueLength = copy.Length, Flags = flags };
        }

        /// <summary>
        /// The full path of the file, or null when the name is not a valid path.
        /// </summary>
        private static string FullPath(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }

            try
            {
                return Path.GetFullPath(file);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Compares full paths, without case where the file system ignores it (Windows).
        /// </summary>
        private static bool SamePath(string a, string b)
        {
            StringComparison comparison = Path.DirectorySeparatorChar == '\\'
                ? StringComparison.OrdinalIgnoreCase
                : StringComparison.Ordinal;
            return string.Equals(a, b, comparison);
        }

        /// <summary>
        /// Notes the base file's length and write time, to see later whether it changed.
        /// </summary>
        private void RememberStamp()
        {
            try
            {
                FileInfo info = new FileInfo(baseFile);
                baseLength = info.Length;
                baseWriteTime = info.LastWriteTimeUtc;
            }
            catch (Exception)
            {
                baseLength = -1;
            }
        }

        /// <summary>
        /// True when the base file still has the length and write time noted last.
        /// </summary>
        private bool StampMatches()
        {
            try
            {
                FileInfo info = new FileInfo(baseFile);
                return baseLength >= 0 && info.Exists && info.Length == baseLength && info.LastWriteTimeUtc == baseWriteTime;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
