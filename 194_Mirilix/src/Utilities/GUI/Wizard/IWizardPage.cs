/*
 * One wizard page: its control and owning IWizard, plus hooks of which OnActivate, OnNext, OnBack
 * and OnCancel return bool.
 */
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.Wizard
{
	public interface IWizardPage 
	{
		string Title { get; set; }
		UserControl GetControl();
		IWizard Wizard { get; }
		void OnShow();
		void OnSetup();
		void OnTeardown();
		bool OnActivate();
		void OnDeactivate();
		bool OnNext();
		bool OnBack();
		bool OnCancel();
	}
}
