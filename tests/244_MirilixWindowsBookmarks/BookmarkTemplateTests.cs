using System.Drawing;
using System.IO;
using System.Linq;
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
    }
}
