using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class Scene3DTests
    {
        /// <summary>
        /// A square view above the resolution limit is clamped to the limit on both sides.
        /// </summary>
        [Fact]
        public void LargeSquareViewIsClampedToTheResolutionLimit()
        {
            A3DRenderer.AdjustWidthHeight(4000, 4000, out int width, out int height);

            Assert.Equal(3000, width);
            Assert.Equal(3000, height);
        }

        /// <summary>
        /// A scene without a part tree finds no group node.
        /// </summary>
        [Fact]
        public void SceneWithoutPartTreeFindsNoGroupNode()
        {
            var scene = new SceneData(null, null, null);

            Assert.Null(scene.FindGroupNode("Part1"));
        }
    }
}
