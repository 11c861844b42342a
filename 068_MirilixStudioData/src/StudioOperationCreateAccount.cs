/*
 * Defines the account-creation request and the operation that runs it. Execute first checks the
 * caller's user agent against the Version1And2Compatible gateway. It then passes the whole
 * request, along with false, to an AccountCreator built in the constructor. The integer it returns
 * is wrapped in a BasicStudioResponse<int>. The Request and UserAgent members come from the
 * AStudioOperation base, which receives the operation parameters.
 */
using Mirilix.Core.Utilities;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class CreateAccountRequest
    {
        #region Properties

        public string Email { get; set; }
        public string Password { get; set; }
        public string DefaultName { get; set; }
        public bool ShowEmail { get; set; }
        public string Language { get; set; }
        #endregion Properties
    }

    public class StudioOperationCreateAccount : AStudioOperation<CreateAccountRequest>
    {
        private readonly ICredentialProvider _provider;
        private readonly IAccountCreator _creator;

        public StudioOperationCreateAccount(StudioOperationParams<CreateAccountRequest> opParams)
            : base(opParams)
        {
            _provider = StudioContainer.Instance.ResolveCredentialProvider();
            _creator = new AccountCreator();
        }

        public override StudioResponse Execute()
        {
            // Check the client compatibility first
            if (!ValidateClientCompatibility(this.UserAgent))
            {
                // An incompatible client fails here with code 99995, before any account is
                // created.
                throw new StudioException(99995);
            }
            var result = CreateAccount();
            // Whatever integer the creator returns is passed back to the client unchanged.
            return new BasicStudioResponse<int>(result);
        }

        private int CreateAccount()
        {
            return _creator.CreateAccount(Request, false);
        }
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
