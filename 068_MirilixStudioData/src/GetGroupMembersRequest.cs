/*
 * Carries the user token and the group name that StudioOperationGetGroupMembers matches, by exact
 * string equality, among that user's groups.
 */
namespace Mirilix.Studio.Data {
	public class GetGroupMembersRequest {
		private string              _userToken;

		private string              _groupName;

		public string UserToken {
			get {
				return _userToken;
			}
			set {
				_userToken = value;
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
