/*
 * Defines about, help, all-tabs and single-tab display calls; three of them take a window handle.
 */
using System;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface IGUITap
	{
		void ShowAbout(IntPtr pHwnd);

		int ShowAllTabs(IntPtr pHwnd);

		void ShowHelp();

		int ShowSingleTab(IntPtr pHwnd, string pName);
	}
#pragma warning restore CS1591
}
