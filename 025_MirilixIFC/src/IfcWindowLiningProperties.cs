/*
 * Holds a window's lining measurements (length measures, ratio measures for transom and mullion
 * offsets, and a shape aspect), filled from parsed entity tokens. The static generator consumes
 * one token from a shared list and returns null, a placeholder carrying only a reference index, or
 * a new object whose members are read in fixed order from the nested parameter list after the base
 * class takes the inherited attributes. ResolveReferences runs after all entities are parsed and
 * replaces each member still held as a reference with the object of that index, or clears it.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// Set of paramter to assist in the design of a window to fit into a wall. Mainly used to provide metric information about the manufacturing of the window in areas related to the lining. 
    /// </summary>
    public class IfcWindowLiningProperties : IfcPropertySetDefinition
    {
        public IfcWindowLiningProperties(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder for a referenced property set; the owner's ResolveReferences swaps
        /// it for the dictionary entry with the same index.
        /// </summary>
        public IfcWindowLiningProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Like every member here, this may hold a reference-only object after parsing until
        /// ResolveReferences replaces it or sets it to null.
        /// </summary>
        public IfcPositiveLengthMeasure LiningDepth { get; set; }

        public IfcPositiveLengthMeasure LiningThickness { get; set; }

        public IfcPositiveLengthMeasure TransomThickness { get; set; }

        public IfcPositiveLengthMeasure MullionThickness { get; set; }

        /// <summary>
        /// The four offsets are ratio measures, not lengths, so they are read and resolved with
        /// IfcNormalisedRatioMeasure and cast to that type.
        /// </summary>
        public IfcNormalisedRatioMeasure FirstTransomOffset { get; set; }

        public IfcNormalisedRatioMeasure SecondTransomOffset { get; set; }

        public IfcNormalisedRatioMeasure FirstMullionOffset { get; set; }

        public IfcNormalisedRatioMeasure SecondMullionOffset { get; set; }

        public IfcShapeAspect ShapeAspectStyle { get; set; }


        #region IFC Helpers
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list consumes nothing and leaves all nine members declared here unset.
            if (entityTokens == null)
            {
                return;
            }

            // The base consumes the inherited attributes first, since they come before the lining
            // attributes in the parameter list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The nine reads share one position and must stay in this order: each call moves
            // position past what it consumes, so inserting, removing or reordering a read shifts
            // every later member onto the wrong token.
            LiningDepth = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            LiningThickness = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            TransomThickness = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            MullionThickness = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            // Offsets are read with the ratio helper; the as cast turns a returned object of any
            // other type into null.
            FirstTransomOffset = IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position) as IfcNormalisedRatioMeasure;
            SecondTransomOffset = IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position) as IfcNormalisedRatioMeasure;
            FirstMullionOffset = IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position) as IfcNormalisedRatioMeasure;
            SecondMullionOffset = IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position) as IfcNormalisedRatioMeasure;
            ShapeAspectStyle = IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList(entityTokens, ref position) as IfcShapeAspect;

        }

        /// <summary>
        /// Consumes the token at position and returns the result. With a type token at position 3
        /// and its parameter list at 4, the match moves position to 4, the list is parsed into a
        /// new object and position ends at 5; a reference token instead yields a placeholder with
        /// position at 4, and at or past the end null is returned with nothing consumed.
        /// </summary>
        public static IFCBasicObject GenerateIfcWindowLiningPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed and gives null, so the next attribute is read from the
            // following token.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var objectBuffer = entityTokens[position].EntityTokenBuffer;
            var objectType = IFCDataTransformation.GetType(objectBuffer);
            if (objectType == "IFCWINDOWLININGPROPERTIES")
            {
                position++;
            }
            else //it is a pointer
            {
                // A non-negative index marks a reference; a placeholder is returned because the
                // referenced entity may not be built yet.
                var refIndex = IFCDataTransformation.GetReferenceIndex(objectBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcWindowLiningProperties(new IFCObjectReference(refIndex));
                }
            }

            // Without a type name or a reference, position was not moved, so the same token is
            // tried as the parameter list; when the token is not a list the result is null.
            var ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null)
            {
                return null;
            }

            IfcWindowLiningProperties ifcWindowLiningProperties = new IfcWindowLiningProperties(index);
            position++;
            // Children are parsed with a fresh counter from zero, so the outer position only steps
            // past the list token.
            var _position = 0;
            ifcWindowLiningProperties.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref _position);

            return ifcWindowLiningProperties;

        }

        /// <summary>
        /// Call once all objects are parsed and keyed by index; base members are resolved first,
        /// then the nine members in declaration order.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            // oId is shared by all blocks and each block assigns it before use.
            int oId = 0;

            // Only a member still held as a reference is changed; a parsed value is kept as it is.
            if (LiningDepth != null && LiningDepth.IsReference())
            {
                oId = LiningDepth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    // A non-select type takes the dictionary object itself, becoming null if it is
                    // not a length measure; a select type gets a new measure built with oId as its
                    // index, which then resolves its own references.
                    if (!LiningDepth.IsSelectType())
                    {
                        LiningDepth = objectDictionary[oId] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        LiningDepth = new IfcPositiveLengthMeasure(oId);
                        LiningDepth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears the member rather than leaving a
                    // reference that nothing can follow.
                    LiningDepth = null;
                }
            }

            // Lining thickness and the two thickness blocks after it follow the same rules, each
            // with its own member.
            if (LiningThickness != null && LiningThickness.IsReference())
            {
                oId = LiningThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!LiningThickness.IsSelectType())
                    {
                        LiningThickness = objectDictionary[oId] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        LiningThickness = new IfcPositiveLengthMeasure(oId);
                        LiningThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LiningThickness = null;
                }
            }

            if (TransomThickness != null && TransomThickness.IsReference())
            {
                oId = TransomThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!TransomThickness.IsSelectType())
                    {
                        TransomThickness = objectDictionary[oId] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        TransomThickness = new IfcPositiveLengthMeasure(oId);
                        TransomThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TransomThickness = null;
                }
            }

            if (MullionThickness != null && MullionThickness.IsReference())
            {
                oId = MullionThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!MullionThickness.IsSelectType())
                    {
                        MullionThickness = objectDictionary[oId] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        MullionThickness = new IfcPositiveLengthMeasure(oId);
                        MullionThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    MullionThickness = null;
                }
            }

            // Offsets resolve the same way, but the cast is to IfcNormalisedRatioMeasure, so a
            // dictionary entry of another type makes the offset null.
            if (FirstTransomOffset != null && FirstTransomOffset.IsReference())
            {
                oId = FirstTransomOffset.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!FirstTransomOffset.IsSelectType())
                    {
                        FirstTransomOffset = objectDictionary[oId] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        // For a select type a new ratio measure with oId as its index is created
                        // and resolves its own references.
                        FirstTransomOffset = new IfcNormalisedRatioMeasure(oId);
                        FirstTransomOffset.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FirstTransomOffset = null;
                }
            }

            if (SecondTransomOffset != null && SecondTransomOffset.IsReference())
            {
                oId = SecondTransomOffset.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!SecondTransomOffset.IsSelectType())
                    {
                        SecondTransomOffset = objectDictionary[oId] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        SecondTransomOffset = new IfcNormalisedRatioMeasure(oId);
                        SecondTransomOffset.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    SecondTransomOffset = null;
                }
            }

            if (FirstMullionOffset != null && FirstMullionOffset.IsReference())
            {
                oId = FirstMullionOffset.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!FirstMullionOffset.IsSelectType())
                    {
                        FirstMullionOffset = objectDictionary[oId] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        FirstMullionOffset = new IfcNormalisedRatioMeasure(oId);
                        FirstMullionOffset.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FirstMullionOffset = null;
                }
            }

            if (SecondMullionOffset != null && SecondMullionOffset.IsReference())
            {
                oId = SecondMullionOffset.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!SecondMullionOffset.IsSelectType())
                    {
                        SecondMullionOffset = objectDictionary[oId] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        SecondMullionOffset = new IfcNormalisedRatioMeasure(oId);
                        SecondMullionOffset.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    SecondMullionOffset = null;
                }
            }

            // The shape aspect is resolved last by the same rules; an entry of a type other than
            // IfcShapeAspect leaves it null after the cast.
            if (ShapeAspectStyle != null && ShapeAspectStyle.IsReference())
            {
                oId = ShapeAspectStyle.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!ShapeAspectStyle.IsSelectType())
                    {
                        ShapeAspectStyle = objectDictionary[oId] as IfcShapeAspect;
                    }
                    else
                    {
                        ShapeAspectStyle = new IfcShapeAspect(oId);
                        ShapeAspectStyle.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ShapeAspectStyle = null;
                }
            }
        }
        #endregion
    }
}
