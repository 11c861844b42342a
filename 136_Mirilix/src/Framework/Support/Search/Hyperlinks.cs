/*
 * Describes where a hyperlink should lead (a file, a page, a named place or a web address) and
 * turns that into a PDF action for a given source page. Each subclass's BuildAction picks an
 * in-document GoTo when the target is the page's own document, and otherwise a remote GoToR, a
 * Launch or a URI action. The file and page skeletons return null when the link would point back
 * at the source. GetInboundString gives a readable description of the target.
 */
using System;
using DradeZa.Actions;
using DradeZa;

namespace Mirilix.Framework.Support.Search
{
    public abstract class AHyperlinkSkeleton
    {
        private string m_FullPathDestination;
        public string FullPathDestination
        {
            get { return m_FullPathDestination; }
            set { m_FullPathDestination = value; }
        }
        private string[] m_PossibleDestinations;
        public string[] PossibleDestinations
        {
            get { return m_PossibleDestinations; }
            set { m_PossibleDestinations = value; }
        }

        protected AHyperlinkSkeleton(string pFullPathDestination)
        {
            FullPathDestination = pFullPathDestination;
        }

        /// <summary>
        /// A single path fills FullPathDestination. Any other count, including none, goes to
        /// PossibleDestinations and leaves FullPathDestination null, which is the value the
        /// BuildAction methods compare against.
        /// </summary>
        protected AHyperlinkSkeleton(string[] pFullPathDestinations)
        {
            if (pFullPathDestinations.Length == 1)
                FullPathDestination = pFullPathDestinations[0];
            else
                PossibleDestinations = pFullPathDestinations;
        }

        public abstract AAction BuildAction(Page pPage, bool pRelative);
        internal abstract string GetInboundString();
    }

    public class GoToFileSkeleton : AHyperlinkSkeleton
    {
        public GoToFileSkeleton(string[] pFullPathDestinations) : base(pFullPathDestinations) { }
        public GoToFileSkeleton(string pFullPathDestination) : base(pFullPathDestination) { }

        /// <summary>
        /// The extension test ignores case, so .PDF counts.
        /// </summary>
        private bool IsPDF { get { return FullPathDestination.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase); } }

        public override AAction BuildAction(Page pPage, bool pRelative)
        {
            // A link to the page's own document, matched by its store URI or by file name, gives
            // null.
            if (pPage.Document.DMSDocument != null && Mirilix.Framework.DMS.DMSManager.GetURI(pPage.Document.DMSDocument.RemoteFilePath) == FullPathDestination)
                return null;

            if (pPage.Document.FullFileName == FullPathDestination)
                return null;

            if (IsPDF)
            {
                // PDF targets open at the first page (index 0) with a Fit view, while other files
                // are launched.
                ActionGoToR gotTo = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
                gotTo.EditRaw(0, FullPathDestination, pRelative, Destination.DestinationTypeEnu.Fit, null, true);
                return gotTo;
            }
            else
            {
                ActionLaunch launch = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                launch.Edit(FullPathDestination, pRelative);
                return launch;
            }
        }

        /// <summary>
        /// For PDFs this reads "page 1 in" plus the path, matching the page the action opens;
        /// otherwise it is the bare path.
        /// </summary>
        internal override string GetInboundString()
        {
            return IsPDF ? "page 1 in " + FullPathDestination : FullPathDestination;
        }
    }

    public class GoToPageSkeleton : AHyperlinkSkeleton
    {
        private int m_PageIndex;
        public int PageIndex
        {
            get { return m_PageIndex; }
            private set { m_PageIndex = value; }
        }

        public GoToPageSkeleton(string[] pFullPathDestinations, int pIndex) : base(pFullPathDestinations)
        {
            PageIndex = pIndex;
        }

        public GoToPageSkeleton(string pFullPathDestination, int pIndex) : base(pFullPathDestination)
        {
            PageIndex = pIndex;
        }

        public override AAction BuildAction(Page pSourcePage, bool pRelative)
        {
            // The target is the same document when the file name or store URI matches. A link to
            // the source page itself, or an index outside 0 to page count minus one, gives null;
            // otherwise the result is a local GoTo to that page.
            if (pSourcePage.Document.FullFileName == FullPathDestination || (pSourcePage.Document.DMSDocument != null && Mirilix.Framework.DMS.DMSManager.GetURI(pSourcePage.Document.DMSDocument.RemoteFilePath) == FullPathDestination))
            {
                if (pSourcePage.Index == PageIndex)
                    return null;

                if (PageIndex < 0 || PageIndex >= (pSourcePage.Document.DocCatalog.Pages.Count))
                    return null;

                ActionGoTo gotTo = AAction.CreateAction(pSourcePage.Document, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                gotTo.EditRaw(pSourcePage.Document.DocCatalog.Pages[PageIndex], pRelative, Destination.DestinationTypeEnu.Fit, null);
                return gotTo;
            }
            else
            {
                // Other documents get a remote GoToR to the zero-based PageIndex, which isn't
                // range-checked here.
                ActionGoToR gotToR = AAction.CreateAction(pSourcePage.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
                gotToR.EditRaw(PageIndex, FullPathDestination, pRelative, Destination.DestinationTypeEnu.Fit, null, true);
                return gotToR;
            }
        }

        internal override string GetInboundString()
        {
            // Shows the index one-based, so PageIndex 4 reads "page 5 in" plus the path.
            return "page " + (PageIndex + 1).ToString() + " in " + FullPathDestination;
        }
    }

    public class GoToPlaceSkeleton : AHyperlinkSkeleton
    {
        private string m_PlaceName;
        public string PlaceName
        {
            get { return m_PlaceName; }
            private set { m_PlaceName = value; }
        }

        public GoToPlaceSkeleton(string[] pFullPathDestinations, string pPlaceName) : base(pFullPathDestinations)
        {
            PlaceName = pPlaceName;
        }

        public override AAction BuildAction(Page pPage, bool pRelative)
        {
            // Only the file name is compared here, not the store URI. A match gives a local GoTo
            // to the named place, and anything else gives a remote one.
            if (pPage.Document.FullFileName == FullPathDestination)
            {
                ActionGoTo gotTo = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                gotTo.EditString(PlaceName);
                return gotTo;
            }
            else
            {
                ActionGoToR gotTo = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
                gotTo.EditRaw(PlaceName, FullPathDestination, pRelative);
                return gotTo;
            }
        }

        internal override string GetInboundString()
        {
            return "place " + PlaceName + " in " + FullPathDestination;
        }
    }

    public class GoToWebSkeleton : AHyperlinkSkeleton
    {
        public GoToWebSkeleton(string pPath) : base(pPath) { }

        public override AAction BuildAction(Page pPage, bool pRelative)
        {
            // The address goes into a URI action as given, and unlike the file and page skeletons
            // there is no null case.
            ActionURI uri = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.URI) as ActionURI;
            uri.Edit(FullPathDestination);
            return uri;
        }

        internal override string GetInboundString()
        {
            return FullPathDestination;
        }
    }
}
