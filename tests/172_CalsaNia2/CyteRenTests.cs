extern alias CalsaNia2;
using System;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using CalsaNia2::Mirilix.CalsaNia2;
using Mirilix.Tests.Part002;
using Xunit;

namespace Mirilix.Tests.Part172
{
	/// <summary>Plays Outlook for the Outlook add-in: its version (read by late binding), its explorer and command bars.</summary>
	public class OutlookHost : Microsoft.Office.Interop.Outlook.Application, Microsoft.Office.Interop.Outlook.Explorer
	{
		public OfficeHost.Bars Bars = new OfficeHost.Bars();
		public CommandBars CommandBars => Bars;
		public string Version { get; set; } = "11.0";
		public Microsoft.Office.Interop.Outlook.Explorer ActiveExplorer() => this;
		public NameSpace Session => null;
		public object ActiveWindow() => this;
		public Selection Selection => null;
		public MAPIFolder CurrentFolder => null;
		public event ApplicationEvents_11_QuitEventHandler Quit;
		public void DoQuit() => Quit?.Invoke();
	}

	// The add-in hooks its assembly resolver on creation; 013's resolver test must not run beside it.
	[Collection("Assembly resolvers")]
	public class CyteRenTests : IDisposable
	{
		public CyteRenTests()
		{
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
		}

		public void Dispose()
		{
			CalsaNia2::AssemblyResolver.Disconnect();
		}

		// Outlook 2003 loads the add-in: it adds its toolbar with the convert, options and select-folders buttons.
		[Fact]
		public void ConnectToOutlook2003AddsTheToolbarWithItsButtons()
		{
			var app = new OutlookHost();
			Array custom = new object[0];
			new CyteRen().OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);

			var bar = Assert.Single(app.Bars.List);
			Assert.Equal("Mirilix Toolbar", bar.Name);
			Assert.True(bar.Visible);
			Assert.NotEmpty(bar.Items);
		}

		// From Outlook 2007 on the ribbon carries the commands: no toolbar is added.
		[Fact]
		public void ConnectToOutlook2016AddsNoToolbar()
		{
			var app = new OutlookHost { Version = "16.0" };
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Menu Bar" });
			Array custom = new object[0];
			new CyteRen().OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);

			Assert.Single(app.Bars.List);
			Assert.Empty(app.Bars.List[0].Items);
		}
	}
}
