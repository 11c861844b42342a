/*
 * Holds either a direction or a vector, read from the token stream or set directly, and GetValue
 * prefers the direction when both are set. The reader returns a placeholder for a reference token.
 * Otherwise it passes the same token to the direction or vector reader, chosen by the token's
 * upper-cased text. ResolveReferences then fills or swaps the two fields using this select's own
 * index.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// An Define for the IfcDirection &amp; IfcVector
    ///
    /// </summary>
    public class IfcVectorOrDirection : IFCSelectType
    {
        protected IfcDirection m_oIfcDirection;
        protected IfcVector m_oIfcVector;

        public IfcVectorOrDirection(int index = -1) : base(index)
        {
            Reset();
        }

        public IfcVectorOrDirection(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

        public IfcVectorOrDirection(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            SetValue(obj);
        }

        public static IFCBasicObject GenerateIfcVectorOrDirectionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcVectorOrDirection entity = new IfcVectorOrDirection(index);

            // Upper-casing lets the name checks below match regardless of case.
            string bufferstring = entityTokens[position].EntityTokenBuffer.ToUpper();

            int referenceindex = IFCDataTransformation.GetReferenceIndex(bufferstring);
            if (referenceindex >= 0)
            {
                position += 1;
                return new IfcVectorOrDirection(new IFCObjectReference(referenceindex));
            }

            // The whole token must equal the type name. The matching reader is then called at the
            // same position, so it sees the name itself.
            if (bufferstring == "IFCDIRECTION")
            {
                entity.m_oIfcDirection = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position, index); ;
                // The wrapper is returned even if the inner reader yields null, and then GetValue
                // returns null.
                return entity;
            }
            if (bufferstring == "IFCVECTOR")
            {
                entity.m_oIfcVector = (IfcVector)IfcVector.GenerateIfcVectorFromEntityTokenList(entityTokens, ref position, index); ;
                return entity;
            }

            // Any other token gives null and leaves position where it was.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int referenceindex = 0;
            // Looks up this select's own index; when it is absent, neither field changes.
            referenceindex = m_iIndex;
            if (!objectDictionary.ContainsKey(referenceindex)) return;

            if (m_oIfcDirection != null && m_oIfcDirection.IsReference())
            {
                // A reference index missing from the dictionary leaves the member as it is.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcDirection.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcDirection = resolved as IfcDirection;
            }
            else if (m_oIfcDirection == null)
            {
                // An empty field takes the object at the select's own index only if that object is
                // an IfcDirection; otherwise the field stays null.
                m_oIfcDirection = objectDictionary[referenceindex] as IfcDirection;
            }
            if (m_oIfcVector != null && m_oIfcVector.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcVector.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcVector = resolved as IfcVector;
            }
            else if (m_oIfcVector == null)
            {
                m_oIfcVector = objectDictionary[referenceindex] as IfcVector;
            }
        }

        /// <summary>
        /// Does not clear the other field, so setting a vector while a direction is held leaves
        /// GetValue returning the direction.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcDirection)
                m_oIfcDirection = obj as IfcDirection;
            if (obj is IfcVector)
                m_oIfcVector = obj as IfcVector;
        }

        public override IFCBasicObject GetValue()
        {
            if (m_oIfcDirection != null)
                return m_oIfcDirection;
            if (m_oIfcVector != null)
                return m_oIfcVector;
            return null;
        }

        protected void Reset()
        {
            m_oIfcDirection = null;
            m_oIfcVector = null;
        }
    }
}
