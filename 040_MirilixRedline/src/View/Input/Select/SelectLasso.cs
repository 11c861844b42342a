/*
 * Provides lasso selection: Init switches the active pen plugin to lasso mode, and OnTabletStroke
 * receives the finished stroke in page coordinates. The stroke becomes a filled region, and every
 * markup annotation on the active page whose selectable region overlaps it is selected. When
 * anything was selected, a short timer returns the input manager to its default interaction after
 * the stroke handler has finished. Right-button mouse events are passed to the pen plugin as
 * left-button events, so the right button also draws the lasso.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa;
using DradeZa.Annotations;

using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View;
using Mirilix.Windows.UI.Utilities;


namespace Mirilix.Windows.View.Input.Tablet
{
	/// <summary>
	/// Class to select multiple Annotations using a lasso.
	/// </summary>
	public class SelectLasso : AInteraction
	{
		/// <summary>
		/// The cursor over the page while the lasso is drawn: the program's pen cursor.
		/// </summary>
		private static readonly Cursor CUR_PEN_LASSO = CursorManager.Pen;

		/// <summary>
		/// Fires once, because the tick handler disables it before switching interaction.
		/// </summary>
		private System.Windows.Forms.Timer timerExitSelect;

		public SelectLasso(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			timerExitSelect = new Timer();
			// 10 ms, so the switch runs from the message loop rather than inside OnTabletStroke.
			timerExitSelect.Interval = 10; 
			timerExitSelect.Tick += new EventHandler(TimerExitSelect_Tick);
		}

		public override void Init()
		{
			base.Init();
			Revu.Application.SetPenPluginMode(APenPlugin.PenStylusModeEnu.Lasso);
		}

		#region Overridden ...

		public override Cursor Cursor
		{
			get
			{
				return SelectLasso.CUR_PEN_LASSO;
			}
		}

		public override bool SupportsTabletStylus
		{
			get
			{
				return true;
			}
		}

		public override bool AllowAnnotationSelection
		{
			get
			{
				// Clicks do not pick single annotations in this mode; selection comes only from
				// the lasso.
				return false;
			}
		}

		/// <summary>
		/// Selecting markups needs no document permission, so no check refuses the lasso.
		/// </summary>
		public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
		{
			return true;
		}

		/// <summary>
		/// Called by document view pen behavior when pen behavior was set to lasso
		/// </summary>
		/// <param name="pPDFPoints">The pen points.</param>
		public override void OnTabletStroke(List<BBPointF> pPDFPoints)
		{
			DocumentCanvas view = this.ActiveDocumentCanvas;
			APenPlugin pen = Revu.Application.ActiveWorkspaceControl.PenPlugin;   
			List<List<BBPointF>> strokes ;
			List<List<int>> dynamicFeatures ;
			List<int> pressureLevels;

			pen.CollectStrokes(out strokes, out dynamicFeatures, out pressureLevels);

			bool anyFound = false;
			// With fewer than four points nothing is selected, but the view is still invalidated
			// below.
			if (pPDFPoints.Count > 3 )
			{
				GraphicsPath path = new GraphicsPath();
				PointF last = new PointF(pPDFPoints[0].X, pPDFPoints[0].Y);
				for (int i=1; i<pPDFPoints.Count; i++)
				{
					PointF p = new PointF(pPDFPoints[i].X, pPDFPoints[i].Y);
					path.AddLine(last, p);
					last = p;
				}

				// A region built from the open path is filled as if closed, so the last point
				// joins back to the first.
				Region lassoRegion = new Region(path);
				path.Dispose();

				DocumentContext pdfView = view.DocumentContext;
				if (pdfView != null)
				{
					Revu.Application.RevuControl.WaitCursor();
					try
					{
						// The active annotation is cleared before the new selection is applied.
						pdfView.ActiveAnnotation = null;
						
						Page page = pdfView.ActivePage;
						if (page != null)
						{
							List<Annotation> list = new List<Annotation>();

							Matrix M = new Matrix();
							foreach (Annotation annot in page.Annotations)
							{
								AnnotationMarkup am = annot as AnnotationMarkup;
								if (am != null)
								{
									BBRectangleF shape = pdfView.GetAnnotationRect(am);
									RectangleF bounds = new RectangleF(shape.X, shape.Y, shape.Width, shape.Height);

									// A cheap bounding-box test runs first; only markups that pass
									// it get the exact intersection with their selectable region.
									if (lassoRegion.IsVisible(bounds))
									{
										Region ar = pdfView.GetAnnotationSelectableRegion(am);
										Region clonedLasso = lassoRegion.Clone();
										clonedLasso.Intersect(ar);

										// An empty intersection yields no scan rectangles under
										// the identity matrix M, so a non-zero count means the
										// lasso overlaps the markup.
										if (clonedLasso.GetRegionScans(M).Length > 0)
										{
											list.Add(am);
										}
										clonedLasso.Dispose();
									}
								}
							}
							M.Dispose();
							anyFound = list.Count > 0;
							// Called even when the list is empty.
							pdfView.SelectAnnotations(list);


                            
						}
					}
					finally
					{
						Revu.Application.RevuControl.ResetCursorToDefault();
					}

				}

				lassoRegion.Dispose();
			}
		#region Visualization ...
			view.Invalidate();
		#endregion
			
			if (anyFound)
			{
				timerExitSelect.Enabled = true;
			}
		}

		private void TimerExitSelect_Tick(object sender, EventArgs e)
		{
			timerExitSelect.Enabled = false;
			InputManager.SetDefaultInteraction();
		}

		/// <summary>
		/// Down events are from tablet stylus and need to be forwarded to being dragging lasso
		/// </summary>
		/// <param name="e"></param>
		public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
		{
			// Only a PenMousePlugin receives the forwarded events; with any other pen plugin,
			// right-button input does nothing here.
			PenMousePlugin pl = Revu.Application.ActiveWorkspaceControl.PenPlugin as PenMousePlugin;
			if ( pl != null)
			{
				pl.MouseDownLeft(e); 
			}
		}

		public override void MouseMoveRight(MouseEventArgs e, Annotation pAnnotation)
		{
			PenMousePlugin pl = Revu.Application.ActiveWorkspaceControl.PenPlugin as PenMousePlugin;
			if ( pl != null)
			{
				pl.MouseMoveLeft(e); 
			}
		}

		public override void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
		{
			PenMousePlugin pl = Revu.Application.ActiveWorkspaceControl.PenPlugin as PenMousePlugin;
			if ( pl != null)
			{
				pl.MouseUpLeft(e); 
			}

		}

		#endregion
	}
}
