using Mirilix.Core.Graphics;
using Mirilix.Framework.Dock;
using Mirilix.Tests.Framework;
using Mirilix.Windows.Wheel;
using Windows.UI.Input;
using Xunit;

namespace Mirilix.Tests.Part186
{
    // The panel choice of the wheel menu: the device's press and turns go to the active dock tab.
    [Collection("Redline.Core")]
    public class DockTabWheelFunctionTests
    {
        private class WheelTab : DockTab
        {
            public int Presses;
            public int Nexts;
            public int Previouses;

            public override void WheelPress() { Presses++; }
            public override void WheelNext() { Nexts++; }
            public override void WheelPrevious() { Previouses++; }
        }

        public DockTabWheelFunctionTests()
        {
            Assert.NotNull(RedlineContainer.Host);
        }

        [Fact]
        public void TheWheelStepsTheActiveTabForwardOrBackAndPressesIt()
        {
            var controller = new RadialController();
            using (var tab = new WheelTab())
            {
                var function = new DockTabWheelFunction(controller, false, BBPointF.Empty, BBRectangleF.Empty, tab, 10);

                function.RotationChanged(controller, new RadialControllerRotationChangedEventArgs(15, null));
                function.RotationChanged(controller, new RadialControllerRotationChangedEventArgs(-15, null));
                function.RotationChanged(controller, new RadialControllerRotationChangedEventArgs(0, null));
                function.ButtonClicked(controller, null);

                Assert.Equal(1, tab.Nexts);
                Assert.Equal(2, tab.Previouses);
                Assert.Equal(1, tab.Presses);
            }
        }
    }
}
