/*
 * Represents an approval record whose text, label, identifier and date-time fields are read from
 * one token list in declaration order. The static parser accepts either a type-name token followed
 * by a token list or a bare token list, and builds the fields from that list's children. A
 * reference token instead yields an instance that holds only the reference number. Once objects
 * are parsed, ResolveReferences swaps each field that still holds a reference for the matching
 * object from the map, or clears the field when the number is absent.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcApproval : IFCBasicObject
    {
        public IfcApproval(int index = -1)
            : base(index)
        {

        }
        /// <summary>
        /// Builds a placeholder that carries only a reference number. The owning object's
        /// ResolveReferences replaces it with the real entry.
        /// </summary>
        public IfcApproval(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        public IfcText Description { get; set; }
        public IfcDateTimeSelect ApprovalDateTime { get; set; }
        public IfcLabel ApprovalStatus { get; set; }
        public IfcLabel ApprovalLevel { get; set; }
        public IfcText ApprovalQualifier { get; set; }
        public IfcLabel Name { get; set; }
        public IfcIdentifier Identifier { get; set; }
        /// <summary>
        /// Reads the fields in the order the token list gives them. Each generator moves position
        /// past what it consumes, so swapping two lines would assign tokens to the wrong fields.
        /// The base members are read first and take the leading tokens.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves every field as it was, base members included.
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            ApprovalDateTime = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);
            ApprovalStatus = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            ApprovalLevel = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            ApprovalQualifier = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Identifier = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcApprovalFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is skipped, so the enclosing parser moves on to its next attribute
            // with a null here.
            if (entityTokens[position].IsOptional())
            {
                position += 1;
                return null;
            }
            
            var sBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(sBuffer);
            // A matching type name is consumed, so the next token, the attribute list, sits at
            // position.
            if (type == "IFCAPPROVAL")
            {
                position += 1;
            }
            else
            {
                //check if its a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(sBuffer);
                // This is checked only when the type name did not match. A reference token is
                // consumed and returned as a placeholder with no fields.
                if (refIndex >= 0)
                {
                    position += 1;
                    var objRef = new IFCObjectReference(refIndex);
                    return new IfcApproval(objRef);
                }
            }

            // Reached either after the type name, or directly when the current token is neither a
            // type name nor a reference. If that token is not a list, null is returned and
            // position stays where it is, which is one past the type name in the first case.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            var obj = new IfcApproval(index);

            // The outer position moves over the whole list as a single token, while the children
            // are read with their own counter starting at zero.
            position += 1;

            int nEntityPosition = 0;
            // For example, with the type-name token at 0 and its list at 1, the caller's position
            // ends at 2. The base members and then the seven fields are read from child 0 upward.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nEntityPosition);

            return obj;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            // The base members are resolved first, then each field in declaration order, each
            // looked up by its reference number in the map.
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;

            // Only fields that still hold a reference are touched, and null fields stay null.
            if (Description != null && Description.IsReference())
            {
                refIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    // A plain entity is taken straight from the map. The as cast yields null if
                    // the entry is of another type.
                    if (!Description.IsSelectType())
                    {
                        Description = objectDictionary[refIndex] as IfcText;
                    }
                    else
                    {
                        // A select-type field gets a fresh instance numbered with the reference,
                        // and that instance then resolves its own content from the same map.
                        Description = new IfcText(refIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference number that is missing from the map clears the field rather than
                    // keeping an unresolved placeholder.
                    Description = null;
                }
            }

            if (ApprovalDateTime != null && ApprovalDateTime.IsReference())
            {
                refIndex = ApprovalDateTime.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!ApprovalDateTime.IsSelectType())
                    {
                        ApprovalDateTime = objectDictionary[refIndex] as IfcDateTimeSelect;
                    }
                    else
                    {
                        ApprovalDateTime = new IfcDateTimeSelect(refIndex);
                        ApprovalDateTime.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApprovalDateTime = null;
                }
            }

            // Status and level are both labels and are resolved independently, so if they share a
            // reference number, each does its own lookup of that key.
            if (ApprovalStatus != null && ApprovalStatus.IsReference())
            {
                refIndex = ApprovalStatus.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!ApprovalStatus.IsSelectType())
                    {
                        ApprovalStatus = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        ApprovalStatus = new IfcLabel(refIndex);
                        ApprovalStatus.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApprovalStatus = null;
                }
            }

            if (ApprovalLevel != null && ApprovalLevel.IsReference())
            {
                refIndex = ApprovalLevel.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!ApprovalLevel.IsSelectType())
                    {
                        ApprovalLevel = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        ApprovalLevel = new IfcLabel(refIndex);
                        ApprovalLevel.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApprovalLevel = null;
                }
            }

            if (ApprovalQualifier != null && ApprovalQualifier.IsReference())
            {
                refIndex = ApprovalQualifier.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!ApprovalQualifier.IsSelectType())
                    {
                        ApprovalQualifier = objectDictionary[refIndex] as IfcText;
                    }
                    else
                    {
                        ApprovalQualifier = new IfcText(refIndex);
                        ApprovalQualifier.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApprovalQualifier = null;
                }
            }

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

            if (Identifier != null && Identifier.IsReference())
            {
                refIndex = Identifier.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Identifier.IsSelectType())
                    {
                        Identifier = objectDictionary[refIndex] as IfcIdentifier;
                    }
                    else
                    {
                        Identifier = new IfcIdentifier(refIndex);
                        Identifier.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // The identifier is handled last, and like the other fields, a dangling
                    // reference ends as null.
                    Identifier = null;
                }
            }
        }
    }
}
