namespace Mirilix.XFA.DataAccess
{
    using System;
    using System.Collections.Generic;
    using Mirilix.XFA.SOM;

    /// <summary>
    /// Holds data record.
    /// </summary>
    internal class DataRecord
    {
        /// <summary>Data items</summary>
        private List<DataItem> dataItems = new List<DataItem>();

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddItem(DataItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            this.dataItems.Add(item);
        }

        /// <summary>
        /// Gets the data items.
        /// </summary>
        /// <value>
        /// The data items.
        /// </value>
        public IReadOnlyList<DataItem> DataItems
        {
            get
            {
                return this.dataItems;
            }
        }

        /// <summary>
        /// Fetches the based on reference.
        /// </summary>
        /// <param name="_ref">The reference.</param>
        /// <returns>The value of the matching item or null.</returns>
        public string FetchDataBasedOnRef(SOMExpression _ref)
        {
            foreach (var item in this.dataItems)
            {
                if (_ref == new SOMExpression(item.Ref))
                {
                    return item.Value;
                }
            }

            return null;
        }
    }
}
