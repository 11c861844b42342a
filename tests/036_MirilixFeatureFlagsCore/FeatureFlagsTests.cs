using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mirilix.FeatureFlags.Core;
using Xunit;

namespace Mirilix.Tests.FeatureFlags
{
    public class FeatureFlagsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ff-tests-" + Guid.NewGuid().ToString("N"));

        public FeatureFlagsTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { Directory.Delete(_dir, true); }

        private string WriteFlags(string xml)
        {
            var path = Path.Combine(_dir, "FeatureFlags.xml");
            File.WriteAllText(path, xml);
            return path;
        }

        // How the program reads a flag: the file's entries, the defaults for what the file lacks,
        // and off for anything else.
        [Fact]
        public void ReadsFlagsFromTheFileWithDefaultsForMissingEntries()
        {
            var path = WriteFlags(
                "<FeatureFlags>" +
                "<Feature Name=\"Analytics\" Enabled=\"True\"/>" +
                "<Feature Name=\"ToolChestUseNew\" Enabled=\"false\"/>" +
                "<Feature Name=\"NoSuchFlag\" Enabled=\"true\"/>" +
                "<Feature Name=\"RevuStitching\"/>" +
                "<Feature Name=\"Testing\" Enabled=\"yes\"/>" +
                "</FeatureFlags>");
            var defaults = new Dictionary<FeatureFlagDefinition, FeatureFlagData>
            {
                { FeatureFlagDefinition.ToolChestUseNew, new FeatureFlagData(true) },
                { FeatureFlagDefinition.RevuSelectionCycle, new FeatureFlagData(true) },
            };

            var flags = new Mirilix.FeatureFlags.Core.FeatureFlags(path, null, defaults);

            Assert.True(flags[FeatureFlagDefinition.Analytics]);
            Assert.False(flags[FeatureFlagDefinition.ToolChestUseNew]);   // the file wins over the default
            Assert.True(flags[FeatureFlagDefinition.RevuSelectionCycle]); // default fills the gap
            Assert.False(flags[FeatureFlagDefinition.RevuStitching]);     // no Enabled: skipped
            Assert.False(flags[FeatureFlagDefinition.Testing]);           // unreadable value: off
            Assert.False(flags[FeatureFlagDefinition.RevuCloudToolSets]); // no entry at all: off
        }

        // The program reads its flags through the process-wide holder: with no flags file in the common
        // application data folder, the four flags it turns on by default are on and the others off.
        [Fact]
        public void TheProgramsHolderStartsWithItsDefaults()
        {
            FeatureFlagsCollection.SetFeatureFlags(null);
            Assert.True(FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuSelectionCycle]);
            Assert.True(FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolChestUseNew]);
            Assert.False(FeatureFlagsCollection.Current[FeatureFlagDefinition.Testing]);
            FeatureFlagsCollection.SetFeatureFlags(null);
        }

        // A file that is missing, broken or of another shape gives no flags instead of an error.
        [Fact]
        public void BadOrMissingFilesGiveOnlyTheDefaults()
        {
            var io = new FileSystemFeatureFlagFileIO();
            Assert.Empty(io.Load(Path.Combine(_dir, "absent.xml")));
            Assert.Empty(io.Load((string)null));
            Assert.Empty(io.Load(WriteFlags("<FeatureFlags><Feature Name=")));
            Assert.Empty(io.Load(WriteFlags("<Flags><Feature Name=\"Analytics\" Enabled=\"true\"/></Flags>")));

            // An external entity is not resolved: the document is read as if the DTD were not there.
            var withDtd = WriteFlags("<?xml version=\"1.0\"?><!DOCTYPE FeatureFlags [<!ENTITY x SYSTEM \"file:///etc/passwd\">]>" +
                                     "<FeatureFlags><Feature Name=\"Analytics\" Enabled=\"true\"/></FeatureFlags>");
            Assert.True(io.Load(withDtd)[FeatureFlagDefinition.Analytics].Enabled);

            // A repeated name stops the read there; what was read before stays.
            var dup = io.Load(WriteFlags("<FeatureFlags><Feature Name=\"Analytics\" Enabled=\"true\"/>" +
                                         "<Feature Name=\"Analytics\" Enabled=\"false\"/>" +
                                         "<Feature Name=\"Testing\" Enabled=\"true\"/></FeatureFlags>"));
            Assert.True(dup[FeatureFlagDefinition.Analytics].Enabled);
            Assert.False(dup.ContainsKey(FeatureFlagDefinition.Testing));

            var flags = new Mirilix.FeatureFlags.Core.FeatureFlags(Path.Combine(_dir, "absent.xml"), null,
                new Dictionary<FeatureFlagDefinition, FeatureFlagData> { { FeatureFlagDefinition.Testing2, new FeatureFlagData(true) } });
            Assert.True(flags[FeatureFlagDefinition.Testing2]);
        }

        // Saving cloud updates rewrites the file: updated values replace stored ones, new flags are
        // appended, Protected is kept only where true, and the folder is made when missing.
        [Fact]
        public void SaveRewritesTheFileWithUpdatesAndProtectedMarks()
        {
            var path = Path.Combine(_dir, "sub", "FeatureFlags.xml");
            var current = new Dictionary<FeatureFlagDefinition, FeatureFlagData>
            {
                { FeatureFlagDefinition.Analytics, new FeatureFlagData(true, true) },
                { FeatureFlagDefinition.Testing, new FeatureFlagData(false) },
            };
            var updated = new Dictionary<FeatureFlagDefinition, FeatureFlagData>
            {
                { FeatureFlagDefinition.Testing, new FeatureFlagData(true) },
                { FeatureFlagDefinition.RevuStitching, new FeatureFlagData(true, true) },
            };

            var io = new FileSystemFeatureFlagFileIO();
            Assert.True(io.Save(current, updated, path, null));

            var read = io.Load(path);
            Assert.Equal(3, read.Count);
            Assert.True(read[FeatureFlagDefinition.Analytics].Enabled);
            Assert.True(read[FeatureFlagDefinition.Analytics].Protected);
            Assert.True(read[FeatureFlagDefinition.Testing].Enabled);
            Assert.False(read[FeatureFlagDefinition.Testing].Protected);
            Assert.True(read[FeatureFlagDefinition.RevuStitching].Enabled);
            Assert.True(read[FeatureFlagDefinition.RevuStitching].Protected);
            Assert.Null(XDocument.Load(path).Root.Elements("Feature")
                .First(e => (string)e.Attribute("Name") == "Testing").Attribute("Protected"));
        }
    }
}
