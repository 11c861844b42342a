using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// The connection between a port and an element.
    /// </summary>
    public class IfcRelConnectsPortToElement : IfcRelConnects
    {
        #region Constructor
        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="index">Index of the object.</param>
        public IfcRelConnectsPortToElement(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcRelConnectsPortToElement(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Port that is connected as relating object.
        /// </summary>
        public IfcPort RelatingPort { get; set; }

        /// <summary>
        /// Element assigned to the port as related object.
        /// </summary>
        public IfcElement RelatedElement { get; set; }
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

            RelatingPort =
                (IfcPort)IfcPort.GenerateIfcPortFromEntityTokenList(entityTokens, ref position);

            RelatedElement =
                (IfcElement)IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position);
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
        public static IFCBasicObject GenerateIfcRelConnectsPortToElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (ifcType == "IFCRELCONNECTSPORTTOELEMENT")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRelConnectsPortToElement(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenListInfo = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenListInfo)
            {
                return null;
            }

            IfcRelConnectsPortToElement tmp = new IfcRelConnectsPortToElement(index);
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
            if (null != RelatingPort && RelatingPort.IsReference())
            {
                referenceIndex = RelatingPort.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatingPort.IsSelectType())
                    {
                        RelatingPort = objectDictionary[referenceIndex] as IfcPort;
                    }
                    else
                    {
                        RelatingPort = new IfcPort(referenceIndex);
                        RelatingPort.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingPort = null;
                }
            }

            if (null != RelatedElement && RelatedElement.IsReference())
            {
                referenceIndex = RelatedElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatedElement.IsSelectType())
                    {
                        RelatedElement = objectDictionary[referenceIndex] as IfcElement;
                    }
                    else
                    {
                        RelatedElement = new IfcElement(referenceIndex);
                        RelatedElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatedElement = null;
                }
            }
        }
        #endregion

    }
}
