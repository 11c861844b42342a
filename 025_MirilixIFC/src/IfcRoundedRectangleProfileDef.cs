/*
 * Reads a rounded-rectangle profile from parsed tokens and later swaps its rounding-radius
 * placeholder for the object it points at. The static factory does one of two things. When the
 * current token yields a reference index, it returns a bare reference holder. Otherwise it creates
 * an instance and fills it from the children of the next token list. Filling runs the base class
 * first, so the radius comes from the token right after the inherited rectangle attributes.
 * ResolveReferences needs the dictionary of all parsed objects, so it only does its work once
 * parsing has finished.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.IFC;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcRoundedRectangleProfileDef : IfcRectangleProfileDef
    {
        public IfcRoundedRectangleProfileDef(int index = -1) : base(index) { }
            
        public IfcRoundedRectangleProfileDef(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcPositiveLengthMeasure RoundingRadius { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // The base call must come first: it consumes the inherited attributes and leaves
            // position on the radius token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The result is cast, so the helper must return an IfcPositiveLengthMeasure or null;
            // any other object type throws InvalidCastException here.
            RoundingRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcRoundedRectangleProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string buffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(buffer);

            // When the type name matches, that token is skipped and the attribute list is expected
            // next.
            if (type == "IFCROUNDEDRECTANGLEPROFILEDEF")
            {
                position++;
            }
            else
            {
                // A reference produces a placeholder with no members; only that one token is
                // consumed, and ResolveReferences swaps in the real object later.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position ++;

                    return new IfcRoundedRectangleProfileDef(new IFCObjectReference(referenceIndex));
                }
            }

            // If the type name did not match and there was no reference, position was not moved,
            // so the current token itself must be the attribute list.
            var tokenList = entityTokens[position] as IFCEntityTokenList;

            if (tokenList == null)
            {
                // Returning here after a type-name match leaves position just past the type token,
                // not past a list.
                return null;
            }

            var value = new IfcRoundedRectangleProfileDef(index);

            position++;

            int innerPosition = 0;

            value.GenerateMembersFromEntityTokens(tokenList.Children, ref innerPosition);

            return value;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int index = 0;

            // Only placeholders are replaced; a radius parsed inline is left alone, and a
            // dictionary entry of another type becomes null through the as cast.
            if (RoundingRadius != null && RoundingRadius.IsReference())
            {
                index = RoundingRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if(!RoundingRadius.IsSelectType())
                    {
                        RoundingRadius = objectDictionary[index] as IfcPositiveLengthMeasure;                        
                    }
                    else
                    {
                        RoundingRadius = new IfcPositiveLengthMeasure(index);
                        RoundingRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RoundingRadius = null;
                }
            }
        }
    }
}
