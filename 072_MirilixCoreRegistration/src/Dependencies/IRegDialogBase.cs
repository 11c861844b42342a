using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// Interface for IRegDialogBase.
    /// </summary>
    public interface IRegDialogBase : IUIDialog
    {
        /// <summary>
        /// Sets a DataLicense to be used in the Registration dialog
        /// </summary>
        IDataLicense License { get; set; }

        /// <summary>
        /// Set to true to keep the dialog on top of other windows
        /// </summary>
        bool StayOnTop { set; }
    }
}
