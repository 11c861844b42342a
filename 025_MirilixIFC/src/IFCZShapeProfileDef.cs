/*
 * Reads the six length measures of an IFCZSHAPEPROFILEDEF after the members of
 * IfcParameterizedProfileDef, and later replaces any of them given as a reference. The static
 * generator accepts the inline typed form or a reference. GenerateMembersFromEntityTokens fills
 * the measures in attribute order from a shared position. ResolveReferences applies one rule to
 * each measure in turn: a found reference is replaced by the dictionary object or, for a select
 * type, by a new measure resolved recursively, and a missing reference clears the property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcZShapeProfileDef : IfcParameterizedProfileDef
    {
        public IfcZShapeProfileDef(int index = -1) : base(index)
        {

        }
        public IfcZShapeProfileDef(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        public IfcPositiveLengthMeasure Depth { get; set; }
        public IfcPositiveLengthMeasure FlangeWidth { get; set; }
        public IfcPositiveLengthMeasure WebThickness { get; set; }
        public IfcPositiveLengthMeasure FlangeThickness { get; set; }
        public IfcPositiveLengthMeasure FilletRadius { get; set; }
        public IfcPositiveLengthMeasure EdgeRadius { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // Order matters: every call below continues from the same position passed by ref.
            // Depth reads the first token after the base members, FlangeWidth the next, and so on
            // to EdgeRadius, so reordering these lines would shift every value.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The as cast turns a result of any other type into null.
            Depth = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            FlangeWidth = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            WebThickness = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            FlangeThickness = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            FilletRadius = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            EdgeRadius = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            
        }
        /// <summary>
        /// Same forms as the other generators. A "$" or empty token gives null after consuming one
        /// token, and a reference gives a placeholder. The inline form needs the
        /// "IFCZSHAPEPROFILEDEF" type token or the argument list at position, and the list's
        /// children are parsed from 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcZShapeProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string token = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(token);

            IFCEntityTokenList tokenList;

            if (tokenType == "IFCZSHAPEPROFILEDEF")
            {
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcZShapeProfileDef(new IFCObjectReference(refIndex));
                }
            }

            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcZShapeProfileDef ret = new IfcZShapeProfileDef(index);
            position++;
            int pos = 0;
            ret.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
            return ret;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            // Base members are resolved first, then each of the six measures.
            base.ResolveReferences(objectDictionary);

            // Shared by all six blocks and overwritten in each.
            int refIndex = 0;
            // Measures that are null or not marked as references are left as they are; only
            // references are looked up.
            if (Depth != null && Depth.IsReference())
            {
                refIndex = Depth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    // Example: if Depth refers to index 42 and the dictionary holds 42, a
                    // non-select Depth becomes that object cast to IfcPositiveLengthMeasure, or
                    // null if the object is some other type.
                    if (!Depth.IsSelectType())
                    {
                        Depth = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        // For a select type, a new measure is made with the reference index as its
                        // own index and resolved against the same dictionary.
                        Depth = new IfcPositiveLengthMeasure(refIndex);
                        Depth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference with no entry in the dictionary leaves the profile without that
                    // measure.
                    Depth = null;
                }
            }
            // FlangeWidth and each measure after it follow the same three outcomes on their own,
            // so one unresolved measure does not stop the others.
            if (FlangeWidth != null && FlangeWidth.IsReference())
            {
                refIndex = FlangeWidth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!FlangeWidth.IsSelectType())
                    {
                        FlangeWidth = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FlangeWidth = new IfcPositiveLengthMeasure(refIndex);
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
                refIndex = WebThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!WebThickness.IsSelectType())
                    {
                        WebThickness = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        WebThickness = new IfcPositiveLengthMeasure(refIndex);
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
                refIndex = FlangeThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!FlangeThickness.IsSelectType())
                    {
                        FlangeThickness = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FlangeThickness = new IfcPositiveLengthMeasure(refIndex);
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
                refIndex = FilletRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!FilletRadius.IsSelectType())
                    {
                        FilletRadius = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FilletRadius = new IfcPositiveLengthMeasure(refIndex);
                        FilletRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FilletRadius = null;
                }
            }
            // EdgeRadius is the last measure read and the last resolved.
            if (EdgeRadius != null && EdgeRadius.IsReference())
            {
                refIndex = EdgeRadius.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!EdgeRadius.IsSelectType())
                    {
                        EdgeRadius = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        EdgeRadius = new IfcPositiveLengthMeasure(refIndex);
                        EdgeRadius.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    EdgeRadius = null;
                }
            }
        }
    }
}
