/*
 * A user-agent factory that also collects product tokens to include.
 */
using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    public interface IUserAgentBuilder : IUserAgentFactory
    {
        void AddProductToken(IProductToken pProductToken);
    }
}
