using System;

namespace Mirilix.Common.Utilities
{
    /// <summary>
    /// Written here because it stands nowhere in the tree: the environment service that
    /// EnvironmentHelper implements. Only the members EnvironmentHelper offers through it.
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
