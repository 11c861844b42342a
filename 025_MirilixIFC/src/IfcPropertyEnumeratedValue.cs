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
    public class IfcPropertyEnumeratedValue : IfcSimpleProperty
    {
        //**********************************************************
        //    Enumerations...
        //**********************************************************
        #region Custom Entity Properties...
        /// <summary>
        /// The possible value (or set of values) of this property so far as the value may be defined.
        /// </summary>
        public List<IfcValue> EnumerationValues { get; set; }
        /// <summary>
        /// This references a globaly defined set of values that might be assigned to this property.
        /// </summary>
        public IfcPropertyEnumeration EnumerationReference { get; set; }
        //**********************************************************
        //    Utility Methods...
        //**********************************************************
        #endregion
        #region Constructors...
        /// <summary>
        /// Default constructor...
        /// </summary>
        /// <param name="index"></param>
        public IfcPropertyEnumeratedValue(int index = -1) :
            base(index)
        {
            //    Initialize any collection properties...
        }
        /// <summary>
        /// Reference Object constructor...
        /// </summary>
        /// <param name="objetReference"></param>
        public IfcPropertyEnumeratedValue(IFCObjectReference objectReference) :
            base(objectReference) { }
        /// <summary>
        /// Virtual function to take the entity definition provided or derive each property value...
        /// </summary>
        /// <param name="entityTokens"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base members come first. The value set and the enumeration reference then follow
            // in that order.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int i = 0;
            int k = 0;
            int itemCount = 0;
            IFCEntityTokenList entityTokenList = null;
            // The list is always created, so EnumerationValues is empty rather than null when the
            // token is not a list.
            EnumerationValues = new List<IfcValue>();
            //  Set object indices...
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null &&
                entityTokenList.Children != null)
            {
                i = 0;
                k = 0;
                itemCount = entityTokenList.Children.Count();
                // The loop makes at most itemCount passes. With 4 children it stops after 4
                // passes, even if a child read fails to advance i.
                while (k++ < itemCount && i < itemCount)
                {
                    IfcValue dataObject = (IfcValue)IfcValue.GenerateIfcValueFromEntityTokenList(entityTokenList.Children, ref i);
                    // Null results are kept, which preserves the positions of the children.
                    EnumerationValues.Add(dataObject);
                }
            }
            // If the enumeration reference is missing or optional, it stays null.
            EnumerationReference = (IfcPropertyEnumeration)IfcPropertyEnumeration.GenerateIfcPropertyEnumerationFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Generate an IfcPropertyEnumeratedValue object from an entity token list...
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcPropertyEnumeratedValueFromEntityTokenList(List<IFCEntityToken> entityTokens,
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
            if (type == "IFCPROPERTYENUMERATEDVALUE")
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
                    return new IfcPropertyEnumeratedValue(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IfcPropertyEnumeratedValue dataObject = new IfcPropertyEnumeratedValue(index);
            position++;

            int subPosition = 0;
            // The children are parsed from index zero. The outer position has already stepped past
            // the list.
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

            if (EnumerationValues != null)
            {
                // The count is captured once. This holds because each replacement removes one
                // entry and inserts one.
                for (int j = 0, k = EnumerationValues.Count; j < k; j++)
                {
                    if (EnumerationValues[j] != null && EnumerationValues[j].IsReference())
                    {
                        i = EnumerationValues[j].ObjectReference.ReferenceIndex;
                        IfcValue dataObject = null;
                        if (objectDictionary.ContainsKey(i))
                        {
                            if (!EnumerationValues[j].IsSelectType())
                                dataObject = objectDictionary[i] as IfcValue;
                            else
                            {
                                dataObject = new IfcValue(i);
                                dataObject.ResolveReferences(objectDictionary);
                            }
                        }
                        // The slot is replaced even on a dictionary miss, leaving null there. The
                        // list's length and order are kept.
                        EnumerationValues.RemoveAt(j);
                        EnumerationValues.Insert(j, dataObject);
                    }
                }
            }
            // An enumeration-reference index that is not in the dictionary becomes null.
            if (EnumerationReference != null && EnumerationReference.IsReference())
            {
                i = EnumerationReference.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    if (!EnumerationReference.IsSelectType())
                        EnumerationReference = objectDictionary[i] as IfcPropertyEnumeration;
                    else
                    {
                        EnumerationReference = new IfcPropertyEnumeration(i);
                        EnumerationReference.ResolveReferences(objectDictionary);
                    }
                }
                else
                    EnumerationReference = null;
            }
        }
        #endregion
    }
}
