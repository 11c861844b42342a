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
    public class IfcPropertyBoundedValue : IfcSimpleProperty
    {
        //**********************************************************
        //    Enumerations...
        //**********************************************************
        #region Custom Entity Properties...
        /// <summary>
        /// The possible value inherent in the property, defined by a numerical, measured, or descriptive value, or by a reference to an object which is stating the value.
        /// </summary>
        public IfcValue UpperBoundValue { get; set; }
        /// <summary>
        /// The possible value inherent in the property, defined by a numerical, measured, or descriptive value, or by a reference to an object which is stating the value.
        /// </summary>
        public IfcValue LowerBoundValue { get; set; }
        ///If the value is numeric, this provides the unit under which it was done.If no unit is given the value is unit less for the type of NUMERIC, otherwise it is using the units assigned for this type according to IfcUnitAssignment.
        public IfcUnit Unit { get; set; }
        //**********************************************************
        //    Utility Methods...
        //**********************************************************
        #endregion
        #region Constructors...
        /// <summary>
        /// Default constructor...
        /// </summary>
        /// <param name="index"></param>
        public IfcPropertyBoundedValue(int index = -1) :
            base(index)
        {
            //    Initialize any collection properties...
        }
        /// <summary>
        /// Reference Object constructor...
        /// </summary>
        /// <param name="objetReference"></param>
        public IfcPropertyBoundedValue(IFCObjectReference objectReference) :
            base(objectReference) { }
        /// <summary>
        /// Virtual function to take the entity definition provided or derive each property value...
        /// </summary>
        /// <param name="entityTokens"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base members are read first, so UpperBound, LowerBound and Unit start where the
            // base left position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The upper bound is read before the lower bound, following the token order in the
            // list. Swapping these lines would invert the range.
            UpperBoundValue = (IfcValue)IfcValue.GenerateIfcValueFromEntityTokenList(entityTokens, ref position);
            LowerBoundValue = (IfcValue)IfcValue.GenerateIfcValueFromEntityTokenList(entityTokens, ref position);
            // If the list ends before the unit, the generator returns null and leaves the unit
            // unset.
            Unit = (IfcUnit)IfcUnit.GenerateIfcUnitFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// Generate an IfcPropertyBoundedValue object from an entity token list...
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcPropertyBoundedValueFromEntityTokenList(List<IFCEntityToken> entityTokens,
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
            if (type == "IFCPROPERTYBOUNDEDVALUE")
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
                    // This returns a placeholder holding only the reference index.
                    // ResolveReferences later swaps it for the real object.
                    return new IfcPropertyBoundedValue(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a list token, null is returned and position stays on the unexpected token.
            if (entityTokenList == null)
                return null;

            IfcPropertyBoundedValue dataObject = new IfcPropertyBoundedValue(index);
            position++;

            int subPosition = 0;
            // The members are read from the list children with their own counter starting at zero.
            // The outer position has already moved past the list.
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

            // Each of the three fields is resolved on its own. A miss in the dictionary nulls only
            // that one field.
            if (UpperBoundValue != null && UpperBoundValue.IsReference())
            {
                i = UpperBoundValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    // For a non-select reference, "as IfcValue" yields null when the stored object
                    // is not an IfcValue.
                    if (!UpperBoundValue.IsSelectType())
                        UpperBoundValue = objectDictionary[i] as IfcValue;
                    else
                    {
                        // For a select value, a new IfcValue is built on the index and resolves
                        // itself against the same dictionary.
                        UpperBoundValue = new IfcValue(i);
                        UpperBoundValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                    UpperBoundValue = null;
            }
            if (LowerBoundValue != null && LowerBoundValue.IsReference())
            {
                i = LowerBoundValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    if (!LowerBoundValue.IsSelectType())
                        LowerBoundValue = objectDictionary[i] as IfcValue;
                    else
                    {
                        LowerBoundValue = new IfcValue(i);
                        LowerBoundValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                    LowerBoundValue = null;
            }
            // An unresolved unit index becomes null.
            if (Unit != null && Unit.IsReference())
            {
                i = Unit.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(i))
                {
                    if (!Unit.IsSelectType())
                        Unit = objectDictionary[i] as IfcUnit;
                    else
                    {
                        Unit = new IfcUnit(i);
                        Unit.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Unit = null;
            }
        }
        #endregion
    }
}
