using System;

namespace Mirilix.SelraTra
{
	public partial class CalriTia
	{
		/// <summary>
		///     Called by Excel when it begins to close: the right-click handler is taken off Excel.
		/// </summary>
		/// <param name="custom"></param>
		public void OnBeginShutdown(ref Array custom)
		{
			if (m_oExcelApp != null)
			{
				m_oExcelApp.SheetBeforeRightClick -= ExcelApp_SheetBeforeRightClick;
			}
		}
	}
}
