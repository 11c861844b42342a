/*
 * Wraps a single DradeZa page so the rest of the program can size, rotate, annotate and render it.
 * Size, rotation and offset are read straight from the wrapped page, and Normalize hands
 * coordinates to the page's own conversion. AddPolygon creates an annotation whose library type
 * comes from a small lookup table, then fills it in. Draw accepts only a PDFGraphicsModel context,
 * shifts the drawing origin so the requested region lands at the output origin, and renders the
 * page while holding the document's upgradeable read lock.
 */
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.PDF.Core.Models
{
    public class PDFPageModel : IDrawable, IAnnotatable
    {
        /// <summary>
        /// Set once in the constructor, which rejects null, so every member can read through it
        /// without a check.
        /// </summary>
        private readonly DradeZa.Page _page;

        /// <summary>
        /// Maps the caller's annotation type to the library type to create; only Angle and Count
        /// are keys, so AddPolygon throws KeyNotFoundException for any other value.
        /// </summary>
        private readonly Dictionary<AnnotationType, AnnotationTypeEnu> enumDict = new Dictionary<AnnotationType, AnnotationTypeEnu>()
        {
            { AnnotationType.Angle, AnnotationTypeEnu.Line},
            { AnnotationType.Count, AnnotationTypeEnu.Circle}
        };
        public PDFPageModel(DradeZa.Page pPage)
        {
            if (pPage == null)
            {
                throw new ArgumentNullException("pPage");
            }

            _page = pPage;
        }

        #region IDrawable Implementation

        /// <summary>
        /// Truncates the page's float width toward zero, e.g. 612.7 becomes 612; the IAnnotatable
        /// versions below keep the fraction.
        /// </summary>
        public int Width
        {
            get { return (int)_page.Width; }
        }

        public int Height
        {
            get { return (int)_page.Height; }
        }

        float IAnnotatable.Width => _page.Width;

        float IAnnotatable.Height => _page.Height;

        /// <summary>
        /// Reduces the stored rotation to within one turn, e.g. 450 becomes 90, the same reduction
        /// Draw applies before choosing its branch.
        /// </summary>
        public int Rotation
        {
            get { return _page.Rotate % 360; }
        }

        public Mirilix.Core.Graphics.BBPointF Offset
        {
            get { return _page.PageOffset; }
        }

        public Mirilix.Core.Graphics.BBPointF Normalize(float pX, float pY)
        {
            return _page.ConvertToPDF(pX, pY);
        }

        #endregion

        public void AddPolygon(List<Mirilix.Core.Graphics.BBPointF> pPoints, AnnotationType pType, Mirilix.Core.Graphics.BBColor pFillColor, float pFillOpacity, string pSubject, bool pLocked)
        {
            // The created annotation is cast with as and used on every following line, so the add
            // call must return an AnnotationPolygon for the mapped type.
            AnnotationPolygon annotation = _page.Annotations.Add(enumDict[pType]) as AnnotationPolygon;
            annotation.SetPoints(pPoints);

            annotation.InteriorColor = pFillColor;
            annotation.OpacityFill = pFillOpacity;
            annotation.Subject = pSubject;
            annotation.Locked = pLocked;
            // Rebuild runs once, after the points and all four properties have been assigned.
            annotation.Rebuild();
        }

        public void Draw(IGraphics pContext, Mirilix.Core.Graphics.BBRectangleF pRegion, Mirilix.Core.Graphics.BBMatrix pTransform, float pScale, bool pIncludeAnnotations)
        {
            if (pContext == null)
            {
                throw new ArgumentNullException("pContext");
            }

            if (pTransform == null)
            {
                throw new ArgumentNullException("pTransform");
            }

            // Only PDFGraphicsModel can create the APDFGraphics this method draws on; any other
            // context ends in the NotSupportedException below.
            if (pContext is PDFGraphicsModel)
            {
                var graphics = (PDFGraphicsModel)pContext;
                // The graphics object is sized to the unrotated page and is disposed when the
                // using block ends, after the lock below has been released.
                using (APDFGraphics g = graphics.CreatePDFGraphics(pTransform, new Mirilix.Core.Graphics.BBSizeF(_page.Width, _page.Height)))
                {
                    // An empty region skips the shift, so the page draws from its own origin.
                    if (!pRegion.IsEmpty)
                    {
                        int rotation = _page.Rotate % 360;
                        // For 90 and 270 the page is turned a quarter, so region and page widths,
                        // heights and offsets are swapped before the per-rotation shift.
                        bool sameOrientation = (rotation == 90 || rotation == 270);
                        float regionWidth = sameOrientation ? pRegion.Height : pRegion.Width;
                        float regionHeight = sameOrientation ? pRegion.Width : pRegion.Height;
                        float pageWidth = sameOrientation ? _page.Height : _page.Width;
                        float pageHeight = sameOrientation ? _page.Width : _page.Height;
                        float pageOffsetX = sameOrientation ? _page.PageOffset.Y : _page.PageOffset.X;
                        float pageOffsetY = sameOrientation ? _page.PageOffset.X : _page.PageOffset.Y;

                        // Each branch moves the origin by the region's near edge in scaled units.
                        // Example at 0: page height 792, offset 0, region Left 100 and Bottom 200,
                        // scale 2 gives a shift of (-200, -(792 - 200) * 2) = (-200, -1184).
                        if (rotation == 0)
                        {
                            g.TranslateTransform(
                                (-pRegion.Left + pageOffsetX) * pScale,
                                -(pageHeight - pRegion.Bottom + pageOffsetY) * pScale);
                        }
                        else if (rotation == 90)
                        {
                            g.TranslateTransform(
                                (-pRegion.Top + pageOffsetY) * pScale,
                                (-pRegion.Left + pageOffsetX) * pScale);
                        }
                        else if (rotation == 180)
                        {
                            g.TranslateTransform(
                                -(pageWidth - pRegion.Right + pageOffsetX) * pScale,
                                (-pRegion.Top + pageOffsetY) * pScale);
                        }
                        else if (rotation == 270)
                        {
                            g.TranslateTransform(
                                -(pageHeight - pRegion.Bottom + pageOffsetY) * pScale,
                                -(pageWidth - pRegion.Right + pageOffsetX) * pScale);
                        }
                    }

                    // The finally block releases the lock even if Draw throws.
                    _page.Document.EnterUpgradeableReadLock();
                    try
                    {
                        // A false return is reported with the page index rather than thrown, so
                        // the caller sees no error.
                        if (!_page.Draw(g, -1, pScale, 1.0f, pIncludeAnnotations, false))
                        {
                            PDFUtil.Report.Err(string.Format("RenderPage -- draw failed on Page: {0}", _page.Index));
                        }
                    }
                    finally
                    {
                        _page.Document.ExitUpgradeableReadLock();
                    }

                }
            }
            else
            {
                throw new NotSupportedException(string.Format("Graphics context {0} not supported.", pContext));
            }
        }
    }
}
