using System.Drawing;
using Mirilix.Windows.Tabs.Studio.Extensions;

namespace Mirilix.Windows.Tabs.Studio.Views.Services
{
  /// <summary>
  /// The image converter the project tree's rows use by default: the faded copy of
  /// ImageExtensions.GetTransparentCopy.
  /// </summary>
  public class TransparentImageConverter : ITransparentImageConverter
  {
    public Image GetTransparentCopy(Image pImage)
    {
      return pImage.GetTransparentCopy();
    }
  }
}
