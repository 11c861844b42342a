/*
 * Parses an IFC structured dimension callout. The type adds no attributes beyond those
 * IfcDraughtingCallout reads. The static generator yields either a reference stub or a full
 * instance, and ResolveReferences only hands the dictionary to the base.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcStructuredDimensionCallout : IfcDraughtingCallout
    {
        public IfcStructuredDimensionCallout(int index = -1) : base(index){}

        public IfcStructuredDimensionCallout(IFCObjectReference objectReference) : base(objectReference){}

        /// <summary>
        /// No attributes of its own, so position ends wherever the base parse leaves it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
		
		
		/// <summary>
        /// Generates an instance of IfcStructuredDimensionCallout and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuredDimensionCalloutFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // At the end of the list the method returns null. An optional token is consumed and
            // also yields null.
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string tokenEntityType = IFCDataTransformation.GetType(token);

            // A matching type name is consumed, and its attribute list must follow. A non-negative
            // reference index gives a stub with no attributes. Any other token is tried as the
            // attribute list itself.
            if (tokenEntityType == "IFCSTRUCTUREDDIMENSIONCALLOUT")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuredDimensionCallout(new IFCObjectReference(referenceIndex));
                }
            }


            // A token that is not a list returns null without moving position.
            IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
            if (eTList == null) { return null; }

			IfcStructuredDimensionCallout entity = new IfcStructuredDimensionCallout(index);
            position++;
			// The children are read with a fresh cursor, while position skips the list as one
			// token.
			int tokenPosition = 0;
			entity.GenerateMembersFromEntityTokens(eTList.Children, ref tokenPosition);

            return entity;
        }

		
		/// <summary>
		/// There are no references of its own, so only the base resolves anything.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

			base.ResolveReferences(objectDictionary);	
		}
			
    }
}
