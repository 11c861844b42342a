/*
 * Feeds mouse input into the pen pipeline. Left-button down, move and up events are converted to
 * tablet-space points and passed to the base class's ProcessDown, ProcessPackets and ProcessUp,
 * with -1 or null in place of the other arguments. Finished strokes collect in m_oInk through
 * AddStroke. CollectStrokes hands them off and empties the buffer, while Paint draws them and the
 * working stroke according to the current stylus mode.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations;
using System.Windows.Forms;
using System.Collections.Concurrent;
using Mirilix.Windows.Utilities;
using DradeZa;
using DradeZa.PDFGraphics;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI;

namespace Mirilix.Windows.View.Input.Tablet
{
	using Redline = Mirilix.Framework.Redline;
	public class PenMousePlugin : APenPlugin
	{
		private List<List<BBPointF>> m_oInk;

		public PenMousePlugin(DocumentCanvas pDocumentCanvas, InputManager inputManager) : base(pDocumentCanvas, inputManager)
		{
			m_oInk = new List<List<BBPointF>>();
			m_oWorkingStroke = new List<BBPointF>();
		}

		#region APenPlugin Overrides

		/// <summary>
		/// Each stroke is copied into a new list, so the caller's lists are separate from the
		/// plugin's. The pressure outputs are returned empty. m_oInk is then replaced, so a stroke
		/// is handed out by one call only.
		/// </summary>
		public override void CollectStrokes(out List<List<BBPointF>> pStrokes, out List<List<int>> pPressure, out List<int> pPressureLevels)
		{
			pStrokes = new List<List<BBPointF>>();
			pPressure = new List<List<int>>();
			pPressureLevels = new List<int>();
			foreach (List<BBPointF> pts in m_oInk)
			{
				List<BBPointF> pointFs = new List<BBPointF>(pts.ToArray());
				pStrokes.Add(pointFs);
			}
			m_oInk = new List<List<BBPointF>>();
		}

		public override void Paint(APDFGraphics pGraphics)
		{
			switch (m_ePenStylusMode)
			{
				case PenStylusModeEnu.Lasso:
					foreach (List<BBPointF> pStroke in m_oInk)
					{
						DrawLasso(pGraphics, pStroke);
					}

					// The in-progress stroke is drawn after the finished ones, so the lasso shows
					// while the button is still held.
					DrawLasso(pGraphics, m_oWorkingStroke);
					UpdateLassoDashLine();
					break;
				case PenStylusModeEnu.Drawing:
				case PenStylusModeEnu.Highlighting:
					pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
					foreach (List<BBPointF> pStroke in m_oInk)
					{
						DrawStroke(pGraphics, pStroke, null, -1);
					}
					DrawStroke(pGraphics, m_oWorkingStroke, null, -1);
					break;
				case PenStylusModeEnu.Erasing:
					// In erase mode only the base's recorded deleted strokes are drawn, and only
					// when that list exists.
					if (m_oDeletedStrokes != null)
					{
						DrawErase(pGraphics, m_oDeletedStrokes);
					}
					break;
			}
		}  

		public override void SetEraseItems(List<PenEraseItem> pItems)
		{
			//Do nothing
		}

		public override void RecognizeText(Annotation pAnnotation)
		{
			//Do nothing
		}

		/// <summary>
		/// Returns the item's own ink unchanged, with null pressure and -1 levels.
		/// </summary>
		public override List<BBPointF[]> ProcessEraseItem(PenEraseItem pEraseItem, out List<int[]> pPressure, out int pPressureLevels)
		{
			pPressure = null;
			pPressureLevels = -1;
			return pEraseItem.Ink;
		}

		#endregion

		#region APenPlugin protected Overrides

		protected override void AddStroke(List<BBPointF> pStroke, List<int> pPressure, int pPressureLevels)
		{
			m_oInk.Add(pStroke);
		}

		/// <summary>
		/// Always reports no hit, so erasing with the mouse deletes nothing here.
		/// </summary>
		protected override bool TryErasePoint(BBPoint pPoint, out List<DeletedStrokeItem> pDeletedStrokes)
		{
			pDeletedStrokes = null;
			return false;
		}

		#endregion

		#region Mouse Simulation

		public void MouseDownLeft(MouseEventArgs e)
		{
			var point = GetPointInTabletSpace(e.Location.ToBB());
			ProcessDown(point, -1, -1);
		}

		public void MouseUpLeft(MouseEventArgs e)
		{
			var point = GetPointInTabletSpace(e.Location.ToBB());
			ProcessUp(point, -1, -1);
		}

		public void MouseMoveLeft(MouseEventArgs e)
		{
			var point = GetPointInTabletSpace(e.Location.ToBB());
			ProcessPackets(new BBPoint[] { point }, null, -1);
		}

		/// <summary>
		/// Divides by SystemBaseScale*72 as units per inch, then multiplies by 2540, the number of
		/// hundredths of a millimetre in an inch, and truncates. With a scale of 1, X=72 becomes
		/// 2540.
		/// </summary>
		private BBPoint GetPointInTabletSpace(BBPoint pPoint)
		{
			int x = (int)(pPoint.X / (Redline.SystemBaseScaleX * 72) * 2540f);
			int y = (int)(pPoint.Y / (Redline.SystemBaseScaleY * 72) * 2540f);

			return new BBPoint(x, y);
		}

		#endregion
	}
}
