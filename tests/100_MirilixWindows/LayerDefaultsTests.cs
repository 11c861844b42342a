extern alias revu100;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs.PagesManagement.InsertFiles;
using revu100::Mirilix.Windows.Dialogs.Layers;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class LayerDefaultsTests
    {
        /// <summary>
        /// The overlay pages' defaults dialog: it opens on the stored overlay defaults (opacity as a
        /// percentage, the offset units' name), OK stores the edited ones (the percentage as a
        /// fraction), and Reset brings back the shipped defaults.
        /// </summary>
        [Fact]
        public void OverlayDefaultsOpenOnTheStoredOnesAndOKStoresTheEditedOnes()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = APreferences.Keg;
            float opacityBefore = keg.OverlayPagesDefaultOpacity;
            int color1Before = keg.OverlayPagesColor1;
            int unitsBefore = keg.OverlayPagesOffsetUnits;
            float scaleBefore = keg.OverlayPagesScale;
            try
            {
                keg.OverlayPagesDefaultOpacity = 0.5f;
                keg.OverlayPagesColor1 = BBColor.FromArgb(255, 10, 20, 30).ToArgb();
                keg.OverlayPagesOffsetUnits = (int)DocumentLayerItem.OffsetUnitsEnum.Centimeters;
                keg.OverlayPagesScale = 2f;

                var defaults = new LayerDefaultsViewModel(true, false);
                Assert.Equal(CoreLoc.Translated.StrOverlayDefaults, defaults.Title);
                Assert.Equal(50f, defaults.Opacity);
                Assert.Equal(CoreLoc.Translated.StrCentimeters, defaults.OffsetUnitsText);
                Assert.Equal(BBColor.FromArgb(255, 10, 20, 30).ToArgb(), defaults.Layer1Color.ToArgb());

                defaults.Opacity = 25f;
                defaults.OffsetUnits = (int)DocumentLayerItem.OffsetUnitsEnum.Points;
                defaults.Scale = 3f;
                defaults.OkCommand.Execute(null);

                Assert.Equal(0.25f, keg.OverlayPagesDefaultOpacity);
                Assert.Equal((int)DocumentLayerItem.OffsetUnitsEnum.Points, keg.OverlayPagesOffsetUnits);
                Assert.Equal(3f, keg.OverlayPagesScale);

                defaults.ResetCommand.Execute(null);
                Assert.Equal(keg.OverlayPagesDefaultOpacity_Default * 100f, defaults.Opacity);
                Assert.Equal(BBColor.FromArgb(keg.OverlayPagesColor1_Default).ToArgb(), defaults.Layer1Color.ToArgb());
            }
            finally
            {
                keg.OverlayPagesDefaultOpacity = opacityBefore;
                keg.OverlayPagesColor1 = color1Before;
                keg.OverlayPagesOffsetUnits = unitsBefore;
                keg.OverlayPagesScale = scaleBefore;
            }
        }
    }
}
