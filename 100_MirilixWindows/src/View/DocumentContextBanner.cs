using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Mirilix.Windows.View
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The info banner state of a document view: the banner a document context shows above its view, and
    /// whether it shows it now.
    /// </summary>
    public static class DocumentContextBanner
    {
        private sealed class BannerState
        {
            public Banner.Info Info;
            public bool Show;
        }

        private static readonly ConditionalWeakTable<DocumentContext, BannerState> _states = new ConditionalWeakTable<DocumentContext, BannerState>();

        extension(DocumentContext pDocumentContext)
        {
            public Banner.Info BannerInfo
            {
                get { return _states.GetOrCreateValue(pDocumentContext).Info; }
                set { _states.GetOrCreateValue(pDocumentContext).Info = value; }
            }

            public bool ShowBanner
            {
                get { return _states.GetOrCreateValue(pDocumentContext).Show; }
                set { _states.GetOrCreateValue(pDocumentContext).Show = value; }
            }
        }

        /// <summary>
        /// Hides the view's banner in every view of the active document that shows the same banner info.
        /// </summary>
        public static void HideAllSimilarBanners(this DocumentView pDocumentView)
        {
            Banner.Info info = pDocumentView.DocumentContext.BannerInfo;
            List<DocumentContext> contexts = Redline.Core.GetDocumentContexts(Redline.Core.ActiveDocument);
            foreach (DocumentContext context in contexts)
            {
                if (info.Equals(context.BannerInfo))
                    context.ShowBanner = false;
            }

            pDocumentView.DocumentContext.ShowBanner = false;
        }
    }
}
