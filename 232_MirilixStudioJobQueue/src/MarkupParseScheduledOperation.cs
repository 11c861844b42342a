/*
 * Runs a scheduled operation that first purges old report data and then drains a markup queue held
 * in SQL status storage. Each dequeued markup goes back to that storage for processing. The
 * storage is created for each run, kept in a field while the run lasts, and disposed when the run
 * ends.
 */
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Parsing;
using log4net;
using System;

namespace Mirilix.Studio.JobQueue
{
    public class MarkupParseScheduledOperation : IScheduledOperation
    {
        private static Type declaringType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
        private readonly ILog log = LogManager.GetLogger(declaringType);
        /// <summary>
        /// Assigned at the start of each Execute call, and it still refers to the disposed storage
        /// after that call returns.
        /// </summary>
        private IStatusStorage StatusStorage;

        public string Name
        {
            get { return "MarkupParseScheduledOperation"; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Cleans up old report information, then takes each markup from the queue and processes it.
        /// </summary>
        public void Execute()
        {
            using (var repository = StatusStorage = new SqlStatusStorage())
            {
                ((SqlStatusStorage)StatusStorage).CleanOldReportInformation();
                Markup markup;
                // The loop stops only when the queue reports nothing left. A markup whose
                // processing throws is logged, and the loop goes on to the next one.
                while (StatusStorage.TryGetMarkupFromQueue(out markup))
                {
                    try
                    {
                        StatusStorage.ProcessMarkup(markup);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex.Message + "<br />" + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                    }
                }
            }
        }
    }
}
