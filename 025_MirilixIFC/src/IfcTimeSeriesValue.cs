/*
 * Reads an IFC time-series value, a list of values, from parsed entity tokens and later resolves
 * its referenced entries through an index-keyed object dictionary. The static factory returns null
 * for an optional token, a placeholder for a bare instance reference, or an object parsed from the
 * attribute list that follows the type name. Parsing fills ListValues from one nested list token,
 * and ResolveReferences replaces each reference entry in place.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Linq;
using System;

namespace Mirilix.IFC
{
    public class IfcTimeSeriesValue : IFCBasicObject
    {
        public IfcTimeSeriesValue(int index = -1) : base(index) { }
        public IfcTimeSeriesValue(IFCObjectReference objectReference) : base(objectReference) { }

        public List<IfcValue> ListValues { get; set; }


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


            int count = 0;
            int subCount = 0;
            int tempCount = 0;

            IFCEntityTokenList list = null;

            ListValues = new List<IfcValue>();

            // The list token is consumed even when it is not a list, leaving ListValues empty but
            // non-null.
            list = entityTokens[position++] as IFCEntityTokenList;
            if (list != null && list.Children != null)
            {
                count = 0;
                tempCount = 0;
                subCount = list.Children.Count();
                // Each value factory advances count through the children, and tempCount bounds the
                // loop at the child count; e.g. children "1.0" and "2.0" add two entries and leave
                // count at 2.
                while((tempCount++ < subCount) && (count < subCount))
                { 
                    // An optional child adds a null entry, which keeps later values at their
                    // source positions.
                    IfcValue temp = (IfcValue)IfcValue.GenerateIfcValueFromEntityTokenList(list.Children,ref count);
                    ListValues.Add(temp);
                }
            }
        }



        public static IFCBasicObject GenerateIfcTimeSeriesValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            string firstToken = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(firstToken);

            if (typeStr == "IFCTIMESERIESVALUE")
            {
                position++;
            }
            else
            {
                // A reference index of zero or more yields a placeholder holding only that index.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTimeSeriesValue(new IFCObjectReference(referenceIndex));
                }
            }


            // This token must be the attribute list; otherwise null is returned and position is
            // left on it.
            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) { return null; }

            IfcTimeSeriesValue retStruct = new IfcTimeSeriesValue(index);
            position++;
            int count = 0;
            retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
            return retStruct;
        }




        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int referIndex = 0;

            if (ListValues != null)
            {
                for (int i = ListValues.Count, count = 0; count < i; count++)
                {
                    if (ListValues[count] != null && ListValues[count].IsReference())
                    {
                        referIndex = ListValues[count].ObjectReference.ReferenceIndex;
                                IfcValue tempIfcValue = null;
                        if (objectDictionary.ContainsKey(referIndex))
                        { 
                            // Non-select references take the dictionary object; select-type
                            // references build a new IfcValue with that index and resolve it.
                            if (!ListValues[count].IsSelectType())
                            {
                                tempIfcValue = objectDictionary[referIndex] as IfcValue;
                            }
                            else
                            {
                                tempIfcValue = new IfcValue(referIndex);
                                tempIfcValue.ResolveReferences(objectDictionary);
                            }
                        }

                        // The entry is replaced at its own index, so list length and order are
                        // preserved and an unresolved reference becomes null.
                        ListValues.RemoveAt(count);
                        ListValues.Insert(count, tempIfcValue);
                    }
                }
            } 
        }


    }
}
