using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Forms.Signature;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class SignatureAppearanceTests
    {
        public SignatureAppearanceTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
        }

        /// <summary>
        /// Once a text item is moved down, the preview page built before is no longer taken as
        /// current, so the next preview shows the new line order.
        /// </summary>
        [Fact]
        public void MovingATextItemDownMakesThePreviewBuildAgain()
        {
            var appearance = new SignatureAppearance();
            appearance.GetContentPage(new Documents(), new BBSizeF(200, 100), true, 0);
            Assert.True(appearance.PreviewValid);

            Assert.True(appearance[0].MoveDown());

            Assert.False(appearance.PreviewValid);
        }
    }
}
