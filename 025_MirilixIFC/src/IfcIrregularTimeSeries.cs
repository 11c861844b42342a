/*
 * Builds an irregular time series from tokens and then replaces the placeholder entries in its
 * value list with resolved objects. After the inherited attributes, one token list holds the
 * entries, and each child is parsed by IfcIrregularTimeSeriesValue's generator with its own
 * counter. The static generator handles the absent, typed, reference and plain-list forms of the
 * current token. ResolveReferences swaps each referenced entry in place, so it has to run after
 * parsing has built Values.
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
    /// IFC4x1 IFC Irregular Time Series
    /// </summary>
    /// <remarks>ENTITY IfcIrregularTimeSeries SUBTYPE OF(IfcTimeSeries); 	Values : LIST [ 1 : ? ] OF IfcIrregularTimeSeriesValue; END_ENTITY;</remarks>
    public class IfcIrregularTimeSeries : IfcTimeSeries
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IfcIrregularTimeSeries( int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcIrregularTimeSeries(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Entries keep their order from the file. A slot can hold null for an optional or
        /// unresolved entry. The property stays null until members are parsed.
        /// </summary>
        public List<IfcIrregularTimeSeriesValue> Values { get; set; }

        /// <summary>
        /// Builder from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            { return; }

            // The inherited attributes are read first, so the values list comes right after them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int pos = 0;
            int count = 0;
            int safety = 0;
            IFCEntityTokenList tokenList = null;

            // A new list on every parse means that reading again replaces the entries instead of
            // adding to them.
            this.Values = new List<IfcIrregularTimeSeriesValue>();

            // This token is consumed whatever it is. If it is not a list with children, Values
            // stays empty.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                pos = 0;
                safety = 0;
                count = tokenList.Children.Count();

                // Safety limits the loop to count passes, so a child parse that leaves pos where
                // it was cannot spin forever. For example, three children allow at most three
                // generator calls, and pos reaching 3 ends the loop earlier.
                while (safety++ < count && pos < count)
                {
                    IfcIrregularTimeSeriesValue tmpLoad = (IfcIrregularTimeSeriesValue)IfcIrregularTimeSeriesValue.GenerateIfcIrregularTimeSeriesValueFromEntityTokenList(tokenList.Children, ref pos);
                    // Null results are added too, so each slot keeps the position its entry had in
                    // the token list.
                    Values.Add(tmpLoad);
                }
            }
        }

        /// <summary>
        /// Generates IfcIrregularTimeSeries from as a list of entity tokens.
        /// </summary>
        /// <param name="entityTokens">List of entities.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">index.</param>
        /// <returns>IFCBasicObject.</returns>
        public static IFCBasicObject GenerateIfcIrregularTimeSeriesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (dataType == "IFCIRREGULARTIMESERIES")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(s);
                if (reference >= 0)
                {
                    position++;
                    return new IfcIrregularTimeSeries(new IFCObjectReference(reference));
                }
            }

            var children = entityTokens[position] as IFCEntityTokenList;
            if (children == null)
            { return null; }

            var obj = new IfcIrregularTimeSeries(index);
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

            if (this.Values != null)
            {
                for (int i = 0, c = this.Values.Count; i < c; i++)
                {
                    // Entries that were built inline, and null slots, are left as they are.
                    if (this.Values[i] == null || !this.Values[i].IsReference())
                    { continue; }
                    refIndex = this.Values[i].ObjectReference.ReferenceIndex;

                    IfcIrregularTimeSeriesValue value = null;
                    if (objectDictionary.ContainsKey(refIndex))
                    {
                        if (!this.Values[i].IsSelectType())
                        {
                            value = objectDictionary[refIndex] as IfcIrregularTimeSeriesValue;
                        }
                        else
                        {
                            value = new IfcIrregularTimeSeriesValue(refIndex);
                            value.ResolveReferences(objectDictionary);
                        }
                    }
                    // The slot is replaced in place, so the count stays the same and c remains a
                    // valid bound. A missing dictionary key leaves null in the slot instead of
                    // removing it.
                    this.Values.RemoveAt(i);
                    this.Values.Insert(i, value);
                }
            }
           
        }
    }
}
