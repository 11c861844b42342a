using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa;
using DradeZa.Annotations;

using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input.Tablet;


namespace Mirilix.Redline.View.Input.Select
{
	/// <summary>
	/// Class to select multiple Annotations using a lasso.
	/// </summary>
	public class SelectLasso : DefaultInteraction
	{
		private System.Windows.Forms.Timer timerExitSelect;

		public SelectLasso(Redline pRedline)
			: base(pRedline)
		{
			timerExitSelect = new Timer();
			// A 10 ms timer leaves lasso mode on a later message-loop pass instead of inside the
			// stroke handler that is still running.
			timerExitSelect.Interval = 10; 
			timerExitSelect.Tick += new EventHandler(TimerExitSelect_Tick);
		}

		public override void Init()
		{
			base.Init();
			m_oRedline.SettingsRedline.SetTabletBehavior(APenPlugin.PenStylusModeEnu.Lasso);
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
				return false;
			}
		}

		/// <summary>
		/// Called by document view pen behavior when pen behavior was set to lasso
		/// </summary>
		/// <param name="pPDFPoints">The pen points.</param>
		public override void OnTabletStroke(List<PointF> pPDFPoints)
		{
			DocumentView view = this.ActiveDocumentView;
			APenPlugin pen = view.PenPlugin;   
			List<List<PointF>> strokes ;
			List<List<int>> dynamicFeatures ;

			// The collected strokes are not used here; the call only takes the pending strokes
			// from the pen.
			pen.CollectStrokes(out strokes, out dynamicFeatures);

			bool anyFound = false;
			// At least four points are needed before the points form an enclosed lasso; shorter
			// strokes select nothing.
			if (pPDFPoints.Count > 3 )
			{
				GraphicsPath path = new GraphicsPath();
				PointF last = pPDFPoints[0];
				// The path is left open; filling it for the Region closes it implicitly from the
				// last point back to the first.
				for (int i=1; i<pPDFPoints.Count; i++)
				{
					PointF p = pPDFPoints[i];
					path.AddLine(last, p);
					last = p;
				}

				Region lassoRegion = new Region(path);

				PDFDocumentTab pdfView = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
				if (pdfView != null)
				{
					m_oRedline.StartWaitCursor();
					try
					{
						pdfView.PreviewControl.ActiveAnnotation = null;
						
						Page page = pdfView.PreviewControl.CurrentPage;
						if (page != null)
						{
							List<Annotation> list = new List<Annotation>();

							Matrix M = new Matrix();
							foreach (Annotation annot in page.Annotations)
							{
								AnnotationMarkup am = annot as AnnotationMarkup;
								if (am != null)
								{
									RectangleF bounds = pdfView.GetAnnotationShape(am);

									// Cheap bounding-box test first; only candidates that pass get
									// the exact shape intersection.
									if (lassoRegion.IsVisible(bounds))
									{
										Region ar = pdfView.GetAnnotationShapeRegion(am);
										Region clonedLasso = lassoRegion.Clone();
										clonedLasso.Intersect(ar);

										// A non-empty set of scans means the lasso and the
										// annotation shape really overlap, not just their bounding
										// boxes.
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
							pdfView.PreviewControl.SelectAnnotations(list);


                            
						}
					}
					finally
					{
						m_oRedline.StopWaitCursor();
					}

				}

				lassoRegion.Dispose();
			}
		#region Visualization ...
			view.Invalidate();
		#endregion
			
			// Lasso mode stays on when nothing was caught, so the user can draw again.
			if (anyFound)
			{
				timerExitSelect.Enabled = true;
			}
		}

		private void TimerExitSelect_Tick(object sender, EventArgs e)
		{
			timerExitSelect.Enabled = false;
			m_oRedline.SetDefaultInteractionMode();
		}

		/// <summary>
		/// Down events are from tablet stylus and need to be forwarded to being dragging lasso
		/// </summary>
		/// <param name="e"></param>
		public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
		{
			// Right-button events stand in for stylus input and are forwarded as left-button
			// events to a mouse pen plugin; other plugins ignore them.
			PenMousePlugin pl = ActiveDocumentView.PenPlugin as PenMousePlugin;
			if ( pl != null)
			{
				pl.MouseDownLeft(e); 
			}
		}

		public override void MouseMoveRight(MouseEventArgs e, Annotation pAnnotation)
		{
			PenMousePlugin pl = ActiveDocumentView.PenPlugin as PenMousePlugin;
			if ( pl != null)
			{
				pl.MouseMoveLeft(e); 
			}
		}

		public override void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
		{
			PenMousePlugin pl = ActiveDocumentView.PenPlugin as PenMousePlugin;
			if ( pl != null)
			{
				pl.MouseUpLeft(e); 
			}

		}

		#endregion
	}
}
