/*
 * Carries the user token and the ID of the markup whose resources
 * StudioOperationGetMarkupResources lists after a session access check.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Data {
	public class GetMarkupResourcesRequest {
		private string              _userToken;

		private int     _markupID;

		public string UserToken {
			get {
				return _userToken;
			}
			set {
				_userToken = value;
			}
		}

		public int MarkupID {
			get {
				return _markupID;
			}
			set {
				_markupID = value;
			}
		}
	}
}
