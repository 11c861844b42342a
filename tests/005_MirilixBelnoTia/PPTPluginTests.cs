extern alias BelnoTia;
extern alias BelnoTia005;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using Mirilix.Tests.Part002;
using Mirilix.Tests.Part085;
using SelviDex;
using BelnoTia::Mirilix.BelnoTia;
using BelnoTia005::Mirilix.BelnoTia;
using Xunit;
using IBBRegistry = SelviDex.IBBRegistry;
using IBBRegistryKey = SelviDex.IBBRegistryKey;

namespace Mirilix.Tests.Part005
{
	/// <summary>PowerPoint with its application events: the plug-in advises its sink on the connection point.</summary>
	public class EventsHost : PowerPointHost, IConnectionPointContainer, IConnectionPoint
	{
		public object Sink;
		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { ppCP = this; }
		public void Advise(object pUnkSink, out int pdwCookie) { Sink = pUnkSink; pdwCookie = 1; }
		public void Unadvise(int dwCookie) { Sink = null; }
		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { ppEnum = null; }
		public void GetConnectionInterface(out Guid pIID) { pIID = typeof(EApplication).GUID; }
		public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }
		public void EnumConnections(out IEnumConnections ppEnum) { ppEnum = null; }
	}

	/// <summary>An open presentation of three slides; printing records what PowerPoint is asked to print.</summary>
	public class HostPresentation : Presentation, Slides, PageSetup, PrintOptions, PrintRanges, Tags
	{
		public class HostSlide : Slide
		{
			public string Name { get; set; }
			public int SlideIndex { get; set; }
			public SlideShowTransition SlideShowTransition => null; public Shapes Shapes => null; public Hyperlinks Hyperlinks => null;
			public CustomLayout CustomLayout => null; public void Select() { }
		}

		public readonly List<HostSlide> List = Enumerable.Range(1, 3).Select(i => new HostSlide { Name = "Slide" + i, SlideIndex = i }).ToList();
		public readonly List<string> Printed = new List<string>();
		public string FullName { get; set; } = "/tmp/Talk.pptx";
		public string Name => Path.GetFileName(FullName);
		public MsoTriState Saved { get; set; } = MsoTriState.msoTrue;
		public Slides Slides => this; public PageSetup PageSetup => this; public PrintOptions PrintOptions => this; public Tags Tags => this;
		public int Count => List.Count; public Slide _Index(int Index) => List[Index - 1];
		public IEnumerator GetEnumerator() => List.GetEnumerator();
		public void PrintOut(int From = -1, int To = -1, string PrintToFile = "", int Copies = 0, MsoTriState Collate = MsoTriState.msoFalse)
		{
			Printed.Add(From + "-" + To + " on " + ActivePrinter);
			if (PrintToFile != "")
				File.WriteAllText(PrintToFile, "%!PS-Adobe-3.0\n");
		}
		public float SlideWidth { get; set; } = 720; public float SlideHeight { get; set; } = 540;
		public MsoOrientation SlideOrientation { get; set; } = MsoOrientation.msoOrientationHorizontal;
		public MsoOrientation NotesOrientation { get; set; } = MsoOrientation.msoOrientationVertical;
		public PpSlideSizeType SlideSize { get; set; } = PpSlideSizeType.ppSlideSizeOnScreen; public int FirstSlideNumber { get; set; } = 1;
		public string ActivePrinter { get; set; } = "Office Printer";
		public MsoTriState FitToPage { get; set; } public MsoTriState FrameSlides { get; set; } public PpPrintHandoutOrder HandoutOrder { get; set; } = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst;
		public PpPrintOutputType OutputType { get; set; } = PpPrintOutputType.ppPrintOutputSlides; public PpPrintColorType PrintColorType { get; set; } = PpPrintColorType.ppPrintColor;
		public MsoTriState PrintComments { get; set; } public MsoTriState PrintInBackground { get; set; } = MsoTriState.msoTrue;
		public PrintRanges Ranges => this; public PrintRange Add(int Start, int End) => null; public void ClearAll() { }
		readonly Dictionary<string, string> tags = new Dictionary<string, string>();
		void Tags.Add(string Name, string Value) { tags[Name] = Value; }
		string Tags.Name(int Index) => tags.Keys.ElementAt(Index - 1); string Tags.Value(int Index) => tags.Values.ElementAt(Index - 1);
		int Tags.Count => tags.Count;
		// The rest of the presentation is not reached here.
		public object BuiltInDocumentProperties => null; public object CustomDocumentProperties => null; public void SaveCopyAs(string FileName) { } public void Close() { }
		public void ExportAsFixedFormat(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent = PpFixedFormatIntent.ppFixedFormatIntentScreen,
			MsoTriState FrameSlides = MsoTriState.msoFalse, PpPrintHandoutOrder HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
			PpPrintOutputType OutputType = PpPrintOutputType.ppPrintOutputSlides, MsoTriState PrintHiddenSlides = MsoTriState.msoFalse,
			PrintRange PrintRange = null, PpPrintRangeType RangeType = PpPrintRangeType.ppPrintAll, string SlideShowName = "",
			bool IncludeDocProperties = false, bool KeepIRMSettings = true, bool DocStructureTags = true, bool BitmapMissingFonts = true,
			bool UseISO19005_1 = false, object ExternalExporter = null) { }
	}

	// The PowerPoint add-in (085) as PowerPoint loads it, with the PowerPoint plug-in (005) registered as the installer does.
	[Collection("Assembly resolvers")]
	public class PPTPluginTests : IDisposable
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

		// The Brewery's settings folder of the PowerPoint plug-in as the installer leaves it: one job options file.
		// Dispose removes it, and the first folder on its path that was not there.
		private sealed class InstalledJobOptions : IDisposable
		{
			readonly string file;
			readonly string createdRoot;
			public InstalledJobOptions()
			{
				string folder = Path.Combine(Mirilix.Brewery.Utilities.GetBrewerySettingsFolder(), "PowerPoint.plugin");
				for (string dir = folder; dir != null && !Directory.Exists(dir); dir = Path.GetDirectoryName(dir))
					createdRoot = dir;
				Directory.CreateDirectory(folder);
				file = Path.Combine(folder, "BelnoTia-" + Guid.NewGuid().ToString("N") + ".joboptions");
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

		public PPTPluginTests()
		{
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
			string year = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear;
			using (IBBRegistryKey plugins = m_oRegistry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\" + year + "\\Plugins\\Plugins"))
				plugins.SetValue("PowerPoint", typeof(PPTPlugin).Assembly.Location);
			BBRegistryFactory.SetRegistry(m_oRegistry);
		}

		public void Dispose()
		{
			BelnoTia::AssemblyResolver.Disconnect();
			BBRegistryFactory.Reset();
			Registry.CurrentUser.DeleteSubKeyTree(m_oRegistry.Root, false);
			m_oJobOptions.Dispose();
		}

		// PowerPoint loads the add-in with a presentation open, and the ribbon's Create PDF is pressed: the framework
		// loads the registered PowerPoint plug-in, which takes the application and advises its event sink on
		// PowerPoint's connection point; then the framework looks for the product's PDF printer, which only the
		// installer's driver adds: none here, so the plug-in is dropped and nothing is printed. Past that check, the
		// plug-in's document of the open presentation prints its slides in one run to the PDF printer into a
		// PostScript file, which is added to the publication; turning that PostScript into the PDF is the printer
		// driver's and the conversion engine's work, which no stand-in does here.
		[Fact]
		public void CreatePdfStartsThePowerPointPluginWhichStopsAtThePdfPrinter_ItsDocumentPrintsTheSlidesToIt()
		{
			var app = new EventsHost();
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Menu Bar" });
			var presentation = new HostPresentation();
			app.ActivePresentation = presentation;
			var addin = new BelnoTiaAddin();
			Array custom = new object[0];
			addin.OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);

			addin.AccessPbPub(new OfficeHost.RibbonControl { Id = "BbConvert" });

			var pub = (PushbuttonPub)typeof(Mirilix.Office.Library.AddinShared)
				.GetField("m_oPushbuttonPub", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(addin);
			Assert.Null(pub.Plugin);
			var plugin = Assert.IsType<PPTPlugin>(app.Sink);
			Assert.Empty(presentation.Printed);

			var doc = (PPTNativeDoc)plugin.GetActiveDoc();
			Assert.Same(presentation, doc.Presentation);
			var pubDoc = new PubDoc();
			var result = doc.PlotLayoutToPubDoc(pubDoc, new[] { "Slide 1", "Slide 2", "Slide 3" },
				new JobOpts(new Mirilix.Brewery.JobOptions()), true, false, null, null);
			Assert.Equal(AddToPubDocResultEnu.pbAddToPubDocSuccessful, result);

			Assert.Equal(new[] { "1-3 on " + PushbuttonPub.GetPrinterName() }, presentation.Printed);
			Assert.Equal(MsoTriState.msoFalse, presentation.PrintInBackground);
		}
	}
}
