using DradeZa;
using DradeZa.Measurement.Vector;
using Mirilix.Framework.Dock;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The stitching tab, which hosts the stitching view model (DockTabStitchingViewModel: the
    /// matchlines, the regions and the stitch run). While the user places a stitched copy by hand,
    /// the view model keeps the placement here, where the stamp editing reads it: the copy being
    /// placed and the matchline it is placed along.
    /// </summary>
    public class DockTabStitching : DockTab
    {
        private DockTabStitchingViewModel m_oViewModel;

        /// <summary>
        /// The tab's view model, made on first use: its commands and texts are WPF bindings, so a
        /// tab that is only asked about a manual placement does not make it.
        /// </summary>
        public DockTabStitchingViewModel ViewModel => m_oViewModel ?? (m_oViewModel = new DockTabStitchingViewModel());

        /// <summary>True while the user places a copy by hand.</summary>
        public bool IsManualStitching { get; set; }

        /// <summary>The NameID of the copy (snapshot stamp) being placed by hand.</summary>
        public string ManualSnapshotNameID { get; set; }

        /// <summary>The matchline, in the output page's space, along which the copy is placed.</summary>
        public PDFLineSegment ManualStitchingLine { get; set; }

        /// <summary>
        /// True while the copy placed by hand is held to its matchline, so that it only moves along
        /// it: a manual placement starts held to the line, and the view model's LockToMatchline
        /// holds or frees it.
        /// </summary>
        public bool IsManualStitchingLocked => IsManualStitching && ViewModel.LockToMatchline;

        /// <summary>
        /// The tab shows the active document's stitching: it is drawn again when that document is
        /// refreshed.
        /// </summary>
        public void RefreshDocument(Document pDocument)
        {
            if (pDocument == Redline.Core.ActiveDocument)
            {
                m_oViewModel?.RefreshCanSaveLoadClear();
                Refresh();
            }
        }
    }
}
