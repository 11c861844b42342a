/*
 * Holds either a predefined symbol or an externally defined symbol, each in its own field. The
 * generator compares the upper-cased token text with each entity name, passes the token list to
 * the matching alternative's generator, or returns a reference placeholder for a reference token.
 * ResolveReferences later fills the fields from the dictionary, and SetValue and GetValue write
 * and read whichever alternative is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    //============================================================
    // SELECT Type for IfcDefinedSymbolSelect Defined Type
    //============================================================
    
    public class IfcDefinedSymbolSelect : IFCSelectType
    {
        /// <summary>
        /// GetValue returns the predefined symbol first, so it takes precedence if both fields are
        /// somehow set.
        /// </summary>
        protected IfcPreDefinedSymbol m_oIfcPreDefinedSymbol;
        protected IfcExternallyDefinedSymbol m_oIfcExternallyDefinedSymbol;

        #region Constructor/Destructor
        public IfcDefinedSymbolSelect(int index = -1) : base(index)
        {
            Reset();
        }

        public IfcDefinedSymbolSelect(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// An object of either alternative type lands in its matching field; any other object
        /// leaves both fields null.
        /// </summary>
        public IfcDefinedSymbolSelect(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            this.SetValue(obj);
        }
        #endregion

        public static IFCBasicObject GenerateIfcDefinedSymbolSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Only used on the non-reference paths; a reference gets its own placeholder object
            // instead.
            IfcDefinedSymbolSelect selectObject = new IfcDefinedSymbolSelect(index);
            string entityToken = entityTokens[position].EntityTokenBuffer.ToUpper();
            int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
            if (iReferenceIndex >= 0)
            {
                position++;
                return new IfcDefinedSymbolSelect(new IFCObjectReference(iReferenceIndex));

            }
            // The whole token text has to equal the entity name; the alternative's generator then
            // starts at the same position and consumes the tokens itself.
            if (entityToken == "IFCPREDEFINEDSYMBOL")
            {
                selectObject.m_oIfcPreDefinedSymbol = (IfcPreDefinedSymbol)IfcPreDefinedSymbol.GenerateIfcPreDefinedSymbolFromEntityTokenList(entityTokens, ref position, index);
                return selectObject;
            }
            else if (entityToken == "IFCEXTERNALLYDEFINEDSYMBOL")
            {
                selectObject.m_oIfcExternallyDefinedSymbol = (IfcExternallyDefinedSymbol)IfcExternallyDefinedSymbol.GenerateIfcExternallyDefinedSymbolFromEntityTokenList(entityTokens, ref position, index);
                return selectObject;
            }
            // A token matching neither name gives null without moving position.
            return null;
        }

        /// <summary>
        /// Nothing happens unless this select's own index is in the dictionary. A placeholder field
        /// is swapped for the entry at its reference when present, cast to the field type. An empty
        /// field takes the own-index entry cast to its type, so only the field matching that
        /// entry's type is set; an IfcExternallyDefinedSymbol entry, for instance, fills just
        /// m_oIfcExternallyDefinedSymbol.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int ii = 0;
            ii = this.m_iIndex;
            if (!objectDictionary.ContainsKey(ii))
                return;

            if (m_oIfcPreDefinedSymbol != null && m_oIfcPreDefinedSymbol.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcPreDefinedSymbol.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcPreDefinedSymbol = resolved as IfcPreDefinedSymbol;
            }
            else if(m_oIfcPreDefinedSymbol == null)
                m_oIfcPreDefinedSymbol = objectDictionary[ii] as IfcPreDefinedSymbol;

            if (m_oIfcExternallyDefinedSymbol != null && m_oIfcExternallyDefinedSymbol.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcExternallyDefinedSymbol.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcExternallyDefinedSymbol = resolved as IfcExternallyDefinedSymbol;
            }
            else if(m_oIfcExternallyDefinedSymbol == null)
                m_oIfcExternallyDefinedSymbol = objectDictionary[ii] as IfcExternallyDefinedSymbol;

        }

        /// <summary>
        /// Each check stands alone and nothing is cleared first, so setting a second alternative
        /// keeps the first one in place.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj as IfcPreDefinedSymbol != null)
                m_oIfcPreDefinedSymbol = obj as IfcPreDefinedSymbol;
            if (obj as IfcExternallyDefinedSymbol != null)
                m_oIfcExternallyDefinedSymbol = obj as IfcExternallyDefinedSymbol;
        }
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcPreDefinedSymbol != null)
                return m_oIfcPreDefinedSymbol;
            if (m_oIfcExternallyDefinedSymbol != null)
                return m_oIfcExternallyDefinedSymbol;

            return null;
        }

        protected void Reset()
        {
            this.m_oIfcPreDefinedSymbol = null;
            this.m_oIfcExternallyDefinedSymbol = null;
        }

    }
    
}
