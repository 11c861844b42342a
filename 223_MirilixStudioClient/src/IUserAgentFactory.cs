/*
 * Produces a user-agent string through its one method, GetUserAgent.
 */
using System;
using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    public interface IUserAgentFactory
    {
        String GetUserAgent();
    }
}
