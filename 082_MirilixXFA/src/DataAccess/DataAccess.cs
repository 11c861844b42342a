namespace Mirilix.XFA.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Data.Odbc;
    using System.Text;
    using Mirilix.XFA.DOMSourceSet;
    using Mirilix.XFA.SOM;

    /// <summary>
    /// Provides interface for XFA data access.
    /// </summary>
    internal class DataAccess : IDisposable
    {
        /// Maximum table name size.
        private const int MaximumTableNameSize = 128;

        /// OdbcConnection
        private OdbcConnection odbcConn;

        /// OdbcCommand
        private OdbcCommand odbcCommand;

        /// OdbcDataReader
        private OdbcDataReader odbcReader;

        /// bool value with true if disposed.
        private bool disposed;

        /// Cache object.
        private DataCache dataCache = new DataCache();

        /// Synchronization object.
        private object sync = new object();

        /// Current record index.
        private int recordIndex = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAccess" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public DataAccess(Source source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (source.Connect == null)
            {
                throw new ArgumentNullException("source.Connect");
            }

            if (source.Connect.ConnectString == null)
            {
                throw new ArgumentNullException("source.Connect.ConnectString");
            }

            this.Source = source;
            if (string.IsNullOrWhiteSpace(this.Source.Connect.ConnectString.Content))
            {
                throw new ArgumentNullException("source.Connect.ConnectString.Content");
            }

            this.ConnParams = new XFADSNConnectionString(this.Source.Connect.ConnectString.Content);
            this.odbcConn = new OdbcConnection(this.ConnParams.ToString());
            this.odbcConn.Open();
            this.IsOpen = true;
            try
            {
                if (source.Commands.Count != 1)
                {
                    throw new NotImplementedException("More than one source command");
                }

                this.Command = source.Commands[0];
                this.Field2RefMap = BuildFrom2RefMap(this.Source, this.Command.Query);
                this.PrepareCommand();
                this.ExecuteCommand();
            }
            catch
            {
                this.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Gets the source.
        /// </summary>
        private Source Source
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the command.
        /// </summary>
        private Command Command
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Field to reference Map.
        /// </summary>
        /// <value>
        /// The Field to reference Map.
        /// </value>
        private IDictionary<string, string> Field2RefMap
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        public IXFAConnectionString ConnParams
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is open.
        /// </summary>
        public bool IsOpen
        {
            get;
            private set;
        }

        /// <summary>
        /// Opens the connection to the Database.
        /// </summary>
        internal void Open()
        {
            if (this.IsOpen)
            {
                return;
            }

            lock (this.sync)
            {
                if (this.IsOpen)
                {
                    return;
                }

                this.odbcConn.Open();
                this.IsOpen = true;
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        internal void Close()
        {
            if (!this.IsOpen)
            {
                return;
            }

            lock (this.sync)
            {
                if (!this.IsOpen)
                {
                    return;
                }

                this.odbcConn.Close();
                this.IsOpen = false;
            }
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        private void ExecuteCommand()
        {
            this.odbcReader = this.odbcCommand.ExecuteReader();

            while (this.odbcReader.Read())
            {
                DataRecord record = new DataRecord();
                int itemCounter = 0;

                foreach (var map in this.Command.Query.Maps)
                {
                    string reference;
                    if (this.Field2RefMap.TryGetValue((string)map.From, out reference))
                    {
                        var value = this.odbcReader[itemCounter].ToString();
                        var field = (string)map.From;
                        DataItem item = new DataItem(value, field, reference);
                        record.AddItem(item);
                    }

                    itemCounter++;
                }

                this.dataCache.AddRecord(record);
            }

            this.odbcReader.Close();
        }

        /// <summary>
        /// Prepares the command.
        /// </summary>
        /// <exception cref="System.NotImplementedException">The query or its select is missing, or the command type is not supported.</exception>
        private void PrepareCommand()
        {
            if (this.Command.Query == null || this.Command.Query.Select == null)
            {
                throw new NotImplementedException();
            }

            string commandText = string.Empty;
            switch (this.Command.Query.CommandType)
            {
                case CommandType.Table:
                    string tableName = this.Command.Query.Select.Content;

                    StringBuilder sb = new StringBuilder();
                    foreach (var map in this.Command.Query.Maps)
                    {
                        sb.AppendFormat(", {0} ", map.From.ToString());
                    }

                    commandText = string.Format("SELECT {0} FROM {1}", sb.ToString().TrimStart(','), tableName);
                    break;
                case CommandType.Text:
                    commandText = this.Command.Query.Select.Content;
                    break;
                default:
                    throw new NotImplementedException();
            }

            this.odbcCommand = new OdbcCommand(commandText, this.odbcConn);
        }

        /// <summary>
        /// Builds from from reference map.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="query">The query.</param>
        /// <returns>Map which handles 1:1 convertion from Select.Map.From to Binds.Ref.</returns>
        private IDictionary<string, string> BuildFrom2RefMap(Source source, Query query)
        {
            Dictionary<string, string> mapFrom2Ref = new Dictionary<string, string>();
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            var maps = query.Maps;
            var sourceBinds = source.Binds;
            foreach (var map in maps)
            {
                foreach (var sourceBind in sourceBinds)
                {
                    if (map.Bind.ToString().TrimStart('#') == sourceBind.ID.ToString())
                    {
                        mapFrom2Ref.Add((string)map.From, (string)sourceBind.Ref);
                    }
                }
            }

            return mapFrom2Ref;            
        }

        /// <summary>
        /// Moves to first.
        /// </summary>
        /// <returns>First record or null is no records exists.</returns>
        public DataRecord MoveFirst()
        {
            if (this.dataCache.DataRecords.Count <= 0)
            {
                return null;
            }

            this.recordIndex = 0;      
            return this.dataCache.DataRecords[0];
        }

        /// <summary>
        /// Moves to last.
        /// </summary>
        /// <returns>Last record or null is no records exists.</returns>
        public DataRecord MoveLast()
        {
            if (this.dataCache.DataRecords.Count <= 0)
            {
                return null;
            }

            this.recordIndex = this.dataCache.DataRecords.Count - 1;
            return this.dataCache.DataRecords[this.recordIndex];
        }

        /// <summary>
        /// Moves the previous.
        /// </summary>
        /// <returns>Previous record or null if current record / cache is the first record.</returns>
        public DataRecord MovePrevious()
        {
            if (this.recordIndex <= 0)
            {
                return null;
            }

            return this.dataCache.DataRecords[--this.recordIndex];
        }

        /// <summary>
        /// Moves the next.
        /// </summary>
        /// <returns>Next record or null if current record / cache is the last record.</returns>
        public DataRecord MoveNext()
        {
            if (this.recordIndex >= this.dataCache.DataRecords.Count - 1)
            {
                return null;
            }

            return this.dataCache.DataRecords[++this.recordIndex];
        }

        /// <summary>
        /// Gets the current record.
        /// </summary>
        /// <value>
        /// The current record.
        /// </value>
        public DataRecord CurrentRecord
        {
            get
            {
                if (this.recordIndex < 0 || this.recordIndex >= this.dataCache.DataRecords.Count)
                {
                    return null;
                }

                return this.dataCache.DataRecords[recordIndex];
            }
        }

        #region IDisposable
        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged
        /// resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                try
                {
                    if (this.odbcReader != null)
                    {
                        this.odbcReader.Dispose();
                    }

                    if (this.odbcCommand != null)
                    {
                        this.odbcCommand.Dispose();
                    }

                    this.Close();
                }
                catch (Exception)
                {
                }
            }

            this.disposed = true;
        }
        #endregion
    }
}
