/*
 * Holds the twelve length parameters of a crane rail A-shape profile, fills them from a tokenized
 * entity record, and later replaces any that are only references with parsed objects. The static
 * generator looks at the current token and either returns a reference placeholder or walks the
 * record's child token list through GenerateMembersFromEntityTokens. That method reads the
 * inherited attributes first and then these twelve values in a fixed order, all through one shared
 * position counter. ResolveReferences needs a dictionary from reference index to parsed object, so
 * it can only do its work once the objects it points to have been parsed.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// The base class's own attributes come before these in the record and are handled by the base
    /// calls in both parsing and resolving.
    /// </summary>
    public class IfcCraneRailAShapeProfileDef : IfcParameterizedProfileDef
    {
        /// <summary>
        /// The static generator passes its own index argument here for inline records, and -1 is
        /// used when none is given.
        /// </summary>
        public IfcCraneRailAShapeProfileDef(int index = -1)
            : base(index)
        {
        }
        /// <summary>
        /// Builds a placeholder that carries only a reference index; no length property is set
        /// here, so all twelve stay null.
        /// </summary>
        public IfcCraneRailAShapeProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }


        /// <summary>
        /// Each property below is set by the matching line in GenerateMembersFromEntityTokens, and
        /// ResolveReferences sets it to null when its reference index is missing from the
        /// dictionary.
        /// </summary>
        public IfcPositiveLengthMeasure OverallHeight { get; set; }


        public IfcPositiveLengthMeasure BaseWidth2 { get; set; }


        public IfcPositiveLengthMeasure Radius { get; set; }


        public IfcPositiveLengthMeasure HeadWidth { get; set; }


        public IfcPositiveLengthMeasure HeadDepth2 { get; set; }


        public IfcPositiveLengthMeasure HeadDepth3 { get; set; }


        public IfcPositiveLengthMeasure WebThickness { get; set; }


        public IfcPositiveLengthMeasure BaseWidth4 { get; set; }


        public IfcPositiveLengthMeasure BaseDepth1 { get; set; }


        public IfcPositiveLengthMeasure BaseDepth2 { get; set; }


        public IfcPositiveLengthMeasure BaseDepth3 { get; set; }


        public IfcPositiveLengthMeasure CentreOfGravityInY { get; set; }




        /// <summary>
        /// Reads the attributes from a child token list starting at position. The base call and
        /// every measure generator share position through ref, so the order of these lines must
        /// follow the attribute order of the record, or values land in the wrong properties.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves every property as it was and does not move position.
            if (null == entityTokens)
                return;
            // Base attributes are consumed first, so OverallHeight is read only after the position
            // has moved past them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The explicit cast passes null through but throws InvalidCastException if the
            // generator returns an object of another type.
            this.OverallHeight = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.BaseWidth2 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.Radius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.HeadWidth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.HeadDepth2 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.HeadDepth3 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.WebThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.BaseWidth4 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.BaseDepth1 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.BaseDepth2 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            this.BaseDepth3 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            // CentreOfGravityInY is the last value read; this method reads no tokens after it.
            this.CentreOfGravityInY = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns a new parsed profile, a reference placeholder or null, and advances position by
        /// ref for the caller. Example: for tokens [type, list] at position 0, the type matches and
        /// position goes to 1. The list is taken and position goes to 2. The list's children are
        /// then parsed from their own index 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcCraneRailAShapeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or a position at or past the end returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            // An optional token uses up one position and yields null, so the caller stays aligned
            // with the next attribute.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // check if this entity token is an object reference
            string sType = entityTokens[position].EntityTokenBuffer;
            // The type name taken from the token text decides between an inline record of this
            // entity and the reference check.
            string tokenType = IFCDataTransformation.GetType(sType);

            // Only an exact match with this upper-case entity name counts as a record of this
            // type.
            if ("IFCCRANERAILASHAPEPROFILEDEF" == tokenType)
            {
                ++position; // skip the type since we succeded in creating a type
            }
            else // try reference index
            {
                // A nonnegative reference index means the token points to a record held elsewhere.
                // Only a placeholder is returned, and the index argument is not used.
                int refIndex = IFCDataTransformation.GetReferenceIndex(sType);
                if (refIndex >= 0)
                {
                    ++position;
                    return new IfcCraneRailAShapeProfileDef(new IFCObjectReference(refIndex));
                }
            }
            // Reached after a type match, where the next token must be the list. It is also
            // reached when the token is neither this type nor a reference, and then the same token
            // must itself be the list.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // When the token is not a list, null is returned. After a type match, position has
            // already moved one step past the type token.
            if (null == tokenList) return null;
            // An inline record gets the caller's index, unlike the placeholder built from a
            // reference.
            IfcCraneRailAShapeProfileDef ifcClass = new IfcCraneRailAShapeProfileDef(index);
            ++position;
            // The children form their own list, so their parse starts at 0 and never moves the
            // outer position beyond the single step above.
            int newPosition = 0;
            ifcClass.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return ifcClass;

        }


        /// <summary>
        /// Replaces each property still marked as a reference with the object stored under its
        /// index. The base properties are resolved before these twelve.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Without a dictionary nothing is resolved, not even the base properties.
            if (null == objectDictionary) return;
            base.ResolveReferences(objectDictionary);

            int objectIndex = 0;

            // A property that is null, or that already holds a value rather than a reference, is
            // left untouched. Example: if OverallHeight refers to index 42 and the dictionary maps
            // 42 to an IfcPositiveLengthMeasure, that object replaces the placeholder. If 42 is
            // absent, OverallHeight becomes null.
            if (this.OverallHeight != null && this.OverallHeight.IsReference())
            {
                objectIndex = this.OverallHeight.ObjectReference.ReferenceIndex;
                // A missing index sets the property to null rather than keeping the placeholder.
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    // For a plain measure the dictionary entry replaces the property, and the as
                    // cast yields null if that entry is of another type.
                    if (false == this.OverallHeight.IsSelectType())
                        this.OverallHeight = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        // For a select type, a new measure is built from objectIndex and then
                        // resolves itself against the same dictionary.
                        this.OverallHeight = new IfcPositiveLengthMeasure(objectIndex);
                        this.OverallHeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.OverallHeight = null;

            }


            // Each block is independent, so a failed lookup for one property does not stop the
            // later ones.
            if (this.BaseWidth2 != null && this.BaseWidth2.IsReference())
            {
                objectIndex = this.BaseWidth2.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.BaseWidth2.IsSelectType())
                        this.BaseWidth2 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.BaseWidth2 = new IfcPositiveLengthMeasure(objectIndex);
                        this.BaseWidth2.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.BaseWidth2 = null;

            }


            // Radius goes through the same three outcomes: found as a plain measure, found as a
            // select type, or missing and set to null.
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


            // objectIndex is overwritten at the start of every block, so no block depends on the
            // value left by the one before.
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


            // BaseWidth4 follows the same pattern, and a wrong-typed dictionary entry also leaves
            // it null through the as cast.
            if (this.BaseWidth4 != null && this.BaseWidth4.IsReference())
            {
                objectIndex = this.BaseWidth4.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.BaseWidth4.IsSelectType())
                        this.BaseWidth4 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.BaseWidth4 = new IfcPositiveLengthMeasure(objectIndex);
                        this.BaseWidth4.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.BaseWidth4 = null;

            }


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


            // BaseDepth3 is resolved the same way as BaseDepth1 and BaseDepth2 above.
            if (this.BaseDepth3 != null && this.BaseDepth3.IsReference())
            {
                objectIndex = this.BaseDepth3.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (false == this.BaseDepth3.IsSelectType())
                        this.BaseDepth3 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.BaseDepth3 = new IfcPositiveLengthMeasure(objectIndex);
                        this.BaseDepth3.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.BaseDepth3 = null;

            }


            // CentreOfGravityInY is the last block; after it the method returns without any
            // further checks.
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
