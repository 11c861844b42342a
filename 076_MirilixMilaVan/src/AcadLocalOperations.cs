/*
 * Satisfies IAcadOperations by passing every hyperlink and SHX text call straight to the
 * AcadOperations instance given at construction, in the same process, returning its results as
 * they come. Callers can use it through the interface without knowing which implementation they
 * hold.
 */
#region Using directives

using System.Collections.Generic;
using Mirilix.Core.Utilities.Plugin;

#endregion

namespace Mirilix.MilaVan
{
    class AcadLocalOperations : IAcadOperations
    {
        #region Private Fields...

        private AcadOperations m_oOperator;

        #endregion
        #region Constructor...

        /// <summary>
        /// The operator is not checked here; a null one fails with a NullReferenceException at the
        /// first forwarded call.
        /// </summary>
        public AcadLocalOperations(AcadOperations pOperator)
        {
            // Keep a reference to the operator object
            m_oOperator = pOperator;
        }

        #endregion

        #region Hyper Link Methods...

        public void ProcessHyperLinks()
        {
            m_oOperator.ProcessHyperLinks();
        }

        public IList<HyperLinkData> HyperLinksIntersectWith(string pLayout)
        {
            return m_oOperator.HyperLinksIntersectWith(pLayout);
        }

        public IList<HyperLinkData> HyperLinksGetAllData()
        {
            return m_oOperator.HyperLinksGetAllData();
        }

        #endregion

        #region Shape Text Methods...

        public void ProcessSHXText()
        {
            m_oOperator.ProcessSHXText();
        }

        public IList<TextData> SHXTextIntersectWith(string pLayout)
        {
            return m_oOperator.SHXTextIntersectWith(pLayout);
        }

        public IList<TextData> SHXTextGetAllData()
        {
            return m_oOperator.SHXTextGetAllData();
        }

        #endregion
    }
}
