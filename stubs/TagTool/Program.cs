// A small working replacement for the external tag tool that the setting [Main] TagLocation
// names (Tag.exe). It does only the two things the program asks of that tool, using the
// program's own APETag.TAPETag:
//
//   Tag.exe --ape2 FILE --nocheck   prints one "Key=Value" line per APE item, the value as
//                                   UTF-8 text; nothing else goes to stdout.
//   Tag.exe --remove FILE           strips the APE tag, keeping an ID3v1 tag after it.
//
// The program reads stdout and stderr together and matches every line against
// (\w+)[=:]\s*(.+), so no other line, error messages included, may contain "word=" or "word:"
// followed by text (a Windows path such as C:\... would match, so paths are never printed).

using System;
using System.IO;
using System.Text;
using APETag;

namespace TagTool
{
    /// <summary>
    /// Entry point of the tag tool stand-in.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Exit codes: 0 done, 1 the file or its tag could not be read or written, 2 bad
        /// arguments.
        /// </summary>
        private static int Main(string[] args)
        {
            string mode = null;
            string file = null;

            foreach (string arg in args)
            {
                if (arg == "--ape2" || arg == "--remove")
                {
                    mode = arg;
                }
                else if (arg == "--nocheck")
                {
                    // Accepted for compatibility; there is nothing to check.
                }
                else if (file == null)
                {
                    file = arg;
                }
                else
                {
                    return Usage();
                }
            }

            if (mode == null || string.IsNullOrEmpty(file))
            {
                return Usage();
            }

            if (!File.Exists(file))
            {
                Console.Error.WriteLine("Tag tool cannot find the file");
                return 1;
            }

            return mode == "--ape2" ? List(file) : Remove(file);
        }

        /// <summary>
        /// Prints the file's APE items as Key=Value lines; a file without a tag prints nothing.
        /// </summary>
        private static int List(string file)
        {
            TAPETag tag = new TAPETag();
            int result = tag.ReadFromFile(file);
            if (result <= 0)
            {
                Console.Error.WriteLine("Tag tool cannot read the APE tag of the file");
                return 1;
            }

            // UTF-8 without a byte order mark, whatever the console code page is.
            using (StreamWriter output = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)))
            {
                output.NewLine = Environment.NewLine;
                foreach (RField field in tag.Fields)
                {
                    string value = Encoding.UTF8.GetString(field.Value ?? new byte[0]);

                    // One item per line: line breaks and NULs (multi-value separators or binary
                    // data) inside a value become spaces.
                    value = value.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\0', ' ');
                    output.WriteLine(field.Name + "=" + value);
                }
            }

            return 0;
        }

        /// <summary>
        /// Removes the file's APE tag by writing an empty one.
        /// </summary>
        private static int Remove(string file)
        {
            TAPETag tag = new TAPETag();
            if (!tag.WriteTagInFile(file))
            {
                Console.Error.WriteLine("Tag tool cannot remove the APE tag of the file");
                return 1;
            }

            Console.WriteLine("APE tag removed");
            return 0;
        }

        /// <summary>
        /// Prints how to call the tool.
        /// </summary>
        private static int Usage()
        {
            Console.Error.WriteLine("Usage - Tag.exe --ape2 FILE [--nocheck] | Tag.exe --remove FILE");
            return 2;
        }
    }
}
