/*
 * Represents a surface swept by revolving about an axis, parsed from entity tokens and later
 * linked to its axis. The static generator yields null, a reference placeholder, or an object
 * filled by GenerateMembersFromEntityTokens. That method reads the base class arguments first and
 * then AxisPosition. ResolveReferences afterwards replaces a placeholder AxisPosition using the
 * model dictionary, so it needs all entities parsed.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceOfRevolution : IfcSweptSurface
    {
        public IfcSurfaceOfRevolution(int index = -1) :
            base(index)
        {
        }

        public IfcSurfaceOfRevolution(IFCObjectReference objectReference) :
            base(objectReference)
        {
        }

        public IfcAxis1Placement AxisPosition { get; set; }

        /// <summary>
        /// AxisPosition is the only argument read after the base class arguments, so it takes the
        /// next token at the shared cursor.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //AxisPosition
            this.AxisPosition = (IfcAxis1Placement)IfcAxis1Placement.GenerateIfcAxis1PlacementFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// On a name match, position skips both the name token and the argument list. A reference
        /// token gives a placeholder and advances position by one, and an optional token is
        /// consumed and yields null.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceOfRevolutionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (entityName == "IFCSURFACEOFREVOLUTION")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    IfcSurfaceOfRevolution obj = new IfcSurfaceOfRevolution(new IFCObjectReference(referenceIndex));
                    return obj;
                }
            }

            // The bounds check covers a name token that is last in the list. In that case null is
            // returned, with position already moved past the name.
            IFCEntityTokenList entityTokensData = position < entityTokens.Count ? entityTokens[position] as IFCEntityTokenList : null;
            if (entityTokensData == null)
            {
                return null;
            }

            IfcSurfaceOfRevolution ifcSurfaceOfRevolution = new IfcSurfaceOfRevolution(index);

            ++position;
            int newPosition = 0;
            ifcSurfaceOfRevolution.GenerateMembersFromEntityTokens(entityTokensData.Children, ref newPosition);
            return ifcSurfaceOfRevolution;
        }

        /// <summary>
        /// An AxisPosition referencing an index missing from the dictionary is set to null. A
        /// select-type reference is rebuilt with that index and resolved on its own, and anything
        /// else is replaced by the dictionary entry cast with as.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            //Resolve AxisPosition
            if (this.AxisPosition != null && this.AxisPosition.IsReference())
            {
                referenceIndex = this.AxisPosition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.AxisPosition.IsSelectType())
                    {
                        this.AxisPosition = objectDictionary[referenceIndex] as IfcAxis1Placement;
                    }
                    else
                    {
                        this.AxisPosition = new IfcAxis1Placement(referenceIndex);
                        this.AxisPosition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.AxisPosition = null;
                }
            }
        }
    }
}
