/*
 * Represents a crew resource with no attributes of its own, so parsing and reference resolution
 * both pass straight to IfcConstructionResource. The static generator only decides whether the
 * current token is an inline record of this type, a reference to one, or neither.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcCrewResource : IfcConstructionResource
    {
        public IfcCrewResource(int index = -1)
            : base(index)
        {
        }
        /// <summary>
        /// Builds a placeholder that carries only a reference index.
        /// </summary>
        public IfcCrewResource(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }




        /// <summary>
        /// Only the inherited attributes are read; the shared position ends wherever the base
        /// leaves it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// Example: for tokens [type, list] at position 0, position ends at 2, and the children are
        /// parsed by the base from their own index 0. An optional token gives null after one step.
        /// </summary>
        public static IFCBasicObject GenerateIfcCrewResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // check if this entity token is an object reference
            string sType = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(sType);

            // The type name must equal this upper-case entity name exactly.
            if ("IFCCREWRESOURCE" == tokenType)
            {
                ++position; // skip the type since we succeded in creating a type
            }
            else // try reference index
            {
                // A nonnegative index returns a placeholder and ignores the index argument.
                int refIndex = IFCDataTransformation.GetReferenceIndex(sType);
                if (refIndex >= 0)
                {
                    ++position;
                    return new IfcCrewResource(new IFCObjectReference(refIndex));
                }
            }
            // If the token is not a list, null is returned.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenList) return null;
            IfcCrewResource ifcClass = new IfcCrewResource(index);
            ++position;
            int newPosition = 0;
            ifcClass.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return ifcClass;

        }


        /// <summary>
        /// Nothing is resolved here beyond the base, and a null dictionary skips even that.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary) return;
            base.ResolveReferences(objectDictionary);
        }
    }
}
