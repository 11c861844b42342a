// Members of Mirilix.Utilities.Properties.Resources that the tree-list view's files read, beside
// those of the generated Resources.cs. Same lookup as the generated members: through
// ResourceManager with resourceCulture.
namespace Mirilix.Utilities.Properties {
    internal partial class Resources {
        internal static global::System.Drawing.Bitmap Checkmark => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Checkmark", resourceCulture);
        internal static global::System.Drawing.Bitmap DropdownButton => (global::System.Drawing.Bitmap)ResourceManager.GetObject("DropdownButton", resourceCulture);
        internal static string Excluded => ResourceManager.GetString("Excluded", resourceCulture);
        internal static string Included => ResourceManager.GetString("Included", resourceCulture);
        internal static string TLColumnDisplayTypeText() => ResourceManager.GetString("TLColumnDisplayTypeText", resourceCulture);
    }
}
