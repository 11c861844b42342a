/*
 * Models a 3D axis placement defined by an Axis and a RefDirection on top of the base placement
 * attributes, and builds its three axes through IFCUtil. The static generator follows the same
 * token rules as the other entities here: an optional token, a type name followed by an attribute
 * list, a reference, or a bare list. The list's children are read in this order: base attributes,
 * then Axis, then RefDirection. ResolveReferences resolves each direction on its own, so one
 * dangling reference clears only that attribute.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcAxis2Placement3D : IfcPlacement
    {
        /// <summary>
        /// This method returns a list of 3 direction vectors representing a 3D ordinate system. It is a function of the
        /// Axis and RefDirection attributes. The first two vector corresponds to the X axis and Y axis.  The Z axis is perpendicular
        /// to the X and Y axis.

        /// </summary>
        /// <returns></returns>
        public List<IfcDirection> P()
        {
            // Either direction may be null when its attribute was optional. How missing inputs are
            // handled is left to IfcBuildAxes.
            List<IfcDirection> p = Base.IFCUtil.IfcBuildAxes(Axis, RefDirection);
            return p;
        }

        public IfcAxis2Placement3D(int index = -1)
              : base(index) { }

        public IfcAxis2Placement3D(IFCObjectReference objectReference) : base(objectReference) { }
        public IfcDirection Axis { get; set; }
        public IfcDirection RefDirection { get; set; }
        
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Reading the base attributes first leaves position on Axis. Swapping the two calls
            // below would give each direction the other's value.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Axis = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
            RefDirection = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcAxis2Placement3DFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                // Consuming the optional token keeps the caller's position aligned with the
                // attribute list.
                position++;

                return null;
            }

            var strBuffer = entityTokens[position].EntityTokenBuffer;
            var strType = IFCDataTransformation.GetType(strBuffer);

            if (strType == "IFCAXIS2PLACEMENT3D")
            {
                // The type name is skipped so that the following token can be read as the
                // attribute list.
                position++;
            }
            else
            {
                var indexReferenced = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (indexReferenced >= 0)
                {
                    position++;
                    // A reference token gives a placeholder whose Axis and RefDirection stay empty
                    // until resolution.
                    return new IfcAxis2Placement3D(new IFCObjectReference(indexReferenced));
                }
            }

            // This point is reached after a type name or when the token itself is a bare list; any
            // other token returns null.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
                return null;

            var instance = new IfcAxis2Placement3D(index);
            position++;

            // A separate counter walks the children, so the outer position advances by exactly one
            // token for the list.
            int tempPosition = 0;
            instance.GenerateMembersFromEntityTokens(list.Children, ref tempPosition);

            return instance;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            if (this.Axis != null)
            {
                // Only placeholders are replaced. A direction parsed inline already carries its
                // ratios.
                if (this.Axis.IsReference())
                {
                    referenceIndex = this.Axis.ObjectReference.ReferenceIndex;
                    // If the index has no dictionary entry, Axis is set to null.
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!this.Axis.IsSelectType())
                            this.Axis = objectDictionary[referenceIndex] as IfcDirection;
                        else
                        {
                            // When IsSelectType is true, the direction is rebuilt with the
                            // referenced index and resolved further.
                            this.Axis = new IfcDirection(referenceIndex);
                            this.Axis.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        this.Axis = null;
                }
            }


            // Resolved separately from Axis, so a missing Axis does not affect RefDirection.
            if (this.RefDirection != null)
            {
                if (this.RefDirection.IsReference())
                {
                    referenceIndex = this.RefDirection.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        if (!this.RefDirection.IsSelectType())
                            this.RefDirection = objectDictionary[referenceIndex] as IfcDirection;
                        else
                        {
                            this.RefDirection = new IfcDirection(referenceIndex);
                            this.RefDirection.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        this.RefDirection = null;
                }
            }
        }
    }
}
