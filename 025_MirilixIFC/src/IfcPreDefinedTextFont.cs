/*
 * Represents a predefined text font with no attributes of its own. Name parsing and resolution are
 * left to IfcPreDefinedItem. The factory steps over optional tokens and returns a reference
 * placeholder for reference tokens. Otherwise it parses the following member list, reading its
 * children from a separate cursor at 0.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPreDefinedTextFont : IfcPreDefinedItem
    {
        public IfcPreDefinedTextFont(int index = -1) : base(index)
        {
        }

        public IfcPreDefinedTextFont(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null for a null list, an exhausted position, an optional token (which it skips)
        /// or a token that is not a list. Success leaves position just past the list.
        /// </summary>
        public static IFCBasicObject GenerateIfcPreDefinedTextFontFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if ("IFCPREDEFINEDTEXTFONT" == typeName)
                ++position;
            else
            {
                // A non-negative index means a reference; only that index is kept in the returned
                // object.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (-1 < referenceIndex)
                {
                    ++position;
                    return new IfcPreDefinedTextFont(new IFCObjectReference(referenceIndex));
                }
            }

            if (!(entityTokens[position] is IFCEntityTokenList entries))
                return null;

            var result = new IfcPreDefinedTextFont(index);
            ++position;
            int pos = 0;
            result.GenerateMembersFromEntityTokens(entries.Children, ref pos);

            return result;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
        }
    }
}
