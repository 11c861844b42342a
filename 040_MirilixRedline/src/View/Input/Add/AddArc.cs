namespace Mirilix.Redline.View.Input.Add
{
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;
    using Mirilix.Redline.Support;
    using Mirilix.Redline.View;
    using Mirilix.Redline.View.DocumentTab.PDFTab;
    using Mirilix.Redline.View.Input.Select;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// De interactie handler voor het tekenen van een Arc
    /// </summary>
    public class AddArc : SelectRectangle, IAddAnnotation
    {
        /// <summary>
        /// Construeert een nieuw object van het type AddArc
        /// </summary>
        /// <param name="pRedline">Het Redline-object dat deze interactie beheerd</param>
        public AddArc(Redline pRedline) : base(pRedline)
        {
            base.OnSelectRectangle += new SelectRectangleHandler(this.OnArcRectangle);
        }

        /// <summary>
        /// Wordt aangeroepen wanneer een rechthoek is geselecteerd en maakt de boog-annotatie aan
        /// </summary>
        /// <param name="pRectangle">De geselecteerde rechthoek in schermcoördinaten</param>
        /// <param name="pState">Vlag van de selectie</param>
        private void OnArcRectangle(Rectangle pRectangle, bool pState)
        {
            DocumentView oView = base.ActiveDocumentView;
            
            // Arcs are only created in PDF document tabs. Other tabs ignore the drag.
            if (!(oView.DocumentTab is PDFDocumentTab))
            {
                return;
            }
            
            AnnotationArc arc = (AnnotationArc)base.m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Arc);
            if (base.m_oRedline.AnnotationTemp is AnnotationArc)
            {
                // Properties from the temporary arc annotation are copied before the geometry, so
                // the computed arc is not overwritten.
                arc.SetData(base.m_oRedline.AnnotationTemp.GetData(false), false);
            }
            // The rectangle and the anchor are snapped the same way Paint snaps them, so the
            // created arc matches the preview.
            RectangleF boundsSnap = base.m_oRedline.Zoom.GetSnapRectanglePDF(oView, (RectangleF) base.ActiveDocumentView.ScreenToPDF(pRectangle));
            PointF pointSnap = base.m_oRedline.Zoom.GetSnapPointPDF(oView, this.PDFRectangleMousePosition);
            float x;
            float y;
            this.CalculateArc(arc, pointSnap, ref boundsSnap, out x, out y);
            arc.SetArc(boundsSnap, x, y);
            arc.Rebuild();
            if (base.m_oRedline.ViewArrowParameters())
            {
                base.m_oRedline.ArcTab.SetDefaultAnnotation(arc);
            }
            // Without the properties dialog, the arc becomes the active annotation and the tool
            // returns to the default mode. Otherwise the dialog takes over.
            if (!base.m_oRedline.ShowAnnotationProperties())
            {
                ((PDFDocumentTab) oView.DocumentTab).DocumentView.ActiveAnnotation = arc;
                base.m_oRedline.CurrentInteractionMode = base.m_oRedline.EditControlTab.DefaultInterractionMode;
            }
            else
            {
                base.m_oRedline.EditAnnotationProperties();
            }
        }

        /// <summary>
        /// Wordt bijgeroepen wanneer de Windows-cursor wordt weergegeven terwijl de AddArc interactie is ingeschakeld
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                return DefaultInteraction.AddArcCursor;
            }
        }

        /// <summary>
        /// Het bericht dat wordt weergegeven aan de gebruikersinterface terwijl de AddArc interactie is ingeschakeld
        /// </summary>
        public override string Message
        {
            get
            {
                return Mirilix.Redline.Properties.Resources.AddArcMessage;
            }
        }

        /// <summary>
        /// Retourneert wanneer dergelijke ondersteuning beschikbaar (en actief gemaakt) is
        /// </summary>
        protected override bool SupportSnapToGrid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Retourneert wanneer dergelijke ondersteuning beschikbaar (en actief gemaakt) zijn
        /// </summary>
        protected override bool SupportSnapToContent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True als the annotatie-selectie is toegestaan en actief is
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Wordt bijgeroepen wanneer de muis wordt verplaatst terwijl de linkermuisknop is ingedrukt.
        /// </summary>
        /// <param name="e">Gebeurtenis Argumenten</param>
        /// <param name="pAnnotation">De huidige onderliggende annotatie</param>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMoveLeft(e, pAnnotation);
            // Invalidates on every move so that Paint redraws the preview arc.
            this.ActiveDocumentView.Invalidate();
        }

        /// <summary>
        /// Overschrijft aanmaken, waarmee de huidige interactie in den verf is gemarkeerd.
        /// </summary>
        /// <param name="pDocumentView">De PDF-viewer, waar de interactie van kracht is.</param>
        /// <param name="pGraphics">De PDF-tekenobject</param>
        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            PointF tf2;
            PointF tf3;
            float x;
            float y;
            float num3;
            float num4;
            PointF tf4;
            PointF tf5;
            base.m_oRedline.Zoom.DrawSnapContentWidget(pDocumentView, pGraphics);
            // The preview is drawn only while the rectangle is being dragged.
            if (this.m_bGettingRectangle)
            {
                Color red = Color.Red;
                AnnotationArc pArrow = this.m_oRedline.AnnotationTemp as AnnotationArc;
                if (pArrow != null)
                {
                    red = pArrow.Color;
                }
                // Drawn in the temporary arc's colour, or red when none exists.
                Pen p = new Pen(red, 1f);

                // Snap the points to a grid and/or annotation points if it's possible.
                tf2 = this.m_oRedline.Zoom.GetSnapPointPDF(pDocumentView, this.PDFRectangleMousePosition);
                tf3 = this.m_oRedline.Zoom.GetSnapPointPDF(pDocumentView, this.PDFTempPoint);

                // Calculate the initial rectangle. 
                x = Math.Min(tf2.X, tf3.X);
                y = Math.Min(tf2.Y, tf3.Y);
                // The ArcBuilder below takes these half-sizes as radii, matching the doubled
                // bounds from CalculateArc.
                float num2 = Math.Abs((float) (tf2.X - tf3.X));
                float num1 = Math.Abs((float) (tf2.Y - tf3.Y));
                RectangleF rcF = new RectangleF(x, y, num2, num1);

                // Calculate the bounding rectangle, start and stop angles for the arc.
                this.CalculateArc(pArrow, tf2, ref rcF, out num3, out num4);

                // Draw the arc once we have valid bounding points.
                if (!rcF.IsEmpty && (num3 != num4))
                {
                    tf4 = GraphicUtil.FindCenter(rcF);
                    ArcBuilder builder = new ArcBuilder(tf4, num2, num1, num3, num4);
                    PointF aboutPDF = PointF.Empty;

                    // Builds the arc from Bezier segments. The first callback sets the start
                    // point, and each segment then starts where the previous one ended.
                    builder.BuildPath(delegate(PointF p1)
                    {
                      aboutPDF = pDocumentView.PDFToScreen(p1);
                    }, 
                    delegate(PointF p2, PointF p3, PointF p4)
                    {
                      tf5 = pDocumentView.PDFToScreen(p2);
                      tf2 = pDocumentView.PDFToScreen(p3);
                      tf3 = pDocumentView.PDFToScreen(p4);
                      pGraphics.DrawBezier(p, aboutPDF.X, aboutPDF.Y, tf5.X, tf5.Y, tf2.X, tf2.Y, tf3.X, tf3.Y);
                      aboutPDF = tf3;
                    });
                }
                p.Dispose();
            }
        }

        /// <summary>
        /// Bereken het rechthoekige gebied van de boog en de start- en eindhoek van de boog gebaseerd 
        /// op het ankerpunt en de begrenzingen van het selectierechthoek
        /// </summary>
        /// <param name="pAnnotation">De boog-annotatie</param>
        /// <param name="pAnchor">Het ankerpunt van de selectie</param>
        /// <param name="pBounds">Grenzen van de rechthoek boog</param>
        /// <param name="pStart">Starthoek van de boog</param>
        /// <param name="pStop">Eindhoek van de boog</param>
        private void CalculateArc(AnnotationArc pAnnotation, PointF pAnchor, ref RectangleF pBounds, out float pStart, out float pStop)
        {
            pStart = 0f;
            pStop = 0f;
            if (!pBounds.IsEmpty)
            {
                float width = pBounds.Width;
                float height = pBounds.Height;
                // 90 and 270 share one mapping, and 0 and 180 share the other. Other rotations
                // leave the bounds as they are and both angles at 0.
                switch ((base.m_oRedline.ActivePage.Rotate % 360))
                {
                    case 0:
                    case 180:
                        if (Math.Abs((float) (pAnchor.X - pBounds.X)) >= 1f)
                        {
                            if (Math.Abs((float) (pAnchor.Y - pBounds.Y)) >= 1f)
                            {
                                pBounds = new RectangleF(pAnchor.X - (2f * width), pAnchor.Y - height, 2f * width, 2f * height);
                                pStart = 270f;
                                pStop = 360f;
                            }
                            else
                            {
                                pBounds = new RectangleF(pAnchor.X - (2f * width), pAnchor.Y - height, 2f * width, 2f * height);
                                pStart = 0f;
                                pStop = 90f;
                            }
                            break;
                        }
                        if (Math.Abs((float) (pAnchor.Y - pBounds.Y)) >= 1f)
                        {
                            pBounds = new RectangleF(pAnchor.X, pAnchor.Y - height, 2f * width, 2f * height);
                            pStart = 180f;
                            pStop = 270f;
                        }
                        else
                        {
                            pBounds = new RectangleF(pAnchor.X, pAnchor.Y - height, 2f * width, 2f * height);
                            pStart = 90f;
                            pStop = 180f;
                        }
                        break;

                    case 90:
                    case 270:
                        if (Math.Abs((float) (pAnchor.X - pBounds.X)) >= 1f)
                        {
                            if (Math.Abs((float) (pAnchor.Y - pBounds.Y)) >= 1f)
                            {
                                pBounds = new RectangleF(pAnchor.X - width, pAnchor.Y - (2f * height), 2f * width, 2f * height);
                                pStart = 90f;
                                pStop = 180f;
                            }
                            else
                            {
                                pBounds = new RectangleF(pAnchor.X - width, pAnchor.Y, 2f * width, 2f * height);
                                pStart = 180f;
                                pStop = 270f;
                            }
                            break;
                        }
                        if (Math.Abs((float) (pAnchor.Y - pBounds.Y)) >= 1f)
                        {
                            pBounds = new RectangleF(pAnchor.X - width, pAnchor.Y - (2f * height), 2f * width, 2f * height);
                            pStart = 0f;
                            pStop = 90f;
                        }
                        else
                        {
                            pBounds = new RectangleF(pAnchor.X - width, pAnchor.Y, 2f * width, 2f * height);
                            pStart = 270f;
                            pStop = 360f;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maakt de tijdelijke boog-annotatie aan als die nog niet bestaat
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (!(base.m_oRedline.AnnotationTemp is AnnotationArc))
            {
                AnnotationArc arc = base.m_oRedline.ActiveDocument.AddAnnotation(AnnotationTypeEnu.Arc) as AnnotationArc;
                base.m_oRedline.AnnotationTemp = arc;
                if (arc != null)
                {
                    base.m_oRedline.AnnotationTemp.Rebuild();
                }
            }
        }
    }
}
