/*
 * Extends the surface member parse with two trailing attributes: a list of positive lengths read
 * from a nested token list, and a shape aspect. The static generator follows the same pattern as
 * the base type: a reference becomes a stub, and a typed or bare list becomes a filled instance.
 * GenerateMembersFromEntityTokens lets the base consume its attributes first, so the list token
 * and the shape aspect are read from wherever the base leaves position. ResolveReferences resolves
 * the base attributes first, then each list element in place, then the shape aspect.
 */
namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;
	using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcStructuralSurfaceMemberVarying : IfcStructuralSurfaceMember
    {
        public IfcStructuralSurfaceMemberVarying(int index = -1) : base(index){}

        public IfcStructuralSurfaceMemberVarying(IFCObjectReference objectReference) : base(objectReference){}
			
		public List<IfcPositiveLengthMeasure> SubsequentThickness
        {
            get;
            set;
        } 
			
		public IfcShapeAspect VaryingThicknessLocation
        {
            get;
            set;
        } 
		

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			int i = 0;
			int cnt = 0;
			int j = 0;
			// SubsequentThickness is reset to a new list every time. If the token is not a list,
			// the property ends up empty rather than null, and the post-increment consumes that
			// token either way.
			SubsequentThickness = new List<IfcPositiveLengthMeasure>();
			var eTList = (entityTokens[position++] as IFCEntityTokenList);
			if (eTList != null && eTList.Children != null)
            {
				i = 0;
				j = 0;
				cnt = eTList.Children.Count();
				// Each element generator advances i, while j caps the loop at cnt passes so a call
				// that leaves i unchanged cannot loop forever. For example, three children give
				// cnt 3 and at most three calls, ending early once i reaches 3. A null result is
				// still added, so list slots follow the child order.
				while (j++ < cnt && i < cnt)
				{
	                IfcPositiveLengthMeasure obj = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(eTList.Children, ref i);
	                SubsequentThickness.Add(obj);
				}
            }			
				
			// Read from the outer token list, after the list token has already been consumed.
			VaryingThicknessLocation = (IfcShapeAspect)IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList(entityTokens, ref position);
        }
		
		
		/// <summary>
        /// Generates an instance of IfcStructuralSurfaceMemberVarying and returns it as an IFCBasicObject
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuralSurfaceMemberVaryingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // A matching type name is consumed and the attribute list must follow. A non-negative
            // reference index gives a stub. Any other token is tried as the list itself.
            if (tokenEntityType == "IFCSTRUCTURALSURFACEMEMBERVARYING")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStructuralSurfaceMemberVarying(new IFCObjectReference(referenceIndex));
                }
            }


            // A token that is not a list returns null without moving position.
            IFCEntityTokenList eTList = entityTokens[position] as IFCEntityTokenList;
            if (eTList == null) { return null; }

			IfcStructuralSurfaceMemberVarying entity = new IfcStructuralSurfaceMemberVarying(index);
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
        
			
            // Each reference element is replaced at the same index through RemoveAt and Insert, so
            // order and count stay the same. An index missing from the dictionary leaves null in
            // that slot. Example: [ref 5, ref 9] with only 5 in the dictionary becomes [object 5,
            // null].
            if (SubsequentThickness != null)
            {
                // i fixes the count for the loop. This holds because each replacement keeps the
                // count unchanged.
                for (int i = SubsequentThickness.Count, j = 0; j < i; j++)
                {
                    if (SubsequentThickness[j] != null && SubsequentThickness[j].IsReference())
                    {
                        entityIndex = SubsequentThickness[j].ObjectReference.ReferenceIndex;
                        IfcPositiveLengthMeasure entitySelect = null;
                        if (objectDictionary.ContainsKey(entityIndex))
                        {
                            if (!SubsequentThickness[j].IsSelectType())
                                entitySelect = objectDictionary[entityIndex] as IfcPositiveLengthMeasure;
                            else
                            {
                                entitySelect = new IfcPositiveLengthMeasure(entityIndex);
                                entitySelect.ResolveReferences(objectDictionary);
                            }
                        }
                        
                        SubsequentThickness.RemoveAt(j);
                        SubsequentThickness.Insert(j, entitySelect);
                    }
                }
            }
			
            // Resolved like the single attributes: found by index, rebuilt for a select type, or
            // set to null when the index is missing.
            if (VaryingThicknessLocation != null && VaryingThicknessLocation.IsReference()) 
            {
                entityIndex = VaryingThicknessLocation.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(entityIndex))
                {
                    if (!VaryingThicknessLocation.IsSelectType())
                        VaryingThicknessLocation = objectDictionary[entityIndex] as IfcShapeAspect;
                    else
                    {
                        VaryingThicknessLocation = new IfcShapeAspect(entityIndex);
                        VaryingThicknessLocation.ResolveReferences(objectDictionary);
                    }
                }
                else
                    VaryingThicknessLocation = null;
            
            }
			
		}
			
    }
}
