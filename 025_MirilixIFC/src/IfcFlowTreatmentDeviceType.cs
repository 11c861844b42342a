namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;
    
    /// <summary>
    /// 
    ///  The IfcFlowTreatmentDeviceType defines a type object that is a common property assignment to occurrences of the IfcFlowTreatmentDevice whether by type or across types.
    ///  
    ///  HISTORY New entity in the IFC1.0.
    /// </summary>
    public class IfcFlowTreatmentDeviceType : IfcDistributionFlowElementType
    {
        /// <summary>
        /// The empty constructor.
        /// </summary>
        public IfcFlowTreatmentDeviceType(int index = -1) : base(index) { }
        
        /// <summary>
        /// The constructor with model object reference.
        /// </summary>
        public IfcFlowTreatmentDeviceType(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// This method generates the members for the type object from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token lists to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // Entity token list must not be null.
            if (entityTokens == null)
            {
                // This type adds no attributes of its own, so all parsing is left to the base
                // class.
                return;
            }
            
            // Invoke the base method.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);            
        }

        /// <summary>
        /// This method generates an object data from a given entity token list.
        /// </summary> 
        /// <param name="entityTokens">The entity token list to populate the object with data.</param>
        /// <param name="position">The number of entity tokens that have been transferred.</param>
        /// <param name="index">The index of the object data that to be generated.</param>
        /// <returns>A new object generated.</returns>
        public static IFCBasicObject GenerateIfcFlowTreatmentDeviceTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or a position past the end yields null without moving the position, so
            // the caller's cursor stays where it was.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token means the attribute was left unset; it is consumed so the next
            // attribute starts at the right place.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var entityToken = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityToken);
            // A matching type name is followed by a token list holding the attributes, so the
            // cursor steps past the name first.
            if (typeName == "IFCFLOWTREATMENTDEVICETYPE")
            {
                position++;
            }
            else
            {
                // Get the reference number.
                var referenceNumber = IFCDataTransformation.GetReferenceIndex(entityToken);
                // A non-negative reference index stands for a record defined elsewhere; only a
                // placeholder is returned, and it is replaced during ResolveReferences.
                if (referenceNumber >= 0)
                {
                    position++;                                                                              
                    return new IfcFlowTreatmentDeviceType(new IFCObjectReference(referenceNumber));
                }
            }

            // Get the complex entity token list.
            var entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // If no token list follows, null is returned, and the position has already moved past
            // a matching type name.
            if (entityTokenList == null)
            {
                return null;
            }

            // Create the base object.
            var basicObj = new IfcFlowTreatmentDeviceType(index);

            // Go to the next position.
            position++;

            // Fill the inner member.
            var nums = 0;
            // The children are read from their own counter starting at zero, so the outer position
            // moves by exactly one token for the whole list.
            basicObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nums);
            return basicObj;
        }

        /// <summary>
        /// This method resolves the references for the members.
        /// </summary>
        /// <param name="objectDictionary">The models containing all objects with reference number as the key.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // The model must not be null.
            if (objectDictionary == null)
            {
                // Nothing is resolved here; all references live in the base members.
                return; 
            }

            // Invode the base method.
            base.ResolveReferences(objectDictionary);           
        }
    }
}
