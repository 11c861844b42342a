/*
 * Parses an IFC structural surface member from a token list, then swaps its reference placeholders
 * for the real objects. The static generator looks at one token. A token with a non-negative
 * reference index becomes a stub that holds only that index. A matching type name, or a bare token
 * list, becomes a new instance whose attributes come from the list's children.
 * GenerateMembersFromEntityTokens lets the base class consume its attributes first, then reads
 * PredefinedType and Thickness. ResolveReferences needs a dictionary, keyed by index, that already
 * holds every parsed object.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcStructuralSurfaceMember : IfcStructuralMember
    {
        public IfcStructuralSurfaceMember(int index = -1) : base(index){}

        public IfcStructuralSurfaceMember(IFCObjectReference objectReference) : base(objectReference){}
			
		public IfcStructuralSurfaceTypeEnum PredefinedType
        {
            get;
            set;
        } 
			
		public IfcPositiveLengthMeasure Thickness
        {
            get;
            set;
        } 
		

        /// <summary>
        /// The shared position moves past each attribute as it is read. The base attributes must
        /// therefore be consumed before PredefinedType and Thickness, and swapping these calls
        /// would read the wrong tokens.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			PredefinedType = (IfcStructuralSurfaceTypeEnum)IfcStructuralSurfaceTypeEnum.GenerateIfcStructuralSurfaceTypeEnumFromEntityTokenList(entityTokens, ref position);
			
			Thickness = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }
		
		
		/// <summary>
        /// Generates an instance of IfcStructuralSurfaceMember and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuralSurfaceMemberFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // At the end of the list the method returns null. An optional token is skipped before
            // returning null, so the caller's position stays aligned with the next attribute.
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string tokenEntityType = IFCDataTransformation.GetType(token);

            // A matching type name is consumed, and its attribute list must come next. Otherwise a
            // token with a non-negative reference index becomes a stub. Any other token falls
            // through and is tried as the attribute list itself.
            if (tokenEntityType == "IFCSTRUCTURALSURFACEMEMBER")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralSurfaceMember(new IFCObjectReference(referenceIndex));
                }
            }


            // Only an entity token list can carry attributes. For any other token, null is
            // returned and position is left unchanged.
            IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
            if (eTList == null) { return null; }

			IfcStructuralSurfaceMember entity = new IfcStructuralSurfaceMember(index);
            position++;
			// The children are parsed with their own cursor starting at 0, while the outer
			// position moves past the whole list as a single token.
			int tokenPosition = 0;
			entity.GenerateMembersFromEntityTokens(eTList.Children, ref tokenPosition);

            return entity;
        }

		
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

			base.ResolveReferences(objectDictionary);	
			
			int entityIndex =0;
        
			
            // A reference is replaced by the dictionary object with that index. The cast uses as,
            // so an object of another type yields null. A select type instead gets a fresh
            // instance built from the index and resolved in turn. An index missing from the
            // dictionary sets the attribute to null.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                entityIndex = PredefinedType.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(entityIndex))
                {
                    if (!PredefinedType.IsSelectType())
                        PredefinedType = objectDictionary[entityIndex] as IfcStructuralSurfaceTypeEnum;
                    else
                    {
                        PredefinedType = new IfcStructuralSurfaceTypeEnum(entityIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PredefinedType = null;
            
            }
			
            // Same lookup as for PredefinedType, reusing entityIndex.
            if (Thickness != null && Thickness.IsReference())
            {
                entityIndex = Thickness.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(entityIndex))
                {
                    if (!Thickness.IsSelectType())
                        Thickness = objectDictionary[entityIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        Thickness = new IfcPositiveLengthMeasure(entityIndex);
                        Thickness.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Thickness = null;
            
            }
			
		}
			
    }
}
