using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DradeZa.Dependencies;
using Mirilix.Brewery;
using Mirilix.Distillery;
using Mirilix.Distillery.PowerPoint;
using Mirilix.DistilleryMS;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using SelviDex;
using Xunit;
using DistilleryDocuments = Mirilix.Distillery.DistilleryDocuments;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using Documents = DradeZa.Documents;
using DistilleryResult = Mirilix.Distillery.DistilleryResult;

namespace Mirilix.Tests.Part230
{
    // A presentation converted to PDF without PowerPoint: DistilleryPowerPointDoc reads it (through
    // the Aspose replacement), and the PDF the publication's save writes is read back with the PDF engine.
    public class PowerPointConversionTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17d-slides-" + Guid.NewGuid().ToString("N"));

        public PowerPointConversionTests()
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

        // Three slides named Intro, Plan and End, each with one line of text.
        private string MakePptx()
        {
            string path = Path.Combine(m_sDir, "talk.pptx");
            using (var doc = PresentationDocument.Create(path, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
            {
                PresentationPart presentation = doc.AddPresentationPart();
                var ids = new P.SlideIdList();
                uint id = 256;
                foreach (string name in new[] { "Intro", "Plan", "End" })
                {
                    SlidePart slide = presentation.AddNewPart<SlidePart>();
                    slide.Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(new P.Shape(
                        new P.TextBody(new A.BodyProperties(), new A.Paragraph(new A.Run(new A.Text("Slide " + name))))))) { Name = name });
                    ids.Append(new P.SlideId { Id = id++, RelationshipId = presentation.GetIdOfPart(slide) });
                }
                presentation.Presentation = new P.Presentation(ids, new P.SlideSize { Cx = 9144000, Cy = 6858000 });
            }
            return path;
        }

        private int ConvertedPages(SlideSelection selection)
        {
            var settings = new ConversionSettings("Mirilix.Tests.Part230", new JobOpts(new JobOptions()) { PDFVersion = (int)Mirilix.DistilleryMS.PDFVersion.v1_7 },
                null, false, false, false, false, false, false, false, 0);
            var slides = new DistilleryPowerPointDoc(Path.Combine(m_sDir, Guid.NewGuid().ToString("N") + ".pdf"), MakePptx(), settings, selection);
            string target = Path.Combine(m_sDir, "talk.pdf");
            Assert.Equal((int)DistilleryResult.Success, new DistilleryDocuments(slides, settings).DoSaveAs(null, target, "Mirilix.Tests.Part230", false, true, false));

            var documents = new Documents();
            DradeZa.Document doc = documents.Open(target, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try { return doc.Pages.Count; }
            finally { documents.Close(doc); }
        }

        // Every slide becomes a page of the saved PDF.
        [Fact]
        public void PresentationIsSavedSlideBySlide()
        {
            Assert.Equal(3, ConvertedPages(new SlideSelection(WhatToSave.AllSheets, null)));
        }

        // With the active slide chosen, the other slides are hidden and only that one is written.
        [Fact]
        public void ActiveSlideIsTheOnlyPage()
        {
            Assert.Equal(1, ConvertedPages(new SlideSelection(WhatToSave.ActiveSlide, "Plan")));
        }
    }
}
