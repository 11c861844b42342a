extern alias MireVia;
using System;
using Microsoft.Office.Core;
using MireVia::Mirilix.MireVia;
using Mirilix.Tests.Part002;
using Xunit;

namespace Mirilix.Tests.Part150
{
	/// <summary>Plays Word for the Word add-in: its caption (which the add-in marks to find Word's window) and command bars.</summary>
	public class WordHost : Microsoft.Office.Interop.Word.Application
	{
		public OfficeHost.Bars Bars = new OfficeHost.Bars();
		public CommandBars CommandBars => Bars;
		public string Version { get; set; } = "11.0";
		public string Caption { get; set; } = "Document1 - Word";
		// Word's documents, options and dialogs are not reached here.
		public Microsoft.Office.Interop.Word.Documents Documents => null; public Microsoft.Office.Interop.Word.Options Options => null; public Microsoft.Office.Interop.Word.Dialogs Dialogs => null;
		public string ActivePrinter { get; set; } public bool ScreenUpdating { get; set; } public Microsoft.Office.Interop.Word.WdAlertLevel DisplayAlerts { get; set; }
		public Microsoft.Office.Interop.Word.Window ActiveWindow => null;
		public Microsoft.Office.Interop.Word.Document ActiveDocument { get; set; }
		public Microsoft.Office.Interop.Word.Selection Selection => null; public Microsoft.Office.Interop.Word.RecentFiles RecentFiles => null;
		public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
	}

	// The add-in hooks its assembly resolver on creation; 013's resolver test must not run beside it.
	[Collection("Assembly resolvers")]
	public class MireViaAddinTests : System.IDisposable
	{
		public MireViaAddinTests()
		{
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
		}

		public void Dispose()
		{
			MireVia::AssemblyResolver.Disconnect();
		}

		// Word loads the add-in: it first looks for Word's window by marking Word's caption and searching the windows
		// (user32, which this machine lacks). The connection stops there, silently, before any toolbar or menu.
		[Fact]
		public void ConnectStopsAtTheWindowSearchWithoutThrowing()
		{
			var app = new WordHost();
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Menu Bar" });
			var addin = new MireViaAddin();
			Array custom = new object[0];
			addin.OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);

			Assert.StartsWith("Mirilix Office Plugin ", app.Caption);
			Assert.Single(app.Bars.List);
			Assert.Empty(app.Bars.List[0].Items);
		}
	}
}
