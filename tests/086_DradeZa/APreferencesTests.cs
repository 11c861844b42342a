using DradeZa;
using DradeZa.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class APreferencesTests
    {
        /// <summary>
        /// Sign and seal keeps the seal recovery and the date recovery choices apart.
        /// </summary>
        [Fact]
        public void DateRecoveryDoesNotOverwriteSealRecovery()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            bool sealBefore = APreferences.Keg.SignSealAllowSealRecovery;
            bool dateBefore = APreferences.Keg.SignSealAllowMarkupRecoveryDate;
            try
            {
                APreferences.Keg.SignSealAllowSealRecovery = true;
                APreferences.Keg.SignSealAllowMarkupRecoveryDate = false;

                Assert.True(APreferences.Keg.SignSealAllowSealRecovery);
                Assert.False(APreferences.Keg.SignSealAllowMarkupRecoveryDate);
            }
            finally
            {
                APreferences.Keg.SignSealAllowSealRecovery = sealBefore;
                APreferences.Keg.SignSealAllowMarkupRecoveryDate = dateBefore;
            }
        }

        /// <summary>
        /// A fractional offset distance reads back as stored.
        /// </summary>
        [Fact]
        public void OffsetDistanceKeepsItsFraction()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            float before = APreferences.Keg.OffsetDistance;
            try
            {
                APreferences.Keg.OffsetDistance = 2.5f;

                Assert.Equal(2.5f, APreferences.Keg.OffsetDistance);
            }
            finally
            {
                APreferences.Keg.OffsetDistance = before;
            }
        }
    }
}
