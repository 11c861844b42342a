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
    public class IfcProperty : IFCBasicObject
    {
        //**********************************************************
        //    Enumerations...
        //**********************************************************
        #region Custom Entity Properties...
        /// <summary>
        /// A text string used to identify the object.
        /// </summary>
        public IfcIdentifier Name { get; set; }
        /// <summary>
        /// A description of the property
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
        public IfcProperty(int index = -1) :
            base(index)
        {
            //    Initialize any collection properties...
        }
        /// <summary>
        /// Reference Object constructor...
        /// </summary>
        /// <param name="objetReference"></param>
        public IfcProperty(IFCObjectReference objectReference) :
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

            // Name and Description are read in the order they appear in the token list. Each call
            // advances position, so swapping the two lines would assign each field the other's
            // token.
            Name = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Generate an IfcProperty object from an entity token list...
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcPropertyFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                                        ref int position,
                                                                                        int index = -1)
        {
            //  Ensure we are not trying to read past the end of the list...
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //  If this is an optional value, return...
            if (entityTokens[position].IsOptional())
            {
                // An optional marker takes up one slot and leaves the property null.
                position++;
                return null;
            }

            string valueString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(valueString);
            if (type == "IFCPROPERTY")
            {
                // After the type name is consumed, the same list handling below applies as for a
                // bare list.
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
                    // This returns a placeholder holding only the index. ResolveReferences later
                    // swaps it for the real object.
                    return new IfcProperty(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // If no list token is found, null is returned without advancing position.
            if (entityTokenList == null)
                return null;

            IfcProperty dataObject = new IfcProperty(index);
            position++;

            int subPosition = 0;
            // The children are parsed with a fresh sub-position. The outer position has already
            // moved past the whole list token, so it does not depend on how many children were
            // read.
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

            // Only placeholders are replaced here. Fields that were parsed inline are left as they
            // are.
            if (Name != null && Name.IsReference())
            {
                i = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    // For a non-select reference, the looked-up object is cast with "as". If the
                    // stored object has another type, the field becomes null instead of failing.
                    if (!Name.IsSelectType())
                        Name = objectDictionary[i] as IfcIdentifier;
                    else
                    {
                        // For a select type, a fresh wrapper is built on the index and resolves
                        // itself against the same dictionary.
                        Name = new IfcIdentifier(i);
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
        /// <summary>
        /// This function essentially replaces ShowName, and will return the desciprtion as a string
        /// </summary>
        /// <returns></returns>
        public override string GetValueString()
        {
            // This returns the description text, not the name. It is null when there is no
            // description.
            return Description?.Value;
        }
        #endregion
    }
}
