/*
 * Carries only the user token; StudioOperationGetGroups lists every group of the user it resolves.
 */
namespace Mirilix.Studio.Data
{
    public class GetGroupsRequest : StudioRequest
    {
        private string _userToken;

        public string UserToken
        {
            get { return _userToken; }
            set { _userToken = value; }
        }
    }
}
