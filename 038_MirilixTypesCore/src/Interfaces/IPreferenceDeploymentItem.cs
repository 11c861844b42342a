/*
 * Contract that pairs a PreferenceType with source and target directories and a file extension,
 * and lists the files on each side.
 */
using System;

namespace Mirilix.Types.Core.Interfaces
{
    public interface IPreferenceDeploymentItem
    {
        PreferenceType Type { get; }

        string SourceDirectory { get; }
        string TargetDirectory { get; }
        string FileExtension { get; }

        string[] GetSourceFiles();
        string[] GetTargetFiles();
    }
}
