/*
 * Carries a user token and the numeric error code that StudioOperationGetErrorMessage looks up to
 * produce its message string.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data {
	public class GetErrorMessageRequest {
		private string              _userToken;

		private int     _errorCode;

		public string UserToken {
			get {
				return _userToken;
			}
			set {
				_userToken = value;
			}
		}

		public int ErrorCode {
			get {
				return _errorCode;
			}
			set {
				_errorCode = value;
			}
		}
	}
}
