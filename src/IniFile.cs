using System;
using System.Collections.Generic;
using System.IO;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// Reads and writes an INI file of [Section] headers and Key=Value lines. Section and key
    /// names are compared without case. A bare file name such as "Settings.ini" resolves into
    /// AppPaths.UserDataDir, where AppPaths.MigrateLegacyFiles puts the settings.
    /// </summary>
    public class IniFile
    {
        private readonly string _path;

        public IniFile(string path)
        {
            _path = Path.GetFileName(path) == path ? Path.Combine(AppPaths.UserDataDir, path) : path;
        }

        /// <summary>
        /// The value of key in section, or "" when the file, the section or the key is missing.
        /// </summary>
        public string Read(string key, string section)
        {
            return ReadAllKeys(section).TryGetValue(key, out string value) ? value : "";
        }

        /// <summary>
        /// Every key of section with its value, in file order; empty when the section is missing.
        /// </summary>
        public Dictionary<string, string> ReadAllKeys(string section)
        {
            var keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string current = null;
            foreach (string line in ReadLines())
            {
                string text = line.Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    current = text.Substring(1, text.Length - 2).Trim();
                    continue;
                }

                int eq = text.IndexOf('=');
                if (eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    string key = text.Substring(0, eq).Trim();
                    if (!keys.ContainsKey(key))
                        keys[key] = text.Substring(eq + 1).Trim();
                }
            }
            return keys;
        }

        /// <summary>
        /// Sets key in section to value: the key's line is replaced where it stands, or added at
        /// the end of its section, or a new section is added at the end of the file.
        /// </summary>
        public void Write(string key, string value, string section)
        {
            List<string> lines = ReadLines();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    current = text.Substring(1, text.Length - 2).Trim();
                    continue;
                }
                if (!string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                    continue;

                if (text.Length > 0)
                    sectionEnd = i;
                int eq = text.IndexOf('=');
                if (eq > 0 && string.Equals(text.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    lines[i] = key + "=" + value;
                    Save(lines);
                    return;
                }
            }

            if (sectionEnd < 0)
            {
                int header = lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
                if (header < 0)
                {
                    lines.Add("[" + section + "]");
                    header = lines.Count - 1;
                }
                sectionEnd = header;
            }
            lines.Insert(sectionEnd + 1, key + "=" + value);
            Save(lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(_path) ? new List<string>(File.ReadAllLines(_path)) : new List<string>();
        }

        private void Save(List<string> lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllLines(_path, lines);
        }
    }
}
