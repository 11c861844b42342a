/*
 * Declares parameterless and single-bool callback signatures for event handlers.
 */
using System;

namespace Mirilix.Windows
{
	// EventHandler Delegates
	public delegate void VoidDelegate();
	public delegate void BoolDelegate(bool pState);
}
