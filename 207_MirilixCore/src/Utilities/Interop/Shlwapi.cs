using System.Runtime.InteropServices;
using System.Text;
namespace Mirilix.Core.Utilities.Interop;
public static class Shlwapi
{
    private const string SHLWAPI_DLL = "shlwapi.dll";

    /// <summary>
    /// Shortens pszPath in place with an ellipsis so it fits dx pixels in the font selected into
    /// hDC.
    /// </summary>
    [DllImport(SHLWAPI_DLL, CharSet = CharSet.Auto)]
    public static extern bool PathCompactPath(nint hDC, [In][Out] StringBuilder pszPath, int dx);
}
