using System;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Defines a column in the <see cref="IPanel"/>
    /// </summary>
    public interface IColumnItem
    {
        /// <summary>
        /// Gets The <see cref="string"/> displayed as a columns caption.
        /// </summary>
        String Text { get; }

        /// <summary>
        /// Gets The <see cref="string"/> used to identify each column header.
        /// </summary>
        String Key { get; }

        /// <summary>
        /// Gets a value indicating whether or not the column is visisble on the panel.
        /// </summary>
        Boolean Visible { get; }
    }
}
