/*
 * Holds three string values, a user token, a public project ID and a group name, each read and
 * written through its property with no checks.
 */
namespace Mirilix.Studio.Data {
	public class GetProjectGroupMembersRequest {
		private string              _userToken;

		private string              _publicProjectID;

		private string              _groupName;

		public string UserToken {
			get {
				return _userToken;
			}
			set {
				_userToken = value;
			}
		}

		public string PublicProjectID {
			get {
				return _publicProjectID;
			}
			set {
				_publicProjectID = value;
			}
		}

		public string GroupName {
			get {
				return _groupName;
			}
			set {
				_groupName = value;
			}
		}
	}
}
