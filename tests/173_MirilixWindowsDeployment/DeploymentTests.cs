using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Windows.Deployment;
using Mirilix.Windows.Deployment.Models;
using Mirilix.Windows.Deployment.ViewModels;
using Xunit;

namespace Mirilix.Tests.WindowsDeployment
{
    public class DeploymentTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "w173-" + Guid.NewGuid().ToString("N"));

        public DeploymentTests() { Directory.CreateDirectory(_root); }

        public void Dispose() { Directory.Delete(_root, true); }

        private string Source(string name, string text)
        {
            var dir = Path.Combine(_root, "src");
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        // AssetModel.BuildScript shows copy failures with WPF's MessageBox, so Mono's JIT needs
        // PresentationFramework (not in Mono) before the method can run; this job runs on Windows only.
        [Fact]
        public void InstallCommandCarriesLanguageTransformAndOcrStep()
        {
            var model = new DeploymentModel { DeploymentFolderPath = _root, MsiPath = "/in/Revu x64.msi", OcrPath = "/in/ZenneTra x64.msi" };
            Assert.Equal("START /WAIT msiexec.exe /i \"" + Path.Combine(_root, "ZenneTra x64.msi") + "\" /qn && msiexec.exe /i \""
                + Path.Combine(_root, "Revu x64.msi") + "\" TRANSFORMS=\"" + Path.Combine(_root, "Revu x64.mst") + "\" /qn",
                model.GenerateScript());

            // A chosen language adds the MSI's embedded language transform; not silent gives basic UI.
            model.OcrPath = null;
            model.IsSilent = false;
            model.SelectedLanguage = new LanguageItem(Mirilix.Core.Utilities.LanguageID.German);
            Assert.Contains("TRANSFORMS=\":" + (ushort)Mirilix.Core.Utilities.LanguageID.German + ";", model.GenerateScript());
            Assert.EndsWith(".mst\" /qb", model.GenerateScript());
        }

        [Fact]
        public void PatchDeploymentCopiesPatchAndPutsSettingsOnCommandLine()
        {
            var msp = Source("Revu.msp", "patch");
            var deploy = Path.Combine(_root, "deploy");
            Directory.CreateDirectory(deploy);
            var model = new DeploymentModel
            {
                DeploymentFolderPath = deploy, MspPath = msp, Administrator = false, Revit = true, Navisworks = false,
                EnableWelcomePage = false, SerialNumber = "TRIAL", RevuPreferencesPath = "C:\\p\\\"prefs\".xml"
            };

            model.GenerateDeploymentFiles();
            Assert.Equal("patch", File.ReadAllText(Path.Combine(deploy, "Revu.msp")));

            var script = model.GenerateScript();
            Assert.StartsWith("msiexec.exe /p \"" + Path.Combine(deploy, "Revu.msp") + "\"", script);
            // Every feature on except the admin button: 65535 - 128. Revit alone drops the shared
            // Revit/Navisworks plug-in bit: 511 - 16.
            Assert.Contains(" BB_FEATURES=\"65407\"", script);
            Assert.Contains(" MBCODE=\"495\"", script);
            Assert.Contains(" DISABLE_WELCOME=\"1\"", script);
            Assert.Contains(" BB_SERIALNUMBER=\"TRIAL\"", script);
            Assert.Contains(" BB_REVUPREFERENCES=\"C:\\p\\prefs.xml\"", script);
            Assert.DoesNotContain("BB_PRODUCTKEY", script);
            Assert.EndsWith(" REINSTALLMODE=omus REINSTALL=ALL REBOOT=ReallySuppress /qn", script);
        }

        [Fact]
        public void SerialAndProductKeyRules()
        {
            var model = new DeploymentModel();
            string error;
            Assert.True(model.IsValidSerial("TRIAL", out error));
            Assert.True(model.IsValidSerial("1234567", out error));
            Assert.False(model.IsValidSerial("123456", out error));
            Assert.Equal("Please enter a valid serial number", error);
            Assert.False(model.IsValidSerial("12345A7", out error));
            Assert.False(model.IsValidSerial("", out error));
            Assert.Equal("Please Enter a serial number", error);

            Assert.True(model.IsValidProductKey("ABCDE-1234567", out error));
            Assert.False(model.IsValidProductKey("ABCDE_1234567", out error));
            Assert.False(model.IsValidProductKey("ABCDE-123456", out error));
            Assert.False(model.IsValidProductKey("", out error));
            Assert.Equal("Please Enter a product key", error);
            // An empty key passes only with the trial serial.
            model.SerialNumber = "TRIAL";
            Assert.True(model.IsValidProductKey("", out error));
        }

        [Fact]
        public void LicencePageTrialAndValidationErrors()
        {
            var model = new DeploymentModel();
            var page = new LicenseInformationViewModel(model, new List<ProgressItem>());

            page.SerialNumber = "12345";
            Assert.False(page.IsValidated);
            Assert.True(page.HasErrors);
            Assert.NotEmpty(page.GetErrors(nameof(page.SerialNumber)));

            page.SerialNumber = "1234567";
            page.ProductKey = "ABCDE-1234567";
            Assert.True(page.IsValidated);
            Assert.False(page.HasErrors);

            // Trial: serial becomes TRIAL, the key is cleared and both fields are disabled.
            page.UseTrial = true;
            Assert.Equal("TRIAL", model.SerialNumber);
            Assert.Null(model.ProductKey);
            Assert.False(page.IsProductKeyEnabled);
            Assert.False(page.IsSerialEnabled);
            Assert.True(page.IsValidated);
        }

        [Fact]
        public void LocationPagesRequireFolderInstallerAndTransformWhenReusingConfiguration()
        {
            var model = new DeploymentModel { DeploymentFolderPath = _root, MsiPath = "/in/Revu.msi" };
            var page = new NewDeploymentLocationViewModel(model, new List<ProgressItem>());
            Assert.True(page.IsValidated);
            page.UseConfigFromPrev = true;
            Assert.False(page.IsValidated);
            page.MstPath = "/in/old.mst";
            Assert.True(page.IsValidated);
            page.DeploymentFolderPath = "";
            Assert.False(page.IsValidated);

            var patchModel = new DeploymentModel { DeploymentFolderPath = _root, MspPath = "/in/Revu.msp", MstPath = "/in/old.mst" };
            var patch = new PatchDeploymentLocationViewModel(patchModel, new List<ProgressItem>());
            Assert.True(patch.IsValidated);
            // Reusing the previous configuration of a patch needs the MSI as well as the MST.
            patch.UseConfigFromPrev = true;
            Assert.False(patch.IsValidated);
        }

        [Fact]
        public void ConfigPageButtonsFollowPathsAndPageSize()
        {
            var model = new DeploymentModel { JobOptionsPath = "/jobs" };
            var page = new DeploymentConfigViewModel(model, new List<ProgressItem>());
            Assert.Equal("X", page.JobOptionsContent);
            Assert.Equal("...", page.RevuPreferencesContent);
            page.RevuPreferencesPath = "/p.xml";
            Assert.Equal("X", page.RevuPreferencesContent);
            page.RevuPreferencesPath = null;
            Assert.Equal("...", page.RevuPreferencesContent);

            Assert.Equal("Default", page.SelectedDefaultPageSize.ToString());
            page.SelectedDefaultPageSize = new DefaultPageSizeItem("A4");
            Assert.Equal("A4", model.DefaultPageSize);
            Assert.Equal("A4", page.SelectedDefaultPageSize.ToString());
            // With a patch the language cannot be changed.
            model.MspPath = "/in/Revu.msp";
            Assert.False(page.IsLanguageEnabled);
        }
    }
}
