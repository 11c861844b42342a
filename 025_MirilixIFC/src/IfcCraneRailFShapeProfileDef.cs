/*
 * Holds the nine length parameters of a crane rail F-shape profile, fills them from a tokenized
 * entity record, and later replaces any that are only references with parsed objects. The static
 * generator turns the current token into a reference placeholder or parses the record's child list
 * through GenerateMembersFromEntityTokens. That method reads the inherited attributes and then the
 * nine values in a fixed order through one shared position counter. ResolveReferences uses a
 * dictionary from reference index to parsed object, so the referenced objects must already be
 * parsed when it runs.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// The base attributes come before these in the record, and both parsing and resolving call the
    /// base first.
    /// </summary>
    public class IfcCraneRailFShapeProfileDef : IfcParameterizedProfileDef
    {
        /// <summary>
        /// Inline records get the index passed by the static generator, and -1 is used when none is
        /// given.
        /// </summary>
        public IfcCraneRailFShapeProfileDef(int index = -1)
            : base(index)
        {
        }
        /// <summary>
        /// A placeholder holding only a reference index; none of the nine properties is set here.
        /// </summary>
        public IfcCraneRailFShapeProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }


        /// <summary>
        /// Each property below may be set to null by ResolveReferences when its reference index is
        /// not in the dictionary.
        /// </summary>
        public IfcPositiveLengthMeasure OverallHeight { get; set; }


        public IfcPositiveLengthMeasure HeadWidth { get; set; }


        public IfcPositiveLengthMeasure Radius { get; set; }


        public IfcPositiveLengthMeasure HeadDepth2 { get; set; }


        public IfcPositiveLengthMeasure HeadDepth3 { get; set; }


        public IfcPositiveLengthMeasure WebThickness { get; set; }


        public IfcPositiveLengthMeasure BaseDepth1 { get; set; }


        public IfcPositiveLengthMeasure BaseDepth2 { get; set; }


        public IfcPositiveLengthMeasure CentreOfGravityInY { get; set; }




        /// <summary>
        /// The base call and every generator share position through ref, so these lines must stay
        /// in the record's attribute order. Unlike the A-shape profile, HeadWidth is read second
        /// here.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves the properties unchanged and does not move position.
            if (null == entityTokens)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The explicit cast passes null through but throws InvalidCastException if a different
            // type is returned.
            this.OverallHeight = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.HeadWidth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.Radius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.HeadDepth2 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.HeadDepth3 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.WebThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.BaseDepth1 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.BaseDepth2 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            // CentreOfGravityInY is the ninth and last value read from the list.
            this.CentreOfGravityInY = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns a parsed profile, a reference placeholder or null, and advances position by ref.
        /// Example: for tokens [type, list] at position 0, position ends at 2 and the list's
        /// children are parsed from their own index 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcCraneRailFShapeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or a position past the last token returns null and leaves position alone.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            // An optional token takes one position and gives null, which keeps the caller aligned
            // with its next attribute.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // check if this entity token is an object reference
            string sType = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(sType);

            // Only an exact match with this upper-case entity name is taken as an inline record of
            // this type.
            if ("IFCCRANERAILFSHAPEPROFILEDEF" == tokenType)
            {
                ++position; // skip the type since we succeded in creating a type
            }
            else // try reference index
            {
                // A nonnegative reference index returns a placeholder and ignores the index
                // argument.
                int refIndex = IFCDataTransformation.GetReferenceIndex(sType);
                if (refIndex >= 0)
                {
                    ++position;
                    return new IfcCraneRailFShapeProfileDef(new IFCObjectReference(refIndex));
                }
            }
            // This token is the list after a type match. If the token was neither this type nor a
            // reference, the same token is tried as the list.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A non-list token gives null, even though a matched type token has already been
            // skipped.
            if (null == tokenList) return null;
            IfcCraneRailFShapeProfileDef ifcClass = new IfcCraneRailFShapeProfileDef(index);
            ++position;
            int newPosition = 0;
            // The child list is parsed with its own counter starting at 0, so the outer position
            // moves only by the step above.
            ifcClass.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return ifcClass;

        }


        /// <summary>
        /// Swaps each property still marked as a reference for the dictionary entry under its
        /// index, after the base properties are resolved.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary stops before the base is resolved as well.
            if (null == objectDictionary) return;
            base.ResolveReferences(objectDictionary);

            int objectIndex = 0;

            // Null or already concrete properties are skipped. A found plain measure is replaced
            // through an as cast, which yields null for a wrong type. A found select type is
            // rebuilt from objectIndex and resolves itself. A missing index sets the property to
            // null.
            if (this.OverallHeight != null && this.OverallHeight.IsReference())
            {
                objectIndex = this.OverallHeight.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.OverallHeight.IsSelectType())
                        this.OverallHeight = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.OverallHeight = new IfcPositiveLengthMeasure(objectIndex);
                        this.OverallHeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.OverallHeight = null;

            }


            // Every block runs on its own, so a failed lookup here does not affect Radius or the
            // later blocks.
            if (this.HeadWidth != null && this.HeadWidth.IsReference())
            {
                objectIndex = this.HeadWidth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.HeadWidth.IsSelectType())
                        this.HeadWidth = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.HeadWidth = new IfcPositiveLengthMeasure(objectIndex);
                        this.HeadWidth.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.HeadWidth = null;

            }


            if (this.Radius != null && this.Radius.IsReference())
            {
                objectIndex = this.Radius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.Radius.IsSelectType())
                        this.Radius = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.Radius = new IfcPositiveLengthMeasure(objectIndex);
                        this.Radius.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Radius = null;

            }


            if (this.HeadDepth2 != null && this.HeadDepth2.IsReference())
            {
                objectIndex = this.HeadDepth2.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.HeadDepth2.IsSelectType())
                        this.HeadDepth2 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.HeadDepth2 = new IfcPositiveLengthMeasure(objectIndex);
                        this.HeadDepth2.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.HeadDepth2 = null;

            }


            if (this.HeadDepth3 != null && this.HeadDepth3.IsReference())
            {
                objectIndex = this.HeadDepth3.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.HeadDepth3.IsSelectType())
                        this.HeadDepth3 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.HeadDepth3 = new IfcPositiveLengthMeasure(objectIndex);
                        this.HeadDepth3.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.HeadDepth3 = null;

            }


            if (this.WebThickness != null && this.WebThickness.IsReference())
            {
                objectIndex = this.WebThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.WebThickness.IsSelectType())
                        this.WebThickness = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.WebThickness = new IfcPositiveLengthMeasure(objectIndex);
                        this.WebThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.WebThickness = null;

            }


            // BaseDepth1 and BaseDepth2 are resolved the same way; this profile has no BaseDepth3.
            if (this.BaseDepth1 != null && this.BaseDepth1.IsReference())
            {
                objectIndex = this.BaseDepth1.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.BaseDepth1.IsSelectType())
                        this.BaseDepth1 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.BaseDepth1 = new IfcPositiveLengthMeasure(objectIndex);
                        this.BaseDepth1.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.BaseDepth1 = null;

            }


            if (this.BaseDepth2 != null && this.BaseDepth2.IsReference())
            {
                objectIndex = this.BaseDepth2.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.BaseDepth2.IsSelectType())
                        this.BaseDepth2 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.BaseDepth2 = new IfcPositiveLengthMeasure(objectIndex);
                        this.BaseDepth2.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.BaseDepth2 = null;

            }


            // CentreOfGravityInY is the final block before the method returns.
            if (this.CentreOfGravityInY != null && this.CentreOfGravityInY.IsReference())
            {
                objectIndex = this.CentreOfGravityInY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.CentreOfGravityInY.IsSelectType())
                        this.CentreOfGravityInY = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.CentreOfGravityInY = new IfcPositiveLengthMeasure(objectIndex);
                        this.CentreOfGravityInY.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.CentreOfGravityInY = null;

            }

        }
    }
}
