/*
 * Adapts a call with an array of sources to a ConvertFileEvent delegate that takes a list: it
 * copies the source paths into a new List, passes the other arguments through unchanged and
 * returns the delegate's result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix.Core.Utilities.Plugin
{
    public class ConvertFileEventWrapper
    {
        private ConvertFileEvent m_oConvertFileEvent;

        public ConvertFileEventWrapper(ConvertFileEvent PConvertFileEvent)
        {
            m_oConvertFileEvent = PConvertFileEvent;
        }

        public bool CallEvent(IWin32Window pOwner, int pFileType, string[] pSource, string pTarget, int pColorDepth, bool pSilent)
        {
            List<string> list = pSource.ToList();
            return m_oConvertFileEvent(pOwner, pFileType, list, pTarget, pColorDepth, pSilent);
        }
    }
}
