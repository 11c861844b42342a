extern alias revu100;
using System.Windows.Forms;
using Mirilix.Core.Registration;
using revu100::Mirilix.Windows.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class DialogWelcomeTests
    {
        private static T Find<T>(Control pParent, string pName) where T : Control
        {
            return (T)pParent.Controls.Find(pName, true)[0];
        }

        /// <summary>
        /// The first-run welcome dialog, opened modally as the program opens it: the edition picks the
        /// starting profile, the user picks another profile and the light look and presses OK, and the
        /// program reads the chosen profile and look back; the description follows the profile.
        /// </summary>
        [Fact]
        public void TheChosenProfileAndLookAreReadBackAfterOK()
        {
            using (var dialog = new DialogWelcome())
            {
                dialog.SetEdition(EditionEnum.Extreme, false);
                string headerOnOpen = null;
                dialog.Shown += (s, e) =>
                {
                    headerOnOpen = Find<Label>(dialog, "labelProfileHeader").Text;
                    Find<RadioButton>(dialog, "radioButtonConstruction").PerformClick();
                    Find<RadioButton>(dialog, "radioButtonLight").PerformClick();
                    Find<Button>(dialog, "buttonOK").PerformClick();
                };

                DialogResult result = dialog.ShowDialog();

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("Advanced", headerOnOpen);
                Assert.Equal("Construction", dialog.Profile);
                Assert.Equal(DialogWelcome.UILookEnum.Light, dialog.UILook);
                Assert.Equal("Construction Professional", Find<Label>(dialog, "labelProfileHeader").Text);
                Assert.StartsWith("This is a Revu workspace optimized for construction professionals.", Find<Label>(dialog, "labelDescription").Text);
            }
        }

        /// <summary>
        /// A tablet overrides the edition; an edition without a profile of its own starts on Office
        /// with the dark look.
        /// </summary>
        [Fact]
        public void ATabletOverridesTheEditionAndOtherEditionsStartOnOffice()
        {
            using (var tablet = new DialogWelcome())
            using (var other = new DialogWelcome())
            {
                tablet.SetEdition(EditionEnum.Extreme, true);
                other.SetEdition(EditionEnum.CAD, false);

                Assert.Equal("Tablet", tablet.Profile);
                Assert.Equal("Tablet", Find<Label>(tablet, "labelProfileHeader").Text);
                Assert.Equal("Office", other.Profile);
                Assert.Equal(DialogWelcome.UILookEnum.Dark, other.UILook);
            }
        }
    }
}
