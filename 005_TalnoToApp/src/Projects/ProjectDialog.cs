using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TalnoTo.App.Settings;
using TalnoTo.CommonCode;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// Creates a project or edits one: name, description, favourite mark and icon, and for a new
    /// project the folder it goes into (by default a folder named after it in the projects folder
    /// of the settings).
    /// </summary>
    public class ProjectDialog : XtraForm
    {
        private readonly ProjectService service;
        private readonly ProjectInfo existing;
        private readonly TextEdit nameEdit;
        private readonly MemoEdit descriptionEdit;
        private readonly TextEdit folderEdit;
        private readonly SimpleButton browseButton;
        private readonly CheckEdit favoriteCheck;
        private readonly PictureBox iconBox;
        private readonly SimpleButton iconButton;
        private readonly SimpleButton clearIconButton;
        private readonly LabelControl errorLabel;
        private readonly SimpleButton okButton;
        private readonly SimpleButton cancelButton;
        private readonly string parentFolder;
        private bool folderEdited;
        private bool settingFolder;

        /// <param name="existing">The project to edit, or null for a new one.</param>
        public ProjectDialog(ProjectService service, ProjectInfo existing)
        {
            this.service = service;
            this.existing = existing;
            parentFolder = ProjectManagerSettings.Current.DefaultParentFolder;

            var nameLabel = new LabelControl { Text = "Name:", Location = new Point(16, 19) };
            nameEdit = new TextEdit { Name = "nameEdit", Location = new Point(120, 16), Size = new Size(380, 20), TabIndex = 0 };
            nameEdit.TextChanged += (sender, e) => SuggestFolder();
            var descriptionLabel = new LabelControl { Text = "Description:", Location = new Point(16, 51) };
            descriptionEdit = new MemoEdit { Name = "descriptionEdit", Location = new Point(120, 48), Size = new Size(380, 60), TabIndex = 1 };
            var folderLabel = new LabelControl { Text = "Folder:", Location = new Point(16, 123) };
            folderEdit = new TextEdit { Name = "folderEdit", Location = new Point(120, 120), Size = new Size(346, 20), TabIndex = 2 };
            folderEdit.TextChanged += (sender, e) => { if (!settingFolder) folderEdited = true; };
            browseButton = new SimpleButton { Name = "browseButton", Text = "...", Location = new Point(472, 118), Size = new Size(28, 24), TabIndex = 3 };
            browseButton.Click += (sender, e) => BrowseFolder();
            favoriteCheck = new CheckEdit { Name = "favoriteCheck", Text = "Favourite (shown first on the speed dial)", Location = new Point(118, 150), Size = new Size(380, 20), TabIndex = 4 };
            var iconLabel = new LabelControl { Text = "Icon:", Location = new Point(16, 185) };
            iconBox = new PictureBox { Name = "iconBox", Location = new Point(120, 182), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
            iconButton = new SimpleButton { Name = "iconButton", Text = "Choose...", Location = new Point(180, 182), Size = new Size(90, 24), TabIndex = 5 };
            iconButton.Click += (sender, e) => ChooseIcon();
            clearIconButton = new SimpleButton { Name = "clearIconButton", Text = "No icon", Location = new Point(276, 182), Size = new Size(90, 24), TabIndex = 6 };
            clearIconButton.Click += (sender, e) => ClearIcon();
            errorLabel = new LabelControl { Name = "errorLabel", Location = new Point(16, 244), ForeColor = Color.Firebrick, AutoSize = false, Size = new Size(484, 18) };
            okButton = new SimpleButton { Name = "okButton", Text = "OK", Location = new Point(340, 270), Size = new Size(75, 26), TabIndex = 7 };
            okButton.Click += (sender, e) => Save();
            cancelButton = new SimpleButton { Name = "cancelButton", Text = "Cancel", Location = new Point(425, 270), Size = new Size(75, 26), TabIndex = 8, DialogResult = DialogResult.Cancel };

            SuspendLayout();
            Controls.AddRange(new Control[] { nameLabel, nameEdit, descriptionLabel, descriptionEdit, folderLabel, folderEdit, browseButton, favoriteCheck, iconLabel, iconBox, iconButton, clearIconButton, errorLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            AutoScaleDimensions = new SizeF(96f, 96f);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(516, 310);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ProjectDialog";
            ResumeLayout(false);

            if (existing == null)
            {
                Text = "New project";
                SuggestFolder();
            }
            else
            {
                Text = "Edit project - " + existing.Name;
                nameEdit.Text = existing.Name;
                descriptionEdit.Text = existing.Description;
                favoriteCheck.Checked = existing.IsFavorite;
                settingFolder = true;
                folderEdit.Text = existing.FolderPath;
                settingFolder = false;
                folderEdit.Enabled = browseButton.Enabled = false;   // a project does not move from here
                iconBox.Image = LoadImage(string.IsNullOrEmpty(existing.IconFile) ? null : Path.Combine(existing.FolderPath, existing.IconFile));
            }
        }

        public string ProjectName => nameEdit.Text.Trim();

        public string Description => descriptionEdit.Text;

        public string FolderPath => folderEdit.Text.Trim();

        public bool IsFavorite => favoriteCheck.Checked;

        /// <summary>The image chosen for the icon, or null when the icon is left as it is.</summary>
        public string IconSourcePath { get; private set; }

        /// <summary>True when the icon is to be removed.</summary>
        public bool IconCleared { get; private set; }

        /// <summary>Why the entries cannot be saved, or null when they can.</summary>
        internal string Problem()
        {
            if (ProjectName.Length == 0)
            {
                return "Enter a name for the project.";
            }
            if (existing != null)
            {
                return null;
            }
            if (FolderPath.Length == 0)
            {
                return "Choose the folder the project is kept in.";
            }
            try
            {
                Path.GetFullPath(FolderPath);
            }
            catch (Exception)
            {
                return "The folder is not a valid path.";
            }
            return service.Store.IsProjectFolder(FolderPath) ? "That folder already holds a project." : null;
        }

        private void Save()
        {
            string problem = Problem();
            errorLabel.Text = problem ?? string.Empty;
            if (problem == null)
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>While the folder has not been typed, it follows the name.</summary>
        private void SuggestFolder()
        {
            if (existing != null || folderEdited)
            {
                return;
            }
            settingFolder = true;
            folderEdit.Text = ProjectName.Length == 0 ? parentFolder : Path.Combine(parentFolder, FolderNameRule.Sanitize(ProjectName));
            settingFolder = false;
        }

        private void BrowseFolder()
        {
            using (var dialog = new FolderBrowserDialog { Description = "The folder of the project", SelectedPath = Directory.Exists(FolderPath) ? FolderPath : parentFolder })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    folderEdit.Text = dialog.SelectedPath;
                }
            }
        }

        private void ChooseIcon()
        {
            using (var dialog = new OpenFileDialog { Title = "Icon of the project", Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.ico|All files|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                Image image = LoadImage(dialog.FileName);
                if (image == null)
                {
                    errorLabel.Text = "That file is not an image that can be read.";
                    return;
                }
                iconBox.Image = image;
                IconSourcePath = dialog.FileName;
                IconCleared = false;
            }
        }

        private void ClearIcon()
        {
            iconBox.Image = null;
            IconSourcePath = null;
            IconCleared = true;
        }

        private static Image LoadImage(string path)
        {
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                using (var source = Image.FromStream(stream))
                {
                    return new Bitmap(source);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
