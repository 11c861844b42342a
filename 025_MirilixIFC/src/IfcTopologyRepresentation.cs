/*
 * Parses an IFC topology representation whose attributes all come from the shape-model base type,
 * so member parsing and reference resolution only forward to the base. The static factory steps
 * over the type name, returns a placeholder for an instance reference, returns null for an
 * optional or non-list token, and otherwise parses the inherited attributes from the attribute
 * list's children.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcTopologyRepresentation : IfcShapeModel
    {
        public IfcTopologyRepresentation(int index = -1) : base(index) { }
        public IfcTopologyRepresentation(IFCObjectReference objectReference) : base(objectReference) { }
			
			

        /// <summary>
        /// Base attributes are the whole content, and position advances by exactly what the base
        /// consumes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }



        public static IFCBasicObject GenerateIfcTopologyRepresentationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            // An optional token is consumed and yields null, so the caller's next read starts
            // after it.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            string firstToken = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(firstToken);

            if (typeStr == "IFCTOPOLOGYREPRESENTATION")
            {
                position++;
            }
            else
            {
                // A token that is not this type's name is checked for a reference index; zero or
                // more gives a placeholder holding only that index.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTopologyRepresentation(new IFCObjectReference(referenceIndex));
                }
            }


            // Reached after the type name, or when the current token is neither the name nor a
            // reference; position stays put if the token is not a list.
            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) { return null; }

            IfcTopologyRepresentation retStruct = new IfcTopologyRepresentation(index);
            position++;
            int count = 0;
            retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
            return retStruct;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            // Resolution is entirely inherited; this override only skips it for a null dictionary.
            base.ResolveReferences(objectDictionary);
        }

        
    }
}
