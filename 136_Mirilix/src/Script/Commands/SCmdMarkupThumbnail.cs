/*
 * Script command that renders one markup annotation, plus its first-level group children when it
 * is a group parent, into a bitmap of a given pixel size and saves it as an image file. Run parses
 * the positional arguments and collects the selected annotations in page order. It fits their
 * combined bounding box into the bitmap, scaled by the coverage percentage and centred, and
 * applies a translation chosen by the page rotation. It then draws the optional page content and
 * the annotations, and encodes the bitmap in a format picked from the file extension. createHelp
 * describes the same eight arguments for the help system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Fonts;

namespace Mirilix.Script.Commands
{
    internal class SCmdMarkupThumbnail : ASCmd
    {
        public new const string NAME = "MarkupThumbnail";
        public new const string NAME_LOWER = "markupthumbnail";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        // create the HELP SCmd 
        internal static HelpSCmd createHelp()
        {
            HelpSCmd hscmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Generates a thumbnail of a markup. If the markup is the parent of a group, \r\n" +
                                  "then the whole group will be rendered. Can have an extension of most common \r\n" +
                                  "image formats including (.bmp, .png, .jpg ...).");
            hscmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            hscmd.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            hscmd.AddParam("pWidth", SCmdParamType.NumberInt, false, "100", "Desired width in pixels of output thumbnail image");
            hscmd.AddParam("pHeight", SCmdParamType.NumberInt, false, "100", "Desired height in pixels of output thumbnail image");
            hscmd.AddParam("pPercentage", SCmdParamType.NumberFloat, false, "1", "Desired percentage of the thumbnail that the markup should cover");
            hscmd.AddParam("pIncludePageContent", SCmdParamType.Bool, false, "true", "Boolean value specifying if the thumbnail should include the background page content");
            hscmd.AddParam("pFilename", SCmdParamType.String, false, "thumbnail.png", "Filename of desired output thumbnail image");
            // Only this last parameter is marked optional, which matches Run accepting either
            // seven or eight arguments.
            hscmd.AddParam("pIncludeAllMarkups", SCmdParamType.Bool, true, "false", "Boolean value specifying if all markups on the page should be included in the thumbnail");
			hscmd.AddExample(SCmdExampleType.Script, "MarkupThumbnail(1, \"YIBKQIOZSROMNDGD\", 256, 256, 0.5, true, \"thumb.png\", false)");
			
            return hscmd;
        }

        // constructor
        public SCmdMarkupThumbnail(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms) { }

        // Run
        public override bool Run()
        {
            //report the run to the listeners
            ReportRun();

            // check the parameters
            if (m_oParameters.Count < 7 || m_oParameters.Count > 8)
            {
                throw new Exception("Invalid MarkupThumbnail Parameters");
            }

            // Get the document
            var doc = m_oScriptEngine.ActiveDocument;

            // Get the page index
            int iPage;
            // The page argument is 1-based and is shifted to a 0-based index; a non-numeric
            // argument becomes -1, so the range check below rejects it, as it does "0" or a number
            // past the last page.
            if (int.TryParse(m_oParameters[0], out iPage))
            {
                iPage--;
            }
            else
            {
                iPage = -1;
            }
            if (iPage < 0 || iPage >= doc.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid MarkupThumbnail PageIndex");
            }

            // Load the page
            var page = doc.DocCatalog.Pages[iPage];
            // The annotations are loaded before Find and before the loops below enumerate
            // page.Annotations.
            page.Annotations.Load(false);

            // Find the desired annotation
            var markupID = m_oParameters[1];
            // The as cast also turns a found annotation that is not an AnnotationMarkup into null,
            // so that case is reported as an invalid ID too.
            var oMarkup = page.Annotations.Find(markupID) as AnnotationMarkup;
            if (oMarkup == null) throw new Exception("Invalid Markup ID");

            // Render every annotations
            List<Annotation> annotsToRender = new List<Annotation>();
			annotsToRender.Add(oMarkup);

			if (oMarkup.IsGroupedParent) 
			{
				// Render only the first level grouped children
				foreach (AnnotationMarkup annotMarkup in oMarkup.GroupChildren)
					annotsToRender.Add(annotMarkup);
			}
			
			// The list is rebuilt by walking the page's annotation collection, so the selected
			// annotations end up in page order, which is the order they are drawn in below; a
			// selected item that is not in that collection is dropped.
			List<Annotation> newAnnotsToRender = new List<Annotation>();
			
			foreach (Annotation natt in page.Annotations) 
			{
				if (annotsToRender.Contains(natt)) 
					newAnnotsToRender.Add(natt);
			}
			
			annotsToRender = newAnnotsToRender;
		
            // Width and height are parsed with int.Parse and checked by ValidateImageSize before
            // any bitmap is created.
            int width = int.Parse(m_oParameters[2]);
            int height = int.Parse(m_oParameters[3]);
            ValidateImageSize(width, height);
            // The percentage is parsed with PDFUtil.NFI rather than the current culture's number
            // format, so "0.5" reads the same everywhere.
            var percentage = float.Parse(m_oParameters[4], PDFUtil.NFI);
            var includePageGround = bool.Parse(m_oParameters[5]);
            var filename = m_oParameters[6];
            var includeAllMarkups = false;
			
			// Without the eighth argument, only the selected markup and its group children are
			// drawn.
			if (m_oParameters.Count == 8)
				includeAllMarkups = bool.Parse(m_oParameters[7]);

            // Create a bitmap and a graphic context
            using var bitmap = Factory.Worker.CreatePDFBitmap(width, height, PDFGraphicsTypes.PDFPixelFormat.Bgra32, 1.0f);
            var gr = APDFGraphics.FromImage(bitmap, APDFGraphicsType.BestImageQuality);
            
            // Clearing to transparent leaves undrawn areas see-through when page content is off
            // and the output format keeps alpha.
            gr.Clear(BBColor.Transparent);

            // Scale the bounding box of the annotations to fit into the size specified.
            // Presets
            var annotsBoundingBox = Annotation.FindBoundingBoxControlPoints(annotsToRender);
			
            var contentWidth = annotsBoundingBox.Width;
            var contentHeight = annotsBoundingBox.Height;
			
			// When annotations have a width or height of 0 (e.g.: line)
			if (contentWidth == 0 && annotsToRender.Count == 1)
				contentWidth = annotsToRender[0].Rect.Width;
			
			if (contentHeight == 0 && annotsToRender.Count == 1)
				contentHeight = annotsToRender[0].Rect.Height;

            var contentLeft = annotsBoundingBox.X;
            var contentBottom = annotsBoundingBox.Y;

            // Dimentions and positions
            // Calculating the annotations dimensions and position
            var rotate = page.Rotate % 360;

            // Swap width and height when the page is rotated by 90 or 270
            if (rotate == 90 || rotate == 270)
            {
                var tmpwidth = contentWidth;
                contentWidth = contentHeight;
                contentHeight = tmpwidth;

                var tmpleft = contentLeft;
                contentLeft = contentBottom;
                contentBottom = tmpleft;

            }

            // The offsets are made relative to the crop box origin.
            contentLeft -= page.CropBox.X;
            contentBottom -= page.CropBox.Y;

            // Calculate the aspect ratio
            var ratioc = contentWidth/contentHeight;
            var ratiog = (float) width/height;

            // Calculate the factor to scale the pdf up or down
            float scale = 1;
            // The scale fits the limiting dimension: for a 256x256 image and content 100 wide by
            // 50 high, ratiog 1 is not above ratioc 2, so scale = 256/100 = 2.56, and a percentage
            // of 0.5 gives 1.28.
            if (ratiog > ratioc) scale = height/contentHeight;
            else scale = width/contentWidth;
            scale *= percentage;

            // Calculate the number of pixels of padding needed to center the pdf in the generated image
            float extraWidth = (width - scale*contentWidth)/2;
            float extraHeight = (height - scale*contentHeight)/2;

            // Calculate the rotation
            switch (page.Rotate%360)
            {
                case 0:
                    gr.TranslateTransform(-contentLeft*scale + extraWidth, (contentBottom - page.Height)*scale + height - extraHeight);
                    break;
                case 90:
                    gr.TranslateTransform(-contentLeft*scale + extraWidth, -contentBottom*scale + extraHeight);
                    break;
                case 180:
                    gr.TranslateTransform((contentLeft - page.Width)*scale + width - extraWidth, -contentBottom*scale + extraHeight);
                    break;
                case 270:
                    gr.TranslateTransform((contentLeft - page.Width)*scale + width - extraWidth, (contentBottom - page.Height)*scale + height - extraHeight);
                    break;
            }

            // The transform is captured after the translation and restored after each draw, so a
            // transform change made by one draw does not carry into the next.
            var transform = gr.Transform;

            try
            {
                if (includePageGround)
                {
                    // The page content is drawn at the same scale, under the same translation as
                    // the markups.
                    page.Draw(gr, BBRectangleF.Empty, -1, 0, scale, 1, false, false, false, false);
                    gr.Transform = transform;
                }

                // Draw the markup
                if (includeAllMarkups)
                {
                    // Every non-hidden annotation on the page is drawn, but the fit and centring
                    // still come from the selected markup's bounding box.
                    foreach (Annotation annot in page.Annotations)
                    {
                        if (!annot.Hidden)
                        {
                            page.DrawAnnotation(gr, BBRectangleF.Empty, 0, scale, 1, annot, false);
                            gr.Transform = transform;
                        }
                    }
                }
                else
                {
                    foreach (var annot in annotsToRender)
                    {
                        page.DrawAnnotation(gr, BBRectangleF.Empty, 0, scale, 1, annot, false);
                        gr.Transform = transform;
                    }
                }
            }
            finally
            {
                // The graphics context is disposed in the finally block even if drawing throws;
                // the bitmap stays alive until after it is saved.
                gr.Dispose();
            }

            // set output format based on extension
            PDFGraphicsTypes.PDFImageFormat imageOuputFormat = PDFGraphicsTypes.PDFImageFormat.PNG;
            // The extension is compared in lower case; any extension not listed keeps the PNG
            // default.
            switch (Path.GetExtension(filename).ToLower())
            {
                case ".png":
                    imageOuputFormat = PDFGraphicsTypes.PDFImageFormat.PNG;
                    break;
                case ".bmp":
                    imageOuputFormat = PDFGraphicsTypes.PDFImageFormat.Bmp;
                    break;
                case ".jpg":
                case ".jpeg":
                    imageOuputFormat = PDFGraphicsTypes.PDFImageFormat.JPEG;
                    break;
                case ".tif":
                case ".tiff":
                    imageOuputFormat = PDFGraphicsTypes.PDFImageFormat.TIFF;
                    break;
            }

            // FileMode.Create overwrites an existing file, and a relative filename resolves
            // against the process's current directory.
            using var fsout = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            bitmap.Save(fsout, imageOuputFormat);
            fsout.Flush();

            return true;
        }

        public PDFGraphicsTypes.IPDFBitmap Factorynew
        {
            get;
            set;
        }

    }
}
