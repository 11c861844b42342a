/*
 * Reads a vertex entity, which adds no attributes of its own, so parsing and reference resolution
 * only pass through to the base class. The reader still checks the type name, reference and token
 * list, so that position ends past the whole entity as it does for entities with attributes.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Entity IfcVertex from the ifc2x3_tc1 release:
    /// A vertex is the topological concept for specifying the termination of an edge in a wireframe model.
    ///
    /// </summary>
    public class IfcVertex : IfcTopologicalRepresentationItem
    {
        public IfcVertex(int index = -1) : base(index) { }

        public IfcVertex(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // Only inherited attributes are read, and position ends where the base class leaves
            // it.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcVertexFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string bufferstring = entityTokens[position].EntityTokenBuffer;
            string datatype = IFCDataTransformation.GetType(bufferstring);

            // Example: with tokens [IFCVERTEX, (list)] at 0, position becomes 1 here and 2 after
            // the list is taken.
            if (datatype == "IFCVERTEX")
                position += 1;
            else
            {
                int referenceindex = IFCDataTransformation.GetReferenceIndex(bufferstring);
                if (referenceindex >= 0)
                {
                    position += 1;
                    return new IfcVertex(new IFCObjectReference(referenceindex));
                }
            }

            // A vertex written without a following list returns null.
            IFCEntityTokenList datalist = entityTokens[position] as IFCEntityTokenList;
            if (datalist == null)
                return null;

            IfcVertex obj = new IfcVertex(index);

            position += 1;
            int tokenposition = 0;
            obj.GenerateMembersFromEntityTokens(datalist.Children, ref tokenposition);

            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            // There is nothing of its own to resolve; the dictionary reaches the base class only
            // when it is not null.
            base.ResolveReferences(objectDictionary);
        }
    }
}
