using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// The window of the studio web sign-in: a dialog window showing its view model.
    /// </summary>
    public class DialogSignInWebView : ViewModelWindow
    {
    }

    /// <summary>
    /// The window of a modal studio web page: a dialog window showing its view model.
    /// </summary>
    public class ModalWebView : ViewModelWindow
    {
    }

    /// <summary>
    /// The window of a web view: a dialog window showing its view model.
    /// </summary>
    public class WebViewWindowView : ViewModelWindow
    {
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
    public class DialogEditServerConfig : ViewModelWindow
    {
    }

    /// <summary>
    /// The window that invites several attendees: a dialog window showing its view model.
    /// </summary>
    public class DialogInviteMulti : ViewModelWindow
    {
    }

    /// <summary>
    /// The window that denies users: a dialog window showing its view model.
    /// </summary>
    public class DialogDenyUsers : ViewModelWindow
    {
    }
}
