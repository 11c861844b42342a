/*
 * Holds three members, an actor select, an approval and a role, parsed in that order from one
 * token list. The static parser skips optional tokens, consumes a matching type name, turns a
 * reference token into a placeholder, or reads the members from a list's children.
 * ResolveReferences then replaces placeholder members with objects from the map. For members whose
 * type is a select, it hands the work to a fresh select instance.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcApprovalActorRelationship : IFCBasicObject
    {
        public IfcApprovalActorRelationship(int index = -1)
            : base(index)
        {

        }
        /// <summary>
        /// Creates a placeholder that carries only a reference number.
        /// </summary>
        public IfcApprovalActorRelationship(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        public IfcActorSelect Actor { get; set; }
        public IfcApproval Approval { get; set; }
        public IfcActorRole Role { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base members come first, then actor, approval and role in that order, each
            // generator moving position past its own tokens.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Actor = (IfcActorSelect)IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position);
            // Reuses the approval parser, so the approval here can be given inline as a full list
            // or as a reference to be resolved later.
            Approval = (IfcApproval)IfcApproval.GenerateIfcApprovalFromEntityTokenList(entityTokens, ref position);
            Role = (IfcActorRole)IfcActorRole.GenerateIfcActorRoleFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcApprovalActorRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and yields null, so this relationship can appear as a
            // null member of its parent.
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            
            var sBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(sBuffer);
            if (type == "IFCAPPROVALACTORRELATIONSHIP")
            {
                position += 1;
            }
            else
            {
                //check if its a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(sBuffer);
                if (refIndex >= 0)
                {
                    position += 1;
                    var objRef = new IFCObjectReference(refIndex);
                    return new IfcApprovalActorRelationship(objRef);
                }
            }

            // If the token is not a list, null is returned and no object is built.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var obj = new IfcApprovalActorRelationship(index);

            position += 1;

            int nEntityPosition = 0;
            // Children are indexed from zero, separately from the caller's position, which has
            // already moved past the list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nEntityPosition);

            return obj;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;

            // A member is resolved only while it still holds a reference. Null members are
            // skipped.
            if (Actor != null && Actor.IsReference())
            {
                refIndex = Actor.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Actor.IsSelectType())
                    {
                        Actor = objectDictionary[refIndex] as IfcActorSelect;
                    }
                    else
                    {
                        // For a select type, the placeholder is replaced by a new select numbered
                        // with the reference, which resolves itself against the same map.
                        Actor = new IfcActorSelect(refIndex);
                        Actor.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Actor = null;
                }
            }

            if (Approval != null && Approval.IsReference())
            {
                refIndex = Approval.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Approval.IsSelectType())
                    {
                        // Approval entries are cast from the map, and an entry that is not an
                        // approval leaves the member null.
                        Approval = objectDictionary[refIndex] as IfcApproval;
                    }
                    else
                    {
                        Approval = new IfcApproval(refIndex);
                        Approval.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Approval = null;
                }
            }

            if (Role != null && Role.IsReference())
            {
                refIndex = Role.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Role.IsSelectType())
                    {
                        Role = objectDictionary[refIndex] as IfcActorRole;
                    }
                    else
                    {
                        Role = new IfcActorRole(refIndex);
                        Role.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A role reference that is missing from the map sets the role to null.
                    Role = null;
                }
            }
        }
    }
}
