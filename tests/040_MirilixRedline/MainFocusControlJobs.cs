using System;
using System.Windows.Forms;
using Mirilix.Framework.User;
using Mirilix.Redline.View;
using Mirilix.Tests.Framework;
using Xunit;

namespace Mirilix.Tests.Redline
{
    using Redline = Mirilix.Framework.Redline;

    // The control that holds the keyboard focus over the document area (040 MainFocusControl): a key pressed there
    // goes to the program's input manager, so a feature's keyboard shortcut runs.
    [Collection("Redline.Core")]
    public class MainFocusControlJobs
    {
        private readonly RedlineContainer m_oHost = RedlineContainer.Host;

        private class PressedFocusControl : MainFocusControl
        {
            public void Press(Keys pKeys)
            {
                OnKeyDown(new KeyEventArgs(pKeys));
                OnKeyUp(new KeyEventArgs(pKeys));
            }
        }

        [Fact]
        public void AShortcutPressedInTheFocusControlRunsItsFeature()
        {
            FeatureManager features = Redline.Core.FeatureManager;
            int runs = 0;
            Keys keys = Keys.Control | Keys.Shift | Keys.F11;
            features.Register("Test.FocusControl." + Guid.NewGuid().ToString("N"), "Test", (s, e) => runs++, keys);
            try
            {
                using (PressedFocusControl control = new PressedFocusControl())
                {
                    control.SetRedline(Redline.Core);
                    control.Press(keys);
                }
                Assert.Equal(1, runs);
            }
            finally
            {
                features.Unregister(keys);
            }
        }
    }
}
