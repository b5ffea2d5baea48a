/*
 * Lets the user pick a folder from a tree of the file system, or type one. The tree opens on the
 * starting folder and reads each folder's subfolders only when it is expanded. OK accepts an
 * existing folder, or creates a typed folder that does not exist yet when the caller allows it;
 * the chosen folder is handed back with a trailing separator, like the program's own paths.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Folder picker form; read <see cref="SelectedPath"/> after an OK result.
    /// </summary>
    public class SelectFolderDialog : FormTemplate
    {
        internal Label DescriptionLabel;
        internal TreeView FolderTreeView;
        internal TextBox PathTextBox;
        internal Button OKButton;
        internal Button Cancel_Button;

        /// <summary>
        /// The chosen folder, ending with a directory separator; set when the dialog closes with
        /// OK.
        /// </summary>
        public string SelectedPath { get; private set; }

        /// <summary>
        /// When true, OK on a typed folder that does not exist creates it.
        /// </summary>
        private bool AllowNewFolder { get; }

        /// <summary>
        /// Opens the tree on <paramref name="initialPath"/> (when it exists) under the caption
        /// <paramref name="description"/>.
        /// </summary>
        public SelectFolderDialog(string initialPath, string description, bool allowNewFolder)
        {
            this.InitializeComponent();
            this.AllowNewFolder = allowNewFolder;
            this.Text = description;
            this.DescriptionLabel.Text = description;
            this.SelectedPath = initialPath;
            this.PathTextBox.Text = initialPath;

            foreach (string drive in Directory.GetLogicalDrives())
            {
                this.FolderTreeView.Nodes.Add(NewFolderNode(drive, drive));
            }
            if (!string.IsNullOrEmpty(initialPath) && Directory.Exists(initialPath))
            {
                this.ShowFolder(Path.GetFullPath(initialPath));
            }
        }

        /// <summary>
        /// Builds the controls: the description, the folder tree, the path box and the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.DescriptionLabel = new Label();
            this.FolderTreeView = new TreeView();
            this.PathTextBox = new TextBox();
            this.OKButton = new Button();
            this.Cancel_Button = new Button();
            this.SuspendLayout();

            //DescriptionLabel
            this.DescriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.DescriptionLabel.Location = new Point(12, 9);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new Size(360, 18);

            //FolderTreeView
            this.FolderTreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.FolderTreeView.HideSelection = false;
            this.FolderTreeView.Location = new Point(12, 30);
            this.FolderTreeView.Name = "FolderTreeView";
            this.FolderTreeView.Size = new Size(360, 300);
            this.FolderTreeView.TabIndex = 0;
            this.FolderTreeView.BeforeExpand += this.FolderTreeView_BeforeExpand;
            this.FolderTreeView.AfterSelect += this.FolderTreeView_AfterSelect;

            //PathTextBox
            this.PathTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.PathTextBox.Location = new Point(12, 336);
            this.PathTextBox.Name = "PathTextBox";
            this.PathTextBox.Size = new Size(360, 20);
            this.PathTextBox.TabIndex = 1;

            //OKButton
            this.OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OKButton.Location = new Point(200, 364);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(83, 23);
            this.OKButton.TabIndex = 2;
            this.OKButton.Text = "&OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += this.OKButton_Click;

            //Cancel_Button
            this.Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Cancel_Button.DialogResult = DialogResult.Cancel;
            this.Cancel_Button.Location = new Point(289, 364);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(83, 23);
            this.Cancel_Button.TabIndex = 3;
            this.Cancel_Button.Text = "&Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;

            //SelectFolderDialog
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new Size(384, 399);
            this.Controls.Add(this.DescriptionLabel);
            this.Controls.Add(this.FolderTreeView);
            this.Controls.Add(this.PathTextBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.Cancel_Button);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 300);
            this.Name = "SelectFolderDialog";
            this.ShowInTaskbar = false;
            this.Shown += (_, _) => this.FolderTreeView.SelectedNode?.EnsureVisible();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Relabels the buttons.
        /// </summary>
        protected override void ApplyTranslations()
        {
            this.OKButton.Text = Resources.OK1;
            this.Cancel_Button.Text = Resources.Cancel1;
        }

        /// <summary>
        /// A tree node for one folder; it holds a placeholder child until it is first expanded,
        /// so it shows an expand mark.
        /// </summary>
        private static TreeNode NewFolderNode(string text, string fullPath)
        {
            TreeNode node = new TreeNode(text) { Tag = fullPath };
            node.Nodes.Add(new TreeNode());
            return node;
        }

        /// <summary>
        /// Fills a folder node before it opens.
        /// </summary>
        private void FolderTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            LoadSubfolders(e.Node);
        }

        /// <summary>
        /// Replaces a node's placeholder with its folder's subfolders, in name order; a folder
        /// that cannot be read shows none.
        /// </summary>
        private static void LoadSubfolders(TreeNode node)
        {
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
            {
                node.Nodes.Clear();
                try
                {
                    foreach (string folder in Directory.GetDirectories((string)node.Tag).OrderBy(f => f, StringComparer.CurrentCultureIgnoreCase))
                    {
                        node.Nodes.Add(NewFolderNode(Path.GetFileName(folder), folder));
                    }
                }
                catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException)
                {
                    //Unreadable folder: leave it without children
                }
            }
        }

        /// <summary>
        /// Copies the selected folder into the path box.
        /// </summary>
        private void FolderTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.PathTextBox.Text = (string)e.Node.Tag;
        }

        /// <summary>
        /// Expands the tree down to <paramref name="fullPath"/> and selects its node.
        /// </summary>
        private void ShowFolder(string fullPath)
        {
            TreeNodeCollection nodes = this.FolderTreeView.Nodes;
            TreeNode found = null;
            while (true)
            {
                TreeNode next = nodes.Cast<TreeNode>().Where(n => n.Tag != null && IsSameOrParent((string)n.Tag, fullPath))
                                                      .OrderByDescending(n => ((string)n.Tag).Length).FirstOrDefault();
                if (next == null) { break; }
                found = next;
                if (IsSameFolder((string)next.Tag, fullPath)) { break; }
                LoadSubfolders(next);
                next.Expand();
                nodes = next.Nodes;
            }
            if (found != null) { this.FolderTreeView.SelectedNode = found; }
            this.PathTextBox.Text = fullPath;
        }

        /// <summary>
        /// True when <paramref name="folder"/> is <paramref name="path"/> or one of its parents.
        /// </summary>
        private static bool IsSameOrParent(string folder, string path)
        {
            string parent = WithTrailingSeparator(folder);
            return IsSameFolder(folder, path) || path.StartsWith(parent, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compares two folder paths, ignoring a trailing separator and letter case.
        /// </summary>
        private static bool IsSameFolder(string a, string b)
        {
            return string.Equals(WithTrailingSeparator(a), WithTrailingSeparator(b), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The folder path with exactly one trailing directory separator.
        /// </summary>
        private static string WithTrailingSeparator(string folder)
        {
            return folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Accepts the typed or selected folder: an existing one, or a new one when allowed, which
        /// is created; anything else asks the user to enter it again.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            string path = this.PathTextBox.Text.Trim();
            try
            {
                if (path.Length > 0 && !Directory.Exists(path) && this.AllowNewFolder && Path.IsPathRooted(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException || ex is ArgumentException || ex is NotSupportedException)
            {
                //Not creatable: reported below as not valid
            }
            if (path.Length == 0 || !Directory.Exists(path))
            {
                MessageBox.Show(this, Resources.ThisIsNotAValidFileName + "\r\n" + Resources.PleaseReEnter, this.Text, MessageBoxButtons.OK);
                return;
            }
            this.SelectedPath = WithTrailingSeparator(Path.GetFullPath(path));
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
