/*
 * Reads a building entity's own three attributes from parsed IFC tokens, and later resolves any of
 * them that were parsed as references. The static factory returns one of three things: null for an
 * omitted token, a reference-only placeholder for a token such as #20, or a new instance. A new
 * instance is filled by GenerateMembersFromEntityTokens from the nested attribute list.
 * ResolveReferences must run after every object is in the index-to-object dictionary, and it
 * resolves the base class before the three properties.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcBuilding : IfcSpatialStructureElement
    {
        public IfcBuilding(Int32 index = -1) : base(index)
        {
        }

        public IfcBuilding(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public IfcLengthMeasure ElevationOfRefHeight { get; set; }
        public IfcLengthMeasure ElevationOfTerrain { get; set; }
        public IfcPostalAddress BuildingAddress { get; set; }


        /// <summary>
        /// Generate members of IfcBuilding class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Each generator consumes its tokens and advances position, and an omitted value
            // leaves the property null. The three reads must keep this order, because the values
            // follow the base-class attributes in token sequence.
            ElevationOfRefHeight = (IfcLengthMeasure) IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
            ElevationOfTerrain = (IfcLengthMeasure) IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
            BuildingAddress = (IfcPostalAddress) IfcPostalAddress.GenerateIfcPostalAddressFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate IfcBuilding object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBuildingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
        {
            // input arguments check
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An omitted value consumes just its own token and gives null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var buffer = entityTokens[position].EntityTokenBuffer;
            var className = IFCDataTransformation.GetType(buffer);

            // The type name is followed by the attribute list, so only the name token is skipped
            // here.
            if (className == "IFCBUILDING")
            {
                position++;
            }
            // for 'ifcObject = #20' situation
            else
            {
                // A reference token yields a placeholder with its index. A negative index means
                // the token is not a reference, so execution falls through to treat the current
                // token as the list.
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // should always have a valid reference index
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcBuilding(new IFCObjectReference(referenceIndex));
                }
            }

            // This point is reached after a type-name match, or on the fallthrough. Anything other
            // than a token list gives null, and on the fallthrough path position has not moved.
            var structList = entityTokens[position] as IFCEntityTokenList;
            if (structList == null)
            {
                return null;
            }

            // The nested list is parsed from its own index 0, while the outer position moves one
            // step past the list.
            var obj = new IfcBuilding(index);
            position++;
            var start = 0;
            obj.GenerateMembersFromEntityTokens(structList.Children, ref start);
            return obj;
        }

        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary)
        {
            // input arguments check
            if (objectDictionary == null)
            {
                return;
            }

            // resolve base class first
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
            // A property is resolved only if it is a placeholder reference. A plain type takes the
            // stored object, which is null if that object is not an IfcLengthMeasure. A select
            // type gets a fresh instance from the index, which resolves its own references. An
            // index absent from the dictionary clears the property.
            if (ElevationOfRefHeight != null && ElevationOfRefHeight.IsReference())
            {
                referenceIndex = ElevationOfRefHeight.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ElevationOfRefHeight.IsSelectType())
                    {
                        ElevationOfRefHeight = objectDictionary[referenceIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        ElevationOfRefHeight = new IfcLengthMeasure(referenceIndex);
                        ElevationOfRefHeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ElevationOfRefHeight = null;
                }
            }

            // This uses the same lookup as the reference height, and each elevation is resolved
            // independently of the other.
            if (ElevationOfTerrain != null && ElevationOfTerrain.IsReference())
            {
                referenceIndex = ElevationOfTerrain.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ElevationOfTerrain.IsSelectType())
                    {
                        ElevationOfTerrain = objectDictionary[referenceIndex] as IfcLengthMeasure;
                    }
                    else
                    {
                        ElevationOfTerrain = new IfcLengthMeasure(referenceIndex);
                        ElevationOfTerrain.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ElevationOfTerrain = null;
                }
            }

            // The address follows the same rules, with IfcPostalAddress as the expected type.
            if (BuildingAddress != null && BuildingAddress.IsReference())
            {
                referenceIndex = BuildingAddress.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!BuildingAddress.IsSelectType())
                    {
                        BuildingAddress = objectDictionary[referenceIndex] as IfcPostalAddress;
                    }
                    else
                    {
                        BuildingAddress = new IfcPostalAddress(referenceIndex);
                        BuildingAddress.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    BuildingAddress = null;
                }
            }
        }
    }
}
