/*
 * Supplies job listeners: each Create call returns a new LoggingJobListener, and Dispose does
 * nothing.
 */
using System.Data.Common;
using Mirilix.Configuration;
using Mirilix.Hydra.Jobs;

namespace Mirilix.Hydra.Jobs
{
    public class LoggingJobListenerFactory : IJobListenerFactory, IFactory
    {
        public LoggingJobListenerFactory(){}

        public IConfigurable Create()
        {
            return new LoggingJobListener();
        }

        public void Dispose(){}
    }
}
