using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Mirilix.Studio.Client.StudioServiceReference;
using Newtonsoft.Json;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using AlertSubject = Mirilix.Studio.Client.AlertSubject;
	/// <summary>
	/// Defines the arguments to create an alert, to be used with PendingAlert.
	/// </summary>
	public class AlertArgs
	{
		/// <summary>
		/// Gets the recipients of the alert.
		/// </summary>
		public int[] Recipients { get; private set; }
		/// <summary>
		/// Gets the groups of the alert.
		/// </summary>
		public string[] Groups { get; private set; }
		/// <summary>
		/// Gets the subjects of the alert.
		/// </summary>
		public AlertSubject[] Subjects { get; private set; }
		/// <summary>
		/// Gets the display value of the alert.
		/// </summary>
		public string DisplayValue { get; private set; }
		/// <summary>
		/// Gets the page position.
		/// </summary>
		public string PagePosition { get; private set; }
		/// <summary>
		/// Gets the session's public ID.
		/// </summary>
		public string SessionPublicId { get; private set; }
		/// <summary>
		/// Gets the message of the alert.
		/// </summary>
        public List<string> ChatMessages { get; set; }
		/// <summary>
		/// Creates a new instance of the class using the specified recipients, groups, and subjects.
		/// </summary>
		/// <param name="recipients">The alert's recipients.</param>
		/// <param name="groups">The alert's groups.</param>
		/// <param name="subjects">The alert's subjects.</param>
		/// <param name="displayValue">Element to display to the user</param>
		/// <param name="pagePosition">Page position to send to the user</param>
		/// <param name="sessionPublicID">The session from where the content is sent/published.</param>
        public AlertArgs(int[] recipients,string[] groups, AlertSubject[] subjects, string displayValue, string pagePosition, string sessionPublicID, List<string> chatMessage)
		{
			Recipients = recipients;
			Groups = groups;
			Subjects = subjects;
			DisplayValue = displayValue;
			PagePosition = pagePosition;
			SessionPublicId = sessionPublicID;
            ChatMessages = chatMessage;
		}
	}
	/// <summary>
	/// Defines an alert that has not been uploaded.
	/// </summary>
	[DataContract]
	public class PendingAlert : PendingItem
	{
		/// <summary>
		/// Gets the alert arguments as defined by our web services.
		/// </summary>
		[DataMember]
		public AlertArgs alert;

		/// <summary>
		/// Creates self with serialized values.
		/// </summary>
		[JsonConstructor]
		public PendingAlert() { }
		/// <summary>
		/// Constructs a new instance of the class using the specified uploader and alert arguments.
		/// </summary>
		/// <param name="uploader">The uploader to create the artificats in.</param>
		/// <param name="args">The alert's arguments.</param>
		public PendingAlert(SessionPendingUploader uploader, AlertArgs args) : base(uploader)
		{
			alert = args;

			// Only attendees whose UserID is in Recipients are used. Recipient IDs with no
			// matching attendee produce no entry and raise no error here.
			IEnumerable<IStudioSessionAttendee> recipients = Session.SessionAttendees.Where(a => args.Recipients.Contains(a.UserID)).ToList();
			foreach (var recipient in recipients)
			{
				// Where is never given null sources here, so this branch only runs if
				// SessionAttendees holds null entries.
				if (recipient == null)
					throw new Exception(Mirilix.Windows.Properties.Resources.ErrStrUserDoesNotExistInSession);
			}
			Name = String.Format("{0} {1} ( {2} )", Properties.Resources.StrAlert, String.Join(", ", recipients.Select(r => r.Name)), args.DisplayValue);
			// Name lists every matching attendee. It is set before Initialize, and Initialize never
			// changes it.
			Initialize(uploader);
		}
		/// <summary>
		/// Initializes the item to the specified uploader.
		/// </summary>
		/// <param name="uploader">The uploader to initialize the item to.</param>
		public override sealed void Initialize(SessionPendingUploader uploader)
		{
			Uploader = uploader;
			Type = PendingItemType.Alert;
		}
		/// <summary>
		/// Gets whether or not the item is ready to be uploaded.
		/// </summary>
		public override bool Ready
		{
			get
			{
				//Any pending item IDs must be updated before the item is ready to be uploaded
				foreach (AlertSubject subject in alert.Subjects.Where(a => a.Type == "MarkupID" && a.Value < 0))
				{
					// The resolved ID is stored back into the subject, so the alert is sent with
					// server IDs.
					subject.Value = Uploader.GetNonPendingID(subject.Value);
					if (subject.Value < 0)
						return false;
				}
				return true;
			}
		}
		/// <summary>
		/// Gets a task to upload the item.
		/// </summary>
		/// <param name="cancelToken">Cancellation token.</param>
		/// <returns>An upload task.</returns>
		public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
		{
			return new Task<PendingUploadResult>(() =>
			{
				//We send everything we consider important, and also we send a page so that we can open that for the user
                if (!Ready)
                {
                    return PendingUploadResult.Retry;
                }

				try
				{
					// Error code 16000 offers Save As. Every other failure, including
					// StudioException with any other code, returns Retry.
					StudioManager.Client.SendAlert(alert);
					return PendingUploadResult.Success;
				}
				catch (Core.Utilities.Collaboration.StudioException restEx)
				{
					// A StudioException with another code falls through to the final Retry.
					if (restEx.ErrorCode == 16000)
						return PendingUploadResult.Failed_Offer_SaveAs;
				}
                catch
                {
                    return PendingUploadResult.Retry;
                }

                return PendingUploadResult.Retry;

			});
		}
		/// <summary>
		/// Returns the dependency this item has on a MarkupID.
		/// </summary>
		/// <returns>A dependency or an empty array of no dependency exists.</returns>
		public override int[] GetMarkupIDDependencies()
		{
			// Returns both pending and already resolved markup IDs. Non-markup subjects are
			// excluded.
			return alert.Subjects.Where(a => a.Type == "MarkupID").Select(a => a.Value).ToArray<int>();
		}
		/// <summary>
		/// Removes a MarkupID Dependency.
		/// </summary>
		/// <param name="markupID">The markupID to remove the dependency of.</param>
		/// <returns>The number of dependencies remaining for this pending item.</returns>
		public override int RemoveMarkupIDDependency(int markupID)
		{
			return 0;
		}
	}
}
