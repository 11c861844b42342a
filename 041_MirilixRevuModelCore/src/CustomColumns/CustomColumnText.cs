/*
 * Describes a text custom column: the constructor fixes the type to ColumnType.Text and keeps a
 * default string and a multiline flag, and Clone copies both along with the base values.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    public class CustomColumnText : ACustomColumn
    {
        public CustomColumnText(string pName,
                                int pDisplayIndex,
                                ColumnLoadStatus pLoadStatus,
                                int pOriginalIndex,
                                string pDefaultValue,
                                bool pMultiline)
            : base(pName, ColumnType.Text, pDisplayIndex, pLoadStatus, pOriginalIndex)
        {
            // The default string is stored as given, so null or empty passes through unchanged.
            DefaultValue = pDefaultValue;
            Multiline = pMultiline;
        }

        /// <summary>
        /// Default value for the text custom column
        /// </summary>
        public string DefaultValue { get; }

        public bool Multiline { get; }

        public override ICustomColumn Clone()
        {
            return new CustomColumnText(Name, DisplayIndex, LoadStatus, OriginalIndex, DefaultValue, Multiline);
        }
    }
}
