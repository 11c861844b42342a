/*
 * Reads a U-shaped profile definition from a parsed token stream and later swaps its placeholder
 * references for the real objects. The static reader accepts a type-name token followed by a token
 * list, a bare token list, or a reference token. Only the first two fill the eight dimensional
 * attributes, which GenerateMembersFromEntityTokens reads in a fixed order after the base class
 * has read its own. ResolveReferences looks members up by their reference index and sets a member
 * to null when its index is not yet in the dictionary, so calling it before all objects are stored
 * loses those members.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Entity IfcUShapeProfileDef from the ifc2x3_tc1 release:
    /// This SectionType indicates that the profile is of a standard U-shape.
    ///
    /// NOTE The semantics of the elements of the IfcUShapeProfileDef follow the usual convention for U-shapes.
    /// 
    /// </summary>
    public class IfcUShapeProfileDef : IfcParameterizedProfileDef
    {
        /// <summary>
        /// Creates an empty profile whose attributes are filled by GenerateMembersFromEntityTokens;
        /// the index defaults to -1.
        /// </summary>
        public IfcUShapeProfileDef(int index = -1) : base(index) { }

        /// <summary>
        /// Builds a placeholder that carries only a reference index; its attributes stay null
        /// because it is never parsed.
        /// </summary>
        public IfcUShapeProfileDef(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Each measure below stays null when its token is optional. It may first hold a reference
        /// placeholder that ResolveReferences later swaps or clears.
        /// </summary>
        public IfcPositiveLengthMeasure Depth { get; set; }
        public IfcPositiveLengthMeasure FlangeWidth { get; set; }
        public IfcPositiveLengthMeasure WebThickness { get; set; }
        public IfcPositiveLengthMeasure FlangeThickness { get; set; }
        public IfcPositiveLengthMeasure FilletRadius { get; set; }
        public IfcPositiveLengthMeasure EdgeRadius { get; set; }
        /// <summary>
        /// FlangeSlope is the only attribute here that is a plane angle rather than a positive
        /// length.
        /// </summary>
        public IfcPlaneAngleMeasure FlangeSlope { get; set; }

        /// <summary>
        /// Offset from the origin to the centre of gravity,
        /// measured along the symmetry axis between root and mid of flange.
        ///
        /// [ 0.0 &lt; CentreOfGravityInX &lt; IfcUShapeProfileDef.FlangeWidth ]
        ///
        /// </summary>
        public IfcPositiveLengthMeasure CentreOfGravityInX { get; set; }

        /// <summary>
        /// Reads the attributes from entityTokens starting at position, and each reader moves
        /// position past what it consumed. The base class reads first because its attributes come
        /// first in the list, and reordering these eight lines would assign values to the wrong
        /// attributes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves every attribute unset and position unchanged.
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Depth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            FlangeWidth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            WebThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            FlangeThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            FilletRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            EdgeRadius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            FlangeSlope = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position);
            CentreOfGravityInX = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null when the list is null, position is past its end, or the current token is
        /// optional, in which case the token is skipped. A reference token gives a placeholder;
        /// otherwise the entity's token list is parsed.
        /// </summary>
        public static IFCBasicObject GenerateIfcUShapeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string bufferstring = entityTokens[position].EntityTokenBuffer;
            string datatype = IFCDataTransformation.GetType(bufferstring);

            // Only an exact match with the upper-case entity name counts as the typed form.
            if (datatype == "IFCUSHAPEPROFILEDEF")
                position += 1;
            else
            {
                // When the token is neither the type name nor a reference, position does not move
                // and the same token is tried as a bare attribute list below.
                int referenceindex = IFCDataTransformation.GetReferenceIndex(bufferstring);
                if (referenceindex >= 0)
                {
                    position += 1;
                    return new IfcUShapeProfileDef(new IFCObjectReference(referenceindex));
                }
            }

            // After a type name, position points at the next token, which must be the attribute
            // list. A type name without a list returns null with position already advanced by one.
            IFCEntityTokenList datalist = entityTokens[position] as IFCEntityTokenList;
            if (datalist == null)
                return null;

            IfcUShapeProfileDef obj = new IfcUShapeProfileDef(index);

            // Example: with the type name at 0 and the list at 1, position ends at 2, past the
            // whole entity.
            position += 1;
            // Attributes are read from the list's own children, so they use a separate counter
            // starting at 0 instead of the outer position.
            int tokenposition = 0;
            obj.GenerateMembersFromEntityTokens(datalist.Children, ref tokenposition);

            return obj;
        }

        /// <summary>
        /// Replaces each attribute that holds a reference with the dictionary object at that index.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // With no dictionary nothing is resolved, not even in the base class.
            if (objectDictionary == null) return;

            // The base class resolves its own attributes before these.
            base.ResolveReferences(objectDictionary);

            // referenceindex is reused for each attribute in turn, and every block below follows
            // the same three outcomes.
            int referenceindex = 0;
            if (Depth != null && Depth.IsReference())
            {
                referenceindex = Depth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!Depth.IsSelectType())
                    {
                        // A plain entry is taken as it is; the as cast leaves Depth null if the
                        // entry is of another type.
                        Depth = objectDictionary[referenceindex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        // For a select-type placeholder, a fresh measure is built with the
                        // reference index as its own index, and it resolves itself from the
                        // dictionary.
                        Depth = new IfcPositiveLengthMeasure(referenceindex);
                        Depth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index absent from the dictionary drops the attribute to null rather than
                    // keeping an unresolved reference.
                    Depth = null;
                }
            }
            if (FlangeWidth != null && FlangeWidth.IsReference())
            {
                referenceindex = FlangeWidth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!FlangeWidth.IsSelectType())
                    {
                        FlangeWidth = objectDictionary[referenceindex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FlangeWidth = new IfcPositiveLengthMeasure(referenceindex);
                        FlangeWidth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FlangeWidth = null;
                }
            }
            if (WebThickness != null && WebThickness.IsReference())
            {
                referenceindex = WebThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!WebThickness.IsSelectType())
                    {
                        WebThickness = objectDictionary[referenceindex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        WebThickness = new IfcPositiveLengthMeasure(referenceindex);
                        WebThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    WebThickness = null;
                }
            }
            if (FlangeThickness != null && FlangeThickness.IsReference())
            {
                referenceindex = FlangeThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!FlangeThickness.IsSelectType())
                    {
                        FlangeThickness = objectDictionary[referenceindex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FlangeThickness = new IfcPositiveLengthMeasure(referenceindex);
                        FlangeThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FlangeThickness = null;
                }
            }
            if (FilletRadius != null && FilletRadius.IsReference())
            {
                referenceindex = FilletRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!FilletRadius.IsSelectType())
                    {
                        FilletRadius = objectDictionary[referenceindex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FilletRadius = new IfcPositiveLengthMeasure(referenceindex);
                        FilletRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FilletRadius = null;
                }
            }
            if (EdgeRadius != null && EdgeRadius.IsReference())
            {
                referenceindex = EdgeRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!EdgeRadius.IsSelectType())
                    {
                        EdgeRadius = objectDictionary[referenceindex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        EdgeRadius = new IfcPositiveLengthMeasure(referenceindex);
                        EdgeRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    EdgeRadius = null;
                }
            }
            if (FlangeSlope != null && FlangeSlope.IsReference())
            {
                referenceindex = FlangeSlope.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!FlangeSlope.IsSelectType())
                    {
                        // Same pattern as the length attributes, but the entry must be an
                        // IfcPlaneAngleMeasure or FlangeSlope becomes null.
                        FlangeSlope = objectDictionary[referenceindex] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        FlangeSlope = new IfcPlaneAngleMeasure(referenceindex);
                        FlangeSlope.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FlangeSlope = null;
                }
            }
            if (CentreOfGravityInX != null && CentreOfGravityInX.IsReference())
            {
                referenceindex = CentreOfGravityInX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceindex))
                {
                    if (!CentreOfGravityInX.IsSelectType())
                    {
                        // Example: a reference to index 42 becomes dictionary[42] if that entry is
                        // an IfcPositiveLengthMeasure and null otherwise. If 42 is missing, the
                        // else branch below also gives null.
                        CentreOfGravityInX = objectDictionary[referenceindex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        CentreOfGravityInX = new IfcPositiveLengthMeasure(referenceindex);
                        CentreOfGravityInX.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    CentreOfGravityInX = null;
                }
            }
        }
    }
}
