namespace Mirilix.XFA.DataAccess
{
    /// <summary>
    /// Provides data item information.
    /// </summary>
    internal class DataItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="colName">Name of the col.</param>
        /// <param name="_ref">The reference.</param>
        public DataItem(string value, string colName, string @_ref)
        {
            this.Value = value;
            this.ColName = colName;
            this.Ref = @_ref;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the col.
        /// </summary>
        /// <value>
        /// The name of the col.
        /// </value>
        public string ColName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
        public string Ref
        {
            get;
            private set;
        }
    }
}
