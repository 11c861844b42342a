namespace Mirilix.XFA.DataAccess
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Caches data records.
    /// </summary>
    internal class DataCache
    {
        /// <summary>Data records</summary>
        private List<DataRecord> dataRecords = new List<DataRecord>();

        /// <summary>
        /// Adds the record.
        /// </summary>
        /// <param name="record">The record.</param>
        public void AddRecord(DataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            this.dataRecords.Add(record);
        }

        /// <summary>
        /// Gets the data records.
        /// </summary>
        /// <value>
        /// The data records.
        /// </value>
        public IReadOnlyList<DataRecord> DataRecords
        {
            get
            {
                return this.dataRecords;
            }
        }
    }
}
