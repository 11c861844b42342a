/*
 * Turns an element's GUID string into a color whose ARGB bytes, alpha included, come from the
 * string's hash code.
 */
namespace Utils
{
    using System.Drawing;
    using Autodesk.Navisworks.Api;
    public class ElementUniqueColorGenerator
    {
        public Color GetUniqueColorForElement(string elementGuid)
        {
            return Color.FromArgb(elementGuid.GetHashCode());
        }
    }
}
