/*
 * Reads an IFC time-series schedule from parsed entity tokens and later resolves its references
 * through an index-keyed object dictionary. After the attributes inherited from the control base
 * type, the parse reads a nested list of applicable dates, then the schedule-type enum, then the
 * time series, all advancing one shared position. The static factory decides between an optional
 * token (null), a bare instance reference (a placeholder object), or a full parse of the attribute
 * list. ResolveReferences visits the same three members in the same order and replaces each
 * reference with the dictionary entry, or with null when its index is not found.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Linq;
using System;

namespace Mirilix.IFC
{
    public class IfcTimeSeriesSchedule : IfcControl
    {
        public IfcTimeSeriesSchedule(int index = -1) : base(index) { }
        public IfcTimeSeriesSchedule(IFCObjectReference objectReference) : base(objectReference) { }

        public List<IfcDateTimeSelect> ApplicableDates { get; set; }
        public IfcTimeSeriesScheduleTypeEnum TimeSeriesScheduleType { get; set; }
        public IfcTimeSeries TimeSeries { get; set; }


        /// <summary>
        /// Base attributes must be consumed first so that position points at the applicable-dates
        /// list when this method's own reads begin.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


            int count = 0;
            int subCount = 0;
            int tempCount = 0;

            IFCEntityTokenList list = null;

            ApplicableDates = new List<IfcDateTimeSelect>();
            
            
            // The dates list occupies exactly one token, and position skips it even if it is not a
            // list, so the schedule type is read from the following token either way.
            list = entityTokens[position++] as IFCEntityTokenList;
            if (list != null && list.Children != null)
            {
                count = 0;
                tempCount = 0;
                subCount = list.Children.Count();
                // count indexes into the list's children and is advanced by each date factory;
                // tempCount limits the loop to as many passes as there are children, so it always
                // ends.
                while ((tempCount++ < subCount) && (count < subCount))
                { 
                    // A child that is an optional token yields a null entry, which is kept so that
                    // date positions match the source list.
                    IfcDateTimeSelect temp = (IfcDateTimeSelect)IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(list.Children, ref count);
                    ApplicableDates.Add(temp);
                }
            }
                
            // The enum factory accepts a bare enumeration token, a typed wrapper, or a reference,
            // and advances position past whichever form it finds.
            TimeSeriesScheduleType = (IfcTimeSeriesScheduleTypeEnum)IfcTimeSeriesScheduleTypeEnum.GenerateIfcTimeSeriesScheduleTypeEnumFromEntityTokenList(entityTokens, ref position);
            TimeSeries = (IfcTimeSeries)IfcTimeSeries.GenerateIfcTimeSeriesFromEntityTokenList(entityTokens, ref position);
        }



        /// <summary>
        /// Returns null for a null token list, an out-of-range position, a non-list attribute
        /// token, or an optional token; only the optional case advances position.
        /// </summary>
        public static IFCBasicObject GenerateIfcTimeSeriesScheduleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            string firstToken = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(firstToken);

            if (typeStr == "IFCTIMESERIESSCHEDULE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference index of zero or more produces a placeholder that carries only
                    // the index, left for ResolveReferences to fill in.
                    return new IfcTimeSeriesSchedule(new IFCObjectReference(referenceIndex));
                }
            }


            // Reached after the type name, or when the token is neither the type name nor a
            // reference, in which case the current token itself must be the attribute list.
            IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
            if (list == null) { return null; }

            IfcTimeSeriesSchedule retStruct = new IfcTimeSeriesSchedule(index);
            position++;
            int count = 0;
            // Attribute parsing restarts at index 0 inside the list's children, separate from the
            // outer position that has already moved past the list.
            retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
            return retStruct;
        }




        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int referIndex = 0;

            // A date entry that is null or already resolved is left alone; only reference
            // placeholders are looked up.
            if (ApplicableDates != null)
            {
                for (int i = ApplicableDates.Count, count = 0; count < i; count++)
                {
                    if (ApplicableDates[count] != null && ApplicableDates[count].IsReference())
                    {
                        referIndex = ApplicableDates[count].ObjectReference.ReferenceIndex;
                                IfcDateTimeSelect tempIfcDateTimeSelect = null;
                        if (objectDictionary.ContainsKey(referIndex))
                        { 
                            if (!ApplicableDates[count].IsSelectType())
                            {
                                tempIfcDateTimeSelect = objectDictionary[referIndex] as IfcDateTimeSelect;
                            }
                            else
                            {
                                // For a select-type reference, a fresh instance indexed by
                                // referIndex is built and asked to resolve itself, rather than the
                                // dictionary object being cast.
                                tempIfcDateTimeSelect = new IfcDateTimeSelect(referIndex);
                                tempIfcDateTimeSelect.ResolveReferences(objectDictionary);
                            }
                        }

                        // Remove-then-insert at the same index keeps the list length fixed, so the
                        // loop bound i stays correct; an unresolved reference becomes null.
                        ApplicableDates.RemoveAt(count);
                        ApplicableDates.Insert(count, tempIfcDateTimeSelect);
                    }
                }
            } 

            if (TimeSeriesScheduleType != null && TimeSeriesScheduleType.IsReference())
            {
                referIndex = TimeSeriesScheduleType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referIndex))
                {
                    if (!TimeSeriesScheduleType.IsSelectType())
                    {
                        TimeSeriesScheduleType = objectDictionary[referIndex] as IfcTimeSeriesScheduleTypeEnum;
                    }
                    else
                    {
                        TimeSeriesScheduleType = new IfcTimeSeriesScheduleTypeEnum(referIndex);
                        TimeSeriesScheduleType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index not in the dictionary drops the reference to null, and the same
                    // rule holds for TimeSeries below.
                    TimeSeriesScheduleType = null;
                }
            }


            if (TimeSeries != null && TimeSeries.IsReference())
            {
                referIndex = TimeSeries.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referIndex))
                {
                    if (!TimeSeries.IsSelectType())
                    {
                        TimeSeries = objectDictionary[referIndex] as IfcTimeSeries;
                    }
                    else
                    {
                        TimeSeries = new IfcTimeSeries(referIndex);
                        TimeSeries.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TimeSeries = null;
                }
            }
            

        }






    }
}
