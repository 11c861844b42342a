using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuModelPDFCore
{
    // A document opened by the engine shows up in the model collection, with its pages and, once a page's
    // markups are loaded, one markup model per markup, each of its own kind.
    public class DocumentModelJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "docmodel-" + Guid.NewGuid().ToString("N"));

        public DocumentModelJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void AnOpenedDocumentListsItsPagesAndMarkups()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "two-pages.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [5 0 R 6 0 R] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents (a box) /C [0 0 1] >>",
                "<< /Type /Annot /Subtype /Text /Rect [10 10 30 30] /Contents (a note) /Name /Comment >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);

            IDocumentModel model = models.Find(doc);
            Assert.NotNull(model);
            Assert.Equal(2, model.Pages.Count);
            Assert.Equal(new[] { 0, 1 }, model.Pages.Select(p => p.PageIndex).ToArray());
            Assert.Equal(new[] { AnnotationTypeEnum.Rectangle, AnnotationTypeEnum.Note },
                model.Pages[0].Annotations.Select(a => a.AnnotationType).ToArray());
            Assert.Empty(model.Pages[1].Annotations);
        }
        [Fact]
        public void EachMarkupGetsTheModelOfItsIntent()
        {
            // Lines and polygons share an engine type each; their intent (/IT) picks the markup model.
            string path = SamplePdf.Write(Path.Combine(m_sDir, "intents.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R 6 0 R 7 0 R] >>",
                "<< /Type /Annot /Subtype /Line /Rect [0 0 100 50] /L [10 10 90 40] /IT /LineArrow >>",
                "<< /Type /Annot /Subtype /Line /Rect [0 0 100 50] /L [10 10 90 10] /IT /LineDimension >>",
                "<< /Type /Annot /Subtype /Polygon /Rect [100 0 200 100] /Vertices [110 10 190 10 150 90] /IT /PolygonCloud >>",
                "<< /Type /Annot /Subtype /Polygon /Rect [100 0 200 100] /Vertices [110 10 190 10 150 90] >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);

            Assert.Equal(new[] { AnnotationTypeEnum.Arrow, AnnotationTypeEnum.Dimension, AnnotationTypeEnum.Cloud, AnnotationTypeEnum.Polygon },
                models.Find(doc).Pages[0].Annotations.Select(a => a.AnnotationType).ToArray());
        }

        // A page inserted after the first one: markups then added to it show up in the document's
        // markup list, after those of the earlier page.
        [Fact]
        public void MarkupsAddedToAnInsertedPageAreListedDocumentWide()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "one-page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /C [0 0 1] >>",
            });
            string inserted = SamplePdf.Write(Path.Combine(m_sDir, "inserted.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            doc.Pages[0].Annotations.Load(false);
            IDocumentModel model = models.Find(doc);
            var changes = new List<Tuple<object, NotifyCollectionChangedEventArgs>>();
            model.DocumentAnnotations.CollectionChanged += (sender, e) => changes.Add(Tuple.Create(sender, e));

            Assert.True(doc.Pages.Insert(1, documents.Open(inserted, true, out result), false, false, false, false, false));
            Assert.Equal(2, model.Pages.Count);
            doc.Pages[1].Annotations.Add(AnnotationTypeEnu.Circle, "<< /Subtype /Circle /Rect [20 20 60 60] /C [1 0 0] >>");

            var added = changes.Last();
            Assert.Same(model.DocumentAnnotations, added.Item1);
            Assert.Equal(NotifyCollectionChangedAction.Add, added.Item2.Action);
            Assert.Equal(1, added.Item2.NewStartingIndex);
            Assert.Equal(new[] { AnnotationTypeEnum.Rectangle, AnnotationTypeEnum.Circle },
                model.DocumentAnnotations.Select(a => a.AnnotationType).ToArray());
        }
    }
}
