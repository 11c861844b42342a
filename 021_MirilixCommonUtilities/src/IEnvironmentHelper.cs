using System;

namespace Mirilix.Common.Utilities
{
    /// <summary>
    /// The environment service that EnvironmentHelper implements, with the members EnvironmentHelper
    /// offers through it.
    /// </summary>
    public interface IEnvironmentHelper
    {
        string GetUserName();
        string GetMachineName();
        Version GetEnvironmentVersion();
        string GetEnvironmentVariable(string pVariable);
        string GetComputerUniqueID();
        string GetArchitecture();
        string GetDotNetVersion();
    }
}
