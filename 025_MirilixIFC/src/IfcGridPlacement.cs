/*
 * Parses a placement defined by two virtual grid intersections, location first and then reference
 * direction, after the attributes of IfcObjectPlacement, and later resolves any that are
 * references. The generator steps over an optional marker and returns null, returns an unresolved
 * wrapper for a reference token, and otherwise reads an attribute list, optionally preceded by its
 * type name, with a fresh cursor. ResolveReferences applies the same rule to each intersection:
 * look up the key, rebuild select types, cast other entries, and set the field to null when the
 * key is missing.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcGridPlacement : IfcObjectPlacement
    {
        public IfcGridPlacement(int index = -1) : base(index) { }
        public IfcGridPlacement(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcVirtualGridIntersection PlacementLocation { get; set; }
        public IfcVirtualGridIntersection PlacementRefDirection { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base attributes are read first, which leaves position on the location.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PlacementLocation = IfcVirtualGridIntersection.GenerateIfcVirtualGridIntersectionFromEntityTokenList(entityTokens, ref position) as IfcVirtualGridIntersection;
            // The second read starts where the first ended. An optional marker for the location
            // consumes exactly one token, so the direction still reads its own.
            PlacementRefDirection = IfcVirtualGridIntersection.GenerateIfcVirtualGridIntersectionFromEntityTokenList(entityTokens, ref position) as IfcVirtualGridIntersection;
        }

        public static IFCBasicObject GenerateIfcGridPlacementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            // In typed form the name token is consumed, and the attribute list must come next.
            if (type == "IFCGRIDPLACEMENT") // type
            {
                ++position;
                
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)  // continue reference
                {
                    ++position;
                    return new IfcGridPlacement(new IFCObjectReference(referenceIndex));
                }
                
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list returns null; when no type name came first, position is
            // left unmoved.
            if (entityTokenList == null)
                return null;

            IfcGridPlacement ifcGridPlacement = new IfcGridPlacement(index);
            // The outer position skips the list as one token; the attributes are read with pos
            // from 0.
            ++position;

            int pos = 0;
            ifcGridPlacement.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
            return ifcGridPlacement;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // referenced PlacementLocation
            if (PlacementLocation != null && PlacementLocation.IsReference())
            {
                referenceIndex = PlacementLocation.ObjectReference.ReferenceIndex;
                // A reference whose key is missing sets the location to null.
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PlacementLocation.IsSelectType())
                        PlacementLocation = objectDictionary[referenceIndex] as IfcVirtualGridIntersection;
                    else
                    {
                        // A select-type reference gets a new intersection built from the index,
                        // which then resolves its own members.
                        PlacementLocation = new IfcVirtualGridIntersection(referenceIndex);
                        PlacementLocation.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PlacementLocation = null;
            }
            
            // referenced PlacementRefDirection
            if (PlacementRefDirection != null && PlacementRefDirection.IsReference())
            {
                referenceIndex = PlacementRefDirection.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // The direction follows the same rule; a dictionary entry of another type
                    // becomes null through the as cast.
                    if (!PlacementRefDirection.IsSelectType())
                        PlacementRefDirection = objectDictionary[referenceIndex] as IfcVirtualGridIntersection;
                    else
                    {
                        PlacementRefDirection = new IfcVirtualGridIntersection(referenceIndex);
                        PlacementRefDirection.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PlacementRefDirection = null;
            }
        }
    }
}
