using System.Windows;
using System.Windows.Data;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// The window of the studio web sign-in: a dialog window showing its view model.
    /// </summary>
    public class DialogSignInWebView : BBWindow
    {
        public DialogSignInWebView()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The window of a modal studio web page: a dialog window showing its view model.
    /// </summary>
    public class ModalWebView : BBWindow
    {
        public ModalWebView()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The window of a web view: a dialog window showing its view model.
    /// </summary>
    public class WebViewWindowView : BBWindow
    {
        public WebViewWindowView()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The view model of the server configuration editor; the dialog service shows it in <see cref="DialogEditServerConfig"/>.
    /// </summary>
    public class DialogEditServerConfigViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="DialogEditServerConfigViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogEditServerConfig : BBWindow
    {
        public DialogEditServerConfig()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The window that invites several attendees: a dialog window showing its view model.
    /// </summary>
    public class DialogInviteMulti : BBWindow
    {
        public DialogInviteMulti()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The window that denies users: a dialog window showing its view model.
    /// </summary>
    public class DialogDenyUsers : BBWindow
    {
        public DialogDenyUsers()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }
}
