/*
 * Parses an IFC topological representation item that adds no attributes of its own, so both member
 * parsing and reference resolution pass straight through to the representation-item base. The
 * static factory returns null for an optional token or a non-list attribute token, a placeholder
 * for an instance reference, and otherwise an object whose inherited attributes are read from the
 * list's children.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcTopologicalRepresentationItem : IfcRepresentationItem
    {
        public IfcTopologicalRepresentationItem(int index = -1) : base(index) { }
        public IfcTopologicalRepresentationItem(IFCObjectReference objectReference) : base(objectReference) { }
			
			

        /// <summary>
        /// With no own attributes, the tokens consumed here are only those the base type reads.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }



        public static IFCBasicObject GenerateIfcTopologicalRepresentationItemFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            string firstToken = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(firstToken);

            // The type name is stepped over so that the following token is taken as the attribute
            // list.
            if (typeStr == "IFCTOPOLOGICALREPRESENTATIONITEM")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference index of zero or more returns a placeholder that holds only that
                    // index, to be replaced when references are resolved.
                    return new IfcTopologicalRepresentationItem(new IFCObjectReference(referenceIndex));
                }
            }


            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) { return null; }

            IfcTopologicalRepresentationItem retStruct = new IfcTopologicalRepresentationItem(index);
            position++;
            int count = 0;
            // Inherited attributes are read from index 0 of the list's children, while the outer
            // position has already moved past the list.
            retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
            return retStruct;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            // A null dictionary skips resolution, including the base's.
            base.ResolveReferences(objectDictionary);
        }

        
    }
}
