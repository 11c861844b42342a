namespace NavisworksExportBIM.Utils
{
    using System.Windows.Forms;
    using NavisApp = Autodesk.Navisworks.Api.Application;

    public static class NavisApplicationWindowUtil
    {
        /// <summary>
        /// The host's main window as a form, so that the export's dialogs can be owned by it.
        /// </summary>
        public static Form GetNavisAppWindow()
        {
            return (Form)Control.FromHandle(NavisApp.Gui.MainWindow.Handle);
        }
    }
}
