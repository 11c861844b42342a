/*
 * Shortens pszPath in place with ellipses so that it fits dx pixels in the hDC font.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Utilities.Interop
{
  public static class Shlwapi
  {
    [DllImport(@"shlwapi.dll", CharSet = CharSet.Auto)]
    public static extern bool PathCompactPath([In] System.IntPtr hDC,
      [In, Out] StringBuilder pszPath, int dx);
  }
}
