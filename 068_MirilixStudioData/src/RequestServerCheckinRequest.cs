/*
 * Holds four request values (a user token, a public session ID, an integer document ID and a
 * comment), each as a read/write property over a private field, with no checks on set.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;


namespace Mirilix.Studio.Data
{
	public class RequestServerCheckinRequest
	{
		private string m_userToken;
		public string UserToken {
			get {
				return m_userToken;
			}
			set {
				m_userToken = value;
			}
		}

		private string m_publicSessionID;
		public string PublicSessionID {
			get {
				return m_publicSessionID;
			}
			set {
				m_publicSessionID = value;
			}
		}

		/// <summary>
		/// Stays 0 until set, since an int field starts at zero.
		/// </summary>
		private int m_documentID;
		public int DocumentID {
			get {
				return m_documentID;
			}
			set {
				m_documentID = value;
			}
		}

		private string m_comment;
		public string Comment {
			get {
				return m_comment;
			}
			set {
				m_comment = value;
			}
		}


	}
}
