/*
 * Holds a building's two elevations and its address, all parsed as reference placeholders and
 * later swapped for the real objects. The factory creates the building and fills members from the
 * entity's attribute list. Member filling runs the inherited parse, then reads attributes ten to
 * twelve. ResolveReferences must run afterwards with the index-to-object dictionary, and it
 * replaces each placeholder whose index is present in that dictionary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;
using System.Collections.Generic;

namespace Mirilix.IFC.Data
{
    public class IFCBuilding : IFCSpatialStructureElement
    {
        #region Members
        protected IFCLengthMeasure m_oElevationOfRefHeight;
        public IFCLengthMeasure ElevationOfRefHeight { get { return m_oElevationOfRefHeight; } set { m_oElevationOfRefHeight = value; } }

        protected IFCLengthMeasure m_oElevationOfTerrain;
        public IFCLengthMeasure ElevationOfTerrain { get { return m_oElevationOfTerrain; } set { m_oElevationOfTerrain = value; } }

        protected IFCPostalAddress m_oBuildingAddress;
        public IFCPostalAddress BuildingAddress { get { return m_oBuildingAddress; } set { m_oBuildingAddress = value; } }
        #endregion

        public IFCBuilding(int index = -1) : base(index) { }
        public IFCBuilding(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Cleared before the count checks so a list that stops early leaves the trailing
            // members null instead of values from an earlier parse.
            m_oElevationOfRefHeight = null;
            m_oElevationOfTerrain = null;
            m_oBuildingAddress = null;

            if (entityTokens == null)
                return;

            int iEntityTokenCount = entityTokens.Count;

            // Each optional attribute has its own count check: with eleven tokens the terrain
            // elevation is read but the address stays null.
            if (iEntityTokenCount < 10)
                return; //Optional attributes

            IFCEntityToken oElevationOfRefHeightToken = entityTokens[9];
            string strElevationOfRefHeight = oElevationOfRefHeightToken.EntityTokenBuffer;
            if (!IFCUtil.IsMissingIdentifier(strElevationOfRefHeight))
            {
                // Only a token that yields a reference index becomes a placeholder; -1 leaves the
                // member null, the same as a missing-value token.
                int index = IFCUtil.GetReferenceIndex(strElevationOfRefHeight);
                if (index != -1)
                    m_oElevationOfRefHeight = new IFCLengthMeasure(new IFCObjectReference(index));
            }

            if (iEntityTokenCount < 11)
                return; //Optional attributes

            IFCEntityToken oElevationOfTerrainToken = entityTokens[10];
            string strElevationOfTerrain = oElevationOfTerrainToken.EntityTokenBuffer;
            if (!IFCUtil.IsMissingIdentifier(strElevationOfTerrain))
            {
                int index = IFCUtil.GetReferenceIndex(strElevationOfTerrain);
                if (index != -1)
                    m_oElevationOfTerrain = new IFCLengthMeasure(new IFCObjectReference(index));
            }

            if (iEntityTokenCount < 12)
                return; //Optional attributes

            IFCEntityToken oBuildingAddressToken = entityTokens[11];
            string strBuildingAddress = oBuildingAddressToken.EntityTokenBuffer;
            if (!IFCUtil.IsMissingIdentifier(strBuildingAddress))
            {
                int index = IFCUtil.GetReferenceIndex(strBuildingAddress);
                if (index != -1)
                    m_oBuildingAddress = new IFCPostalAddress(new IFCObjectReference(index));
            }
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            if (objectDictionary == null)
                return;

            // Only members still flagged as references are looked up; the as cast sets the member
            // to null if the stored object is not a length measure.
            if( (ElevationOfRefHeight != null) && ElevationOfRefHeight.IsReference())
            {
                int index = ElevationOfRefHeight.ObjectReference.ReferenceIndex;
                // A missing index leaves this member as an unresolved placeholder.
                if (objectDictionary.ContainsKey(index))
                    ElevationOfRefHeight = objectDictionary[index] as IFCLengthMeasure;
            }

            if ((ElevationOfTerrain != null) && ElevationOfTerrain.IsReference())
            {
                int index = ElevationOfTerrain.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                    ElevationOfTerrain = objectDictionary[index] as IFCLengthMeasure;
            }

            if ((BuildingAddress != null) && BuildingAddress.IsReference())
            {
                int index = BuildingAddress.ObjectReference.ReferenceIndex;
                // Returning here skips nothing, because the address is the last member resolved.
                if (!objectDictionary.ContainsKey(index))
                    return;

                BuildingAddress = objectDictionary[index] as IFCPostalAddress;
            }
        }


        // My function that create an object from an Entity
        static public IFCBasicObject GenerateBuildingFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Unlike the storey factory, this returns null, not an unknown-object placeholder,
            // when the entity doesn't have exactly two tokens.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            if (!(ifcEntity.EntityTokens[1] is IFCEntityTokenList oChildren) || oChildren.Children == null)
                return null;

            IFCBuilding oBuilding = new IFCBuilding(index);
            oBuilding.GenerateMembersFromEntityTokens(oChildren.Children);

            return oBuilding;
        }
    }
}
