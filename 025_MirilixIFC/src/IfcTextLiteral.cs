/*
 * Parses and links a text literal geometry item with three members: the text, its placement and
 * its path. The generator accepts an optional marker, a reference, or an argument list that may be
 * preceded by the type token. The members are read from the list children in declared order
 * through one cursor, after the base class has read its own. ResolveReferences then replaces any
 * member that is still a reference with the matching dictionary object, so the dictionary must be
 * filled before it runs.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcTextLiteral : IfcGeometricRepresentationItem
    {
        public IfcTextLiteral(int index = -1) : base(index) { }
        public IfcTextLiteral(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcPresentableText Literal { get; set; }
        public IfcAxis2Placement Placement { get; set; }
        public IfcTextPath Path { get; set; }

        /// <summary>
        /// Order matters: the base members and then Literal, Placement and Path share the cursor,
        /// so each generator starts where the previous one stopped. A subclass reads its extra
        /// members after these.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Literal = (IfcPresentableText)IfcPresentableText.GenerateIfcPresentableTextFromEntityTokenList(entityTokens, ref position);
            this.Placement = (IfcAxis2Placement)IfcAxis2Placement.GenerateIfcAxis2PlacementFromEntityTokenList(entityTokens, ref position);
            this.Path = (IfcTextPath)IfcTextPath.GenerateIfcTextPathFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcTextLiteralFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // Both the typed and the untyped forms must reach a list token. A bare value without
            // parentheses falls through to the list check and yields null.
            if (tempType == "IFCTEXTLITERAL")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(temp);
                if (reference >= 0)
                {
                    position++;
                    return new IfcTextLiteral(new IFCObjectReference(reference));
                }
            }
            // In the untyped case the cursor has not moved, so the list must be the current token.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList) return null;
            IfcTextLiteral embededObject = new IfcTextLiteral(index);
            // The outer cursor moves past the list once, while the children use a separate cursor
            // from 0. So the outer position ends one past the list however many children were
            // read.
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
            // For each member, a reference whose index is missing from the dictionary becomes
            // null. A non-select member takes the entry cast to its type, which is null on a
            // mismatch. A select member is rebuilt with the index and then resolves itself.
            int objectIndex = 0;
            if (null != this.Literal && this.Literal.IsReference())
            {
                objectIndex = this.Literal.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.Literal.IsSelectType())
                    {
                        this.Literal = objectDictionary[objectIndex] as IfcPresentableText;
                    }
                    else
                    {
                        // The rebuilt object is given the referenced index at construction and
                        // then resolves itself against the same dictionary.
                        this.Literal = new IfcPresentableText(objectIndex);
                        this.Literal.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Literal = null;
                }
            }
            if (null != this.Placement && this.Placement.IsReference())
            {
                // objectIndex is reassigned for each member, so every lookup uses that member's
                // own reference. For example, a Placement referencing 40, with 40 present, is
                // replaced by that entry.
                objectIndex = this.Placement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.Placement.IsSelectType())
                    {
                        this.Placement = objectDictionary[objectIndex] as IfcAxis2Placement;
                    }
                    else
                    {
                        this.Placement = new IfcAxis2Placement(objectIndex);
                        this.Placement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Placement = null;
                }
            }
            if (null != this.Path && this.Path.IsReference())
            {
                objectIndex = this.Path.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!this.Path.IsSelectType())
                    {
                        this.Path = objectDictionary[objectIndex] as IfcTextPath;
                    }
                    else
                    {
                        this.Path = new IfcTextPath(objectIndex);
                        this.Path.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Path = null;
                }
            }
        }
    }
}
