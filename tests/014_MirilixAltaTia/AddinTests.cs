extern alias altatia;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Interop.sldworks;
using Mirilix.Interop.swpublished;
using altatia::Mirilix.AltaTia;
using Xunit;

namespace Mirilix.Tests.AltaTia
{
    // The add-in hooks its assembly resolver on creation; 013's resolver test must not run beside it.
    [Collection("Assembly resolvers")]
    public partial class AddinTests : IDisposable
    {
        public AddinTests()
        {
            // The host's start of the suite sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        // The add-in stops before its own disconnect unhooks the resolver (no plug-in here).
        public void Dispose()
        {
            altatia::AssemblyResolver.Disconnect();
        }

        // Plays SolidWorks' part at connect time: its frame, menus, Save As list, toolbars and
        // command manager, keeping what the add-in registers.
        private class Host : StandInSolidWorks, SldWorks, IFrame, ICommandManager
        {
            public string Revision = "29.1.0";
            public object Callbacks;
            public readonly List<string> Menus = new List<string>();
            public readonly List<string> MenuItems = new List<string>();
            public readonly List<string> SaveAsItems = new List<string>();
            public readonly List<string> ToolbarCommands = new List<string>();
            public int ToolbarTemplateTypes = -1;
            public readonly List<Group> Groups = new List<Group>();
            public readonly Dictionary<int, Tab> Tabs = new Dictionary<int, Tab>();

            public object Frame() => this;
            public int GetHWnd() => 0x4242;
            public bool SetAddinCallbackInfo(int ModuleHandle, object AddinCallbacks, int Cookie) { Callbacks = AddinCallbacks; return true; }
            public string RevisionNumber() => Revision;
            public int AddMenu(int DocType, string Menu, int Position) { Menus.Add(DocType + ":" + Menu); return 1; }
            public int AddMenuItem2(int DocumentType, int Cookie, string MenuItem, int Position, string MenuCallback, string MenuEnableMethod, string HintString) { MenuItems.Add(DocumentType + ":" + MenuCallback); return 1; }
            public bool RemoveMenu(int DocType, string MenuItemString, string CallbackFcnAndModule) => Menus.Remove(DocType + ":" + MenuItemString);
            public bool AddFileSaveAsItem2(int Cookie, string MethodName, string Description, string Extension, int DocType) { SaveAsItems.Add(DocType + ":" + Extension + ":" + MethodName); return true; }
            public bool RemoveFileSaveAsItem2(int Cookie, string MethodName, string Description, string Extension, int DocType) => SaveAsItems.Remove(DocType + ":" + Extension + ":" + MethodName);
            public ICommandManager GetCommandManager(int Cookie) => this;
            public int AddToolbar4(int Cookie, string Title, string SmallBitmapFile, string LargeBitmapFile, int MenuPosForToolbar, int DocTemplateTypeForToolbar) { ToolbarTemplateTypes = DocTemplateTypeForToolbar; return 3; }
            public bool AddToolbarCommand2(int Cookie, int ToolbarId, int ToolbarIndex, string ButtonCallback, string ButtonEnableMethod, string ToolTip, string HintString) { ToolbarCommands.Add(ToolbarIndex + ":" + ButtonCallback); return true; }
            public bool RemoveToolbar2(int Cookie, int ToolbarId) => true;

            public ICommandGroup CreateCommandGroup(int UserID, string Title, string ToolTip, string Hint, int Position) { var g = new Group { Id = UserID }; Groups.Add(g); return g; }
            public bool RemoveCommandGroup(int UserID) => Groups.RemoveAll(g => g.Id == UserID) > 0;
            public ICommandTab GetCommandTab(int DocumentType, string Name) => Tabs.TryGetValue(DocumentType, out var t) ? t : null;
            public ICommandTab AddCommandTab(int DocumentType, string Name) => Tabs[DocumentType] = new Tab();
        }

        private class Group : ICommandGroup
        {
            public int Id;
            public bool Active;
            public readonly List<string> Items = new List<string>();
            public string LargeIconList { get; set; }
            public string SmallIconList { get; set; }
            public bool HasToolbar { get; set; }
            public bool HasMenu { get; set; }
            public int AddCommandItem2(string Name, int Position, string HintString, string ToolTip, int ImageListIndex, string CallbackFunction, string EnableMethod, int UserID, int MenuTBOption) { Items.Add(ImageListIndex + ":" + CallbackFunction); return Items.Count - 1; }
            public bool Activate() { Active = true; return true; }
            public int get_CommandID(int Index) => 100 + Index;
        }

        private class Tab : ICommandTab, CommandTabBox
        {
            public int[] Commands;
            public CommandTabBox AddCommandTabBox() => this;
            public bool AddCommands(object CommandIDs, object TextType) { Commands = (int[])CommandIDs; return true; }
        }

        // The host loads the add-in (ISwAddin) and connects it. The menus, Save As entries, command
        // group and ribbon tabs are registered; then the add-in asks the plug-in framework for its
        // SolidWorks plug-in, which no registry entry names here, so PushbuttonPub has no plug-in and ConnectToSW stops there with a
        // NullReferenceException. Disconnecting removes the UI and stops at the same missing plug-in.
        [Fact]
        public void HostConnectsTheAddin_UiIsRegistered_StopsWhereNoPlugInIsRegistered()
        {
            var host = new Host();
            ISwAddin addin = new PushbuttonPlus();

            Assert.Throws<NullReferenceException>(() => addin.ConnectToSW(host, 7));

            // the framework was made, but it holds no plug-in for "SolidWorks2021"
            var pub = (SelviDex.PushbuttonPub)typeof(PushbuttonPlusBase).GetField("m_oPushbuttonPub", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(addin);
            Assert.NotNull(pub);
            Assert.Null(pub.Plugin);
            Assert.Same(addin, host.Callbacks);
            Assert.Equal(4, host.Menus.Count);
            // the no-document menu has no Create PDF / settings items; the three document menus have all seven
            Assert.Equal(5, host.MenuItems.Count(m => m.StartsWith("0:")));
            Assert.Equal(21, host.MenuItems.Count(m => !m.StartsWith("0:")));
            Assert.Equal(new[] { "3:pdfx:SaveAsPDFCallback", "1:pdfx:SaveAsPDFCallback", "2:pdfx:SaveAsPDFCallback" }, host.SaveAsItems);
            var group = Assert.Single(host.Groups);
            Assert.Equal(7, group.Id);
            Assert.Equal(new[] { "0:PushbuttonPlusCallback", "1:ConversionSettingsCallback", "2:MirilixBatchCallback" }, group.Items);
            Assert.True(group.Active && group.HasToolbar && !group.HasMenu);
            Assert.Equal(new[] { 1, 2, 3 }, host.Tabs.Keys.OrderBy(k => k));
            Assert.Equal(new[] { 100, 101, 102 }, host.Tabs[3].Commands);
            Assert.Empty(host.ToolbarCommands);

            // the host's callbacks reach the add-in; with no plug-in each one logs and returns
            var callbacks = (PushbuttonPlusBase)host.Callbacks;
            Assert.Equal(0, callbacks.SaveAsPDFCallback(@"C:\Work\bracket.pdfx"));
            callbacks.PushbuttonPlusCallback();

            Assert.Throws<NullReferenceException>(() => addin.DisconnectFromSW());
            Assert.Empty(host.Menus);
            Assert.Empty(host.SaveAsItems);
            Assert.Empty(host.Groups);
        }

        // The host revision decides the path: before 2008 (revision < 16) the old toolbar API is
        // used, with the toolbar shown for parts, assemblies and drawings; a revision that does not
        // parse makes the add-in refuse to load before any UI is added.
        [Fact]
        public void HostRevision_PicksTheToolbarPath_OrRefusesTheLoad()
        {
            var old = new Host { Revision = "15.0.0" };
            Assert.Throws<NullReferenceException>(() => new PushbuttonPlus().ConnectToSW(old, 3));
            Assert.Empty(old.Groups);
            Assert.Equal(1 | 2 | 4, old.ToolbarTemplateTypes);
            Assert.Equal(new[] { "0:PushbuttonPlusCallback", "1:ConversionSettingsCallback", "2:MirilixBatchCallback" }, old.ToolbarCommands);

            var odd = new Host { Revision = "beta" };
            Assert.False(new PushbuttonPlus().ConnectToSW(odd, 3));
            Assert.Empty(odd.Menus);
            Assert.Empty(odd.SaveAsItems);
        }

        // Before the add-in is connected, every host callback does nothing (Save As still lets the
        // host go on with its save).
        [Fact]
        public void CallbacksBeforeConnect_DoNothing()
        {
            var addin = new PushbuttonPlus();
            Assert.Equal(0, addin.SaveAsPDFCallback(@"C:\Work\bracket.pdfx"));
            addin.PushbuttonPlusCallback();
            addin.ConversionSettingsCallback();
            addin.MirilixBatchCallback();
            addin.LogFileCallback();
            addin.HelpCallback();
            addin.AboutCallback();
            Assert.Null(addin.GetSldWorks());
        }
    }
}
