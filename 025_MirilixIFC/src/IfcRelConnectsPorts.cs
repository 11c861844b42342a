using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// The connection of two ports in a distribution network.
    /// </summary>
    public class IfcRelConnectsPorts : IfcRelConnects
    {
        #region Constructor
        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="index">Index of the object.</param>
        public IfcRelConnectsPorts(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcRelConnectsPorts(IFCObjectReference objectReference)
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
        /// Port that is connected as related object.
        /// </summary>
        public IfcPort RelatedPort { get; set; }

        /// <summary>
        /// Element that realizes the connection of the ports.
        /// </summary>
        public IfcElement RealizingElement { get; set; }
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

            RelatedPort =
                (IfcPort)IfcPort.GenerateIfcPortFromEntityTokenList(entityTokens, ref position);

            RealizingElement =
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
        public static IFCBasicObject GenerateIfcRelConnectsPortsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (ifcType == "IFCRELCONNECTSPORTS")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRelConnectsPorts(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenListInfo = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenListInfo)
            {
                return null;
            }

            IfcRelConnectsPorts tmp = new IfcRelConnectsPorts(index);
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

            if (null != RelatedPort && RelatedPort.IsReference())
            {
                referenceIndex = RelatedPort.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatedPort.IsSelectType())
                    {
                        RelatedPort = objectDictionary[referenceIndex] as IfcPort;
                    }
                    else
                    {
                        RelatedPort = new IfcPort(referenceIndex);
                        RelatedPort.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatedPort = null;
                }
            }

            if (null != RealizingElement && RealizingElement.IsReference())
            {
                referenceIndex = RealizingElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RealizingElement.IsSelectType())
                    {
                        RealizingElement = objectDictionary[referenceIndex] as IfcElement;
                    }
                    else
                    {
                        RealizingElement = new IfcElement(referenceIndex);
                        RealizingElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RealizingElement = null;
                }
            }
        }
        #endregion
    }
}
