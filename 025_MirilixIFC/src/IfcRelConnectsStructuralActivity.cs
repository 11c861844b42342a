using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
	/// <summary>
	/// An IfcRelConnectsStructuralActivity is a specific IfcRelConnects relationship that establishes the
	/// relationship between an actor (which may be a single IfcStructuralLoadOrResult, a single IfcStructuralLoadGroup, or a selection of one or several IfcStructuralLoadOrResult or IfcStructuralLoadGroup in the IfcStructuralActivityAssignmentSelect) and an IfcStructuralAction object.
	/// 		NOTE&#160;&#160;&#160;&#160;The IfcRelConnectsStructuralActivity relationship is defined as a subtype of IfcRelConnects.
	/// Definition from IAI: Defines the actual application of a structural load or result to an individual element or 
	/// an IfcStructuralLoadGroup.
	/// If the relating element is an IfcStructuralLoadGroup, then the activity is applicable, if all individual load 
	/// or result cases are applicable to the related element. If the relating structural load group is changed
	/// the application changes dynamically by all rules applicable to the individual load or result case and the 
	/// group rules attached to it as lined to the IfcRelDefinesByType.
	/// If the relating element is a selection, all load or result cases are applied.
	/// If there is need to be more precise the IfcStructuralAction can be connected to single 
	/// IfcStructuralLoadGroup object via IfcRelConnectsStructuralActivity relationship.
	/// </summary>
    public class IfcRelConnectsStructuralActivity: IfcRelConnects
    {
        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsStructuralActivity class
        /// </summary>
        public IfcRelConnectsStructuralActivity(int index = -1): base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsStructuralActivity class
        /// </summary>
        public IfcRelConnectsStructuralActivity(IFCObjectReference objectReference): base(objectReference)
        {
        }

        #region RelatingElement
        /// <summary>
        /// Filled by parsing either as a placeholder reference or as a parsed value;
        /// ResolveReferences swaps a reference for the loaded object, or sets it to null when the
        /// index is not in the dictionary.
        /// </summary>
        public IfcStructuralActivityAssignmentSelect RelatingElement { get; set; }
        #endregion
        #region RelatedStructuralActivity
        /// <summary>
        /// Follows the same reference-then-resolve rule as RelatingElement, so it is null after
        /// resolution whenever the referenced index was not loaded.
        /// </summary>
        public IfcStructuralActivity RelatedStructuralActivity { get; set; }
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
            // The base attributes come first in the token list, so the base must advance position
            // before this class reads its own two attributes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The order of these two reads matches the attribute order of the entity; swapping
            // them would hand each parser the other's token.
            RelatingElement = (IfcStructuralActivityAssignmentSelect)IfcStructuralActivityAssignmentSelect.GenerateIfcStructuralActivityAssignmentSelectFromEntityTokenList(entityTokens, ref position);
            RelatedStructuralActivity = (IfcStructuralActivity)IfcStructuralActivity.GenerateIfcStructuralActivityFromEntityTokenList(entityTokens, ref position);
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
        public new static IFCBasicObject GenerateIfcRelConnectsStructuralActivityFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index=-1)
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
            // The type name decides the path: a matching name means the next token holds the
            // attribute list, otherwise the token may be a reference such as #12.
            string type = IFCDataTransformation.GetType(entityBuffer);
            if (type == "IFCRELCONNECTSSTRUCTURALACTIVITY")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityBuffer);
                // A negative index means the token is neither this type nor a reference, so
                // parsing falls through and tries the same token as an attribute list.
                if (referenceIndex >= 0)
                {
                    // this is a reference so increment the postition and return a new instance of this class with the reference index
                    position++;
                    // A reference only records its index; the attributes stay unset until
                    // ResolveReferences replaces this placeholder with the loaded object.
                    return new IfcRelConnectsStructuralActivity(new IFCObjectReference(referenceIndex));
                }
            }

            // get the list of tokens that are a list. If this is null then we cannot generate this entity type from the list passed in
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Anything other than a token list cannot hold the attributes, so null is returned; in
            // this case position is not advanced.
            if (entityTokenList == null)
            {
                return null;
            }
            IfcRelConnectsStructuralActivity entity = new IfcRelConnectsStructuralActivity(index);
            position++;
            // Attributes are read from the children of the list, so indexing restarts at zero
            // there while the outer position moves past the whole list.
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
            // The base resolves its own references first, so the whole object is resolved when
            // this method returns.
            base.ResolveReferences(objectDictionary);
            int index;
            // Only placeholders need work; a value parsed inline is kept as it is.
            if (RelatingElement != null && RelatingElement.IsReference())
            {
                index = RelatingElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!RelatingElement.IsSelectType())
                    {
                        // The as-cast gives null if the stored object is of another type, so a
                        // mismatched reference also leaves the property null.
                        RelatingElement = objectDictionary[index] as IfcStructuralActivityAssignmentSelect; // RelatingElement is of type IfcStructuralActivityAssignmentSelect
                    }
                    else
                    {
                        // A select type is rebuilt from the index and resolves itself, because the
                        // dictionary entry may be any member of the select.
                        RelatingElement = new IfcStructuralActivityAssignmentSelect(index);
                        RelatingElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    RelatingElement = null;
                }
            }
            // The same rules as RelatingElement apply: a missing index clears the property, and a
            // wrong type becomes null through the as-cast.
            if (RelatedStructuralActivity != null && RelatedStructuralActivity.IsReference())
            {
                index = RelatedStructuralActivity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!RelatedStructuralActivity.IsSelectType())
                    {
                        RelatedStructuralActivity = objectDictionary[index] as IfcStructuralActivity; // RelatedStructuralActivity is of type IfcStructuralActivity
                    }
                    else
                    {
                        RelatedStructuralActivity = new IfcStructuralActivity(index);
                        RelatedStructuralActivity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    RelatedStructuralActivity = null;
                }
            }}
    }
}
