/*
 * Builds a planar force load from entity tokens and later resolves its reference placeholders. The
 * generator returns a reference-only instance, or after the IFCSTRUCTURALLOADPLANARFORCE name it
 * parses the following attribute list's children. It reads them into the inherited attributes and
 * then PlanarForceX, PlanarForceY and PlanarForceZ in that order. ResolveReferences is a second
 * pass over a dictionary of parsed objects that replaces, rebuilds or clears each component still
 * holding a reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcStructuralLoadPlanarForce : IfcStructuralLoadStatic
    {
        public IfcStructuralLoadPlanarForce(int index = -1) : base(index)
        {

        }

        public IfcStructuralLoadPlanarForce(IFCObjectReference objectReference) : base(objectReference)
        {

        }

        public IfcPlanarForceMeasure PlanarForceX { get; set; }

        public IfcPlanarForceMeasure PlanarForceY { get; set; }

        public IfcPlanarForceMeasure PlanarForceZ { get; set; }

        /// <summary>
        /// All three components are read from the shared position after the base attributes;
        /// swapping two calls would swap their values, since only order ties a token to a property.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PlanarForceX = (IfcPlanarForceMeasure)IfcPlanarForceMeasure.GenerateIfcPlanarForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
            PlanarForceY = (IfcPlanarForceMeasure)IfcPlanarForceMeasure.GenerateIfcPlanarForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
            PlanarForceZ = (IfcPlanarForceMeasure)IfcPlanarForceMeasure.GenerateIfcPlanarForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Example: a reference token at position 4 returns a placeholder and leaves position at 5;
        /// the entity name at position 4 followed by a list returns a filled instance and leaves
        /// position at 6.
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuralLoadPlanarForceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // A name other than the exact upper-case entity name is tried as a reference.
            if (type != "IFCSTRUCTURALLOADPLANARFORCE")
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcStructuralLoadPlanarForce(new IFCObjectReference(refIndex));
                }
            }
            else
            {
                position++;
            }
            // A token that is not a list ends parsing with null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }
            IfcStructuralLoadPlanarForce ifcStructuralLoadPlanarForce = new IfcStructuralLoadPlanarForce(index);
            // The list's children are parsed from child 0 with their own counter, independent of
            // the outer position.
            position++;
            int childPosition = 0;
            ifcStructuralLoadPlanarForce.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);
            return ifcStructuralLoadPlanarForce;
        }

        /// <summary>
        /// Resolve only once the dictionary is complete: a reference whose index is missing turns
        /// the component into null. Base attributes come first; a null dictionary is ignored.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            // PlanarForceX: IfcPlanarForceMeasure;
            int index = 0;
            if (PlanarForceX != null && PlanarForceX.IsReference())
            {
                index = PlanarForceX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!PlanarForceX.IsSelectType())
                    {
                        // The as cast turns a target of another type into null rather than
                        // throwing.
                        PlanarForceX = objectDictionary[index] as IfcPlanarForceMeasure;
                    }
                    else
                    {
                        // Select-typed references are rebuilt from the index and resolved
                        // recursively.
                        PlanarForceX = new IfcPlanarForceMeasure(index);
                        PlanarForceX.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PlanarForceX = null;
                }
            }
            // PlanarForceY: IfcPlanarForceMeasure;
            index = 0;
            if (PlanarForceY != null && PlanarForceY.IsReference())
            {
                index = PlanarForceY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!PlanarForceY.IsSelectType())
                    {
                        PlanarForceY = objectDictionary[index] as IfcPlanarForceMeasure;
                    }
                    else
                    {
                        PlanarForceY = new IfcPlanarForceMeasure(index);
                        PlanarForceY.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PlanarForceY = null;
                }
            }
            // PlanarForceZ: IfcPlanarForceMeasure;
            index = 0;
            if (PlanarForceZ != null && PlanarForceZ.IsReference())
            {
                index = PlanarForceZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!PlanarForceZ.IsSelectType())
                    {
                        PlanarForceZ = objectDictionary[index] as IfcPlanarForceMeasure;
                    }
                    else
                    {
                        PlanarForceZ = new IfcPlanarForceMeasure(index);
                        PlanarForceZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // PlanarForceZ is cleared like X and Y when its index has no entry, so after
                    // resolution an unresolved component reads as null.
                    PlanarForceZ = null;
                }
            }
        }

    }

}
