/*
 * Adds a factory to the style model. GenerateStyledRepresentationFromEntity checks the entity's
 * shape and lets the inherited GenerateMembersFromEntityTokens fill the fields. ResolveReferences
 * only defers to the base.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCStyledRepresentation : IFCStyleModel
    {
        public IFCStyledRepresentation(int index = -1) : base(index)
        {
        }

        public IFCStyledRepresentation(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        public static IFCBasicObject GenerateStyledRepresentationFromEntity(IFCEntity ifcEntity
            , Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Unlike the wall and stair factories, bad input yields an IFCUnknownObject rather
            // than null, and an entity with more than two tokens is allowed.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < 2)
            {
                return new IFCUnknownObject(index);
            }

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null)
            {
                return new IFCUnknownObject(index);
            }

            IFCStyledRepresentation oRes = new IFCStyledRepresentation(index);
            // No members are declared here, so all parsing happens in the inherited
            // implementation.
            oRes.GenerateMembersFromEntityTokens(entityTokenList.Children);
            return oRes;
        }
    }
}
