using System;
using Mirilix.Core.Utilities.Features;
using Xunit;

namespace Mirilix.Tests.Features
{
    // The feature safe (207) as the application holds it before the safe file is read: an empty safe
    // grants no feature and cannot be written to grant one.
    public class FeatureSafeTests
    {
        [Fact]
        public void AnEmptySafeGrantsNoFeatureAndRefusesToBeSet()
        {
            FeatureSafe safe = new FeatureSafe();

            Assert.False(safe.GetFeature(FeatureSafe.FeatureSafeEnu.ExportToOffice));
            Assert.False(safe.GetFeature(FeatureSafe.FeatureSafeEnu.SelfSignCertificates));
            Assert.Throws<Exception>(() => safe.SetFeatures(FeatureSafe.FeatureSafeEnu.All));
            Assert.False(safe.GetFeature(FeatureSafe.FeatureSafeEnu.ExportToOffice));
        }
    }
}
