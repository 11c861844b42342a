using System;
using System.IO;
using System.Runtime.InteropServices;
using Mirilix.Brewery;
using Mirilix.Core.Logger;
using Mirilix.DistilleryMS;
using Mirilix.DistilleryMS.Excel;
using Mirilix.DistilleryMS.PowerPoint;
using Mirilix.DistilleryMS.Word;
using Mirilix.Windows.Utilities.Dependencies;
using SelviDex;
using Xunit;
using ExcelWhatToSave = Mirilix.DistilleryMS.Excel.WhatToSave;
using SlidesWhatToSave = Mirilix.DistilleryMS.PowerPoint.WhatToSave;

namespace Mirilix.Tests.DistilleryMS
{
    // 104's conversions through the office programs themselves: each starts its program (Word, Excel,
    // PowerPoint) over COM. The programs are not installed here, so starting one fails as COM does
    // for a class that is not registered, and the job stops there.
    public class OfficeProgramConversionTests : IDisposable
    {
        private const int ClassNotRegistered = unchecked((int)0x80040154);
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17f-office-" + Guid.NewGuid().ToString("N"));

        public OfficeProgramConversionTests()
        {
            WinUtilitiesFactory.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private string Source(string name)
        {
            string path = Path.Combine(m_sDir, name);
            File.WriteAllText(path, "");
            return path;
        }

        // The Word document the add-in hands over: its file on disk.
        private class WordFile : SettingsDoc
        {
            private readonly string m_sPath;

            public WordFile(APlugin plugin, string path) : base(plugin)
            {
                m_sPath = path;
            }

            public override string FullName => m_sPath;
        }

        // The Word add-in's job: CreateWordDocOperation copies the open document to a temporary file
        // and builds its document, which starts Word; without Word the operation fails with COM's
        // error and no document is added to the publication.
        [Fact]
        public void DocumentConversionStopsWhereWordIsNotInstalled()
        {
            var host = SettingsHost.Make("Word");
            var pub = new PubDoc();
            var operation = new CreateWordDocOperation(new DiskLogger(), pub, host, new JobOpts(new JobOptions()), new PageRangeSetting(),
                new WordFile(host, Source("letter.docx")), new WordAppSettings());

            var error = Assert.Throws<COMException>(() => operation.PerformOperation(null));

            Assert.Equal(ClassNotRegistered, error.ErrorCode);
            Assert.Null(pub.DistilleryDocs);
        }

        // The Word add-in's conversion of a Word file on disk, with no open document: the operation
        // builds the file's document, which starts Word, and stops at COM's error.
        [Fact]
        public void FileConversionStopsWhereWordIsNotInstalled()
        {
            var host = SettingsHost.Make("Word");
            var pub = new PubDoc();
            var operation = new CreateWordDocOperation(new DiskLogger(), pub, host, new JobOpts(new JobOptions()), new PageRangeSetting(),
                Source("letter.docx"), null, null);

            var error = Assert.Throws<COMException>(() => operation.PerformOperation(null));

            Assert.Equal(ClassNotRegistered, error.ErrorCode);
        }

        // The Excel add-in's job: CreateExcelDocOperation builds the workbook's document, which
        // starts Excel; without Excel the operation fails with COM's error and no document is added
        // to the publication.
        [Fact]
        public void WorkbookConversionStopsWhereExcelIsNotInstalled()
        {
            var pub = new PubDoc();
            var operation = new CreateExcelDocOperation(new DiskLogger(), pub, SettingsHost.Make("Excel"), new JobOpts(new JobOptions()),
                Source("book.xlsx"), new SheetSelection(ExcelWhatToSave.AllSheets, null, null));

            var error = Assert.Throws<COMException>(() => operation.PerformOperation(null));

            Assert.Equal(ClassNotRegistered, error.ErrorCode);
            Assert.Null(pub.DistilleryDocs);
        }

        // The PowerPoint document opens its presentation in PowerPoint; without PowerPoint it
        // cannot be made.
        [Fact]
        public void PresentationConversionStopsWherePowerPointIsNotInstalled()
        {
            var settings = new ConversionSettings("Mirilix.Tests.DistilleryMS", new JobOpts(new JobOptions()) { PDFVersion = (int)PDFVersion.v1_7 },
                null, false, false, false, false, false, false, false, 0);

            var error = Assert.Throws<COMException>(() => new DistilleryPowerPointDoc(Path.Combine(m_sDir, "slides.pdf"), Source("slides.pptx"),
                settings, new SlideSelection(SlidesWhatToSave.AllSheets, null)));

            Assert.Equal(ClassNotRegistered, error.ErrorCode);
        }
    }
}
