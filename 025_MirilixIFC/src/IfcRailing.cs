namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// Railings consist of a bar (or tube or similar elongated element) supported on posts, balusters, consoles or similar supporting elements. ifcrailingtype may 
    /// also be applied to structural purposes, such as e.g. balustrades.
    /// </summary>
    public class IfcRailing : IfcBuildingElement
    {
        public IfcRailing(int index = -1)
            : base(index) { }

        public IfcRailing(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// An identification of a predefined particular type of railing that is further specified by the PredefinedType attribute.
        /// </summary>
        public IfcRailingTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// The predefined type is the last attribute, read after all the base attributes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // An optional token gives null here, so PredefinedType can be null after parsing.
            PredefinedType = (IfcRailingTypeEnum)IfcRailingTypeEnum.GenerateIfcRailingTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Null or end of input returns null with position unchanged. An optional token is consumed
        /// and yields null, a reference gives a placeholder, and a keyword or bare list is parsed.
        /// </summary>
        public static IFCBasicObject GenerateIfcRailingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (typeString == "IFCRAILING")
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
                    // This placeholder carries only the reference index until ResolveReferences
                    // runs.
                    return new IfcRailing(new IFCObjectReference(refIndex));
                }            
            }

            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcRailing IfcRailingObj = new IfcRailing(index);

            // Position moves past the attribute list, and the children are parsed with their own
            // index starting at zero.
            position++;
            int childPos = 0;
            IfcRailingObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcRailingObj;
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

            // Base references are resolved before the predefined type.
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                refIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (PredefinedType.IsSelectType() == false)
                    {
                        // A non-select enum is replaced by the parsed object under that index, or
                        // by null if its type differs.
                        PredefinedType = objectDictionary[refIndex] as IfcRailingTypeEnum;
                    }
                    else
                    {
                        // A select type is rebuilt as a new enum object, which then resolves
                        // itself.
                        PredefinedType = new IfcRailingTypeEnum(refIndex);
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
