/*
 * Returns the _2x light check mark and filter bitmaps from Resources. LightTheme uses this set
 * when FormsUtil.ScaleFactorHiRes is above 1.
 */
namespace Mirilix.Plugins.UI.Themes
{
    using System.Drawing;
    using Interfaces;
    using Properties;

    public class LightImagesHighRes : IImages
    {
        public Bitmap CheckMark
        {
            get
            {
                return Resources.checkmark_light_2x;
            }
        }

        public Bitmap Filter
        {
            get
            {
                return Resources.filter_light_2x;
            }
        }
    }
}
