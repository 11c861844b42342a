/*
 * Applies open parameters, the key=value settings that come with a path or URL when a document
 * opens, to that document's view. Process finds the document's context and has OpenParameterParser
 * split the string. It then hands each parameter to ProcessOne, which jumps to a named
 * destination, page or comment, or zooms, fits or highlights. Coordinates in parameters go through
 * AdjustPt and AdjustRect, which flip and swap axes according to page rotation and then add the
 * page offset. Parse must finish before any parameter is applied: a parse failure stops
 * everything, while a failing parameter skips only itself.
 */
using DradeZa.Actions;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa;
using Mirilix.Framework.View;
using System;
using DradeZa.Util;

namespace Mirilix.Framework.Support.OpenParameters
{
    public static class OpenParameterProcessor
    {
        /// <summary>
        /// Parse a string of open parameters and act on the ones we support.
        /// </summary>
        /// <param name="pDoc">The doc in question</param>
        /// <param name="pData">The open parameter string</param>
        /// <param name="pFromURL">Whether this open parameter information comes from a URL (vs a path)</param>
        /// <remarks>See http://help.adobe.com/en_US/acrobat/SDK/8.1/AcroJSGuide.pdf section 3.4.1</remarks>
        public static void Process(Document pDoc, string pData, bool pFromURL)
        {
            // Without a context for the document there is no canvas or active page to act on, so
            // nothing is applied.
            var context = Redline.Core.FindDocumentContext(pDoc);
            if (context == null)
                return;

            OpenParameterParser parser = new OpenParameterParser(pData, pFromURL);
            try
            {
                // If Parse throws, the error is reported and the method returns, so no parameter
                // at all is applied.
                parser.Parse();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return;
            }

            foreach (var op in parser)
            {
                try
                {
                    // Each parameter runs in its own try, in parser order. A bad value is reported
                    // with the parameter's text and the remaining parameters still run.
                    ProcessOne(context, op, pFromURL);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e, "Open Parameter Error: " + op);
                }
            }
        }

        /// http://help.adobe.com/en_US/acrobat/SDK/8.1/AcroJSGuide.pdf section 3.4.1 has specs on many of the params
        private static void ProcessOne(DocumentContext pContext, OpenParameter pOP, bool pFromURL)
        {
            // Read afresh on each call, and every case below works against this page.
            var page = pContext.ActivePage;
            // Only zoom and view fill this, and it is carried out once after the switch. Keys are
            // matched case-insensitively, and unknown keys fall through doing nothing.
            Destination destObj = null;
            switch (pOP.Key.ToLower())
            {
                case "nameddest":
                {
                    // A name the catalog doesn't know gives null and is ignored. A known name is
                    // shown at once at the context's current scale.
                    Destination d = pContext.Document.DocCatalog.GetNamedDestination(pOP.Value);
                    if (d != null)
                        Redline.Core.DoDestination(d, pContext.Scale);
                    break;
                }

                case "page":
                {
                    int val;
                    // Values are one-based: page=3 sets index 2. Text that isn't an integer is
                    // skipped, and the number itself isn't range-checked here.
                    if (int.TryParse(pOP.Value, out val))
                    {
                        pContext.ActivePageIndex = val - 1;
                    }
                    break;
                }

                case "comment":
                {
                    // Annotations are loaded before Find, and the markup on the active page is
                    // searched by the given value; no match does nothing.
                    page.Annotations.Load(false);
                    var a = page.Annotations.Find(pOP.Value);
                    if (a != null)
                        pContext.DocumentCanvas.JumpToMarkup(a);
                    break;
                }

                case "zoom":
                {
                    // Accepts either zoom=percent or zoom=percent,x,y. Empty entries are dropped
                    // before counting, and any other count throws.
                    string[] vals = pOP.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    float xPos = 0f, yPos = 0f;

                    if (vals.Length == 3)
                    {
                        // For zoom=150,100,200 the point (100,200) goes through AdjustPt toward
                        // page space and the zoom becomes 1.5. With a single value the view is
                        // placed at (0,0).
                        var newPoint = AdjustPt(page, new BBPointF(float.Parse(vals[1], PDFUtil.NFI), float.Parse(vals[2], PDFUtil.NFI)), true);
                        xPos = newPoint.X;
                        yPos = newPoint.Y;
                    }
                    else if (vals.Length != 1)
                        throw new Exception("Invalid Zoom Parameter");

                    // Converts percent to a factor, so 50 gives 0.5. A value that isn't a number
                    // throws, and Process reports it.
                    float zoom = float.Parse(vals[0], PDFUtil.NFI) / 100;

                    destObj = Destination.CreateXYZDestinationObject(pContext.Document, page, xPos, yPos, zoom);
                    break;
                }

                case "view":
                {
                    // View is honored only when the parameters came from a URL; from a path it is
                    // silently skipped.
                    if (!pFromURL)
                        break;

                    var vals = pOP.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (vals.Length < 1 || vals.Length > 2)
                        throw new Exception("Invalid View Parameter");

                    var viewParam = vals[0];
                    bool upsideDownHasImplications = false;
                    bool takesParams = false;
                    Destination.DestinationTypeEnu viewType;
                    // Names match exactly and case-sensitively. The H and V variants accept one
                    // number; Fit and FitB accept none, so a second value for them throws.
                    switch (viewParam)
                    {
                        case "Fit":
                            viewType = Destination.DestinationTypeEnu.Fit;
                            break;
                        case "FitH":
                            upsideDownHasImplications = true;
                            takesParams = true;
                            viewType = Destination.DestinationTypeEnu.FitH;
                            break;
                        case "FitV":
                            takesParams = true;
                            viewType = Destination.DestinationTypeEnu.FitV;
                            break;
                        case "FitB":
                            viewType = Destination.DestinationTypeEnu.FitB;
                            break;
                        case "FitBH":
                            upsideDownHasImplications = true;
                            takesParams = true;
                            viewType = Destination.DestinationTypeEnu.FitBH;
                            break;
                        case "FitBV":
                            takesParams = true;
                            viewType = Destination.DestinationTypeEnu.FitBV;
                            break;
                        default:
                            throw new Exception("Invalid View Parameter");
                    };

                    float[] viewParams = null;
                    if (vals.Length == 2)
                    {
                        if (!takesParams)
                            throw new Exception("Invalid View Parameter");
                        float val = float.Parse(vals[1], PDFUtil.NFI);
                        if (upsideDownHasImplications)
                        {
                            // For FitH and FitBH at rotation 0 or 270, the value is measured from
                            // the other edge of the page height: on a 792-high page, 100 becomes
                            // 692. Other rotations pass it unchanged.
                            var rot = page.Rotate % 360;
                            if (rot == 0 || rot == 270)
                                val = page.Height - val;
                        }
                        viewParams = new float[] { val };
                    }
                    // The destination targets the active page by its index, and viewParams stays
                    // null when no number was given.
                    destObj = Destination.CreateRawDestinationObject(pContext.Document, page.Index, viewType, viewParams);
                    break;
                }

                case "viewrect":
                {
                    if (!pFromURL) // This doesn't entirely make sense in the doc, but it seems like it could be (sort of) useful.
                        break;

                    var vals = pOP.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Values are left, top, width, height. viewrect=10,20,100,50 gives corners
                    // (10,20) and (110,70); AdjustRect converts them to page space, and the canvas
                    // zooms to their screen rectangle.
                    if (vals.Length != 4)
                        throw new Exception("Invalid ViewRect Parameter");

                    var pt1 = new BBPointF(float.Parse(vals[0], PDFUtil.NFI), float.Parse(vals[1], PDFUtil.NFI));
                    var pt2 = new BBPointF(pt1.X + float.Parse(vals[2], PDFUtil.NFI), pt1.Y + float.Parse(vals[3], PDFUtil.NFI));
                    var rect = AdjustRect(page, pt1, pt2, true);
                    pContext.DocumentCanvas.ZoomToRectangle(pContext.DocumentCanvas.PDFToScreen(rect));
                    break;
                }

                case "highlight":
                {
                    // Unlike view and viewrect, this case isn't restricted to URLs.
                    var vals = pOP.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    if (vals.Length != 4)
                        throw new Exception("Invalid Highlight Parameter");

                    // The four values are read as left, right, top, bottom, so
                    // highlight=10,200,300,50 pairs (10,50) with (200,300). AdjustRect is called
                    // with pToPage false, so the y flip at rotation 0 is skipped.
                    var pt1 = new BBPointF(float.Parse(vals[0], PDFUtil.NFI), float.Parse(vals[3], PDFUtil.NFI));
                    var pt2 = new BBPointF(float.Parse(vals[1], PDFUtil.NFI), float.Parse(vals[2], PDFUtil.NFI));

                    // For now, we use the generic selection tool, which requires points to be in the right order.
                    page.AddGenericSelection(AdjustRect(page, pt1, pt2, false));
                    break;
                }
            }

            // Zoom and view destinations run here at the context's scale. An exception thrown in
            // the switch skips this step.
            if (destObj != null)
                Redline.Core.DoDestination(destObj, pContext.Scale);
        }

        /// <summary>
        /// Maps a point for the page's rotation taken mod 360, then adds the page offset; pToPage
        /// decides which cases subtract from Height. With pToPage true on a 792-high page,
        /// (100,200) becomes (100,592) at rotation 0 and (200,100) at 90; at 180, x becomes Width
        /// minus x. Any rotation other than 90, 180 or 270 is treated as 0.
        /// </summary>
        private static BBPointF AdjustPt(Page p, BBPointF pPoint, bool pToPage)
        {
            float x, y;
            switch (p.Rotate % 360)
            {
                case 90:
                {
                    x = pToPage ? pPoint.Y : p.Height - pPoint.Y;
                    y = pPoint.X;
                    break;
                }
                case 180:
                {
                    x = p.Width - pPoint.X;
                    y = pToPage ? pPoint.Y : p.Height - pPoint.Y;
                    break;
                }
                case 270:
                {
                    x = pToPage ? p.Height - pPoint.Y : pPoint.Y;
                    y = p.Width - pPoint.X;
                    break;
                }
                case 0:
                default:
                {
                    x = pPoint.X;
                    y = pToPage ? p.Height - pPoint.Y : pPoint.Y;
                    break;
                }
            }

            return p.AddPageOffset(new BBPointF(x, y));
        }

        /// <summary>
        /// Each corner is mapped on its own, and rotation can swap which corner is smaller, so the
        /// rectangle is rebuilt from the minimum corner and absolute sizes. Mapped corners (110,30)
        /// and (10,80) give x 10, y 30, width 100 and height 50.
        /// </summary>
        private static BBRectangleF AdjustRect(Page p, BBPointF pTopLeft, BBPointF pBottomRight, bool pToPage)
        {
            pTopLeft = AdjustPt(p, pTopLeft, pToPage);
            pBottomRight = AdjustPt(p, pBottomRight, pToPage);
            var x = Math.Min(pTopLeft.X, pBottomRight.X);
            var y = Math.Min(pTopLeft.Y, pBottomRight.Y);
            var width = Math.Abs(pTopLeft.X - pBottomRight.X);
            var height = Math.Abs(pTopLeft.Y - pBottomRight.Y);
            return new BBRectangleF(x, y, width, height);
        }
    }
}
