/*
 * Defines the payloads that move through the notification pipeline and a small in-memory queue.
 * PushNotification formats a mention message and can build an Amazon SNS client.
 * SessionMarkupAlertNotification round-trips through a string dictionary. The remaining classes
 * are plain data holders for markup, document and queued-execution events. Each dictionary-capable
 * type pairs ToDictionary with a reader of the same keys, so both sides must change together. The
 * queue holds only strings, so objects have to be turned into text before Enqueue and parsed again
 * after Dequeue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.SimpleNotificationService;
using Mirilix.Studio.Data.EntityModel;
using Newtonsoft.Json;

namespace Mirilix.Studio.Notifications {
	public class PushNotification : ANotification, IRealtimeEventData {
		/// <summary>
		/// Placeholder order is author, comment subject, session name, public session ID. The
		/// public ID is appended to the viewer link, so the text points straight at that session.
		/// </summary>
		private static readonly String message = 
		 @"You have been mentioned by {0} within a comment ""{1}"" for {2}, View now: https://studio2.mirilix.com/#/viewer/{3}";
		private int alertId;
		/// <summary>
		/// Backs the instance Message property; kept apart from the static template above, which
		/// has the shorter name.
		/// </summary>
		private String message2;
		private String publicSessionId;
		private String platformEndpointArn;

		public int AlertID {
			get { return alertId; }
			set { alertId = value; }
		}

		public String Message {
			get { return message2; }
			set { message2 = value; }
		}

		public String PublicSessionID {
			get { return publicSessionId; }
			set { publicSessionId = value; }
		}

		public String PlatformEndpointArn {
			get { return platformEndpointArn; }
			set { platformEndpointArn = value; }
		}

		public PushNotification() {}

		/// <summary>
		/// Fills the template in placeholder order. For example, author "Ann", subject "Fix",
		/// session "Plans" and public ID "abc" give text naming Ann, "Fix" and Plans, with the link
		/// ending in abc. The subject is never stored on its own; it only survives inside Message.
		/// </summary>
		public PushNotification(int alertId, string publicSessionId, string subject, string author, string sessionName, string platformEndpointArn) {
			this.AlertID = alertId;
			this.PlatformEndpointArn = platformEndpointArn;
			this.PublicSessionID = publicSessionId;
			this.Message = string.Format(message, author, subject, sessionName, publicSessionId);
		}

		/// <summary>
		/// Reads the keys that ToDictionary writes. The public ID sits under "SessionPublicID", not
		/// the property's spelling. A missing key throws KeyNotFoundException, and a non-integer
		/// AlertID makes int.Parse throw FormatException.
		/// </summary>
		public PushNotification(IDictionary<string, string> data) {
			this.Message = data[@"Message"];
			this.AlertID = int.Parse(data[@"AlertID"]);
			this.PublicSessionID = data[@"SessionPublicID"];
			this.PlatformEndpointArn = data[@"PlatformEndpointArn"];
		}

		/// <summary>
		/// Produces exactly the four keys the dictionary constructor needs, with AlertID as a
		/// decimal string. Null properties become null values rather than absent keys.
		/// </summary>
		public Dictionary<string, string> ToDictionary() {
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary[@"Message"] = this.Message;
			dictionary[@"AlertID"] = this.AlertID.ToString();
			dictionary[@"SessionPublicID"] = this.PublicSessionID;
			dictionary[@"PlatformEndpointArn"] = this.PlatformEndpointArn;
			return dictionary;
		}

		/// <summary>
		/// The base processing hook is overridden with an empty body, so processing a push
		/// notification performs no action in this class.
		/// </summary>
		public override void ProcessNotification() {}

		/// <summary>
		/// Builds an SNS client fixed to the US West 1 region. Explicit keys are used only when the
		/// configured credentials file exists. Otherwise the SDK's default credential resolution
		/// applies.
		/// </summary>
		private AmazonSimpleNotificationServiceClient amazonClient() {
			AmazonSimpleNotificationServiceClient client = null;
			bool createCredentialsFromFile = false;
			String accessKey = String.Empty;
			String secretKey = String.Empty;
			Amazon.RegionEndpoint endpoint = Amazon.RegionEndpoint.USWest1;
			String awsCredentialsFile = ConfigurationManager.AppSettings[@"aws.accounts.studiocredentials"];
			// File.Exists returns false for a null or empty path, so a missing app setting falls
			// through to default credentials instead of throwing.
			if(File.Exists(awsCredentialsFile)) {
				createCredentialsFromFile = true;
				// The file layout is positional: the first line is the access key and the second
				// is the secret key.
				using(StreamReader reader = new StreamReader(awsCredentialsFile)) {
					accessKey = reader.ReadLine().TrimEnd('\r', '\n');
					secretKey = reader.ReadLine().TrimEnd('\r', '\n');
				}
			}
			if(createCredentialsFromFile) {
				client = new AmazonSimpleNotificationServiceClient(accessKey, secretKey, endpoint);
			}else {
				client = new AmazonSimpleNotificationServiceClient(endpoint);
			}
			return client;
		}
	}

	public class SessionMarkupAlertNotification : AQNotification, IRealtimeEventData {
		private int sessionID;
		private int alertID;
		private int alertSubjectID;
		/// <summary>
		/// The field and property use this spelling, but the dictionary key is "RecipientID". Code
		/// that reads or writes the dictionary must use the key spelling.
		/// </summary>
		private int recepientID;
		private int documentID;
		private int markupID;
		private String sessionPublicID;
		private String sessionName;
		private String sender;
		private String displayName;
		private String alertPage;
		private String alertSubject;
		private String alertSpace;
		private String comments;
		private String markupAuthor;
		private String markupDateAdded;

		[WatchProperty]
		public int SessionID {
			get { return sessionID; }
			set { sessionID = value; }
		}

		public int AlertID {
			get { return alertID; }
			set { alertID = value; }
		}

		public int AlertSubjectID {
			get { return alertSubjectID; }
			set { alertSubjectID = value; }
		}

		public int RecepientID {
			get { return recepientID; }
			set { recepientID = value; }
		}

		public int DocumentID {
			get { return documentID; }
			set { documentID = value; }
		}

		public int MarkupID {
			get { return markupID; }
			set { markupID = value; }
		}

		public String SessionPublicID {
			get { return sessionPublicID; }
			set { sessionPublicID = value; }
		}

		public String SessionName {
			get { return sessionName; }
			set { sessionName = value; }
		}

		public String Sender {
			get { return sender; }
			set { sender = value; }
		}

		public String DisplayName {
			get { return displayName; }
			set { displayName = value; }
		}

		public String AlertPage {
			get { return alertPage; }
			set { alertPage = value; }
		}

		public String AlertSubject {
			get { return alertSubject; }
			set { alertSubject = value; }
		}

		public String AlertSpace {
			get { return alertSpace; }
			set { alertSpace = value; }
		}

		public String Comments {
			get { return comments; }
			set { comments = value; }
		}

		public String MarkupAuthor {
			get { return markupAuthor; }
			set { markupAuthor = value; }
		}

		public String MarkupDateAdded {
			get { return markupDateAdded; }
			set { markupDateAdded = value; }
		}

		/// <summary>
		/// Integer properties are written as decimal strings, and unset integers appear as "0".
		/// String properties are copied as they are, so unset ones appear as null values rather
		/// than missing keys.
		/// </summary>
		public Dictionary<string, string> ToDictionary() {
			Dictionary<string, string> results = new Dictionary<string, string>();
			results[@"SessionID"] = SessionID.ToString();
			results[@"AlertID"] = AlertID.ToString();
			results[@"AlertSubjectID"] = AlertSubjectID.ToString();
			results[@"RecipientID"] = RecepientID.ToString();
			results[@"DocumentID"] = DocumentID.ToString();
			results[@"MarkupID"] = MarkupID.ToString();
			results[@"SessionPublicID"] = SessionPublicID;
			results[@"SessionName"] = SessionName;
			results[@"Sender"] = Sender;
			results[@"DisplayName"] = DisplayName;
			results[@"AlertPage"] = AlertPage;
			results[@"AlertSubject"] = AlertSubject;
			results[@"AlertSpace"] = AlertSpace;
			results[@"Comments"] = Comments;
			results[@"MarkupAuthor"] = MarkupAuthor;
			results[@"MarkupDateAdded"] = MarkupDateAdded;
			return results;
		}

		/// <summary>
		/// Every key is optional. An absent key leaves the default, which is 0 for integers and
		/// null for strings. A present integer key must parse, or InvalidDataException quotes the
		/// bad value. For example, {"AlertID":"12","Sender":"x"} yields AlertID 12, SessionID 0 and
		/// Sender "x", while {"SessionID":"abc"} throws.
		/// </summary>
		public static SessionMarkupAlertNotification FromDictionary(IDictionary<string, string> value) {
			SessionMarkupAlertNotification result = new SessionMarkupAlertNotification();
			if(value.Keys.Contains(@"SessionID")) {
				// The -1 seed never reaches the result: success overwrites it, and failure throws
				// before assignment.
				int sessionID = -1;
				if(int.TryParse(value[@"SessionID"], out sessionID)) {
					result.SessionID = sessionID;
				} else {
					throw new InvalidDataException(string.Format(@"Failed to parse session notification. Value for SessionID is ""{0}"" and not an integer!", value[@"SessionID"]));
				}
			}
			if(value.Keys.Contains(@"AlertID")) {
				int alertID = -1;
				if(int.TryParse(value[@"AlertID"], out alertID)) {
					result.AlertID = alertID;
				} else {
					throw new InvalidDataException(string.Format(@"Failed to parse session notification. Value for AlertID is ""{0}"" and not an integer!", value[@"AlertID"]));
				}
			}
			if(value.Keys.Contains(@"AlertSubjectID")) {
				int alertSubjectID = -1;
				if(int.TryParse(value[@"AlertSubjectID"], out alertSubjectID)) {
					result.AlertSubjectID = alertSubjectID;
				} else {
					throw new InvalidDataException(string.Format(@"Failed to parse session notification. Value for AlertSubjectID is ""{0}"" and not an integer!", value[@"AlertSubjectID"]));
				}
			}
			if(value.Keys.Contains(@"RecipientID")) {
				int recipientID = -1;
				if(int.TryParse(value[@"RecipientID"], out recipientID)) {
					result.RecepientID = recipientID;
				} else {
					throw new InvalidDataException(string.Format(@"Failed to parse session notification. Value for RecipientID is ""{0}"" and not an integer!", value[@"RecipientID"]));
				}
			}
			if(value.Keys.Contains(@"DocumentID")) {
				int documentID = -1;
				if(int.TryParse(value[@"DocumentID"], out documentID)) {
					result.DocumentID = documentID;
				} else {
					throw new InvalidDataException(string.Format(@"Failed to parse session notification. Value for DocumentID is ""{0}"" and not an integer!", value[@"DocumentID"]));
				}
			}
			if(value.Keys.Contains(@"MarkupID")) {
				int markupID = -1;
				if(int.TryParse(value[@"MarkupID"], out markupID)) {
					result.MarkupID = markupID;
				} else {
					throw new InvalidDataException(string.Format(@"Failed to parse session notification. Value for MarkupID is ""{0}"" and not an integer!", value[@"MarkupID"]));
				}
			}
			// String keys need no validation and are assigned as given, including empty strings.
			if(value.Keys.Contains(@"SessionPublicID")) {
				result.SessionPublicID = value[@"SessionPublicID"];
			}
			if(value.Keys.Contains(@"SessionName")) {
				result.SessionName = value[@"SessionName"];
			}
			if(value.Keys.Contains(@"Sender")) {
				result.Sender = value[@"Sender"];
			}
			if(value.Keys.Contains(@"DisplayName")) {
				result.DisplayName = value[@"DisplayName"];
			}
			if(value.Keys.Contains(@"AlertPage")) {
				result.AlertPage = value[@"AlertPage"];
			}
			if(value.Keys.Contains(@"AlertSubject")) {
				result.AlertSubject = value[@"AlertSubject"];
			}
			if(value.Keys.Contains(@"AlertSpace")) {
				result.AlertSpace = value[@"AlertSpace"];
			}
			if(value.Keys.Contains(@"Comments")) {
				result.Comments = value[@"Comments"];
			}
			if(value.Keys.Contains(@"MarkupAuthor")) {
				result.MarkupAuthor = value[@"MarkupAuthor"];
			}
			if(value.Keys.Contains(@"MarkupDateAdded")) {
				result.MarkupDateAdded = value[@"MarkupDateAdded"];
			}
			return result;
		}

		/// <summary>
		/// Used for log lines, giving for example "AlertID=12".
		/// </summary>
		public override string LogIdentifier { get { return @"AlertID=" + AlertID; } }
	}

	/// <summary>
	/// Holds plain data with no behaviour of its own. Its fields match the edit notification field
	/// for field, so each SessionID is tagged with the same attribute.
	/// </summary>
	public class SessionMarkupAddNotification {
		private int sessionID;
		private int markupID;
		private int userID;
		private long timeCreatedTicks;

		[WatchProperty]
		public int SessionID {
			get { return sessionID; }
			set { sessionID = value; }
		}

		public int MarkupID {
			get { return markupID; }
			set { markupID = value; }
		}

		public int UserID {
			get { return userID; }
			set { userID = value; }
		}

		public long TimeCreatedTicks {
			get { return timeCreatedTicks; }
			set { timeCreatedTicks = value; }
		}
	}

	public class SessionMarkupEditNotification {
		private int sessionID;
		private int markupID;
		private int userID;
		private long timeCreatedTicks;

		[WatchProperty]
		public int SessionID {
			get { return sessionID; }
			set { sessionID = value; }
		}

		public int MarkupID {
			get { return markupID; }
			set { markupID = value; }
		}

		public int UserID {
			get { return userID; }
			set { userID = value; }
		}

		public long TimeCreatedTicks {
			get { return timeCreatedTicks; }
			set { timeCreatedTicks = value; }
		}
	}

	public class SessionChangeNotification {}

	/// <summary>
	/// Carries the identity of a changed document and its session, together with boolean processing
	/// flags. These flags are only stored here and are not acted upon by this class.
	/// </summary>
	public class SessionDocumentChangeNotification : AQNotification {
		private String documentName;
		private int documentId;
		private int sessionId;
		private String sessionPublicId;
		private bool hasIpadUsers;
		private bool compareToPrevious;
		private bool upload;
		private bool postBackToStudio;

		public String DocumentName {
			get { return documentName; }
			set { documentName = value; }
		}

		public int DocumentId {
			get { return documentId; }
			set { documentId = value; }
		}

		public int SessionId {
			get { return sessionId; }
			set { sessionId = value; }
		}

		public String SessionPublicId {
			get { return sessionPublicId; }
			set { sessionPublicId = value; }
		}

		public bool HasIpadUsers {
			get { return hasIpadUsers; }
			set { hasIpadUsers = value; }
		}

		public bool CompareToPrevious {
			get { return compareToPrevious; }
			set { compareToPrevious = value; }
		}

		public bool Upload {
			get { return upload; }
			set { upload = value; }
		}

		public bool PostBackToStudio {
			get { return postBackToStudio; }
			set { postBackToStudio = value; }
		}

		/// <summary>
		/// Gives a log label such as "DocumentId=7".
		/// </summary>
		public override string LogIdentifier { get { return @"DocumentId=" + DocumentId; } }
	}

	/// <summary>
	/// Holds four free-form strings with no validation or behaviour; any meaning of these values
	/// comes from whoever reads them.
	/// </summary>
	public class QueuedExecution {
		private String name;
		private String runtime;
		private String type;
		private String input;

		public String Name {
			get { return name; }
			set { name = value; }
		}

		public String Runtime {
			get { return runtime; }
			set { runtime = value; }
		}

		public String Type {
			get { return type; }
			set { type = value; }
		}

		public String Input {
			get { return input; }
			set { input = value; }
		}
	}

	/// <summary>
	/// A BlockingCollection created without an explicit store is backed by a ConcurrentQueue. Items
	/// therefore come out first in, first out, and adds and takes are thread-safe.
	/// </summary>
	public class InMemoryQueue : IQueue, IDisposable {
		private readonly BlockingCollection<string> inputStack = new BlockingCollection<string>();

		/// <summary>
		/// This is a point-in-time count, and concurrent Enqueue or Dequeue calls can change it
		/// right after it is read.
		/// </summary>
		public int Length {
			get {
				return this.inputStack.Count;
			}
		}

		/// <summary>
		/// The collection is unbounded, so Add never blocks. Calling it after Dispose throws
		/// ObjectDisposedException.
		/// </summary>
		public void Enqueue(string input) {
			this.inputStack.Add(input);
		}

		/// <summary>
		/// TryTake without a timeout returns at once. An empty queue therefore yields null, and an
		/// enqueued null cannot be told apart from an empty queue.
		/// </summary>
		public string Dequeue() {
			string result;
			if(!this.inputStack.TryTake(out result)) {
				return null;
			}
			return result;
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the collection's wait handles only on the explicit Dispose path.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if(disposing && (this.inputStack != null)) {
				this.inputStack.Dispose();
			}
		}
	}
}
