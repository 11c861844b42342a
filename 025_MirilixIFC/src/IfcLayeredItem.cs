/*
 * A select value that holds either a representation item or a representation; GetValue returns
 * whichever is set and prefers the item. For a reference token the factory returns a placeholder.
 * Otherwise it compares the whole upper-cased token with the two type names and hands off to that
 * type's own factory at the same position; any other token yields null. ResolveReferences looks up
 * this object's own index and then fills or resolves each member from the dictionary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using static Mirilix.IFC.IFCDataTransformation;
namespace Mirilix.IFC
{
    /// <remarks>
    /// defined in as a SELECT
    /// </remarks>
public class IfcLayeredItem : IFCSelectType
    {
        protected IfcRepresentationItem m_oIfcRepresentationItem;
        protected IfcRepresentation m_oIfcRepresentation;
        /// <summary>
        /// Every constructor calls Reset, so both members start as null.
        /// </summary>
        public IfcLayeredItem(int index = -1)
            : base(index)
        {
            Reset();
        }

	    public IfcLayeredItem(IFCObjectReference objectReference) : base(objectReference)
	    {
		    Reset();
	    }

	    public IfcLayeredItem(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }
	    public static IFCBasicObject GenerateIfcLayeredItemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
	    {
		    if ((null == entityTokens) || (position >= entityTokens.Count))
			    return null;

		    if (entityTokens[position].IsOptional())
		    {
			    position++;
			    return null;
		    }

		    IfcLayeredItem ifcLayeredItem = new IfcLayeredItem(index);
		    // The buffer is upper-cased and compared as a whole, so a token matches only if it
		    // equals a type name apart from case.
		    string entityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
			int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			if (referenceIndex >= 0)
		    {
			    position++;
			    return new IfcLayeredItem(new IFCObjectReference(referenceIndex));

		    }
		    if (entityTokenBuffer == "IFCREPRESENTATIONITEM")
		    {
			    // The member factory starts at the type-name token itself, so it consumes the name
			    // and its argument list and advances position.
			    ifcLayeredItem.m_oIfcRepresentationItem = (IfcRepresentationItem)(IfcRepresentationItem.GenerateIfcRepresentationItemFromEntityTokenList(entityTokens, ref position, index));
			    return ifcLayeredItem;
		    }
		    if (entityTokenBuffer == "IFCREPRESENTATION")
		    {
			    ifcLayeredItem.m_oIfcRepresentation = (IfcRepresentation)(IfcRepresentation.GenerateIfcRepresentationFromEntityTokenList(entityTokens, ref position, index));
			    return ifcLayeredItem;
		    }

		    return null;
	    }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;
			base.ResolveReferences(objectDictionary);
			int nRef = 0;
            nRef = m_iIndex;
            // Nothing is resolved if this object's own index is not in the dictionary.
            if (!objectDictionary.ContainsKey(nRef))
                return;

            if (m_oIfcRepresentationItem != null && m_oIfcRepresentationItem.IsReference())
            {
                // A missing referenced index leaves the member as it is, because only m_iIndex
                // was checked.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcRepresentationItem.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcRepresentationItem = resolved as IfcRepresentationItem;
            }
            else if (m_oIfcRepresentationItem == null)
            {
                // An empty member is taken from the entry under this object's own index. The as
                // cast leaves the member null when that entry is of the other type.
                m_oIfcRepresentationItem = objectDictionary[nRef] as IfcRepresentationItem;
            }
            if (m_oIfcRepresentation != null && m_oIfcRepresentation.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcRepresentation.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcRepresentation = resolved as IfcRepresentation;
            }
            else if (m_oIfcRepresentation == null)
            {
                m_oIfcRepresentation = objectDictionary[nRef] as IfcRepresentation;
            }
        }

        /// <summary>
        /// A null argument, or one of neither type, changes nothing. Setting one member does not
        /// clear the other, so once both have been set GetValue still returns the item.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if ((obj as IfcRepresentationItem) != null)
            {
                m_oIfcRepresentationItem = obj as IfcRepresentationItem;
            }
            if ((obj as IfcRepresentation) != null)
            {
                m_oIfcRepresentation = obj as IfcRepresentation;
            }
        }

        public override IFCBasicObject GetValue()
        {
            if (m_oIfcRepresentationItem != null)
                return m_oIfcRepresentationItem;
            if (m_oIfcRepresentation != null)
                return m_oIfcRepresentation;
            return null;
        }

        protected void Reset()
        {
            m_oIfcRepresentationItem = null;
            m_oIfcRepresentation = null;
        }
    }
}
