/*
 * Draws a ruler strip beside the document view. It shows dark margins outside the page, a light
 * band for the page, translucent bands for the extents of the active annotations, tick marks from
 * a RulerPainter, and lines at the mouse and snap positions. One class serves both orientations:
 * it picks the axis by comparing width with height, and helpers such as Aperture, Length and
 * DrawBox take the X or Y component to match. SetView must be called before DoRefresh, which
 * copies the page offset and sizes from the DocumentContext into fields and repaints. A
 * right-click menu switches the application units, and unit, colour and annotation events trigger
 * repaints.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI;
using System.ComponentModel;
using Mirilix.Framework.View.Input;

namespace Mirilix.Framework.View
{
    public class Ruler : UserControl
    {
		private DocumentView m_oDocView;
		/// <summary>
		/// m_oScreenOrigin is the screen offset of the page. m_oScaled is the page size and
		/// m_oApertureVisible the visible size, both for the active page; DoRefresh copies all
		/// three.
		/// </summary>
		private PointF m_oScreenOrigin;
		private SizeF m_oScaled;
		private SizeF m_oApertureVisible;
		/// <summary>
		/// Last position passed to OnMouseMove; it is drawn as a line only while m_bMouseOnControl
		/// is true.
		/// </summary>
		private PointF m_oMousePt;
		private bool m_bMouseOnControl;
		/// <summary>
		/// Font for all ruler text; it stays null until the Load event runs OnFontSizeChanged.
		/// </summary>
		private Font m_fReadFont;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip m_oContextMenu;
		private System.Windows.Forms.ToolStripMenuItem m_oInchesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem m_oCentimetersMenuItem;
		private System.Windows.Forms.ToolStripMenuItem m_oMillimetersMenuItem;
		private System.Windows.Forms.ToolStripMenuItem m_oPointsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem m_oPicasMenuItem;

		/// <summary>
		/// Returns true when the control is wider than it is tall. Every helper below uses this to
		/// choose between the X and Y axes.
		/// </summary>
		private bool isVertical()
		{
			return this.Width > this.Height;
		}

		/// <summary>
		/// LongDim is the size along the ruler's length and ThickDim the size across it, in either
		/// orientation.
		/// </summary>
		private int LongDim()
		{
			if (!isVertical())
			{
				return this.Height;
			}

			return this.Width;
		}

		internal int ThickDim()
		{
			if (!isVertical())
			{
				return this.Width;
			}

			return this.Height;
		}

		#region constructor + setup

		public Ruler()
		{
            InitializeComponent();

			m_bMouseOnControl = false;
			m_oDocView = null;

			// design time support
			if(Redline.Core == null)
				return;

			// From here on Core exists, so the menu styling and event subscriptions below are
			// skipped in the designer; Dispose checks Core for null for the same reason.
			m_oContextMenu.Renderer = ColorUtil.BB_RENDERER;
			m_oContextMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

			PreferenceKeg.OnUnitsChanged += new PreferenceKeg.UnitsHandler(OnUnitsChanged);
			Redline.Core.OnColorUpdate += new Handler(OnColorUpdated);
			Redline.Core.OnAnnotationsSwitch += new HandlerAnnotationList(Core_OnAnnotationsSwitch);
		}

		private void OnFontSizeChanged(object sender, System.EventArgs e)
		{
			// The ruler text is 70 percent of the control font size; for example, a 10 point
			// control font gives 7 point text.
			float fMyFontSize = this.Font.Size * 0.7f;
			m_fReadFont = new Font("Microsoft Sans Serif", fMyFontSize);
		}

		private void OnColorUpdated()
		{
			m_oContextMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
		}

        /// <summary>
        /// Repainting when annotations switch updates the translucent annotation bands drawn by
        /// DrawReadOut.
        /// </summary>
        private void Core_OnAnnotationsSwitch(List<Annotation> pCollection)
        {
            Invalidate();
        }

		/// <summary>
		/// Only stores the view; the fields are not updated and nothing is repainted until
		/// DoRefresh is called.
		/// </summary>
		internal void SetView(DocumentView theView)
		{
            m_oDocView = theView;
		}

		#endregion


		#region upper level helpers

		/// <summary>
		/// Draws a line across the ruler at position theW along its length, from the far edge at
		/// ThickDim back by theOffset; passing ThickDim as theOffset spans the full thickness.
		/// </summary>
		internal void DrawLine(Graphics g, Pen thePen, float theW, float theOffset)
		{
			if(isVertical())
			{
				g.DrawLine(thePen, theW, ThickDim(), theW, ThickDim() - theOffset);
			}
			else
			{
				g.DrawLine(thePen, ThickDim(), theW, ThickDim() - theOffset, theW);
			}	
		}

		/// <summary>
		/// Fills a band across the full thickness of the ruler, starting at pos and running len
		/// along its length.
		/// </summary>
		void DrawBox(Graphics g, Brush theBrush, float pos, float len)
		{
            if(isVertical())
			{
				g.FillRectangle(theBrush, pos, 0, len, Height);
			}
			else
			{
				g.FillRectangle(theBrush, 0, pos, Width, len);
			}
		}

		internal void DrawText(Graphics g, Brush theBrush, string t, float pos)
		{
			SizeF s = g.MeasureString(t, m_fReadFont);
			if(isVertical())
			{
				g.DrawString(t, m_fReadFont, theBrush, pos - s.Width/2, 1);
			}
			else
			{
				// After a -90 degree rotation the drawing X axis points up the screen, so an X of
				// -pos puts the text at screen Y pos. The reverse rotation then restores the
				// transform.
				g.RotateTransform(-90);
				g.DrawString(t, m_fReadFont, theBrush, -pos - s.Width/2, 1);
				g.RotateTransform(90);
			}	
		}

		/// <summary>
		/// The page's screen offset along the ruler's length, which is where the light page band
		/// starts.
		/// </summary>
		internal float Aperture()
		{
			if (isVertical())
			{
				return m_oScreenOrigin.X;
			}
            
			return m_oScreenOrigin.Y;
		}

		internal float Length()
		{
			if (isVertical())
			{
				return m_oScaled.Width;
			}
            
			return m_oScaled.Height;
		}

		internal float VisibleLength()
		{
			if (isVertical())
			{
				return m_oApertureVisible.Width;
			}
            
			return m_oApertureVisible.Height;
		}

		internal float LengthPerpendicular()
		{
			if (isVertical())
			{
				return m_oMousePt.X;
			}
            
			return m_oMousePt.Y;
		}

        /// <summary>
        /// Converts the clip rectangle's extent along the ruler into ruler units as (edge -
        /// Aperture) / zoom. It then moves the minimum down to a multiple of the step and extends
        /// the maximum, so partly visible ticks are included.
        /// </summary>
        private void GetMinMaxClipValues(Rectangle clipRect, float theZoom, float theStep,
                                          out float theMin, out float theMax)
        {
            int min = isVertical() ? clipRect.Left : clipRect.Top;
            int max = isVertical() ? clipRect.Right : clipRect.Bottom;

            theMin = (float)((min - Aperture()) / theZoom);
            theMax = (float)((max - Aperture()) / theZoom);

            // For example, a left edge of 27, aperture 20, zoom 2 and step 5 give 3.5, and the
            // minimum becomes 0. With an aperture of 27 and a left edge of 0 the value -13.5 has
            // remainder -3.5, since C# keeps the dividend's sign, so it becomes -10 and then -15.
            float minMod = theMin % theStep;
            if (minMod != 0)
            {
                theMin -= minMod;
                theMax += minMod;

                // if the min is negative, it should have an extra step past.
                if (minMod < 0)
                {
                    theMin -= theStep;
                    theMax += theStep;
                }
            }
        }

		#endregion


		#region over riding painting

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if(m_oDocView == null)
			{
				// With no view attached, the clip area is filled with the control colour and
				// nothing else is drawn.
				e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControl, e.ClipRectangle);
				return;
			}

			Graphics g = e.Graphics;

			// first thing - paint the page area and the areas around it
			DrawBox(g, ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, 0, Aperture());
			DrawBox(g, ColorUtil.BB_COLOR_TABLE.BrushControlLightLight, Aperture(), Length());
			DrawBox(g, ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, Aperture() + Length(), LongDim() - Aperture() - Length());


			DrawReadOut(g);

			// fTotalLength is page length divided by visible length, divided again by the unit
			// multiplier. It serves both as the zoom for the clip conversion and as the scale
			// passed to the painter.
			float fFinalZoom = Redline.Core.UnitsManager.GetUnitMultiplier();
			float fTotalLength = Length() / VisibleLength() / fFinalZoom;
			// Before DoRefresh has copied any sizes, both lengths are 0 and 0 / 0 is NaN, so
			// painting stops after the bands and the readout.
			if (float.IsNaN(fTotalLength)) return;

			RulerPainter oRuler = Redline.Core.UnitsManager.GetRulerPainter(this);
			float fStepSize = oRuler.GetStepSize(fTotalLength);

			float f_min, f_max;
            GetMinMaxClipValues(e.ClipRectangle, fTotalLength, fStepSize, out f_min, out f_max);

			oRuler.DoPaint(g, m_fReadFont, fTotalLength, fStepSize, f_min, f_max);

            if (m_bMouseOnControl)
            {
                // Intentionally convert to screen space to circumvent snapping to mouse-up position instead of current position
                PointF ptMouse = m_oDocView.DocumentCanvas.PDFToScreen(Redline.Core.UnitsManager.LastSnapPDFPoint);
                
                // Draw the snap point

                Pen penSnapMark;
                
                // The dashed mark at the snapped point is drawn only when a snap point exists; the
                // solid mark at the raw mouse position below is drawn either way.
                if (!Redline.Core.UnitsManager.LastSnapPDFPoint.IsEmpty)
                {                            
                    penSnapMark = new Pen(ColorUtil.BB_COLOR_TABLE.SelectionAlternate, FormsUtil.ScaleFactorHiRes * 2); // this is 2x to account for outside-alignment
                    penSnapMark.DashStyle = DashStyle.Custom;
                    penSnapMark.DashPattern = new float[] { FormsUtil.ScaleUIHiRes(2), FormsUtil.ScaleUIHiRes(1) };
                
                    DrawLine(g, penSnapMark, isVertical() ? ptMouse.X : ptMouse.Y, ThickDim());
                    penSnapMark.Dispose();
                }

                // The ruler snap mark is always drawn the same regardless of what mouse position (down or up) it was drawn in

                penSnapMark = new Pen(ColorUtil.BB_COLOR_TABLE.SelectionAlternate, FormsUtil.ScaleFactorHiRes * 2); // this is 2x to account for outside-alignment
                DrawLine(g, penSnapMark, LengthPerpendicular(), ThickDim());
                penSnapMark.Dispose();
            }

            // Draw the bounding boxes on the ruler
            if (isVertical())
            {
                // Edge lines run along both long sides of the ruler, limited to the clip
                // rectangle.
                g.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, e.ClipRectangle.Left, ThickDim() - 1, e.ClipRectangle.Right, ThickDim() - 1);
                g.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, e.ClipRectangle.Left, 0, e.ClipRectangle.Right, 0);
            }
            else
            {
                g.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, ThickDim() - 1, e.ClipRectangle.Top, ThickDim() - 1, e.ClipRectangle.Bottom);
                g.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, 0, e.ClipRectangle.Top, 0, e.ClipRectangle.Bottom);
            }
            
        }

        private void DrawReadOut(Graphics g)
        {
            // Retrieve the move offset from the active interaction
            // As the annots move, I need Ruler Highlight and the annot coords to keep
            // in place with regards to each other
            PointF pfMoveOffset = PointF.Empty;
            // When the current interaction is a RulerHighlight, its screen move offset is added to
            // the bands of moving annotations, so the bands follow them during a drag.
            RulerHighlight oRH = Redline.Core.InputManager.CurrentInteraction as RulerHighlight;
            if (oRH != null)
            {
                pfMoveOffset = oRH.MoveOffsetScreen;
            }
            
			if(m_oDocView == null || m_oDocView.DocumentContext == null) return;
			Brush theBrush = new SolidBrush(Color.FromArgb(140, ColorUtil.BB_BLUE10));

            foreach (PDF.Annotations.Annotation a in m_oDocView.DocumentContext.ActiveAnnotations)
            {
                // Alt held, or an AnnotationMeasureCount, gives the annotation its own readout
                // even when it is a grouped parent or child.
                bool bAlt = Redline.Core.InputManager.ALTDown;
                if (a is AnnotationMeasureCount)
                    bAlt = true;

                bool bIsMarkupChild = false;
                bool bIsMarkupParent = false;
                if(a is AnnotationMarkup)
                {
                    AnnotationMarkup o_am = a as AnnotationMarkup;
                    bIsMarkupChild = o_am.IsGroupedChild;
                    bIsMarkupParent = o_am.IsGroupedParent;
                }

                // If it is an unselected, grouped parent, process it at the same time as its children
                bool bSkip = bIsMarkupParent && !bAlt;

                // Process the annotation. It continues to the markup child processing station
                bool bDrawReadout = bAlt || (!bIsMarkupParent && !bIsMarkupChild);
                RectangleF oCoordinates = System.Drawing.RectangleF.Empty;

                // Without Alt, a grouped parent is measured with the first flag true, a grouped
                // child gets no band of its own, and any other annotation is measured with both
                // flags false. With Alt, every annotation takes the both-false path.
                if (bDrawReadout)
                    oCoordinates = Annotation.FindBoundingBoxControlPoints(new List<Annotation> { a }, false, false);
                    
                if (bSkip)
                    oCoordinates = Annotation.FindBoundingBoxControlPoints(new List<Annotation>{ a }, true, false);

                // Add a special case for highlights to make the highlight show when using the highlight interaction
                // If the highlight is empty, use the bounding rect. Otherwise, use the highlight itself so we can calc a
                // more precise reading.
                if( a is AnnotationHighlight )
                    if(oCoordinates.Width == 0 && oCoordinates.Height == 0)
                        oCoordinates = a.Rect;

                // A band is drawn only for a non-empty extent, so a zero-size result from the
                // cases above produces none.
                if (oCoordinates.Width > 0 || oCoordinates.Height > 0)
                {
                    RectangleF oScreen = m_oDocView.DocumentCanvas.PDFToScreen(oCoordinates);

                    if (isVertical())
                    {
                        // a.Moving decides whether the drag offset applies, so bands of stationary
                        // annotations stay in place.
                        DrawBox(g, theBrush, oScreen.X + (a.Moving ? pfMoveOffset.X : 0), oScreen.Width);
                    }
                    else
                    {
                        DrawBox(g, theBrush, oScreen.Y + (a.Moving ? pfMoveOffset.Y : 0), oScreen.Height);
                    }
                }
            }
            theBrush.Dispose();
        }

		#endregion


		#region events and processing

		public void OnMouseMove(object sender, MouseEventArgs e)
		{
			// The position is stored and Refresh repaints at once, whereas the event handlers only
			// call Invalidate.
			m_bMouseOnControl = true;

			m_oMousePt = e.Location;
			Refresh();
		}

        public void OnMouseLeave(object sender)
        {
            // Clearing the flag removes both mouse marks on the next paint.
            m_bMouseOnControl = false;
            Refresh();
        }

        /// <summary>
        /// Needs SetView first, since m_oDocView is used without a null check; returns without
        /// repainting when the view has no DocumentContext.
        /// </summary>
        public void DoRefresh()
        {
            DocumentContext d = m_oDocView.DocumentContext;
            if (d == null) return;

            if (m_oScreenOrigin != d.Offset)
            {
                m_oScreenOrigin = new PointF(d.Offset.X, d.Offset.Y);
            }

            // Sizes are read for the active page only, so the ruler follows whichever page is
            // active at each call.
            SizeF size = new SizeF( d.GetPageWidth( d.ActivePage ), d.GetPageHeight( d.ActivePage ) );
            if( m_oScaled != size )
            {
                m_oScaled = size;
            }

            size = new SizeF( d.GetVisibleWidth( d.ActivePage ), d.GetVisibleHeight( d.ActivePage ) );
            if( m_oApertureVisible != size )
            {
                m_oApertureVisible = size;
            }

            this.Refresh();
        }

		void OnUnitsChanged(PreferenceKeg.UnitsEnu theUnits)
		{
			this.Invalidate();
		}

		void OnMouseClick(object sender, MouseEventArgs args)
		{
			// Before the menu is shown, the item for the current units is checked and the others
			// cleared; for a units value outside these five, the checks are left as they were.
			if((args.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				switch(PreferenceKeg.ApplicationUnits)
				{
					case PreferenceKeg.UnitsEnu.Inches:
						m_oInchesMenuItem.Checked = true;
						m_oCentimetersMenuItem.Checked = false;
						m_oMillimetersMenuItem.Checked = false;
						m_oPointsMenuItem.Checked = false;
						m_oPicasMenuItem.Checked = false;
						break;
					case PreferenceKeg.UnitsEnu.Centimeters:
						m_oInchesMenuItem.Checked = false;
						m_oCentimetersMenuItem.Checked = true;
						m_oMillimetersMenuItem.Checked = false;
						m_oPointsMenuItem.Checked = false;
						m_oPicasMenuItem.Checked = false;
						break;
					case PreferenceKeg.UnitsEnu.Millimeters:
						m_oInchesMenuItem.Checked = false;
						m_oCentimetersMenuItem.Checked = false;
						m_oMillimetersMenuItem.Checked = true;
						m_oPointsMenuItem.Checked = false;
						m_oPicasMenuItem.Checked = false;
						break;
					case PreferenceKeg.UnitsEnu.Points:
						m_oInchesMenuItem.Checked = false;
						m_oCentimetersMenuItem.Checked = false;
						m_oMillimetersMenuItem.Checked = false;
						m_oPointsMenuItem.Checked = true;
						m_oPicasMenuItem.Checked = false;
						break;
					case PreferenceKeg.UnitsEnu.Picas:
						m_oInchesMenuItem.Checked = false;
						m_oCentimetersMenuItem.Checked = false;
						m_oMillimetersMenuItem.Checked = false;
						m_oPointsMenuItem.Checked = false;
						m_oPicasMenuItem.Checked = true;
						break;
				}

				m_oContextMenu.Show(this, args.X, args.Y);
			}
		}

		#region Menu Handlers

		private void m_oInchesMenuItem_Click(object sender, System.EventArgs e)
		{
			// The units preference changes for the whole application, and the whole display is
			// refreshed, not only this ruler.
			PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Inches;
			Redline.Core.RefreshDisplay();
		}

		private void m_oCentimetersMenuItem_Click(object sender, System.EventArgs e)
		{
			PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Centimeters;
			Redline.Core.RefreshDisplay();
		}

		private void m_oMillimetersMenuItem_Click(object sender, System.EventArgs e)
		{
			PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Millimeters;
			Redline.Core.RefreshDisplay();
		}

		private void m_oPointsMenuItem_Click(object sender, System.EventArgs e)
		{
			PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Points;
			Redline.Core.RefreshDisplay();
		}

		private void m_oPicasMenuItem_Click(object sender, System.EventArgs e)
		{
			PreferenceKeg.ApplicationUnits = PreferenceKeg.UnitsEnu.Picas;
			Redline.Core.RefreshDisplay();
		}


		#endregion

		#endregion


		#region dispose and component designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{			
				if(components != null)
				{
					components.Dispose();
				}
				// Removing with a new delegate instance works because removal matches by target
				// and method. Removing a handler that was never added, as in the designer, has no
				// effect; Core handlers are removed only when Core exists.
				PreferenceKeg.OnUnitsChanged -= new PreferenceKeg.UnitsHandler(OnUnitsChanged);
				if(Redline.Core != null)
				{
					Redline.Core.OnColorUpdate -= new Handler(OnColorUpdated);
					Redline.Core.OnAnnotationsSwitch -= new HandlerAnnotationList(Core_OnAnnotationsSwitch);
				}
				if(m_fReadFont != null)
				{
					// The font is created on Load, so it is null if the control was never loaded.
					m_fReadFont.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ruler));
            m_oContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            m_oInchesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_oCentimetersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_oMillimetersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_oPointsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_oPicasMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m_oContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oContextMenu
            // 
            this.m_oContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_oInchesMenuItem,
            this.m_oCentimetersMenuItem,
            this.m_oMillimetersMenuItem,
            this.m_oPointsMenuItem,
            this.m_oPicasMenuItem});
            this.m_oContextMenu.Name = "contextMenuStrip";
            resources.ApplyResources(this.m_oContextMenu, "contextMenuStrip");
            // 
            // m_oInchesMenuItem
            // 
            this.m_oInchesMenuItem.Name = "inchesToolStripMenuItem";
            resources.ApplyResources(this.m_oInchesMenuItem, "inchesToolStripMenuItem");
            this.m_oInchesMenuItem.Click += new System.EventHandler(this.m_oInchesMenuItem_Click);
            // 
            // m_oCentimetersMenuItem
            // 
            this.m_oCentimetersMenuItem.Name = "centimetersToolStripMenuItem";
            resources.ApplyResources(this.m_oCentimetersMenuItem, "centimetersToolStripMenuItem");
            this.m_oCentimetersMenuItem.Click += new System.EventHandler(this.m_oCentimetersMenuItem_Click);
            // 
            // m_oMillimetersMenuItem
            // 
            this.m_oMillimetersMenuItem.Name = "millimetersToolStripMenuItem";
            resources.ApplyResources(this.m_oMillimetersMenuItem, "millimetersToolStripMenuItem");
            this.m_oMillimetersMenuItem.Click += new System.EventHandler(this.m_oMillimetersMenuItem_Click);
            // 
            // m_oPointsMenuItem
            // 
            this.m_oPointsMenuItem.Name = "pointsToolStripMenuItem";
            resources.ApplyResources(this.m_oPointsMenuItem, "pointsToolStripMenuItem");
            this.m_oPointsMenuItem.Click += new System.EventHandler(this.m_oPointsMenuItem_Click);
            // 
            // m_oPicasMenuItem
            // 
            this.m_oPicasMenuItem.Name = "picasToolStripMenuItem";
            resources.ApplyResources(this.m_oPicasMenuItem, "picasToolStripMenuItem");
            this.m_oPicasMenuItem.Click += new System.EventHandler(this.m_oPicasMenuItem_Click);
            // 
            // Ruler
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = "Ruler";
            this.Load += new System.EventHandler(this.OnFontSizeChanged);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
            m_oContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

		}
                
		#endregion
    }
}
