using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SelviDex;
using SelviDex.COMBridge;
using Xunit;

namespace Mirilix.Tests.SelviDexPlugIns
{
    // Jobs of 151_SelviDex's plug-in framework that run without a window or the PDF engine: a host
    // connecting a plug-in through the COM bridge (116) and PushbuttonPub, and the settings
    // (DataHash) that the plug-ins save as global page setups and merge across selected files.
    public class PlugInFrameworkTests
    {
        public PlugInFrameworkTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        // A host add-in creates the COM class and connects its application under an app key that
        // the plug-ins' registry key maps to a plug-in assembly. Here no plug-in is registered under
        // the key (creating one reaches kernel32's SetDllDirectory in APlugin's constructor, which
        // does not run here): the bridge answers 0 for the failed connect and for every call after
        // it, and no exception crosses to the host.
        [Fact]
        public void HostCallsThroughTheComBridgeFailWithoutThrowingWhenNoPlugInConnects()
        {
            var bridge = new PushbuttonPubBridge();
            string appKey = "NoSuchHost" + Guid.NewGuid().ToString("N");
            Assert.Equal(0, bridge.AppConnect2(appKey, "Test Host", new object(), 7));
            Assert.Equal(0, bridge.AppConnect(appKey, "Test Host", new object(), 7));
            Assert.Equal(0, bridge.SaveToPDF2(new IntPtr(42)));
            Assert.Equal(0, bridge.SaveToPDF(42));
            Assert.Equal(0, bridge.SaveToFileName(IntPtr.Zero, Path.GetTempPath(), "out.pdf", false));
            Assert.Equal(0, bridge.ShowSettings2(IntPtr.Zero));
            Assert.Equal(0, bridge.ShowBatchRedux(IntPtr.Zero));
            Assert.Equal(PushbuttonPub.Version ?? "", bridge.GetVersion2());
            // WhatToPlot alone lets the failure through to the caller.
            Assert.Throws<NullReferenceException>(() => bridge.WhatToPlot());
            Assert.Equal(1, bridge.AppDisconnect2());
        }

        // Global page setups are saved as XML (only the persistent keys) and read back as strings,
        // which the typed getters turn into values again.
        [Fact]
        public void PageSetupSettingsRoundTripThroughXml()
        {
            var settings = new DataHash();
            settings.Set("Index", 3);
            settings.Set("PaperWidth", 8.5);
            settings.Set("Landscape", true);
            settings.Set("Copies", 2);
            settings.Set("Scratch", "not saved");

            var text = new StringWriter();
            using (var xml = new XmlTextWriter(text))
                settings.WriteXml(xml, "Plans", new List<string> { "PaperWidth", "Landscape", "Copies" });

            var doc = new XmlDocument();
            doc.LoadXml(text.ToString());
            var read = new DataHash();
            Assert.Equal("Plans", read.ReadXml(doc.DocumentElement));
            Assert.Equal(3, read.GetInt("Index"));
            Assert.Equal(8.5, read.GetDouble("PaperWidth"));
            Assert.True(read.GetBool("Landscape"));
            Assert.Equal(2, read.GetInt("Copies"));
            Assert.Null(read.Get("Scratch"));

            // A node without its Name attribute is not a page setup: nothing is read.
            doc.DocumentElement.Attributes.RemoveNamedItem("Name");
            Assert.Null(new DataHash().ReadXml(doc.DocumentElement));
        }

        // The typed getters' rules, which every tab and the batch read settings through.
        [Fact]
        public void TypedGettersReadStoredFormsAndDefaults()
        {
            var d = new DataHash();
            d.Set("a", "0"); d.Set("b", "TRUE"); d.Set("c", "no"); d.Set("d", 0); d.Set("e", "12");
            Assert.False(d.GetBool("a"));
            Assert.True(d.GetBool("b"));
            Assert.True(d.GetBool("c"));      // any other text counts as true
            Assert.False(d.GetBool("d"));
            Assert.False(d.GetBool("missing"));
            Assert.Equal(12, d.GetInt("e"));
            Assert.Equal(0, d.GetInt("missing"));
            Assert.Equal("", d.GetString("missing"));

            d.SetString("flag", true);
            Assert.Equal("1", d.Get("flag"));
            d.Set("flag", null);              // Set cannot clear a key
            Assert.Equal("1", d.Get("flag"));
            Assert.Equal("1.5", DataHash.GetString(1.5));

            // A backup taken by UpdateSettings is what RestoreSettings brings back; CopyInto never
            // takes the other hash's Index.
            d.UpdateSettings();
            d.Set("e", "99");
            d.RestoreSettings();
            Assert.Equal(12, d.GetInt("e"));
            var other = new DataHash();
            other.Set("Index", 7); other.Set("e", "5");
            d.Set("Index", 1);
            d.CopyInto(other);
            Assert.Equal(1, d.GetInt("Index"));
            Assert.Equal(5, d.GetInt("e"));
        }

        // With several files selected the settings tab shows their intersection: keys that differ
        // become neutral (shown empty) and are not written back to the files.
        [Fact]
        public void SelectedFilesSettingsIntersectAndTransferOnlyCommonValues()
        {
            var first = new DataHash(); first.Set("Dpi", 300); first.Set("Color", "Gray"); first.Set("Index", 1);
            var second = new DataHash(); second.Set("Dpi", 600); second.Set("Color", "Gray"); second.Set("Only", "x");

            var merged = new IntersectedDataHash();
            merged.Intersect(first);
            merged.Intersect(second);
            Assert.True(merged.IsNeutral("DPI"));   // neutral keys match whatever their case
            Assert.False(merged.IsNeutral("Color"));
            Assert.Null(merged.Get("Dpi"));
            Assert.Equal("x", merged.Get("Only"));

            var target = new DataHash(); target.Set("Dpi", 150); target.Set("Index", 9);
            int updates = 0;
            merged.TransferTo(target, () => ++updates);
            Assert.Equal(150, target.GetInt("Dpi"));
            Assert.Equal("Gray", target.GetString("Color"));
            Assert.Equal(9, target.GetInt("Index"));
            Assert.Equal("x", target.GetString("Only"));
        }

        // A plug-in without a persistent list (APageSetup's default) saves every key of its global
        // page setups, the Index that orders them among them; the file reads back whole.
        [Fact]
        public void AGlobalPageSetupSavedWithAllItsKeysReadsBack()
        {
            var settings = new DataHash();
            settings.Set("Index", 2);
            settings.Set("PaperWidth", 8.5);

            var text = new StringWriter();
            using (var xml = new XmlTextWriter(text))
                settings.WriteXml(xml, "Plans", null);

            var doc = new XmlDocument();
            doc.LoadXml(text.ToString());
            var read = new DataHash();
            Assert.Equal("Plans", read.ReadXml(doc.DocumentElement));
            Assert.Equal(2, read.GetInt("Index"));
            Assert.Equal(8.5, read.GetDouble("PaperWidth"));
        }

        // A tab's updater keeps a snapshot of the selected files' intersection to compare against;
        // the snapshot still knows which keys differ between the files.
        [Fact]
        public void TheSnapshotOfSelectedFilesSettingsKeepsTheirNeutralKeys()
        {
            var first = new DataHash(); first.Set("Dpi", 300); first.Set("Color", "Gray");
            var second = new DataHash(); second.Set("Dpi", 600); second.Set("Color", "Gray");
            var merged = new IntersectedDataHash();
            merged.Intersect(first);
            merged.Intersect(second);

            var updater = new DataHashUpdater(merged);
            Assert.True(updater.Snapshot.IsNeutral("Dpi"));
            Assert.False(updater.Snapshot.IsNeutral("Color"));
        }
    }
}
