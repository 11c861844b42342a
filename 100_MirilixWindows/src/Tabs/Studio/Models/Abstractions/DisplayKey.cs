/*
 * Four display keys: Revision, Rogue, Compliant and Conflict.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
	public enum DisplayKey
	{
		Revision,
		Rogue,
		Compliant,
		Conflict
	}
}
