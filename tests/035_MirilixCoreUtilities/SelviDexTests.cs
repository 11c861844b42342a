using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.Batch;
using Xunit;
// Microsoft.Win32 also gets an IBBRegistry/IBBRegistryKey from 151 (Microsoft/Win32/Microsoft.Win32.cs).
using IBBRegistry = SelviDex.IBBRegistry;
using IBBRegistryKey = SelviDex.IBBRegistryKey;

namespace Mirilix.Tests.CoreUtilities
{
    // Jobs of 151_SelviDex (the plug-in framework, namespace SelviDex) that run without the PDF
    // engine: its registry wrappers (here against Mono's registry), measurement units, the batch
    // queue's steps, the warning shown before a batch run and the batch window's start dialog.
    public class SelviDexTests
    {
        // Plug-ins keep their settings under HKCU through BBRegistryFactory's registry and the
        // wrapped keys it hands out.
        [Fact]
        public void RegistryWrapperCreatesWritesReadsAndDeletesKeys()
        {
            string path = @"Software\Mirilix Software\Tests\SelviDex-" + Guid.NewGuid().ToString("N");
            string fullPath = @"HKEY_CURRENT_USER\" + path;
            IBBRegistry registry = BBRegistryFactory.GetRegistry();
            try
            {
                using (IBBRegistryKey key = registry.CurrentUser.CreateSubKey(path))
                {
                    key.SetValue("Width", "8.5");
                    key.SetValue("Count", 3, RegistryValueKind.DWord);
                    key.CreateSubKey("Plugins").Close();
                    Assert.Equal(2, key.ValueCount);
                    Assert.Equal(1, key.SubKeyCount);
                    Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("Count"));
                    Assert.Equal(new[] { "Count", "Width" }, key.GetValueNames().OrderBy(n => n));

                    key.DeleteValue("Width");
                    Assert.Equal("gone", key.GetValue("Width", "gone"));
                    Assert.Throws<ArgumentException>(() => { key.DeleteValue("Width"); });
                    key.DeleteValue("Width", false);
                }

                using (IBBRegistryKey readOnly = registry.CurrentUser.OpenSubKey(path))
                {
                    Assert.Equal(3, readOnly.GetValue("Count"));
                    Assert.Equal("Plugins", readOnly.GetSubKeyNames().Single(), ignoreCase: true); // Mono keeps key names in lower case
                    Assert.Null(readOnly.OpenSubKey("Missing"));
                }

                // Whole-path reads and writes, as the plug-ins' settings code does them.
                registry.SetValue(fullPath, "Name", "Revu");
                Assert.Equal("Revu", registry.GetValue(fullPath, "Name", null));
                Assert.Equal("default", registry.GetValue(fullPath, "Missing", "default"));
            }
            finally
            {
                registry.CurrentUser.DeleteSubKeyTree(path, false);
            }
            Assert.Null(registry.CurrentUser.OpenSubKey(path));
        }

        // The settings tabs show page sizes in the unit the user picks; every conversion goes
        // through inches, and text boxes are rounded per unit and trimmed.
        [Fact]
        public void UnitsConvertThroughInchesAndFormatTextBoxesPerUnit()
        {
            var units = new Units(Units.BbUnits.Millimeters);
            Assert.Equal(2.0, units.Convert(50.8, Units.BbUnits.Millimeters, Units.BbUnits.Inches), 10);
            Assert.Equal(144.0, units.ConvertFromBaseUnit(50.8, Units.BbUnits.Pixels), 10);
            Assert.Equal(25.4, units.ConvertToBaseUnit(1.0, Units.BbUnits.Inches), 10);
            Assert.Equal(0.0, units.Convert(1.0, Units.BbUnits.Invalid, Units.BbUnits.Inches));
            Assert.Equal("", units.ConvertFromBaseUnit("not a number", Units.BbUnits.Inches));
            Assert.Equal("", units.ConvertFromBaseUnit("", Units.BbUnits.Inches));

            var box = new TextBox { Text = "1.50" };
            units.FormatTextBox(ref box, Units.BbUnits.Inches);
            Assert.Equal("1.5", box.Text);
            box.Text = "2";
            units.FormatTextBox(ref box, Units.BbUnits.Inches);
            Assert.Equal("2", box.Text);
            box.Text = "100";
            units.FormatTextBox(ref box);
            Assert.Equal("100", box.Text);
            box.Text = "3.14159";
            units.FormatTextBox(ref box, Units.BbUnits.Millimeters);
            Assert.Equal("3.14", box.Text);
        }

        // A changed unit is announced before it takes effect, and only when it really changes.
        [Fact]
        public void UnitChangeIsAnnouncedBeforeItTakesEffect()
        {
            var units = new Units(Units.BbUnits.Inches);
            var seen = new List<(Units.BbUnits newUnit, Units.BbUnits whileHandled)>();
            units.OnUnitsChanged += u => seen.Add((u, units.Unit));

            units.Unit = Units.BbUnits.Millimeters;
            units.Unit = Units.BbUnits.Millimeters;

            Assert.Equal(new[] { (Units.BbUnits.Millimeters, Units.BbUnits.Inches) }, seen);
            Assert.Equal(Units.BbUnits.Millimeters, units.Unit);
            Assert.Equal(0.0, units.ConvertFromBaseUnit(0.0, Units.BbUnits.Pixels));
        }

        // Each step of a batch run names its action and state in the user's language; a step
        // that takes a new parameter loses its old error text.
        [Fact]
        public void BatchStepsNameTheirActionAndState()
        {
            var open = new BatchCommand { Command = BatchCommandEnum.BATCH_OPEN, FileName = "a.dwg" };
            Assert.Equal(CoreLoc.Translated.OpenToolStripMenuItem, open.ToString());
            Assert.Equal(CoreLoc.Translated.PbSaveAsResultEnu_StartValue, open.StateString());

            var plot = new BatchCommand
            {
                Command = BatchCommandEnum.BATCH_PLOT_DOC_DISTILLERY,
                CommandState = BatchCommandState.CMD_ERROR,
                Param = new object(),
            };
            Assert.Equal(CoreLoc.Translated.BatchCommand_ConvertDistillery, plot.ToString());
            Assert.Equal(CoreLoc.Translated.StrError, plot.StateString());
            Assert.Equal("", plot.ErrorMessage);
            Assert.Equal("", new BatchCommand { Command = (BatchCommandEnum)99 }.ToString());
        }

        // Before a batch run the user is warned about documents with unsaved changes; Continue
        // goes on with the run.
        [Fact]
        public void UnsavedDocumentsAreListedBeforeABatchRun()
        {
            using (var form = new FormWarnBatch(new List<string> { @"C:\plans\a.dwg", @"C:\plans\b.dwg" }))
            {
                Assert.Equal(CoreLoc.Translated.Text_FormWarnBatch, form.Text);
                var list = form.Controls.OfType<ListBox>().Single();
                Assert.Equal(new object[] { @"C:\plans\a.dwg", @"C:\plans\b.dwg" }, list.Items.Cast<object>());
                var continueButton = form.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK);
                Assert.Equal(CoreLoc.Translated.ButtonContinue, continueButton.Text);

                form.Shown += (s, e) => continueButton.PerformClick();
                Assert.Equal(DialogResult.OK, form.ShowDialog());
            }
        }

        // The batch window's start dialog lists the recent batch lists, and OK opens the one
        // selected: it is offered only while one is.
        [Fact]
        public void TheBatchStartDialogOffersOkOnlyWhileARecentListIsSelected()
        {
            string list = Path.GetTempFileName();
            // the batch's settings key (BatchConst is the framework's own)
            string settings = (string)typeof(BatchStartupForm).Assembly.GetType("SelviDex.Batch.BatchConst")
                .GetField("PLUGINS_BATCH_SETTINGS_KEY").GetValue(null);
            bool whileSelected = false, afterDeselect = true;
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(settings))
                    key.SetValue("RecentFiles", list);
                using (var form = new BatchStartupForm())
                {
                    form.Shown += (s, e) =>
                    {
                        var recent = (ListView)form.Controls.Find("listViewRecent", true)[0];
                        var ok = (Button)form.Controls.Find("buttonOK", true)[0];
                        recent.Items[0].Selected = true;
                        whileSelected = ok.Enabled;
                        recent.Items[0].Selected = false;
                        afterDeselect = ok.Enabled;
                        form.Close();
                    };
                    form.ShowDialog();
                }
                Assert.True(whileSelected);
                Assert.False(afterDeselect);
            }
            finally
            {
                File.Delete(list);
                using (var key = Registry.CurrentUser.CreateSubKey(settings))
                    key.DeleteValue("RecentFiles", false);
            }
        }
    }
}
