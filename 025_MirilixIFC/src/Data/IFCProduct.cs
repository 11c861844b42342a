/*
 * Product with a placement and a representation. Both are read as references from fixed attribute
 * positions, and ResolveReferences swaps them for the real objects once the object dictionary is
 * complete. Earlier attributes are left to the inherited parsing.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCProduct
    /// </summary>
    public class IFCProduct : IFCObject
    {
        #region Members

        protected IFCObjectPlacement m_oObjectPlacement;

        protected IFCProductRepresentation m_oRepresentation;
        #endregion

        #region Properties

        public IFCObjectPlacement ObjectPlacement
        {
            get { return m_oObjectPlacement; }
            set { m_oObjectPlacement = value; }
        }

        public IFCProductRepresentation Representation
        {
            get { return m_oRepresentation; }
            set { m_oRepresentation = value; }
        }
        #endregion

        #region Interface

        public IFCProduct(int index = -1)
            : base(index)
        {
        }

        public IFCProduct(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// This does not call the base resolver, so references kept by base types are not resolved
        /// here. An index that is not found leaves that member unresolved.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            int referenceIndex = -1;
            // A placement index missing from the dictionary keeps the reference-only placement and
            // carries on. An entry of another type becomes null through the as cast.
            if (ObjectPlacement != null && ObjectPlacement.IsReference())
            {
                referenceIndex = ObjectPlacement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                    ObjectPlacement = objectDictionary[referenceIndex] as IFCObjectPlacement;
            }

            if (Representation != null && Representation.IsReference())
            {
                referenceIndex = Representation.ObjectReference.ReferenceIndex;
                // A missing representation index returns with no change; as this is the last step,
                // returning here skips nothing else.
                if (!objectDictionary.ContainsKey(referenceIndex))
                    return;

                Representation = objectDictionary[referenceIndex] as IFCProductRepresentation;
            }
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Both members are cleared before reading, so a token list too short for either
            // position leaves that member null instead of keeping an old value.
            m_oObjectPlacement = null;
            m_oRepresentation = null;

            if (entityTokens == null)
                return;

            IFCEntityToken entityToken5 = null;
            IFCEntityToken entityToken6 = null;

            // Position 5 holds the placement and position 6 the representation. For example, a
            // list of 6 tokens reads only the placement and leaves Representation null.
            if (entityTokens.Count > 5)
                entityToken5 = entityTokens[5];

            if (entityTokens.Count > 6)
                entityToken6 = entityTokens[6];

            string strEntityTokenBuffer;
            if (entityToken5 != null)
            {
                strEntityTokenBuffer = entityToken5.EntityTokenBuffer;
                if (!IFCUtil.IsMissingIdentifier(strEntityTokenBuffer))
                {
                    int refIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
                    // A buffer that is not the missing identifier but still yields -1 also leaves
                    // the member null.
                    if (refIndex != -1)
                        m_oObjectPlacement = new IFCObjectPlacement(new IFCObjectReference(refIndex));
                }
            }

            if (entityToken6 != null)
            {
                strEntityTokenBuffer = entityToken6.EntityTokenBuffer;
                if (!IFCUtil.IsMissingIdentifier(strEntityTokenBuffer))
                {
                    int refIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
                    if (refIndex != -1)
                        m_oRepresentation = new IFCProductRepresentation(new IFCObjectReference(refIndex));
                }
            }
        }
        #endregion
    }
}
