/*
 * Radius dimension entities are built from tokens and linked to referenced objects, but they add
 * no attributes of their own. Both GenerateMembersFromEntityTokens and ResolveReferences only
 * delegate to the directed-callout base. The static generator reads an optional marker as null,
 * turns a reference token into a placeholder, and otherwise builds a new object from the nested
 * attribute list.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcRadiusDimension : IfcDimensionCurveDirectedCallout
    {
        public IfcRadiusDimension(int index = -1)
            : base(index) { }

        public IfcRadiusDimension(IFCObjectReference objectReference)
            : base(objectReference) { }


        /// <summary>
        /// Every attribute in the nested list is read by the base; a null list returns without
        /// reaching it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcRadiusDimensionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // A matched type name costs one token and the nested list one more, while a reference
            // token costs one token on its own.
            if (typeString == "IFCRADIUSDIMENSION")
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
                    return new IfcRadiusDimension(new IFCObjectReference(refIndex));
                }            
            }

            // If the token here is not a nested list, null is returned and position is not moved
            // past it.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null)
            {
                return null;
            }
            IfcRadiusDimension IfcRadiusDimensionObj = new IfcRadiusDimension(index);

            position++;
            int childPos = 0;
            // childPos starts at 0 because the base reads the nested list's children, not the
            // outer tokens.
            IfcRadiusDimensionObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);

            return IfcRadiusDimensionObj;
        }

 

        /// <summary>
        /// Resolve references.
        /// </summary>
        /// <param name="objectDictionary">Dictionary that maps object reference index to object.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary returns before the base runs, leaving inherited references
            // unresolved.
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
        }
    }

}
