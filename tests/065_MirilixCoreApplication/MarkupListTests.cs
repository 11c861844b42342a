using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Dependencies;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The markups list (065's MarkupListDataModel): an opened document's markups become rows with their column values.
    public class MarkupListTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "markuplist-" + Guid.NewGuid().ToString("N"));

        public MarkupListTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void A_documents_markups_are_listed_as_rows_with_their_standard_and_custom_column_values()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "markups.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 60 40] /Subj (Panel) /T (Ann) /Contents (Check wiring) /C [1 0 0] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            BSIColumns columns = doc.DocCatalog.CreateBSIColumns();
            columns.Add(new Dictionary<string, string> { { BSIColumnItem.KEY_SUBTYPE, BSIColumnItem.KEY_TEXT }, { BSIColumnItem.KEY_NAME, "Trade" }, { BSIColumnItem.KEY_DISPLAYORDER, "0" }, { BSIColumnItemText.KEY_MULTILINE, "False" } });
            columns.Add(new Dictionary<string, string> { { BSIColumnItem.KEY_SUBTYPE, BSIColumnItem.KEY_CHECKMARK }, { BSIColumnItem.KEY_NAME, "Done" }, { BSIColumnItem.KEY_DISPLAYORDER, "1" } });
            doc.DocCatalog.Pages[0].Annotations.Load(false, true);
            AnnotationMarkup square = doc.DocCatalog.Pages[0].Annotations.AnnotationsWithRemote.OfType<AnnotationMarkup>().Single();
            square.SetBSIColumnData(0, "Electrical");
            square.SetBSIColumnData(1, "True");

            var model = new MarkupListDataModel();
            model.RebuildMarkupList(doc, null, false, true, true, false);

            MarkupListItem row = Assert.Single(model.Items, i => !i.IsGroupHeader);
            Assert.Equal("Panel", row.Data["Subject"].Data);
            Assert.Equal("Ann", row.Data["Author"].Data);
            Assert.Equal("Check wiring", row.Data["Comments"].Data);
            Assert.Equal("Electrical", row.Data[MarkupListUserDefinedColumnDefinition.GetSerializationKey(0)].Data);
            Assert.Equal(true, row.Data[MarkupListUserDefinedColumnDefinition.GetSerializationKey(1)].Data);
        }

        [Fact]
        public void Two_rebuilds_at_once_list_every_markup_without_error()
        {
            const int count = 1000;
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [" + string.Join(" ", Enumerable.Range(4, count).Select(n => n + " 0 R")) + "] >>",
            };
            objects.AddRange(Enumerable.Range(0, count).Select(n => "<< /Type /Annot /Subtype /Square /Rect [10 10 60 40] /Subj (Panel " + n + ") /T (Ann) /C [1 0 0] >>"));
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "many.pdf"), objects.ToArray()), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            var model = new MarkupListDataModel();
            for (int round = 0; round < 30; round++)
            {
                Exception error = null;
                ThreadStart rebuild = () =>
                {
                    try { model.RebuildMarkupList(doc, null, false, true, true, false); }
                    catch (Exception ex) { error = ex; }
                };
                Thread first = new Thread(rebuild), second = new Thread(rebuild);
                first.Start();
                second.Start();
                first.Join();
                second.Join();

                Assert.Null(error);
                Assert.Equal(count, model.Items.Count(i => !i.IsGroupHeader));
            }
        }
    }
}
