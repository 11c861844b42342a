using System;
using System.Collections.Generic;
using System.Windows;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Linq;

namespace Mirilix.IFC
{
    // NOTE: Any type which ends with "List" is a custom type which just defines a specialized collection.

    /// <summary>
    /// Auto-generated code from <see cref="https://standards.buildingsmart.org/IFC/RELEASE/IFC4/ADD2/TC1/HTML/link/ifcpermeablecoveringproperties.htm">IfcPermeableCoveringProperties</see>
    /// </summary>
    public class IfcPermeableCoveringProperties : IfcPropertySetDefinition
    {
        #region Attributes

        public IfcPermeableCoveringOperationEnum OperationType { get; set; }
        public IfcWindowPanelPositionEnum PanelPosition { get; set; }
        public IfcPositiveLengthMeasure FrameDepth { get; set; }
        public IfcPositiveLengthMeasure FrameThickness { get; set; }
        public IfcShapeAspect ShapeAspectStyle { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for C++ wrapper.
        /// </summary>
        /// <param name="index">Index within the list.</param>
        public IfcPermeableCoveringProperties(Int32 index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor to generate reference.
        /// </summary>
        /// <param name="objectReference">Object reference.</param>
        public IfcPermeableCoveringProperties(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Functions
        /// <summary>
        /// The five fields are read in a fixed order after the property-set base fields. Reordering
        /// these calls would misassign every following token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if (null == entityTokens) return;
            // Call base
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Continue for current class
            OperationType = (IfcPermeableCoveringOperationEnum)IfcPermeableCoveringOperationEnum.GenerateIfcPermeableCoveringOperationEnumFromEntityTokenList(entityTokens, ref position);
            // Each generator advances position even for absent optional values, so later fields
            // stay aligned.
            PanelPosition = (IfcWindowPanelPositionEnum)IfcWindowPanelPositionEnum.GenerateIfcWindowPanelPositionEnumFromEntityTokenList(entityTokens, ref position);
            FrameDepth = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            FrameThickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            ShapeAspectStyle = (IfcShapeAspect)IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Helper method to generate a IfcPermeableCoveringProperties object from a string.
        /// Note that this method is also used in the more generic "unconnected" objects.
        /// </summary>
        /// <param name="entityTokens">List<IFCEntityToken int positional parameters>.</param>
        /// <param name="position">Reference for position within entityTokens list.</param>
        /// <returns>IfcPermeableCoveringProperties object.</returns>
        public static IFCBasicObject GenerateIfcPermeableCoveringPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, int index = -1)
        {
            // Null input or a position past the end returns null without moving position.
            if (null == entityTokens) return null;
            if (position >= entityTokens.Count) return null;
            // An absent optional value is consumed so that the caller stays aligned.
            if (entityTokens[position].IsOptional())
            {
                position++; // Optional value is not existing.
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (entityType == "IFCPERMEABLECOVERINGPROPERTIES")
            {
                position++;
            }
            else
            {
                // Check if reference is existing.
                Int32 referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A reference token yields a placeholder, resolved later from the dictionary.
                if (0 <= referenceIndex)
                {
                    position++;
                    return new IfcPermeableCoveringProperties(new IFCObjectReference(referenceIndex));
                }
            }
            // The data is bend in an separate EntityTokenList
            IFCEntityTokenList sublist = entityTokens[position] as IFCEntityTokenList;
            // A non-sublist token yields null. Position may already be past a type token.
            if (null == sublist) return null;
            IfcPermeableCoveringProperties retVal = new IfcPermeableCoveringProperties(index);
            position++;
            int positionRef = 0;
            retVal.GenerateMembersFromEntityTokens(sublist.Children, ref positionRef);
            return retVal;
        }

        /// <summary>
        /// Will resolve all references in this object.
        /// </summary>
        /// <param name="objectDictionary"><see cref="IFCBasicObject"/> dictionary reference in read order. My not be null.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary leaves all fields as placeholders.
            if (null == objectDictionary) return;
            // First do this for super class...
            base.ResolveReferences(objectDictionary);
            // ... then for current class
            int hashKey = 0;
            // One instance of the IfcPermeableCoveringOperationEnum class.
            if (null != OperationType && OperationType.IsReference())
            {
                // Each field follows the same rule. A missing key clears it, a plain reference
                // takes the shared object, and a select type gets a new instance that resolves
                // itself.
                hashKey = OperationType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(hashKey))
                {
                    if (!OperationType.IsSelectType())
                    {
                        // This is an explicit reference only.
                        OperationType = objectDictionary[hashKey] as IfcPermeableCoveringOperationEnum;
                    }
                    else
                    {
                        // This is a type instance. We have to create a variable for this data.
                        OperationType = new IfcPermeableCoveringOperationEnum(hashKey);
                        OperationType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                   // An unknown key leaves the field null, not a dangling placeholder.
                   OperationType = null;
                }
            }
            // One instance of the IfcWindowPanelPositionEnum class.
            if (null != PanelPosition && PanelPosition.IsReference())
            {
                hashKey = PanelPosition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(hashKey))
                {
                    if (!PanelPosition.IsSelectType())
                    {
                        // This is an explicit reference only.
                        PanelPosition = objectDictionary[hashKey] as IfcWindowPanelPositionEnum;
                    }
                    else
                    {
                        // This is a type instance. We have to create a variable for this data.
                        PanelPosition = new IfcWindowPanelPositionEnum(hashKey);
                        PanelPosition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                   PanelPosition = null;
                }
            }
            // One instance of the IfcPositiveLengthMeasure class.
            if (null != FrameDepth && FrameDepth.IsReference())
            {
                // FrameDepth and FrameThickness share a type but are resolved separately, each
                // from its own index.
                hashKey = FrameDepth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(hashKey))
                {
                    if (!FrameDepth.IsSelectType())
                    {
                        // This is an explicit reference only.
                        FrameDepth = objectDictionary[hashKey] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        // This is a type instance. We have to create a variable for this data.
                        FrameDepth = new IfcPositiveLengthMeasure(hashKey);
                        FrameDepth.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                   FrameDepth = null;
                }
            }
            // One instance of the IfcPositiveLengthMeasure class.
            if (null != FrameThickness && FrameThickness.IsReference())
            {
                hashKey = FrameThickness.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(hashKey))
                {
                    if (!FrameThickness.IsSelectType())
                    {
                        // This is an explicit reference only.
                        FrameThickness = objectDictionary[hashKey] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        // This is a type instance. We have to create a variable for this data.
                        FrameThickness = new IfcPositiveLengthMeasure(hashKey);
                        FrameThickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                   FrameThickness = null;
                }
            }
            // One instance of the IfcShapeAspect class.
            if (null != ShapeAspectStyle && ShapeAspectStyle.IsReference())
            {
                hashKey = ShapeAspectStyle.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(hashKey))
                {
                    if (!ShapeAspectStyle.IsSelectType())
                    {
                        // This is an explicit reference only.
                        ShapeAspectStyle = objectDictionary[hashKey] as IfcShapeAspect;
                    }
                    else
                    {
                        // This is a type instance. We have to create a variable for this data.
                        ShapeAspectStyle = new IfcShapeAspect(hashKey);
                        // A new aspect instance must resolve its nested references before it is
                        // used.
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
