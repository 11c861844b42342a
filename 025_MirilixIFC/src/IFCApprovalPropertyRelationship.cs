/*
 * Ties a list of properties to one approval. The properties come from a nested token list, one
 * parse per child, and the approval comes from the token after it. The static parser adds the
 * usual type-name, reference and optional-token handling around this. ResolveReferences replaces
 * each property placeholder in place, keeping list order, and then resolves the approval.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcApprovalPropertyRelationship : IFCBasicObject
    {
        public IfcApprovalPropertyRelationship(int index = -1)
            : base(index)
        {

        }
        public IfcApprovalPropertyRelationship(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        /// <summary>
        /// Replaced with a new empty list on every parse, even when the property token is not a
        /// list.
        /// </summary>
        public List<IfcProperty> ApprovedProperties { get; set; }
        public IfcApproval Approval { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int nEntityPosition = 0;
            int i = 0;
            int nLoopCount = 0;

            IFCEntityTokenList entityList = null;

            ApprovedProperties = new List<IfcProperty>();
            // The token at position is consumed whether or not it is a list, so the approval is
            // always read from the following token.
            entityList = entityTokens[position++] as IFCEntityTokenList;
            if (entityList != null && entityList.Children != null)
            {
                nEntityPosition = 0;
                nLoopCount = 0;
                i = entityList.Children.Count();
                // nLoopCount caps the loop at one pass per child, so the loop ends even if the
                // property parser does not move nEntityPosition. With three children there are at
                // most three passes.
                while (nLoopCount++ < i && nEntityPosition < i)
                {
                    IfcProperty oIfcProperty = (IfcProperty)IfcProperty.GenerateIfcPropertyFromEntityTokenList(entityList.Children, ref nEntityPosition);
                    // Null results from the parser are added as well, so entries may be null.
                    ApprovedProperties.Add(oIfcProperty);
                }
            }

            // Uses the outer position, which has already moved past the property list.
            Approval = (IfcApproval)IfcApproval.GenerateIfcApprovalFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcApprovalPropertyRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            
            var sBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(sBuffer);
            // A matching type name is consumed, so the attribute list is the next token.
            if (type == "IFCAPPROVALPROPERTYRELATIONSHIP")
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
                    return new IfcApprovalPropertyRelationship(objRef);
                }
            }

            // After a type name the next token must be a list. Otherwise null is returned with
            // position left one past the type name.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var obj = new IfcApprovalPropertyRelationship(index);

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
            // Entries are replaced by index, so the list keeps its length and order. Null entries
            // and entries that are not references are left as they are.
            if (ApprovedProperties != null)
            {
                for (int i = ApprovedProperties.Count, k = 0; k < i; k++)
                {
                    if (ApprovedProperties[k] != null && ApprovedProperties[k].IsReference())
                    {
                        refIndex = ApprovedProperties[k].ObjectReference.ReferenceIndex;
                        IfcProperty oIfcProperty = null;
                        // oIfcProperty stays null when the number is missing from the map, so a
                        // dangling reference becomes a null entry rather than being removed.
                        if (objectDictionary.ContainsKey(refIndex))
                        {
                            if (!ApprovedProperties[k].IsSelectType())
                            {
                                oIfcProperty = objectDictionary[refIndex] as IfcProperty;
                            }
                            else
                            {
                                oIfcProperty = new IfcProperty(refIndex);
                                oIfcProperty.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and then inserting at k swaps the entry in place. The count i
                        // is taken before the loop and stays valid because the length does not
                        // change.
                        ApprovedProperties.RemoveAt(k);
                        ApprovedProperties.Insert(k, oIfcProperty);
                    }
                }
            }

            if (Approval != null && Approval.IsReference())
            {
                refIndex = Approval.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Approval.IsSelectType())
                    {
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
                    // A missing approval reference clears the approval.
                    Approval = null;
                }
            }
        }
    }
}
