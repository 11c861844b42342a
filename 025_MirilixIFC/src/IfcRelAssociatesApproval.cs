/*
 * Reads an association of objects with one approval and links it after parsing.
 * GenerateIfcRelAssociatesApprovalFromEntityTokenList turns a reference token into an index-only
 * placeholder; otherwise it consumes the type name and attribute list and fills the members in
 * positional order. The base parses the relationship attributes and related objects, then
 * RelatingApproval takes the next token. ResolveReferences, given the dictionary of parsed
 * entities, resolves the base references first and then RelatingApproval.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssociatesApproval : IfcRelAssociates
    {
        public IfcRelAssociatesApproval(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssociatesApproval(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region RelatingApproval
        /// <summary>
        /// Stores whatever the approval parser returns, which may be null, a full object, or a
        /// reference placeholder awaiting ResolveReferences.
        /// </summary>
        public IfcApproval RelatingApproval { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RelatingApproval = (IfcApproval)IfcApproval.GenerateIfcApprovalFromEntityTokenList(entityTokens, ref position, -1);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssociatesApprovalFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input, or a cursor at or past the end, returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(token);

            if (type == "IFCRELASSOCIATESAPPROVAL")
            {
                position++;
            }
            else
            {
                // Tokens that are neither this type name nor a reference fall through to the list
                // check on the same token.
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssociatesApproval(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssociatesApproval ifcRelAssociatesApproval = new IfcRelAssociatesApproval(index);

            position++;

            // The nested cursor starts at zero because members are read from the list's own
            // children, independent of the outer position.
            int posn = 0;
            ifcRelAssociatesApproval.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssociatesApproval;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            // A placeholder pointing at a missing index becomes null. One that is found is
            // replaced by the entry, which is null if it is not an IfcApproval, or is rebuilt and
            // resolved recursively if it is a select type.
            if (RelatingApproval != null && RelatingApproval.IsReference())
            {
                contentReference = RelatingApproval.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(contentReference))
                {
                    if (!RelatingApproval.IsSelectType())
                        RelatingApproval = objectDictionary[contentReference] as IfcApproval;
                    else
                    {
                        RelatingApproval = new IfcApproval(contentReference);
                        RelatingApproval.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingApproval = null;
            }
        }
        #endregion
    }
}
