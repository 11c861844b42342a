/*
 * Reads a connection described by two surfaces, one on the relating element and one on the related
 * element. The static factory turns an optional marker into null, a bare reference into a
 * placeholder, and an inline attribute list into an instance whose members are parsed from the
 * list's children. GenerateMembersFromEntityTokens reads the base attributes and then both
 * surfaces from consecutive tokens. Parsing and resolution are separate passes: ResolveReferences
 * must be called after every object is parsed, so that reference keys can be found in the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcConnectionSurfaceGeometry : IfcConnectionGeometry
    {
        #region IfcConnectionSurfaceGeometry

        #region Constructor

        public IfcConnectionSurfaceGeometry(int index = -1) : base(index)
        {
        }

        public IfcConnectionSurfaceGeometry(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region Members

        public IfcSurfaceOrFaceSurface SurfaceOnRelatingElement { get; set; }

        public IfcSurfaceOrFaceSurface SurfaceOnRelatedElement { get; set; }

        #endregion

        #region Implements
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base consumes its attributes first; the surfaces are taken from the positions
            // that follow.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Relating before related: the two surfaces occupy consecutive positions in this
			// order.
			SurfaceOnRelatingElement = (IfcSurfaceOrFaceSurface)IfcSurfaceOrFaceSurface.GenerateIfcSurfaceOrFaceSurfaceFromEntityTokenList(entityTokens, ref position, -1);
			SurfaceOnRelatedElement = (IfcSurfaceOrFaceSurface)IfcSurfaceOrFaceSurface.GenerateIfcSurfaceOrFaceSurfaceFromEntityTokenList(entityTokens, ref position, -1);
        }

        public static Base.IFCBasicObject GenerateIfcConnectionSurfaceGeometryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
			// The optional token is skipped so the enclosing parse stays aligned, and null is
			// returned.
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}
     
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);
			if (type == "IFCCONNECTIONSURFACEGEOMETRY")
			{
				++position;
			}
			else
			{
				// The token is neither this type name nor consumed yet. A non-negative reference
				// index becomes a placeholder whose surfaces are null until resolved.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcConnectionSurfaceGeometry(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
				}						
			}

			// Without a token list at the cursor, there is nothing to parse and null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if(entityTokenList == null)
				return null;
			IfcConnectionSurfaceGeometry ifcConnectionSurfaceGeometry = new IfcConnectionSurfaceGeometry(index);
			++position;
			// The surfaces are located relative to the child list, so its cursor starts at 0.
			int position1 = 0;
			ifcConnectionSurfaceGeometry.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position1);
			return ifcConnectionSurfaceGeometry;
        }

        public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Inherited members are resolved before the two surfaces.
            base.ResolveReferences(objectDictionary);

			int key = 0;
			// Surfaces that were parsed inline are not references and are skipped.
			if(SurfaceOnRelatingElement != null && SurfaceOnRelatingElement.IsReference())
			{
				key = SurfaceOnRelatingElement.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!SurfaceOnRelatingElement.IsSelectType())
					{
 					    // The entry replaces the placeholder for a non-select type. The as-cast
 					    // yields null if the entry is not an IfcSurfaceOrFaceSurface.
 					    SurfaceOnRelatingElement = objectDictionary[key] as IfcSurfaceOrFaceSurface;
					}
					else
					{
						// For a select type, the key is wrapped in a new object, which then
						// resolves its own references.
						SurfaceOnRelatingElement = new IfcSurfaceOrFaceSurface(key);
						SurfaceOnRelatingElement.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					// A missing key clears the surface.
					SurfaceOnRelatingElement = null;
				}
			}			
			if(SurfaceOnRelatedElement != null && SurfaceOnRelatedElement.IsReference())
			{
				key = SurfaceOnRelatedElement.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!SurfaceOnRelatedElement.IsSelectType())
					{
 					    SurfaceOnRelatedElement = objectDictionary[key] as IfcSurfaceOrFaceSurface;
					}
					else
					{
						SurfaceOnRelatedElement = new IfcSurfaceOrFaceSurface(key);
						SurfaceOnRelatedElement.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					// As with the relating surface, an unresolved key leaves the member null.
					SurfaceOnRelatedElement = null;
				}
			}			
        }
        #endregion

        #endregion


    }
}
