/*
 * Node of the token tree that IFCEntity.Tokenize builds: each token holds trimmed text, a parent
 * and child tokens, and IFCEntityTokenList marks a node standing for a parenthesised group whose
 * members are its Children.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IFCEntityToken
    {
        #region properties
        public string EntityTokenBuffer
        {
            get { return m_sEntityTokenBuffer; }
        }
        public IFCEntityToken Parent
        {
            get { return m_oParent; }
            set { m_oParent = value; }
        }
        public List<IFCEntityToken> Children
        {
            get { return m_oChildren; }
            set { m_oChildren = value; }
        }
        #endregion

        protected string m_sEntityTokenBuffer = string.Empty;
        protected IFCEntityToken m_oParent;
        protected List<IFCEntityToken> m_oChildren;

        #region methods
        /// <summary>
        /// Non-empty text is trimmed, while null or empty text is stored as given. Parent starts
        /// null and must be set by the caller, because AddChild does not set it.
        /// </summary>
        public IFCEntityToken(string entityTokenBuffer)
        {
            if (!string.IsNullOrEmpty(entityTokenBuffer))
            {
                entityTokenBuffer = entityTokenBuffer.Trim();
            }
            m_sEntityTokenBuffer = entityTokenBuffer;
            m_oChildren = new List<IFCEntityToken>();
            m_oParent = null;
        }
        public void AddChild(IFCEntityToken child)
        {
            m_oChildren.Add(child);
        }
        /// <summary>
        /// Empty or null text counts as optional only for plain tokens, and "$" counts for both
        /// kinds; a list built with an empty buffer, as Tokenize builds them, is not optional.
        /// </summary>
        public bool IsOptional()
        {
            if (String.IsNullOrEmpty(m_sEntityTokenBuffer) && !(this is IFCEntityTokenList))
            {
                return true;
            }
            if (m_sEntityTokenBuffer.Trim() == "$")
            {
                return true;
            }
            return false;
        }
        #endregion
    }

    public class IFCEntityTokenList : IFCEntityToken
    {
        public IFCEntityTokenList(string entityTokenBuffer = "") : base(entityTokenBuffer)
        {
        }
    }
}
