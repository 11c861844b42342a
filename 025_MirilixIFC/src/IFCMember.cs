/*
 * Parses a member entity and resolves its references, with no attributes beyond those of its
 * building element base. Both member parsing and reference resolution simply delegate to the base.
 * The static factory checks the type name or a reference index and, for an inline entry, fills a
 * new object from the child tokens of its attribute list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Define a IfcMember
    /// </summary>
    public class IfcMember : IfcBuildingElement
    {
        public IfcMember(int index = -1)
            : base(index)
        {
        }

        public IfcMember(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// All attributes belong to the base, which reads them from the shared position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcMemberFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // Any other type name is tried as a reference index. Failing that, position stays put
            // and the same token is checked as a list.
            if (type != "IFCMEMBER")
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcMember(new IFCObjectReference(referenceIndex));
                }
            }
            else
            {
                position++;
            }

            // A non-list token here gives null, though the type token may already have been
            // consumed.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null) return null;
            IfcMember ifcMember = new IfcMember(index);
            position++;
            int subPos = 0;
            ifcMember.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPos);
            return ifcMember;
        }

        /// <summary>
        /// Nothing beyond base attributes needs resolving; a null dictionary returns before the
        /// base call.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
        }

    }
}
