using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Tests.Framework;
using Mirilix.Windows.Bookmarks;
using Mirilix.Windows.Bookmarks.Template;
using Xunit;

namespace Mirilix.Tests.Part244
{
    using Redline = Mirilix.Framework.Redline;
    using TextMode = BookmarkTemplateChild.BookmarkTemplateTextMode;

    [Collection("Redline.Core")]
    public class BookmarkTemplateTests
    {
        private static string ConfigurationPath
        {
            get
            {
                Assert.NotNull(RedlineContainer.Host);
                string path = Redline.Core.Container.ConfigurationPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// A bookmark structure made in the program is written under the configuration folder (its
        /// path kept relative) and read back with its tree, its dynamic entries and its title.
        /// </summary>
        [Fact]
        public void ATemplateSavedUnderTheConfigurationFolderLoadsBack()
        {
            string relative = Path.Combine("t244", "PlanSet.xml");
            string full = Path.Combine(ConfigurationPath, relative);
            if (File.Exists(full))
                File.Delete(full);

            var template = new BookmarkTemplate("Plan Set", relative);
            BookmarkTemplateChild architectural = template.Root.Add();
            architectural.Name = "Architectural";
            BookmarkTemplateChild sheet = architectural.Add();
            sheet.Name = "Sheet";
            sheet.Mode = TextMode.Dynamic;
            template.Root.Add().Name = "Structural";
            Assert.True(template.IsPathRelative);
            Assert.Equal(full, template.FullPath);

            template.Save();
            Assert.False(template.Dirty);
            Assert.True(File.Exists(full));

            var loaded = new BookmarkTemplate(relative);
            Assert.True(loaded.Loaded);
            Assert.False(loaded.Dirty);
            Assert.Equal("Plan Set", loaded.Title);
            Assert.Equal(new[] { "Architectural", "Structural" }, loaded.Root.Select(c => c.Name));
            BookmarkTemplateChild loadedSheet = loaded.Root[0].Single();
            Assert.Equal("Sheet", loadedSheet.Name);
            Assert.Equal(TextMode.Dynamic, loadedSheet.Mode);
            Assert.Equal(TextMode.Fixed, loaded.Root[1].Mode);
            Assert.Same(loaded.Root[0], loadedSheet.Parent);

            loaded.SetRelativePath(false);
            Assert.Equal(full, loaded.FilePath);
            Assert.False(loaded.IsPathRelative);
            Assert.Equal("t244/PlanSet.xml", loaded.RelativePath.Replace('\\', '/'));
        }

        /// <summary>
        /// Files written by hand may hold angle brackets inside quoted names: they are read as text.
        /// A missing file leaves the template unloaded.
        /// </summary>
        [Fact]
        public void AngleBracketsInQuotedNamesAreReadAsText()
        {
            string relative = Path.Combine("t244", "Brackets.xml");
            string full = Path.Combine(ConfigurationPath, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, "<root title=\"Levels <1-3>\"><bookmark dname=\"Level <1>\" manual=\"1\"><bookmark dname=\"a>b\" manual=\"0\"/></bookmark></root>");

            var loaded = new BookmarkTemplate(relative);
            Assert.True(loaded.Loaded);
            Assert.Equal("Levels <1-3>", loaded.Title);
            Assert.Equal("Level <1>", loaded.Root[0].Name);
            Assert.Equal(TextMode.Dynamic, loaded.Root[0].Mode);
            Assert.Equal("a>b", loaded.Root[0][0].Name);

            var missing = new BookmarkTemplate(Path.Combine("t244", "Missing.xml"));
            Assert.False(missing.Loaded);
            Assert.Null(missing.Root);
            Assert.Equal("Missing", missing.Title);
        }

        /// <summary>
        /// A save that fails part way (here a template whose file was missing, so it has no tree) warns,
        /// keeps the template dirty and leaves the file free for the next attempt.
        /// </summary>
        [Fact]
        public void AFailedSaveWarnsAndLeavesTheFileUnlocked()
        {
            string relative = Path.Combine("t244", "Failed.xml");
            string full = Path.Combine(ConfigurationPath, relative);
            if (File.Exists(full))
                File.Delete(full);
            var template = new BookmarkTemplate(relative);
            Assert.Null(template.Root);
            template.Dirty = true;

            var messages = new List<string>();
            HandlerErrMessage intercept = (kind, text) => messages.Add(text);
            Redline.Core.InterceptDialogMessages += intercept;
            try
            {
                template.Save();
            }
            finally
            {
                Redline.Core.InterceptDialogMessages -= intercept;
            }
            Assert.Single(messages);
            Assert.True(template.Dirty);
            using (new FileStream(full, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
        }
        private static T Field<T>(DialogEditBookmarkTemplate pDialog, string pName)
        {
            for (var type = pDialog.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(pName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(pDialog);
            }
            throw new MissingFieldException(pName);
        }

        private static BookmarkTemplate SavedTemplate(string pRelative)
        {
            string full = Path.Combine(ConfigurationPath, pRelative);
            if (File.Exists(full))
                File.Delete(full);
            var template = new BookmarkTemplate("Plan Set", pRelative);
            BookmarkTemplateChild architectural = template.Root.Add();
            architectural.Name = "Architectural";
            architectural.Add().Name = "Sheet";
            template.Root.Add().Name = "Structural";
            template.Save();
            return template;
        }

        /// <summary>
        /// The structure editor shows the template's tree; moving an entry up, making one dynamic,
        /// renaming the structure and pressing OK write the file.
        /// </summary>
        [Fact]
        public void TheStructureEditorWritesItsChangesOnOK()
        {
            string relative = Path.Combine("t244", "Editor.xml");
            BookmarkTemplate template = SavedTemplate(relative);

            using (var dialog = new DialogEditBookmarkTemplate(template))
            {
                dialog.Show();
                Application.DoEvents();
                var tree = Field<TreeView>(dialog, "treeView");
                Assert.Equal(new[] { "Architectural", "Structural" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Sheet", tree.Nodes[0].Nodes[0].Text);
                Assert.Equal("Plan Set", Field<TextBox>(dialog, "textBoxTitle").Text);
                Assert.True(Field<CheckBox>(dialog, "checkBoxRelativePath").Checked);

                var up = Field<Button>(dialog, "buttonUp");
                tree.SelectedNode = tree.Nodes[0];
                Assert.False(up.Enabled);
                tree.SelectedNode = tree.Nodes[1];
                Assert.True(up.Enabled);
                up.PerformClick();
                Assert.Equal(new[] { "Structural", "Architectural" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Same(tree.Nodes[0], tree.SelectedNode);

                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                Field<CheckBox>(dialog, "checkBoxDynamic").Checked = true;
                Field<TextBox>(dialog, "textBoxTitle").Text = "Plan Set 2";
                Field<Button>(dialog, "buttonOK").PerformClick();
                Assert.False(template.Dirty);
            }

            var loaded = new BookmarkTemplate(relative);
            Assert.Equal("Plan Set 2", loaded.Title);
            Assert.Equal(new[] { "Structural", "Architectural" }, loaded.Root.Select(c => c.Name));
            Assert.Equal(TextMode.Dynamic, loaded.Root[1][0].Mode);
            Assert.Equal(TextMode.Fixed, loaded.Root[0].Mode);
        }

        /// <summary>
        /// The editor changes the template as the user works; Cancel reads the file again, so a
        /// deleted entry comes back.
        /// </summary>
        [Fact]
        public void CancelInTheStructureEditorRestoresTheSavedTree()
        {
            string relative = Path.Combine("t244", "Cancel.xml");
            BookmarkTemplate template = SavedTemplate(relative);

            using (var dialog = new DialogEditBookmarkTemplate(template))
            {
                dialog.Show();
                Application.DoEvents();
                var tree = Field<TreeView>(dialog, "treeView");
                tree.SelectedNode = tree.Nodes[0];
                Field<Button>(dialog, "buttonDelete").PerformClick();
                Assert.Equal(new[] { "Structural" }, template.Root.Select(c => c.Name));
                Assert.Single(tree.Nodes);

                Field<Button>(dialog, "buttonCancel").PerformClick();
            }

            Assert.Equal(new[] { "Architectural", "Structural" }, template.Root.Select(c => c.Name));
            Assert.Equal("Sheet", template.Root[0][0].Name);
        }
    }
}
