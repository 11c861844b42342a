/*
 * Returns a new StudioEnterpriseUserAgentValidator on each call, typed as IUserAgentValidator.
 */
namespace Mirilix.Studio.Data.Core
{
    class UserAgentValidatorFactory
    {
        public static IUserAgentValidator CreateInstance()
        {
            return new StudioEnterpriseUserAgentValidator();
        }
    }
}
