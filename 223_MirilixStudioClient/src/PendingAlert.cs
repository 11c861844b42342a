/*
 * Queues a user alert in the session's pending-upload queue and sends it once every markup it
 * refers to has a server ID. The constructor matches the recipients against the session's
 * attendees to build a display name. Ready rewrites negative, still-pending markup IDs in the
 * alert's subjects through the uploader. The upload task checks Ready before calling SendAlert and
 * maps the outcome to a PendingUploadResult.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Studio.API.Model;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
    [DataContract]
    public class PendingAlert : PendingItem
    {
        [DataMember]
        public AlertArgs alert = null;

        [JsonConstructor]
        public PendingAlert(){}

        /// <summary>
        /// Recipients not attending the session are skipped by the query, so a is never null here;
        /// Name lists every matching attendee.
        /// </summary>
        public PendingAlert(SessionPendingUploader uploader, AlertArgs args) : base(uploader)
        {
            alert = args;
            var recipients = (from a in Session.SessionAttendees where args.Recipients.Contains(a.UserID) select a).ToList();
            foreach (var a in recipients)
            {
                if (a == null)
                {
                    throw new Exception(StudioContainer.Instance.Strings.ErrStrUserDoesNotExistInSession);
                }
            }
            Name = string.Format("{0} {1} ( {2} )", StudioContainer.Instance.Strings.StrAlert, string.Join(", ", recipients.Select(a => a.Name)), args.DisplayValue);
            Initialize(uploader);
        }

        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            Uploader = uploader;
            Type = PendingItemType.Alert;
        }

        public override bool Ready
        {
            get
            {
                // Resolved IDs are written back into the subject, so progress survives a false
                // result. With subjects -3 and -5, if -3 resolves to 120 but -5 stays negative,
                // Ready returns false, and the next call only retries -5.
                foreach (Mirilix.Studio.Data.AlertSubject subject in from s in alert.Subjects where s.Type == "MarkupID" && s.Value < 0 select s)
                {
                    subject.Value = Uploader.GetNonPendingID(subject.Value);
                    if (subject.Value < 0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
            return new Task<PendingUploadResult>(()=>
            {
	            if (!Ready)
	            {
		            return PendingUploadResult.Retry;
	            }
	            try
	            {
		            StudioManager.Client.SendAlert(alert);
		            return PendingUploadResult.Success;
	            }
	            catch (StudioException e)
	            {
		            // Error code 16000 offers save-as. A StudioException with any other code falls
		            // out of the catch to the Retry at the end, and any other exception also
		            // retries.
		            if (e.ErrorCode == 16000)
		            {
			            return PendingUploadResult.Failed_Offer_SaveAs;
		            }
	            }
	            catch
	            {
		            return PendingUploadResult.Retry;
	            }
	            return PendingUploadResult.Retry;
            });
        }

        public override int[] GetMarkupIDDependencies()
        {
	        return (from a in alert.Subjects where a.Type == "MarkupID" select a.Value).ToArray();
        }

        /// <summary>
        /// Always reports zero remaining dependencies without changing the alert's subjects.
        /// </summary>
        public override int RemoveMarkupIDDependency(int markupID)
        {
	        return 0;
        }
    }
}
