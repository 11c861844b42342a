using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace DradeZa.Script.Commands
{
    internal class SCmdMarkupThumbnail : ASCmd
    {
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public const String NAME = "MarkupThumbnail";
        public const String NAME_LOWER = "markupthumbnail";

        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        #region Help
#if !WEBOE
        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
                "Generates a thumbnail of a markup. If the markup is the parent of a group, \r\n" +
                "then the whole group will be rendered. Can have an extension of most common \r\n" +
                "image formats including (.bmp, .png, .jpg ...).");

            hSCmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            hSCmd.AddParam("pMarkupID", SCmdParamType.String, false, String.Empty, "ID associated with the markup");
            hSCmd.AddParam("pWidth", SCmdParamType.NumberInt, false, "100", "Desired width in pixels of output thumbnail image");
            hSCmd.AddParam("pHeight", SCmdParamType.NumberInt, false, "100", "Desired height in pixels of output thumbnail image");
            hSCmd.AddParam("pPercentage", SCmdParamType.NumberFloat, false, "1", "Desired percentage of the thumbnail that the markup should cover");
            hSCmd.AddParam("pIncludePageContent", SCmdParamType.Bool, false, "true", "Boolean value specifying if the thumbnail should include the background page content");
            hSCmd.AddParam("pFilename", SCmdParamType.String, false, "thumbnail.png", "Filename of desired output thumbnail image");

            hSCmd.AddExample(SCmdExampleType.Script, "MarkupThumbnail(1, \"YIBKQIOZSROMNDGD\", 256, 256, 0.5, true, \"thumb.png\")");

            return hSCmd;
        }
#endif
        #endregion

        #region Construction
        public SCmdMarkupThumbnail(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : 
            base(pScriptEngine, pCmd, pParms) { }
        #endregion

        #region ASCmd
        public override Boolean Run()
        {
            ReportRun();

            // exp: MarkupThumbnail(<PageIndex>, <MarkupID>, <Width>, <Height>, <Percentage>, <IncludePageContent>, <Filename>)
            if (m_oParameters.Count != 7)
                throw new Exception("Invalid MarkupThumbnail Parameters");

            Document oDoc = m_oScriptEngine.ActiveDocument;
            Int32 nPageIndex;

            if (Int32.TryParse(m_oParameters[0], out nPageIndex))
                nPageIndex--;
            else
                nPageIndex = -1;

            if (nPageIndex < 0 || nPageIndex >= oDoc.DocCatalog.Pages.Count)
                throw new Exception("Invalid MarkupThumbnail PageIndex");

            Page oPage = oDoc.DocCatalog.Pages[nPageIndex];
            oPage.LoadAnnotations(false);
            String strMarkupID = m_oParameters[1];
            AnnotationMarkup oMarkup = oPage.FindAnnotation(strMarkupID) as AnnotationMarkup;

            if (oMarkup == null)
                throw new Exception("Invalid Markup ID");

            List<Annotation> allChildren = new List<Annotation>();
            allChildren.Add(oMarkup);

            if (oMarkup.IsGroupedParent)
                foreach (AnnotationMarkup m in oMarkup.GroupChildren)
                    allChildren.Add(m);

            // reorder based on z-index
            List<Annotation> orderedChildren = new List<Annotation>();

            foreach (Annotation a in oPage.Annotations)
            {
                if (allChildren.Contains(a))
                    orderedChildren.Add(a);
            }

            Int32 nWidth = Int32.Parse(m_oParameters[2]);
            Int32 nHeight = Int32.Parse(m_oParameters[3]);
            ValidateImageSize(nWidth, nHeight);
            Single nPercentage = Single.Parse(m_oParameters[4], PDFUtil.NFI);
            Boolean bIncludePage = Boolean.Parse(m_oParameters[5]);
            String strFile = m_oParameters[6];
            using Bitmap bitmap = new Bitmap(nWidth, nHeight);

            APDFGraphics gfx = APDFGraphics.FromImage(bitmap, APDFGraphicsType.Thumbnail);
            gfx.Clear(Color.Transparent);

            // Compute Transform to Fit Page on Image
            RectangleF reMarkupBounds = Annotation.FindBoundingBoxControlPoints(orderedChildren);
            float nBoundWidth = reMarkupBounds.Width;
            float nBoundHeight = reMarkupBounds.Height;
            float nBoundTop = reMarkupBounds.X; 
            float nBoundLeft = reMarkupBounds.Y;

            int nRotate = oPage.Rotate % 360;
            if (nRotate == 90 || nRotate == 270)
            {
                float nTempSize = nBoundWidth;
                nBoundWidth = nBoundHeight;
                nBoundHeight = nTempSize;

                nTempSize = nBoundTop;
                nBoundTop = nBoundLeft;
                nBoundLeft = nTempSize;
            }

            float pageTop = nBoundTop;
            nBoundTop -= oPage.CropBox.X;
            float pageLeft = nBoundLeft;
            nBoundLeft -= oPage.CropBox.Y;

            float docAspect = nBoundWidth / nBoundHeight;
            float imgAspect = (float)nWidth / (float)nHeight;

            float nScale = 1;
            if (imgAspect > docAspect)
                nScale = nHeight / nBoundHeight;
            else
                nScale = nWidth / nBoundWidth;
            nScale *= nPercentage;

            float xOffset = (nWidth - (nScale * nBoundWidth)) / 2;
            float yOffset = (nHeight - (nScale * nBoundHeight)) / 2;


            switch (oPage.Rotate % 360)
            {
                case 0:
                    gfx.TranslateTransform(-nBoundTop * nScale + xOffset, (nBoundLeft - oPage.Height) * nScale + nHeight - yOffset);
                    break;
                case 90:
                    gfx.TranslateTransform(-nBoundTop * nScale + xOffset, -nBoundLeft * nScale + yOffset);
                    break;
                case 180:
                    gfx.TranslateTransform((nBoundTop - oPage.Width) * nScale + nWidth - xOffset, -nBoundLeft * nScale + yOffset);
                    break;
                case 270:
                    gfx.TranslateTransform((nBoundTop - oPage.Width) * nScale + nWidth - xOffset, (nBoundLeft - oPage.Height) * nScale + nHeight - yOffset);
                    break;
            }

            Matrix matrix = gfx.Transform;

            try
            {
                if (bIncludePage)
                {
                    oPage.Draw(gfx, RectangleF.Empty, -1, 0, nScale, 1, false, false, false, false);
                    gfx.Transform = matrix;
                }

                foreach (Annotation anno in orderedChildren)
                {
                    oPage.DrawAnnotation(gfx, RectangleF.Empty, 0, nScale, 1, anno, false);

                    gfx.Transform = matrix;
                }
            }
            finally
            {
                matrix.Dispose();
                gfx.Dispose();
            }

            // Save as supported image type
            ImageFormat eExportFormat = System.Drawing.Imaging.ImageFormat.Png;

            switch (Path.GetExtension(strFile).ToLower())
            {
                case ".png":   eExportFormat = ImageFormat.Png; break;
                case ".bmp":   eExportFormat = ImageFormat.Bmp; break;
                case ".jpg":
                case ".jpeg":  eExportFormat = ImageFormat.Jpeg; break;
                case ".tif":
                case ".tiff":  eExportFormat = ImageFormat.Tiff; break;
            }

            // headless server does not allow Image.Save(fileName), so write to stream first
            using FileStream outputStream = new System.IO.FileStream(strFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            bitmap.Save(outputStream, eExportFormat);
            outputStream.Flush();

            return true;
        }
        #endregion
    }
}
