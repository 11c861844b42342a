/*
 * Carries the user token and the document ID whose stored properties
 * StudioOperationGetFileProperties looks up and returns.
 */
namespace Mirilix.Studio.Data {
	public class GetFilePropertiesRequest {
		private string              _userToken;

		private int       _documentID;

		public string UserToken {
			get {
				return _userToken;
			}
			set {
				_userToken = value;
			}
		}

		public int DocumentID {
			get {
				return _documentID;
			}
			set {
				_documentID = value;
			}
		}
	}
}
