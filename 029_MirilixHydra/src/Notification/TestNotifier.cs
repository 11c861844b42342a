using Mirilix.Converters;
using System;
using Mirilix.Configuration;

namespace Mirilix.Hydra.Notification
{
    /// <summary>
    /// Console notifier for testing; it takes any configuration and reports no error.
    /// </summary>
    class TestNotifier : INotifier, IConfigurable
    {
        public TestNotifier()
        {
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region INotifier Members

        public string Name
        {
            get
            {
                return "TestNotifier";
            }
        }

        /// <summary>
        /// Expects at least one sub job and one output file name; with none, the indexing throws.
        /// </summary>
        public void Notify( Mirilix.Converters.IJob j)
        {
            Console.WriteLine("Notification of: {0} -> {1}", j.SubJobs[0].InputFileName, j.OutputFileName[0]);
        }

        #endregion

        #region IConfigurable Members

        public bool Configure(IConfiguration iConfig)
        {
            return true;
        }

        #endregion

        #region INotifier Members


        public string LastError
        {
            get { return null; }
        }
        #endregion

        /// <summary>
        /// The handler is Notify itself, so events print the same line.
        /// </summary>
        public ConversionJobEventHandler ConversionEventHandler
        {
            get
            { return Notify; }
        }
    }
}
