using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    /// <summary>
    /// Partial of IAI IFC 4.0.2.1
    /// 
    /// IFC STEP syntax uses specific enumeration values declared as .(dot)ENUM_VALUE.(dot).  When we convert these
    /// to 'First-level' IFC entities, we have removed the (dot) decorators for readabililty and understanding.
    /// Please add the (dot)'s where appropriate.
    /// </summary>
    public class IfcPropertyDependencyRelationship : IFCBasicObject
    {
        //**********************************************************
        //    Enumerations...
        //**********************************************************
        #region Custom Entity Properties...
        ///Depending property in a relationship that defines the interdependency between properties.
        public IfcProperty DependingProperty { get; set; }
        ///Dependant property in a relationship that defines the interdependency between properties.
        public IfcProperty DependantProperty { get; set; }
        ///A name that may be assigned to the interdependency relationship.
        public IfcLabel Name { get; set; }
        ///A longer textual description of the interdependency relationship.
        public IfcText Description { get; set; }
        ///The formula that is used to define the interdependency relationship between the depending and dependant properties.
        public IfcText Expression { get; set; }
        //**********************************************************
        //    Utility Methods...
        //**********************************************************
        #endregion
        #region Constructors...
        /// <summary>
        /// Default constructor...
        /// </summary>
        /// <param name="index"></param>
        public IfcPropertyDependencyRelationship(int index = -1) :
            base(index)
        {
            //    Initialize any collection properties...
        }
        /// <summary>
        /// Reference Object constructor...
        /// </summary>
        /// <param name="objetReference"></param>
        public IfcPropertyDependencyRelationship(IFCObjectReference objectReference) :
            base(objectReference) { }
        /// <summary>
        /// Virtual function to take the entity definition provided or derive each property value...
        /// </summary>
        /// <param name="entityTokens"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base members are read first. The five fields then follow in token order:
            // depending, dependant, name, description, expression.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The depending property comes before the dependant property. Swapping these two lines
            // would reverse the direction of the dependency.
            DependingProperty = (IfcProperty)IfcProperty.GenerateIfcPropertyFromEntityTokenList(entityTokens, ref position);
            DependantProperty = (IfcProperty)IfcProperty.GenerateIfcPropertyFromEntityTokenList(entityTokens, ref position);
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            // Description and Expression share a type, so only their order tells them apart.
            Expression = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Generate an IfcPropertyDependencyRelationship object from an entity token list...
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcPropertyDependencyRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens,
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
            if (type == "IFCPROPERTYDEPENDENCYRELATIONSHIP")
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
                    // This returns a placeholder holding only the reference index, to be resolved
                    // later.
                    return new IfcPropertyDependencyRelationship(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IfcPropertyDependencyRelationship dataObject = new IfcPropertyDependencyRelationship(index);
            position++;

            int subPosition = 0;
            // The children are parsed with their own counter starting at zero, independent of the
            // outer position.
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

            // Each of the five fields is resolved on its own. An index missing from the dictionary
            // nulls only that field.
            if (DependingProperty != null && DependingProperty.IsReference())
            {
                i = DependingProperty.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    // For a non-select reference, "as IfcProperty" yields null when the stored
                    // object is a different type.
                    if (!DependingProperty.IsSelectType())
                        DependingProperty = objectDictionary[i] as IfcProperty;
                    else
                    {
                        // For a select type, a new wrapper is built on the index and resolves
                        // itself recursively against the same dictionary.
                        DependingProperty = new IfcProperty(i);
                        DependingProperty.ResolveReferences(objectDictionary);
                    }
                }
                else
                    DependingProperty = null;
            }
            if (DependantProperty != null && DependantProperty.IsReference())
            {
                i = DependantProperty.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    if (!DependantProperty.IsSelectType())
                        DependantProperty = objectDictionary[i] as IfcProperty;
                    else
                    {
                        DependantProperty = new IfcProperty(i);
                        DependantProperty.ResolveReferences(objectDictionary);
                    }
                }
                else
                    DependantProperty = null;
            }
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
            // Expression is resolved last, in the same way as Description.
            if (Expression != null && Expression.IsReference())
            {
                i = Expression.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    if (!Expression.IsSelectType())
                        Expression = objectDictionary[i] as IfcText;
                    else
                    {
                        Expression = new IfcText(i);
                        Expression.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Expression = null;
            }
        }
        #endregion
    }
}
