extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DradeZa;
using DradeZa.Tags;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Tests.Framework;
using Mirilix.Windows.Tabs.PageSet;
using revu100::Mirilix.Windows.AutoMark;
using revu100::Mirilix.Windows.Dialogs.Tags;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The add-tags run of a page set (AddTagsProgressDialog.TagPages): each page's tag of a field
    // read from the field's region of the page.
    [Collection("Redline.Core")]
    public class AddTagsJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-addtags-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public AddTagsJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A set over a sheet whose title block reads "SHEET A-101" and whose body reads "NOTES":
        /// the run tags the page's edits with the sheet number read from the title block's region,
        /// and the set's discipline generator adds the discipline "A" from it.
        /// </summary>
        [Fact]
        public void TagPagesTagsThePageWithTheSheetNumberOfItsRegion()
        {
            // The text is set in a Type 3 font, whose glyphs stand in the file (as in ApplyRedactionsJobs).
            string content = "BT /F1 20 Tf 250 40 Td (SHEET A-101) Tj ET BT /F1 20 Tf 50 200 Td (NOTES) Tj ET";
            string path = SamplePdf.Write(Path.Combine(m_sDir, "sheet.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type3 /FontBBox [0 0 500 700] /FontMatrix [0.001 0 0 0.001 0 0] /Resources << >>"
                    + " /FirstChar 32 /LastChar 84 /Widths [" + string.Join(" ", Enumerable.Repeat("600", 53)) + "]"
                    + " /Encoding << /Type /Encoding /Differences [32 /space 45 /hyphen 48 /zero /one 65 /A 69 /E 72 /H 78 /N /O 83 /S /T] >>"
                    + " /CharProcs << /space 6 0 R /hyphen 6 0 R /zero 6 0 R /one 6 0 R /A 6 0 R /E 6 0 R /H 6 0 R /N 6 0 R /O 6 0 R /S 6 0 R /T 6 0 R >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Length 37 >>\nstream\n600 0 0 0 500 700 d1 0 0 500 700 re f\nendstream",
            });
            // A set without categories (the automatic ones ask for a template file), its documents
            // as its add-files worker takes them in (its progress dialog's modal loop does not
            // close under Mono), then its layout of their pages.
            WinPreferences.CategoriesEnum categories = WinPreferences.Keg.PageSetCategoriesDefaultMode;
            WinPreferences.Keg.PageSetCategoriesDefaultMode = WinPreferences.CategoriesEnum.Off;
            var set = new PageSetBEXFile(null);
            WinPreferences.Keg.PageSetCategoriesDefaultMode = categories;
            var documents = (List<PageSetDocument>)typeof(PageSetBEXFile).GetField("mPageSetDocuments", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(set);
            documents.Add(new PageSetDocument(set, m_oHost.Load(path).Document, path));
            Internals.Call(set, "UpdateThumbnailLayout", false);
            PageSetItem item = set.PageSetItemList.Single();
            Page page = item.GetPage(false);
            set.TagFieldMgr.AddTagGenerator(WinPreferences.TagGeneratorsEnum.Discipline);

            var field = new TagField(TagId.SheetNumber);
            var regions = new TagRegionCollection();
            regions.GetRegionsByKey(field.Key, true).Add(new TagRegion(new BBRectangleF(240, 30, 160, 40), page));
            var edits = new List<TagEdits> { new TagEdits(item) };
            var run = new AddTagsProgressDialog(set, edits, regions, null, new AutomarkUtil.RegionManager(p => { }));

            Tuple<AddTagsProgressDialog.ProgressResult, int> result = run.TagPages(field, 0, DialogAddTag.SkipTypeEnum.None);

            Assert.Equal(AddTagsProgressDialog.ProgressResult.Complete, result.Item1);
            Assert.Equal(1, result.Item2);
            Assert.Equal("A-101", edits[0].Tags.Single(t => t.ID == TagId.SheetNumber).ToString());
            Assert.Equal("A", edits[0].Tags.Single(t => t.ID == TagId.Discipline).ToString());
            Assert.True(edits[0].IsTagDirty(field.Key));
        }

        /// <summary>
        /// A run resumed with the skip-tag choice on the first of two items passes over it: the
        /// forced automark of the second item finds no region for the field, so the run stops
        /// there, at index 1.
        /// </summary>
        [Fact]
        public void TagPagesWithSkipTagPassesOverTheCurrentItem()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "sheet.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            });
            WinPreferences.CategoriesEnum categories = WinPreferences.Keg.PageSetCategoriesDefaultMode;
            WinPreferences.Keg.PageSetCategoriesDefaultMode = WinPreferences.CategoriesEnum.Off;
            var set = new PageSetBEXFile(null);
            WinPreferences.Keg.PageSetCategoriesDefaultMode = categories;
            var documents = (List<PageSetDocument>)typeof(PageSetBEXFile).GetField("mPageSetDocuments", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(set);
            documents.Add(new PageSetDocument(set, m_oHost.Load(path).Document, path));
            Internals.Call(set, "UpdateThumbnailLayout", false);
            PageSetItem item = set.PageSetItemList.Single();
            var edits = new List<TagEdits> { new TagEdits(item), new TagEdits(item) };
            var run = new AddTagsProgressDialog(set, edits, new TagRegionCollection(), null, new AutomarkUtil.RegionManager(p => { }));

            Tuple<AddTagsProgressDialog.ProgressResult, int> result = run.TagPages(new TagField(TagId.SheetNumber), 0, DialogAddTag.SkipTypeEnum.SkipTag, true);

            Assert.Equal(AddTagsProgressDialog.ProgressResult.NotDone, result.Item1);
            Assert.Equal(1, result.Item2);
        }
    }
}
