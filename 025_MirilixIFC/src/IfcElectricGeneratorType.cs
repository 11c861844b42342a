/*
 * Parses the electric generator type entity from tokens and links its predefined-type member after
 * all objects are loaded. The factory accepts a list after a type name, a bare list or a reference
 * index, and it skips optional tokens. Member parsing lets the base class handle the inherited
 * attributes before reading PredefinedType. ResolveReferences runs after the base resolution, then
 * replaces a placeholder member by dictionary lookup, or clears it if the index is unknown.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcElectricGeneratorType : IfcEnergyConversionDeviceType
    {
        public IfcElectricGeneratorType(int index = -1) : base(index)
        {
        }

        public IfcElectricGeneratorType(IFCObjectReference objectReference) : base(objectReference)
        {
            
        }

        /// <summary>
        /// Null when omitted, when it cannot be resolved, or when the dictionary entry is of
        /// another type.
        /// </summary>
        public IfcElectricGeneratorTypeEnum PredefinedType { get; set; }
        #region virtual methods
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            // Must come before the read below, because inherited attributes appear earlier in the
            // list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            PredefinedType = IfcElectricGeneratorTypeEnum.GenerateIfcElectricGeneratorTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcElectricGeneratorTypeEnum;
        }


        public static IFCBasicObject GenerateIfcElectricGeneratorTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            //Syntax:

            //    IfcElectricGeneratorType
            //           = SUBTYPE OF(IfcEnergyConversionDeviceType);
            //            PredefinedType : OPTIONAL IfcElectricGeneratorTypeEnum;
            //    END_ENTITY;



            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string nextToken = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(nextToken);

            // The name only identifies the type; the attributes are in the list that follows it.
            if (typeName == "IFCELECTRICGENERATORTYPE")
            {
                ++position;
            }
            else
            {
                //check if it is a reference
                int reference = IFCDataTransformation.GetReferenceIndex(nextToken);
                if (reference >= 0)
                {
                    ++position;
                    // No attributes are read for a reference; position moves past the reference
                    // token only.
                    return new IfcElectricGeneratorType(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;

            IfcElectricGeneratorType elem = new IfcElectricGeneratorType(index);
            // The outer cursor treats the list as one token, and the children get their own cursor
            // starting at zero.
            ++position;
            int tmpPos = 0;
            elem.GenerateMembersFromEntityTokens(tokenList.Children, ref tmpPos);
            return elem;
        }

        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            // Inherited references are resolved first.
            base.ResolveReferences(objectDictionary);

            int reference = 0;
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                reference = PredefinedType.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(reference))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // The as cast gives null when the stored object does not match this type.
                        PredefinedType = objectDictionary[reference] as IfcElectricGeneratorTypeEnum;
                    }
                    else
                    {
                        // A select-typed member is recreated with the reference as its index and
                        // resolves itself recursively.
                        PredefinedType = new IfcElectricGeneratorTypeEnum(reference);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }

                }
                else
                    PredefinedType = null;
            }
        }
        #endregion
    }
}
