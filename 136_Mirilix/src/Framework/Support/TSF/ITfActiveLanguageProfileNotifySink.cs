namespace Mirilix.Framework.Support.TSF
{
    #region Using Directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>Sends notifications of changing the active language profile. </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("B246CB75-A93E-4652-BF8C-B3FE0CFD7E57")]

    public interface ITfActiveLanguageProfileNotifySink
    {
        /// <summary>Notification that the active text input processor (TIP) has changed.  </summary>
        /// <param name="clsid">
        /// Class identifier (CLSID) of the text input processor (TIP) that is to receive the notification that its state is changing to active or 
        /// inactive. If this parameter is GUID_NULL, the active language has changed but the active TIP has not. This might 
        /// mean that the user is switching between two keyboard layouts that have no associated TIP, or that the active TIP has 
        /// been uninstalled.
        /// </param>
        /// <param name="guidProfile">GUID of the language profile being activated or deactivated.  </param>
        /// <param name="fActivated">
        /// TRUE if the profile is becoming active, FALSE if it is becoming inactive.  
        /// </param>
        void OnActivated([In] ref System.Guid clsid, [In] ref System.Guid guidProfile, [In] int fActivated);
    }
}
