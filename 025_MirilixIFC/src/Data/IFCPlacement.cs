/*
 * Placement base that carries a location point. GenerateMembersFromEntityTokens stores the first
 * attribute as a reference-only IFCCartesianPoint. ResolveReferences, run once the object
 * dictionary is complete, replaces it with the point stored under that index. The factory accepts
 * only an entity with exactly two attributes.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCPlacement
    /// </summary>
    public class IFCPlacement : IFCGeometricRepresentationItem
    {
        #region Members

        protected IFCCartesianPoint m_oLocation = null;
        #endregion

        #region Properties

        public IFCCartesianPoint Location
        {
            get { return m_oLocation; }
            set { m_oLocation = value; }
        }
        #endregion

        #region Interface

        public IFCPlacement(int index = -1)
            : base(index)
        {
        }

        public IFCPlacement(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// A Location index missing from the dictionary keeps the reference-only point, while an
        /// entry of another type turns Location into null through the as cast.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            // Resolve the pointer to the location point
            if (objectDictionary == null)
                return;

            if (Location != null && Location.IsReference())
            {
                int refIndex = Location.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(refIndex))
                    return;

                Location = objectDictionary[refIndex] as IFCCartesianPoint;
            }
        }

        /// <summary>
        /// Location is reset on every call: an empty or null token list, or a first buffer that
        /// yields reference index -1, leaves it null instead of keeping a previous value.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            if (entityTokens == null || entityTokens.Count == 0)
            {
                m_oLocation = null;
                return;
            }

            // Location
            IFCEntityToken currentToken = entityTokens[0];
            // Get the current entity token buffer
            string strEntityTokenBuffer = currentToken.EntityTokenBuffer;
            // Set the member variable
            int nReferenceIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
            if (nReferenceIndex != -1)
            {
                m_oLocation = new IFCCartesianPoint(new IFCObjectReference(nReferenceIndex));
                return;
            }
            m_oLocation = null;
        }

        /// <summary>
        /// Requires exactly two attribute children, though only the first is read here. For
        /// example, an attribute list with one child returns IFCUnknownObject instead of a
        /// placement with a null location.
        /// </summary>
        public static IFCBasicObject GeneratePlacementFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return new IFCUnknownObject(index);

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null || entityTokenList.Children.Count != 2)
                return new IFCUnknownObject(index);

            IFCPlacement placement = new IFCPlacement(index);
            placement.GenerateMembersFromEntityTokens(entityTokenList.Children);
            return placement;
        }
        #endregion
    }
}
