/*
 * Base entity that carries four attributes, read from tokens in a fixed order: global id, owner
 * history, name and description. The static factory reads a typed entity, a bare attribute list or
 * a reference, and it parses the attribute list with a cursor of its own. Each attribute starts
 * either as a parsed value or as a reference placeholder. ResolveReferences then swaps each
 * placeholder for the dictionary object, or sets it to null when the number is unknown.
 */
#region Using directives

using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

#endregion

namespace Mirilix.IFC
{
    public class IfcRoot : IFCBasicObject
    {
        public IfcRoot(int index = -1)
            : base(index)
        {
        }

        public IfcRoot(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcGloballyUniqueId GlobalId { get; set; }

        public IfcOwnerHistory OwnerHistory { get; set; }

        public IfcLabel Name { get; set; }

        public IfcText Description { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            // A null list leaves every attribute unset and the cursor unmoved.
            if (entityTokens == null)
                return;
            // The base tokens come first, so calling the base here leaves the cursor on the global
            // id.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Each factory advances the shared cursor past its own attribute, including an omitted
            // one. That keeps these four reads aligned, and reordering the assignments would
            // misread the attributes.
            GlobalId =
                (IfcGloballyUniqueId)
                    IfcGloballyUniqueId.GenerateIfcGloballyUniqueIdFromEntityTokenList(entityTokens, ref position);
            OwnerHistory =
                (IfcOwnerHistory)
                    IfcOwnerHistory.GenerateIfcOwnerHistoryFromEntityTokenList(entityTokens, ref position);
            Name =
                (IfcLabel) IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description =
                (IfcText) IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null for an omitted token, for the end of the list, or when no attribute list is
        /// found. It returns a placeholder for a reference, and a parsed object otherwise.
        /// </summary>
        public static IFCBasicObject GenerateIfcRootFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(entityTokenBuffer);
            // The type token is skipped so the cursor rests on the attribute list. A bare list
            // without a type token is also accepted below.
            if (type == "IFCROOT")
                position++;
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRoot(new IFCObjectReference(referenceIndex));
                }
            }
            var tokenListSimpleDataType = entityTokens[position] as IFCEntityTokenList;
            if (tokenListSimpleDataType == null)
                return null;
            var ifcRoot = new IfcRoot(index);
            // The outer cursor moves past the list before its children are read from index 0.
            position++;
            var positionInTokenListSimpleDataType = 0;
            ifcRoot.GenerateMembersFromEntityTokens(tokenListSimpleDataType.Children,
                ref positionInTokenListSimpleDataType);
            return ifcRoot;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            // The base resolves its own attributes before these four.
            base.ResolveReferences(objectDictionary);
            // The same variable is reused for all four attributes, and each block overwrites it
            // before using it.
            var referenceIndex = 0;
            if (GlobalId != null && GlobalId.IsReference())
            {
                referenceIndex = GlobalId.ObjectReference.ReferenceIndex;
                // The last else belongs to the ContainsKey test, so a missing number clears
                // GlobalId. A found object of another type is also turned into null by the as
                // cast.
                if (objectDictionary.ContainsKey(referenceIndex))
                    if (!GlobalId.IsSelectType())
                        GlobalId = objectDictionary[referenceIndex] as IfcGloballyUniqueId;
                    else
                    {
                        // For a select type, a new object takes the reference number as its index
                        // and then resolves its own references.
                        GlobalId = new IfcGloballyUniqueId(referenceIndex);
                        GlobalId.ResolveReferences(objectDictionary);
                    }
                else
                    GlobalId = null;
            }
            // This applies the same rule as for GlobalId: replace with the dictionary object,
            // rebuild for a select type, or clear when the number is missing.
            if (OwnerHistory != null && OwnerHistory.IsReference())
            {
                referenceIndex = OwnerHistory.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                    if (!OwnerHistory.IsSelectType())
                        OwnerHistory = objectDictionary[referenceIndex] as IfcOwnerHistory;
                    else
                    {
                        OwnerHistory = new IfcOwnerHistory(referenceIndex);
                        OwnerHistory.ResolveReferences(objectDictionary);
                    }
                else
                    OwnerHistory = null;
            }
            // The name is resolved by the same three-way rule.
            if (Name != null && Name.IsReference())
            {
                referenceIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                    if (!Name.IsSelectType())
                        Name = objectDictionary[referenceIndex] as IfcLabel;
                    else
                    {
                        Name = new IfcLabel(referenceIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                else
                    Name = null;
            }
            // The description is resolved by the same three-way rule; it is the last attribute
            // handled here.
            if (Description != null && Description.IsReference())
            {
                referenceIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                    if (!Description.IsSelectType())
                        Description = objectDictionary[referenceIndex] as IfcText;
                    else
                    {
                        Description = new IfcText(referenceIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                else
                    Description = null;
            }
        }
    }
}
