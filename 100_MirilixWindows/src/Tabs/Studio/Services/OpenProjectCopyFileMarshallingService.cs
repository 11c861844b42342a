/*
 * Implements the project-copy preparation step as a no-op, so PrepareProjectCopy leaves every file
 * untouched.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class OpenProjectCopyFileMarshallingService : IOpenProjectCopyFileMarshallingService
    {
        public void PrepareProjectCopy(ProjectFile target)
        {
            // Nop
        }
    }
}
