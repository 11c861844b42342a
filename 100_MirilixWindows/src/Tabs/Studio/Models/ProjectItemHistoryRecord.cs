/*
 * Plain data record for one history entry: its kind, when it happened, the acting user's email and
 * name, and a comment.
 */
using System;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class ProjectItemHistoryRecord
    {
        public ProjectItemHistoryRecordType Type { get; set; }
        public DateTime Timestamp { get; set; }
        public string UserEmail { get; set; }
        public string UserName { get; set; }
        public string Comment { get; set; }
    }
}
