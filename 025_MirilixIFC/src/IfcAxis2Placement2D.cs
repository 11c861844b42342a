/*
 * Models a 2D axis placement whose X direction comes from RefDirection and builds its pair of axes
 * through IFCUtil. The generator accepts three forms: a type-name token followed by an attribute
 * list, a reference token, or a bare attribute list. It parses the list's children after the base
 * class's attributes. ResolveReferences later replaces a referenced RefDirection with the parsed
 * object from the dictionary.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcAxis2Placement2D : IfcPlacement
    {
        /// <summary>
        /// This method returns a list of 2 direction vectors representing a 2D ordinate system. The first
        /// direction corresponds to the X axis and the second to the Y axis. It is a function of the
        /// RefDirection, which defines the direction of the X axis. The Y axis is perpendicular
        /// to the X axis.

        /// </summary>
        /// <returns></returns>
        public List<IfcDirection> P()
        {
            // The axis computation is left to IFCUtil. RefDirection may be null when the attribute
            // was absent.
            List<IfcDirection> p = Base.IFCUtil.IfcBuild2Axes(RefDirection);
            return p;
        }

        public IfcAxis2Placement2D(int index = -1)
              : base(index) { }

        public IfcAxis2Placement2D(IFCObjectReference objectReference) : base(objectReference) { }
        public IfcDirection RefDirection { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base attributes are read first, which leaves position on RefDirection, the next
            // attribute in the list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RefDirection = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcAxis2Placement2DFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }

            var strBuffer = entityTokens[position].EntityTokenBuffer;
            var strType = IFCDataTransformation.GetType(strBuffer);

            // A type-name token is skipped, so the next token should be its attribute list.
            if (strType == "IFCAXIS2PLACEMENT2D")
            {
                position++;
            }
            else
            {
                var indexReferenced = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (indexReferenced >= 0)
                {
                    position++;
                    // A reference returns a placeholder that holds only the index. RefDirection
                    // stays unset until the referenced object is looked up.
                    return new IfcAxis2Placement2D(new IFCObjectReference(indexReferenced));
                }
            }

            // If this token is not a list, null is returned without consuming it, although a
            // type-name token before it has already been consumed.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
                return null;

            var instance = new IfcAxis2Placement2D(index);
            position++;

            // Children are parsed with their own counter starting at 0, so the outer position
            // moves exactly one token past the list however many attributes it holds.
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

            if (this.RefDirection != null)
            {
                if (this.RefDirection.IsReference())
                {
                    referenceIndex = this.RefDirection.ObjectReference.ReferenceIndex;
                    // A reference with no dictionary entry clears RefDirection rather than keeping
                    // the placeholder.
                    if (objectDictionary.ContainsKey(referenceIndex))
                    {
                        // A plain entity is taken straight from the dictionary. If that entry is
                        // not an IfcDirection, the cast gives null.
                        if (!this.RefDirection.IsSelectType())
                            this.RefDirection = objectDictionary[referenceIndex] as IfcDirection;
                        else
                        {
                            // When IsSelectType reports true, the direction is rebuilt with the
                            // referenced index and then resolved against the dictionary.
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
