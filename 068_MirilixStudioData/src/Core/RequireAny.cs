/*
 * Accepts a user agent when any inner validator does; Any stops at the first match, and an empty
 * collection rejects every user agent.
 */
using System.Linq;
using System.Collections.Generic;

namespace Mirilix.Studio.Data.Core
{
    class RequireAny : IUserAgentValidator
    {
        private ICollection<IUserAgentValidator> validators;

        public RequireAny(ICollection<IUserAgentValidator> validators)
        {
            this.validators = validators;
        }

        public bool Validate(UserAgentSpec userAgent)
        {
            return this.validators.Any(v => v.Validate(userAgent));
        }
    }
}
