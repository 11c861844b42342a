using System;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// A hold on a project file for one open, check-out or check-in operation of the project file
    /// system; disposing the token releases the hold.
    /// </summary>
    public interface IProjectFileToken : IDisposable
    {
    }
}
