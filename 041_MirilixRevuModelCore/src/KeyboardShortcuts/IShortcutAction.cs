/*
 * Describes an action by key, display string, feature group and themed icon handle.
 */
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.KeyboardShortcuts
{
	public interface IShortcutAction
	{
		string Key { get; }
		string DisplayString { get; }
		FeatureGroups Group { get; }
		string ThemedIconHandle { get; }
	}
}
