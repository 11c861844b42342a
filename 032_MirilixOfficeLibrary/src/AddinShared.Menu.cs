// The command-bar menu of the older office hosts: one popup on each bar named in MainMenuBars, tagged with the
// brand's menu tag followed by the bar's index (the tag RemoveAll looks for), holding the Create PDF, Settings,
// Batch, Log, Help and About items (text only, the toolbar carries the icons), each hooked to the handler of the
// same job.
using System;
using System.Reflection;
using System.Resources;
using Microsoft.Office.Core;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;

namespace Mirilix.Office.Library
{
	public abstract partial class AddinShared
	{
		protected void CreateMenu(CommandBars pCommandBars = null)
		{
			try
			{
				CommandBars cBars = pCommandBars;
				if (cBars == null)
				{
					cBars = (CommandBars)m_oApplicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, m_oApplicationObject, null);
				}
				string menuTag = UtilitiesFactory.Worker.GetBrand().OfficeMenuTag;
				ResourceManager oResMgr = new ResourceManager(IconResource, GetType().Assembly);
				m_oMenuBarButtonsCollection.Clear();
				int i = 0;
				foreach (string name in MainMenuBars)
				{
					string popupTag = menuTag + i.ToString();
					i++;
					CommandBar oMenuBar = (CommandBar)cBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, cBars, new object[] { name });
					// A popup left from an earlier start is reused with its items made again.
					CommandBarPopup oPopup = (CommandBarPopup)oMenuBar.FindControl(MsoControlType.msoControlPopup, Type.Missing, popupTag, Type.Missing, Type.Missing);
					if (oPopup != null)
					{
						oPopup.Delete(false);
					}
					oPopup = (CommandBarPopup)oMenuBar.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, false);
					oPopup.Tag = popupTag;
					oPopup.Caption = UtilitiesFactory.Worker.GetBrand().OfficeToolbarTag;
					oPopup.Visible = true;

					MenuBarButtons buttons = new MenuBarButtons();
					buttons.ConvertMenu = CreateMenuItem(oResMgr, oPopup, CoreLoc.Translated.MenuCreatePDF_Library, "Convert", "", false);
					buttons.OptionsMenu = CreateMenuItem(oResMgr, oPopup, CoreLoc.Translated.MenuChangeSettings_Library, "Settings", "", false);
					buttons.BatchMenu = CreateMenuItem(oResMgr, oPopup, GetBatchLabel(), "Batch", "", false);
					buttons.LogMenu = CreateMenuItem(oResMgr, oPopup, CoreLoc.Translated.MenuShowLog_Library, "Log", "", true);
					buttons.HelpMenu = CreateMenuItem(oResMgr, oPopup, CoreLoc.Translated.ShowHelpToolStripMenuItem, "Help", "", false);
					buttons.AboutMenu = CreateMenuItem(oResMgr, oPopup, CoreLoc.Translated.MenuAbout_Library, "About", "", false);

					buttons.ConvertMenu.Click += new _CommandBarButtonEvents_ClickEventHandler(Convert);
					buttons.OptionsMenu.Click += new _CommandBarButtonEvents_ClickEventHandler(ConversionSettings);
					buttons.BatchMenu.Click += new _CommandBarButtonEvents_ClickEventHandler(Batch);
					buttons.LogMenu.Click += new _CommandBarButtonEvents_ClickEventHandler(ShowLog);
					buttons.HelpMenu.Click += new _CommandBarButtonEvents_ClickEventHandler(Help);
					buttons.AboutMenu.Click += new _CommandBarButtonEvents_ClickEventHandler(About);
					m_oMenuBarButtonsCollection.Add(buttons);
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
