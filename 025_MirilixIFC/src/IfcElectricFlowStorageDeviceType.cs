/*
 * Parses the electric flow storage device type entity and resolves its single predefined-type
 * member. The static factory finds the attribute list, either after a type name or as a bare list,
 * or it returns a reference placeholder. The protected override lets the base class consume the
 * inherited attributes before reading the last one. ResolveReferences then replaces a placeholder
 * member with the object from the index dictionary once all objects exist.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcElectricFlowStorageDeviceType : IfcFlowStorageDeviceType
    {
        public IfcElectricFlowStorageDeviceType(int index = -1) : base(index)
        {
        }

        public IfcElectricFlowStorageDeviceType(IFCObjectReference objectReference) : base(objectReference)
        {
            
        }

        /// <summary>
        /// Null when the attribute is optional and omitted, or when resolution finds no target.
        /// </summary>
        public IfcElectricFlowStorageDeviceTypeEnum PredefinedType { get; set; }
        #region virtual methods
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Read last because it follows all inherited attributes in the list. An optional token
            // here gives null and is still consumed.
            PredefinedType = IfcElectricFlowStorageDeviceTypeEnum.GenerateIfcElectricFlowStorageDeviceTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcElectricFlowStorageDeviceTypeEnum;
        }


        public static IFCBasicObject GenerateIfcElectricFlowStorageDeviceTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            //Syntax:

            //    IfcElectricFlowStorageDeviceType
            //           = SUBTYPE OF(IfcFlowStorageDeviceType);
            //            PredefinedType : OPTIONAL IfcElectricFlowStorageDeviceTypeEnum;
            //    END_ENTITY;



            if (entityTokens == null || position >= entityTokens.Count) return null;
            // An omitted value at this position is consumed and reported as null.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string nextToken = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(nextToken);

            if (typeName == "IFCELECTRICFLOWSTORAGEDEVICETYPE")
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
                    // The placeholder carries only the index; the real type object comes from
                    // ResolveReferences.
                    return new IfcElectricFlowStorageDeviceType(new IFCObjectReference(reference));
                }
            }

            // If the token here is not a list, null is returned and position stays on that token.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;

            IfcElectricFlowStorageDeviceType elem = new IfcElectricFlowStorageDeviceType(index);
            // The outer cursor counts the whole list as one token.
            ++position;
            int tmpPos = 0;
            elem.GenerateMembersFromEntityTokens(tokenList.Children, ref tmpPos);
            return elem;
        }

        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            int reference = 0;
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                reference = PredefinedType.ObjectReference.ReferenceIndex;

                // If the index is missing, the member is cleared.
                if (objectDictionary.ContainsKey(reference))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[reference] as IfcElectricFlowStorageDeviceTypeEnum;
                    }
                    else
                    {
                        // Select types are rebuilt with the reference as their index and then
                        // resolve their own members.
                        PredefinedType = new IfcElectricFlowStorageDeviceTypeEnum(reference);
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
