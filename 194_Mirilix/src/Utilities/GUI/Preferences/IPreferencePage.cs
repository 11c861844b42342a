/*
 * One preferences page: its UserControl, a Dirty flag and lifecycle hooks, with OnCancel and
 * OnApply returning bool to the owning Preferences.
 */
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.Preferences
{
  public interface IPreferencePage
  {
    string Title { get; set; }
    bool Dirty { get; set; }
    UserControl GetUserControl();
    void OnSetup();
    void OnActivate();
    void OnShow();
    void OnHide();
    bool OnCancel();
    bool OnApply();
    IPreferences Preferences { get; }
  }
}
