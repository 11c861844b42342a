/*
 * Builds the fixed list of eight deployment items that the preference manager walks before loading
 * preferences. The first five share one localized source folder and the target root and differ
 * only in type and file pattern. The last three use matching _BuiltIn, Categories and Workflows
 * subfolders on both sides. Building the provider creates every root and item directory that is
 * missing. Callers can iterate the items in declaration order or look one up by type.
 */
using System.Collections.Generic;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Redline;

namespace Mirilix.Windows.Support.Preferences
{
    public class PreferenceDeploymentProvider : IEnumerable<IPreferenceDeploymentItem>
    {
        /// <summary>
        /// Each suffix starts with a backslash, so it is appended directly to a root path: a source
        /// root of C:\Common gives C:\Common\_BuiltIn before GetLocalePath is applied.
        /// </summary>
        public const string BUILT_IN_SUFFIX = "\\_BuiltIn";
        public const string CATEGORY_SUFFIX = "\\Categories";
        public const string WORKFLOW_SUFFIX = "\\Workflows";

        private readonly string _sourceRoot;
        private readonly string _targetRoot;
        private readonly List<IPreferenceDeploymentItem> _items;

        public PreferenceDeploymentProvider(string sourceRoot = null, string targetRoot = null)
        {
            // When no roots are passed, the target defaults to the folder that holds the user
            // preference file, so deployed files end up next to it.
            _sourceRoot = sourceRoot ?? PreferenceCan.COMMON_FILES_LOCATION;
            if (!System.IO.Directory.Exists(_sourceRoot))
            {
                System.IO.Directory.CreateDirectory(_sourceRoot);
            }
            _targetRoot = targetRoot ?? System.IO.Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION);
            if (!System.IO.Directory.Exists(_targetRoot))
            {
                System.IO.Directory.CreateDirectory(_targetRoot);
            }

            // Profiles and BuiltIn both match *.bpx, but their folders differ, so the two never
            // pick up each other's files.
            _items = new List<IPreferenceDeploymentItem>
            {
                new PreferenceDeploymentItem(LocalizationUtil.GetLocalePath(_sourceRoot), _targetRoot, PreferenceType.GeneralData, "*.xml"),
                new PreferenceDeploymentItem(LocalizationUtil.GetLocalePath(_sourceRoot), _targetRoot, PreferenceType.ToolSets, "*.btx"),
                new PreferenceDeploymentItem(LocalizationUtil.GetLocalePath(_sourceRoot), _targetRoot, PreferenceType.Profiles, "*.bpx"),
                new PreferenceDeploymentItem(LocalizationUtil.GetLocalePath(_sourceRoot), _targetRoot, PreferenceType.HatchPatterns, "*.bhx"),
                new PreferenceDeploymentItem(LocalizationUtil.GetLocalePath(_sourceRoot), _targetRoot, PreferenceType.LineStyles, "*.blx"),
                new PreferenceDeploymentItem(LocalizationUtil.GetLocalePath(_sourceRoot + BUILT_IN_SUFFIX), _targetRoot + BUILT_IN_SUFFIX, PreferenceType.BuiltIn, "*.bpx"),
                new PreferenceDeploymentItem(LocalizationUtil.GetLocalePath(_sourceRoot + CATEGORY_SUFFIX), _targetRoot + CATEGORY_SUFFIX, PreferenceType.Categories, "*.xml"),
                new PreferenceDeploymentItem(LocalizationUtil.GetLocalePath(_sourceRoot + WORKFLOW_SUFFIX), _targetRoot + WORKFLOW_SUFFIX, PreferenceType.Workflows, "*.wfw"),
            };
        }

        /// <summary>
        /// List.Find returns the first item whose Type matches, or null when none does. Each type
        /// appears only once in this list.
        /// </summary>
        public IPreferenceDeploymentItem Find(PreferenceType type)
            => _items.Find(x => x.Type == type);

        public IEnumerator<IPreferenceDeploymentItem> GetEnumerator()
            => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => GetEnumerator();
    }
}
