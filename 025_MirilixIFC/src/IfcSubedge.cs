/*
 * Parses an IFC subedge, an edge that adds one more edge attribute, ParentEdge.
 * GenerateMembersFromEntityTokens reads the base edge attributes first, then ParentEdge from the
 * same position. The static generator returns a reference stub or a filled instance.
 * ResolveReferences resolves the base edge first and then ParentEdge.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcSubedge : IfcEdge
    {
        public IfcSubedge(int index = -1) : base(index){}

        public IfcSubedge(IFCObjectReference objectReference) : base(objectReference){}
			
		public IfcEdge ParentEdge
        {
            get;
            set;
        } 
		

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
			
			// The base attributes must be consumed first, so ParentEdge is read from the token
			// that follows them.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			ParentEdge = (IfcEdge)IfcEdge.GenerateIfcEdgeFromEntityTokenList(entityTokens, ref position);
        }
		
		
		/// <summary>
        /// Generates an instance of IfcSubedge and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcSubedgeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (tokenEntityType == "IFCSUBEDGE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSubedge(new IFCObjectReference(referenceIndex));
                }
            }


            // A token that is not a list returns null without moving position.
            IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
            if (eTList == null) { return null; }

			IfcSubedge entity = new IfcSubedge(index);
            position++;
			int tokenPosition = 0;
			entity.GenerateMembersFromEntityTokens(eTList.Children, ref tokenPosition);

            return entity;
        }

		
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

			base.ResolveReferences(objectDictionary);	
			
			int entityIndex =0;
        
			
            // A reference becomes the dictionary object with that index, cast with as, so an
            // object that is not an IfcEdge gives null. A select type is rebuilt from the index
            // and resolved in turn. A missing index sets ParentEdge to null.
            if (ParentEdge != null && ParentEdge.IsReference()) 
            {
                entityIndex = ParentEdge.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(entityIndex))
                {
                    if (!ParentEdge.IsSelectType())
                        ParentEdge = objectDictionary[entityIndex] as IfcEdge;
                    else
                    {
                        ParentEdge = new IfcEdge(entityIndex);
                        ParentEdge.ResolveReferences(objectDictionary);
                    }
                }
                else
                    ParentEdge = null;
            
            }
			
		}
			
    }
}
