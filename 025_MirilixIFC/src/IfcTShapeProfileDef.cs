/*
 * Builds a T-shaped profile object from a parsed token stream, and later swaps its reference
 * placeholders for the real objects. GenerateIfcTShapeProfileDefFromEntityTokenList reads the
 * token at the caller's position. It either returns a placeholder for a reference, or finds the
 * member list, creates the object and passes the list's children to
 * GenerateMembersFromEntityTokens. That method lets the base class read the inherited attributes
 * first, then reads the ten dimensions in a fixed order, each call advancing one shared position.
 * ResolveReferences must run after all objects are parsed into a dictionary keyed by index,
 * because it replaces each reference-holding attribute with the matching dictionary entry.
 */
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcTShapeProfileDef = ENTITY
    ///                       IfcParameterizedProfileDef
    /// SUBTYPE OF(IfcParameterizedProfileDef);
    ///  Depth : IfcPositiveLengthMeasure;
    ///  FlangeWidth : IfcPositiveLengthMeasure;
    ///  WebThickness : IfcPositiveLengthMeasure;
    ///  FlangeThickness : IfcPositiveLengthMeasure;
    ///  FilletRadius : OPTIONAL IfcPositiveLengthMeasure;
    ///  FlangeEdgeRadius : OPTIONAL IfcPositiveLengthMeasure;
    ///  WebEdgeRadius : OPTIONAL IfcPositiveLengthMeasure;
    ///  WebSlope : OPTIONAL IfcPlaneAngleMeasure;
    ///  FlangeSlope : OPTIONAL IfcPlaneAngleMeasure;
    ///  CentreOfGravityInY : OPTIONAL IfcPositiveLengthMeasure;
    /// END_ENTITY; { 1 2 4 = IFCTSHAPEPROFILEDEF ('HAND ROLLED AISC',(14.568,0.787,0.665,0.985,0.39,0.39,0.272,1.033E-3,1.033E-3,10.47));
    /// </summary>
    public class IfcTShapeProfileDef : IfcParameterizedProfileDef
    {
        #region Constructors

        /// <summary>
        /// Used by the generator with the entity's own index; -1 is the default when no index is
        /// passed.
        /// </summary>
        public IfcTShapeProfileDef(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder that carries only a reference. The generator returns it when the
        /// token is a reference rather than an inline entity, and ResolveReferences on the owning
        /// object later replaces it.
        /// </summary>
        public IfcTShapeProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion Constructors

        #region Attributes

        /// <summary>
        /// Each attribute below holds one of three things: a parsed value, a reference placeholder
        /// until ResolveReferences runs, or null when the token yielded nothing or the reference
        /// was missing from the dictionary.
        /// </summary>
        public IfcPositiveLengthMeasure Depth { get; set; }

        public IfcPositiveLengthMeasure FlangeWidth { get; set; }

        public IfcPositiveLengthMeasure WebThickness { get; set; }

        public IfcPositiveLengthMeasure FlangeThickness { get; set; }

        public IfcPositiveLengthMeasure FilletRadius { get; set; }

        public IfcPositiveLengthMeasure FlangeEdgeRadius { get; set; }

        public IfcPositiveLengthMeasure WebEdgeRadius { get; set; }

        /// <summary>
        /// The two slopes are angle measures and every other attribute here is a positive length
        /// measure, so the generator call and the cast differ for these two.
        /// </summary>
        public IfcPlaneAngleMeasure WebSlope { get; set; }

        public IfcPlaneAngleMeasure FlangeSlope { get; set; }

        public IfcPositiveLengthMeasure CentreOfGravityInY { get; set; }

        #endregion Attributes

        /// <summary>
        /// Reads this entity's attributes from the children of its member list, starting at
        /// position and leaving position just past the last attribute consumed. Each call below
        /// must consume exactly one attribute, or every later value lands in the wrong property. A
        /// null list returns at once, leaving position and all attributes unchanged.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Inherited attributes come first in the list, so the base must consume them before
            // Depth is read. Reading in any other order would shift every value into the wrong
            // property.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // IfcParameterizedProfileDef

            // Depth:IfcPositiveLengthMeasure;
            Depth = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;

            // FlangeWidth : IfcPositiveLengthMeasure;
            FlangeWidth = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;

            // WebThickness : IfcPositiveLengthMeasure;
            WebThickness = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;

            // FlangeThickness : IfcPositiveLengthMeasure;
            FlangeThickness = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;

            // FilletRadius : OPTIONAL IfcPositiveLengthMeasure
            FilletRadius = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;

            // FlangeEdgeRadius : OPTIONAL IfcPositiveLengthMeasure
            FlangeEdgeRadius = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;

            // WebEdgeRadius : OPTIONAL IfcPositiveLengthMeasure
            WebEdgeRadius = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;

            // WebSlope : OPTIONAL IfcPlaneAngleMeasure
            WebSlope = IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position) as IfcPlaneAngleMeasure;

            // FlangeSlope : OPTIONAL IfcPlaneAngleMeasure
            FlangeSlope = IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position) as IfcPlaneAngleMeasure;

            // CentreOfGravityInY : OPTIONAL IfcPositiveLengthMeasure
            CentreOfGravityInY = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
        }

        /// <summary>
        /// Parses one T-shape profile starting at position. The token there is a header matching
        /// this type name, a reference, or the member list itself. Trace: for tokens [header, list]
        /// with position 4, the header is skipped to 5, the list at 5 is parsed with its own
        /// counter from 0, and position ends at 6. With a reference token at 4, position becomes 5
        /// and a placeholder is returned.
        /// </summary>
        public static new IFCBasicObject GenerateIfcTShapeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // An empty or exhausted list returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed so the caller stays aligned with the next attribute,
            // and null stands in for the missing value.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);
            // The type name must match exactly as written here; any other result falls through to
            // the reference check.
            if (tokenType == @"IFCTSHAPEPROFILEDEF")
            { // skip the token, it is just the header
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                // A non-negative index means the token names another entity, so only a placeholder
                // is built and no member list is read. A negative result falls through, and the
                // current token must itself be the member list.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTShapeProfileDef(new IFCObjectReference(referenceIndex));
                }
            }

            // Generate the member list
            IFCEntityTokenList members = entityTokens[position] as IFCEntityTokenList;
            // When the token at position is not a list, null is returned and position stays on
            // that token, after any header that was skipped.
            if (null == members)
            {
                return null;
            }

            // The caller's index is passed through so the new object keeps it; it is -1 by
            // default.
            IfcTShapeProfileDef ret = new IfcTShapeProfileDef(index);
            // Only the list token itself is consumed at this level. Its children are walked
            // separately with memberPosition, so nested attributes never move the outer position.
            position++;

            int memberPosition = 0;
            ret.GenerateMembersFromEntityTokens(members.Children, ref memberPosition);

            return ret;
        }

        /// <summary>
        /// Replaces each reference placeholder with the object it points to, after the base has
        /// resolved the inherited attributes. For each attribute that holds a reference there are
        /// three cases. If the dictionary has the index and the attribute is not a select type, the
        /// stored object is cast in with as, so an object of another type becomes null. If it is a
        /// select type, a new measure is built with that index and resolves itself. If the index is
        /// absent, the attribute is set to null. Example: Depth refers to 5 and dictionary[5] is a
        /// length measure, so Depth becomes that object; with no key 5, Depth becomes null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // With no dictionary nothing is resolved and all placeholders stay, including
            // inherited ones, because base is not called either.
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            // Only atom / enumeration class hold a m_oObjectReference member
            // and thus requires resolving. All non-atom / non-enum classes
            // only hold the actual typed members.
            int referenceIndex = 0;
            // referenceIndex is reused for every attribute below, and each block sets it before
            // reading it.
            if (null != Depth && Depth.IsReference())
            {
                referenceIndex = Depth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Depth.IsSelectType())
                    {
                        Depth = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        // For a select type, the new measure is built from the index alone and
                        // resolves itself against the same dictionary, instead of taking the
                        // stored object directly.
                        Depth = new IfcPositiveLengthMeasure(referenceIndex);
                        Depth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Depth = null;
                }
            }

            if (null != FlangeWidth && FlangeWidth.IsReference())
            {
                referenceIndex = FlangeWidth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!FlangeWidth.IsSelectType())
                    {
                        FlangeWidth = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FlangeWidth = new IfcPositiveLengthMeasure(referenceIndex);
                        FlangeWidth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FlangeWidth = null;
                }
            }

            if (null != WebThickness && WebThickness.IsReference())
            {
                referenceIndex = WebThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!WebThickness.IsSelectType())
                    {
                        WebThickness = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        WebThickness = new IfcPositiveLengthMeasure(referenceIndex);
                        WebThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    WebThickness = null;
                }
            }

            if (null != FlangeThickness && FlangeThickness.IsReference())
            {
                referenceIndex = FlangeThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!FlangeThickness.IsSelectType())
                    {
                        FlangeThickness = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FlangeThickness = new IfcPositiveLengthMeasure(referenceIndex);
                        FlangeThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FlangeThickness = null;
                }
            }

            if (null != FilletRadius && FilletRadius.IsReference())
            {
                referenceIndex = FilletRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!FilletRadius.IsSelectType())
                    {
                        FilletRadius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FilletRadius = new IfcPositiveLengthMeasure(referenceIndex);
                        FilletRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FilletRadius = null;
                }
            }

            if (null != FlangeEdgeRadius && FlangeEdgeRadius.IsReference())
            {
                referenceIndex = FlangeEdgeRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!FlangeEdgeRadius.IsSelectType())
                    {
                        FlangeEdgeRadius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FlangeEdgeRadius = new IfcPositiveLengthMeasure(referenceIndex);
                        FlangeEdgeRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FlangeEdgeRadius = null;
                }
            }

            if (null != WebEdgeRadius && WebEdgeRadius.IsReference())
            {
                referenceIndex = WebEdgeRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!WebEdgeRadius.IsSelectType())
                    {
                        WebEdgeRadius = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        WebEdgeRadius = new IfcPositiveLengthMeasure(referenceIndex);
                        WebEdgeRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    WebEdgeRadius = null;
                }
            }

            // The two angle attributes follow the same pattern, with IfcPlaneAngleMeasure as both
            // the cast and the constructed type.
            if (null != WebSlope && WebSlope.IsReference())
            {
                referenceIndex = WebSlope.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!WebSlope.IsSelectType())
                    {
                        WebSlope = objectDictionary[referenceIndex] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        WebSlope = new IfcPlaneAngleMeasure(referenceIndex);
                        WebSlope.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    WebSlope = null;
                }
            }

            if (null != FlangeSlope && FlangeSlope.IsReference())
            {
                referenceIndex = FlangeSlope.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!FlangeSlope.IsSelectType())
                    {
                        FlangeSlope = objectDictionary[referenceIndex] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        FlangeSlope = new IfcPlaneAngleMeasure(referenceIndex);
                        FlangeSlope.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FlangeSlope = null;
                }
            }

            // Each attribute is resolved independently of the others, so the order of these blocks
            // does not affect the result.
            if (null != CentreOfGravityInY && CentreOfGravityInY.IsReference())
            {
                referenceIndex = CentreOfGravityInY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!CentreOfGravityInY.IsSelectType())
                    {
                        CentreOfGravityInY = objectDictionary[referenceIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        CentreOfGravityInY = new IfcPositiveLengthMeasure(referenceIndex);
                        CentreOfGravityInY.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    CentreOfGravityInY = null;
                }
            }
        }
    }
}
