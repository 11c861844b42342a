// DialogEditSingleFavorite reads Resources.ᐥ() and Resources.ᐦ(), obfuscated members the generated
// class does not declare. Their real keys are hidden; each is looked up under its own name, not decoded.
namespace Mirilix.Redline.Properties {
    internal partial class Resources {
        internal static string ᐥ() => ResourceManager.GetString("ᐥ", resourceCulture);
        internal static string ᐦ() => ResourceManager.GetString("ᐦ", resourceCulture);
    }
}
