/*
 * Converts a DMS studio project document to a project copy, returning nothing.
 */
using Mirilix.Framework.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IProjectCopyConversionService
    {
        void ConvertToProjectCopy(DMSStudioProjectDocument dmsDocument);
    }
}
