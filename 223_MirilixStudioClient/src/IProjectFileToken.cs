using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// A hold on a project file for one open, check-out or check-in operation of the project file
    /// system; disposing the token releases the hold.
    /// </summary>
    public interface IProjectFileToken : IDisposable
    {
        /// <summary>
        /// The project file node the token holds.
        /// </summary>
        IProjectFileNode ProjectFile { get; }

        /// <summary>
        /// Whether the local copy must be refreshed from the held temp files before the operation.
        /// </summary>
        bool UpdateRequired { get; }

        string TempFilePath { get; }

        /// <summary>
        /// The second temp file the operation was given (a conflicted or rogue-edited copy), or null.
        /// </summary>
        string AltTempFilePath { get; }

        bool WasRogueEdit { get; }
    }
}
