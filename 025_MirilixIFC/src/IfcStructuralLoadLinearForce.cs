/*
 * Builds a linear force load from parsed entity tokens and later resolves its reference
 * placeholders. The static generator returns a reference-only instance for a reference token, or
 * consumes the entity name and its attribute list and passes the list's children to
 * GenerateMembersFromEntityTokens. That method reads the inherited attributes first and then six
 * measures: three force components followed by three moment components, all sharing one ref
 * position. ResolveReferences runs as a later pass over a dictionary of parsed objects and
 * replaces, rebuilds or clears each of the six that still holds a reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// ResolveReferences leaves a component null when its reference index is missing from the
    /// dictionary or points to an object of another type.
    /// </summary>
    public class IfcStructuralLoadLinearForce : IfcStructuralLoadStatic
    {
        public IfcStructuralLoadLinearForce(int index = -1) : base(index)
        {

        }

        public IfcStructuralLoadLinearForce(IFCObjectReference objectReference) : base(objectReference)
        {

        }

        public IfcLinearForceMeasure LinearForceX { get; set; }

        public IfcLinearForceMeasure LinearForceY { get; set; }

        public IfcLinearForceMeasure LinearForceZ { get; set; }

        public IfcLinearMomentMeasure LinearMomentX { get; set; }

        public IfcLinearMomentMeasure LinearMomentY { get; set; }

        public IfcLinearMomentMeasure LinearMomentZ { get; set; }

        /// <summary>
        /// Each generator advances the shared position, so the calls must stay in this order.
        /// Example: if the inherited attributes end at child 1 and each measure takes one token,
        /// LinearForceX is read at child 2 and LinearMomentZ at child 7.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // Inherited attributes precede these six in the list, so they are consumed first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            LinearForceX = (IfcLinearForceMeasure)IfcLinearForceMeasure.GenerateIfcLinearForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
            LinearForceY = (IfcLinearForceMeasure)IfcLinearForceMeasure.GenerateIfcLinearForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
            LinearForceZ = (IfcLinearForceMeasure)IfcLinearForceMeasure.GenerateIfcLinearForceMeasureFromEntityTokenList(entityTokens, ref position, -1);
            LinearMomentX = (IfcLinearMomentMeasure)IfcLinearMomentMeasure.GenerateIfcLinearMomentMeasureFromEntityTokenList(entityTokens, ref position, -1);
            LinearMomentY = (IfcLinearMomentMeasure)IfcLinearMomentMeasure.GenerateIfcLinearMomentMeasureFromEntityTokenList(entityTokens, ref position, -1);
            LinearMomentZ = (IfcLinearMomentMeasure)IfcLinearMomentMeasure.GenerateIfcLinearMomentMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Three outcomes: an optional token is skipped and yields null, and a reference token
        /// yields a placeholder built from its index. The IFCSTRUCTURALLOADLINEARFORCE name
        /// followed by a list yields a filled instance. Each path consumes one token except the
        /// last, which consumes two.
        /// </summary>
        public static IFCBasicObject GenerateIfcStructuralLoadLinearForceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // The match is exact and case-sensitive, so only this upper-case name leads to a new
            // filled instance.
            if (type != "IFCSTRUCTURALLOADLINEARFORCE")
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refIndex >= 0)
                {
                    position++;
                    // The placeholder holds only the reference, and its six components are not
                    // read from tokens.
                    return new IfcStructuralLoadLinearForce(new IFCObjectReference(refIndex));
                }
            }
            else
            {
                position++;
            }
            // On the matched path this is the token right after the name; with a negative
            // reference index it is the same token tested above.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }
            IfcStructuralLoadLinearForce ifcStructuralLoadLinearForce = new IfcStructuralLoadLinearForce(index);
            // Steps over the attribute list; the children are read with a separate counter, so the
            // outer position moves by exactly one for the list.
            position++;
            int childPosition = 0;
            ifcStructuralLoadLinearForce.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);
            return ifcStructuralLoadLinearForce;
        }

        /// <summary>
        /// Must run after every referenced object has been put in the dictionary, because an index
        /// not found there sets the component to null. A null dictionary changes nothing; otherwise
        /// the base attributes are resolved before the six components.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            // LinearForceX: IfcLinearForceMeasure;
            int index = 0;
            // Only a component that is still a reference is looked up; a value read inline or a
            // null component is kept.
            if (LinearForceX != null && LinearForceX.IsReference())
            {
                index = LinearForceX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LinearForceX.IsSelectType())
                    {
                        LinearForceX = objectDictionary[index] as IfcLinearForceMeasure;
                    }
                    else
                    {
                        // A select-typed reference is replaced by a new instance made from the
                        // index, which then runs its own ResolveReferences against the same
                        // dictionary.
                        LinearForceX = new IfcLinearForceMeasure(index);
                        LinearForceX.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A dangling reference clears the component instead of leaving the placeholder
                    // in place.
                    LinearForceX = null;
                }
            }
            // LinearForceY: IfcLinearForceMeasure;
            index = 0;
            if (LinearForceY != null && LinearForceY.IsReference())
            {
                index = LinearForceY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LinearForceY.IsSelectType())
                    {
                        LinearForceY = objectDictionary[index] as IfcLinearForceMeasure;
                    }
                    else
                    {
                        LinearForceY = new IfcLinearForceMeasure(index);
                        LinearForceY.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LinearForceY = null;
                }
            }
            // LinearForceZ: IfcLinearForceMeasure;
            index = 0;
            if (LinearForceZ != null && LinearForceZ.IsReference())
            {
                index = LinearForceZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LinearForceZ.IsSelectType())
                    {
                        LinearForceZ = objectDictionary[index] as IfcLinearForceMeasure;
                    }
                    else
                    {
                        LinearForceZ = new IfcLinearForceMeasure(index);
                        LinearForceZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LinearForceZ = null;
                }
            }
            // LinearMomentX: IfcLinearMomentMeasure;
            index = 0;
            if (LinearMomentX != null && LinearMomentX.IsReference())
            {
                index = LinearMomentX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LinearMomentX.IsSelectType())
                    {
                        // Moments use the same lookup: a placeholder for index 12 becomes
                        // objectDictionary[12] only if that entry is an IfcLinearMomentMeasure,
                        // otherwise null.
                        LinearMomentX = objectDictionary[index] as IfcLinearMomentMeasure;
                    }
                    else
                    {
                        LinearMomentX = new IfcLinearMomentMeasure(index);
                        LinearMomentX.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LinearMomentX = null;
                }
            }
            // LinearMomentY: IfcLinearMomentMeasure;
            index = 0;
            if (LinearMomentY != null && LinearMomentY.IsReference())
            {
                index = LinearMomentY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LinearMomentY.IsSelectType())
                    {
                        LinearMomentY = objectDictionary[index] as IfcLinearMomentMeasure;
                    }
                    else
                    {
                        LinearMomentY = new IfcLinearMomentMeasure(index);
                        LinearMomentY.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LinearMomentY = null;
                }
            }
            // LinearMomentZ: IfcLinearMomentMeasure;
            index = 0;
            if (LinearMomentZ != null && LinearMomentZ.IsReference())
            {
                index = LinearMomentZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LinearMomentZ.IsSelectType())
                    {
                        LinearMomentZ = objectDictionary[index] as IfcLinearMomentMeasure;
                    }
                    else
                    {
                        LinearMomentZ = new IfcLinearMomentMeasure(index);
                        LinearMomentZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // After this last block, no component still holds a reference whose index was
                    // absent from the dictionary.
                    LinearMomentZ = null;
                }
            }
        }

    }

}
