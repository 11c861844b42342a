/*
 * Parses and links an actuator type entity. Its members are the inherited
 * distribution-control-element-type members followed by one predefined-type enumeration.
 * GenerateIfcActuatorTypeFromEntityTokenList recognises the IFCACTUATORTYPE type token or a
 * reference token, then parses the following token list through GenerateMembersFromEntityTokens.
 * ResolveReferences needs a dictionary of parsed objects by index and replaces a referenced
 * PredefinedType with the matching entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcActuatorType : IfcDistributionControlElementType
    {
        public IfcActuatorType(int index = -1)
            : base(index)
        {
        }

        public IfcActuatorType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Null when the enumeration slot was optional or its reference could not be found in the
        /// dictionary.
        /// </summary>
        public IfcActuatorTypeEnum PredefinedType { get; set; }
        /// <summary>
        /// Members are positional. The base class consumes its tokens first, and the enumeration is
        /// read from wherever the base left position, so swapping these steps would misassign the
        /// members.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // IfcDistributionControlElementType super types
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Predefined Type
            PredefinedType = (IfcActuatorTypeEnum)IfcActuatorTypeEnum.GenerateIfcActuatorTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Returns null for a null or exhausted list, for a consumed optional token, or when the
        /// token at the member position is not a list. It returns a reference-only object for a
        /// reference token.
        /// </summary>
        public static IFCBasicObject GenerateIfcActuatorTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null
                || position >= entityTokens.Count)
            {
                return null;
            }
            IFCEntityToken currentEntityToken = entityTokens[position];
            if (currentEntityToken.IsOptional())
            {
                position++;
                return null;
            }
            string tokenBuffer = currentEntityToken.EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            // A matching type token is consumed so that position points at the member list. A
            // token that is neither the type nor a reference is treated as the list itself.
            if (type == "IFCACTUATORTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcActuatorType(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList currentTokenList = entityTokens[position] as IFCEntityTokenList;
            if (currentTokenList == null)
            {
                return null;
            }
            // The list's children are parsed with their own counter starting at 0, while position
            // moves just one step past the whole list.
            IfcActuatorType actuatorType = new IfcActuatorType(index);
            position++;
            int subPosition = 0;
            // IfcActuatorType data members
            actuatorType.GenerateMembersFromEntityTokens(currentTokenList.Children, ref subPosition);

            return actuatorType;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            // Predefined Type
            if (PredefinedType != null
                && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain referenced enumeration is replaced by the dictionary entry, which
                    // becomes null if that entry is not an IfcActuatorTypeEnum. For a select type,
                    // a new enumeration indexed by the reference is built and resolved against the
                    // same dictionary.
                    if (PredefinedType.IsSelectType() == false)
                    {
                        PredefinedType = objectDictionary[referenceIndex] as IfcActuatorTypeEnum;
                    }
                    else
                    {
                        PredefinedType = new IfcActuatorTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown reference index sets the value to null rather than keeping the
                    // placeholder.
                    PredefinedType = null;
                }
            }

            return;
        }
    }
}
