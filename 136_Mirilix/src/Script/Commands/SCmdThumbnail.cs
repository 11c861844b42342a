/*
 * Renders pages of the active document into fixed-size bitmaps and writes each one to an image
 * file. Run checks the parameter count and reads width, height and file name, then an optional
 * name suffix pattern, page range and popup flag. It then loops over the chosen page indices. For
 * each page it computes one uniform scale that fits the page inside the bitmap, centres the page
 * with a translation, draws it, and saves the bitmap in a format picked from the file extension.
 * Without a range only page index 0 is rendered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
   internal class SCmdThumbnail : ASCmd
   {
      public const string NAME = "Thumbnail";
      public const string NAME_LOWER = "thumbnail";
      public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

      public override ScriptCmdTypeEnum CmdType
      {
         get { return ScriptCmdTypeEnum.All; }
      }

      /// <summary>
      /// Builds the help entry; the six parameters are listed in the same order that Run reads them
      /// by position.
      /// </summary>
      internal static HelpSCmd GetHelp()
      {
         HelpSCmd help = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
                                      "Creates a thumbnail of given width and height and saves it to the specified file\r\nname. Can have an extension of most common image formats including (.bmp, .png, .jpg ...)");
         help.AddParam("pWidth", SCmdParamType.NumberFloat, false, "100",
                       "Desired width in pixels of output thumbnail image");
         help.AddParam("pHeight", SCmdParamType.NumberFloat, false, "100",
                       "Desired height in pixels of output thumbnail image");
         help.AddParam("pFileName", SCmdParamType.String, false, "thumbnail.png",
                       "Filename of desired output thumbnail image.");

         help.AddParam("pPageFormat", SCmdParamType.String, true, " Page 001",
                       "Suffix used when generatating thumbnails for multiple pages. “ Page 001” would cause the resulting files to be named “File Page 001.png”, “File Page 002.png” ...");

         help.AddParam("pPageRange", SCmdParamType.String, true, "1",
                       "List or range of pages to have thumbnails generated for, -1 will generate thumbnails for all pages, exp: 1,2,10-20");
         help.AddParam("pShowPopups", SCmdParamType.Bool, true, "false",
                       "Indicates that popups should be included");
         help.AddExample(SCmdExampleType.Script, @"thumbnail(320, 200, “thumbnail.png”)");

         return help;
      }

      public SCmdThumbnail(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
         : base(pScriptEngine, pCmd, pParms) {}

      public override bool Run()
      {
         // Width, height and file name are required and up to three optional parameters may
         // follow, so counts outside 3 to 6 are rejected before any parsing.
         if (m_oParameters.Count < 3 || m_oParameters.Count > 6)
         {
            throw new Exception("Invalid Thumbnail Parameters");
         }

         // Help declares these as floats, so fractional input such as "100.5" is accepted and
         // truncated to whole pixels.
         int iWidth = (int) float.Parse(m_oParameters[0], PDFUtil.NFI);
         int iHeight = (int) float.Parse(m_oParameters[1], PDFUtil.NFI);

         ValidateImageSize(iWidth, iHeight);

         string fileName = m_oParameters[2];

         Document document = m_oScriptEngine.ActiveDocument;

         // Suffix pattern used when the fourth parameter is absent; it matches the default given
         // in the help text.
         string strFormat = " Page 001";
         if (m_oParameters.Count >= 4)
         {
            strFormat = m_oParameters[3];
         }
         List<int> pageRange = new List<int>();
         if (m_oParameters.Count >= 5)
         {
            ParsePageRange(document, m_oParameters[4], pageRange);
         }
         else
         {
            // With no range parameter only the first page, index 0, is rendered.
            pageRange.Add(0);
         }

         bool showPopUps = false;
         if (m_oParameters.Count >= 6)
         {
            // Only text that bool.TryParse accepts, such as "true" or "False", passes; anything
            // else stops the command.
            if (!Boolean.TryParse(m_oParameters[5], out showPopUps))
            {
               throw new Exception("Invalid Boolean: " + m_oParameters[5]);
            }
         }

         for (int i = 0; i < pageRange.Count; i++)
         {
            DradeZa.Page thisPage = document.DocCatalog.Pages[pageRange[i]];

            float oldWidth = thisPage.Width;
            float oldHeight = thisPage.Height;

            // Comparing the bitmap's aspect ratio with the page's decides which side limits the
            // scale. Example: a 612 by 792 page (aspect about 0.77) drawn into 320 by 200 (aspect
            // 1.6) is height-limited, so scale is 200/792, about 0.2525. The page then becomes
            // about 154.5 wide, which gives x of about 82.7 and y of 0.
            float aspect = oldWidth / oldHeight;
            float newAspect = (float) iWidth / (float) iHeight;
            float scale = 1f;

            // Scale to fit the page inside the bitmap and center it
            // Maintains aspect retios
            if (newAspect > aspect)
            {
               // The bitmap is relatively wider than the page, so its height limits the scale and
               // the spare space is horizontal.
               scale = iHeight / oldHeight;
            }
            else
            {
               // Otherwise the width limits the scale, including when the aspect ratios are equal,
               // and any spare space is vertical.
               scale = iWidth / oldWidth;
            }
            // Each offset is half the unused space on its axis; one of the two is zero up to
            // rounding, because the limiting side fills the bitmap exactly.
            float x = (iWidth - scale*oldWidth)/2;
            float y = (iHeight - scale*oldHeight)/2;

            // A new bitmap is created for every page, so each output file is independent; it is
            // disposed at the end of the iteration.
            IPDFBitmap bmp = Factory.Worker.CreatePDFBitmap(iWidth, iHeight, PDFPixelFormat.Format24bppRgb, 1.0f);
            APDFGraphics graphics = APDFGraphics.FromImage(bmp, APDFGraphicsType.PDFiumGraphics);
            // The clear and the translation come before Draw, so the page lands centred on a
            // cleared background.
            graphics.Clear(BBColor.Transparent);
            graphics.TranslateTransform(x, y);

            // The computed fit is passed as the scale argument, and showPopUps comes from the
            // optional sixth parameter.
            thisPage.Draw(graphics, BBRectangleF.Empty, -1, 0, scale, 1.0f, true, showPopUps);

            // The graphics object is released before saving, while the bitmap stays alive until
            // after Save.
            graphics.Dispose();

            // PNG is the fallback, so a file with an unrecognised or missing extension is still
            // written as PNG under the given name.
            PDFImageFormat format = PDFImageFormat.PDFImage_PNG;
            // Lower-casing lets ".PNG" or ".Jpg" match the cases below.
            string extension = Path.GetExtension(fileName).ToLower();
            switch (extension)
            {
               case ".png":
                  format = PDFImageFormat.PDFImage_PNG;
                  break;
               case ".bmp":
                  format = PDFImageFormat.PDFImage_BMP;
                  break;
               case ".jpg":
               case ".jpeg":
                  format = PDFImageFormat.PDFImage_JPEG;
                  break;
               case ".tiff":
               case ".tif":
                  format = PDFImageFormat.PDFImage_TIFF;
                  break;
            }

            // The per-page name is built from the base file name, the suffix pattern, the whole
            // range and the current loop index.
            string fileNameHere = PDFUtil.GetFileNameFormat(fileName, strFormat, pageRange, i);
            // FileMode.Create overwrites any existing file with the same name.
            FileStream oFileStream = new FileStream(fileNameHere, FileMode.Create, FileAccess.ReadWrite,
                                                    FileShare.Read);
            bmp.Save(oFileStream, format);

            // The stream is flushed and closed before the bitmap is disposed, so this page's image
            // is written out before the next iteration.
            oFileStream.Flush();
            oFileStream.Close();
            bmp.Dispose();
         }

         return true;
      }
   }
}
