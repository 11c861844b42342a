/*
 * Parses and links a text presentation style with three select-type members: character appearance,
 * text style and font. The generator accepts an optional marker, a reference, or an argument list
 * that may be preceded by the type token. The member reader fills the three members in order from
 * the list children, after the base presentation-style members. ResolveReferences then swaps
 * members that are still references for dictionary entries, either directly or by rebuilding a
 * select object that resolves itself.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcTextStyle : IfcPresentationStyle
    {
        public IfcTextStyle(int index = -1) : base(index) { }
        public IfcTextStyle(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// All three members are select types, so their own generators decide which alternative a
        /// token holds. For the font, IfcTextFontSelect's generator dispatches on the token text.
        /// </summary>
        public IfcCharacterStyleSelect TextCharacterAppearance { get; set; }
        public IfcTextStyleSelect TextStyle { get; set; }
        public IfcTextFontSelect TextFontStyle { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            // The three generators share the cursor in declared order. An optional marker for any
            // member consumes one token and leaves that member null, so the members after it stay
            // aligned.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.TextCharacterAppearance = (IfcCharacterStyleSelect)IfcCharacterStyleSelect.GenerateIfcCharacterStyleSelectFromEntityTokenList(entityTokens, ref position);
            this.TextStyle = (IfcTextStyleSelect)IfcTextStyleSelect.GenerateIfcTextStyleSelectFromEntityTokenList(entityTokens, ref position);
            this.TextFontStyle = (IfcTextFontSelect)IfcTextFontSelect.GenerateIfcTextFontSelectFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcTextStyleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string temp = entityTokens[position].EntityTokenBuffer;
            string tempType = IFCDataTransformation.GetType(temp);
            // Skipping the type token means the next token must be the argument list.
            if (tempType == "IFCTEXTSTYLE")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(temp);
                if (reference >= 0)
                {
                    position++;
                    return new IfcTextStyle(new IFCObjectReference(reference));
                }
            }
            // When neither the type nor a reference matched, the current token itself must be the
            // list; a bare value gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList) return null;
            IfcTextStyle embededObject = new IfcTextStyle(index);
            // The outer cursor passes the list once. The children are walked with their own cursor
            // from 0, so the outer position ends one past the list.
            position++;
            int tempPosition = 0;
            embededObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);

            return embededObject;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;
            base.ResolveReferences(objectDictionary);
            // Each member is handled alone. A reference missing from the dictionary becomes null.
            // A non-select member takes the entry cast to its type, which is null on a mismatch. A
            // select member is rebuilt from the index and then resolves itself.
            int objectIndex = 0;
            if (null != this.TextCharacterAppearance && this.TextCharacterAppearance.IsReference())
            {
                objectIndex = this.TextCharacterAppearance.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.TextCharacterAppearance.IsSelectType())
                    {
                        this.TextCharacterAppearance = objectDictionary[objectIndex] as IfcCharacterStyleSelect;
                    }
                    else
                    {
                        // The rebuilt object is constructed from the referenced index and then
                        // asked to resolve itself against the same dictionary.
                        this.TextCharacterAppearance = new IfcCharacterStyleSelect(objectIndex);
                        this.TextCharacterAppearance.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.TextCharacterAppearance = null;
                }
            }
            if (null != this.TextStyle && this.TextStyle.IsReference())
            {
                objectIndex = this.TextStyle.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.TextStyle.IsSelectType())
                    {
                        this.TextStyle = objectDictionary[objectIndex] as IfcTextStyleSelect;
                    }
                    else
                    {
                        this.TextStyle = new IfcTextStyleSelect(objectIndex);
                        this.TextStyle.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.TextStyle = null;
                }
            }
            if (null != this.TextFontStyle && this.TextFontStyle.IsReference())
            {
                objectIndex = this.TextFontStyle.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.TextFontStyle.IsSelectType())
                    {
                        this.TextFontStyle = objectDictionary[objectIndex] as IfcTextFontSelect;
                    }
                    else
                    {
                        // A rebuilt IfcTextFontSelect starts with both slots null, so its
                        // ResolveReferences fills them from the entry at the index it was built
                        // with.
                        this.TextFontStyle = new IfcTextFontSelect(objectIndex);
                        this.TextFontStyle.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // Clearing the member here means a dangling font reference ends as null, not
                    // as an unresolved placeholder.
                    this.TextFontStyle = null;
                }
            }
        }
    }
}
