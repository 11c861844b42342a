/*
 * Reads a unitary-equipment type entity, which adds a predefined-type enumeration after the
 * attributes inherited from its base type, and later resolves that enumeration if it was written
 * as a reference. The static generator returns a reference placeholder or a new instance filled
 * from its attribute list's children. ResolveReferences then replaces a reference enumeration with
 * the dictionary object, or clears it when the index is absent.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcUnitaryEquipmentType : IfcEnergyConversionDeviceType
    {
        public IfcUnitaryEquipmentType(int index = -1)
            : base(index)
        {
        }

        public IfcUnitaryEquipmentType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcUnitaryEquipmentTypeEnum PredefinedType { get; set; }


        /// <summary>
        /// Attributes are positional, so the base reads first and the predefined type is the next
        /// slot after the inherited ones.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The enumeration generator handles the bare dotted token, the typed form, a
            // reference, or an optional marker; an optional marker leaves PredefinedType null.
            this.PredefinedType = IfcUnitaryEquipmentTypeEnum.GenerateIfcUnitaryEquipmentTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcUnitaryEquipmentTypeEnum;
        }

        /// <summary>
        /// A null or optional token yields null, and a reference yields a placeholder and advances
        /// by one. Otherwise the token after the name must be a list, parsed from child 0, with
        /// position ending past it.
        /// </summary>
        public static IFCBasicObject GenerateIfcUnitaryEquipmentTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string nameInFile = IFCDataTransformation.GetType(entityTokenBuffer);
            if (nameInFile == "IFCUNITARYEQUIPMENTTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcUnitaryEquipmentType(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList internalListToken = null;
            internalListToken = entityTokens[position] as IFCEntityTokenList;
            if (internalListToken == null)
            {
                return null;
            }
            
            IfcUnitaryEquipmentType ifcUnitaryEquipmentType = new IfcUnitaryEquipmentType(index);
            position++;

            int childPosition = 0;
            ifcUnitaryEquipmentType.GenerateMembersFromEntityTokens(internalListToken.Children, ref childPosition);
            
            return ifcUnitaryEquipmentType;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.PredefinedType.IsSelectType())
                    {
                        // An entry that is not an IfcUnitaryEquipmentTypeEnum becomes null through
                        // the as cast.
                        this.PredefinedType = objectDictionary[referenceIndex] as IfcUnitaryEquipmentTypeEnum;
                    }
                    else
                    {
                        this.PredefinedType = new IfcUnitaryEquipmentTypeEnum(referenceIndex);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                   // An unresolvable reference is dropped so no placeholder stays behind.
                   this.PredefinedType = null;
                }
            }
        }
    }
}
