/*
 * Builds a structural load group from parsed entity tokens and afterwards swaps its reference
 * placeholders for the objects they name. The static generator either returns a reference-only
 * instance or consumes the entity name plus its attribute list. It hands the list's children to
 * GenerateMembersFromEntityTokens, which reads the IfcGroup attributes first and then five more in
 * a fixed order. ResolveReferences belongs to a second pass, run once the dictionary holds the
 * parsed objects, and replaces or clears each property that still holds a reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcStructuralLoadGroup : IfcGroup
    {
        public IfcStructuralLoadGroup(int index = -1) : base(index)
        {

        }

        public IfcStructuralLoadGroup(IFCObjectReference objectReference) : base(objectReference)
        {

        }

        public IfcLoadGroupTypeEnum PredefinedType { get; set; }

        public IfcActionTypeEnum ActionType { get; set; }

        public IfcActionSourceTypeEnum ActionSource { get; set; }

        public IfcRatioMeasure Coefficient { get; set; }

        public IfcLabel Purpose { get; set; }

        /// <summary>
        /// Attributes are read by position: position is passed by ref through every generator call,
        /// so each call consumes its own tokens and leaves position on the next attribute. A null
        /// list changes nothing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // Inherited attributes come first in the list, so they must be consumed before these
            // five; moving this call would shift every value onto the wrong property.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // A null result passes through the cast, leaving an omitted attribute null; a non-null
            // result of any other type would throw InvalidCastException.
            PredefinedType = (IfcLoadGroupTypeEnum)IfcLoadGroupTypeEnum.GenerateIfcLoadGroupTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
            ActionType = (IfcActionTypeEnum)IfcActionTypeEnum.GenerateIfcActionTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
            ActionSource = (IfcActionSourceTypeEnum)IfcActionSourceTypeEnum.GenerateIfcActionSourceTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
            Coefficient = (IfcRatioMeasure)IfcRatioMeasure.GenerateIfcRatioMeasureFromEntityTokenList(entityTokens, ref position, -1);
            Purpose = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Consumes one entity and returns it, advancing position past what it used. For tokens
        /// [IFCSTRUCTURALLOADGROUP name, attribute list] at position 0 it returns a filled instance
        /// and leaves position at 2. A reference token at position 3 gives a placeholder and
        /// position 4; an optional token is skipped and gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuralLoadGroupFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type != "IFCSTRUCTURALLOADGROUP")
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // With a negative index nothing is consumed here, and the same token is tested as
                // an attribute list below.
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcStructuralLoadGroup(new IFCObjectReference(refIndex));
                }
            }
            else
            {
                position++;
            }
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }
            IfcStructuralLoadGroup ifcStructuralLoadGroup = new IfcStructuralLoadGroup(index);
            // The list is one token at this level; its children are walked with their own counter
            // from 0, so the number of children read never moves the outer position.
            position++;
            int childPosition = 0;
            ifcStructuralLoadGroup.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);
            return ifcStructuralLoadGroup;
        }

        /// <summary>
        /// Call only after the dictionary holds every object that may be referenced, since a
        /// missing key clears the property. Inherited attributes are resolved first, then the five
        /// below; a null dictionary changes nothing.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            // PredefinedType: IfcLoadGroupTypeEnum;
            int index = 0;
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                index = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // The as cast gives null when the stored object is not an
                        // IfcLoadGroupTypeEnum, so a wrong-typed target clears the property rather
                        // than throwing.
                        PredefinedType = objectDictionary[index] as IfcLoadGroupTypeEnum;
                    }
                    else
                    {
                        // A select value is rebuilt as a new instance carrying the index, and that
                        // instance's own ResolveReferences then runs against the same dictionary.
                        PredefinedType = new IfcLoadGroupTypeEnum(index);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PredefinedType = null;
                }
            }
            // ActionType: IfcActionTypeEnum;
            index = 0;
            if (ActionType != null && ActionType.IsReference())
            {
                index = ActionType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!ActionType.IsSelectType())
                    {
                        ActionType = objectDictionary[index] as IfcActionTypeEnum;
                    }
                    else
                    {
                        ActionType = new IfcActionTypeEnum(index);
                        ActionType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ActionType = null;
                }
            }
            // ActionSource: IfcActionSourceTypeEnum;
            index = 0;
            if (ActionSource != null && ActionSource.IsReference())
            {
                index = ActionSource.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!ActionSource.IsSelectType())
                    {
                        ActionSource = objectDictionary[index] as IfcActionSourceTypeEnum;
                    }
                    else
                    {
                        ActionSource = new IfcActionSourceTypeEnum(index);
                        ActionSource.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ActionSource = null;
                }
            }
            // Coefficient: IfcRatioMeasure;
            index = 0;
            if (Coefficient != null && Coefficient.IsReference())
            {
                index = Coefficient.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Coefficient.IsSelectType())
                    {
                        // Same rule for Coefficient: a placeholder for index 7 becomes
                        // objectDictionary[7] when that entry is an IfcRatioMeasure and null when
                        // it is some other type.
                        Coefficient = objectDictionary[index] as IfcRatioMeasure;
                    }
                    else
                    {
                        Coefficient = new IfcRatioMeasure(index);
                        Coefficient.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Coefficient = null;
                }
            }
            // Purpose: IfcLabel;
            index = 0;
            if (Purpose != null && Purpose.IsReference())
            {
                index = Purpose.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Purpose.IsSelectType())
                    {
                        Purpose = objectDictionary[index] as IfcLabel;
                    }
                    else
                    {
                        Purpose = new IfcLabel(index);
                        Purpose.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // Purpose, like each of the five attributes here, ends up null when its index
                    // has no dictionary entry, never left as a placeholder.
                    Purpose = null;
                }
            }
        }

    }

}
