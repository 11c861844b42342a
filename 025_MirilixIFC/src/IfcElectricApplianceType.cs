/*
 * Reads an IFCELECTRICAPPLIANCETYPE entity out of a token list and later swaps its reference
 * placeholders for the objects they name. The static generator looks at the token under the
 * cursor. It builds either a stub holding only a reference index or a full object whose list
 * contents go to GenerateMembersFromEntityTokens, where the base class reads the inherited
 * attributes before PredefinedType. ResolveReferences expects the dictionary to hold the
 * referenced objects already, since an index missing from it leaves PredefinedType null.
 */
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcElectricApplianceType : IfcFlowTerminalType
    {
        public IfcElectricApplianceType(int index = -1) : base(index) { }

        public IfcElectricApplianceType(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcElectricApplianceTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// Attributes are positional, so the base call must consume the inherited ones first, and
        /// PredefinedType comes from the next token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            PredefinedType = IfcElectricApplianceTypeEnum.GenerateIfcElectricApplianceTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcElectricApplianceTypeEnum;
        }

        public static Mirilix.IFC.Base.IFCBasicObject
            GenerateIfcElectricApplianceTypeFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            // An optional token is still consumed, so the caller's cursor stays on the next
            // attribute.
            if (entityTokens[position].IsOptional()) { ++position; return null; }

            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityTokenBuffer);

            if (typeName == "IFCELECTRICAPPLIANCETYPE") { ++position; }
            else
            {
                // Without the type name the token is either a reference, returned as a stub, or is
                // itself tried as the parameter list without advancing.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcElectricApplianceType(new IFCObjectReference(referenceIndex));
                }
            }

            var subList = entityTokens[position] as IFCEntityTokenList;
            if (subList == null) { return null; }

            var outputObject = new IfcElectricApplianceType(index);
            // The children get their own cursor starting at 0, so the outer position moves by one
            // for the whole list.
            ++position; int subPosition = 0;
            outputObject.GenerateMembersFromEntityTokens(subList.Children, ref subPosition);
            return outputObject;
        }

        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);

            var referenceIndex = 0;

            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    { PredefinedType = objectDictionary[referenceIndex] as IfcElectricApplianceTypeEnum; }
                    else
                    {
                        PredefinedType = new IfcElectricApplianceTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else { PredefinedType = null; }
            }
        }
    }
}
