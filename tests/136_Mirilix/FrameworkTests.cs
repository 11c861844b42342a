using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs.PageSets;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // Jobs of Mirilix.Framework (136) among what compiles: the open-actions parameter parser, the SharePoint
    // browse/version list sorts, the spell dictionary folder rules and the tab-set dialog's apply/OK handling.
    public class FrameworkTests
    {
        private static readonly Assembly Fw = typeof(DialogTabSet).Assembly;
        private const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static List<string> ParseOpen(string data, bool fromUrl)
        {
            object p = Activator.CreateInstance(Fw.GetType("Mirilix.Framework.Support.OpenParameters.OpenParameterParser", true),
                Any, null, new object[] { data, fromUrl }, null);
            Internals.Call(p, "Parse");
            return ((IEnumerable)p).Cast<object>().Select(o => o.ToString()).ToList();
        }

        [Fact]
        public void Open_parameters_are_split_into_key_value_pairs()
        {
            // From a command line the data ends with "=OpenActions" (any case), which is cut off first.
            Assert.Equal(new[] { "page=3", "zoom=50" }, ParseOpen("page=3&zoom=50=OpenActions", false));
            // From a URL no suffix is needed; a trailing '&' adds nothing.
            Assert.Equal(new[] { "page=3", "nameddest=Intro" }, ParseOpen("page=3&nameddest=Intro&", true));
        }

        [Fact]
        public void Missing_file_has_no_last_write_time()
        {
            string path = Path.Combine(Path.GetTempPath(), "t136-resource-" + Guid.NewGuid().ToString("N") + ".btx");
            Assert.False(Mirilix.Framework.Support.FileResourceManager.TryGetLastWriteTimeUtc(path, out long ticks, out var status));
            Assert.Equal(-1, ticks);
            Assert.Equal(Mirilix.Framework.Support.FileResourceManager.FileResourceStatusEnum.Failure, status);
        }

        [Fact]
        public void Open_parameters_reject_missing_suffix_key_or_value()
        {
            Assert.Equal("Missing =OpenActions", Assert.ThrowsAny<Exception>(() => ParseOpen("page=3", false)).Message);
            Assert.Equal("Missing Value", Assert.ThrowsAny<Exception>(() => ParseOpen("a=&b=1", true)).Message);
            Assert.Equal("Missing Key", Assert.ThrowsAny<Exception>(() => ParseOpen("=1", true)).Message);
        }

        private static ListViewItem BrowseItem(string name, bool folder, string size)
        {
            var item = (ListViewItem)Activator.CreateInstance(Fw.GetType("Mirilix.Framework.DMS.DMSDialogs.SharePointBrowseItem", true), true);
            item.Text = name;
            item.SubItems.Add(""); item.SubItems.Add(""); item.SubItems.Add(size); item.SubItems.Add("");
            item.GetType().GetField("IsFolder").SetValue(item, folder);
            return item;
        }

        private static void SortBy(string how)
        {
            Type t = Fw.GetType("Mirilix.Framework.DMS.DMSDialogs.SharePointBrowseItem", true);
            t.GetField("SortBy", Any).SetValue(null, Enum.Parse(t.GetNestedType("SpSortByEnum"), how));
        }

        [Fact]
        public void SharePoint_browse_list_sorts_folders_and_sizes_with_stable_ties()
        {
            var zfolder = BrowseItem("Z", true, "");
            var afile = BrowseItem("a.pdf", false, "1,234 KB");
            var bfile = BrowseItem("b.pdf", false, "999 KB");
            var afile2 = BrowseItem("a.pdf", false, "1,234 KB");
            var list = new List<ListViewItem> { bfile, afile2, afile, zfolder };

            SortBy("Name");
            list.Sort((x, y) => ((IComparable)x).CompareTo(y));
            // Folders come first by name; equal names keep creation order.
            Assert.Equal(new[] { zfolder, afile, afile2, bfile }, list);

            SortBy("Size");
            list.Sort((x, y) => ((IComparable)x).CompareTo(y));
            // Folders sort below every file size; "1,234 KB" is read back as 1234, above 999.
            Assert.Equal(new[] { zfolder, bfile, afile, afile2 }, list);

            Assert.Throws<ArgumentException>(() => ((IComparable)afile).CompareTo("a.pdf"));
        }

        [Fact]
        public void SharePoint_version_list_sorts_by_created_date_then_creation_order()
        {
            Type t = Fw.GetType("Mirilix.Framework.DMS.DMSDialogs.SharePointVersionItem", true);
            Func<string, string, ListViewItem> make = (ver, created) =>
            {
                var v = (ListViewItem)Activator.CreateInstance(t, true);
                v.Text = ver; v.SubItems.Add(created);
                return v;
            };
            string d1 = new DateTime(2020, 1, 2).ToString(CultureInfo.CurrentCulture);
            string d2 = new DateTime(2021, 5, 6).ToString(CultureInfo.CurrentCulture);
            var late = make("2.0", d2);
            var early = make("1.0", d1);
            var bad1 = make("3.0", "not a date");
            var bad2 = make("4.0", "not a date");
            var list = new List<ListViewItem> { late, early };
            list.Sort((x, y) => ((IComparable)x).CompareTo(y));
            Assert.Equal(new[] { early, late }, list);
            // A date that does not parse compares equal, so creation order decides.
            Assert.True(((IComparable)bad2).CompareTo(bad1) > 0);
            Assert.True(((IComparable)bad1).CompareTo(bad2) < 0);
        }

        private static object Dictionary(string path, string culture)
        {
            Type t = Fw.GetType("Mirilix.Framework.Support.SpellCheck.SpellDictionary", true);
            try { return Activator.CreateInstance(t, Any, null, new object[] { new CultureInfo(culture), path }, null); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Fact]
        public void Spell_dictionary_folder_needs_exactly_one_aff_and_one_dic()
        {
            string dir = Path.Combine(Path.GetTempPath(), "t136-spell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "en_US.aff"), "SET UTF-8\n");
                Assert.Equal("There must be one .dic file", Assert.ThrowsAny<Exception>(() => Dictionary(dir, "en-US")).Message);

                File.WriteAllText(Path.Combine(dir, "en_US.dic"), "1\nhello\n");
                object d = Dictionary(dir, "en-US");
                Assert.Equal("en-us", d.GetType().GetProperty("Name").GetValue(d));
                Assert.Equal(Path.Combine(dir, "en_US.dic"), d.GetType().GetProperty("DictPath").GetValue(d));

                File.WriteAllText(Path.Combine(dir, "extra.aff"), "");
                Assert.Equal("There must be one .aff file", Assert.ThrowsAny<Exception>(() => Dictionary(dir, "en-US")).Message);
            }
            finally { Directory.Delete(dir, true); }
        }

        private class ApplyPage : Page
        {
            public bool Succeeds; public int Applied;
            public ApplyPage(PageView v) : base(v, new UserControl()) { }
            public override bool OnApply() { Applied++; return Succeeds; }
        }

        [Fact]
        public void Tab_set_OK_applies_dirty_pages_and_stays_open_when_apply_fails()
        {
            using (var dlg = new DialogTabSet())
            {
                var clean = new ApplyPage(dlg) { Succeeds = true };
                var dirty = new ApplyPage(dlg) { Succeeds = false };
                dlg.Pages.Add(clean); dlg.Pages.Add(dirty);
                dirty.Dirty = true;
                Assert.True(dlg.Dirty);

                Internals.Call(dlg, "buttonOK_Click", null, EventArgs.Empty);
                // Every page is asked to apply; one failure keeps the dialog open and the page dirty.
                Assert.Equal(DialogResult.None, dlg.DialogResult);
                Assert.True(dirty.Dirty);
                Assert.Equal(1, clean.Applied);

                dirty.Succeeds = true;
                Internals.Call(dlg, "buttonOK_Click", null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
                Assert.False(dlg.Dirty);
                Assert.False(dlg.Apply.Enabled);
            }
        }

        [Fact]
        public void Category_filter_with_trailing_semicolon_does_not_match_every_file()
        {
            var table = new DataTable();
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Filter", typeof(string));
            table.Rows.Add("Architectural", "A-;");
            table.Rows.Add("Structural", "S-");
            var set = new DataSet();
            set.Tables.Add(table);

            // "XS-101" holds only the structural filter; the empty part after ';' must not match it.
            Mirilix.Framework.Tabs.PageSet.PageSetUtilities.GetCategoryAndIndex("XS-101.pdf", set, out string category, out int index);
            Assert.Equal("Structural", category);
            Assert.Equal(1, index);
        }

        [Fact]
        public void A_quote_in_an_addendum_key_matches_a_quote_in_the_page_label()
        {
            var key = new Mirilix.Framework.Tabs.PageSet.PageSetAddendumKey("\"R\"");
            Assert.True(key.MatchToKey(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.PageLabelOnly,
                Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.AddendumFieldType.PageLabel, "set.pdf", "P1\"R\"", out string found));
            Assert.Equal("P1", found);
        }

        [Fact]
        public void AQuestionsCheckBoxTurnedOnBeforeShowingSitsUnderTheTextInAGrownForm()
        {
            using (var dialog = new Mirilix.Framework.Dialogs.DialogQuestion())
            {
                dialog.SetupQuestion("Close", "Close the document?", Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.Yes_No);
                int height = dialog.Height;

                dialog.CheckBoxVisible = true;

                Assert.True(dialog.Height > height);
                Assert.True(dialog.Controls.OfType<CheckBox>().Single().Top > dialog.Controls["textBoxStatement"].Bottom);
            }
        }

        // A lock the rich-text store cannot grant at once is answered with the native HRESULTs: a refused
        // synchronous request is a failure code, a queued read-write request is TS_S_ASYNC (0x40300).
        [Fact]
        public void RichTextStore_answers_a_busy_lock_request_with_the_native_codes()
        {
            var store = new Mirilix.Framework.Support.Annotations.RichText.RichTextStore();
            Mirilix.Windows.Support.TSF.TextStoreReturnValues result;

            Assert.True(store.Lock(Mirilix.Windows.Support.TSF.TS_LF.TS_LF_READ));
            store.RequestLock(Mirilix.Windows.Support.TSF.TS_LF.TS_LF_READWRITE | Mirilix.Windows.Support.TSF.TS_LF.TS_LF_SYNC, out result);
            Assert.Equal(unchecked((int)0x80040208), (int)result);

            store.RequestLock(Mirilix.Windows.Support.TSF.TS_LF.TS_LF_READWRITE, out result);
            Assert.Equal(0x40300, (int)result);
        }
    }
}
