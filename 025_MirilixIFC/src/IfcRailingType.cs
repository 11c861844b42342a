namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// The IfcRailingType defines a standardized (and reusable) set of predefined attributes, property definitions (Property Sets) and optionally shape
    /// and material representation information, that are applied to occurrences of type IfcRailing. It may be applied to structural purposes, e.g. balustrades.
    /// </summary>
    public class IfcRailingType : IfcBuildingElementType
    {
        public IfcRailingType(int index = -1)
          : base(index) { }

        public IfcRailingType(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// Identifies the predefined types of a railing element from which the type required may be set by reference.
        /// </summary>
        public IfcRailingTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// Base type attributes come first; the predefined type is the next token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // An optional token yields null, so callers must handle a null PredefinedType.
            PredefinedType = (IfcRailingTypeEnum)IfcRailingTypeEnum.GenerateIfcRailingTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Null or end of input returns null with position unchanged. Optional tokens are consumed
        /// and give null, references give placeholders, and lists give filled objects.
        /// </summary>
        public static IFCBasicObject GenerateIfcRailingTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // The keyword only tags the record; the attributes are in the list that follows.
            if (typeString == "IFCRAILINGTYPE")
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
                    // Only the index is kept; linking happens in ResolveReferences.
                    return new IfcRailingType(new IFCObjectReference(refIndex));
                }            
            }

            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcRailingType IfcRailingTypeObj = new IfcRailingType(index);

            // Position moves past the list, and the children are read from their own index
            // starting at zero.
            position++;
            int childPos = 0;
            IfcRailingTypeObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcRailingTypeObj;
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

            // The base type references are resolved first, matching the parse order.
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                refIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (PredefinedType.IsSelectType() == false)
                    {
                        // The "as" cast leaves null when the stored object is not a railing type
                        // enum.
                        PredefinedType = objectDictionary[refIndex] as IfcRailingTypeEnum;
                    }
                    else
                    {
                        // A select value is wrapped again and resolved against the same
                        // dictionary.
                        PredefinedType = new IfcRailingTypeEnum(refIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference that cannot be resolved leaves the predefined type null.
                    PredefinedType = null;
                }
            }
        }
    }

}
