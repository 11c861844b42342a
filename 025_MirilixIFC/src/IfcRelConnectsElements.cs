using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// The connection of two elements in a dependency relationship, consisting of a relating element and a related element, including optional connection information.
    /// </summary>
    public class IfcRelConnectsElements : IfcRelConnects
    {
        #region Constructor
        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="index">Index of the object.</param>
        public IfcRelConnectsElements(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcRelConnectsElements(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Description of a connection, e.g.\ shape of the elements at the location they are connected.
        /// </summary>
        public IfcConnectionGeometry ConnectionGeometry { get; set; }

        /// <summary>
        /// Element that provides the 'connect shape'.
        /// </summary>
        public IfcElement RelatingElement { get; set; }

        /// <summary>
        /// Element that is detached in ON/OFF manner.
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

            // Note: this property may return a null value.
            ConnectionGeometry =
                (IfcConnectionGeometry)IfcConnectionGeometry.GenerateIfcConnectionGeometryFromEntityTokenList(entityTokens, ref position);

            RelatingElement =
                (IfcElement)IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position);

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
        public static IFCBasicObject GenerateIfcRelConnectsElementsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (ifcType == "IFCRELCONNECTSELEMENTS")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRelConnectsElements(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenListInfo = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenListInfo)
            {
                return null;
            }

            IfcRelConnectsElements tmp = new IfcRelConnectsElements(index);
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
            if (null != ConnectionGeometry && ConnectionGeometry.IsReference())
            {
                referenceIndex = ConnectionGeometry.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ConnectionGeometry.IsSelectType())
                    {
                        ConnectionGeometry = objectDictionary[referenceIndex] as IfcConnectionGeometry;
                    }
                    else
                    {
                        ConnectionGeometry = new IfcConnectionGeometry(referenceIndex);
                        ConnectionGeometry.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ConnectionGeometry = null;
                }
            }

            if (null != RelatingElement && RelatingElement.IsReference())
            {
                referenceIndex = RelatingElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatingElement.IsSelectType())
                    {
                        RelatingElement = objectDictionary[referenceIndex] as IfcElement;
                    }
                    else
                    {
                        RelatingElement = new IfcElement(referenceIndex);
                        RelatingElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingElement = null;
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
