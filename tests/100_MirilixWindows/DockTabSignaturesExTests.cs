extern alias revu100;
using System;
using System.Linq;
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
        /// The program's extender of the framework's signatures tab: it creates the tab and puts the
        /// three signing commands first in the tab's tool strip, each button showing its feature.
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

            var extender = (DockTabSignaturesEx)Activator.CreateInstance(typeof(DockTabSignaturesEx), true);
            using (var tab = extender.Create())
            {
                Assert.IsType<DockTabSignatures>(tab);

                var strip = extender.BuildToolStrip();
                Assert.True(strip.Items.Count > s_aSigningFeatures.Length);
                for (int i = 0; i < s_aSigningFeatures.Length; i++)
                    Assert.Equal(features[s_aSigningFeatures[i]].ToolbarString, strip.Items[i].ToolTipText);
            }
        }
    }
}
