/*
 * Parses an IFC subcontract resource, a construction resource with two more attributes: an
 * actor-select value and a text. GenerateMembersFromEntityTokens reads the base attributes, then
 * SubContractor, then JobDescription, through one shared position. The static generator returns a
 * reference stub or an instance filled from the attribute list. ResolveReferences replaces each
 * reference attribute with the dictionary object carrying its index, after the base has resolved
 * its own.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcSubContractResource : IfcConstructionResource
    {
        public IfcSubContractResource(int index = -1) : base(index){}

        public IfcSubContractResource(IFCObjectReference objectReference) : base(objectReference){}
			
		public IfcActorSelect SubContractor
        {
            get;
            set;
        } 
			
		public IfcText JobDescription
        {
            get;
            set;
        } 
		

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
			
			// The base attributes must be consumed first. Each generator moves position past its
			// token, so SubContractor and JobDescription must keep this order.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			SubContractor = (IfcActorSelect)IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position);
			
			JobDescription = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
        }
		
		
		/// <summary>
        /// Generates an instance of IfcSubContractResource and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcSubContractResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (tokenEntityType == "IFCSUBCONTRACTRESOURCE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSubContractResource(new IFCObjectReference(referenceIndex));
                }
            }


            // A token that is not a list returns null without moving position.
            IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
            if (eTList == null) { return null; }

			IfcSubContractResource entity = new IfcSubContractResource(index);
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
        
			
            // For a type that is not a select, the dictionary object is cast with as, so a
            // mismatched type gives null. A select type is rebuilt from the index and resolved
            // against the same dictionary. A missing index sets the attribute to null.
            if (SubContractor != null && SubContractor.IsReference()) 
            {
                entityIndex = SubContractor.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(entityIndex))
                {
                    if (!SubContractor.IsSelectType())
                        SubContractor = objectDictionary[entityIndex] as IfcActorSelect;
                    else
                    {
                        SubContractor = new IfcActorSelect(entityIndex);
                        SubContractor.ResolveReferences(objectDictionary);
                    }
                }
                else
                    SubContractor = null;
            
            }
			
			
            // Same lookup as for SubContractor, reusing entityIndex.
            if (JobDescription != null && JobDescription.IsReference()) 
            {
                entityIndex = JobDescription.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(entityIndex))
                {
                    if (!JobDescription.IsSelectType())
                        JobDescription = objectDictionary[entityIndex] as IfcText;
                    else
                    {
                        JobDescription = new IfcText(entityIndex);
                        JobDescription.ResolveReferences(objectDictionary);
                    }
                }
                else
                    JobDescription = null;
            
            }
			
		}
			
    }
}
