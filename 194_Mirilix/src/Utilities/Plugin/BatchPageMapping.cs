using System.Collections.Generic;

namespace Mirilix.Utilities.Plugin
{
    /// <summary>
    /// Page lookup for batch jobs, keyed by file name, layout name and occurrence.
    /// </summary>
    public class BatchPageMapping
    {
        /// <summary>
        /// Mapping the layouts to the page they correspond to
        /// In this case layout is a combination of: filename, layout name, and occurrence
        /// </summary>
        public Dictionary<LayoutKey, int> LayoutToPage
        {
            get { return m_LayoutToPage; }
            set { m_LayoutToPage = value; }
        }

        public BatchPageMapping()
        {
            // Uses LayoutKeyComparer so that separate LayoutKey instances with equal fields find
            // the same entry.
            LayoutToPage = new Dictionary<LayoutKey, int>(new LayoutKeyComparer());
        }

        #region Local Variables

        private Dictionary<LayoutKey, int> m_LayoutToPage;

        #endregion Local Variables
    }
}
