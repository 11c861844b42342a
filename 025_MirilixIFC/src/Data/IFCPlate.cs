/*
 * Plate building element with no members of its own. Its overrides only forward to
 * IFCBuildingElement, so all attribute parsing and reference resolving for a plate happen in the
 * base types.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An IFCPlate
    /// </summary>
    public class IFCPlate : IFCBuildingElement
    {
        #region Interface

        public IFCPlate(int index = -1)
            : base(index)
        {
        }

        public IFCPlate(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
        }

        /// <summary>
        /// Returns null, not IFCUnknownObject, when the entity does not have exactly two tokens or
        /// its second token is not an attribute list with children. An empty child list is still
        /// accepted and passed to the parser.
        /// </summary>
        public static IFCBasicObject GeneratePlateFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null)
                return null;

            IFCPlate plate = new IFCPlate(index);

            // Let the generic object parse the entity tokens
            plate.GenerateMembersFromEntityTokens(entityTokenList.Children);

            return plate;
        }
        #endregion
    }
}
