/*
 * Extends the text literal with a planar extent and a box alignment. Parsing reuses the base
 * member reader, so the literal, placement and path are read first and the two extra members
 * follow on the same cursor. The generator mirrors the base generator but checks for its own type
 * name and builds this subclass. ResolveReferences lets the base resolve the inherited members,
 * then resolves Extent and BoxAlignment the same way.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcTextLiteralWithExtent : IfcTextLiteral
    {
        public IfcTextLiteralWithExtent(int index = -1) : base(index) { }
        public IfcTextLiteralWithExtent(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcPlanarExtent Extent { get; set; }
        public IfcBoxAlignment BoxAlignment { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            // Calling base first keeps the token order. The inherited members come before Extent
            // and BoxAlignment in the child list, and each generator starts where the previous one
            // ended.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Extent = (IfcPlanarExtent)IfcPlanarExtent.GenerateIfcPlanarExtentFromEntityTokenList(entityTokens, ref position);
            this.BoxAlignment = (IfcBoxAlignment)IfcBoxAlignment.GenerateIfcBoxAlignmentFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcTextLiteralWithExtentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // Only this class's own type name matches here. A token typed as the plain literal
            // falls through to the reference test and then to the list check at that same token.
            if (tempType == "IFCTEXTLITERALWITHEXTENT")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(temp);
                if (reference >= 0)
                {
                    position++;
                    return new IfcTextLiteralWithExtent(new IFCObjectReference(reference));
                }
            }
            // If neither the type nor a reference matched, the cursor has not moved and the
            // current token itself must be the list.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList) return null;
            // The object is created only after the list token has been found. The outer cursor
            // then passes that one list, and the children are read from 0.
            IfcTextLiteralWithExtent embededObject = new IfcTextLiteralWithExtent(index);
            position++;
            int tempPosition = 0;
            embededObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);

            return embededObject;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;
            // Base resolution handles the three inherited members; the two branches below handle
            // this class's own members.
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            if (null != this.Extent && this.Extent.IsReference())
            {
                objectIndex = this.Extent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.Extent.IsSelectType())
                    {
                        this.Extent = objectDictionary[objectIndex] as IfcPlanarExtent;
                    }
                    else
                    {
                        this.Extent = new IfcPlanarExtent(objectIndex);
                        this.Extent.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference with no dictionary entry clears the member instead of keeping an
                    // unresolved placeholder.
                    this.Extent = null;
                }
            }
            if (null != this.BoxAlignment && this.BoxAlignment.IsReference())
            {
                objectIndex = this.BoxAlignment.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.BoxAlignment.IsSelectType())
                    {
                        this.BoxAlignment = objectDictionary[objectIndex] as IfcBoxAlignment;
                    }
                    else
                    {
                        // For a select-type extent or alignment, a new object built with the index
                        // resolves itself against the same dictionary.
                        this.BoxAlignment = new IfcBoxAlignment(objectIndex);
                        this.BoxAlignment.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.BoxAlignment = null;
                }
            }
        }
    }
}
