/*
 * Parses one sample of an irregular time series, a timestamp followed by a list of values, and
 * then resolves whichever of them were read as references. GenerateMembersFromEntityTokens reads
 * the timestamp from the shared position and then parses the values list with a separate counter.
 * The static generator handles the absent, typed, reference and plain-list forms, and
 * ResolveReferences replaces the placeholders once every object is in the dictionary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    /// <summary>
    /// IFC4x1 IFC Irregular Time Series Value
    /// </summary>
    /// <remarks>ENTITY IfcIrregularTimeSeriesValue; TimeStamp : IfcDateTimeSelect; ListValues : LIST [ 1 : ? ] OF IfcValue; END_ENTITY;</remarks>
    public  class IfcIrregularTimeSeriesValue : IFCBasicObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IfcIrregularTimeSeriesValue(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcIrregularTimeSeriesValue(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Null when the timestamp token is optional, or when its reference has no dictionary
        /// entry.
        /// </summary>
        public IfcDateTimeSelect TimeStamp { get; set; }
        /// <summary>
        /// Values in file order. A slot may be null for an optional or unresolved value.
        /// </summary>
        public List<IfcValue> ListValues { get; set; }

        /// <summary>
        /// Builder from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            { return; }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The timestamp is read before the list. Its generator advances the shared position,
            // so the list token is the next one.
            this.TimeStamp = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position);

            int pos = 0;
            int count = 0;
            int safety = 0;
            IFCEntityTokenList tokenList = null;

            // The list is created new on each parse, so earlier entries never build up.
            this.ListValues = new List<IfcValue>();

            // Exactly one token is consumed here. If it is not a list with children, ListValues
            // stays empty.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                pos = 0;
                safety = 0;
                count = tokenList.Children.Count();

                // Passes are capped at the number of children, so a value parse that does not
                // advance pos still ends. For example, two children allow at most two calls.
                while (safety++ < count && pos < count)
                {
                    IfcValue tmpLoad = (IfcValue)IfcValue.GenerateIfcValueFromEntityTokenList(tokenList.Children, ref pos);
                    // Null results stay in the list, which keeps each slot lined up with its child
                    // token.
                    ListValues.Add(tmpLoad);
                }
            }
        }

        /// <summary>
        /// Generates IfcIrregularTimeSeriesValue from as a list of entity tokens.
        /// </summary>
        /// <param name="entityTokens">List of entities.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">index.</param>
        /// <returns>IFCBasicObject.</returns>
        public static IFCBasicObject GenerateIfcIrregularTimeSeriesValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            { return null; }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string s = entityTokens[position].EntityTokenBuffer;
            string dataType = IFCDataTransformation.GetType(s);

            if (dataType == "IFCIRREGULARTIMESERIESVALUE")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(s);
                if (reference >= 0)
                {
                    position++;
                    return new IfcIrregularTimeSeriesValue(new IFCObjectReference(reference));
                }
            }

            var children = entityTokens[position] as IFCEntityTokenList;
            if (children == null)
            { return null; }

            var obj = new IfcIrregularTimeSeriesValue(index);
            position++;
            int i = 0;
            obj.GenerateMembersFromEntityTokens(children.Children, ref i);
            return obj;
        }

        /// <summary>
        /// Resolve all object references.
        /// </summary>
        /// <param name="objectDictionary">The object dictionary.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            { return; }

            base.ResolveReferences(objectDictionary);

            int refIndex = 0;

            // A timestamp read as a reference is looked up by its index. A non-select type takes
            // the dictionary entry through as, a select type is rebuilt with that index and
            // resolves itself, and a missing key sets it to null.
            if (this.TimeStamp != null && this.TimeStamp.IsReference())
            {
                refIndex = this.TimeStamp.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!this.TimeStamp.IsSelectType())
                    {
                        this.TimeStamp = objectDictionary[refIndex] as IfcDateTimeSelect;
                    }
                    else
                    {
                        this.TimeStamp = new IfcDateTimeSelect(refIndex);
                        this.TimeStamp.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.TimeStamp = null;
                }
            }

            if (this.ListValues != null)
            {
                for (int i = 0, c = this.ListValues.Count; i < c; i++)
                {
                    // Values that were built inline, and null slots, need no lookup.
                    if (this.ListValues[i] == null || !this.ListValues[i].IsReference())
                    { continue; }
                    refIndex = this.ListValues[i].ObjectReference.ReferenceIndex;

                    // Value stays null when the index is absent, or when the cast with as does not
                    // match.
                    IfcValue value = null;
                    if (objectDictionary.ContainsKey(refIndex))
                    {
                        if (!this.ListValues[i].IsSelectType())
                        {
                            value = objectDictionary[refIndex] as IfcValue;
                        }
                        else
                        {
                            value = new IfcValue(refIndex);
                            value.ResolveReferences(objectDictionary);
                        }
                    }
                    // The slot is swapped in place, so the count never changes during the loop. An
                    // unresolved entry becomes null instead of being dropped.
                    this.ListValues.RemoveAt(i);
                    this.ListValues.Insert(i, value);
                }
            }
           
        }
    }
}
