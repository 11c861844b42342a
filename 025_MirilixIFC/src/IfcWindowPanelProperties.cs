/*
 * Holds the operation, position, frame measures and shape aspect of one window panel, filled from
 * parsed entity tokens. The static generator consumes one token from a shared list and returns
 * null, a placeholder carrying only a reference index, or a new object whose members are read in
 * fixed order from the nested parameter list after the base class takes the inherited attributes.
 * The two enumeration members are parsed by their own wrapper types, and ResolveReferences, run
 * once all entities exist, replaces any member still held as a reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// Set of parameter to aid in the design of the panel operation and panel frame of the window to enable a manufacturer to create the correct window.
    /// </summary>
    public class IfcWindowPanelProperties : IfcPropertySetDefinition
    {
        public IfcWindowPanelProperties(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Placeholder for a referenced property set, swapped for the dictionary entry by the
        /// owner's ResolveReferences.
        /// </summary>
        public IfcWindowPanelProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// An enumeration wrapper rather than a bare enum, so it can also be null for an optional
        /// token or a reference placeholder resolved later.
        /// </summary>
        public IfcWindowPanelOperationEnum OperationType { get; set; }

        public IfcWindowPanelPositionEnum PanelPosition { get; set; }

        public IfcPositiveLengthMeasure FrameDepth { get; set; }

        public IfcPositiveLengthMeasure FrameThickness { get; set; }

        public IfcShapeAspect ShapeAspectStyle { get; set; }


        #region IFC Helpers
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Inherited attributes come first in the parameter list, so the base must consume them
            // before these five.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The five reads share one position in this order; each generator advances it past
            // what it consumes, which for the enumeration readers is one token for an optional or
            // reference token and two for a type token followed by its list.
            OperationType = IfcWindowPanelOperationEnum.GenerateIfcWindowPanelOperationEnumFromEntityTokenList(entityTokens, ref position) as IfcWindowPanelOperationEnum;
            PanelPosition = IfcWindowPanelPositionEnum.GenerateIfcWindowPanelPositionEnumFromEntityTokenList(entityTokens, ref position) as IfcWindowPanelPositionEnum;
            FrameDepth = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            FrameThickness = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
            ShapeAspectStyle = IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList(entityTokens, ref position) as IfcShapeAspect;

        }

        /// <summary>
        /// Consumes the token at position. With a type token at 0 and its parameter list at 1,
        /// position moves to 1, the list is parsed into a new object and position ends at 2; a
        /// reference token yields a placeholder with position at 1, and an optional token gives
        /// null with position at 1.
        /// </summary>
        public static IFCBasicObject GenerateIfcWindowPanelPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            var objectBuffer = entityTokens[position].EntityTokenBuffer;
            var objectType = IFCDataTransformation.GetType(objectBuffer);
            if (objectType == "IFCWINDOWPANELPROPERTIES")
            {
                position++;
            }
            else //it is a pointer
            {
                var refIndex = IFCDataTransformation.GetReferenceIndex(objectBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcWindowPanelProperties(new IFCObjectReference(refIndex));
                }
            }

            // Without a type name or a reference, position has not moved and the same token is
            // tried as the parameter list; a token that is not a list gives null.
            var ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null)
            {
                return null;
            }

            IfcWindowPanelProperties ifcWindowPanelProperties = new IfcWindowPanelProperties(index);
            position++;
            // Children use their own counter from zero, so the outer position only steps past the
            // list token.
            var _position = 0;
            ifcWindowPanelProperties.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref _position);

            return ifcWindowPanelProperties;

        }

        /// <summary>
        /// Run after parsing with every object keyed by index; base members resolve first, then
        /// these five in order.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int oId = 0;

            // Only a member still held as a reference changes: if the index is missing it becomes
            // null, otherwise it takes the dictionary entry cast to the enumeration wrapper, or
            // for a select type a new wrapper with oId as its index.
            if (OperationType != null && OperationType.IsReference())
            {
                oId = OperationType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!OperationType.IsSelectType())
                    {
                        OperationType = objectDictionary[oId] as IfcWindowPanelOperationEnum;
                    }
                    else
                    {
                        // The new wrapper is built with the int-index constructor, so its Value
                        // starts as EMPTY_STRING before it resolves its own references.
                        OperationType = new IfcWindowPanelOperationEnum(oId);
                        OperationType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    OperationType = null;
                }
            }

            if (PanelPosition != null && PanelPosition.IsReference())
            {
                oId = PanelPosition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!PanelPosition.IsSelectType())
                    {
                        PanelPosition = objectDictionary[oId] as IfcWindowPanelPositionEnum;
                    }
                    else
                    {
                        PanelPosition = new IfcWindowPanelPositionEnum(oId);
                        PanelPosition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PanelPosition = null;
                }
            }

            // The frame measures and the shape aspect follow the same rules, each cast to its own
            // type.
            if (FrameDepth != null && FrameDepth.IsReference())
            {
                oId = FrameDepth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!FrameDepth.IsSelectType())
                    {
                        FrameDepth = objectDictionary[oId] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FrameDepth = new IfcPositiveLengthMeasure(oId);
                        FrameDepth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FrameDepth = null;
                }
            }

            if (FrameThickness != null && FrameThickness.IsReference())
            {
                oId = FrameThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(oId))
                {
                    if (!FrameThickness.IsSelectType())
                    {
                        FrameThickness = objectDictionary[oId] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        FrameThickness = new IfcPositiveLengthMeasure(oId);
                        FrameThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    FrameThickness = null;
                }
            }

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
