/*
 * Presentation style that carries a name label taken directly from the text of the first attribute
 * token; IFCPresentationStyleSelect inherits this parsing.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCPresentationStyle : IFCBasicObject
    {
        #region Members

        protected IFCLabel m_oName;
        #endregion

        #region Properties

        public IFCLabel Name
        {
            get { return m_oName; }
            set { m_oName = value; }
        }
        #endregion

        #region Interface

        public IFCPresentationStyle(int index = -1)
            : base(index)
        {
        }

        public IFCPresentationStyle(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Name is cleared before reading, so an empty or null token list leaves it null. Otherwise
        /// the unprocessed buffer text becomes the label, created with index -1.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Name
            m_oName = null;
            if (entityTokens == null || entityTokens.Count == 0)
                return;

            IFCEntityToken currentToken = entityTokens[0];
            string strEntityTokenBuffer = currentToken.EntityTokenBuffer;

            m_oName = new IFCLabel(strEntityTokenBuffer, -1);
        }
        #endregion
    }
}
