/*
 * Returns the standard light check mark and filter bitmaps from Resources. LightTheme uses this
 * set when the display scale factor is not above 1.
 */
namespace Mirilix.Plugins.UI.Themes
{
    using System.Drawing;
    using Interfaces;
    using Properties;

    public class LightImages : IImages
    {
        public Bitmap CheckMark
        {
            get
            {
                return Resources.checkmark_light;
            }
        }

        public Bitmap Filter
        {
            get
            {
                return Resources.filter_light;
            }
        }
    }
}
