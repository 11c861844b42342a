namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// 
    ///  NOTE The IfcFooting should be used for footing elements that carry the loads from the building structure to underlying materials such as a soil stratum or to a foundation. It could be used to record ground works or geological structures.
    ///  
    ///  HISTORY New entity in IFC2x.
    /// </summary>
    public class IfcFooting : IfcBuildingElement
    {
        /// <summary>
        /// The empty constructor.
        /// </summary>
        public IfcFooting(int index = -1) : base(index) { }

        /// <summary>
        /// The constructor with model object reference.
        /// </summary>
        public IfcFooting(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The predefined type of the footing.
        /// </summary>
        public IfcFootingTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// This method generates the members of the object from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Do not go on if the entity token list is null
            if (entityTokens == null)
            {
                return;
            }

            // Invoke the base method.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Generate members.
            this.PredefinedType = (IfcFootingTypeEnum)IfcFootingTypeEnum.GenerateIfcFootingTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// This method generates an object data from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        /// <param name="index">The index of the object data that to be generated.</param>
        /// <returns>A new object generated.</returns>
        public static IFCBasicObject GenerateIfcFootingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or a position past the end yields null without moving the position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token is consumed so the following attributes stay aligned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var entityToken = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityToken);
            if (typeName == "IFCFOOTING")
            {
                position++;
            }
            else
            {
                // Get the reference number.
                var referenceNumber = IFCDataTransformation.GetReferenceIndex(entityToken);
                // A reference gives a placeholder that is replaced during ResolveReferences.
                if (referenceNumber >= 0)
                {
                    position++;
                    return new IfcFooting(new IFCObjectReference(referenceNumber));
                }
            }

            // Get the complex entity token list.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned when no attribute list follows, even after the type name was
            // consumed.
            if (entityTokenList == null)
            {
                return null;
            }

            // Create the base object.
            var basicObj = new IfcFooting(index);

            // Go to the next position.
            position++;

            // Fill the inner member.
            var nums = 0;
            // A fresh counter reads the children, so the outer position advances by one for the
            // whole list.
            basicObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nums);
            return basicObj;
        }

        /// <summary>
        /// This method resolves the references for the members.
        /// </summary>
        /// <param name="objectDictionary">The models containing all objects with reference number as the key.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            // Invode the base method.
            base.ResolveReferences(objectDictionary);

            // Resolve the references for each field.
            int refNum = 0;
            // A found reference is replaced by the stored object, a select type is rebuilt and
            // resolved in turn, and an unknown index clears the type to null.
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                refNum = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refNum))
                {
                    if (!this.PredefinedType.IsSelectType())
                    {
                        // A stored object of another type becomes null through "as".
                        this.PredefinedType = objectDictionary[refNum] as IfcFootingTypeEnum;
                    }
                    else
                    {
                        this.PredefinedType = new IfcFootingTypeEnum(refNum);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.PredefinedType = null;
                }
            }
        }
    }
}
