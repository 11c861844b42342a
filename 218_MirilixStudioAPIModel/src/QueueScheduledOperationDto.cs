/*
 * Selects one of six queued operation kinds through a nested enum.
 */
namespace Mirilix.Studio.API.Model
{
    public class QueueScheduledOperationDto
    {
        public enum TargetOperation
        {
            DailyReport,
            MarkupAlertEmail,
            SessionChange,
            ProjectChange,
            SessionExpiration,
            QdioJobResult

        }

        /// <summary>
        /// Left unset, this field holds 0, which is DailyReport.
        /// </summary>
        public TargetOperation Operation;
    }
}
