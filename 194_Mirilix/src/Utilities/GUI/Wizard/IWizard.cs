/*
 * Wizard frame controls a page can reach: the Back, Next and Cancel buttons, plus the image and
 * page panels.
 */
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.Wizard
{
	public interface IWizard
	{
		Button WizardBackButton { get; }
		Button WizardNextButton { get; }
		Button WizardCancelButton { get; }
		Panel WizardImagePanel { get; }
		Panel WizardPagePanel { get; }
	}
}
