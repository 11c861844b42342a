using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;
namespace Mirilix.IFC
{
    /// <summary>
    /// Partial of IAI IFC 4.0.2.1
    /// 
    /// IFC STEP syntax uses specific enumeration values declared as .(dot)ENUM_VALUE.(dot).  When we convert these
    /// to 'First-level' IFC entities, we have removed the (dot) decorators for readabililty and understanding.
    /// Please add the (dot)'s where appropriate.
    /// </summary>
    public class IfcPropertyConstraintRelationship : IFCBasicObject
    {
        //**********************************************************
        //    Enumerations...
        //**********************************************************
        #region Custom Entity Properties...
        /// <summary>
        /// The constraint that is meant to apply when the related properties are forming a composit. If omitted, all related properties are considered to form a composite.
        /// </summary>
        public IfcConstraint RelatingConstraint { get; set; }
        /// <summary>
        /// Set of properties that apply to this constraint.
        /// </summary>
        public List<IfcProperty> RelatedProperties { get; set; }
        /// <summary>
        /// A name that may be assigned to the constraint relationship.
        /// </summary>
        public IfcLabel Name { get; set; }
        /// <summary>
        /// A longer textual description of the constraint relationship.
        /// </summary>
        public IfcText Description { get; set; }
        //**********************************************************
        //    Utility Methods...
        //**********************************************************
        #endregion
        #region Constructors...
        /// <summary>
        /// Default constructor...
        /// </summary>
        /// <param name="index"></param>
        public IfcPropertyConstraintRelationship(int index = -1) :
            base(index)
        {
            //    Initialize any collection properties...
        }
        /// <summary>
        /// Reference Object constructor...
        /// </summary>
        /// <param name="objetReference"></param>
        public IfcPropertyConstraintRelationship(IFCObjectReference objectReference) :
            base(objectReference) { }
        /// <summary>
        /// Virtual function to take the entity definition provided or derive each property value...
        /// </summary>
        /// <param name="entityTokens"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The relating constraint is read before the property list, following the token order.
            // An optional marker there leaves it null.
            RelatingConstraint = (IfcConstraint)IfcConstraint.GenerateIfcConstraintFromEntityTokenList(entityTokens, ref position);

            int i = 0;
            int k = 0;
            int itemCount = 0;
            IFCEntityTokenList entityTokenList = null;
            // The list is created even when the token is not a list. RelatedProperties is
            // therefore never null after parsing.
            RelatedProperties = new List<IfcProperty>();
            //  Set object indices...
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null &&
                entityTokenList.Children != null)
            {
                i = 0;
                k = 0;
                itemCount = entityTokenList.Children.Count();
                // k caps the loop at itemCount passes, so each pass either reads an item or stops.
                // For example, with 3 children the loop runs at most 3 times.
                while (k++ < itemCount && i < itemCount)
                {
                    IfcProperty dataObject = (IfcProperty)IfcProperty.GenerateIfcPropertyFromEntityTokenList(entityTokenList.Children, ref i);
                    // A null result, such as an optional child, is still added. Positions in the
                    // list therefore match the positions of the children.
                    RelatedProperties.Add(dataObject);
                }
            }

            // Name and Description come after the set, in this order.
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Generate an IfcPropertyConstraintRelationship object from an entity token list...
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcPropertyConstraintRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                                        ref int position,
                                                                                        int index = -1)
        {
            //  Ensure we are not trying to read past the end of the list...
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //  If this is an optional value, return...
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string valueString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(valueString);
            if (type == "IFCPROPERTYCONSTRAINTRELATIONSHIP")
            {
                position++;
            }
            else
            {
                //  Access to an entity via an 'Instance Name'. For example, "#42='IFCFLOWTERMINAL'..."
                int refIndex = IFCDataTransformation.GetReferenceIndex(valueString);
                if (refIndex >= 0)
                {
                    //  Set up Reference to item ID...
                    position++;
                    // This returns a placeholder holding only the reference index, to be swapped
                    // in ResolveReferences.
                    return new IfcPropertyConstraintRelationship(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IfcPropertyConstraintRelationship dataObject = new IfcPropertyConstraintRelationship(index);
            position++;

            int subPosition = 0;
            // The sub-position restarts at zero for the children, independent of the outer
            // position.
            dataObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPosition);
            return dataObject;
        }
        /// <summary>
        /// Replace uint references with references to their associated objects...
        /// </summary>
        /// <param name="objectDictionary"></param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int i = 0;

            if (RelatingConstraint != null && RelatingConstraint.IsReference())
            {
                i = RelatingConstraint.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    if (!RelatingConstraint.IsSelectType())
                        RelatingConstraint = objectDictionary[i] as IfcConstraint;
                    else
                    {
                        RelatingConstraint = new IfcConstraint(i);
                        RelatingConstraint.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingConstraint = null;
            }
            // Each reference in the list is replaced in the same slot. Indices of the other
            // entries do not change.
            if (RelatedProperties != null)
            {
                // The count is taken once. This is valid because RemoveAt followed by Insert
                // leaves the length unchanged.
                for (int j = 0, k = RelatedProperties.Count; j < k; j++)
                {
                    if (RelatedProperties[j] != null && RelatedProperties[j].IsReference())
                    {
                        i = RelatedProperties[j].ObjectReference.ReferenceIndex;
                        IfcProperty dataObject = null;
                        if (objectDictionary.ContainsKey(i))
                        {
                            if (!RelatedProperties[j].IsSelectType())
                                dataObject = objectDictionary[i] as IfcProperty;
                            else
                            {
                                dataObject = new IfcProperty(i);
                                dataObject.ResolveReferences(objectDictionary);
                            }
                        }
                        // The slot is overwritten even when the index was missing from the
                        // dictionary. In that case null is stored, so the list keeps its length
                        // but may hold nulls.
                        RelatedProperties.RemoveAt(j);
                        RelatedProperties.Insert(j, dataObject);
                    }
                }
            }
            // Name is resolved as an IfcLabel and Description as an IfcText. A miss in the
            // dictionary sets that field to null.
            if (Name != null && Name.IsReference())
            {
                i = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    if (!Name.IsSelectType())
                        Name = objectDictionary[i] as IfcLabel;
                    else
                    {
                        Name = new IfcLabel(i);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Name = null;
            }
            if (Description != null && Description.IsReference())
            {
                i = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    if (!Description.IsSelectType())
                        Description = objectDictionary[i] as IfcText;
                    else
                    {
                        Description = new IfcText(i);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Description = null;
            }
        }
        #endregion
    }
}
