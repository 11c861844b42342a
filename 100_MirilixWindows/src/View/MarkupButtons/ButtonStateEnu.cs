/*
 * Visual states of a markup button: normal, mouse over and mouse down.
 */
namespace Mirilix.Windows.View.MarkupButtons {
	public enum ButtonStateEnu {
		Normal,MouseOver,MouseDown
	}
}
