/*
 * Represents a wall entity read from tokenised IFC text that adds no attributes beyond those its
 * base class reads. The static factory looks at the token at the current position. It returns null
 * for an optional marker, returns a placeholder holding only a reference index, or builds a new
 * instance from the attribute list that follows. Member parsing and reference resolution are
 * passed to the base class unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWallStandardCase : IfcWall
    {
        #region Constructors and Destructors
        public IfcWallStandardCase(int index = IFCBasicObject.InvalidIndex)
            : base(index)
        { }

        public IfcWallStandardCase(IFCObjectReference objectReference)
            : base(objectReference)
        { }
        #endregion


        #region Instance Methods

        #region Member Methods
        /// <summary>
        /// Consumes no tokens itself, so position moves only as far as the base implementation
        /// moves it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        #endregion



        /// <summary>
        /// An optional marker or a reference uses one token, and the typed form uses two: the
        /// type-name token and then its attribute list. For example, with the type name at 5 and
        /// the list at 6, position ends at 7. The list's children are read with a separate counter
        /// that starts at 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcWallStandardCaseFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = IFCBasicObject.InvalidIndex)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string entType = entityTokens[position].EntityTokenBuffer;

            string typeName = IFCDataTransformation.GetType(entType);
            if ("IFCWALLSTANDARDCASE" == typeName)
            {
                ++position;
            }
            else
            {
                // Reached only when the type name differs; a non-negative index makes the result a
                // placeholder that holds just that index.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entType);
                if (0 <= referenceIndex)
                {
                    ++position;
                    return new IfcWallStandardCase(new IFCObjectReference(referenceIndex));
                }
            }

            // When the type name neither matched nor gave a reference, the token at the unchanged
            // position is tried as the attribute list. A non-list token gives null, and position
            // stays after the type-name token if one was consumed.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;

            // Populate the instance members
            IfcWallStandardCase newObj = new IfcWallStandardCase(index);
            ++position;
            int pos = 0;
            newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

            return newObj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;

            base.ResolveReferences(objectDictionary);
        }
        #endregion
    }
}
