/*
 * Defines the payload of an alert request: the sender's token and session, recipients given as
 * user IDs and as group names, display text, a page position, and subjects that each carry a type,
 * an integer value and a list of key-value pairs.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio.Data
{
    public class AlertSubjectData
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class AlertSubject
    {
        public AlertSubject()
        {
            Data = new List<AlertSubjectData>();
        }

        public string Type { get; set; }
        public int Value { get; set; }
        public List<AlertSubjectData> Data { get; set; }
    }

    public class SendAlertRequest
    {
        /// <summary>
        /// All three lists start empty, so a request built without recipients or subjects iterates
        /// as empty rather than null.
        /// </summary>
        public SendAlertRequest()
        {
            Recipients = new List<int>();
            RecipientGroups = new List<string>();
            Subjects = new List<AlertSubject>();
        }

        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public List<int> Recipients { get; set; }
        public List<string> RecipientGroups { get; set; }
        public List<AlertSubject> Subjects { get; set; }
        public string DisplayValue { get; set; }
        public string PagePosition { get; set; }
    }
}
