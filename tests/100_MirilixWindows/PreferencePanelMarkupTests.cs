extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFTypes;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class PreferencePanelMarkupTests
    {
        /// <summary>
        /// The preferences' markup panel: a negative snapshot resolution opens as the screen option,
        /// the stored image encoding and drag behaviour are picked, and on OK the chosen resolution,
        /// encoding and drag behaviour are stored; the screen option is stored as -1.
        /// </summary>
        [Fact]
        public void OpensOnStoredChoicesAndOKStoresThem()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            int resolutionBefore = APreferences.Keg.SnapshotResolution;
            ImageTypeEnum encodingBefore = APreferences.Keg.DefaultImageEncoding;
            APreferences.DragBehaviorForShapesEnum dragBefore = APreferences.Keg.DragBehaviorForShapes;
            try
            {
                APreferences.Keg.SnapshotResolution = -1;
                APreferences.Keg.DefaultImageEncoding = ImageTypeEnum.JPEG2000;
                APreferences.Keg.DragBehaviorForShapes = APreferences.DragBehaviorForShapesEnum.DragRectangle;

                var panel = new PreferencePanelMarkupViewModel();
                Assert.Same(panel.SnapshotResolution.First(), panel.SelectedSnapshotResolution);
                Assert.Equal(ImageTypeEnum.JPEG2000, panel.SelectedDefaultImageEncoding.Value);
                Assert.Equal(APreferences.DragBehaviorForShapesEnum.DragRectangle, panel.SelectedDragBehaviorForShapes.Value);

                panel.SelectedSnapshotResolution = panel.SnapshotResolution.Single(x => x.Value == "150");
                panel.SelectedDefaultImageEncoding = panel.DefaultImageEncoding.Single(x => x.Value == ImageTypeEnum.JPEG);
                panel.SelectedDragBehaviorForShapes = panel.DragBehaviorForShapes.Single(x => x.Value == APreferences.DragBehaviorForShapesEnum.DragCurves);
                panel.UpdateSettings();

                Assert.Equal(150, APreferences.Keg.SnapshotResolution);
                Assert.Equal(ImageTypeEnum.JPEG, APreferences.Keg.DefaultImageEncoding);
                Assert.Equal(APreferences.DragBehaviorForShapesEnum.DragCurves, APreferences.Keg.DragBehaviorForShapes);

                panel.SelectedSnapshotResolution = panel.SnapshotResolution.First();
                panel.UpdateSettings();
                Assert.Equal(-1, APreferences.Keg.SnapshotResolution);
            }
            finally
            {
                APreferences.Keg.SnapshotResolution = resolutionBefore;
                APreferences.Keg.DefaultImageEncoding = encodingBefore;
                APreferences.Keg.DragBehaviorForShapes = dragBefore;
            }
        }
    }
}
