/*
 * Turns a numeric error code into its message text via CErrorCodes.Lookup, after the version
 * 1-and-2 client check. DoExecute reads only Request.ErrorCode, so neither the user token is
 * resolved nor any database query run.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data {
	public class StudioOperationGetErrorMessage : AStudioOperation<GetErrorMessageRequest> {
		public StudioOperationGetErrorMessage( StudioOperationParams<GetErrorMessageRequest> opParams )
			: base( opParams ) {
		}

		public override StudioResponse Execute() {
			if ( !ValidateClientCompatibility( UserAgent ) ) {
				throw ( new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT ) );
			}

			return ( new BasicStudioResponse<string>( DoExecute() ) );
		}

		private string DoExecute() {
			return ( CErrorCodes.Lookup( Request.ErrorCode ) );
		}

		public override bool ValidateClientCompatibility( string userAgent ) {
			return( BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent ) );
		}
	}
}
