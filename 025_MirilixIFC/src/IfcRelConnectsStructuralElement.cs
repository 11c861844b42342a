using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
	/// <summary>
	/// An IfcRelConnectsStructuralElement is a specific IfcRelConnects relationship that establishes the relationship 
	/// between the building element that is represented by its subtypes (e.g. IfcBeam), which has the IfcStructuralItem 
	/// object assigned to it, and an IfcStructuralItem object.
	/// 		NOTE&#160;&#160;&#160;&#160;The IfcRelConnectsStructuralElement relationship is defined as a subtype of IfcRelConnects.
	/// Definition from IAI: To relate structural items or structural actions to the building element, which holds the
	/// structural behavior of that element. The relationship identifies the structural model representation of an 
	/// element that can be used for the integrated mechanical and thermo analysis.
	/// </summary>
    public class IfcRelConnectsStructuralElement: IfcRelConnects
    {
        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsStructuralElement class
        /// </summary>
        public IfcRelConnectsStructuralElement(int index = -1): base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsStructuralElement class
        /// </summary>
        public IfcRelConnectsStructuralElement(IFCObjectReference objectReference): base(objectReference)
        {
        }

        #region RelatingElement
        /// <summary>
        /// After resolution this holds the loaded element, or null when the referenced index was
        /// not loaded or is not an IfcElement.
        /// </summary>
        public IfcElement RelatingElement { get; set; }
        #endregion
        #region RelatedStructuralMember
        /// <summary>
        /// This is resolved the same way as RelatingElement, by swapping the placeholder for the
        /// loaded object or clearing it to null.
        /// </summary>
        public IfcStructuralMember RelatedStructuralMember { get; set; }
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
            // The base attributes come before these in the token order, so the base call must run
            // first to advance position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The relating element is read before the related member because that is the attribute
            // order; both share one position counter.
            RelatingElement = (IfcElement)IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position);
            RelatedStructuralMember = (IfcStructuralMember)IfcStructuralMember.GenerateIfcStructuralMemberFromEntityTokenList(entityTokens, ref position);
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
        public new static IFCBasicObject GenerateIfcRelConnectsStructuralElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index=-1)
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
            // A matching type means the attribute list follows in the next token; any other token
            // is tried as a reference like #12.
            string type = IFCDataTransformation.GetType(entityBuffer);
            if (type == "IFCRELCONNECTSSTRUCTURALELEMENT")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityBuffer);
                // Only a non-negative index counts as a reference; anything else falls through to
                // the list check.
                if (referenceIndex >= 0)
                {
                    // this is a reference so increment the postition and return a new instance of this class with the reference index
                    position++;
                    // This returns an empty placeholder that holds only the index; its attributes
                    // are filled in later by ResolveReferences.
                    return new IfcRelConnectsStructuralElement(new IFCObjectReference(referenceIndex));
                }
            }

            // get the list of tokens that are a list. If this is null then we cannot generate this entity type from the list passed in
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a token list there is nothing to parse, so null is returned and position is
            // left where it was.
            if (entityTokenList == null)
            {
                return null;
            }
            IfcRelConnectsStructuralElement entity = new IfcRelConnectsStructuralElement(index);
            position++;
            // Member parsing indexes the children of the list from zero and does not touch the
            // outer position.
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
            // The base references are resolved before this class's own references.
            base.ResolveReferences(objectDictionary);
            int index;
            // Values parsed inline are not references and are left alone.
            if (RelatingElement != null && RelatingElement.IsReference())
            {
                index = RelatingElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!RelatingElement.IsSelectType())
                    {
                        // If the stored object is not an IfcElement, the as-cast leaves
                        // RelatingElement null.
                        RelatingElement = objectDictionary[index] as IfcElement; // RelatingElement is of type IfcElement
                    }
                    else
                    {
                        // For select types a new wrapper is built from the index and resolved
                        // recursively, instead of being cast directly.
                        RelatingElement = new IfcElement(index);
                        RelatingElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    RelatingElement = null;
                }
            }
            // The same resolution applies to the structural member: a missing index clears it, and
            // a mismatched type yields null.
            if (RelatedStructuralMember != null && RelatedStructuralMember.IsReference())
            {
                index = RelatedStructuralMember.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!RelatedStructuralMember.IsSelectType())
                    {
                        RelatedStructuralMember = objectDictionary[index] as IfcStructuralMember; // RelatedStructuralMember is of type IfcStructuralMember
                    }
                    else
                    {
                        RelatedStructuralMember = new IfcStructuralMember(index);
                        RelatedStructuralMember.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    RelatedStructuralMember = null;
                }
            }}
    }
}
