using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework;
using Mirilix.Framework.Tabs.Thumbnail;
using Mirilix.Framework.View;
using Mirilix.Framework.View.PackageView;
using Xunit;

namespace Mirilix.Tests.Framework
{
    using Redline = Mirilix.Framework.Redline;

    // The framework's jobs as the program joins them: Redline.Initialize with the program's container,
    // then documents opened into contexts on the container's view.
    [Collection("Redline.Core")]
    public class RedlineCoreJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t136-redline-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public RedlineCoreJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void The_framework_is_created_with_its_managers_and_goes_the_unregistered_way()
        {
            Redline core = Redline.Core;
            Assert.NotNull(core);
            Assert.Same(m_oHost, core.Container);
            Assert.NotNull(core.AnnotationManager);
            Assert.NotNull(core.PageManager);
            Assert.NotNull(core.InputManager);
            // No key: the licence stays in force.
            Assert.False(core.IsRegistered());
            Assert.Null(core.GetSerialNumber());
            Assert.Throws<Exception>(() => Redline.Initialize(m_oHost));
        }

        // A 200x100 page: a red rectangle in the content and one blue square markup.
        private string WriteSample()
        {
            return SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Annots [5 0 R] >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents (first note) /C [0 0 1] >>",
            });
        }

        // A choice's number is shown in the edit dialog and read back as it was stored.
        [Fact]
        public void A_choice_number_reads_back_with_its_cents()
        {
            using (var dlg = new Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice.DialogManageChoice(new System.Collections.Generic.HashSet<string>()))
            {
                dlg.NumericValue = "123456.78";
                Assert.Equal("123456.78", dlg.NumericValue);
                Internals.Call(dlg, "DialogManageChoice_FormClosing", null, null);
            }
        }

        [Fact]
        public void A_PDF_opens_into_a_document_context_on_its_first_page()
        {
            DocumentContext opened = null;
            HandlerDocumentContextBool onOpened = (c, active) => opened = c;
            Redline.Core.OnDocumentContextOpened += onOpened;
            try
            {
                DocumentContext ctx = m_oHost.Load(WriteSample());
                Redline.Core.DoDocumentContextOpened(ctx, true);

                Assert.Same(ctx, opened);
                Assert.Equal(1, Redline.Core.Documents.Count);
                Assert.Equal(1, ctx.Document.Pages.Count);
                Assert.Equal(0, ctx.ActivePageIndex);
                Assert.Same(ctx.Document.Pages[0], ctx.ActivePage);
            }
            finally
            {
                Redline.Core.OnDocumentContextOpened -= onOpened;
            }
        }

        [Fact]
        public void The_thumbnails_tab_caches_a_page_image()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());
            Page page = ctx.Document.Pages[0];

            using (var view = new ThumbnailView())
            {
                var info = new ThumbnailViewInfo(view, ctx, 100, false, view.Font);
                view.SetThumbnailViewInfo(info, new VScrollBar(), 100, false, 0);
                view.GetType().GetField("m_oLoadingPage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(view, page);

                // The worker the tab's idle timer queues for each page waiting for its thumbnail.
                Internals.Call(view, "OnTimerLoadPage", new object[] { null });

                Assert.True(page.HasCachedImage(PageCachedImageType.Thumb));
                Assert.Equal(0.5f, page.GetCachedImageScale(PageCachedImageType.Thumb));
            }
        }

        [Fact]
        public void Select_all_on_an_empty_thumbnails_tab_does_nothing()
        {
            using (var view = new ThumbnailView())
            {
                Internals.Call(view, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.A));
            }
        }

        [Fact]
        public void A_markup_added_and_changed_in_a_framework_batch_is_saved_and_read_back()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());
            Document doc = ctx.Document;
            Page page = doc.Pages[0];
            BatchAnnotationManager batch = Redline.Core.BatchAnnotationManager;
            bool ended = false;
            BatchAnnotationManager.AnnotationListHandler onEnd = (annots, text, silent, cancelled, remote) => ended = !cancelled;
            batch.OnEndBatch += onEnd;
            try
            {
                // One undoable transaction around the add and the change, as the markup tools make it.
                batch.Begin(doc, "Add circle", ctx.GetPagePosition());
                Annotation circle = page.Annotations.Add(AnnotationTypeEnu.Circle, "<< /Subtype /Circle /Rect [20 50 60 80] /Contents (second note) /C [0 1 0] >>");
                // The canvas's edit of a markup's text: Edit, the new contents, Rebuild.
                m_oHost.View.DocumentCanvas.UpdateAnnotationContents(circle, "changed note");
                batch.End(doc);
            }
            finally
            {
                batch.OnEndBatch -= onEnd;
            }
            Assert.True(ended);

            // Saving is behind the licence check (Redline.Save asks ShowRegistration first): the
            // document's own save that it calls is run here, to a new file.
            string saved = Path.Combine(m_sDir, "saved.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            Document reread = Redline.Core.Documents.Open(saved, false, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page rereadPage = reread.Pages[0];
            rereadPage.Annotations.Load(false, true);
            Assert.Equal(2, rereadPage.Annotations.Count);
            Assert.Equal("changed note", rereadPage.Annotations[1].Contents);
        }

        // A copied text field, cloned as the tool chest clones copy items, pastes as a text field.
        [Fact]
        public void A_cloned_copy_of_a_text_field_pastes_a_text_field()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());
            m_oHost.Activate(ctx);
            Page page = ctx.Document.Pages[0];
            AcroForm form = ctx.Document.DocCatalog.CreateAcroForm();
            form.EnsureFields();
            AnnotationWidget widget = ((AcroFormField) form.AddField(FormFieldTypeEnu.Text, page)).Widget;
            var copy = new Mirilix.Framework.View.Input.BBCopyItem(page, ((Annotation) widget).Rect, new Mirilix.Windows.View.Input.BBCopyItemContext(ctx.Document));
            copy.AddItem(widget, ((Annotation) widget).Rect);

            Annotation pasted = copy.Clone().CopyItemItems[0].Paste(page, new BBPointF(50, 50));

            Assert.IsType<AcroFormFieldText>(Assert.IsType<AnnotationWidget>(pasted).FormField);
        }

        [Fact]
        public void Undo_and_redo_without_a_document_do_nothing()
        {
            Assert.Null(Redline.Core.ActiveDocument);
            Assert.False(Redline.Core.UndoManager.Undo());
            Assert.False(Redline.Core.UndoManager.Redo());
        }

        [Fact]
        public void An_undo_entry_still_listed_after_its_document_closed_does_nothing()
        {
            Document doc = m_oHost.Load(WriteSample()).Document;
            doc.Pages[0].Annotations.Load(false, true);
            m_oHost.View.DocumentCanvas.UpdateAnnotationContents(doc.Pages[0].Annotations[0], "changed note");
            var button = new ToolStripSplitButton();
            Redline.Core.UndoManager.BuildUndoMenuItems(doc, button);
            m_oHost.Unload();

            button.DropDownItems[0].PerformClick();
        }

        [Fact]
        public void The_custom_properties_editor_leaves_out_the_filtered_keys_of_a_document_set_after_the_filter()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "info.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Reserved (a) /Other (b) >>",
            }, 0, " /Info 4 0 R");
            DocumentContext ctx = m_oHost.Load(path);
            using (var editor = new FilePropertiesEditor())
            {
                editor.Filter = new System.Collections.Generic.List<string> { "Reserved" };
                editor.Document = ctx.Document;
                Assert.Equal(1, editor.Count);
                Assert.Equal("Other", editor.GetPair(0).Key);
            }
        }

        [Fact]
        public void A_descending_sort_by_name_keeps_the_package_folders_first()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "package.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /Collection << /Type /Collection >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            string attached = Path.Combine(m_sDir, "a.txt");
            File.WriteAllText(attached, "a");
            PackageFolder root = m_oHost.Load(path).Document.DocCatalog.PackageFolderRoot;
            var folder = new FARow(root.AddSubFolder("Z"));
            var file = new FARow(root.AddFileAtachment(attached));

            // The package view's second click on the name column: by name, descending.
            var sortOn = typeof(FAColumn).GetField("m_sorton", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            var sortDesc = typeof(FAColumn).GetField("m_sortdesc", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            object on = sortOn.GetValue(null), desc = sortDesc.GetValue(null);
            sortOn.SetValue(null, FAColumnSort.filename);
            sortDesc.SetValue(null, true);
            try
            {
                var rows = new System.Collections.Generic.List<FARow> { file, folder };
                rows.Sort(FAColumn.Compare);
                Assert.Equal(new[] { folder, file }, rows);
            }
            finally
            {
                sortOn.SetValue(null, on);
                sortDesc.SetValue(null, desc);
            }
        }

        [Fact]
        public void The_rebuild_flags_an_undone_transaction_hands_back_reach_the_markup_listeners()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());
            Document doc = ctx.Document;
            string rebuilt = null;
            HandlerDocumentString onRebuild = (d, text) => rebuilt = text;
            Redline.Core.OnAnnotationsRebuild += onRebuild;
            try
            {
                doc.TransactionStart("reset form", DocTransRebuildEnum.Markup | DocTransRebuildEnum.Layer);
                DocTransRebuildEnum flags = doc.TransactionCancel(true);
                Redline.Core.RebuildDocument(doc, flags, true, "reset form");
            }
            finally
            {
                Redline.Core.OnAnnotationsRebuild -= onRebuild;
            }
            Assert.Equal("reset form", rebuilt);
        }
    }
}
