/*
 * Declares factories for the login button's menu items to work offline, work online, switch user
 * and sign out, each taking a click handler.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface ILoginButtonContextMenuBuilder : IContextMenuBuilder
	{
		ToolStripItem WorkOffline(EventHandler clickEventHandler);

		ToolStripItem WorkOnline(EventHandler clickEventHandler);

		ToolStripItem SwitchUser(EventHandler clickEventHandler);

		ToolStripItem SignOut(EventHandler clickEventHandler);
	}
}
