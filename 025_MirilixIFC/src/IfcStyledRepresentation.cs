/*
 * Parses an IFC styled representation, a style model with no attributes of its own beyond those
 * IfcStyleModel reads. The static generator returns a reference stub or a new instance filled from
 * the following attribute list, and ResolveReferences only hands on to the base.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcStyledRepresentation : IfcStyleModel
    {
        public IfcStyledRepresentation(int index = -1) : base(index){}

        public IfcStyledRepresentation(IFCObjectReference objectReference) : base(objectReference){}

        /// <summary>
        /// No attributes of its own, so the base parse decides where position ends.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
		
		
		/// <summary>
        /// Generates an instance of IfcStyledRepresentation and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcStyledRepresentationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // A matching type name is consumed, and the attribute list must follow. A non-negative
            // reference index gives a stub carrying only that index. Any other token is tried as
            // the list itself.
            if (tokenEntityType == "IFCSTYLEDREPRESENTATION")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStyledRepresentation(new IFCObjectReference(referenceIndex));
                }
            }


            // A token that is not a list returns null and leaves position where it was.
            IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
            if (eTList == null) { return null; }

			IfcStyledRepresentation entity = new IfcStyledRepresentation(index);
            position++;
			// The children are parsed with a fresh cursor, while position steps past the list as
			// one token.
			int tokenPosition = 0;
			entity.GenerateMembersFromEntityTokens(eTList.Children, ref tokenPosition);

            return entity;
        }

		
		/// <summary>
		/// References are resolved by the base chain only.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

			base.ResolveReferences(objectDictionary);	
		}
			
    }
}
