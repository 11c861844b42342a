extern alias revu100;
using System;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Interfaces;
using revu100::Mirilix.Windows.Support.Preferences;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferenceDeploymentProviderTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "PrefDeploy" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        private string Touch(string pDirectory, string pName)
        {
            Directory.CreateDirectory(pDirectory);
            string path = Path.Combine(pDirectory, pName);
            File.WriteAllText(path, "<x/>");
            return path;
        }

        /// <summary>
        /// The start's deployment list reads the bundled files of the program's language folder, each type by its
        /// own mask: the tool sets item lists the tool set file there and neither the profile nor a file left in
        /// the folder above it; the user's folder is made for it.
        /// </summary>
        [Fact]
        public void TheToolSetsItemListsTheLanguageFoldersToolSetFiles()
        {
            string source = Path.Combine(_root, "Common");
            string target = Path.Combine(_root, "User");
            string language = Path.Combine(source, LocalizationUtil.CurrentLanguage.ShortCode);
            Touch(language, "Default.btx");
            Touch(language, "Default.bpx");
            Touch(source, "Old.btx");

            var provider = new PreferenceDeploymentProvider(source, target);
            IPreferenceDeploymentItem toolSets = provider.Find(PreferenceType.ToolSets);

            Assert.Equal(new[] { "Default.btx" }, toolSets.GetSourceFiles().Select(Path.GetFileName).ToArray());
            Assert.Equal(target, toolSets.TargetDirectory);
            Assert.True(Directory.Exists(target));
        }

        /// <summary>
        /// Built-in profiles share the profiles' mask but deploy from and to their own _BuiltIn folders.
        /// </summary>
        [Fact]
        public void BuiltInProfilesComeFromTheirOwnFolder()
        {
            string source = Path.Combine(_root, "Common");
            string target = Path.Combine(_root, "User");
            Touch(source, "Mine.bpx");
            Touch(Path.Combine(source, "_BuiltIn"), "Shipped.bpx");

            var provider = new PreferenceDeploymentProvider(source, target);

            Assert.Equal(new[] { "Shipped.bpx" }, provider.Find(PreferenceType.BuiltIn).GetSourceFiles().Select(Path.GetFileName).ToArray());
            Assert.Equal(new[] { "Mine.bpx" }, provider.Find(PreferenceType.Profiles).GetSourceFiles().Select(Path.GetFileName).ToArray());
        }
    }
}
