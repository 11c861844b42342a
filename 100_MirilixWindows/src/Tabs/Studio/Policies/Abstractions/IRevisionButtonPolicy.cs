/*
 * Button policy: enablement is judged per revision, visibility without any revision.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Policies.Abstractions
{
    public interface IRevisionButtonPolicy
    {
        bool Enabled(IProjectFileRevision revision);
        bool Visible();
    }
}
