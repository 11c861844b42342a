using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Media;

using Mirilix.Core.Graphics;

using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle
{
    public class LineStyleRendererBuiltIn : ALineStyleRenderer
    {
        //=========================================================================================================
        #region LineStyleRendererBuiltIn(ILineStyle pLineStyle)
        public LineStyleRendererBuiltIn(ILineStyle pLineStyle)
            : base(pLineStyle)
        {
        }
        #endregion

        //=========================================================================================================
        #region DrawItem
        public override void DrawItem(System.Drawing.Graphics pGraphics, BBRectangle pRectangle, BBPoint p1, BBPoint p2, bool pSelected, bool pDisabled, LineEndEnum pStart, LineEndEnum pEnd, System.Drawing.Color pLineColor)
        {
            LineStyleBuiltIn builtInLineStyle = m_oLineStyle as LineStyleBuiltIn;

            System.Drawing.Pen pen = new System.Drawing.Pen(pLineColor, 2);

            if (builtInLineStyle.Pattern != null)
            {
                pen.DashPattern = builtInLineStyle.Pattern;
                pGraphics.DrawLine(pen, p1.ToGDI(), p2.ToGDI());
            }
            else
            {
                bool isCloud = false;
                int cloudLevel = 0;
                if (builtInLineStyle.CloudIntensity == -1f)
                {
                    pGraphics.DrawLine(pen, p1.ToGDI(), p2.ToGDI());
                }
                else
                {
                    cloudLevel = pRectangle.Height;
                    if (cloudLevel > 0)
                    {
                        isCloud = true;
                    }
                    else
                    {
                        pGraphics.DrawLine(pen, p1.ToGDI(), p2.ToGDI());
                    }
                }

                if (isCloud)
                {
                    // Calculate how many worms fit in the preview rectangle given the cloudlevel chosen
                    int worms = (pRectangle.Width - 6) / Math.Max(cloudLevel - 4, 1) + 1;

                    // Add clipping to prevent worms from displaying outside the rectangle
                    // Set anti-aliasing explicitly since clipping is a set smoothing mode
                    SmoothingMode smoothMode = pGraphics.SmoothingMode;
                    pGraphics.SmoothingMode = SmoothingMode.HighQuality;
                    pGraphics.SetClip(new Rectangle(pRectangle.X + 3, pRectangle.Y + 2, pRectangle.Width - 6, pRectangle.Height - 4));

                    for (int i = 0; i < worms; i++)
                    {
                        int heightOffset = 2;
                        if (cloudLevel < 4)
                        {
                            // Vertical Alignment Adjustment
                            heightOffset += 4 - cloudLevel;
                        }

                        Rectangle currentWormRect = new Rectangle(pRectangle.X + 3 + i * Math.Max(cloudLevel - 4, 1), pRectangle.Y + heightOffset, cloudLevel, cloudLevel);

                        /// GraphicsPath.Widen function creates outline paths only -- For CloudStyle.Flower, 
                        /// this results in overlaps that are not closed and causes gaps in inner lines. 
                        /// Clipping used here to close these gaps and produce a seamless arc. 

                        // Backup the current clipping region - the entire pie operation will happen inside this region
                        Region region = pGraphics.Clip;

                        // Construct the ellipse wherein the desired clipping region is unity
                        Rectangle clipRect = new Rectangle(currentWormRect.X + Math.Max(cloudLevel - 4, 0), currentWormRect.Y, cloudLevel, cloudLevel);

                        // Creates a new graphics path object
                        GraphicsPath gp = new GraphicsPath();

                        // Creates the ellipse inside the graphics path
                        gp.AddEllipse(clipRect);

                        // Construct an infinitely sized region and xor this region with the desired clipping ellipse
                        Region pathReg = new Region();
                        pathReg.MakeInfinite();
                        pathReg.Xor(gp);

                        // Intersect the inverted xor operation ellipse with the current graphics clipping region
                        pathReg.Intersect(region);

                        // Clip graphics using the new region
                        pGraphics.Clip = pathReg;

                        // Draw the clipped ellipse
                        pGraphics.DrawEllipse(pen, currentWormRect);

                        // Revert pGraphics clipping
                        pGraphics.Clip = region;

                        pathReg.Dispose();
                        gp.Dispose();
                        region.Dispose();
                    }
                    pGraphics.SmoothingMode = smoothMode;
                    pGraphics.ResetClip();
                }
            }

            pen.Dispose();
            base.DrawItem(pGraphics, pRectangle, p1, p2, pSelected, pDisabled, pStart, pEnd, pLineColor);
        }
        #endregion
    }
}
