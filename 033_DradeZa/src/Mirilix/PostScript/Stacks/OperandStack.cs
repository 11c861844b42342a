using System.Collections.Generic;

using Mirilix.PostScript.PSTypes;

namespace Mirilix.PostScript.Stacks
{
	/// <summary>
	/// Class that implements the operand stack of a PostScript interpreter.
	/// </summary>
	internal class OperandStack : Stack<PSObject>
	{
		/// <summary>
		/// A generic stack; popping when empty throws InvalidOperationException.
		/// </summary>
		public OperandStack()
		{
		}
	} // End class OperandStack
}
