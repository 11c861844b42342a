#region Using Directives

using System;

#endregion

namespace Mirilix.Core.Framework
{
	/// <summary>
	/// Represents a command manager to be used by the commands, which
	/// can notify them when CanExecute should be refreshed in the UI.
	/// </summary>
	public interface ICommandManager
	{
		/// <summary>
		/// Indicates that something in the application state has occurred that
		/// might affect whether or not commands can execute.
		/// </summary>
		event EventHandler RequerySuggested;
	}
}
