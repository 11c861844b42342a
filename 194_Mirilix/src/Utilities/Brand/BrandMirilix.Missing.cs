// CSounds reads BrandMirilix.ᐟ(), an obfuscated member the generated class does not declare. Its
// real key is hidden; it is looked up under its own name, not decoded.
namespace Mirilix.Utilities.Brand {
    internal partial class BrandMirilix {
        internal static string ᐟ() => ResourceManager.GetString("ᐟ", resourceCulture);
    }
}
