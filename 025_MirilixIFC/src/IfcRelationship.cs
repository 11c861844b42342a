using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// A generic binary relationship between two or more objects.
    /// </summary>
    public class IfcRelationship : IfcRoot
    {
        #region Constructor
        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="index">Index of the object.</param>
        public IfcRelationship(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcRelationship(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Override Function
        /// <summary>
        /// Generates the members base on the list of the entity tokens.
        /// The definitions of the interested tokens within the list will be marked for subsequent handling.
        /// </summary>
        /// <param name="entityTokens">Entity Token List to be processed (containing at least one entity token).</param>
        /// <param name="position">The starting position of the tokens to be processed.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Generate the entity instance using the corresponding entity tokens.
        /// </summary>
        /// <param name="entityTokens">Entity Token List to be processed (containing at least one entity token).</param>
        /// <param name="position">The starting position of the tokens to be processed.</param>
        /// <param name="index">Identification Number of Current Instance.</param>
        /// <returns>Generated Entity.</returns>
        public static IFCBasicObject GenerateIfcRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // If the entity is optional, it may return a null value.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string ifcType = IFCDataTransformation.GetType(token);
            if (ifcType == "IFCRELATIONSHIP")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRelationship(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenListInfo = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenListInfo)
            {
                return null;
            }

            IfcRelationship tmp = new IfcRelationship(index);
            position++;

            int pos = 0;
            tmp.GenerateMembersFromEntityTokens(tokenListInfo.Children, ref pos);
            return tmp;
        }
        #endregion

        #region Override Function
        /// <summary>
        /// Resolve the references of the object.
        /// </summary>
        /// <param name="objectDictionary">Dictionary of all objects</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
        }
        #endregion
    }
}
