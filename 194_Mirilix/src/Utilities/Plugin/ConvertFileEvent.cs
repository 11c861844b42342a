/*
 * Conversion callback taking an owner window, file type, source list, target, color depth and
 * silent flag, and returning bool.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Utilities.Plugin
{
	public delegate bool ConvertFileEvent(IWin32Window pOwner, int pFileType,
		List<string> pSource, string pTarget, int pColorDepth, bool pSilent);
}
