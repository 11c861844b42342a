/*
 * Serializable navigation pane flags; new instances start not spanned, with files shown and the
 * pane expanded.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.SDK.Projects
{
    [DataContract]
    public class NavigationPreferences : INavigationPreferences
    {
        [DataMember]
        public bool IsSpanned { get; set; }

        [DataMember]
        public bool IsShowFilesEnabled { get; set; } = true;

        [DataMember]
        public bool IsExpanded { get; set; } = true;
    }
}
