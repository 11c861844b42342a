using DradeZa;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Framework.Support.Units
{
	public partial class UnitsManager : IAppUnitConverter, IGridSnapper
	{
		public UnitsEnu ApplicationUnits
		{
			get { return APreferences.Keg.ApplicationUnits; }
		}

		public string ApplicationUnitsName
		{
			get { return APreferences.UnitsEnuToString(APreferences.Keg.ApplicationUnits); }
		}

		public string GetApplicationUnitName(UnitsEnu pType)
		{
			return APreferences.UnitsEnuToString(pType);
		}

		/// <summary>
		/// Snaps a page point to the grid only: content and markup snapping stay off.
		/// </summary>
		public BBPointF GetGridSnapPointPDF(IDocumentCanvasCore pDocumentCanvas, BBPointF pPoint)
		{
			return GetSnapPointPDF((DocumentCanvas)pDocumentCanvas, pPoint);
		}
	}
}
