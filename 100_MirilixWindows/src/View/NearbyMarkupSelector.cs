/*
 * Builds, lays out and draws a small popup list of the markup annotations found around a screen
 * point, so that one can be picked by mouse or keyboard. ShowMarkupSelector fills the list from
 * the active page and stores an anchor point in PDF coordinates. Each mouse handler and the paint
 * method then call CalculateSelectorMetrics, so hit testing and drawing use the same rectangle and
 * row height. A row is activated only when mouse down and mouse up land on the same row. The mouse
 * handlers return true when the point lies inside the popup and false otherwise.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static DradeZa.Annotations.AnnotationMarkup;

namespace Mirilix.Windows.View
{
    using Redline = Mirilix.Framework.Redline;

    public class NearbyMarkupSelector
    {
        /// <summary>
        /// Caps the rows drawn at once; longer lists are shown as a window of this many rows that
        /// keeps the active annotation visible.
        /// </summary>
        private const int MAX_ITEMS = 10;
        /// <summary>
        /// Half the side of the screen search square: with 36, a 72 by 72 pixel square is centred
        /// on the point.
        /// </summary>
        private const int SCREEN_SEARCH_BONUDS = 36;
        /// <summary>
        /// Holds top-level markups without duplicates, because grouped children are replaced by
        /// their group parent before being added.
        /// </summary>
        private List<Annotation> _nearbyAnnotations;
        /// <summary>
        /// Kept in PDF coordinates and turned back into screen coordinates on every layout, so the
        /// popup position follows the current view transform.
        /// </summary>
        private BBPointF _markupSelectorPosition;
        /// <summary>
        /// Row pressed in the visible window, or -1 when the press fell below the listed rows;
        /// mouse up compares against it.
        /// </summary>
        private int _mouseDownItemIndex;
        private bool _mouseDown;
        
        /// <summary>
        /// Union of the PDF bounds of every annotation that passed the hit test, or empty when none
        /// did.
        /// </summary>
        public BBRectangleF SelectionBounds { get; private set; } = BBRectangleF.Empty;

        /// <summary>
        /// Looked up from the factory on each access rather than cached.
        /// </summary>
        static IAnalytics _analytics
        {
            get
            {
                return UtilitiesFactory.Worker.GetAnalytics();
            }
        }

        public NearbyMarkupSelector(DocumentContext pContext)
        {
            _nearbyAnnotations = new List<Annotation>();
            DocumentContext = pContext;
        }

        public List<Annotation> NearbyAnnotations
        {
            get { return _nearbyAnnotations; }
        }

        public bool IsMarkupSelectorVisible { get; private set; }

        /// <summary>
        /// Clears the previous list, then scans every annotation on the active page, including
        /// remote ones, and keeps the markups whose hit tester reports a hit inside the search
        /// square.
        /// </summary>
        public void ShowMarkupSelector(DocumentCanvas pDocumentCanvas, BBPointF pScreenPoint)
        {
            _nearbyAnnotations.Clear();
            var annotations = DocumentContext.ActiveAnnotations;
            var page = DocumentContext.ActivePage;
            // For example, a point at (100, 200) gives a screen square from (64, 164) of size 72
            // by 72, converted to PDF space.
            var pdfRect = pDocumentCanvas.ScreenToPDF(new BBRectangleF(pScreenPoint.X - SCREEN_SEARCH_BONUDS, pScreenPoint.Y - SCREEN_SEARCH_BONUDS, 2 * SCREEN_SEARCH_BONUDS, 2 * SCREEN_SEARCH_BONUDS));
            var markupVisibility = APreferences.Keg.MarkupDimFraction;
            var annotationsBounds = BBRectangleF.Empty;
            foreach (var annotation in page.Annotations.AnnotationsWithRemote)
            {
                // Filtered markups count only when the dim fraction is above zero; hidden and
                // NoView ones never count.
                if (annotation is AnnotationMarkup && !annotation.Hidden && !annotation.NoView &&
                    (!annotation.Filtered || markupVisibility > 0))
                {
                    var bounds = DocumentContext.GetAnnotationRect(annotation);
                    // The cheap bounds intersection runs first so the hit tester is built only for
                    // candidates.
                    if (bounds.IntersectsWith(pdfRect))
                    {
                        var scale = DocumentContext.DocumentContextModel.Scale * Redline.BaseScaleX;
                        var hitTester = annotation.GetHitTester(DocumentContext.Rotation, scale, Redline.BaseScaleX);
                        if (hitTester != null && hitTester.HitTest(pdfRect))
                        {
                            var parent = annotation as AnnotationMarkup;
                            // A grouped child stands for its whole group, so the parent is what
                            // appears in the list and gets activated.
                            if (parent.IsGroupedChild)
                            {
                                parent = parent.GroupParent as AnnotationMarkup;
                            }
                            // Several children of one group can all be hit, and the parent must
                            // appear only once.
                            if (!_nearbyAnnotations.Contains(parent))
                            {
                                _nearbyAnnotations.Add(parent);
                            }
                            // The first hit seeds the rectangle; later hits are unioned in, using
                            // the bounds of the annotation actually hit.
                            if(annotationsBounds.IsEmpty)
                            {
                                annotationsBounds = bounds;
                            }
                            else
                            {
                                annotationsBounds = BBRectangleF.Union(bounds, annotationsBounds);
                            }
                        }
                    }
                }
            }
            // With no hits, the popup stays hidden and the anchor and bounds are reset.
            if (_nearbyAnnotations.Count > 0)
            {
                IsMarkupSelectorVisible = true;
                _markupSelectorPosition = pDocumentCanvas.ScreenToPDF(pScreenPoint);
                SelectionBounds = annotationsBounds;
            }
            else
            {
                IsMarkupSelectorVisible = false;
                _markupSelectorPosition = BBPointF.Empty;
                SelectionBounds = BBRectangleF.Empty;
            }
        }

        /// <summary>
        /// The list and SelectionBounds are left as they are, so CycleAnnotations can still step
        /// through the last list.
        /// </summary>
        public void HideMarkupSelector()
        {
            IsMarkupSelectorVisible = false;
            _markupSelectorPosition = BBPointF.Empty;
        }

        public DocumentContext DocumentContext
        {
            get;
            set;
        }

        /// <summary>
        /// Computes the popup rectangle in screen pixels, the row height, the padding and the first
        /// list index to show. When the popup is hidden, every output stays zero or empty.
        /// </summary>
        private void CalculateSelectorMetrics(DocumentCanvas pDocumentCanvas, out int pStartIndex, out float pSpacing, out float pPadding, out BBRectangleF pSelectorRect)
        {
            pStartIndex = 0;
            pSpacing = 0;
            pPadding = 0;
            pSelectorRect = BBRectangleF.Empty;
            if (IsMarkupSelectorVisible)
            {
                int padding = FormsUtil.ScaleUIHiRes(4);
                float width = FormsUtil.ScaleUIHiRes(192);
                float spacing = DrawingUtil.GetStandardTextHeight(pDocumentCanvas.Font);
                // A zero-size rectangle at the anchor, converted to screen space to get the
                // popup's reference position.
                BBRectangleF screenPositionRect = new BBRectangleF(_markupSelectorPosition.X, _markupSelectorPosition.Y, 0, 0);
                BBRectangleF positionRect = pDocumentCanvas.PDFToScreen(screenPositionRect);
                int numItems = NearbyAnnotations.Count;
                if (numItems > MAX_ITEMS)
                {
                    numItems = MAX_ITEMS;
                    // Shifts the window so the active annotation is the last visible row: with 15
                    // items and the active one at 12, the start is 3 and rows 3 to 12 are shown.
                    // An active annotation among the first ten, or one not in the list, leaves the
                    // start at 0.
                    var index = NearbyAnnotations.IndexOf(pDocumentCanvas?.DocumentContext.ActiveAnnotation);
                    if (index >= 0 && index >= MAX_ITEMS)
                    {
                        pStartIndex = (index - MAX_ITEMS) + 1;
                    }
                }
                // One extra row holds the help text, plus padding above and below: 10 rows at a
                // height of 16 with padding 4 give 11 * 16 + 8 = 184.
                float height = (numItems + 1) * spacing + padding * 2;
                int indent = 32;
                // Clamps the popup to the top edge, then to the bottom edge; a popup taller than
                // the canvas ends up with a negative top, because the bottom clamp runs last.
                float top = positionRect.Top;
                if (top < 0)
                {
                    top = 0;
                }
                if (top + height > pDocumentCanvas.Height)
                {
                    top = pDocumentCanvas.Height - height;
                }
                BBRectangleF selectorRect;
                // Placed 32 pixels to the right of the anchor when it fits inside the canvas
                // width, otherwise the same distance to its left.
                if (positionRect.Right + indent + width < pDocumentCanvas.Width)
                {
                    selectorRect = new BBRectangleF(positionRect.Right + indent, top, width, height);
                }
                else
                {
                    selectorRect = new BBRectangleF(positionRect.Left - indent - width, top, width, height);
                }
                pSpacing = spacing;
                pPadding = padding;
                pSelectorRect = selectorRect;
            }
        }

        /// <summary>
        /// Records a press inside the popup and which visible row it hit.
        /// </summary>
        internal bool ProcessMouseDown(DocumentCanvas pDocumentCanvas, BBPoint pPoint)
        {
            if (IsMarkupSelectorVisible)
            {
                float spacing;
                float padding;
                BBRectangleF selectorRect;
                int index;

                CalculateSelectorMetrics(pDocumentCanvas, out index, out spacing, out padding, out selectorRect);

                if (selectorRect.Contains(pPoint))
                {
                    _mouseDown = true;
                    // The row comes from the vertical offset: an offset of 40 with padding 4 and
                    // height 16 gives 36 / 16 = row 2. A press in the top padding truncates toward
                    // zero, which gives row 0.
                    int itemIndex = (int)((pPoint.Y - selectorRect.Y - padding) / spacing);
                    if (itemIndex < NearbyAnnotations.Count)
                    {
                        _mouseDownItemIndex = itemIndex;
                    }
                    else
                    {
                        _mouseDownItemIndex = -1;
                    }
                    return true;
                }
            }
            return false;
        }

        internal bool ProcessMouseUp(DocumentCanvas pDocumentCanvas, BBPoint pPoint)
        {
            // The press flag is cleared on every release, even outside the popup.
            _mouseDown = false;
            if (IsMarkupSelectorVisible)
            {
                int start;
                float spacing;
                float padding;
                BBRectangleF selectorRect;
                CalculateSelectorMetrics(pDocumentCanvas, out start, out spacing, out padding, out selectorRect);

                if (selectorRect.Contains(pPoint))
                {
                    _mouseDown = false;
                    int itemIndex = (int)((pPoint.Y - selectorRect.Y - padding) / spacing);
                    // The row is relative to the visible window; adding start maps it to the list
                    // index. The release counts only when it lands on the same row that was
                    // pressed.
                    if (itemIndex < Math.Min(NearbyAnnotations.Count, MAX_ITEMS) && itemIndex == _mouseDownItemIndex)
                    {
                        pDocumentCanvas.DocumentContext.ActiveAnnotation = NearbyAnnotations[itemIndex + start];
                        _analytics.EventTrack(AnalyticsCategory.Select, "SelectionCycle.Popup");
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// While the pointer is over the popup and no button is held, the view cursor is reset to
        /// the default arrow.
        /// </summary>
        internal bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, BBPoint pPoint)
        {
            if (IsMarkupSelectorVisible)
            {
                BBRectangleF selectorRect;
                int start;
                float spacing;
                float padding;
                CalculateSelectorMetrics(pDocumentCanvas, out start, out spacing, out padding, out selectorRect);

                if (selectorRect.Contains(pPoint))
                {
                    if (!_mouseDown)
                    {
                        Redline.Core.InputManager.SetDocumentViewCursor(System.Windows.Forms.Cursors.Default);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws the popup background, one row per visible markup (icon, filter-colour swatch and
        /// subject) and then a help line beneath the rows.
        /// </summary>
        internal void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (IsMarkupSelectorVisible)
            {
                int start;
                float spacing;
                float padding;
                BBRectangleF selectorRect;

                CalculateSelectorMetrics(pDocumentCanvas, out start, out spacing, out padding, out selectorRect);

                float fontSize;
                // GDI output uses the canvas font size as it is; other back ends scale it by the
                // screen DPI. For example, 144 DPI over a base of 96 gives 1.5, and 120 DPI over a
                // base of 72 gives about 1.67.
                if (pGraphics is DradeZa.PDFGraphicsWin.PDFGraphicsGDI)
                {
                    fontSize = pDocumentCanvas.Font.Size;
                }
                else
                {
                    var screenDpi = FormsUtil.ScreenDPI.Width;
                    var defaultDpi = screenDpi > 120 ? 96f : 72f;
                    var factor = screenDpi / defaultDpi;
                    fontSize = factor * pDocumentCanvas.Font.Size;
                }

                using (var fillBrush = pGraphics.CreateBrush(BBTheme.Theme.ControlFillColor.ToBBColor()))
                {
                    pGraphics.FillRectangle(fillBrush, selectorRect);
                }

                float left = selectorRect.Left + padding;
                float top = selectorRect.Top + padding;
                using (var font = pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.FontFamily.Name, fontSize))
                {
                    var brush = pGraphics.CreateBrush(BBTheme.Theme.PrimaryTextColor.ToBBColor());
                    // An end index, not a count: start plus the visible row count.
                    int itemCount = start + Math.Min(NearbyAnnotations.Count, MAX_ITEMS);
                    for (int i = start; i < itemCount; i++)
                    {
                        var annotation = NearbyAnnotations[i];
                        var markup = annotation as AnnotationMarkup;
                        // Entries that are not markups are skipped without advancing the row
                        // position.
                        if (markup != null)
                        {
                            var imageName = AnnotationImages.GetImageName(markup);
                            var image = BBTheme.Theme.Images.GetImageFromName(imageName);
                            BBSize imageSize = BBSize.Empty;
                            if (FormsUtil.ScaleFactorHiRes >= 1.0f)
                            {
                                imageSize = FormsUtil.GetImageScalingSize(image.Size).ToBB();
                            }
                            else
                            {
                                imageSize = image.Size.ToBB();
                            }
                            // The activated annotation's row gets a background that blends the
                            // focus colour into the UI background.
                            if (annotation.ActivationState == Annotation.ActivationStateEnu.Activated)
                            {
                                using (var highlightBrush = pGraphics.CreateBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.SelectedOpacity).ToBBColor()))
                                {
                                    pGraphics.FillRectangle(highlightBrush, selectorRect.Left, top, selectorRect.Width, spacing);
                                }
                            }
                            // Side length of the square swatch that shows the markup's filter
                            // colour.
                            var imageRight = FormsUtil.ScaleUIHiRes(12);
                            using (var filterBrush = pGraphics.CreateBrush(markup.FilterColor))
                            {
                                pGraphics.FillRectangle(filterBrush, left+ imageSize.Width + padding *2, top + (spacing - imageRight) / 2, imageRight, imageRight);
                            }
                            // Text begins after the icon, the swatch and five paddings: a 16-pixel
                            // icon, a 12-pixel swatch and padding 4 put it 48 pixels in from the
                            // left edge.
                            float textleft = left+ imageSize.Width + imageRight + padding * 5;
                            var textRect = new BBRectangleF(textleft, top, (selectorRect.Right - textleft - padding), spacing);
                            pGraphics.DrawImage(image.ToRenderableBitmap(pGraphics.PDFGraphicsFactory), new BBRectangleF(left, top + (spacing - imageSize.Height) / 2, imageSize.Width, imageSize.Height), null, null, PixelSnapMode.Round);
                            pGraphics.DrawString(markup.Subject, font, brush, BBRectangle.Round(textRect), BBTextFormatFlags.EndEllipsis | BBTextFormatFlags.VerticalCenter);
                            top += spacing;
                        }
                    }

                    // The help line goes directly after the last drawn row, using the secondary
                    // text colour.
                    var brushSearch = pGraphics.CreateBrush(BBTheme.Theme.SecondaryTextColor.ToBBColor());
                    var helpRect = new BBRectangleF(left, top, selectorRect.Width, spacing);
                    pGraphics.DrawString(CoreLoc.Translated.StrCycleWithShiftSpace, font, brushSearch, BBRectangle.Round(helpRect), BBTextFormatFlags.HorizontalCenter | BBTextFormatFlags.VerticalCenter);
                    brushSearch.Dispose();
                    brush.Dispose();
                }
            }
        }

        /// <summary>
        /// Steps the active annotation backwards through the list, wrapping around, but only while
        /// the canvas has focus. With 3 items and the active one at 0, the result is item 2. An
        /// active annotation not in the list selects the last item.
        /// </summary>
        internal void CycleAnnotations(DocumentCanvas pDocumentCanvas)
        {
            var dc = pDocumentCanvas?.DocumentContext;
            if (_nearbyAnnotations.Count > 0 && dc != null && pDocumentCanvas != null && pDocumentCanvas.Focused)
            {
                Annotation currentAnnotation = dc.ActiveAnnotation;
                int index = _nearbyAnnotations.IndexOf(currentAnnotation);
                if (index < 0)
                {
                    index = _nearbyAnnotations.Count;
                }
                --index;
                if (index < 0)
                {
                    index = _nearbyAnnotations.Count - 1;
                }
                dc.ActiveAnnotation = _nearbyAnnotations[index];
                _analytics.EventTrack(AnalyticsCategory.Select, "SelectionCycle.Keyboard");
            }
        }
    }
}
