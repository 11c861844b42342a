using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// One page of the keyboard shortcut editor: its actions in a tree of feature groups, narrowed
    /// by the search text, and the shortcut of the selected action, which the user replaces or
    /// clears. Changes go into the mapper's shortcuts; saving them is the dialog's OK.
    /// </summary>
    public class KeyboardShortcutGroupViewModel : ViewModel
    {
        private readonly KeyboardShortcutMapper _mapper;
        private readonly List<IShortcutAction> _actions;

        private string _searchFilter = string.Empty;
        private ShortcutTreeNode _selectedNode;

        public KeyboardShortcutGroupViewModel(KeyboardShortcutMapper pMapper, IEnumerable<IShortcutAction> pActions)
        {
            _mapper = pMapper ?? throw new ArgumentNullException(nameof(pMapper));
            _actions = pActions.ToList();

            Groups = BuildGroups();
        }

        /// <summary>
        /// A node per feature group, with a node per matching action under it. Rebuilt whenever the
        /// search text changes, so the nodes' images have to be set again after that.
        /// </summary>
        public ObservableCollection<ShortcutTreeNode> Groups { get; private set; }

        /// <summary>
        /// Text an action's name must contain to be listed (case is ignored); empty lists them all.
        /// </summary>
        public string SearchFilter
        {
            get => _searchFilter;
            set
            {
                value = value ?? string.Empty;
                if (_searchFilter == value)
                    return;

                _searchFilter = value;
                SelectedNode = null;
                Groups = BuildGroups();
                RaisePropertyChanged(nameof(Groups));
                RaisePropertyChanged();
            }
        }

        public ShortcutTreeNode SelectedNode
        {
            get => _selectedNode;
            set
            {
                if (_selectedNode == value)
                    return;

                _selectedNode = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(CurrentShortcut));
            }
        }

        /// <summary>
        /// The first shortcut of the selected action. Setting one puts it in that place, taking it
        /// from any other action that held it; null clears it. A shortcut the program keeps for
        /// itself or never hands out is not taken, and the action keeps the one it had; nor is one the
        /// action holds already.
        /// </summary>
        public IKeyboardShortCut CurrentShortcut
        {
            get
            {
                if (_selectedNode?.Feature == null)
                    return null;

                return _mapper.Shortcuts.TryGetValue(_selectedNode.Feature.Key, out var shortcuts) ? shortcuts.FirstOrDefault() : null;
            }
            set
            {
                if (_selectedNode?.Feature == null)
                    return;

                string key = _selectedNode.Feature.Key;
                _mapper.Shortcuts.TryGetValue(key, out var shortcuts);

                if (value == null)
                {
                    if (shortcuts != null && shortcuts.Count > 0)
                        shortcuts.RemoveAt(0);
                }
                else if (!_mapper.Permissions.IsShortcutFixed(value) && !_mapper.Permissions.IsShortcutForbidden(value) && (shortcuts == null || !shortcuts.Contains(value)))
                {
                    // A shortcut runs one action only.
                    foreach (var held in _mapper.Shortcuts.Values)
                        held.Remove(value);

                    if (shortcuts == null)
                    {
                        shortcuts = new List<IKeyboardShortCut>();
                        _mapper.Shortcuts.Add(key, shortcuts);
                    }

                    if (shortcuts.Count > 0)
                        shortcuts[0] = value;
                    else
                        shortcuts.Add(value);
                }

                RaisePropertyChanged();
            }
        }

        private ObservableCollection<ShortcutTreeNode> BuildGroups()
        {
            var groups = new ObservableCollection<ShortcutTreeNode>();

            var matching = _actions.Where(a => _searchFilter.Length == 0 || (a.DisplayString ?? string.Empty).IndexOf(_searchFilter, StringComparison.CurrentCultureIgnoreCase) >= 0);
            foreach (var byGroup in matching.GroupBy(a => a.Group).OrderBy(g => g.Key))
            {
                string name = KeyboardShortcutMapper.FeatureGroupStrings.TryGetValue(byGroup.Key, out var groupName) ? groupName : byGroup.Key.ToString();

                var groupNode = new ShortcutTreeNode(name);
                foreach (var action in byGroup.OrderBy(a => a.DisplayString, StringComparer.CurrentCulture))
                    groupNode.Children.Add(new ShortcutTreeNode(action));

                groups.Add(groupNode);
            }

            return groups;
        }
    }
}
