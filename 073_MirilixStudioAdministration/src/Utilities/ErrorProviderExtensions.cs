/*
 * Reports whether any control directly inside the provider's container has an error, and clears
 * one control's error by setting an empty message, which HasErrors counts as no error.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Studio.Administration.Utilities
{
  public static class ErrorProviderExtensions
  {
    public static bool HasErrors(this ErrorProvider pProvider)
    {
      // Controls nested inside panels or group boxes are not visited.
      foreach (Component lChild in pProvider.ContainerControl.Controls)
      {
        Control lControl = lChild as Control;
        if (lControl != null && !string.IsNullOrEmpty(pProvider.GetError(lControl)))
          return true;
      }
      return false;
    }

    public static void ClearError(this ErrorProvider pProvider, Control pControl)
    {
      pProvider.SetError(pControl, string.Empty);
    }
  }
}
