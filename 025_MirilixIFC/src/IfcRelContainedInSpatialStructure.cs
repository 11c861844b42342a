using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
	/// <summary>
	/// An IfcRelContainedInSpatialStructure is a specific IfcRelConnects relationship that establishes the
	/// relationship between an IfcSpatialStructureElement an the elements, which are directly contained in this spatial 
	/// structure element, i.e. are spatially located inside the containing spatial structure element. 
	/// 		NOTE&#160;&#160;&#160;&#160;The IfcRelContainedInSpatialStructure relationship is defined as a subtype of IfcRelConnects.
	/// The IfcRelContainedInSpatialStructure may assign objects like spaces, structural members, physical elements, 
	/// e.g. IfcBuildingElement or IfcFurnishingElement or IfcFurnitureType, groups, etcetera to an
	/// IfcProductDefinitionShape within an IfcLocalPlacement. This local placement defines their relative placement
	/// inside of the container space (the one that is referenced by IfcRelContainedInSpatialStructure.RelatingStructure).
	/// The relative placement of the container (e.g. an IfcSite or IfcBuilding) for the objects is given by the
	/// IfcLocalPlacement assigned to that container.
	/// </summary>
    public class IfcRelContainedInSpatialStructure: IfcRelConnects
    {
        /// <summary>
        /// Initializes a new instance of the IfcRelContainedInSpatialStructure class
        /// </summary>
        public IfcRelContainedInSpatialStructure(int index = -1): base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IfcRelContainedInSpatialStructure class
        /// </summary>
        public IfcRelContainedInSpatialStructure(IFCObjectReference objectReference): base(objectReference)
        {
        }

        #region RelatedElements
        /// <summary>
        /// Always a list after parsing; after resolution, entries whose references could not be
        /// found are null but keep their slot.
        /// </summary>
        public List<IfcProduct> RelatedElements { get; set; }
        #endregion
        #region RelatingStructure
        /// <summary>
        /// The containing structure is read after the element list, following the attribute order.
        /// </summary>
        public IfcSpatialStructureElement RelatingStructure { get; set; }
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
            // The base attributes come first; after them position points at the element list
            // token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int dataCount = 0;
            int dataMax = 0;
            int loopCounter = 0;
            IFCEntityTokenList entityTokenList = null;
            RelatedElements = new List<IfcProduct>();
            // The list token is consumed whatever its kind, so RelatingStructure is still read
            // from the correct position.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                dataCount = 0;
                loopCounter = 0;
                dataMax = entityTokenList.Children.Count();
                // The loop runs at most once per child, which bounds it even if a generator fails
                // to advance dataCount.
                while (loopCounter++ < dataMax && dataCount < dataMax)
                {
                    // An optional child yields a null entry but still advances dataCount.
                    IfcProduct token = (IfcProduct) IfcProduct.GenerateIfcProductFromEntityTokenList(entityTokenList.Children, ref dataCount);
                    RelatedElements.Add(token);
                }
            }
            // This reads from the outer token list, not from the children.
            RelatingStructure = (IfcSpatialStructureElement)IfcSpatialStructureElement.GenerateIfcSpatialStructureElementFromEntityTokenList(entityTokens, ref position);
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
        public new static IFCBasicObject GenerateIfcRelContainedInSpatialStructureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index=-1)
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
            // An exact type match is required to take the attribute-list path.
            if (type == "IFCRELCONTAINEDINSPATIALSTRUCTURE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityBuffer);
                // A non-negative index means the token is a reference.
                if (referenceIndex >= 0)
                {
                    // this is a reference so increment the postition and return a new instance of this class with the reference index
                    position++;
                    // The placeholder keeps only the index until ResolveReferences runs.
                    return new IfcRelContainedInSpatialStructure(new IFCObjectReference(referenceIndex));
                }
            }

            // get the list of tokens that are a list. If this is null then we cannot generate this entity type from the list passed in
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned, and position left unchanged, when the token is not a list.
            if (entityTokenList == null)
            {
                return null;
            }
            IfcRelContainedInSpatialStructure entity = new IfcRelContainedInSpatialStructure(index);
            position++;
            // Children are parsed from index zero.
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
            // Base references are resolved before the contained elements.
            base.ResolveReferences(objectDictionary);
            int index = 0;
            if (RelatedElements != null)
            {
                // Each entry is replaced in place, so the count taken at the start stays valid.
                for (int i = RelatedElements.Count, j = 0; j < i; j++)
                {
                    if (RelatedElements[j] != null && RelatedElements[j].IsReference())
                    {
                        index = RelatedElements[j].ObjectReference.ReferenceIndex;
                        IfcProduct temp = null;
                        if (objectDictionary.ContainsKey(index))
                        {
                            // ObjectDictionary contains the object so update
                            if (!RelatedElements[j].IsSelectType())
                            {
                                // An object that is not an IfcProduct becomes null through the
                                // as-cast.
                                temp = objectDictionary[index] as IfcProduct; // RelatedElements is of type IfcProduct
                            }
                            else
                            {
                                temp = new IfcProduct(index);
                                temp.ResolveReferences(objectDictionary);
                            }
                        }
                        // A null is inserted for a missing index, so the list length is kept.
                        RelatedElements.RemoveAt(j);
                        RelatedElements.Insert(j, temp);
                    }
                }
            }
            // The structure follows the single-value rule: it becomes the loaded object, or null
            // when the index is missing.
            if (RelatingStructure != null && RelatingStructure.IsReference())
            {
                index = RelatingStructure.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!RelatingStructure.IsSelectType())
                    {
                        RelatingStructure = objectDictionary[index] as IfcSpatialStructureElement; // RelatingStructure is of type IfcSpatialStructureElement
                    }
                    else
                    {
                        RelatingStructure = new IfcSpatialStructureElement(index);
                        RelatingStructure.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    RelatingStructure = null;
                }
            }}
    }
}
