using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// An abstract supertype of all relationships that assume "flowing items", possibly tangible such as ducting, piping, cable carrying and tendon ducting.
    /// </summary>
    public class IfcRelConnectsPathElements : IfcRelConnectsElements
    {
        #region Constructor
        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="index">Index of the object.</param>
        public IfcRelConnectsPathElements(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcRelConnectsPathElements(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Priority of element feeding with "flowing items".
        /// </summary>
        public List<int> RelatingPriorities { get; set; }

        /// <summary>
        /// Priority of being fed with "flowing items".
        /// </summary>
        public List<int> RelatedPriorities { get; set; }

        /// <summary>
        /// Type of connection at related element.
        /// </summary>
        public IfcConnectionTypeEnum RelatedConnectionType { get; set; }

        /// <summary>
        /// Type of connection at relating element.
        /// </summary>
        public IfcConnectionTypeEnum RelatingConnectionType { get; set; }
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

            int pos = 0;
            int number = 0;
            int count = 0;
            IFCEntityTokenList tokenList = null;

            RelatingPriorities = new List<int>();
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (null != tokenList && null != tokenList.Children)
            {
                pos = 0;
                number = 0;
                count = tokenList.Children.Count();
                while (number++ < count && pos < count)
                {
                    int attributeValue = IFCDataTransformation.Convert2Int(tokenList.Children, ref pos);
                    RelatingPriorities.Add(attributeValue);
                }
            }

            RelatedPriorities = new List<int>();
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (null != tokenList && null != tokenList.Children)
            {
                pos = 0;
                number = 0;
                count = tokenList.Children.Count();
                while (number++ < count && pos < count)
                {
                    int attributeValue = IFCDataTransformation.Convert2Int(tokenList.Children, ref pos);
                    RelatedPriorities.Add(attributeValue);
                }
            }

            RelatedConnectionType =
                (IfcConnectionTypeEnum)IfcConnectionTypeEnum.GenerateIfcConnectionTypeEnumFromEntityTokenList(entityTokens, ref position);

            RelatingConnectionType =
                (IfcConnectionTypeEnum)IfcConnectionTypeEnum.GenerateIfcConnectionTypeEnumFromEntityTokenList(entityTokens, ref position);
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
        public static IFCBasicObject GenerateIfcRelConnectsPathElementsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (ifcType == "IFCRELCONNECTSPATHELEMENTS")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRelConnectsPathElements(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenListInfo = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenListInfo)
            {
                return null;
            }

            IfcRelConnectsPathElements tmp = new IfcRelConnectsPathElements(index);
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

            int referenceIndex = 0;

            // Resolve the reference
            if (null != RelatedConnectionType && RelatedConnectionType.IsReference())
            {
                referenceIndex = RelatedConnectionType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatedConnectionType.IsSelectType())
                    {
                        RelatedConnectionType = objectDictionary[referenceIndex] as IfcConnectionTypeEnum;
                    }
                    else
                    {
                        RelatedConnectionType = new IfcConnectionTypeEnum(referenceIndex);
                        RelatedConnectionType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatedConnectionType = null;
                }
            }

            if (null != RelatingConnectionType && RelatingConnectionType.IsReference())
            {
                referenceIndex = RelatingConnectionType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatingConnectionType.IsSelectType())
                    {
                        RelatingConnectionType = objectDictionary[referenceIndex] as IfcConnectionTypeEnum;
                    }
                    else
                    {
                        RelatingConnectionType = new IfcConnectionTypeEnum(referenceIndex);
                        RelatingConnectionType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingConnectionType = null;
                }
            }

        }
        #endregion
    }
}
