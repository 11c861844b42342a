// AddinShared.CreateToolbar (AddinSharedEx.cs) and the Outlook add-in's toolbar (172's CyteRen) call it after
// the Convert, Settings and Batch buttons are made or found again by tag; it hooks each button's Click to the
// handler of the same job (Convert, ConversionSettings, Batch, whose signatures are the command bar button's
// click handler).
using Microsoft.Office.Core;

namespace Mirilix.Office.Library
{
	public abstract partial class AddinShared
	{
		protected void AddClickEventHandlers()
		{
			if (m_oConvertButton != null)
			{
				m_oConvertButton.Click += new _CommandBarButtonEvents_ClickEventHandler(Convert);
			}
			if (m_oOptionsButton != null)
			{
				m_oOptionsButton.Click += new _CommandBarButtonEvents_ClickEventHandler(ConversionSettings);
			}
			if (m_oBatchButton != null)
			{
				m_oBatchButton.Click += new _CommandBarButtonEvents_ClickEventHandler(Batch);
			}
		}
	}
}
