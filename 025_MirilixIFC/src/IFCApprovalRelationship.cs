/*
 * Relates two approvals and adds a description and a name, all read in that order from one token
 * list. Both approval members use the approval parser, so each can appear inline or as a reference
 * number. The static parser chooses between a typed list, a bare list and a reference token.
 * ResolveReferences later replaces reference members with entries from the object map, or clears
 * them.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcApprovalRelationship : IFCBasicObject
    {
        public IfcApprovalRelationship(int index = -1)
            : base(index)
        {

        }
        /// <summary>
        /// This constructor makes a placeholder that holds only a reference number until its owner
        /// resolves it.
        /// </summary>
        public IfcApprovalRelationship(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        public IfcApproval RelatedApproval { get; set; }
        public IfcApproval RelatingApproval { get; set; }
        public IfcText Description { get; set; }
        public IfcLabel Name { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base members take the leading tokens, and the four members below follow in their
            // listed order. Reordering these lines would shift every later field.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // RelatedApproval and RelatingApproval have the same type and are told apart only by
            // their position in the list.
            RelatedApproval = (IfcApproval)IfcApproval.GenerateIfcApprovalFromEntityTokenList(entityTokens, ref position);
            RelatingApproval = (IfcApproval)IfcApproval.GenerateIfcApprovalFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcApprovalRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token uses up one position and returns null.
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            
            var sBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(sBuffer);
            // With a matching type name, the name is consumed and the attribute list is expected
            // next.
            if (type == "IFCAPPROVALRELATIONSHIP")
            {
                position += 1;
            }
            else
            {
                //check if its a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(sBuffer);
                // Tried only when no type name matched. A non-negative number makes a placeholder
                // and consumes the token.
                if (refIndex >= 0)
                {
                    position += 1;
                    var objRef = new IFCObjectReference(refIndex);
                    return new IfcApprovalRelationship(objRef);
                }
            }

            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list gives null, and no object is built.
            if (entityTokenList == null)
                return null;

            var obj = new IfcApprovalRelationship(index);

            // The list counts as a single token for the caller, however many children it has.
            position += 1;

            int nEntityPosition = 0;
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nEntityPosition);

            return obj;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;

            // The two approvals are resolved separately. If both hold the same number, each does
            // its own lookup of that key.
            if (RelatedApproval != null && RelatedApproval.IsReference())
            {
                refIndex = RelatedApproval.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!RelatedApproval.IsSelectType())
                    {
                        // An entry of another type gives null through the as cast.
                        RelatedApproval = objectDictionary[refIndex] as IfcApproval;
                    }
                    else
                    {
                        // For a select-typed member, a new instance numbered with the reference
                        // resolves itself from the map.
                        RelatedApproval = new IfcApproval(refIndex);
                        RelatedApproval.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatedApproval = null;
                }
            }

            if (RelatingApproval != null && RelatingApproval.IsReference())
            {
                refIndex = RelatingApproval.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!RelatingApproval.IsSelectType())
                    {
                        RelatingApproval = objectDictionary[refIndex] as IfcApproval;
                    }
                    else
                    {
                        RelatingApproval = new IfcApproval(refIndex);
                        RelatingApproval.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A relating reference that is not in the map leaves the member null.
                    RelatingApproval = null;
                }
            }

            if (Description != null && Description.IsReference())
            {
                refIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Description.IsSelectType())
                    {
                        Description = objectDictionary[refIndex] as IfcText;
                    }
                    else
                    {
                        Description = new IfcText(refIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Description = null;
                }
            }

            // The name is resolved last. A null name, or one that is not a reference, is left
            // untouched.
            if (Name != null && Name.IsReference())
            {
                refIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Name.IsSelectType())
                    {
                        Name = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        Name = new IfcLabel(refIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Name = null;
                }
            }
        }
    }
}
