/*
 * Defines the callback signature for requests to convert a list of source files into one target.
 */
namespace SelviDex
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    public delegate bool ConvertFileEvent(IWin32Window pOwner, int pFileType, List<string> pSource, string pTarget, int pColorDepth, bool pSilent);
}
