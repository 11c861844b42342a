/*
 * Loads the stored 3D settings into a modal settings dialog and saves them back only when the user
 * confirms with OK.
 */
namespace Mirilix.Acad21Addin
{
    using Autodesk.AutoCAD.Runtime;
    using Mirilix.Acad21Addin.PDF3D_Export.Dialogs;
    using Mirilix.Core.SharedUtilities;
    using System.Windows.Forms;

    public class SettingsManager
    {
        #region Methods

        public bool Set3DSettings()
        {
            using var dialog = new Dialog3DSettings();
            var setting3D = new ThreeDSettings();
            setting3D.Load();
            dialog.Init(setting3D);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                dialog.SaveSettings();
            }
            // Returns true whether the dialog was accepted or cancelled.
            return true;
        }
        #endregion Methods
    }
}
