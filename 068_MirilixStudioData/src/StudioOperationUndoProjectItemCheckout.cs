using Mirilix.Core.Utilities.Collaboration;
using System.Data.Linq;

namespace Mirilix.Studio.Data
{
    public partial class StudioOperationUndoProjectItemCheckout : AStudioOperation<UndoProjectItemCheckoutRequest>
    {
        public StudioOperationUndoProjectItemCheckout(StudioOperationParams<UndoProjectItemCheckoutRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            UndoCheckout();

            // Request return null indicates that operation was completed.
            return null;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
