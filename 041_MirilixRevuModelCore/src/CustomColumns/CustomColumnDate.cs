/*
 * Describes a date custom column: the constructor fixes the type to ColumnType.Date and stores a
 * format string, a default style and a custom date, and Clone rebuilds a column from those current
 * values.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    public class CustomColumnDate : ACustomColumn
    {
        /// <summary>
        /// pDisplayOrder fills the base's display index, which Clone reads back through
        /// DisplayIndex.
        /// </summary>
        public CustomColumnDate(string pName,
                                int pDisplayOrder,
                                ColumnLoadStatus pLoadStatus,
                                int pOriginalIndex,
                                string pFormat,
                                DefaultStyle pStyle,
                                DateTime pDateTime)
            : base(pName, ColumnType.Date, pDisplayOrder, pLoadStatus, pOriginalIndex)
        {
            Format = pFormat;
            SelectedDefaultStyle = pStyle;
            CustomDate = pDateTime;
        }

        public string Format { get; }

        /// <summary>
        ///     Default Date Style (None, Current, Custom, DateCreated)
        /// </summary>
        public DefaultStyle SelectedDefaultStyle { get; }
        /// <summary>
        /// Unlike the other settings this is a writable field, so it can change after construction;
        /// Clone copies whatever value it holds at that moment.
        /// </summary>
        public DateTime CustomDate;

        public override ICustomColumn Clone()
        {
            return new CustomColumnDate(Name, DisplayIndex, LoadStatus, OriginalIndex, Format, SelectedDefaultStyle, CustomDate);
        }

        public enum DefaultStyle
        {
            None,
            Current,
            Custom,
            DateCreated
        }
    }
}
