/*
 * A disposable handle on a project file that exposes its temp file path and whether an update is
 * required, and computes its CRC against a given project context.
 */
using System;
using DradeZa;

namespace Mirilix.Windows.Tabs.Studio.Projects
{
    public interface IProjectFileToken : IDisposable
    {
        bool UpdateRequired { get; }
        string TempFilePath { get; }
        IStudioProjectFile ProjectFile { get; }

        int GetCRC(IProjectContext pProjectContext);
    }
}
