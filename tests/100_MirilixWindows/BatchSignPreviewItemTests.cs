extern alias revu100;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Units;
using Mirilix.Types.Core.Enums;
using revu100::Mirilix.Windows.Dialogs.BatchSign;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class BatchSignPreviewItemTests
    {
        /// <summary>
        /// The batch sign-and-seal dialog's page-size list: a size group shows its page size in
        /// the application units, followed by the units' name.
        /// </summary>
        [Fact]
        public void PageSizeShowsInTheApplicationUnits()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var before = APreferences.Keg.ApplicationUnits;
            try
            {
                APreferences.Keg.ApplicationUnits = UnitsEnu.Inches;
                var letter = new BatchSignPreviewItem(612f, 792f, new List<Page>(), new UnitsManager());

                Assert.Equal("8.50 x 11.00 " + APreferences.UnitsEnuToString(UnitsEnu.Inches), letter.ToString());
            }
            finally
            {
                APreferences.Keg.ApplicationUnits = before;
            }
        }

        /// <summary>
        /// Two size groups are the same when their sizes agree within a thousandth of a point and
        /// their pages and chosen positions match; another seal position makes them differ.
        /// </summary>
        [Fact]
        public void SizeGroupsMatchWithinTheToleranceAndOnTheSamePositions()
        {
            var pages = new List<Page>();
            var units = new UnitsManager();
            var a = new BatchSignPreviewItem(612f, 792f, pages, units) { SignaturePos = new BBPoint(10, 20), SealPos = new BBPoint(30, 40), DatePos = new BBPoint(50, 60) };
            var b = new BatchSignPreviewItem(612.0005f, 792f, pages, units) { SignaturePos = new BBPoint(10, 20), SealPos = new BBPoint(30, 40), DatePos = new BBPoint(50, 60) };
            var c = new BatchSignPreviewItem(612.01f, 792f, pages, units) { SignaturePos = new BBPoint(10, 20), SealPos = new BBPoint(30, 40), DatePos = new BBPoint(50, 60) };

            Assert.True(a.Equals(b));
            Assert.False(a.Equals(c));

            b.SealPos = new BBPoint(31, 40);
            Assert.False(a.Equals(b));
        }
    }
}
