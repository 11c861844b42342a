using System.Drawing;

namespace Mirilix.Windows.Tabs.Studio.Views.Services
{
  /// <summary>
  /// Produces transparent copies of images, for example to draw an item faded.
  /// </summary>
  public interface ITransparentImageConverter
  {
    /// <summary>
    ///   Gets a copy of the given image rendered fully transparent (while retaining the image format).
    /// </summary>
    /// <param name="pImage">Image to render transparent.</param>
    /// <returns>Image rendered transparent.</returns>
    Image GetTransparentCopy(Image pImage);
  }
}
