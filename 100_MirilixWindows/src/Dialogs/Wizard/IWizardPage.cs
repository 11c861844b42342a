/*
 * Defines one wizard page: its control and instructions, validation, show, save and close hooks,
 * and an EnableNext callback the host assigns and the page may call with true or false.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.Wizard
{
    public interface IWizardPage
    {
        Action<bool> EnableNext { get; set; }
        Control PageControl { get; }
        string Instructions { get; }
        bool ValidatePage();
        void OnPageShown();
        void OnPageSave();
        void OnPageClosed();
    }
}
