using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
	/// <summary>
	/// The IfcRelCoversBldgElements relationship designates the assignment of coverings to other elements through the 
	/// IfcRelCoversBldgElements relationship. 
	/// 		NOTE&#160;&#160;&#160;&#160;The RealCoversBldgElements relationship is a subtype of IfcRelConnects
	/// Definition from IAI: Covering relationship that represents the covering of a wall, a floor, or a ceiling.
	/// </summary>
    public class IfcRelCoversBldgElements: IfcRelConnects
    {
        /// <summary>
        /// Initializes a new instance of the IfcRelCoversBldgElements class
        /// </summary>
        public IfcRelCoversBldgElements(int index = -1): base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IfcRelCoversBldgElements class
        /// </summary>
        public IfcRelCoversBldgElements(IFCObjectReference objectReference): base(objectReference)
        {
        }

        #region RelatingBuildingElement
        /// <summary>
        /// This is the first attribute after the base ones, ahead of the coverings list.
        /// </summary>
        public IfcElement RelatingBuildingElement { get; set; }
        #endregion
        #region RelatedCoverings
        /// <summary>
        /// Always a list after parsing; unresolved or optional entries are null.
        /// </summary>
        public List<IfcCovering> RelatedCoverings { get; set; }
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
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The element is read before the list because the file order puts it first.
            RelatingBuildingElement = (IfcElement)IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position);
            int dataCount = 0;
            int dataMax = 0;
            int loopCounter = 0;
            IFCEntityTokenList entityTokenList = null;
            RelatedCoverings = new List<IfcCovering>();
            // The list token is consumed even if it is not a list, and that leaves
            // RelatedCoverings empty.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                dataCount = 0;
                loopCounter = 0;
                dataMax = entityTokenList.Children.Count();
                // loopCounter limits the loop to one pass per child, so it always ends even if
                // dataCount stops moving.
                while (loopCounter++ < dataMax && dataCount < dataMax)
                {
                    // Each call advances dataCount; an optional child adds a null entry.
                    IfcCovering token = (IfcCovering) IfcCovering.GenerateIfcCoveringFromEntityTokenList(entityTokenList.Children, ref dataCount);
                    RelatedCoverings.Add(token);
                }
            }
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
        public new static IFCBasicObject GenerateIfcRelCoversBldgElementsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index=-1)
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
            // Only an exact type match reads an attribute list here.
            if (type == "IFCRELCOVERSBLDGELEMENTS")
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
                    // The placeholder holds the index and nothing else until resolution.
                    return new IfcRelCoversBldgElements(new IFCObjectReference(referenceIndex));
                }
            }

            // get the list of tokens that are a list. If this is null then we cannot generate this entity type from the list passed in
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned when no attribute list follows, and position is left unchanged.
            if (entityTokenList == null)
            {
                return null;
            }
            IfcRelCoversBldgElements entity = new IfcRelCoversBldgElements(index);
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
            int index;
            if (RelatingBuildingElement != null && RelatingBuildingElement.IsReference())
            {
                index = RelatingBuildingElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!RelatingBuildingElement.IsSelectType())
                    {
                        // If the loaded object is not an IfcElement, the as-cast gives null.
                        RelatingBuildingElement = objectDictionary[index] as IfcElement; // RelatingBuildingElement is of type IfcElement
                    }
                    else
                    {
                        RelatingBuildingElement = new IfcElement(index);
                        RelatingBuildingElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    RelatingBuildingElement = null;
                }
            }
            if (RelatedCoverings != null)
            {
                // Entries are swapped in place, so the count taken at the start stays valid.
                for (int i = RelatedCoverings.Count, j = 0; j < i; j++)
                {
                    if (RelatedCoverings[j] != null && RelatedCoverings[j].IsReference())
                    {
                        index = RelatedCoverings[j].ObjectReference.ReferenceIndex;
                        IfcCovering temp = null;
                        if (objectDictionary.ContainsKey(index))
                        {
                            // ObjectDictionary contains the object so update
                            if (!RelatedCoverings[j].IsSelectType())
                            {
                                // If the loaded object is not an IfcCovering, the as-cast gives
                                // null.
                                temp = objectDictionary[index] as IfcCovering; // RelatedCoverings is of type IfcCovering
                            }
                            else
                            {
                                temp = new IfcCovering(index);
                                temp.ResolveReferences(objectDictionary);
                            }
                        }
                        // A null is inserted when the index is missing, which keeps the list
                        // length and order.
                        RelatedCoverings.RemoveAt(j);
                        RelatedCoverings.Insert(j, temp);
                    }
                }
            }}
    }
}
