/*
 * Holds a globally unique identifier as a string read from entity tokens. Its generator handles
 * three cases: the type name IFCGLOBALLYUNIQUEID followed by a nested token list, a reference
 * token that gives an unresolved reference, or an inline value read where position stands.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcGloballyUniqueId : IFCBasicObject
    {
        /// <summary>
        /// The value of string
        /// </summary>
        public string Value { get; set; }

        public IfcGloballyUniqueId(int index = -1) : base(index) { }
        public IfcGloballyUniqueId(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Convert2String reads the value through the shared cursor, so position ends past the
            // value it consumed.
            Value = IFCDataTransformation.Convert2String(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcGloballyUniqueIdFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcGloballyUniqueId ifcGloballyUniqueId = new IfcGloballyUniqueId(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCGLOBALLYUNIQUEID") // type
            {
                ++position;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                // A token after the type name that is not a list gives null, with position already
                // past the name.
                if (entityTokenList == null) return null;

                int pos = 0;
                // The nested list is parsed with its own cursor from 0, and the outer position
                // then skips the list as one token.
                ifcGloballyUniqueId.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
                ++position;

            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)  // continue reference
                {
                    ++position;
                    return new IfcGloballyUniqueId(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    ifcGloballyUniqueId.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return ifcGloballyUniqueId;
        }
    }
}
