using System.Reflection;
using System.Text;

namespace VisualSegueEditorv2.Tests
{
    /// <summary>
    /// Shared test plumbing: reaching a form's designer controls, answering message boxes, and
    /// writing audio files with APE tags into temporary folders.
    /// </summary>
    internal static class TestSupport
    {
        /// <summary>
        /// A loopback port that nothing listens on at the moment of the call.
        /// </summary>
        public static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The control of that name anywhere on the form.
        /// </summary>
        public static T Control<T>(Form form, string name) where T : System.Windows.Forms.Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs action, closing each message box it shows; returns their texts in order. Under
        /// Mono a MessageBox is a form of its own whose text sits in msgbox_text.
        /// </summary>
        public static List<string> AnswerMessageBoxes(Action action, DialogResult answer = DialogResult.OK)
        {
            var shown = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                    {
                        FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null && open.Visible)
                        {
                            shown.Add((string)text.GetValue(open));
                            open.DialogResult = answer;
                            open.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }

        /// <summary>
        /// A new empty folder of its own in the temporary folder.
        /// </summary>
        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "vse-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Writes a 44.1 kHz 16-bit WAV (44-byte header, then the samples), seconds long, into the
        /// folder: a rising, swelling tone (200 Hz upwards) from toneFrom to toneTo seconds, silence
        /// elsewhere.
        /// </summary>
        public static string MakeWav(string dir, string name, double seconds, int channels = 1, double toneFrom = 0, double toneTo = double.MaxValue)
        {
            string path = Path.Combine(dir, name);
            int bytes = (int)(seconds * 44100) * channels * 2;
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + bytes);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)channels);
                writer.Write(44100);
                writer.Write(88200 * channels);
                writer.Write((short)(2 * channels));
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(bytes);
                for (int i = 0; i < bytes / 2; i++)
                {
                    double t = i / channels / 44100.0;
                    double tone = 0.6 * Math.Sin(2 * Math.PI * (200 + 500 * t) * t) * (0.55 + 0.45 * Math.Sin(2 * Math.PI * 3 * t));
                    writer.Write((short)(t >= toneFrom && t < toneTo ? tone * short.MaxValue : 0));
                }
            }
            return path;
        }

        /// <summary>
        /// Writes an MP3 of silent MPEG-1 Layer III frames (128 kbit/s mono at 44.1 kHz, about 38.3
        /// a second), seconds long, into the folder.
        /// </summary>
        public static string MakeMp3(string dir, string name, double seconds)
        {
            string path = Path.Combine(dir, name);
            byte[] frame = new byte[417];
            new byte[] { 0xFF, 0xFB, 0x90, 0xC0 }.CopyTo(frame, 0);
            File.WriteAllBytes(path, Enumerable.Repeat(frame, (int)Math.Round(seconds * 44100 / 1152)).SelectMany(f => f).ToArray());
            return path;
        }

        /// <summary>
        /// Appends an ID3v1 tag with the title (and no genre) to the file.
        /// </summary>
        public static string AppendId3v1(string path, string title)
        {
            byte[] block = new byte[128];
            Encoding.ASCII.GetBytes("TAG" + title).CopyTo(block, 0);
            block[127] = 255;
            using (var stream = new FileStream(path, FileMode.Append))
            {
                stream.Write(block, 0, block.Length);
            }
            return path;
        }

        /// <summary>
        /// Writes an APE tag with the items, in order, into the file, unless there are none;
        /// byte[] values are binary items.
        /// </summary>
        public static string Tag(string path, params (string Name, object Value)[] items)
        {
            if (items.Length > 0)
            {
                var tag = new APETag.TAPETag();
                foreach (var (name, value) in items)
                {
                    tag.AppendField(name, value as byte[] ?? Encoding.UTF8.GetBytes((string)value), value is byte[] ? 2 : 0);
                }
                Assert.True(tag.WriteTagInFile(path));
            }
            return path;
        }

        /// <summary>
        /// The text of the file's APE item of that name, or null, read by the program's tag reader.
        /// </summary>
        public static string ReadItem(string path, string name)
        {
            var tag = new APETag.TAPETag();
            tag.ReadFromFile(path);
            APETag.RField field = tag.Fields.FirstOrDefault(f => f.Name == name);
            return field == null ? null : Encoding.UTF8.GetString(field.Value);
        }
    }
}
