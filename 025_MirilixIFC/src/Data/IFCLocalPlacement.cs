/*
 * Builds a local placement from a parsed entity whose attribute list holds two references: the
 * placement it is relative to and its relative placement. The factory fills both members with
 * reference-only objects that carry just an IFCObjectReference. ResolveReferences later swaps each
 * of them for the object stored under that index in the shared dictionary, so it must run after
 * the dictionary holds the parsed entities.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCLocalPlacement
    /// </summary>
    public class IFCLocalPlacement : IFCObjectPlacement
    {
        #region Members

        /// <summary>
        /// Null when the first attribute is the missing identifier, so the placement has no
        /// placement it is relative to.
        /// </summary>
        protected IFCObjectPlacement m_oPlacementRelTo = null;
        #endregion

        #region Properties

        public IFCObjectPlacement PlacementRelTo
        {
            get { return m_oPlacementRelTo; }
            set { m_oPlacementRelTo = value; }
        }

        protected IFCPlacement m_oRelativePlacement;


        public IFCPlacement RelativePlacement
        {
            get { return m_oRelativePlacement; }
            set { m_oRelativePlacement = value; }
        }
        #endregion

        #region Interface

        public IFCLocalPlacement(int index = -1)
            : base(index)
        {
        }

        public IFCLocalPlacement(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Returns IFCUnknownObject rather than null when the entity does not have exactly two
        /// tokens whose second is an attribute list with exactly two children.
        /// </summary>
        public static IFCBasicObject GenerateLocalPlacementFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return new IFCUnknownObject(index);

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null || entityTokenList.Children.Count != 2)
                return new IFCUnknownObject(index);

            IFCLocalPlacement localPlacement = new IFCLocalPlacement(index);
            IFCEntityToken currentToken = null;
            string strEntityTokenBuffer = null;
            int nReferenceIndex = -1;

            // PlacementRelTo
            currentToken = entityTokenList.Children[0];
            // Get the current entity token buffer
            strEntityTokenBuffer = currentToken.EntityTokenBuffer;
            // Set the member variable
            if (IFCUtil.IsMissingIdentifier(strEntityTokenBuffer))
            {
                localPlacement.PlacementRelTo = null;
            }
            else
            {
                nReferenceIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
                // A buffer that yields -1 leaves PlacementRelTo at null, the same as a missing
                // attribute.
                if (nReferenceIndex != -1)
                    localPlacement.PlacementRelTo = new IFCObjectPlacement(new IFCObjectReference(nReferenceIndex));
            }

            // RelativePlacement
            currentToken = entityTokenList.Children[1];
            // Get the current entity token buffer
            strEntityTokenBuffer = currentToken.EntityTokenBuffer;
            // Set the member variable
            nReferenceIndex = IFCUtil.GetReferenceIndex(strEntityTokenBuffer);
            // RelativePlacement has no missing-identifier check, and any buffer yielding -1 leaves
            // it null.
            if (nReferenceIndex != -1)
                localPlacement.RelativePlacement = new IFCPlacement(new IFCObjectReference(nReferenceIndex));

            return localPlacement;
        }

        /// <summary>
        /// Does not call the base resolver. The as casts set a member to null when the indexed
        /// entry is of another type. An index absent from the dictionary returns at once, so an
        /// unresolved PlacementRelTo also leaves RelativePlacement unresolved.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            int referenceIndex = 0;
            if (PlacementRelTo != null && PlacementRelTo.IsReference())
            {
                referenceIndex = PlacementRelTo.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(referenceIndex))
                    return;

                PlacementRelTo = objectDictionary[referenceIndex] as IFCObjectPlacement;
            }

            if (RelativePlacement != null && RelativePlacement.IsReference())
            {
                referenceIndex = RelativePlacement.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(referenceIndex))
                    return;

                RelativePlacement = objectDictionary[referenceIndex] as IFCPlacement;
            }
        }
        #endregion
    }
}
