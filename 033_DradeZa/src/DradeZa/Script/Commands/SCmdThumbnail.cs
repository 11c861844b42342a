/*
 * Renders pages of the script engine's active document into fixed-size bitmap thumbnails and
 * writes one image file per page. Run checks the positional parameters: width, height and file
 * name, then an optional suffix format, page range and popup flag. It builds a list of page
 * indices. For each index it scales the page to fit the bitmap, centres it, draws it through the
 * thumbnail graphics wrapper, and saves it in a format chosen from the file extension. GetHelp
 * lists the same parameters in the order Run reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa;

namespace DradeZa.Script.Commands
{
    internal class SCmdThumbnail : ASCmd
    {
        /// <summary>
        /// command text
        /// </summary>
        public const string NAME = "Thumbnail";

        /// <summary>
        /// command text, lower case
        /// </summary>
        public const string NAME_LOWER = "thumbnail";

        /// <summary>
        /// command type
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>
        /// command text
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.All;
            }
        }

        static internal HelpSCmd GetHelp()
        {
            HelpSCmd oHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Creates a thumbnail of given width and height and saves it to the specified file\r\nname. Can have an extension of most common image formats including (.bmp, .png, .jpg ...)");

            oHelp.AddParam("pWidth", SCmdParamType.NumberFloat, false, "100", "Desired width in pixels of output thumbnail image");
            oHelp.AddParam("pHeight", SCmdParamType.NumberFloat, false, "100", "Desired height in pixels of output thumbnail image");
            oHelp.AddParam("pFileName", SCmdParamType.String, false, "thumbnail.png", "Filename of desired output thumbnail image.");
            oHelp.AddParam("pPageFormat", SCmdParamType.String, true, " Page 001", "Suffix used when generatating thumbnails for multiple pages. " +
                "“ Page 001” would cause the resulting files to be named “File Page 001.png”, " +
                "“File Page 002.png” ...");
            oHelp.AddParam("pPageRange", SCmdParamType.String, true, "1", "List or range of pages to have thumbnails generated for, -1 will generate" +
                " thumbnails for all pages, exp: 1,2,10-20");
            oHelp.AddParam("pShowPopups", SCmdParamType.Bool, true, "false", "Indicates that popups should be included");
            oHelp.AddExample(SCmdExampleType.Script, "thumbnail(320, 200, “thumbnail.png”)");
            return oHelp;
        }

        public SCmdThumbnail(ScriptEngine pScriptEngine, string pCmd,
            List<string> pParms) : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Run
        /// </summary>
        /// <returns></returns>
        public override bool Run()
        {
            // Three required parameters plus up to three optional ones are accepted; any other
            // count throws before any file is written.
            if (m_oParameters.Count < 3 || m_oParameters.Count > 6)
            {
                // must have 3 to 6 parameters
                throw new Exception("Invalid Thumbnail Parameters");
            }

            // get the desired height and width
            int iWidth = (int)float.Parse(m_oParameters[0], PDFUtil.NFI);
            // Sizes are parsed as floats with the project's number format and then truncated
            // toward zero, so "100.9" becomes 100.
            int iHeight = (int)float.Parse(m_oParameters[1], PDFUtil.NFI);

            ValidateImageSize(iWidth, iHeight);

            string sFileName = m_oParameters[2];
            Document oDoc = m_oScriptEngine.ActiveDocument;

            string sSuffixFormat = " Page 001";
            // get the suffix also, but it is optional
            if (m_oParameters.Count >= 4)
            {
                sSuffixFormat = m_oParameters[3];
            }
            
            List<int> oPageList = new List<int>();
            // With no range parameter only index 0, the first entry of Pages, is rendered;
            // otherwise ParsePageRange gets the range text and the list to fill.
            if (m_oParameters.Count >= 5)
                ParsePageRange(oDoc, m_oParameters[4], oPageList);
            else
                oPageList.Add(0);

            bool iShowPopups = false;
            if (m_oParameters.Count >= 6)
            {
                // Only text that bool.TryParse accepts, such as "true" or "False", is allowed;
                // anything else throws rather than falling back to false.
                if (!bool.TryParse(m_oParameters[5], out iShowPopups))
                    throw new Exception("Invalid Boolean: " + m_oParameters[5]);
            }

            for (int i = 0; i < oPageList.Count; i++)
            {
                Page oPage = oDoc.DocCatalog.Pages[oPageList[i]];
                float iPageWidth = oPage.Width;
                float iPageHeight = oPage.Height;
                float iPageAspect = iPageWidth / iPageHeight;
                float iImageAspect = (float)iWidth / (float)iHeight;
                float iScale = 1.0f;
                // Fit-inside scaling: when the bitmap is relatively wider than the page, height
                // limits the scale, otherwise width does. Example: a 320x200 image and a 612x792
                // page have aspects 1.6 and about 0.773, so scale = 200/792 ≈ 0.2525.
                if (iImageAspect > iPageAspect)
                {
                    iScale = (float)iHeight / iPageHeight;
                }
                else
                {
                    iScale = (float)iWidth / iPageWidth;
                }
                // The offsets centre the scaled page in the leftover space; in the example the
                // page is about 154.5 px wide, so x = (320 − 154.5)/2 ≈ 82.7 and y = 0.
                float x = (iWidth - (iScale * iPageWidth)) / 2;
                float y = (iHeight - (iScale * iPageHeight)) / 2;

                System.Drawing.Bitmap oImage = new Bitmap(iWidth, iHeight);
                APDFGraphics oGraphics = APDFGraphics.FromImage(oImage, APDFGraphicsType.Thumbnail);
                // Clearing to transparent leaves the margins empty in formats with alpha; the
                // translation must be set before Draw so the page lands centred.
                oGraphics.Clear(Color.Transparent);
                oGraphics.TranslateTransform(x, y);
                oPage.Draw(oGraphics, RectangleF.Empty, -1, 0, iScale, 1.0f, true, iShowPopups, false, false);
                oGraphics.Dispose();

                System.Drawing.Imaging.ImageFormat oFormat = ImageFormat.Png;
                // The extension match ignores case; an unrecognised extension keeps the PNG
                // default, and the file name itself is not changed.
                switch (Path.GetExtension(sFileName).ToLower())
                {
                    case ".png":
                        oFormat = ImageFormat.Png;
                        break;
                    case ".bmp":
                        oFormat = ImageFormat.Bmp;
                        break;
                    case ".jpg":
                    case ".jpeg":
                        oFormat = ImageFormat.Jpeg;
                        break;
                    case ".tiff":
                    case ".tif":
                        oFormat = ImageFormat.Tiff;
                        break;
                }
                // The output name is built for each page from the base name, the suffix format,
                // the whole page list and the loop position.
                var fileName = PDFUtil.GetFileNameFormat(sFileName, sSuffixFormat,
                    oPageList, i);

                // FileMode.Create overwrites an existing file; FileShare.Read lets other readers
                // open it while it is being written.
                FileStream oOutStream = new FileStream(fileName, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.Read);
                oImage.Save(oOutStream, oFormat);
                oOutStream.Flush();
                oOutStream.Close();
                // The bitmap is released on every iteration so memory does not build up over many
                // pages.
                oImage.Dispose();
            }
            return true;
        }
    }
}
