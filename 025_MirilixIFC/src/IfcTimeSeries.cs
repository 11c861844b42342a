/*
 * Reads a time series header from tokens: name, description, start and end times, data type, data
 * origin, a user-defined origin and a unit. The static generator accepts the entity name followed
 * by an attribute list, a bare reference, or an attribute list on its own. Each member is produced
 * by its own type's generator from a shared cursor into the list's children. ResolveReferences
 * later replaces reference placeholders using a dictionary of parsed objects keyed by index, and
 * sets to null any whose index is absent.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcTimeSeries : IFCBasicObject
    {
        /// <summary>
        /// The index given here is the one a parent's generator passes for a fully parsed object;
        /// placeholders use the object-reference constructor instead.
        /// </summary>
        public IfcTimeSeries(int index = -1)
            : base(index)
        {
        }

        public IfcTimeSeries(Mirilix.IFC.Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// The members are listed in the order they are parsed, and this order must match the
        /// attribute order in the token list.
        /// </summary>
        public IfcLabel Name { get; set; }
        public IfcText Description { get; set; }
        public IfcDateTimeSelect StartTime { get; set; }
        public IfcDateTimeSelect EndTime { get; set; }
        /// <summary>
        /// The data type and data origin are enumeration wrappers read from a single token each,
        /// not from a nested list.
        /// </summary>
        public IfcTimeSeriesDataTypeEnum TimeSeriesDataType { get; set; }
        public IfcDataOriginEnum DataOrigin { get; set; }
        public IfcLabel UserDefinedDataOrigin { get; set; }
        /// <summary>
        /// Any member may be null: an optional token produces null, and so does a reference left
        /// unresolved.
        /// </summary>
        public IfcUnit Unit { get; set; }

        /// <summary>
        /// Each member generator consumes its own attribute and advances the shared position.
        /// Example: with no inherited attributes and all eight present, position ends at 8.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves every member unset.
            if (null == entityTokens)
            {
                return;
            }

            // The base class reads any inherited attributes before the eight members, so changing
            // the order here would shift every later member onto the wrong token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.Name = (IfcLabel) IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
            this.Description = (IfcText) IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, -1);
            // The start and end times use the same generator one after the other, so the first
            // token read becomes StartTime and the next becomes EndTime.
            this.StartTime = (IfcDateTimeSelect) IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position, -1);
            this.EndTime = (IfcDateTimeSelect) IfcDateTimeSelect.GenerateIfcDateTimeSelectFromEntityTokenList(entityTokens, ref position, -1);
            this.TimeSeriesDataType = (IfcTimeSeriesDataTypeEnum) IfcTimeSeriesDataTypeEnum.GenerateIfcTimeSeriesDataTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
            this.DataOrigin = (IfcDataOriginEnum) IfcDataOriginEnum.GenerateIfcDataOriginEnumFromEntityTokenList(entityTokens, ref position, -1);
            // UserDefinedDataOrigin is read after DataOrigin. An optional token here gives null
            // without disturbing the unit that follows.
            this.UserDefinedDataOrigin = (IfcLabel) IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
            // The unit is the last attribute; any inherited attributes were consumed earlier by
            // the base call.
            this.Unit = (IfcUnit) IfcUnit.GenerateIfcUnitFromEntityTokenList(entityTokens, ref position, -1);
            return;
        }
        /// <summary>
        /// Returns null for a null or exhausted list, and null after stepping over an optional
        /// token. It returns a placeholder for a reference, and otherwise a fully parsed time
        /// series.
        /// </summary>
        public static IFCBasicObject GenerateIfcTimeSeriesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            IFCEntityToken token = entityTokens[position];
            string line = token.EntityTokenBuffer;

            string entityName = IFCDataTransformation.GetType(line);
            // The name must match exactly in upper case. When it matches, position moves past it
            // onto the attribute list.
            if ("IFCTIMESERIES" == entityName)
            {
                position++;
            }
            else
            {
                // Without the name, a non-negative index produces a placeholder. Otherwise the
                // current token is treated as the attribute list itself.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(line);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTimeSeries(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
                }
            }
            // A token that is not a list yields null, and position stays on it.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
            {
                return null;
            }
            // Position steps over the whole list before the children are parsed from their own
            // zero-based cursor, so the outer position advances by exactly one here.
            IfcTimeSeries tempObj = new IfcTimeSeries(index);
            position++;
            int tempPosition = 0;
            tempObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
            return tempObj;
        }

        /// <summary>
        /// Swaps each placeholder member for its target. Non-placeholder and null members are
        /// untouched.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Without a dictionary nothing is resolved, including inherited members.
            if (null == objectDictionary)
            {
                return;
            }

            // Inherited members are resolved before the eight declared ones.
            base.ResolveReferences(objectDictionary);

            // A single reused variable holds each member's reference index in turn.
            int referenceIndex = 0;
            if ((null != this.Name) && (this.Name.IsReference()))
            {
                referenceIndex = this.Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // When the member is not a select type, the dictionary object is taken through
                    // an as cast; an entry of another type leaves Name null.
                    if (!this.Name.IsSelectType())
                    {
                        this.Name = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else
                    {
                        // When the member is a select type, a new instance indexed by the
                        // reference resolves itself against the same dictionary.
                        this.Name = new IfcLabel(referenceIndex);
                        this.Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears the member rather than leaving a
                    // placeholder.
                    this.Name = null;
                }
            }
            if ((null != this.Description) && (this.Description.IsReference()))
            {
                referenceIndex = this.Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.Description.IsSelectType())
                    {
                        // Description follows the same rule: a mismatched entry type gives null.
                        this.Description = objectDictionary[referenceIndex] as IfcText;
                    }
                    else
                    {
                        this.Description = new IfcText(referenceIndex);
                        this.Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Description = null;
                }
            }
            // StartTime and EndTime are resolved independently, so one may resolve while the other
            // becomes null.
            if ((null != this.StartTime) && (this.StartTime.IsReference()))
            {
                referenceIndex = this.StartTime.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.StartTime.IsSelectType())
                    {
                        this.StartTime = objectDictionary[referenceIndex] as IfcDateTimeSelect;
                    }
                    else
                    {
                        this.StartTime = new IfcDateTimeSelect(referenceIndex);
                        this.StartTime.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.StartTime = null;
                }
            }
            if ((null != this.EndTime) && (this.EndTime.IsReference()))
            {
                referenceIndex = this.EndTime.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.EndTime.IsSelectType())
                    {
                        this.EndTime = objectDictionary[referenceIndex] as IfcDateTimeSelect;
                    }
                    else
                    {
                        this.EndTime = new IfcDateTimeSelect(referenceIndex);
                        this.EndTime.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.EndTime = null;
                }
            }
            // The enumeration members are resolved in the same way when they hold a reference
            // instead of a parsed value.
            if ((null != this.TimeSeriesDataType) && (this.TimeSeriesDataType.IsReference()))
            {
                referenceIndex = this.TimeSeriesDataType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.TimeSeriesDataType.IsSelectType())
                    {
                        this.TimeSeriesDataType = objectDictionary[referenceIndex] as IfcTimeSeriesDataTypeEnum;
                    }
                    else
                    {
                        this.TimeSeriesDataType = new IfcTimeSeriesDataTypeEnum(referenceIndex);
                        this.TimeSeriesDataType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.TimeSeriesDataType = null;
                }
            }
            if ((null != this.DataOrigin) && (this.DataOrigin.IsReference()))
            {
                referenceIndex = this.DataOrigin.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.DataOrigin.IsSelectType())
                    {
                        this.DataOrigin = objectDictionary[referenceIndex] as IfcDataOriginEnum;
                    }
                    else
                    {
                        this.DataOrigin = new IfcDataOriginEnum(referenceIndex);
                        this.DataOrigin.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.DataOrigin = null;
                }
            }
            // The user-defined origin is handled separately from DataOrigin, so resolving one does
            // not affect the other.
            if ((null != this.UserDefinedDataOrigin) && (this.UserDefinedDataOrigin.IsReference()))
            {
                referenceIndex = this.UserDefinedDataOrigin.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.UserDefinedDataOrigin.IsSelectType())
                    {
                        this.UserDefinedDataOrigin = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else
                    {
                        this.UserDefinedDataOrigin = new IfcLabel(referenceIndex);
                        this.UserDefinedDataOrigin.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.UserDefinedDataOrigin = null;
                }
            }
            // The unit is resolved last; a failed lookup leaves it null.
            if ((null != this.Unit) && (this.Unit.IsReference()))
            {
                referenceIndex = this.Unit.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.Unit.IsSelectType())
                    {
                        this.Unit = objectDictionary[referenceIndex] as IfcUnit;
                    }
                    else
                    {
                        this.Unit = new IfcUnit(referenceIndex);
                        this.Unit.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.Unit = null;
                }
            }
        }
    } // end class IfcTimeSeries
} // end namespace Mirilix.IFC
