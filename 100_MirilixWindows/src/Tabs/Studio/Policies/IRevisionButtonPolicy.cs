using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Policies
{
    /// <summary>
    /// Suppose to encapsulate all the business rule for the Open and Restore Revision buttons
    /// </summary>
    public interface IRevisionButtonPolicy
    {
        /// <summary>
        /// A slightly different implementation for use cases of mulitple selection
        /// </summary>
        bool Enabled(IProjectFileRevision revision);

        /// <summary>
        /// Visible takes no revision, unlike Enabled, so it is decided without the selection.
        /// </summary>
        bool Visible();
    }
}
