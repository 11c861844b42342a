/*
 * Shows the 3D settings dialog filled from the loaded settings and saves them only when the user
 * confirms.
 */
namespace Mirilix.AcadAddin
{
    using Mirilix.AcadAddin.Dialogs;

    public class SettingsManager
    {
        /// <summary>
        /// Always returns true, whether the dialog was confirmed or cancelled.
        /// </summary>
        public bool Set3DSettings()
        {
            using Dialog3DSettings dial = new Dialog3DSettings();
            ThreeDSettings threeDSettings = new ThreeDSettings();
            threeDSettings.Load();
            dial.Init(threeDSettings);
            // Any result other than OK leaves the stored settings untouched.
            if (dial.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                dial.SaveSettings();
            }

            return true;
        }
    }
}
