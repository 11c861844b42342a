namespace SelviDex
{
    /// <summary>
    /// A class to abstract the GUI calls
    /// </summary>
    public interface IGUITap
    {
        /// <summary>
        /// Displays an About dialog for the Plug-in
        /// </summary>
        /// <param name="pHwnd">The hwnd of the parent screen of the dialog</param>
        void ShowAbout(nint pHwnd);

        /// <summary>
        /// Displays all the Plug-in tabs for setting the page settings
        /// </summary>
        /// <param name="pHwnd">The hwnd of the parent screen of the dialog</param>
        /// <returns>int representing out of DialogResult.OK or DialogResult.Cancel</returns>
        int ShowAllTabs(nint pHwnd);

        /// <summary>
        /// Displays the Plug-in Show Help dialog
        /// </summary>
        void ShowHelp();

        /// <summary>
        /// Displays the specified Plug-in tab for setting the page settings
        /// </summary>
        /// <param name="pHwnd">The hwnd of the parent screen of the dialog</param>
        /// <param name="pName">The name of the tab.</param>
        /// <returns>int representing out of DialogResult.OK or DialogResult.Cancel</returns>
        int ShowSingleTab(nint pHwnd, string pName);
    }
}
