namespace Mirilix.Utilities.Plugin
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Mirilix.COM.Interfaces;

    /// <summary>
    /// COM-visible wrapper so unmanaged callers can invoke a managed file conversion delegate.
    /// </summary>
    [Guid("E9DB0297-059D-448C-B068-BC52CD814D1E")]
    [ProgId("Mirilix.Utilities.Plugin.ConvertFileEventWrapper")]
    public class ConvertFileEventWrapper : IConvertFileEventWrapper
    {
        private ConvertFileEvent ConvertFileEvent;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="PConvertFileEvent">The convert file delegate</param>
        public ConvertFileEventWrapper(ConvertFileEvent PConvertFileEvent)
        {
            this.ConvertFileEvent = PConvertFileEvent;
        }
        /// <inheritdoc />
        [DispId(1)]
        public bool CallEvent(IWin32Window pOwner, int pFileType, string[] pSource, string pTarget, int pColorDepth, bool pSilent)
        {
            // Turns the COM string array into the list the delegate takes; a null array throws
            // here.
            List<string> source = (from files in (IEnumerable<string>)pSource select files).ToList();
            return this.ConvertFileEvent(pOwner, pFileType, source, pTarget, pColorDepth, pSilent);
        }
    }
}
