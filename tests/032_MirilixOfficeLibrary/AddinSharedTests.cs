using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Office.Library;
using Xunit;

namespace Mirilix.Tests.OfficeLibrary
{
	/// <summary>
	/// The office add-ins' shared base (AddinShared): the toolbar the host's command bars hold and the ribbon's
	/// callbacks. The host example plays the office program: its objects implement the office API stand-ins and
	/// expose CommandBars, Item and Version as public members, since the add-in reaches them by late binding.
	/// </summary>
	public class AddinSharedTests
	{
		public class HostButton : CommandBarButton
		{
			public string Tag { get; set; }
			public string Caption { get; set; }
			public string TooltipText { get; set; }
			public bool Visible { get; set; }
			public bool BeginGroup { get; set; }
			public MsoButtonStyle Style { get; set; }
			public int FaceId { get; set; }
			public stdole.IPictureDisp Picture { get; set; }
			public stdole.IPictureDisp Mask { get; set; }
			public bool Deleted;
			public event _CommandBarButtonEvents_ClickEventHandler Click;
			public void PasteFace() { }
			public void Delete(object Temporary) { Deleted = true; }
			public bool Press() { bool cancel = false; Click?.Invoke(this, ref cancel); return Click != null; }
		}

		public class HostControls : CommandBarControls
		{
			public readonly List<HostButton> Buttons = new List<HostButton>();
			public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
			{
				var b = new HostButton(); Buttons.Add(b); return b;
			}
			public IEnumerator GetEnumerator() => Buttons.ToList().GetEnumerator();
		}

		public class HostBar : CommandBar
		{
			public string Name;
			public HostControls HostControls = new HostControls();
			public CommandBarControls Controls => HostControls;
			public bool Visible { get; set; }
			public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive) => null;
			public void Delete() { }
			public int Left { get; set; } public int Top { get; set; } public MsoBarPosition Position { get; set; } public int RowIndex { get; set; } // the stand-in's bar also has its place; unused here
		}

		public class HostBars : CommandBars
		{
			public readonly List<HostBar> List = new List<HostBar>();
			// Like the office programs, an unknown bar name is an error.
			public CommandBar this[object Index] => List.FirstOrDefault(b => b.Name == (string)Index)
				?? throw new ArgumentException("No command bar named " + Index);
			public CommandBar Add(object Name, object Position, object MenuBar, object Temporary) => null; // the stand-in's bars also add and find; unused here
			public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible) => null;
		}

		public class HostApp
		{
			public HostBars CommandBars { get; } = new HostBars();
			public string Version { get; set; } = "16.0";
		}

		public class HostRibbonControl : IRibbonControl
		{
			public string Id { get; set; }
			public object Context => null;
			public string Tag => null;
		}

		/// <summary>An add-in over the shared base: it counts the plug-in creations that each command asks for.</summary>
		public class TestAddin : AddinShared
		{
			public int PluginRequests;
			protected override string IconResource => "Mirilix.Tests.NoIcons";
			protected override string[] MainMenuBars => new[] { "Worksheet Menu Bar" };
			protected override void CreatePlugin() { PluginRequests++; }
			public void Connect(object app) { m_oApplicationObject = app; CreateToolbar(); }
			public CommandBarButton Convert => m_oConvertButton;
			public CommandBarButton Settings => m_oOptionsButton;
			public CommandBarButton BatchButton => m_oBatchButton;
			public int HostVersion => GetVersion();
			public bool Ribbon => Is2007;
		}

		public AddinSharedTests()
		{
			// The program's start sets the core's factories (brand, logger, registry) first.
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
		}

		// The host connects and the add-in finds its toolbar again (by the brand's toolbar name): the buttons are
		// taken by their tags, a leftover Express button is removed, and each button's click runs its command,
		// which first asks for the plug-in (here none is made, so the command stops there without throwing).
		[Fact]
		public void ReusedToolbarButtonsAreTakenByTagAndWiredToTheirCommands()
		{
			var app = new HostApp();
			// (the brand's resources here hold no toolbar name: the name is then null, and found as such)
			var bar = new HostBar { Name = UtilitiesFactory.Worker.GetBrand().OfficeToolbarTag };
			foreach (var tag in new[] { "Convert", "Settings", "Batch", "Express" })
				bar.HostControls.Buttons.Add(new HostButton { Tag = tag });
			app.CommandBars.List.Add(bar);

			var addin = new TestAddin();
			addin.Connect(app);

			var buttons = bar.HostControls.Buttons;
			Assert.Same(buttons[0], addin.Convert);
			Assert.Same(buttons[1], addin.Settings);
			Assert.Same(buttons[2], addin.BatchButton);
			Assert.True(buttons[3].Deleted);
			Assert.Equal(4, buttons.Count); // the Batch button was there, so none is added

			Assert.True(buttons[0].Press());
			Assert.True(buttons[1].Press());
			Assert.True(buttons[2].Press());
			Assert.False(buttons[3].Press()); // the removed Express button is not wired
			Assert.Equal(3, addin.PluginRequests);
		}

		// The ribbon's labels are chosen by keywords of the control id, in a fixed order: an id with two keywords
		// takes the first in the order; an unknown id has no label or tip. The host's version, read by late binding,
		// decides ribbon (12 and up) or command bars: "16.0" gives 16, a bare "12" gives 12, no number gives 0.
		[Fact]
		public void RibbonLabelsFollowTheIdKeywordsAndTheHostVersionIsReadAsItsMajorNumber()
		{
			var app = new HostApp();
			var addin = new TestAddin();
			addin.Connect(app);

			var convert = addin.GetLabel(new HostRibbonControl { Id = "BbConvert" });
			Assert.False(string.IsNullOrEmpty(convert));
			Assert.Equal(convert, addin.GetLabel(new HostRibbonControl { Id = "ConvertBatch" }));
			Assert.NotEqual(convert, addin.GetLabel(new HostRibbonControl { Id = "BbBatch" }));
			Assert.Equal("", addin.GetLabel(new HostRibbonControl { Id = "Unknown" }));
			Assert.Equal("", addin.GetScreenTip(new HostRibbonControl { Id = "Unknown" }));

			Assert.Equal(16, addin.HostVersion);
			Assert.True(addin.Ribbon);
			app.Version = "12";
			Assert.Equal(12, addin.HostVersion);
			app.Version = "11.0";
			Assert.False(addin.Ribbon);
			app.Version = "not a number";
			Assert.Equal(0, addin.HostVersion);
		}
	}
}
