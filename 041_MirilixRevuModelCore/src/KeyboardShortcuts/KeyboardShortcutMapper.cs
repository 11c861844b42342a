using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.KeyboardShortcuts
{
	/// <summary>
	/// The keyboard shortcuts of the program's actions: which shortcuts each action key holds, where
	/// they are loaded from and saved to, and which shortcuts the program keeps for itself.
	/// </summary>
	public class KeyboardShortcutMapper
	{
		/// <summary>
		/// The names of the feature groups as the user reads them, built once from the localized
		/// strings current at type initialisation. A group with no name of its own is not listed.
		/// </summary>
		public static readonly Dictionary<FeatureGroups, string> FeatureGroupStrings = new Dictionary<FeatureGroups, string>
		{
			{ FeatureGroups.Markup, CoreLoc.Translated.StrMarkup },
			{ FeatureGroups.Measure, CoreLoc.Translated.StrMeasure },
			{ FeatureGroups.SketchToScale, CoreLoc.Translated.StrSketchToScale },
			{ FeatureGroups.File, CoreLoc.Translated.StrFile },
			{ FeatureGroups.Edit, CoreLoc.Translated.StrEdit },
			{ FeatureGroups.View, CoreLoc.Translated.StrView },
			{ FeatureGroups.Document, CoreLoc.Translated.StrDocument },
			{ FeatureGroups.Batch, CoreLoc.Translated.StrBatch },
			{ FeatureGroups.MarkupCommands, CoreLoc.Translated.StrMarkupCommands },
			{ FeatureGroups.Window, CoreLoc.Translated.StrWindow },
			{ FeatureGroups.Selection, CoreLoc.Translated.StrSelection },
			{ FeatureGroups.Advanced, CoreLoc.Translated.StrAdvanced },
			{ FeatureGroups.Help, CoreLoc.Translated.StrHelp },
		};

		/// <summary>
		/// pCurrentShortcuts maps each shortcut in use to the key of the action it runs; the mapper
		/// keeps them the other way round, as the loader gives them: each action key with its
		/// shortcuts.
		/// </summary>
		public KeyboardShortcutMapper(Dictionary<IKeyboardShortCut, string> pCurrentShortcuts, IEnumerable<IShortcutAction> pActions,
			IKeyboardShortcutLoader pLoader, IKeyboardShortcutWriter pWriter, IShortcutPermissions pPermissions)
		{
			Actions = new List<IShortcutAction>(pActions);
			Loader = pLoader;
			Writer = pWriter;
			Permissions = pPermissions;

			Shortcuts = new Dictionary<string, List<IKeyboardShortCut>>();
			foreach (var pair in pCurrentShortcuts)
			{
				if (!Shortcuts.TryGetValue(pair.Value, out var shortcuts))
				{
					shortcuts = new List<IKeyboardShortCut>();
					Shortcuts.Add(pair.Value, shortcuts);
				}

				shortcuts.Add(pair.Key);
			}
		}

		/// <summary>
		/// The actions a shortcut can be given to.
		/// </summary>
		public List<IShortcutAction> Actions { get; }

		/// <summary>
		/// Each action key with the shortcuts it holds now.
		/// </summary>
		public Dictionary<string, List<IKeyboardShortCut>> Shortcuts { get; }

		public IKeyboardShortcutLoader Loader { get; }

		public IKeyboardShortcutWriter Writer { get; }

		public IShortcutPermissions Permissions { get; }

		/// <summary>
		/// Writes the shortcuts as readable text (for an export); null when none is given.
		/// </summary>
		public IKeyboardShortcutTextWriter TextWriter { get; set; }
	}
}
