/*
 * Adapts a ConvertFileEvent delegate for callers holding source paths in an array: CallEvent
 * copies them into a List and forwards the other arguments unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.Plugin
{
    public class ConvertFileEventWrapper
    {
        private ConvertFileEvent m_oConvertFileEvent;

        public ConvertFileEventWrapper(ConvertFileEvent PConvertFileEvent)
        {
            this.m_oConvertFileEvent = PConvertFileEvent;
        }

        public bool CallEvent(IWin32Window pOwner, int pFileType, string[] pSource, string pTarget, int pColorDepth, bool pSilent)
        {
            // A null pSource throws here, before the delegate runs.
            List<string> oSource = pSource.ToList();
            return m_oConvertFileEvent(pOwner, pFileType, oSource, pTarget, pColorDepth, pSilent);
        }
    }
}
