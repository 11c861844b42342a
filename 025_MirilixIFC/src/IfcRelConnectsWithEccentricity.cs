using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
	/// <summary>
	/// An IfcRelConnectsWithEccentricity is a specific IfcRelConnectsStructuralMember relationship that converts 
	/// the physical connections between members that do not overlay each other, to a consistent representation of 
	/// this force transfer. It does this by the use of:
	/// 		• Physical connectivity model (eccentric connections between structural members and structural 
	/// 			connections).
	/// 		• Loads and/or results which are transferred between structural members and structural connections.
	/// 		• Boundary conditions which apply to both structural members and structural connections.
	/// 		• Virtual rigid objects and supports to transfer stresses and displacements.
	/// 		NOTE&#160;&#160;&#160;&#160;The IfcRelConnectsWithEccentricity relationship is defined as a subtype of
	/// IfcRelConnectsStructuralMember.
	/// Definition from IAI: The IfcRelConnectsWithEccentricity relationship converts the physical connections between 
	/// members, which do not overlay each other (e.g. eccentric connections), into a consistent model with rigid 
	/// member elements. There  are two main tasks which must be solved in this case:
	/// 		• Transfer of internal forces, stresses etc. between members which do not overlay each other.
	/// 		• Calculation of internal forces due to external and member end forces based on the deformed shape.
	/// The eccentric relationship replaces the point connection in IfcRelConnectsStructuralMember by a line:
	/// 		• To generate and add two objects between the members. Their ends are at the connection point.
	/// The relationship creates a physical fictitious connection between connected member ends:
	/// 		• Line segment (fictitious member elements, rigid).
	/// 		• Point support (face support, see IfcStructuralSurfaceConnection).
	/// </summary>
    public class IfcRelConnectsWithEccentricity: IfcRelConnectsStructuralMember
    {
        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsWithEccentricity class
        /// </summary>
        public IfcRelConnectsWithEccentricity(int index = -1): base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsWithEccentricity class
        /// </summary>
        public IfcRelConnectsWithEccentricity(IFCObjectReference objectReference): base(objectReference)
        {
        }

        #region ConnectionConstraint
        /// <summary>
        /// This is the one attribute added beyond IfcRelConnectsStructuralMember; it is read last,
        /// after all six inherited attributes.
        /// </summary>
        public IfcConnectionGeometry ConnectionConstraint { get; set; }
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
            // The base call reads the relating member through the coordinate system and leaves
            // position on the token after them, which is where this attribute begins.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // If an attribute is added to or removed from the base parser, this read lands on the
            // wrong token.
            ConnectionConstraint = (IfcConnectionGeometry)IfcConnectionGeometry.GenerateIfcConnectionGeometryFromEntityTokenList(entityTokens, ref position);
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
        public new static IFCBasicObject GenerateIfcRelConnectsWithEccentricityFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index=-1)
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
            // The exact type name is required; a token naming the parent type falls through to the
            // reference check.
            if (type == "IFCRELCONNECTSWITHECCENTRICITY")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityBuffer);
                // Only a non-negative index counts as a reference to an already-numbered object.
                if (referenceIndex >= 0)
                {
                    // this is a reference so increment the postition and return a new instance of this class with the reference index
                    position++;
                    // Because this is a placeholder, both the inherited and the own attributes
                    // stay unset until ResolveReferences runs.
                    return new IfcRelConnectsWithEccentricity(new IFCObjectReference(referenceIndex));
                }
            }

            // get the list of tokens that are a list. If this is null then we cannot generate this entity type from the list passed in
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Null is returned, with position unchanged, when the token is not an attribute list.
            if (entityTokenList == null)
            {
                return null;
            }
            IfcRelConnectsWithEccentricity entity = new IfcRelConnectsWithEccentricity(index);
            position++;
            // The children are parsed from index zero; the outer position has already moved past
            // the list.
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
            // The base resolves the six inherited properties before this class resolves its own.
            base.ResolveReferences(objectDictionary);
            int index;
            // An inline connection geometry is not a reference and is kept as it is.
            if (ConnectionConstraint != null && ConnectionConstraint.IsReference())
            {
                index = ConnectionConstraint.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!ConnectionConstraint.IsSelectType())
                    {
                        // If the loaded object is not an IfcConnectionGeometry, the as-cast leaves
                        // the property null.
                        ConnectionConstraint = objectDictionary[index] as IfcConnectionGeometry; // ConnectionConstraint is of type IfcConnectionGeometry
                    }
                    else
                    {
                        // A select-type value is rebuilt from the index and resolves itself
                        // recursively.
                        ConnectionConstraint = new IfcConnectionGeometry(index);
                        ConnectionConstraint.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    ConnectionConstraint = null;
                }
            }}
    }
}
