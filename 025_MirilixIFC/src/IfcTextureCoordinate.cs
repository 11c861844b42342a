using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// 	The texture vertex describes the result of a mapping function applied to a texture vertex list.
    ///		The mapping function for a particular texture coordinate has to be defined in the inheriting sub types.
    ///		The data type indicates, if it is a simple mapping (IfcSimpleTextureVertex), a parameter mapping (IfcParameterTextureVertex) or defined/derived by a function (IfcFunctionTextureVertex).
    /// </summary>
    public class IfcTextureCoordinate : IFCBasicObject
    {
        /// <summary>
        /// Constructor for the IfcTextureCoordinate entity.
        /// </summary>
        public IfcTextureCoordinate(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor for the IfcTextureCoordinate entity.
        /// </summary>
        public IfcTextureCoordinate(IFCObjectReference objectReference) : base(objectReference) { }


        /// <summary>
        /// Generate Members From Entity tokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // This type adds no fields of its own. Only the base attributes are read.
            if (entityTokens == null) { return; }

            // The base parser consumes the inherited attributes and moves position past them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Generate Ifc Text Coordinate From Entity Tokens
        /// </summary>
        public static IFCBasicObject GenerateIfcTextureCoordinateFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Running past the end is treated as an omitted value and returns null without moving
            // position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;//default the value to $
            }

            // An optional marker is used up and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            //if the entity token is a reference to a new object
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // When the type name matches, it is skipped and the attribute list that follows is
            // parsed.
            if (type == "IFCTEXTURECOORDINATE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A non-negative reference index gives a placeholder that is resolved later
                // against the object dictionary.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTextureCoordinate(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned without advancing when neither a matching type nor a reference is
            // followed by an attribute list.
            if (entityTokenList == null) { return null; }

            IfcTextureCoordinate container = new IfcTextureCoordinate(index);
            position++;
            int subposition = 0;
            // Attribute positions count from zero within the child list.
            container.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subposition);
            return container;
        }

        /// <summary>
        /// <para>Any Ifc Object that have reference to the Ifc Object Dictionary will have to implement this method to make sure that all the reference are being resolved.</para>
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            // There are no fields of its own to resolve, so only the base references are handled.
            base.ResolveReferences(objectDictionary);
        }
    }
}
