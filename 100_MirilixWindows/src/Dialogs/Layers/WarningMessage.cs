/*
 * Holds a warning message and whether it can be dismissed, raising change notifications only for
 * values that actually change, and runs an optional callback on dismiss.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.Layers
{
  public class WarningMessage : ViewModel
  {
    public WarningMessage(Action onClose = null)
    {
      _message = null;
      _dismissible = false;
      _onDismiss = onClose;

      // The command is always enabled and ignores its parameter.
      DismissCommand = new RelayCommand<object>(obj => DismissExec(obj), obj => true);
    }

    private string _message;
    private bool _dismissible;
    private readonly Action _onDismiss;

    /// <summary>
    /// A null or empty message clears HasWarning; setting the same values again raises no
    /// notifications.
    /// </summary>
    public void SetWarning(string message, bool dismissible = false)
    {
      if (_message != message)
      {
        _message = message;
        RaisePropertyChanged(nameof(Message));
        RaisePropertyChanged(nameof(HasWarning));
      }

      if (_dismissible != dismissible)
      {
        _dismissible = dismissible;
        RaisePropertyChanged(nameof(IsDismissible));
      }
    }

    /// <summary>
    /// Dismissing doesn't clear the message; the callback must call SetWarning to hide it.
    /// </summary>
    private void DismissExec(object obj)
    {
      _onDismiss?.Invoke();
    }

    public bool HasWarning => !string.IsNullOrEmpty(_message);

    public string Message => _message;

    public bool IsDismissible => _dismissible;

    public IBBCommand DismissCommand { get; }
  }
}
