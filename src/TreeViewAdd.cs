/*
 * Lets the user browse Desktop, Documents, ready drives and the network in a folder tree, list the
 * audio files of one folder in a grid, and send the checked file paths to the main form. The tree
 * is filled lazily: each new node gets a single "Loading..." child, and LoadSubdirectories
 * replaces it with real folders the first time the node expands. A typed path goes through
 * btnGoToPath_Click, which records it in a 20-slot recent list in Settings.ini and calls
 * ExpandTreeToPath to walk the tree down to it. UNC paths can prompt for credentials through
 * CredentialDialog and connect with WNetAddConnection2, and the Network node is filled by
 * enumerating resources through mpr.dll. Progress and errors are appended to a log file by
 * LogError.
 */
using static VisualSegueEditorv2.Global;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Principal;
using System.Diagnostics;
using Newtonsoft.Json;
using NAudio.CoreAudioApi.Interfaces;
using NAudio.Wave;
using NAudio.CoreAudioApi;

namespace VisualSegueEditorv2
{
    /// <summary>
    /// The form depends on the Form1 given to its constructor, both for the list of allowed file
    /// extensions and for receiving the chosen files.
    /// </summary>
    public class TreeViewAdd : Form
    {
        /// <summary>
        /// Set once by the constructor; LoadFiles reads its allowedExtensions and the add button
        /// passes the checked paths to its LoadFileList.
        /// </summary>
        private Form1 mainForm;

        // Constants for WNetEnumResource
        private const int RESOURCETYPE_DISK = 0x1;
        /// <summary>
        /// Success code returned by WNetOpenEnum, WNetEnumResource and WNetAddConnection2.
        /// </summary>
        private const int NO_ERROR = 0x0;
        /// <summary>
        /// WNetEnumResource returns this once the enumeration has no more entries, which ends the
        /// read loop in EnumerateNetworkResources.
        /// </summary>
        private const int ERROR_NO_MORE_ITEMS = 0x103;
        /// <summary>
        /// This value is the GLOBALNET scope. The CONTEXT scope is passed inline as 0x5.
        /// </summary>
        private const int RESOURCE_GLOBALNET = 0x2;
        /// <summary>
        /// Display types accepted by EnumerateNetworkResources; any other entry is skipped.
        /// </summary>
        private const int RESOURCEDISPLAYTYPE_SERVER = 0x2;
        private const int RESOURCEDISPLAYTYPE_SHARE = 0x3;
        private const int RESOURCEDISPLAYTYPE_DIRECTORY = 0x9;
        /// <summary>
        /// Asks the enumeration for container resources, the ones that can be browsed further.
        /// </summary>
        private const int RESOURCEUSAGE_CONTAINER = 0x2;

        /// <summary>
        /// InitializeComponent here never assigns it, so Dispose only disposes it if something else
        /// does.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TreeView treeViewFolders;
        private DataGridView dataGridViewFiles;
        private Button btnGoToPath;
        private Button button1;
        private TextBox textBoxFilter;
        private Label label1;
        private SplitContainer splitContainer1;
        private DataGridViewCheckBoxColumn colSelected;
        private DataGridViewTextBoxColumn colFileName;
        private DataGridViewTextBoxColumn colFullPath;
        private Button buttonInvertSelection;
        private Button buttonSelectNone;
        private Button buttonSelectAll;
        private ComboBox textBoxPath;

        // P/Invoke for network enumeration
        [DllImport("mpr.dll")]
        private static extern int WNetCancelConnection2(string lpName, int dwFlags, bool fForce);

        /// <summary>
        /// Called with flags 0 and with the user name and password typed into CredentialDialog; a
        /// nonzero result is treated as a failed login.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        private static extern int WNetAddConnection2(ref NETRESOURCE netResource, string password, string username, int flags);

        /// <summary>
        /// Returns a handle in lphEnum that must be released with WNetCloseEnum; LoadNetworkServers
        /// does this on every path.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        private static extern int WNetOpenEnum(
            int dwScope,
            int dwType,
            int dwUsage,
            ref NETRESOURCE pNetResource,
            out IntPtr lphEnum
        );

        /// <summary>
        /// Fills lpBuffer with an array of NETRESOURCE structures, sets lpcCount to how many were
        /// written, and can update lpBufferSize when the buffer is too small.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        private static extern int WNetEnumResource(IntPtr hEnum, ref int lpcCount, IntPtr lpBuffer, ref int lpBufferSize);

        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        private static extern int WNetCloseEnum(IntPtr hEnum);


        /// <summary>
        /// Field order and sequential layout must match the Win32 NETRESOURCE structure, because
        /// PtrToStructure reads entries straight from the unmanaged buffer; the string fields are
        /// marshaled as pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct NETRESOURCE
        {
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        /// <summary>
        /// Path built by AppPaths.LogFile; every LogError call appends to this one file.
        /// </summary>
        private readonly string logFilePath = AppPaths.LogFile("TreeViewAdd.log");

        /// <summary>
        /// InitializeComponent must run first so the controls exist; mainForm is only read later
        /// from event handlers.
        /// </summary>
        public TreeViewAdd(Form1 form)
        {
            InitializeComponent();
            mainForm = form;
        }

        /// <summary>
        /// Used for progress messages as well as errors; each entry is stamped with the local time
        /// and followed by a blank line, and any failure to write is swallowed so logging never
        /// interrupts the UI.
        /// </summary>
        private void LogError(string message, Exception? ex = null)
        {
            try
            {
                string logMessage = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {message}";
                if (ex != null)
                {
                    logMessage += $"\nException: {ex.Message}\nStackTrace: {ex.StackTrace}";
                }
                File.AppendAllText(logFilePath, logMessage + "\n\n");
            }
            catch { /* Fail silently if logging fails */ }
        }

        /// <summary>
        /// Runs once when the form loads; it prepares the path combo box and then builds the top
        /// level of the tree.
        /// </summary>
        private void TreeViewAdd_Load(object sender, EventArgs e)
        {
            IniFile ini = new IniFile("Settings.ini");
            Global.LastFolderLocationTreeView = ini.Read("LastFolderLocationTreeView", "Main");

            // An empty value means no folder has been stored yet, so "C:\" is written to
            // Settings.ini as the starting value.
            if (Global.LastFolderLocationTreeView == "")
            {
                CreateSettingsValue("LastFolderLocationTreeView", "C:\\", "Main");
                Global.LastFolderLocation = "C:\\";

                textBoxPath.Text = Global.LastFolderLocationTreeView;
            }

            // LoadRecentDirectories runs afterward and always sets the combo box text itself,
            // either to the newest recent folder or to "C:\", so it replaces whatever was set
            // above.
            LoadRecentDirectories();
            LoadRootNodes();
        }

        /// <summary>
        /// Empty slots are skipped, and slot 01 is the most recent folder
        /// because SaveRecentDirectory writes newest first.
        /// </summary>
        private void LoadRecentDirectories()
        {
            // A fresh IniFile over Settings.ini is created in each method here; none is kept in a
            // field.
            IniFile iniFile = new IniFile("Settings.ini");
            textBoxPath.Items.Clear();

            // Load RecentTree01 to RecentTree20
            for (int i = 1; i <= 20; i++)
            {
                // The D2 format pads the slot number to two digits, giving keys RecentTree01
                // through RecentTree20.
                string key = $"RecentTree{i:D2}";
                string dir = iniFile.Read(key, "Main");
                // Empty slots are skipped, so the default below runs when none is saved.
                if (!string.IsNullOrEmpty(dir))
                {
                    textBoxPath.Items.Add(dir);
                }
            }

            // Selecting index 0 puts the newest folder into the combo box text and also stores it
            // in Global.LastFolderLocationTreeView.
            if (textBoxPath.Items.Count > 0)
            {
                textBoxPath.SelectedIndex = 0;
                Global.LastFolderLocationTreeView = textBoxPath.Items[0].ToString();
            }
            else
            {
                string defaultPath = "C:\\";
                textBoxPath.Text = defaultPath;
                Global.LastFolderLocationTreeView = defaultPath;
            }
        }

        /// <summary>
        /// Keeps a most-recent-first list of up to 20 folders. Example: if the stored slots hold A,
        /// B, C and B is saved, the list becomes B, A, C, RecentTree01..03 are rewritten in that
        /// order and RecentTree04..20 are blanked.
        /// </summary>
        private void SaveRecentDirectory(string newDirectory)
        {
            IniFile iniFile = new IniFile("Settings.ini");

            // Update LastFolderLocationTreeView
            iniFile.Write("LastFolderLocationTreeView", newDirectory, "Main");

            // Get existing Recent directories
            List<string> recentDirs = new List<string>();
            // Duplicates already in the file are dropped while reading, so each folder appears at
            // most once.
            for (int i = 1; i <= 20; i++)
            {
                string key = $"RecentTree{i:D2}";
                string dir = iniFile.Read(key, "Main");
                // Empty slots are skipped, so gaps in the file close up when the list is written
                // back.
                if (!string.IsNullOrEmpty(dir) && !recentDirs.Contains(dir))
                {
                    recentDirs.Add(dir);
                }
            }

            // Ensure the new directory isn't already in the list
            if (recentDirs.Contains(newDirectory))
            {
                recentDirs.Remove(newDirectory);
            }

            // Insert the new directory at the beginning
            recentDirs.Insert(0, newDirectory);

            // Trim to 20 entries (dropping the oldest if necessary)
            if (recentDirs.Count > 20)
            {
                // After the insert the list can hold at most 21 entries; Take(20) drops the last
                // one, which is the oldest.
                recentDirs = recentDirs.Take(20).ToList();
            }

            // Update INI file
            for (int i = 0; i < recentDirs.Count; i++)
            {
                // Slot numbers start at 1, so list index i goes to key RecentTree(i+1), for
                // example index 0 to RecentTree01.
                string key = $"RecentTree{i + 1:D2}";
                iniFile.Write(key, recentDirs[i], "Main");
            }

            // Clear remaining slots if resulting count is less than 20
            for (int i = recentDirs.Count + 1; i <= 20; i++)
            {
                // Blanking the remaining slots keeps entries from an earlier, longer list from
                // reappearing on the next load.
                string key = $"RecentTree{i:D2}";
                iniFile.Write(key, "", "Main"); // Clear unused slots
            }

            // Reload the combo box
            textBoxPath.Items.Clear();
            // Only the drop-down items are rebuilt; the text already typed in the combo box is
            // left unchanged.
            textBoxPath.Items.AddRange(recentDirs.ToArray());
        }



        /// <summary>
        /// Writes one key under the given section of Settings.ini; a failure is reported through
        /// Global.ShowDebug instead of being thrown.
        /// </summary>
        public void CreateSettingsValue(string SettingName, string SettingValue, string SectionName)
        {
            try
            {
                IniFile iniFile = new IniFile("Settings.ini"); // Use the default settings file

                // Write the setting value to the ini file, under the specified section
                iniFile.Write(SettingName, SettingValue, SectionName);
            }
            catch
            {
                Global.ShowDebug("Could not Save the settings.");
            }

        }

        /// <summary>
        /// Same write as CreateSettingsValue, with errors reported through Global.ShowDebug rather
        /// than thrown.
        /// </summary>
        public void SaveSettingsValue(string SettingName, string SettingValue, string SectionName)
        {
            try
            {
                IniFile iniFile = new IniFile("Settings.ini"); // Use the default settings file

                // Write the setting value to the ini file, under the specified section
                iniFile.Write(SettingName, SettingValue, SectionName);
            }
            catch
            {
                Global.ShowDebug("Could not Save the settings.");
            }

        }

        /// <summary>
        /// BeforeExpand fires before the node opens, so the placeholder is replaced with real
        /// folders before they are drawn.
        /// </summary>
        private void TreeViewFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            LoadSubdirectories(e.Node);
        }

        private void TreeViewFolders_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // For folder nodes created in this form, Tag holds the full folder path, which is used
            // both for display and for listing files.
            string folderPath = (string)e.Node.Tag;
            textBoxPath.Text = folderPath;
            LoadFiles(folderPath);

            // Reset highlights on all nodes
            ResetTreeViewHighlights();

            // Highlight the selected node
            e.Node.BackColor = SystemColors.Highlight;
            // The reset just before clears the colors from every node, so only the selected node
            // keeps the highlight colors.
            e.Node.ForeColor = SystemColors.HighlightText;
        }

        /// <summary>
        /// Clears the grid and lists the files in folderPath whose extension is allowed and whose
        /// name contains the filter text; each error type is logged and shown, leaving the grid
        /// empty.
        /// </summary>
        private void LoadFiles(string folderPath)
        {
            dataGridViewFiles.Rows.Clear();
            LogError($"Loading files from {folderPath}");
            try
            {
                // The extension is compared lowercase and without its dot: "Song.MP3" gives "mp3".
                // The filter is a case-insensitive substring match, so "live" matches
                // "My_LIVE_take.wav"; an empty filter keeps every allowed file.
                var audioFiles = Directory.GetFiles(folderPath)
                    .Where(f => mainForm.allowedExtensions.Contains(Path.GetExtension(f).TrimStart('.').ToLower()))
                    .Where(f => string.IsNullOrEmpty(textBoxFilter.Text) || Path.GetFileName(f).IndexOf(textBoxFilter.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                    .ToArray();

                foreach (var file in audioFiles)
                {
                    // The three values fill colSelected (unchecked), colFileName and the hidden
                    // colFullPath, in the column order set in InitializeComponent.
                    string fileName = Path.GetFileName(file);

                    // Add row to DataGridView
                    dataGridViewFiles.Rows.Add(false, fileName, file);
                }

                LogError($"Loaded {audioFiles.Length} files from {folderPath}");
            }
            catch (UnauthorizedAccessException ex)
            {
                LogError($"Unauthorized access to {folderPath}", ex);
                // Access errors get their own message that points the user toward permissions or
                // credentials.
                MessageBox.Show($"Access denied to {folderPath}. Ensure you have permissions or provide credentials.");
            }
            catch (IOException ex)
            {
                LogError($"IO error accessing {folderPath}", ex);
                MessageBox.Show($"Cannot access {folderPath}: {ex.Message}");
            }
            catch (Exception ex)
            {
                LogError($"Unexpected error loading files from {folderPath}", ex);
                MessageBox.Show($"Error accessing {folderPath}: {ex.Message}");
            }
        }

        /// <summary>
        /// Handles the Load button and Enter in the path box; the text is trimmed, and an empty or
        /// whitespace-only path stops here with a message.
        /// </summary>
        private void btnGoToPath_Click(object sender, EventArgs e)
        {
            string path = textBoxPath.Text.Trim();
            if (string.IsNullOrWhiteSpace(path))
            {
                MessageBox.Show("Path cannot be empty.");
                return;
            }

            // Validate UNC path
            if (path.StartsWith("\\\\"))
            {
                // TryAccessNetworkPath shows its own prompts and messages, so a false result ends
                // here without a further message.
                if (TryAccessNetworkPath(path))
                {
                    // Sets Global.LastFolderLocation, saves the path at the top of the recent list
                    // and then navigates to it, in that order.
                    Global.LastFolderLocation = path;
                    SaveRecentDirectory(path); // Pass new directory
                    ExpandTreeToPath(path);
                }
            }
            else
            {
                // Local path check
                if (Directory.Exists(path))
                {
                    // Local paths must already exist; nothing is saved or navigated to otherwise.
                    Global.LastFolderLocation = path;
                    SaveRecentDirectory(path); // Pass new directory
                    ExpandTreeToPath(path);
                }
                else
                {
                    MessageBox.Show($"Path does not exist or is not accessible: {path}");
                }
            }
        }

        /// <summary>
        /// Enter in the path combo box does the same as clicking Load.
        /// </summary>
        private void textBoxPath_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true; // Suppress the beep sound
                btnGoToPath_Click(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reapplies the filter to the folder of the node selected in the tree, not to the path in
        /// the combo box; with no node selected, nothing reloads.
        /// </summary>
        private void textBoxFilter_TextChanged(object sender, EventArgs e)
        {
            if (treeViewFolders.SelectedNode != null)
            {
                string folderPath = (string)treeViewFolders.SelectedNode.Tag;
                LoadFiles(folderPath);
            }
        }

        /// <summary>
        /// Makes the tree show fullPath: special folders and drive roots are selected directly,
        /// deeper drive paths are expanded one folder at a time, and paths without a drive letter
        /// only have their files listed. Any exception is logged and shown.
        /// </summary>
        private void ExpandTreeToPath(string fullPath)
        {
            try
            {
                // Forward slashes are turned into backslashes before GetFullPath, so
                // "D:/Music/Rock" becomes "D:\Music\Rock"; a relative path is resolved against the
                // current directory.
                string normalizedPath = Path.GetFullPath(fullPath.Replace('/', '\\'));
                LogError($"Attempting to expand normalized path: {normalizedPath}");

                if (!Directory.Exists(normalizedPath))
                {
                    MessageBox.Show($"Path does not exist or is not accessible: {normalizedPath}");
                    LogError($"Path does not exist: {normalizedPath}");
                    return;
                }

                // Reset highlights before proceeding
                ResetTreeViewHighlights();

                // Handle special node paths (Desktop, Documents)
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

                // Desktop and Documents have their own top-level nodes; if the matching node is
                // not found, the path is handled by the drive walk below.
                if (normalizedPath.Equals(desktopPath, StringComparison.OrdinalIgnoreCase))
                {
                    TreeNode desktopNode = FindNodeByTag(treeViewFolders.Nodes, desktopPath);
                    if (desktopNode != null)
                    {
                        SelectAndExpandNode(desktopNode, normalizedPath);
                        return;
                    }
                }
                else if (normalizedPath.Equals(documentsPath, StringComparison.OrdinalIgnoreCase))
                {
                    TreeNode documentsNode = FindNodeByTag(treeViewFolders.Nodes, documentsPath);
                    if (documentsNode != null)
                    {
                        SelectAndExpandNode(documentsNode, normalizedPath);
                        return;
                    }
                }

                // Only paths on a drive letter are expanded
                if (normalizedPath.Length >= 2 && normalizedPath[1] == ':')
                {
                    // Locate the drive node
                    string driveLetter = normalizedPath.Substring(0, 2); // e.g., "C:"
                    // Drive nodes are the only top-level nodes whose Tag is a bare root such as
                    // "D:\"; a ready drive missing from the tree stops navigation with a message.
                    TreeNode driveNode = null;
                    foreach (TreeNode node in treeViewFolders.Nodes)
                    {
                        string nodeTag = node.Tag?.ToString() ?? "";
                        // Only the drive node's tag is the bare root, e.g. "C:\"; Desktop and
                        // Documents sit on the same drive.
                        if (nodeTag.Equals(driveLetter + "\\", StringComparison.OrdinalIgnoreCase))
                        {
                            driveNode = node;
                            break;
                        }
                    }

                    if (driveNode == null)
                    {
                        MessageBox.Show($"Drive {driveLetter} not found in tree");
                        LogError($"Drive node not found for {driveLetter}");
                        return;
                    }

                    // If path is just the drive root, select it
                    if (normalizedPath.Equals(driveLetter + "\\", StringComparison.OrdinalIgnoreCase))
                    {
                        // A bare root such as "D:\" needs no walk; its drive node is selected
                        // directly.
                        SelectAndExpandNode(driveNode, normalizedPath);
                        return;
                    }

                    // Expand the tree incrementally from the drive node
                    TreeNode currentNode = driveNode;
                    // Walk trace for "D:\Music\Rock": Substring(3) gives "Music\Rock", so the
                    // components are Music and Rock, and currentPath becomes "D:\Music" and then
                    // "D:\Music\Rock".
                    string currentPath = driveLetter + "\\";
                    foreach (string component in normalizedPath.Substring(3).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        currentPath = Path.Combine(currentPath, component);

                        // Ensure the current node is loaded
                        if (currentNode.Nodes.Count == 1 && currentNode.Nodes[0].Text == "Loading...")
                        {
                            // A node still holding only its placeholder has never been expanded,
                            // so its children are loaded here; otherwise the search below would
                            // find nothing.
                            LoadSubdirectories(currentNode);
                        }

                        // Find the child node
                        TreeNode nextNode = FindNodeInChildren(currentNode, currentPath, component);
                        // The walk stops at the first missing folder and reports only that one
                        // component.
                        if (nextNode == null)
                        {
                            MessageBox.Show($"Cannot find directory: {component}");
                            LogError($"Path segment not found: {component} in {currentNode.Tag}");
                            return;
                        }

                        currentNode = nextNode;
                    }

                    // Select and expand the final node
                    SelectAndExpandNode(currentNode, normalizedPath);
                }
                else
                {
                    // A network share, or any folder without a drive letter, has no tree node to
                    // walk to, so its files are listed directly.
                    LoadFiles(normalizedPath);
                    // For UNC paths the tree selection is not changed, so the grid shows this path
                    // while the tree keeps whatever node it had selected.
                    textBoxPath.Text = normalizedPath;
                }
            }
            catch (Exception ex)
            {
                // Errors from GetFullPath, the folder checks and the loading calls all end up
                // here.
                LogError($"Error navigating to path: {fullPath}", ex);
                MessageBox.Show($"Error accessing path: {ex.Message}");
            }
        }

        // Helper to find a node by Tag in a node collection
        private TreeNode FindNodeByTag(TreeNodeCollection nodes, string tag)
        {
            // Searches only the given collection, without going into child nodes, and matches Tag
            // case-insensitively; returns null when nothing matches.
            foreach (TreeNode node in nodes)
            {
                if (string.Equals((string)node.Tag, tag, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }
            return null;
        }

        // Helper to find a child node by path or name
        private TreeNode FindNodeInChildren(TreeNode parentNode, string fullPath, string nodeName)
        {
            // Each child is tested by full path first and then by display text before moving to
            // the next child, so the first child that matches either way is returned.
            foreach (TreeNode child in parentNode.Nodes)
            {
                // Check exact path match
                if (string.Equals((string)child.Tag, fullPath, StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
                // Check name match (for cases where tag might differ slightly)
                if (string.Equals(child.Text, nodeName, StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
            }
            return null;
        }

        // Helper to select and expand a node, and load its files
        private void SelectAndExpandNode(TreeNode node, string path)
        {
            // Setting SelectedNode raises AfterSelect when the node changes, and Expand raises
            // BeforeExpand, so children are loaded lazily; LoadFiles then runs again with the
            // given path.
            treeViewFolders.SelectedNode = node;
            node.Expand();
            node.EnsureVisible();
            LoadFiles(path);
            textBoxPath.Text = path;

            // Highlight the selected node
            node.BackColor = SystemColors.Highlight;
            node.ForeColor = SystemColors.HighlightText;
        }

        /// <summary>
        /// Builds the top level in a fixed order: Desktop, Documents, every ready drive, then
        /// Network. Each node gets a placeholder child so it shows an expand button.
        /// </summary>
        private void LoadRootNodes()
        {
            treeViewFolders.Nodes.Clear();

            // Add Desktop
            AddNode(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Desktop");

            // Add Documents
            AddNode(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Documents");

            // Add drives
            foreach (var drive in DriveInfo.GetDrives().Where(d => d.IsReady))
            {
                // DriveInfo.Name has a trailing backslash; the node text drops it ("C:") while the
                // Tag keeps it ("C:\"), the form ExpandTreeToPath searches for.
                string fullDriveName = drive.Name; // e.g., "C:\"
                TreeNode node = new TreeNode(drive.Name.TrimEnd('\\')) // Display "C:"
                {
                    Tag = fullDriveName // Tag "C:\"
                };
                node.Nodes.Add("Loading...");
                treeViewFolders.Nodes.Add(node);
                LogError($"Added drive node: {fullDriveName}");
            }

            // Add Network Locations
            AddNode(@"\\", "Network"); // Placeholder for network servers

            // The handlers are attached after the nodes exist; this method is called only from the
            // Load handler, so each handler is attached once.
            treeViewFolders.BeforeExpand += TreeViewFolders_BeforeExpand;
            treeViewFolders.AfterSelect += TreeViewFolders_AfterSelect;
        }

        /// <summary>
        /// The Tag carries the path that LoadSubdirectories and the selection handler use; the
        /// label is only shown.
        /// </summary>
        private void AddNode(string path, string label)
        {
            TreeNode node = new TreeNode(label) { Tag = path };
            node.Nodes.Add("Loading...");
            treeViewFolders.Nodes.Add(node);
            LogError($"Added node: Label={label}, Path={path}");
        }

        /// <summary>
        /// Returns true once the UNC path can be reached, trying direct access, then a directory
        /// listing, then repeated credential prompts until a connection succeeds or the user
        /// cancels. Any exception returns false.
        /// </summary>
        private bool TryAccessNetworkPath(string path)
        {
            try
            {
                LogError($"Attempting to access network path: {path}");

                // First try to access without credentials
                if (Directory.Exists(path))
                {
                    // A path that is already reachable, for example through an existing
                    // connection, needs no credentials.
                    LogError($"Direct access successful to: {path}");
                    return true;
                }

                // Try to list directories to force authentication
                try
                {
                    // The listing result is discarded; only whether it throws matters.
                    Directory.GetDirectories(path);
                    return true;
                }
                catch
                {
                    // Continue to credential prompt
                }

                // Keep prompting until success or user cancels
                while (true)
                {
                    // Each try creates and disposes a new dialog, so the fields start empty every
                    // time.
                    using (var credDialog = new CredentialDialog())
                    {
                        credDialog.Target = path;

                        // Cancel or closing the dialog is the only way out of the loop apart from
                        // a successful connection or an exception.
                        if (credDialog.ShowDialog(this) != DialogResult.OK)
                        {
                            LogError($"User cancelled credential prompt");
                            return false; // User cancelled
                        }

                        // Validate that username is not empty
                        if (string.IsNullOrWhiteSpace(credDialog.Username))
                        {
                            // An empty user name is rejected before any connection attempt, and
                            // the prompt is shown again.
                            MessageBox.Show("Username is required.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            continue; // Loop again
                        }

                        // Try to connect
                        NETRESOURCE netResource = new NETRESOURCE
                        {
                            dwType = RESOURCETYPE_DISK,
                            lpRemoteName = path
                        };

                        // Format username with domain if provided
                        string fullUsername = credDialog.Username;
                        // A domain is joined with a backslash: domain "CORP" and user "jdoe" give
                        // "CORP\jdoe"; without a domain, the user name is sent alone.
                        if (!string.IsNullOrEmpty(credDialog.Domain))
                        {
                            fullUsername = credDialog.Domain + "\\" + credDialog.Username;
                        }

                        // Only dwType and lpRemoteName are set; no local drive letter is given, so
                        // the connection is made without mapping a drive.
                        int result = WNetAddConnection2(ref netResource, credDialog.Password, fullUsername, 0);

                        if (result == NO_ERROR)
                        {
                            LogError($"Successfully connected to {path}");
                            // Success is confirmed with a final existence check, so a connection
                            // whose path still cannot be reached returns false.
                            return Directory.Exists(path);
                        }

                        LogError($"WNetAddConnection2 failed with code: {result}");
                        // After a failed connection the message is shown and the loop opens a new
                        // credential dialog.
                        MessageBox.Show("Invalid credentials. Please try again or cancel.", "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Loop again to prompt for new credentials
                    }
                }
            }
            catch (Exception ex)
            {
                LogError($"Error in TryAccessNetworkPath for {path}", ex);
                return false;
            }
        }

        /// <summary>
        /// Shows the credential dialog once and returns the entered user (with domain prefix if
        /// given) and password, or null when the user cancels.
        /// </summary>
        private NetworkCredential PromptForCredentials(string path)
        {
            using (var credDialog = new CredentialDialog())
            {
                // For UNC paths only the server name is shown: "\\server\share" splits into "",
                // "", "server", "share", and index 2 is "server". Other paths are shown whole.
                credDialog.Target = path.StartsWith("\\\\") ? path.Split('\\')[2] : path;

                if (credDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string username = credDialog.Username;

                    // Add domain if provided
                    if (!string.IsNullOrEmpty(credDialog.Domain))
                    {
                        username = credDialog.Domain + "\\" + credDialog.Username;
                    }

                    return new NetworkCredential(username, credDialog.Password);
                }

                return null;
            }
        }

        // Simple credential dialog
        private class CredentialDialog : Form
        {
            private TextBox txtUsername;
            private TextBox txtPassword;
            private TextBox txtDomain;
            private Button btnOk;
            private Button btnCancel;
            private Label lblMessage;

            /// <summary>
            /// Callers set this after construction; it is read only when the dialog is shown.
            /// </summary>
            public string Target { get; set; }
            /// <summary>
            /// These read the text boxes directly, so their values stay readable after ShowDialog
            /// returns and until the dialog is disposed.
            /// </summary>
            public string Username => txtUsername.Text;
            public string Password => txtPassword.Text;
            public string Domain => txtDomain.Text;

            public CredentialDialog()
            {
                InitializeComponents();
            }

            private void InitializeComponents()
            {
                this.Text = "Network Credentials Required";
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                // Fixed border with no maximize or minimize, so the absolute control positions
                // below stay valid.
                this.Size = new Size(420, 310);
                this.StartPosition = FormStartPosition.CenterParent;
                this.Font = new Font("Segoe UI", 9.5f);

                lblMessage = new Label
                {
                    Text = "Enter credentials for:",
                    Location = new Point(20, 15),
                    Width = 360,
                    Font = new Font("Segoe UI", 10, FontStyle.Bold)
                };

                var lblTarget = new Label
                {
                    Text = "",
                    Location = new Point(20, 40),
                    Width = 360,
                    ForeColor = Color.DarkBlue
                };

                var lblDomain = new Label
                {
                    Text = "Domain:",
                    Location = new Point(20, 75),
                    Width = 90
                };

                txtDomain = new TextBox
                {
                    Location = new Point(120, 72),
                    Width = 260
                };

                var lblUsername = new Label
                {
                    Text = "Username:",
                    Location = new Point(20, 105),
                    Width = 90
                };

                txtUsername = new TextBox
                {
                    Location = new Point(120, 102),
                    Width = 260
                };

                var lblPassword = new Label
                {
                    Text = "Password:",
                    Location = new Point(20, 135),
                    Width = 90
                };

                // The password is masked with the system password character.
                txtPassword = new TextBox
                {
                    Location = new Point(120, 132),
                    Width = 260,
                    UseSystemPasswordChar = true
                };

                // Because both buttons carry a DialogResult, a click closes the modal dialog and
                // ShowDialog returns that value.
                btnOk = new Button
                {
                    Text = "OK",
                    Location = new Point(230, 230),
                    Size = new Size(80, 30),
                    DialogResult = DialogResult.OK
                };

                btnCancel = new Button
                {
                    Text = "Cancel",
                    Location = new Point(320, 230),
                    Size = new Size(80, 30),
                    DialogResult = DialogResult.Cancel
                };

                this.Controls.AddRange(new Control[] {
                    lblMessage, lblTarget, lblDomain, txtDomain,
                    lblUsername, txtUsername, lblPassword, txtPassword,
                    btnOk, btnCancel
                });

                // Enter triggers OK and Escape triggers Cancel.
                this.AcceptButton = btnOk;
                this.CancelButton = btnCancel;

                // Target is assigned after the constructor has finished, so the label is filled in
                // when the dialog is shown; a null Target shows a fallback text.
                this.Shown += (s, e) => {
                    // Update target label
                    lblTarget.Text = Target ?? "Unknown network resource";
                };
            }
        }


        /// <summary>
        /// Replaces a node's placeholder with its real children once. UNC paths are reached through
        /// TryAccessNetworkPath, the Network root is filled by enumeration, and failures leave one
        /// red marker child instead.
        /// </summary>
        private void LoadSubdirectories(TreeNode node)
        {           
            // A node whose only child is not the placeholder, or that has more or fewer children,
            // has already been loaded, so later expansions do not list it again.
            if (node.Nodes.Count != 1 || node.Nodes[0].Text != "Loading...")
            {
                return;
            }

            // The placeholder is removed before anything can fail, so a failed load leaves only
            // the red marker and is not retried on the next expansion.
            node.Nodes.Clear();
            string path = (string)node.Tag;
            try
            {
                // The Network root's Tag is a bare "\\", which is not a folder to list, so it is
                // filled by enumeration instead.
                if (path == @"\\") // Network root
                {
                    LoadNetworkServers(node);
                    return;
                }

                // Server and share nodes from the network enumeration have UNC tags and arrive
                // here, where credentials may be requested.
                if (path.StartsWith("\\\\"))
                {
                    // Try to access network path
                    if (TryAccessNetworkPath(path))
                    {
                        foreach (var dir in Directory.GetDirectories(path))
                        {
                            TreeNode dirNode = new TreeNode(Path.GetFileName(dir)) { Tag = dir };
                            // Each child gets its own placeholder so it can be expanded lazily in
                            // turn.
                            dirNode.Nodes.Add("Loading...");
                            node.Nodes.Add(dirNode);
                        }
                    }
                    else
                    {
                        // Show access denied node
                        node.Nodes.Add(new TreeNode("Access Denied") { ForeColor = Color.Red });
                    }
                }
                else if (Directory.Exists(path))
                {
                    foreach (var dir in Directory.GetDirectories(path))
                    {
                        TreeNode dirNode = new TreeNode(Path.GetFileName(dir)) { Tag = dir };
                        dirNode.Nodes.Add("Loading...");
                        node.Nodes.Add(dirNode);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Marker nodes have no Tag.
                node.Nodes.Add(new TreeNode("Access Denied") { ForeColor = Color.Red });
            }
            catch (Exception ex)
            {
                LogError($"Error loading subdirectories for {path}", ex);
                node.Nodes.Add(new TreeNode("Error loading folder") { ForeColor = Color.Red });
            }
        }

        /// <summary>
        /// Lists network servers and shares under the Network node, first in the global network
        /// scope and, if that adds nothing, in the context scope. Handle and buffer are released in
        /// finally on every path.
        /// </summary>
        private void LoadNetworkServers(TreeNode networkNode)
        {
            // Clear placeholder nodes
            networkNode.Nodes.Clear();

            // Zero marks that there is nothing to release; the finally block checks both.
            IntPtr hEnum = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;

            try
            {
                LogError("Enumerating network servers...");

                // First try to enumerate the global network (GLOBALNET)

                NETRESOURCE container = new NETRESOURCE();
                int result = 0;
                // The count from the first scope decides whether the second scope is tried.
                int count = 0;

                // Enumerate with an empty container (no lpRemoteName)
                result = WNetOpenEnum(
                    RESOURCE_GLOBALNET,           // dwScope = RESOURCE_GLOBALNET (0x2)
                    RESOURCETYPE_DISK,        // dwType = RESOURCETYPE_DISK (0x1)
                    RESOURCEUSAGE_CONTAINER,  // dwUsage = RESOURCEUSAGE_CONTAINER (0x2)
                    ref container,
                    out hEnum
                );

                if (result == NO_ERROR)
                {
                    count = EnumerateNetworkResources(hEnum, networkNode, ref buffer);
                    WNetCloseEnum(hEnum);
                    // The handle is zeroed right after closing so the finally block does not close
                    // it a second time.
                    hEnum = IntPtr.Zero;
                }
                else
                {
                    LogError($"WNetOpenEnum (GLOBALNET) failed with code: {result}");
                }

                // If GLOBALNET found nothing, try RESOURCE_CONTEXT (0x5)
                if (count == 0)
                {
                    // The same container structure and buffer are reused;
                    // EnumerateNetworkResources frees the old buffer before allocating its own.
                    LogError("Trying RESOURCE_CONTEXT scope...");
                    result = WNetOpenEnum(
                        0x5,                      // dwScope = RESOURCE_CONTEXT (0x5)
                        RESOURCETYPE_DISK,
                        RESOURCEUSAGE_CONTAINER,
                        ref container,
                        out hEnum
                    );

                    if (result == NO_ERROR)
                    {
                        count = EnumerateNetworkResources(hEnum, networkNode, ref buffer);
                        WNetCloseEnum(hEnum);
                        hEnum = IntPtr.Zero;
                    }
                    else
                    {
                        LogError($"WNetOpenEnum (CONTEXT) failed with code: {result}");
                    }
                }

                LogError($"Network enumeration complete. Found {count} resources.");

                // If no servers found, add a placeholder
                if (networkNode.Nodes.Count == 0)
                {
                    // An empty result still leaves one gray child, so the node does not look
                    // unexpanded.
                    networkNode.Nodes.Add(new TreeNode("No network servers found") { ForeColor = Color.Gray });
                }
            }
            catch (Exception ex)
            {
                LogError("Error enumerating network servers", ex);
                networkNode.Nodes.Add(new TreeNode("Error browsing network") { ForeColor = Color.Red });
            }
            finally
            {
                // Covers the case where an exception is thrown between opening and closing the
                // enumeration.
                if (hEnum != IntPtr.Zero)
                {
                    WNetCloseEnum(hEnum);
                }
                if (buffer != IntPtr.Zero)
                {
                    // The buffer is passed by ref into EnumerateNetworkResources, so this frees
                    // whichever allocation it last made.
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        /// <summary>
        /// Reads batches from an open enumeration handle into an unmanaged buffer and adds a child
        /// node for each server, share or directory that has a remote name. Returns how many nodes
        /// were added. The caller owns the buffer through the ref parameter and must free it.
        /// </summary>
        private int EnumerateNetworkResources(IntPtr hEnum, TreeNode networkNode, ref IntPtr buffer)
        {
            int count = 0;
            // The first allocation is 16384 bytes; WNetEnumResource can raise bufferSize when that
            // is not enough.
            int bufferSize = 16384;

            // Free existing buffer if any
            if (buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(buffer);
            }

            // Any earlier buffer is freed first, so at most one allocation is held across calls.
            buffer = Marshal.AllocHGlobal(bufferSize);

            while (true)
            {
                int entriesRead = -1; // -1 means read as many as possible

                int result = WNetEnumResource(hEnum, ref entriesRead, buffer, ref bufferSize);

                LogError($"WNetEnumResource returned: {result}, entries: {entriesRead}, bufferSize: {bufferSize}");

                if (result == ERROR_NO_MORE_ITEMS)
                    break;

                // 0xEA is ERROR_MORE_DATA. The call has written the needed size into bufferSize,
                // so the buffer is reallocated at that size and the read is tried once more; a
                // second failure other than "no more items" ends the loop.
                if (result == 0x00EA) // ERROR_MORE_DATA
                {
                    // Need larger buffer
                    Marshal.FreeHGlobal(buffer);
                    buffer = Marshal.AllocHGlobal(bufferSize);
                    entriesRead = -1;
                    int retryResult = WNetEnumResource(hEnum, ref entriesRead, buffer, ref bufferSize);
                    if (retryResult != NO_ERROR && retryResult != ERROR_NO_MORE_ITEMS)
                    {
                        LogError($"WNetEnumResource retry failed: {retryResult}");
                        break;
                    }
                }
                else if (result != NO_ERROR)
                {
                    LogError($"WNetEnumResource failed: {result}");
                    break;
                }

                // Entries lie back to back in the buffer, so the next one starts structSize bytes
                // later; their strings are pointers into the same buffer, which must stay
                // allocated while they are read.
                int structSize = Marshal.SizeOf(typeof(NETRESOURCE));
                IntPtr itemPtr = buffer;

                LogError($"Processing {entriesRead} entries, struct size: {structSize}");

                for (int i = 0; i < entriesRead; i++)
                {
                    // The strings are copied into managed strings here, so the nodes do not depend
                    // on the buffer after this point.
                    NETRESOURCE resource = (NETRESOURCE)Marshal.PtrToStructure(itemPtr, typeof(NETRESOURCE));

                    LogError($"  Resource {i}: DisplayType={resource.dwDisplayType}, RemoteName={resource.lpRemoteName}");

                    // Accept servers, shares and directories that have a remote name
                    if ((resource.dwDisplayType == RESOURCEDISPLAYTYPE_SERVER ||
                         resource.dwDisplayType == RESOURCEDISPLAYTYPE_SHARE ||
                         resource.dwDisplayType == RESOURCEDISPLAYTYPE_DIRECTORY) &&
                        !string.IsNullOrEmpty(resource.lpRemoteName))
                    {
                        // Strip the leading backslashes from the UNC path
                        string displayName = resource.lpRemoteName.Replace(@"\\", "");
                        LogError($"    -> Adding: {displayName}");
                        // Replace removes every double backslash, so "\\server\share" is displayed
                        // as "server\share", while the Tag keeps the full UNC path that
                        // LoadSubdirectories later opens.
                        TreeNode serverNode = new TreeNode(displayName) { Tag = resource.lpRemoteName };
                        serverNode.Nodes.Add("Loading...");
                        networkNode.Nodes.Add(serverNode);
                        count++;
                    }

                    // Move to next entry
                    itemPtr = IntPtr.Add(itemPtr, structSize);
                }
            }

            return count;
        }

        /// <summary>
        /// Clears highlight colors on every node in the tree by walking each top-level node
        /// recursively.
        /// </summary>
        private void ResetTreeViewHighlights()
        {
            foreach (TreeNode treeNode in treeViewFolders.Nodes)
            {
                ResetNodeHighlight(treeNode);
            }
        }

        /// <summary>
        /// Restores the tree's own colors on this node and all of its descendants, including nodes
        /// that are currently collapsed.
        /// </summary>
        private void ResetNodeHighlight(TreeNode node)
        {
            node.BackColor = treeViewFolders.BackColor;
            node.ForeColor = treeViewFolders.ForeColor;
            foreach (TreeNode child in node.Nodes)
            {
                ResetNodeHighlight(child);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

            /// <summary>
            /// Wired to the "Add to Main List" button. Collects the full paths of checked rows
            /// whose file still exists on disk and passes them to the main form as one array, which
            /// can be empty.
            /// </summary>
            private void button1_Click_1(object sender, EventArgs e)
        {
            // Collect full paths of selected files
            List<string> selectedFiles = new List<string>();
            foreach (DataGridViewRow row in dataGridViewFiles.Rows)
            {
                // Only a cell value that is a bool and is true counts as checked; null or other
                // values are skipped.
                if (!row.IsNewRow && row.Cells["colSelected"].Value is bool selected && selected)
                {
                    string fullPath = row.Cells["colFullPath"].Value as string;
                    // The path comes from the hidden colFullPath column; a file deleted since the
                    // listing is silently left out.
                    if (fullPath != null && File.Exists(fullPath))
                    {
                        selectedFiles.Add(fullPath);
                    }
                }
            }

            // Call Form1's method to update the main form's DataGridView
            mainForm.LoadFileList(selectedFiles.ToArray());
        }

        #region Multi Select
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            CheckAll(dataGridViewFiles, "colSelected");
        }

        private void buttonSelectNone_Click(object sender, EventArgs e)
        {
            UncheckAll(dataGridViewFiles, "colSelected");
        }

        private void buttonInvertSelection_Click(object sender, EventArgs e)
        {
            InvertSelection(dataGridViewFiles, "colSelected");
        }

        /// <summary>
        /// Only visible rows are changed; rows hidden in the grid keep their current check state.
        /// </summary>
        private void CheckAll(DataGridView dataGridView, string columnName)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Visible)
                {
                    row.Cells[columnName].Value = true;
                }
            }
        }

        /// <summary>
        /// Like CheckAll, only visible rows are unchecked.
        /// </summary>
        private void UncheckAll(DataGridView dataGridView, string columnName)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Visible)
                {
                    row.Cells[columnName].Value = false;
                }
            }
        }

        private void InvertSelection(DataGridView dataGridView, string columnName)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Visible)
                {
                    // Convert.ToBoolean returns false for null, so a cell with no value becomes
                    // checked.
                    bool isChecked = Convert.ToBoolean(row.Cells[columnName].Value);
                    row.Cells[columnName].Value = !isChecked;
                }
            }
        }

        /// <summary>
        /// Space toggles the checkbox of every selected row; with FullRowSelect this works on whole
        /// rows, and each row is flipped on its own rather than all set to one value.
        /// </summary>
        private void dataGridViewFiles_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                e.Handled = true; // Prevent default DataGridView behavior (e.g., moving to next row)

                foreach (DataGridViewRow row in dataGridViewFiles.SelectedRows)
                {
                    if (row.Cells["colSelected"] is DataGridViewCheckBoxCell checkBoxCell)
                    {
                        // A null value is read as unchecked before it is flipped.
                        bool currentValue = checkBoxCell.Value != null && (bool)checkBoxCell.Value;
                        checkBoxCell.Value = !currentValue; // Toggle the checkbox
                    }
                }
            }
        }


        #endregion

        private void dataGridViewFiles_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Disposes the components container when it exists, then lets the Form base dispose the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires their events, including Load to
        /// TreeViewAdd_Load and button1 to button1_Click_1. colFullPath is hidden and the grid
        /// allows no user-added rows, so every row comes from LoadFiles.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewFolders = new TreeView();
            this.dataGridViewFiles = new DataGridView();
            this.colSelected = new DataGridViewCheckBoxColumn();
            this.colFileName = new DataGridViewTextBoxColumn();
            this.colFullPath = new DataGridViewTextBoxColumn();
            this.btnGoToPath = new Button();
            this.button1 = new Button();
            this.textBoxFilter = new TextBox();
            this.label1 = new Label();
            this.splitContainer1 = new SplitContainer();
            this.buttonInvertSelection = new Button();
            this.buttonSelectNone = new Button();
            this.buttonSelectAll = new Button();
            this.textBoxPath = new ComboBox();
            ((System.ComponentModel.ISupportInitialize)this.dataGridViewFiles).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewFolders
            // 
            this.treeViewFolders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeViewFolders.Location = new Point(0, 1);
            this.treeViewFolders.Name = "treeViewFolders";
            this.treeViewFolders.Size = new Size(302, 539);
            this.treeViewFolders.TabIndex = 0;
            // 
            // dataGridViewFiles
            // 
            this.dataGridViewFiles.AllowDrop = true;
            this.dataGridViewFiles.AllowUserToAddRows = false;
            this.dataGridViewFiles.AllowUserToDeleteRows = false;
            this.dataGridViewFiles.AllowUserToResizeRows = false;
            this.dataGridViewFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridViewFiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewFiles.Columns.AddRange(new DataGridViewColumn[] { this.colSelected, this.colFileName, this.colFullPath });
            this.dataGridViewFiles.Location = new Point(0, 1);
            this.dataGridViewFiles.Name = "dataGridViewFiles";
            this.dataGridViewFiles.RowHeadersVisible = false;
            this.dataGridViewFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewFiles.ShowEditingIcon = false;
            this.dataGridViewFiles.Size = new Size(598, 508);
            this.dataGridViewFiles.TabIndex = 1;
            this.dataGridViewFiles.CellContentClick += new DataGridViewCellEventHandler(this.dataGridViewFiles_CellContentClick);
            this.dataGridViewFiles.KeyDown += new KeyEventHandler(this.dataGridViewFiles_KeyDown);
            // 
            // colSelected
            // 
            this.colSelected.HeaderText = "";
            this.colSelected.Name = "colSelected";
            this.colSelected.Resizable = DataGridViewTriState.True;
            this.colSelected.SortMode = DataGridViewColumnSortMode.Automatic;
            this.colSelected.Width = 30;
            // 
            // colFileName
            // 
            this.colFileName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colFileName.HeaderText = "Filename";
            this.colFileName.Name = "colFileName";
            this.colFileName.ReadOnly = true;
            // 
            // colFullPath
            // 
            this.colFullPath.HeaderText = "Full Path";
            this.colFullPath.Name = "colFullPath";
            this.colFullPath.ReadOnly = true;
            this.colFullPath.Visible = false;
            // 
            // btnGoToPath
            // 
            this.btnGoToPath.Location = new Point(723, 10);
            this.btnGoToPath.Name = "btnGoToPath";
            this.btnGoToPath.Size = new Size(198, 23);
            this.btnGoToPath.TabIndex = 3;
            this.btnGoToPath.Text = "Load";
            this.btnGoToPath.UseVisualStyleBackColor = true;
            this.btnGoToPath.Click += new EventHandler(this.btnGoToPath_Click);
            // 
            // button1
            // 
            this.button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.button1.Location = new Point(473, 516);
            this.button1.Name = "button1";
            this.button1.Size = new Size(126, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "Add to Main List";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click_1);
            // 
            // textBoxFilter
            // 
            this.textBoxFilter.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.textBoxFilter.Location = new Point(351, 517);
            this.textBoxFilter.Name = "textBoxFilter";
            this.textBoxFilter.Size = new Size(118, 23);
            this.textBoxFilter.TabIndex = 5;
            this.textBoxFilter.TextChanged += new EventHandler(this.textBoxFilter_TextChanged);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(286, 520);
            this.label1.Name = "label1";
            this.label1.Size = new Size(59, 15);
            this.label1.TabIndex = 6;
            this.label1.Text = "Filter Files";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer1.Location = new Point(9, 39);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeViewFolders);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.buttonInvertSelection);
            this.splitContainer1.Panel2.Controls.Add(this.buttonSelectNone);
            this.splitContainer1.Panel2.Controls.Add(this.buttonSelectAll);
            this.splitContainer1.Panel2.Controls.Add(this.dataGridViewFiles);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxFilter);
            this.splitContainer1.Panel2.Controls.Add(this.button1);
            this.splitContainer1.Size = new Size(912, 543);
            this.splitContainer1.SplitterDistance = 304;
            this.splitContainer1.TabIndex = 7;
            // 
            // buttonInvertSelection
            // 
            this.buttonInvertSelection.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonInvertSelection.AutoSize = true;
            this.buttonInvertSelection.Location = new Point(166, 515);
            this.buttonInvertSelection.Name = "buttonInvertSelection";
            this.buttonInvertSelection.Size = new Size(98, 25);
            this.buttonInvertSelection.TabIndex = 55;
            this.buttonInvertSelection.Text = "Invert Selection";
            this.buttonInvertSelection.UseVisualStyleBackColor = true;
            this.buttonInvertSelection.Click += new EventHandler(this.buttonInvertSelection_Click);
            // 
            // buttonSelectNone
            // 
            this.buttonSelectNone.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonSelectNone.AutoSize = true;
            this.buttonSelectNone.Location = new Point(82, 515);
            this.buttonSelectNone.Name = "buttonSelectNone";
            this.buttonSelectNone.Size = new Size(80, 25);
            this.buttonSelectNone.TabIndex = 54;
            this.buttonSelectNone.Text = "Select None";
            this.buttonSelectNone.UseVisualStyleBackColor = true;
            this.buttonSelectNone.Click += new EventHandler(this.buttonSelectNone_Click);
            // 
            // buttonSelectAll
            // 
            this.buttonSelectAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonSelectAll.Location = new Point(1, 515);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new Size(75, 25);
            this.buttonSelectAll.TabIndex = 53;
            this.buttonSelectAll.Text = "Select All";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new EventHandler(this.buttonSelectAll_Click);
            // 
            // textBoxPath
            // 
            this.textBoxPath.FormattingEnabled = true;
            this.textBoxPath.Location = new Point(9, 10);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.Size = new Size(708, 23);
            this.textBoxPath.TabIndex = 8;
            this.textBoxPath.KeyDown += new KeyEventHandler(this.textBoxPath_KeyDown);
            // 
            // TreeViewAdd
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(930, 590);
            this.Controls.Add(this.textBoxPath);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.btnGoToPath);
            this.Name = "TreeViewAdd";
            this.Text = "Add File to list";
            this.Load += new EventHandler(this.TreeViewAdd_Load);
            ((System.ComponentModel.ISupportInitialize)this.dataGridViewFiles).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
