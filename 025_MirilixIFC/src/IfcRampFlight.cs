/*
 * Ramp flight entities carry no attributes beyond those of the building-element base, so member
 * parsing and reference resolution only delegate to it. The static generator reads an optional
 * marker as null and a reference token as a placeholder holding the index. Otherwise it reads a
 * nested attribute list into a new object that carries the caller's index.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// RampFlight is the individual run of a Ramp. The IfcRampFlight may connect spaces.
    /// </summary>
    public class IfcRampFlight : IfcBuildingElement
    {
        public IfcRampFlight(int index = -1)
            : base(index) { }

        public IfcRampFlight(IFCObjectReference objectReference)
            : base(objectReference) { }

        /// <summary>
        /// The whole nested list belongs to the base; with a null list nothing is parsed.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcRampFlightFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                // this is an "OPTIONAL" STRING
                position++;
                return null;
            }

            string entityString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityString);

            // The IFCRAMPFLIGHT type name takes one token before the nested list; a token without
            // that name is tried first as a reference, then as the list itself.
            if (typeString == "IFCRAMPFLIGHT")
            {
                position++;
            }
            else
            {
                // check if the identifier is a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityString);

                if (refIndex >= 0)
                {
                    position++;
                    return new IfcRampFlight(new IFCObjectReference(refIndex));
                }            
            }

            // If no nested list sits at this position, the generator returns null without
            // advancing.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcRampFlight IfcRampFlightObj = new IfcRampFlight(index);

            // The list counts as one outer token however many attributes it holds, because
            // childPos walks its children separately from 0.
            position++;
            int childPos = 0;
            IfcRampFlightObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcRampFlightObj;
        }

 

        /// <summary>
        /// Resolve references.
        /// </summary>
        /// <param name="objectDictionary">Dictionary that maps object reference index to object.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary skips even the base, so no inherited reference is resolved.
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
        }
    }

}
