using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// Interface for IFinishRegDialog.
    /// </summary>
    public interface IFinishRegDialog : IUIDialog, IRegDialogBase
    {
        /// <summary>
        /// Set to True to display successful message. Set to False to display rejection message.
        /// </summary>
        bool ShowFinish { set; }
    }
}
