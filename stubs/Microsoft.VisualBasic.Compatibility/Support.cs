// Plain stand-in for Microsoft.VisualBasic.Compatibility.VB6.Support (the .NET Framework's VB6 compatibility
// library): the image to OLE picture conversion. No OLE picture is made here; the host's stand-in takes no icons.
using System.Drawing;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
    public static class Support
    {
        public static object ImageToIPicture(Image image)
        {
            return null;
        }
    }
}
