/*
 * Maps SID strings to e-mail addresses: register, test and look up.
 */
namespace Mirilix.Studio.Client
{
    public interface ISidToEmailMappingService
    {
        bool Contains(string sid);
        string LookupEmailFrom(string sid);
        void Register(string sid, string email);
    }
}
