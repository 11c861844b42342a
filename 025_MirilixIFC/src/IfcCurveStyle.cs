/*
 * Parses a curve style, whose font, width and colour follow the presentation-style base attributes
 * in the token list. Each of the three can be omitted or given as a reference. Each is read
 * through its own generator from the same child list, so they must be read in exactly this order.
 * ResolveReferences treats all three alike. A select-typed placeholder is replaced with a freshly
 * built select that resolves itself. Any other placeholder is replaced with the dictionary entry
 * cast to the member's type, or with null when the index is missing.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;

namespace Mirilix.IFC
{
    public class IfcCurveStyle : IfcPresentationStyle
    {
        public IfcCurveStyle(int index = -1)
            : base(index)
        {
        }

        public IfcCurveStyle(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Null when the font is omitted; when the font is given by index, it stays a reference
        /// placeholder until ResolveReferences runs.
        /// </summary>
        public IfcCurveFontOrScaledCurveFontSelect CurveFont
	    {
		    get; set;
	    }

        public IfcSizeSelect CurveWidth
	    {
		    get; set;
	    }

        public IfcColour CurveColour
	    {
		    get; set;
	    }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens,ref position);
            // The font generator returns null and steps over an optional token, so the width that
            // follows is still read from the next token.
            CurveFont = (IfcCurveFontOrScaledCurveFontSelect)IfcCurveFontOrScaledCurveFontSelect.GenerateIfcCurveFontOrScaledCurveFontSelectFromEntityTokenList(entityTokens,ref position);
            CurveWidth = (IfcSizeSelect)IfcSizeSelect.GenerateIfcSizeSelectFromEntityTokenList(entityTokens,ref position);
            CurveColour = (IfcColour)IfcColour.GenerateIfcColourFromEntityTokenList(entityTokens,ref position);
        }

        public static IFCBasicObject GenerateIfcCurveStyleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string strTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string strType = IFCDataTransformation.GetType(strTokenBuffer);

            // Only the exact name IFCCURVESTYLE counts as the typed form; it consumes the name
            // token, and the attribute list must follow.
            if (strType == "IFCCURVESTYLE")
            {
                position++;
            }
            else
            {
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcCurveStyle(new IFCObjectReference(iReferenceIndex));
                }
            }

            // An untyped, non-reference token must itself be the attribute list; otherwise null is
            // returned without moving past it.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcCurveStyle curveStyle = new IfcCurveStyle(index);
            position++;

            // Attributes are read from the list's children with their own cursor, while the outer
            // position has already moved past the list.
            int pos = 0;

            curveStyle.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

            return curveStyle;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            // Each member is checked on its own; resolving one does not depend on the others.
            if (CurveFont != null && CurveFont.IsReference())
            {
                referenceIndex = CurveFont.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (CurveFont.IsSelectType())
                    {
                        // For a select type, a new select is built with the reference index as its
                        // own index, and its own ResolveReferences then fills it from the same
                        // dictionary.
                        CurveFont = new IfcCurveFontOrScaledCurveFontSelect(referenceIndex);
                        CurveFont.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        // The entry is taken as it is; the as cast yields null for a different
                        // type.
                        CurveFont = objectDictionary[referenceIndex] as IfcCurveFontOrScaledCurveFontSelect;
                    }
                }
                else
                {
                    // A missing index clears the font rather than keeping the placeholder.
                    CurveFont = null;
                }
            }
            if (CurveWidth != null && CurveWidth.IsReference())
            {
                referenceIndex = CurveWidth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (CurveWidth.IsSelectType())
                    {
                        // The width follows the same select path as the font, using the reference
                        // index as the new select's index.
                        CurveWidth = new IfcSizeSelect(referenceIndex);
                        CurveWidth.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        CurveWidth = objectDictionary[referenceIndex] as IfcSizeSelect;
                    }
                }
                else
                {
                    // A missing width index clears the member, so the width reads as omitted.
                    CurveWidth = null;
                }
            }
            if (CurveColour != null && CurveColour.IsReference())
            {
                referenceIndex = CurveColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (CurveColour.IsSelectType())
                    {
                        CurveColour = new IfcColour(referenceIndex);
                        CurveColour.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        // The colour entry is cast to IfcColour, giving null when the entry has
                        // another type.
                        CurveColour = objectDictionary[referenceIndex] as IfcColour;
                    }
                }
                else
                {
                    // A missing colour index clears the member, so the colour reads as omitted.
                    CurveColour = null;
                }
            }
        }
    }
}
