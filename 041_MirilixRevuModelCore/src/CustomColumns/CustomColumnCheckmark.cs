/*
 * Describes a checkmark custom column: the constructor passes name, display index, load status and
 * original index to the base with the type fixed to ColumnType.Checkmark, and keeps only the
 * default checked state itself.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    public class CustomColumnCheckmark : ACustomColumn
    {
        /// <summary>
        ///     Enum for custom column checkmark's default value
        /// </summary>
        public enum CheckmarkValue
        {
            Checked,
            Unchecked
        }

        public CustomColumnCheckmark(string pName,
                                     int pDisplayIndex,
                                     ColumnLoadStatus pLoadStatus,
                                     int pOriginalIndex,
                                     CheckmarkValue pDefaultValue)
            : base(pName, ColumnType.Checkmark, pDisplayIndex, pLoadStatus, pOriginalIndex)
        {
            DefaultValue = pDefaultValue;
        }

        /// <summary>
        ///     Default value of the checkmark (checked or unchecked)
        /// </summary>
        public CheckmarkValue DefaultValue { get; }

        /// <summary>
        /// Builds a new column from the current base values and DefaultValue, so the copy starts in
        /// the same checked or unchecked state.
        /// </summary>
        public override ICustomColumn Clone()
        {
            return new CustomColumnCheckmark(Name, DisplayIndex, LoadStatus, OriginalIndex, DefaultValue);
        }
    }
}
