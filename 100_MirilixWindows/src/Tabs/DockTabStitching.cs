using DradeZa;
using DradeZa.Measurement.Vector;
using Mirilix.Framework.Dock;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The stitching tab. While the user places a stitched copy by hand, the stitching view model
    /// (DockTabStitchingViewModel) keeps the placement here, where the stamp editing reads it: the
    /// copy being placed and the matchline it is placed along.
    /// </summary>
    public class DockTabStitching : DockTab
    {
        /// <summary>True while the user places a copy by hand.</summary>
        public bool IsManualStitching { get; set; }

        /// <summary>The NameID of the copy (snapshot stamp) being placed by hand.</summary>
        public string ManualSnapshotNameID { get; set; }

        /// <summary>The matchline, in the output page's space, along which the copy is placed.</summary>
        public PDFLineSegment ManualStitchingLine { get; set; }

        /// <summary>
        /// True while the copy placed by hand is held to its matchline, so that it only moves along
        /// it: a manual placement starts held to the line (the view model's LockToMatchline).
        /// </summary>
        public bool IsManualStitchingLocked => IsManualStitching;

        /// <summary>
        /// The tab shows the active document's stitching: it is drawn again when that document is
        /// refreshed.
        /// </summary>
        public void RefreshDocument(Document pDocument)
        {
            if (pDocument == Redline.Core.ActiveDocument)
            {
                Refresh();
            }
        }
    }
}
