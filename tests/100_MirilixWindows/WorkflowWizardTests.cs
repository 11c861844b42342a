extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DradeZa;
using Mirilix.Core.Localization;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.Workflows;
using revu100::Mirilix.Windows.Workflows;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    [Collection("Redline.Core")]
    public class WorkflowWizardTests
    {
        private static Workflow MakeWorkflow(string key, string path, string startPage, string profile, string version)
        {
            return new Workflow(key, path, null, "descr", "icon.png", "image.png", startPage, profile, profile + ".bpx", null, version, 0, null, null, false);
        }

        private static object NewWizard(List<Workflow> workflows, bool initial)
        {
            Type type = typeof(Workflow).Assembly.GetType("Mirilix.Windows.Dialogs.Workflows.WorkflowWizardViewModel", true);
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { workflows, initial, true }, null);
        }

        private static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        /// <summary>
        /// The workflow wizard as the program opens it the first time: titled as the initial choice
        /// with Skip; choosing a workflow marks the choice and offers to load its profile; the
        /// cloud workflow shows no image.
        /// </summary>
        [Fact]
        public void ChoosingAWorkflowOffersItsProfile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wf-" + Guid.NewGuid().ToString("N"));
            var markup = MakeWorkflow("MARKUP", folder, null, "Markup", "2.1");
            var cloud = MakeWorkflow("BBCLOUD", null, null, "Cloud", null);
            object wizard = NewWizard(new List<Workflow> { markup, cloud }, true);

            Assert.Equal(CoreLoc.Translated.StrInitialWorkflowWizard, Get(wizard, "Title"));
            Assert.Equal(CoreLoc.Translated.StrSkip, Get(wizard, "SkipOrCancelText"));
            Assert.False((bool)Get(wizard, "IsSelected"));

            wizard.GetType().GetProperty("SelectedWorkflow").SetValue(wizard, markup);
            Assert.True((bool)Get(wizard, "IsSelected"));
            Assert.Equal(string.Format(CoreLoc.Translated.StrLoadXProfile, "Markup"), Get(wizard, "LoadProfileText"));
            Assert.True((bool)Get(wizard, "ShowImage"));

            wizard.GetType().GetProperty("SelectedWorkflow").SetValue(wizard, null);
            Assert.Same(markup, Get(wizard, "SelectedWorkflow"));
            wizard.GetType().GetProperty("SelectedWorkflow").SetValue(wizard, cloud);
            Assert.False((bool)Get(wizard, "ShowImage"));

            object later = NewWizard(new List<Workflow> { markup }, false);
            Assert.Equal(CoreLoc.Translated.StrWorkflowWizard, Get(later, "Title"));
            Assert.Equal(CoreLoc.Translated.StrCancel, Get(later, "SkipOrCancelText"));
        }

        /// <summary>
        /// A workflow's start page: a file under its folder (index.html when unset), a web address
        /// as is, and for the cloud workflow the default cloud address while no user is signed in.
        /// </summary>
        [Fact]
        public void StartPageIsAFileOfTheFolderOrAWebAddress()
        {
            Assert.NotNull(RedlineContainer.Host);
            string folder = Path.Combine(Path.GetTempPath(), "wf");
            Assert.Equal(Path.Combine(folder, "index.html"), MakeWorkflow("A", folder, null, "A", null).StartPageUrl);
            Assert.Equal("http://localhost/start", MakeWorkflow("A", folder, "http://localhost/start", "A", null).StartPageUrl);
            Assert.Equal(Path.Combine(folder, "A.bpx"), MakeWorkflow("A", folder, null, "A", null).AbsoluteProfilePath);

            Assert.Null(Redline.Core.MirilixCloudUrl);
            Assert.Equal("https://app.cloud.example/", MakeWorkflow("BBCLOUD", folder, "page.html", "Cloud", null).StartPageUrl);
        }

        /// <summary>
        /// Versions compare by major then minor (parts past the second are ignored, none means 1.0);
        /// a version that is not a number is refused.
        /// </summary>
        [Fact]
        public void VersionsCompareByMajorThenMinor()
        {
            var v2 = MakeWorkflow("A", null, null, "A", "2");
            var v1_9 = MakeWorkflow("A", null, null, "A", "1.9.7");
            var unset = MakeWorkflow("A", null, null, "A", null);

            Assert.True(v2.IsNewerVersionThan(v1_9));
            Assert.False(v1_9.IsNewerVersionThan(v2));
            Assert.True(v1_9.IsNewerVersionThan(unset));
            Assert.False(unset.IsNewerVersionThan(MakeWorkflow("A", null, null, "A", "1.0")));
            Assert.Throws<InvalidDataException>(() => MakeWorkflow("A", null, null, "A", "1.x"));
        }

        /// <summary>
        /// A manifest without a Version is read as version 1, not new, also when its key is among
        /// the viewed workflows.
        /// </summary>
        [Fact]
        public void AManifestWithoutAVersionIsRead()
        {
            Assert.NotNull(RedlineContainer.Host);
            string before = APreferences.Keg.ViewedWorkflows;
            try
            {
                APreferences.Keg.ViewedWorkflows = "MARKUP:2;";
                Workflow markup = WorkflowManager.CreateWorkflowFromManifest("{ \"Key\": \"MARKUP\", \"Name\": \"Markup\" }", Path.GetTempPath());

                Assert.NotNull(markup);
                Assert.Equal(1, markup.MajorVersion);
                Assert.False(markup.HasNewMajorVersion);
            }
            finally
            {
                APreferences.Keg.ViewedWorkflows = before;
            }
        }
    }
}
