using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
	/// <summary>
	/// An IfcRelConnectsStructuralMember is a specific IfcRelConnects relationship that establishes the relationship 
	/// between a structural member and an assigned structural connection. Any structural boundary condition is 
	/// associated with the structural member at this structural connection.
	/// 		NOTE&#160;&#160;&#160;&#160;The IfcRelConnectsStructuralMember relationship is defined as a subtype of IfcRelConnects.
	/// Definition from IAI: The relationship connects structural members such as beams, columns, slabs, walls, etc.
	/// with other structural members or connections. Member Connections will allow the connection and data transfer of
	/// geometric and physical properties.
	/// </summary>
    public class IfcRelConnectsStructuralMember: IfcRelConnects
    {
        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsStructuralMember class
        /// </summary>
        public IfcRelConnectsStructuralMember(int index = -1): base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IfcRelConnectsStructuralMember class
        /// </summary>
        public IfcRelConnectsStructuralMember(IFCObjectReference objectReference): base(objectReference)
        {
        }

        #region RelatingStructuralMember
        /// <summary>
        /// The six properties below are read in declaration order from the token list, after the
        /// attributes of IfcRelConnects.
        /// </summary>
        public IfcStructuralMember RelatingStructuralMember { get; set; }
        #endregion
        #region RelatedStructuralConnection
        public IfcStructuralConnection RelatedStructuralConnection { get; set; }
        #endregion
        #region AppliedCondition
        /// <summary>
        /// Any of these may be null after parsing if the token was optional, or after resolution if
        /// its index was not loaded.
        /// </summary>
        public IfcBoundaryCondition AppliedCondition { get; set; }
        #endregion
        #region AdditionalConditions
        public IfcStructuralConnectionCondition AdditionalConditions { get; set; }
        #endregion
        #region SupportedLength
        /// <summary>
        /// Even a measure value goes through the reference check, so it is cleared only when it
        /// holds an unresolved index.
        /// </summary>
        public IfcLengthMeasure SupportedLength { get; set; }
        #endregion
        #region ConditionCoordinateSystem
        public IfcAxis2Placement3D ConditionCoordinateSystem { get; set; }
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
            // Derived classes such as IfcRelConnectsWithEccentricity call this after their own
            // base call and then read further attributes, so this method must leave position just
            // past ConditionCoordinateSystem.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Each generator advances position by the tokens it consumes, including an optional
            // token, which it skips and returns as null; this keeps the later attributes aligned.
            RelatingStructuralMember = (IfcStructuralMember)IfcStructuralMember.GenerateIfcStructuralMemberFromEntityTokenList(entityTokens, ref position);
            RelatedStructuralConnection = (IfcStructuralConnection)IfcStructuralConnection.GenerateIfcStructuralConnectionFromEntityTokenList(entityTokens, ref position);
            AppliedCondition = (IfcBoundaryCondition)IfcBoundaryCondition.GenerateIfcBoundaryConditionFromEntityTokenList(entityTokens, ref position);
            AdditionalConditions = (IfcStructuralConnectionCondition)IfcStructuralConnectionCondition.GenerateIfcStructuralConnectionConditionFromEntityTokenList(entityTokens, ref position);
            // If a reading is reordered or dropped, every attribute after it is parsed from the
            // wrong token.
            SupportedLength = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
            ConditionCoordinateSystem = (IfcAxis2Placement3D)IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(entityTokens, ref position);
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
        public new static IFCBasicObject GenerateIfcRelConnectsStructuralMemberFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index=-1)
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
            // An exact type match is required, so a subtype name such as
            // IFCRELCONNECTSWITHECCENTRICITY does not take this path and is instead tried as a
            // reference.
            if (type == "IFCRELCONNECTSSTRUCTURALMEMBER")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityBuffer);
                // A reference token gives a non-negative index; any other value makes the code
                // treat the token as an attribute list.
                if (referenceIndex >= 0)
                {
                    // this is a reference so increment the postition and return a new instance of this class with the reference index
                    position++;
                    // The placeholder keeps only the reference index until resolution.
                    return new IfcRelConnectsStructuralMember(new IFCObjectReference(referenceIndex));
                }
            }

            // get the list of tokens that are a list. If this is null then we cannot generate this entity type from the list passed in
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // When the token is not a list, null is returned and position stays unchanged.
            if (entityTokenList == null)
            {
                return null;
            }
            IfcRelConnectsStructuralMember entity = new IfcRelConnectsStructuralMember(index);
            position++;
            // Children are indexed from zero, separately from the outer position.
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
            // Base references are resolved first, so derived classes inherit fully resolved
            // connection properties.
            base.ResolveReferences(objectDictionary);
            int index;
            // Each property is handled on its own, so one missing index clears only that property.
            if (RelatingStructuralMember != null && RelatingStructuralMember.IsReference())
            {
                index = RelatingStructuralMember.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!RelatingStructuralMember.IsSelectType())
                    {
                        // The as-cast gives null when the loaded object is not an
                        // IfcStructuralMember.
                        RelatingStructuralMember = objectDictionary[index] as IfcStructuralMember; // RelatingStructuralMember is of type IfcStructuralMember
                    }
                    else
                    {
                        // Select-type values are rebuilt from the index and resolve their own
                        // contents.
                        RelatingStructuralMember = new IfcStructuralMember(index);
                        RelatingStructuralMember.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    RelatingStructuralMember = null;
                }
            }
            if (RelatedStructuralConnection != null && RelatedStructuralConnection.IsReference())
            {
                index = RelatedStructuralConnection.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!RelatedStructuralConnection.IsSelectType())
                    {
                        RelatedStructuralConnection = objectDictionary[index] as IfcStructuralConnection; // RelatedStructuralConnection is of type IfcStructuralConnection
                    }
                    else
                    {
                        RelatedStructuralConnection = new IfcStructuralConnection(index);
                        RelatedStructuralConnection.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    RelatedStructuralConnection = null;
                }
            }
            // The boundary condition follows the same rule: it is replaced by the loaded object,
            // or set to null when the index is absent.
            if (AppliedCondition != null && AppliedCondition.IsReference())
            {
                index = AppliedCondition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!AppliedCondition.IsSelectType())
                    {
                        AppliedCondition = objectDictionary[index] as IfcBoundaryCondition; // AppliedCondition is of type IfcBoundaryCondition
                    }
                    else
                    {
                        AppliedCondition = new IfcBoundaryCondition(index);
                        AppliedCondition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    AppliedCondition = null;
                }
            }
            // AdditionalConditions is resolved by the same rule as the properties above.
            if (AdditionalConditions != null && AdditionalConditions.IsReference())
            {
                index = AdditionalConditions.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!AdditionalConditions.IsSelectType())
                    {
                        AdditionalConditions = objectDictionary[index] as IfcStructuralConnectionCondition; // AdditionalConditions is of type IfcStructuralConnectionCondition
                    }
                    else
                    {
                        AdditionalConditions = new IfcStructuralConnectionCondition(index);
                        AdditionalConditions.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    AdditionalConditions = null;
                }
            }
            // A length measure given inline is never a reference, so only indexed values are
            // changed here.
            if (SupportedLength != null && SupportedLength.IsReference())
            {
                index = SupportedLength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!SupportedLength.IsSelectType())
                    {
                        SupportedLength = objectDictionary[index] as IfcLengthMeasure; // SupportedLength is of type IfcLengthMeasure
                    }
                    else
                    {
                        SupportedLength = new IfcLengthMeasure(index);
                        SupportedLength.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    SupportedLength = null;
                }
            }
            // The coordinate system is cleared when its referenced placement was not loaded.
            if (ConditionCoordinateSystem != null && ConditionCoordinateSystem.IsReference())
            {
                index = ConditionCoordinateSystem.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // ObjectDictionary contains the object so update
                    if (!ConditionCoordinateSystem.IsSelectType())
                    {
                        ConditionCoordinateSystem = objectDictionary[index] as IfcAxis2Placement3D; // ConditionCoordinateSystem is of type IfcAxis2Placement3D
                    }
                    else
                    {
                        ConditionCoordinateSystem = new IfcAxis2Placement3D(index);
                        ConditionCoordinateSystem.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // ObjectDictionary does not contain the object so remove reference
                    ConditionCoordinateSystem = null;
                }
            }}
    }
}
