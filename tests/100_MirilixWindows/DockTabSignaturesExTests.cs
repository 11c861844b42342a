extern alias revu100;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Tabs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    [Collection("Redline.Core")]
    public class DockTabSignaturesExTests
    {
        private static readonly string[] s_aSigningFeatures = { "Document.Sign", "Markup.DigitalSignature", "Document.SignatureCertify" };

        /// <summary>
        /// The program's dock tabs load the framework's signatures tab with the program's extender,
        /// which puts the three signing commands first in the tab's tool strip, each button showing
        /// its feature.
        /// </summary>
        [Fact]
        public void SignaturesTabShowsTheSigningButtonsFirst()
        {
            Assert.NotNull(RedlineContainer.Host);
            var features = Redline.Core.FeatureManager;
            foreach (string key in s_aSigningFeatures)
            {
                if (!features.Any(f => f.ID == key))
                    features.Register(key, key, (s, e) => { });
            }

            // The program's dock tabs register their preferences before the framework loads; the
            // shared host has loaded, so its signatures loader is called as the registry calls it.
            var tabs = FormatterServices.GetUninitializedObject(typeof(revu100::Mirilix.Windows.DockTabs));
            var load = tabs.GetType().GetMethod("LoadSignatures", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var tab = (DockTab)load.Invoke(tabs, new object[] { ADockTabs.Signatures, "Signatures" }))
            {
                Assert.IsType<DockTabSignatures>(tab);
                Assert.IsType<DockTabSignaturesEx>(tab.Extender);

                var strip = tab.ToolStrip;
                Assert.True(strip.Items.Count > s_aSigningFeatures.Length);
                for (int i = 0; i < s_aSigningFeatures.Length; i++)
                    Assert.Equal(features[s_aSigningFeatures[i]].ToolbarString, strip.Items[i].ToolTipText);
            }
        }
    }
}
