/*
 * Builds a shape representation from an entity. GenerateShapeRepresentationFromEntity requires
 * exactly two tokens, with a list as the second, and parses that list's children. Both overrides
 * only call through, so the context, labels and items are parsed and later resolved by
 * IFCRepresentation. The object returned here holds placeholder references until ResolveReferences
 * is called with the index-to-object dictionary.
 */
using Mirilix.IFC.Data.Common;

namespace Mirilix.IFC.Data
{
    public class IFCShapeRepresentation :Mirilix.IFC.Data.IFCShapeModel
    {
        public IFCShapeRepresentation(int index = -1)
            : base(index)
        {
        }
        public IFCShapeRepresentation(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        /// <summary>
        /// Generate members in this IFCBasicObject from IFC Entity Tokens
        /// </summary>
        /// <param name="entityTokens">IFC Entity Tokens</param>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
        }

        public static Mirilix.IFC.Base.IFCBasicObject GenerateShapeRepresentationFromEntity(IFCEntity ifcEntity, System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }
            IFCEntityTokenList entityParentToken = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityParentToken == null || entityParentToken.Children == null)
            {
                return null;
            }

            IFCShapeRepresentation shapeRepresentation = new IFCShapeRepresentation(index);
            // The child tokens start at the context position, which IFCRepresentation reads as
            // token 0.
            shapeRepresentation.GenerateMembersFromEntityTokens(entityParentToken.Children);
            return shapeRepresentation;
        }
    }
}
