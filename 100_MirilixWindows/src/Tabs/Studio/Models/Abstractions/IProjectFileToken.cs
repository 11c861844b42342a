/*
 * A disposable handle on a project file, carrying a temp path, an UpdateRequired flag and a CRC
 * taken against a project context.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using System;

    public interface IProjectFileToken : IDisposable
    {
        bool UpdateRequired { get; }

        string TempFilePath { get; }

        IProjectFile ProjectFile { get; }

        int GetCRC(IProjectContext pProjectContext);
    }
}
