/*
 * Parses a chiller type, which adds a PredefinedType enumeration after the attributes of its base
 * device type, and later resolves that value if it was read as a reference. The static generator
 * accepts a type name plus attribute list, a bare attribute list, or a reference token;
 * GenerateMembersFromEntityTokens reads the list's children in order, with PredefinedType last.
 * ResolveReferences runs after all entities are collected and replaces a reference PredefinedType
 * with the stored enumeration object.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcChillerType : IfcEnergyConversionDeviceType
    {
        public IfcChillerType(int index = -1) : base(index) { }
        public IfcChillerType(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcChillerTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// PredefinedType is parsed by the enumeration's generator, which reads the value token
        /// directly and advances the shared cursor after the base attributes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens is null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PredefinedType = (IfcChillerTypeEnum)IfcChillerTypeEnum.GenerateIfcChillerTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// A null or exhausted list gives null with the cursor unmoved; an IsOptional token is
        /// consumed and gives null; a reference token is consumed and yields an instance holding
        /// only the index.
        /// </summary>
        public static IFCBasicObject GenerateIfcChillerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string val = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(val);
            if (type == "IFCCHILLERTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(val);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcChillerType(new IFCObjectReference(referenceIndex));
                }
            }

            // Reached after the type name or on the original token when it was neither name nor
            // reference; only a token list is accepted, anything else gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList is null) return null;

            IfcChillerType objInstance = new IfcChillerType(index);
            position++;

            // The attributes inside the list are read with their own cursor from zero, separate
            // from the outer one.
            int pos = 0;
            objInstance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return objInstance;
        }

        /// <summary>
        /// The base members are resolved first. A reference PredefinedType found in the dictionary
        /// becomes that object, or null if the stored object is not an IfcChillerTypeEnum; a
        /// select-type one is rebuilt from the index and resolves itself; a missing index clears
        /// it.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary is null) return;

            base.ResolveReferences(objectDictionary);
            int index = 0;

            if ((PredefinedType != null) && PredefinedType.IsReference())
            {
                index = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (PredefinedType.IsSelectType() == false)
                        PredefinedType = objectDictionary[index] as IfcChillerTypeEnum;
                    else
                    {
                        // The rebuilt enumeration keeps the referenced index and is resolved
                        // against the same dictionary.
                        PredefinedType = new IfcChillerTypeEnum(index);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PredefinedType = null;
            }
        }
    }
}
