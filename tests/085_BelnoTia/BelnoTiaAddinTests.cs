extern alias BelnoTia;
using System;
using System.Linq;
using Microsoft.Office.Core;
using BelnoTia::Mirilix.BelnoTia;
using Mirilix.Tests.Part002;
using Xunit;

namespace Mirilix.Tests.Part085
{
	/// <summary>Plays PowerPoint for the presentations' add-in: its window handle and command bars.</summary>
	public class PowerPointHost : Microsoft.Office.Interop.PowerPoint.Application
	{
		public OfficeHost.Bars Bars = new OfficeHost.Bars();
		public CommandBars CommandBars => Bars;
		public string Version { get; set; } = "11.0";
		public string Caption { get; set; } = "Presentation1 - PowerPoint";
		public int HWND => 0x4321;
		public Microsoft.Office.Interop.PowerPoint.Presentation ActivePresentation { get; set; }
		// PowerPoint's presentations, windows and quitting are not reached here.
		public Microsoft.Office.Interop.PowerPoint.Presentations Presentations => null; public Microsoft.Office.Interop.PowerPoint.DocumentWindow ActiveWindow => null;
		public Microsoft.Office.Interop.PowerPoint.DocumentWindows Windows => null; public void Quit() { }
	}

	// The add-in hooks its assembly resolver on creation; 013's resolver test must not run beside it.
	[Collection("Assembly resolvers")]
	public class BelnoTiaAddinTests : System.IDisposable
	{
		public BelnoTiaAddinTests()
		{
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
		}

		public void Dispose()
		{
			BelnoTia::AssemblyResolver.Disconnect();
		}

		// PowerPoint 2003 loads the add-in: its toolbar and its menu on the menu bar are made. The ribbon's Create PDF
		// asks for the PowerPoint plug-in (005's PPTPlugin, left out, is registered nowhere here): it stops there,
		// and the add-in never throws back into the host.
		[Fact]
		public void ConnectBuildsToolbarAndMenuAndCreatePdfStopsWithoutAPlugin()
		{
			var app = new PowerPointHost();
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Menu Bar" });
			var addin = new BelnoTiaAddin();
			Array custom = new object[0];
			addin.OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);

			Assert.Equal(3, app.Bars.List[1].Items.Count);
			var popup = Assert.Single(app.Bars.List[0].Items);
			Assert.Equal(6, popup.Items.Count);
			Assert.All(popup.Items, b => Assert.StartsWith("MIRILIX:", b.Tag));

			addin.AccessPbPub(new OfficeHost.RibbonControl { Id = "BbConvert" });
			addin.OnBeginShutdown(ref custom);
		}
	}
}
