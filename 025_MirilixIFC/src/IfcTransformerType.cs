/*
 * Parses an IFC transformer type, adding a predefined-type enumeration after the attributes
 * inherited from the energy-conversion device type, and resolves that enumeration when it was
 * written as an instance reference. The static factory returns null for an optional token or a
 * non-list attribute token, a placeholder for a bare reference, and otherwise parses the list's
 * children. ResolveReferences must run once the dictionary keyed by instance index holds every
 * object.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcTransformerType : IfcEnergyConversionDeviceType
    {
        
        public IfcTransformerType(int index = -1) : base(index) { }
        public IfcTransformerType(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Null when the source token was optional or could not be parsed as an enumeration.
        /// </summary>
        public IfcTransformerTypeEnum PredefinedType { get; set; }
			

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
           
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
                        // Read last, after all base attributes, so the enum factory sees the final
                        // attribute token; it accepts a bare, typed or referenced enumeration and
                        // advances position accordingly.
                        PredefinedType = (IfcTransformerTypeEnum)IfcTransformerTypeEnum.GenerateIfcTransformerTypeEnumFromEntityTokenList(entityTokens, ref position);
                    }
			
			
        public static IFCBasicObject GenerateIfcTransformerTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            string firstToken = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(firstToken);

            // The type name is stepped over so the next token is treated as the attribute list.
            if (typeStr == "IFCTRANSFORMERTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference index of zero or more yields a placeholder carrying only the
                    // index.
                    return new IfcTransformerType(new IFCObjectReference(referenceIndex));
                }
            }


            // When this token is not a list, null is returned and position is not advanced.
            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) { return null; }

            IfcTransformerType retStruct = new IfcTransformerType(index);
            position++;
            int count = 0;
            // Attributes are read from the list's children starting at 0, separate from the outer
            // position, which already points past the list.
            retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
            return retStruct;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int referIndex = 0;

                    // Only a reference placeholder is looked up; an enumeration already parsed in
                    // place is kept.
                    if (PredefinedType != null && PredefinedType.IsReference())
            {
                referIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referIndex))
                {
                    // Non-select references take the dictionary object cast to the enum type,
                    // which gives null if the entry has another type; select-type references build
                    // a new instance with that index and resolve it.
                    if(!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[referIndex] as IfcTransformerTypeEnum;
                    }
                    else 
                    {
                        PredefinedType = new IfcTransformerTypeEnum(referIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index that is not in the dictionary clears PredefinedType to null.
                    PredefinedType = null;
                }
            }
                    
            
        }
        
    }
}
