namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// A Ramp is a sloping access device for pedestrian and/or vehicular traffic between two levels (or lower level and upper level of a single storey).
    /// </summary>
    public class IfcRamp : IfcBuildingElement
    {
        public IfcRamp(int index = -1)
            : base(index) { }

        public IfcRamp(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// An identification of a predefined overall shape type for the ramp that is further specified by the PredefinedType attribute
        /// </summary>
        public IfcRampTypeEnum ShapeType { get ; set ; }

        /// <summary>
        /// The shape type is read after all the base attributes, at the shared position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // This is parsed as a ramp type enum; an optional token leaves ShapeType null.
            ShapeType = (IfcRampTypeEnum)IfcRampTypeEnum.GenerateIfcRampTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Null or end of input returns null with position unchanged. An optional token yields
        /// null, a reference yields a placeholder, and a keyword or bare list yields a filled ramp.
        /// </summary>
        public static IFCBasicObject GenerateIfcRampFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (typeString == "IFCRAMP")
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
                    // Only the index is stored; the ramp object is linked in ResolveReferences.
                    return new IfcRamp(new IFCObjectReference(refIndex));
                }            
            }

            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcRamp IfcRampObj = new IfcRamp(index);

            // Position moves past the list, and the members are read from its children starting at
            // zero.
            position++;
            int childPos = 0;
            IfcRampObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcRampObj;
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

            // Base references are resolved before ShapeType.
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            if (ShapeType != null && ShapeType.IsReference())
            {
                refIndex = ShapeType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (ShapeType.IsSelectType() == false)
                    {
                        // If the stored object is not a ramp type enum, the cast leaves ShapeType
                        // null.
                        ShapeType = objectDictionary[refIndex] as IfcRampTypeEnum;
                    }
                    else
                    {
                        // A select value is rebuilt and resolves its own contents.
                        ShapeType = new IfcRampTypeEnum(refIndex);
                        ShapeType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index that is not in the dictionary clears ShapeType.
                    ShapeType = null;
                }
            }
        }
    }

}
