
/*
 * Declares a yes-or-no check of a parsed UserAgentSpec.
 */
namespace Mirilix.Studio.Data.Core
{
    internal interface IUserAgentValidator
    {
        bool Validate(UserAgentSpec userAgent);
    }
}
