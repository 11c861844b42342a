/*
 * Builds a single displacement load from entity tokens and later resolves its reference
 * placeholders. The generator yields null for an optional token, a placeholder for a reference, or
 * a filled instance when the IFCSTRUCTURALLOADSINGLEDISPLACEMENT name is followed by an attribute
 * list. GenerateMembersFromEntityTokens reads the inherited attributes, then three length values
 * and three plane angle values in that order, all through one ref position. ResolveReferences is a
 * later pass over a dictionary of parsed objects. IfcStructuralLoadSingleDisplacementDistortion
 * calls both methods through base before handling its own attribute.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// The three Displacement properties are length measures and the three RotationalDisplacement
    /// properties are plane angle measures. Parsing and resolution both visit them as X, Y, Z for
    /// lengths, then RX, RY, RZ.
    /// </summary>
    public class IfcStructuralLoadSingleDisplacement : IfcStructuralLoadStatic
    {
        public IfcStructuralLoadSingleDisplacement(int index = -1) : base(index)
        {

        }

        public IfcStructuralLoadSingleDisplacement(IFCObjectReference objectReference) : base(objectReference)
        {

        }

        public IfcLengthMeasure DisplacementX { get; set; }

        public IfcLengthMeasure DisplacementY { get; set; }

        public IfcLengthMeasure DisplacementZ { get; set; }

        public IfcPlaneAngleMeasure RotationalDisplacementRX { get; set; }

        public IfcPlaneAngleMeasure RotationalDisplacementRY { get; set; }

        public IfcPlaneAngleMeasure RotationalDisplacementRZ { get; set; }

        /// <summary>
        /// The distortion subclass calls this through base before reading its own attribute, so
        /// wherever this leaves position is where that attribute is read.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // Inherited attributes precede the six displacement values, so they are consumed
            // first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            DisplacementX = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            DisplacementY = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            DisplacementZ = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
            // Angles begin only after the three length values have advanced position.
            RotationalDisplacementRX = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, -1);
            RotationalDisplacementRY = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, -1);
            RotationalDisplacementRZ = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Position is advanced past whatever was consumed: one token for an optional or reference
        /// token, two for a name followed by its list. Example: name at 0, list at 1 gives a filled
        /// instance and position 2.
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuralLoadSingleDisplacementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional token is consumed and null is returned in place of an entity.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // Only an exact upper-case name match parses a new entity here; a different name,
            // including IFCSTRUCTURALLOADSINGLEDISPLACEMENTDISTORTION, fails this test and is
            // tried as a reference.
            if (type != "IFCSTRUCTURALLOADSINGLEDISPLACEMENT")
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refIndex >= 0)
                {
                    position++;
                    // The placeholder carries just the reference; none of the six values is read.
                    return new IfcStructuralLoadSingleDisplacement(new IFCObjectReference(refIndex));
                }
            }
            else
            {
                position++;
            }
            // On a negative reference index position was not moved, so this tests the very token
            // whose name did not match.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }
            IfcStructuralLoadSingleDisplacement ifcStructuralLoadSingleDisplacement = new IfcStructuralLoadSingleDisplacement(index);
            // The list counts as one token at this level; children are walked with a separate
            // counter starting at 0.
            position++;
            int childPosition = 0;
            ifcStructuralLoadSingleDisplacement.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);
            return ifcStructuralLoadSingleDisplacement;
        }

        /// <summary>
        /// Call after the dictionary is complete, since a missing index clears the property. The
        /// distortion subclass relies on this method, called through base, to resolve the six
        /// values before its own.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Base attributes are resolved before the six values; a null dictionary returns before
            // even that.
            base.ResolveReferences(objectDictionary);
            // DisplacementX: IfcLengthMeasure;
            int index = 0;
            if (DisplacementX != null && DisplacementX.IsReference())
            {
                index = DisplacementX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!DisplacementX.IsSelectType())
                    {
                        // A target of another type comes back null from the as cast, clearing
                        // DisplacementX instead of throwing.
                        DisplacementX = objectDictionary[index] as IfcLengthMeasure;
                    }
                    else
                    {
                        // A select-typed reference becomes a new instance built from the index and
                        // resolved against the same dictionary.
                        DisplacementX = new IfcLengthMeasure(index);
                        DisplacementX.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference to an index with no entry ends as null rather than as a
                    // placeholder.
                    DisplacementX = null;
                }
            }
            // DisplacementY: IfcLengthMeasure;
            index = 0;
            if (DisplacementY != null && DisplacementY.IsReference())
            {
                index = DisplacementY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!DisplacementY.IsSelectType())
                    {
                        DisplacementY = objectDictionary[index] as IfcLengthMeasure;
                    }
                    else
                    {
                        DisplacementY = new IfcLengthMeasure(index);
                        DisplacementY.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    DisplacementY = null;
                }
            }
            // DisplacementZ: IfcLengthMeasure;
            index = 0;
            if (DisplacementZ != null && DisplacementZ.IsReference())
            {
                index = DisplacementZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!DisplacementZ.IsSelectType())
                    {
                        DisplacementZ = objectDictionary[index] as IfcLengthMeasure;
                    }
                    else
                    {
                        DisplacementZ = new IfcLengthMeasure(index);
                        DisplacementZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    DisplacementZ = null;
                }
            }
            // RotationalDisplacementRX: IfcPlaneAngleMeasure;
            index = 0;
            if (RotationalDisplacementRX != null && RotationalDisplacementRX.IsReference())
            {
                index = RotationalDisplacementRX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!RotationalDisplacementRX.IsSelectType())
                    {
                        // Angles use the same lookup: a placeholder for index 9 becomes
                        // objectDictionary[9] only if that entry is an IfcPlaneAngleMeasure.
                        RotationalDisplacementRX = objectDictionary[index] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        RotationalDisplacementRX = new IfcPlaneAngleMeasure(index);
                        RotationalDisplacementRX.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RotationalDisplacementRX = null;
                }
            }
            // RotationalDisplacementRY: IfcPlaneAngleMeasure;
            index = 0;
            if (RotationalDisplacementRY != null && RotationalDisplacementRY.IsReference())
            {
                index = RotationalDisplacementRY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!RotationalDisplacementRY.IsSelectType())
                    {
                        RotationalDisplacementRY = objectDictionary[index] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        RotationalDisplacementRY = new IfcPlaneAngleMeasure(index);
                        RotationalDisplacementRY.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RotationalDisplacementRY = null;
                }
            }
            // RotationalDisplacementRZ: IfcPlaneAngleMeasure;
            index = 0;
            if (RotationalDisplacementRZ != null && RotationalDisplacementRZ.IsReference())
            {
                index = RotationalDisplacementRZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!RotationalDisplacementRZ.IsSelectType())
                    {
                        RotationalDisplacementRZ = objectDictionary[index] as IfcPlaneAngleMeasure;
                    }
                    else
                    {
                        RotationalDisplacementRZ = new IfcPlaneAngleMeasure(index);
                        RotationalDisplacementRZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // RotationalDisplacementRZ is the last value resolved here, so the subclass's
                    // own attribute is handled only after this point.
                    RotationalDisplacementRZ = null;
                }
            }
        }

    }

}
