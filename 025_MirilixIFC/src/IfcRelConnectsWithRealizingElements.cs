using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
	/// <summary>
	/// An IfcRelConnectsWithRealizingElements is a specific IfcRelConnectsElements relationship that provides the
	/// relationship between elements through a list of realizing elements (for example a construction link)
	/// Definition from IAI: The IfcRelConnectsWithRealizingElements relationship is a subtype of IfcRelConnectsElements,
	/// which introduces an additional set of elements that are used to realize the physical connection between the
	/// relating (actual) and the related connected (actual) element. The relating realizing element (via a reference to
	/// IfcRelConnectsWithRealizingElements.RealizingElements) is responsible for carrying and transmitting the loads.
	/// Thus, typical examples for elements realizing a physical connection include nut and bolts or welds.
	/// </summary>
    public class IfcRelConnectsWithRealizingElements: IfcRelConnectsElements
    {
        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsWithRealizingElements class
        /// </summary>
        public IfcRelConnectsWithRealizingElements(int index = -1): base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsWithRealizingElements class
        /// </summary>
        public IfcRelConnectsWithRealizingElements(IFCObjectReference objectReference): base(objectReference)
        {
        }

        #region RealizingElements
        /// <summary>
        /// Always a list after parsing, even an empty one; entries may be null when an item was
        /// optional or its reference could not be resolved.
        /// </summary>
        public List<IfcElement> RealizingElements { get; set; }
        #endregion
        #region ConnectionType
        /// <summary>
        /// The label comes after the element list in the token order.
        /// </summary>
        public IfcLabel ConnectionType { get; set; }
        #endregion

        /// <summary>
        /// Populate the members of this class with the tokens of an entity
        /// </summary>
        /// <param name="entityTokens">the tokens of the entity</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // The base consumes the IfcRelConnectsElements attributes, so position then points at
            // the realizing-elements list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int dataCount = 0;
            int dataMax = 0;
            int loopCounter = 0;
            IFCEntityTokenList entityTokenList = null;
            RealizingElements = new List<IfcElement>();
            // The list token is consumed even when it is not a token list; in that case the
            // collection stays empty and parsing goes on with ConnectionType.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                dataCount = 0;
                loopCounter = 0;
                dataMax = entityTokenList.Children.Count();
                // loopCounter caps the loop at the child count even if a generator does not
                // advance dataCount, so the loop always ends; dataCount stops it once all children
                // are used.
                while (loopCounter++ < dataMax && dataCount < dataMax)
                {
                    // Each call advances dataCount by the tokens it consumes; an optional child
                    // adds a null entry.
                    IfcElement token = (IfcElement) IfcElement.GenerateIfcElementFromEntityTokenList(entityTokenList.Children, ref dataCount);
                    RealizingElements.Add(token);
                }
            }
            // ConnectionType is read from the outer list, after the element list token.
            ConnectionType = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate an instance of this class from a list of tokens
        /// </summary>
        /// <remarks>The position is passed by reference. If the instance of this class is of
        /// optional type at the position then this method will return null and increment
        /// the position. Derived classes that have a member variable for type must override this function.</remarks>
        /// <param name="entityTokens">the list of tokens to generate this instance from</param>
        /// <param name="position">the current position of the tokens (updated with the same value as changed in the member method calls)</param>
        /// <param name="index">the index of the tokens</param>
        /// <returns>returns an object of type IFCBasicObject</returns>
        public new static IFCBasicObject GenerateIfcRelConnectsWithRealizingElementsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index=-1)
        {
            // if list is null or the current position is greater than the count of list return
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // if type is optional then return null
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // Get entity buffer token. we can then test for if this type is the same as this class, if we remove the reference, or if it is a reference
            string entityBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityBuffer);
            // Only an exact type match takes the attribute-list path.
            if (type == "IFCRELCONNECTSWITHREALIZINGELEMENTS")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityBuffer);
                // A non-negative index marks the token as a reference.
                if (referenceIndex >= 0)
                {
                    // this is a reference so increment the postition and return a new instance of this class with the reference index
                    position++;
                    // The placeholder holds only the index until resolution.
                    return new IfcRelConnectsWithRealizingElements(new IFCObjectReference(referenceIndex));
                }
            }

            // get the list of tokens that are a list. If this is null then we cannot generate this entity type from the list passed in
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a list token, null is returned and position is not advanced.
            if (entityTokenList == null)
            {
                return null;
            }
            IfcRelConnectsWithRealizingElements entity = new IfcRelConnectsWithRealizingElements(index);
            position++;
            // Children are indexed from zero.
            int localPosition = 0;
            entity.GenerateMembersFromEntityTokens(entityTokenList.Children, ref localPosition);
            return entity;
        }

        /// <summary>
        /// Resolve the references (convert IFCObjectReferences to the actual object) to the master dictionary that allows retrieval of objects by id
        /// </summary>
        /// <param name="objectDictionary">the master dictionary</param>
        /// <remarks>This method is will recursivelty resolve the references of the child objects too</remarks>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Base references are resolved first.
            base.ResolveReferences(objectDictionary);
            int index = 0;
            if (RealizingElements != null)
            {
                // The count is taken once, which is safe because each entry is removed and
                // reinserted at the same index, so the length never changes.
                for (int i = RealizingElements.Count, j = 0; j < i; j++)
                {
                    // Null entries and inline values are skipped and stay where they are.
                    if (RealizingElements[j] != null && RealizingElements[j].IsReference())
                    {
                        index = RealizingElements[j].ObjectReference.ReferenceIndex;
                        IfcElement temp = null;
                        if (objectDictionary.ContainsKey(index))
                        {
                            // ObjectDictionary contains the object so update
                            if (!RealizingElements[j].IsSelectType())
                            {
                                // The as-cast gives null for an object that is not an IfcElement.
                                temp = objectDictionary[index] as IfcElement; // RealizingElements is of type IfcElement
                            }
                            else
                            {
                                temp = new IfcElement(index);
                                temp.ResolveReferences(objectDictionary);
                            }
                        }
                        // An entry is always replaced, and with null when the index is missing;
                        // the list keeps its length and order, so positions still match the file.
                        RealizingElements.RemoveAt(j);
                        RealizingElements.Insert(j, temp);
                    }
                }
            }
            if (ConnectionType != null && ConnectionType.IsReference())
            {
                index = ConnectionType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!ConnectionType.IsSelectType())
                    {
                        ConnectionType = objectDictionary[index] as IfcLabel; // ConnectionType is of type IfcLabel
                    }
                    else
                    {
                        ConnectionType = new IfcLabel(index);
                        ConnectionType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    ConnectionType = null;
                }
            }}
    }
}
