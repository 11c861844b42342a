extern alias MireVia;
extern alias MireVia221;
using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Win32;
using Mirilix.Core.Logger;
using Mirilix.Distillery.Word;
using Mirilix.Tests.Part002;
using Mirilix.Tests.Part150;
using SelviDex;
using MireVia::Mirilix.MireVia;
using MireVia221::Mirilix.MireVia;
using Xunit;
using Documents = DradeZa.Documents;
using DistilleryResult = Mirilix.Distillery.DistilleryResult;
using IBBRegistry = SelviDex.IBBRegistry;
using IBBRegistryKey = SelviDex.IBBRegistryKey;
using W = Microsoft.Office.Interop.Word;

namespace Mirilix.Tests.Part221
{
	/// <summary>The document open in Word: its name and saved state; the rest of it is not reached here.</summary>
	public class HostDocument : W.Document
	{
		public string FullName { get; set; }
		public string Name => Path.GetFileName(FullName);
		public bool Saved { get; set; } = true;
		public W.Application Application { get; set; }
		public W.WdProtectionType ProtectionType => W.WdProtectionType.wdNoProtection;
		public W.PageSetup PageSetup => null; public W.Sections Sections => null; public W.Tables Tables => null; public W.InlineShapes InlineShapes => null;
		public W.Hyperlinks Hyperlinks => null; public W.Range Content => null; public object BuiltInDocumentProperties => null; public object CustomDocumentProperties => null;
		public W.Window ActiveWindow => null; public bool ShowRevisions { get; set; } public W.Bookmarks Bookmarks => null; public W.Paragraphs Paragraphs => null;
		public W.Shapes Shapes => null; public W.FormFields FormFields => null; public W.ContentControls ContentControls => null;
		public bool ReadOnlyRecommended { get; set; } public bool PrintRevisions { get; set; } public int SaveFormat => (int)W.WdSaveFormat.wdFormatXMLDocument;
		public W.Fields Fields => null; public W.Footnotes Footnotes => null; public W.Endnotes Endnotes => null; public W.Comments Comments => null;
		public W.Revisions Revisions => null; public W.StoryRanges StoryRanges => null; public W.TablesOfContents TablesOfContents => null;
		public void Activate() { }
		public void Protect(W.WdProtectionType Type, ref object NoReset, ref object Password, ref object UseIRM, ref object EnforceStyleLock) { }
		public void Protect2002(W.WdProtectionType Type, ref object NoReset, ref object Password) { }
		public void PrintOut2000(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From, ref object To,
			ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile, ref object Collate, ref object ActivePrinterMacGX,
			ref object ManualDuplexPrint, ref object PrintZoomColumn, ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight) { }
		public void Unprotect(ref object Password) { }
		public void ExportAsFixedFormat(string OutputFileName, W.WdExportFormat ExportFormat, bool OpenAfterExport, W.WdExportOptimizeFor OptimizeFor,
			W.WdExportRange Range, int From, int To, W.WdExportItem Item, bool IncludeDocProps, bool KeepIRM, W.WdExportCreateBookmarks CreateBookmarks,
			bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr) { }
		public W.Range Range(ref object Start, ref object End) => null;
		public int ComputeStatistics(W.WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes) => 0;
		public void FitToPages() { }
		public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
		public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From, ref object To,
			ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile, ref object Collate, ref object ActivePrinterMacGX,
			ref object ManualDuplexPrint, ref object PrintZoomColumn, ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight) { }
		public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
			ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
			ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
			ref object LineEnding, ref object AddBiDiMarks) { }
	}

	// The Word add-in (150) as Word loads it, with the Word plug-in (221) registered as the installer registers it.
	[Collection("Assembly resolvers")]
	public class WordPluginTests : IDisposable
	{
		private sealed class InstalledRegistry : IBBRegistry
		{
			readonly IBBRegistry real = new BBRegistry();
			public readonly string Root = "Software\\MirilixTests\\" + Guid.NewGuid().ToString("N");
			public IBBRegistryKey ClassesRoot => real.ClassesRoot;
			public IBBRegistryKey CurrentConfig => real.CurrentConfig;
			public IBBRegistryKey CurrentUser => real.CurrentUser;
			public IBBRegistryKey LocalMachine => real.CurrentUser.CreateSubKey(Root);
			public IBBRegistryKey PerformanceData => real.PerformanceData;
			public IBBRegistryKey Users => real.Users;
			public object GetValue(string keyName, string valueName, object defaultValue) => real.GetValue(keyName, valueName, defaultValue);
			public void SetValue(string keyName, string valueName, object value) => real.SetValue(keyName, valueName, value);
			public void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind) => real.SetValue(keyName, valueName, value, valueKind);
		}

		private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17a-word-" + Guid.NewGuid().ToString("N"));
		// The Brewery's settings folder of the Word plug-in as the installer leaves it: one job options file.
		// Dispose removes it, and the first folder on its path that was not there.
		private sealed class InstalledJobOptions : IDisposable
		{
			readonly string file;
			readonly string createdRoot;
			public InstalledJobOptions()
			{
				string folder = Path.Combine(Mirilix.Brewery.Utilities.GetBrewerySettingsFolder(), "Word.plugin");
				for (string dir = folder; dir != null && !Directory.Exists(dir); dir = Path.GetDirectoryName(dir))
					createdRoot = dir;
				Directory.CreateDirectory(folder);
				file = Path.Combine(folder, "MireVia-" + Guid.NewGuid().ToString("N") + ".joboptions");
				File.WriteAllText(file, "%HeightValue 1100\r\n%WidthValue 850\r\n%DownSampleResolution 300\r\n");
			}
			public void Dispose()
			{
				File.Delete(file);
				if (createdRoot != null)
					Directory.Delete(createdRoot, true);
			}
		}

		private readonly InstalledRegistry m_oRegistry = new InstalledRegistry();
		private readonly InstalledJobOptions m_oJobOptions = new InstalledJobOptions();

		public WordPluginTests()
		{
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
			DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
			DradeZa.Dependencies.Factory.Create(new Mirilix.Windows.PDF.Dependencies.WinFactoryBase());
			Directory.CreateDirectory(m_sDir);
			string year = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear;
			using (IBBRegistryKey plugins = m_oRegistry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\" + year + "\\Plugins\\Plugins"))
				plugins.SetValue("Word", typeof(WordPlugin).Assembly.Location);
			BBRegistryFactory.SetRegistry(m_oRegistry);
		}

		public void Dispose()
		{
			MireVia::AssemblyResolver.Disconnect();
			BBRegistryFactory.Reset();
			Registry.CurrentUser.DeleteSubKeyTree(m_oRegistry.Root, false);
			m_oJobOptions.Dispose();
			Directory.Delete(m_sDir, true);
		}

		// A saved document of three pages (two page breaks).
		private string MakeDocx()
		{
			string path = Path.Combine(m_sDir, "Report.docx");
			var body = new Body();
			for (int page = 1; page <= 3; page++)
			{
				var text = new Paragraph(new Run(new Text("Text of page " + page)));
				if (page > 1)
					text.PrependChild(new Run(new Break { Type = BreakValues.Page }));
				body.Append(text);
			}
			using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
				doc.AddMainDocumentPart().Document = new Document(body);
			return path;
		}

		// Word loads the add-in (whose window search stops the toolbar, as tests/150 shows) with a saved document open,
		// and the ribbon's Create PDF is pressed: the framework loads the registered Word plug-in, which takes the
		// application and its settings; its ConvertToPDF stops at the converter library's licence check (and its
		// report of that looks for Word's window through user32, which this machine lacks). The plug-in's Word job,
		// past that check, converts the document page by page, one page stub a page raised to the plug-in, and the
		// publication is saved as a PDF of its three pages.
		[Fact]
		public void CreatePdfLoadsTheWordPluginWhoseJobConvertsTheDocument()
		{
			var app = new WordHost();
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Menu Bar" });
			string docx = MakeDocx();
			app.ActiveDocument = new HostDocument { FullName = docx, Application = app };
			var addin = new MireViaAddin();
			Array custom = new object[0];
			addin.OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);

			addin.AccessPbPub(new OfficeHost.RibbonControl { Id = "BbConvert" });

			var pub = (PushbuttonPub)typeof(Mirilix.Office.Library.AddinShared)
				.GetField("m_oPushbuttonPub", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(addin);
			var plugin = Assert.IsType<WordPlugin>(pub.Plugin);
			Assert.Same(app, plugin.NativeApp);

			var pages = new List<string>();
			plugin.OnAddPage += (pubDoc, sheet, silent, prefix) => pages.Add(sheet);
			var publication = new PubDoc();
			var operation = new CreateWordDocOperation(new DiskLogger(), publication, plugin, new JobOpts(new Mirilix.Brewery.JobOptions()), null, docx);
			Assert.Equal(DistilleryResult.Success, operation.PerformOperation(null));

			Assert.Equal(new[] { "Page 1 Sec 1", "Page 2 Sec 1", "Page 3 Sec 1" }, pages);
			string target = Path.Combine(m_sDir, "Report.pdf");
			Assert.Equal((int)DistilleryResult.Success, publication.DistilleryDocs.DoSaveAs(null, target, "Mirilix.Tests.Part221", false, true, false));
			var documents = new Documents();
			DradeZa.Document pdf = documents.Open(target, true, out Documents.DocumentOpenResultEnu result);
			Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
			try { Assert.Equal(3, pdf.Pages.Count); }
			finally { documents.Close(pdf); }
		}
	}
}
