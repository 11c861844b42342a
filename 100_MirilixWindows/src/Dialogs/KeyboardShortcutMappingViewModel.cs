using System;
using System.Linq;

using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The keyboard shortcut editor: the tools and the commands, each in a tree of their feature
    /// groups, whose shortcuts the user changes. OK saves the mapping through the mapper's writer,
    /// which tells the feature manager to reload; Cancel leaves the saved shortcuts as they were.
    /// </summary>
    public class KeyboardShortcutMappingViewModel : WindowViewModel
    {
        /// <summary>
        /// The groups of the drawing tools (markup, measurement, form field and sketch tools); every
        /// other group holds commands.
        /// </summary>
        private const FeatureGroups TOOL_GROUPS = FeatureGroups.Markup | FeatureGroups.Measure | FeatureGroups.Forms | FeatureGroups.SketchToScale;

        private readonly KeyboardShortcutMapper _mapper;

        public KeyboardShortcutMappingViewModel(KeyboardShortcutMapper pMapper)
        {
            _mapper = pMapper ?? throw new ArgumentNullException(nameof(pMapper));

            // An action whose group carries ShortcutDisabled takes no shortcut and is not listed.
            var actions = pMapper.Actions.Where(a => (a.Group & FeatureGroups.ShortcutDisabled) == 0).ToList();

            Tools = new KeyboardShortcutGroupViewModel(pMapper, actions.Where(a => (a.Group & TOOL_GROUPS) != 0));
            Commands = new KeyboardShortcutGroupViewModel(pMapper, actions.Where(a => (a.Group & TOOL_GROUPS) == 0));
        }

        public override string Title => CoreLoc.Translated.StrFeatureKeyboardShortcuts;

        public KeyboardShortcutGroupViewModel Tools { get; }

        public KeyboardShortcutGroupViewModel Commands { get; }

        protected override void OnOkExecute(object arg)
        {
            _mapper.Writer.SaveKeyboardShortcuts(_mapper);
            base.OnOkExecute(arg);
        }
    }
}
