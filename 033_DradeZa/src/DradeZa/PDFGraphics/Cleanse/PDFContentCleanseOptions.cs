/*
 * Groups boolean switches for mask, striped-image, solid-color image and text-clipping processing,
 * all false after construction, with one hyperlink manager that each options instance creates once
 * and exposes read-only.
 */
namespace DradeZa.PDFGraphics.Cleanse
{
    public class PDFContentCleanseOptions
    {
        public bool ProcessMasks;
        public bool FixStripedImageTransparency;
        public bool CombineStripedImages;
        public bool OptimizeSolidColorImages;
        public bool RemoveTextClipping;
        private HyperlinkManager m_oHyperlinkMgr;

        public PDFContentCleanseOptions()
        {
            ProcessMasks = false;
            FixStripedImageTransparency = false;
            CombineStripedImages = false;
            OptimizeSolidColorImages = false;
            RemoveTextClipping = false;
            // Created here so HyperlinkMgr never returns null; the property has no setter.
            m_oHyperlinkMgr = new HyperlinkManager();
        }

        public HyperlinkManager HyperlinkMgr
        {
            get
            {
                return m_oHyperlinkMgr;
            }
        }
    }
}
