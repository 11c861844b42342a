using System.Drawing;
using System.Drawing.Imaging;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class ImageExtensions
    {
        public static Image GetTransparentCopy(this Image pImage)
        {
            //Create a new bitmap we dont want to context of the image to be transparent so we draw it into a new copy.
            var image = new Bitmap(pImage.Width, pImage.Height);
            using (var graphics = Graphics.FromImage(image))
            {
                // Scales alpha by 0.5, so a fully opaque pixel is drawn at half opacity and a
                // transparent one stays transparent.
                var matrix = new ColorMatrix { Matrix33 = 0.5f }; //50% transparency

                using (var imageAttributes = new ImageAttributes())
                {
                    imageAttributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    graphics.DrawImage(pImage, new Rectangle(0, 0, image.Width, image.Height), 0, 0, pImage.Width, pImage.Height, GraphicsUnit.Pixel, imageAttributes);
                }
            }

            return image;
        }
    }
}
