// SelviDex.Settings.SettingsModel. Its one caller, Batch/BatchCommandManagerRedux.cs (`using static
// SelviDex.Settings.SettingsModel;`), compares PushbuttonPub.BatchCompatibilityLevel (an int read from the
// registry value "BatchCompatibilityLevel", default 1) with CompatibilityLevel.Standard; the other copy of
// that class (BatchCommandManagerRedux.OlderForm.cs), BatchCommandManager.cs and 076's AcadNativeDoc.cs compare the
// same number with 1 there.
namespace SelviDex.Settings
{
    public class SettingsModel
    {
        /// <summary>
        /// Batch compatibility levels (PushbuttonPub.BatchCompatibilityLevel).
        /// </summary>
        public static class CompatibilityLevel
        {
            public const int Standard = 1;
        }
    }
}
