/*
 * Parses an IFC surface, a geometric representation item with no attributes beyond those of its
 * base. The static generator returns a reference stub or a new instance filled from the following
 * token list, and ResolveReferences only calls the base.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcSurface : IfcGeometricRepresentationItem
    {
        public IfcSurface(int index = -1) : base(index){}

        public IfcSurface(IFCObjectReference objectReference) : base(objectReference){}

        /// <summary>
        /// No attributes of its own, so position ends where the base parse leaves it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
		
		
		/// <summary>
        /// Generates an instance of IfcSurface and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // reference index gives a stub. Any other token is tried as the list itself.
            if (tokenEntityType == "IFCSURFACE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSurface(new IFCObjectReference(referenceIndex));
                }
            }


            // A token that is not a list returns null and leaves position unchanged.
            IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
            if (eTList == null) { return null; }

			IfcSurface entity = new IfcSurface(index);
            position++;
			// The children are read with their own cursor, and position moves past the list as one
			// token.
			int tokenPosition = 0;
			entity.GenerateMembersFromEntityTokens(eTList.Children, ref tokenPosition);

            return entity;
        }

		
		/// <summary>
		/// Only the base has references to resolve.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

			base.ResolveReferences(objectDictionary);	
		}
			
    }
}
