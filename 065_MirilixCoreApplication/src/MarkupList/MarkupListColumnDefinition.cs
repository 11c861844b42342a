using System;
using System.Linq;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Core.Application.MarkupList
{
    /// <summary>
    /// Class defining a column in the markup list.
    /// </summary>
    public class MarkupListColumnDefinition : IColumnItem
    {
        #region Constructors

        public MarkupListColumnDefinition()
        {
            HasFilter = false;
            // New columns start hidden, unfiltered and at DefaultWidth.
            Visible = false;
            Width = DefaultWidth;
        }

        public MarkupListColumnDefinition(string pText, MarkupListColumnType pType, string pSortKey)
        {
            Text = pText;
            ColumnType = pType;
            Key = pSortKey;
            HasFilter = false;
            Visible = false;
            Width = DefaultWidth;
        }

        #endregion

        /// <summary>
        /// This is a shared mutable value. Changing it affects only columns constructed afterward.
        /// </summary>
        public static double DefaultWidth = 100;

        #region Properties

        /// <summary>
        /// Get or set the text for the column header
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the column type. This controls how the markup data is sorted and displayed.
        /// Valid values are Text, Number, Date, and Boolean. Other will use the Text sorting.
        /// </summary>
        public virtual MarkupListColumnType ColumnType { get; set; }

        /// <summary>
        /// get or set the with for the column
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Get or set the flag that indicates the cell can be edited.
        /// </summary>
        public bool Editable { get; set; }

        /// <summary>
        /// Get or set the column key. The key is used to retried data from a markup.
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// Get or set the visibility of the column.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Get or set that the column has a filter applied
        /// </summary>
        public bool HasFilter { get; set; }

        /// <summary>
        /// Built-in columns serialize under their sort key. User-defined columns override this with
        /// a key derived from their display order.
        /// </summary>
        public virtual string SerializationKey => Key;

        public virtual bool IsCustom => false;
        #endregion
    }
}
