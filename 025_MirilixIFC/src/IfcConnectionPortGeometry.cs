/*
 * Reads a port connection described by a placement at each connected element and a profile for the
 * port. GenerateMembersFromEntityTokens reads the base attributes, then the relating placement,
 * the related placement and the profile, in that order on one shared cursor. The static factory
 * gives null for an optional marker, a placeholder for a bare reference, and a populated object
 * only when an inline attribute list follows. ResolveReferences then replaces each of the three
 * members that is still a reference with its dictionary entry, or clears it if the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcConnectionPortGeometry : IfcConnectionGeometry
    {
        #region IfcConnectionPortGeometry

        #region Constructor

        public IfcConnectionPortGeometry(int index = -1) : base(index)
        {
        }

        public IfcConnectionPortGeometry(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        #region Members

        public IfcAxis2Placement LocationAtRelatingElement { get; set; }

        public IfcAxis2Placement LocationAtRelatedElement { get; set; }

        public IfcProfileDef ProfileOfPort { get; set; }

        #endregion

        #region Implements
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base attributes come first in the token list, so they must be consumed before
            // the placements.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The three members are read from consecutive tokens, and each call advances position
			// past what it used.
			LocationAtRelatingElement = (IfcAxis2Placement)IfcAxis2Placement.GenerateIfcAxis2PlacementFromEntityTokenList(entityTokens, ref position, -1);
			LocationAtRelatedElement = (IfcAxis2Placement)IfcAxis2Placement.GenerateIfcAxis2PlacementFromEntityTokenList(entityTokens, ref position, -1);
			// The profile is the last attribute; any tokens after it are not read here.
			ProfileOfPort = (IfcProfileDef)IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(entityTokens, ref position, -1);
        }

        public static Base.IFCBasicObject GenerateIfcConnectionPortGeometryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
			// An optional marker is consumed and yields null, without checking what type was
			// expected.
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}
     
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);
			if (type == "IFCCONNECTIONPORTGEOMETRY")
			{
				++position;
			}
			else
			{
				// Any token other than this type name is tried as a reference. A non-negative
				// index gives a placeholder whose three members are all null.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcConnectionPortGeometry(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
				}						
			}

			// If the current token is not a token list, null is returned.
			IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
			if(entityTokenList == null)
				return null;
			IfcConnectionPortGeometry ifcConnectionPortGeometry = new IfcConnectionPortGeometry(index);
			++position;
			// The child list is parsed from its first element with a separate counter, because the
			// outer position was already advanced past the list.
			int position1 = 0;
			ifcConnectionPortGeometry.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position1);
			return ifcConnectionPortGeometry;
        }

        public override void ResolveReferences(Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Inherited members are resolved before the three port members.
            base.ResolveReferences(objectDictionary);

			int key = 0;
			// Only a member that is still a reference is looked up; an inline placement is kept
			// unchanged.
			if(LocationAtRelatingElement != null && LocationAtRelatingElement.IsReference())
			{
				key = LocationAtRelatingElement.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!LocationAtRelatingElement.IsSelectType())
					{
 					    // For a non-select type, the dictionary entry replaces the placeholder. An
 					    // entry of another type becomes null through the as-cast.
 					    LocationAtRelatingElement = objectDictionary[key] as IfcAxis2Placement;
					}
					else
					{
						// For a select type, a new IfcAxis2Placement is built from the key and
						// resolves its own references against the same dictionary.
						LocationAtRelatingElement = new IfcAxis2Placement(key);
						LocationAtRelatingElement.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					LocationAtRelatingElement = null;
				}
			}			
			if(LocationAtRelatedElement != null && LocationAtRelatedElement.IsReference())
			{
				key = LocationAtRelatedElement.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!LocationAtRelatedElement.IsSelectType())
					{
 					    LocationAtRelatedElement = objectDictionary[key] as IfcAxis2Placement;
					}
					else
					{
						LocationAtRelatedElement = new IfcAxis2Placement(key);
						LocationAtRelatedElement.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					LocationAtRelatedElement = null;
				}
			}			
			// The profile follows the same three outcomes: dictionary entry, new self-resolving
			// wrapper, or null when the key is missing.
			if(ProfileOfPort != null && ProfileOfPort.IsReference())
			{
				key = ProfileOfPort.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(key))
				{
					if(!ProfileOfPort.IsSelectType())
					{
 					    ProfileOfPort = objectDictionary[key] as IfcProfileDef;
					}
					else
					{
						ProfileOfPort = new IfcProfileDef(key);
						ProfileOfPort.ResolveReferences(objectDictionary);						
					}
				}
				else
				{
					ProfileOfPort = null;
				}
			}			
        }
        #endregion

        #endregion


    }
}
