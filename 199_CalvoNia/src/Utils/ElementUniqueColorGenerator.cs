/*
 * Builds a System.Drawing color from the hash of an element GUID string, using the whole hash as
 * its ARGB value.
 */
using System.Drawing;

namespace CalvoNia.Utils
{
    public class ElementUniqueColorGenerator
    {
        public Color GetUniqueColorForElement(string elementGuid) {
            Color color = Color.FromArgb(elementGuid.GetHashCode());
            return color;
        }
    }
}
