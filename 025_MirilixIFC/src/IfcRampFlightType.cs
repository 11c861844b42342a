namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// The IfcRampFlightType defines a standardized (and reusable) set of predefined attributes, property definitions (Property Sets) and
    /// optionally shape and material representation information, that are applied to occurrences of type IfcRampFlight.
    /// </summary>
    public class IfcRampFlightType : IfcBuildingElementType
    {
        public IfcRampFlightType(int index = -1)
            : base(index) { }

        public IfcRampFlightType(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// Identifies the predefined types of a ramp flight element from which the type required may be set by reference.
        /// </summary>
        public IfcRampFlightTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// The base type attributes precede the predefined type in the record.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // An optional token yields null, so PredefinedType can remain null.
            PredefinedType = (IfcRampFlightTypeEnum)IfcRampFlightTypeEnum.GenerateIfcRampFlightTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Null or end of input returns null with position unchanged. An optional token is consumed
        /// and gives null, a reference gives a placeholder, and a keyword or bare list gives a
        /// filled type.
        /// </summary>
        public static IFCBasicObject GenerateIfcRampFlightTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                // this is an "OPTIONAL" STRING
                position++;
                return null;
            }

            string entityString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityString);

            if (typeString == "IFCRAMPFLIGHTTYPE")
            {
                position++;
            }
            else
            {
                // check if the identifier is a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityString);

                if (refIndex >= 0)
                {
                    position++;
                    // Only the index is kept here; linking waits for ResolveReferences.
                    return new IfcRampFlightType(new IFCObjectReference(refIndex));
                }            
            }

            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcRampFlightType IfcRampFlightTypeObj = new IfcRampFlightType(index);

            // Position moves past the list, and the children are read with their own index
            // starting at zero.
            position++;
            int childPos = 0;
            IfcRampFlightTypeObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcRampFlightTypeObj;
        }

 

        /// <summary>
        /// Resolve references.
        /// </summary>
        /// <param name="objectDictionary">Dictionary that maps object reference index to object.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            // Base references are resolved first, matching the parse order.
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                refIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (PredefinedType.IsSelectType() == false)
                    {
                        // The cast leaves null when the stored object is not a ramp flight type
                        // enum.
                        PredefinedType = objectDictionary[refIndex] as IfcRampFlightTypeEnum;
                    }
                    else
                    {
                        // A select value gets a new wrapper that resolves against the same
                        // dictionary.
                        PredefinedType = new IfcRampFlightTypeEnum(refIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears the predefined type.
                    PredefinedType = null;
                }
            }
        }
    }

}
