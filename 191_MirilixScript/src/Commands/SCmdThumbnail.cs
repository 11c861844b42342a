/*
 * Renders selected pages of the active document into images of a requested pixel size and writes
 * one image file per page. Run reads the width, height and file name, then the optional page
 * format, page range and popup flag. For each page it computes one scale that fits the whole page
 * inside the image and centres the page with offsets. It then draws the page through the script
 * engine's render service and saves the surface in a format chosen from the file extension. Each
 * file name comes from PDFUtil.GetFileNameFormat, using the page format and the page's position in
 * the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using PDFGraphics = DradeZa.PDFGraphics;
using RenderServices = Mirilix.Core.Application.Rendering.RenderServices;

namespace Mirilix.Script.Commands
{
    internal class SCmdThumbnail : ASCmd
    {
        public const string NAME = "Thumbnail";
        public const string NAME_LOWER = "thumbnail";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }
        
        /// <summary>
        /// Builds out the specific help for the class
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd cRetVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
                                            "Creates a thumbnail of given width and height and saves it to the specified file\r\n" +
                                            "name. Can have an extension of most common image formats including (.bmp, .png, .jpg ...)");
            cRetVal.AddParam("pWidth", SCmdParamType.NumberFloat, false,
                          "100", "Desired width in pixels of output thumbnail image");
            cRetVal.AddParam("pHeight", SCmdParamType.NumberFloat, false,
                          "100", "Desired height in pixels of output thumbnail image");
            cRetVal.AddParam("pFileName", SCmdParamType.String, false,
                          "thumbnail.png", "Filename of desired output thumbnail image.");
            cRetVal.AddParam("pPageFormat", SCmdParamType.String, true, " Page 001", 
                @"Suffix used when generatating thumbnails for multiple pages. “ Page 001” would cause the resulting files to be named “File Page 001.png”, “File Page 002.png” ...");
            cRetVal.AddParam("pPageRange", SCmdParamType.String, true,
                          "1", "List or range of pages to have thumbnails generated for, " +
                        @"-1 will generate thumbnails for all pages, exp: 1,2,10-20");
            cRetVal.AddParam("pShowPopups", SCmdParamType.Bool, true,
                          "false", "Indicates that popups should be included");
            cRetVal.AddExample(SCmdExampleType.Script, @"thumbnail(320, 200, “thumbnail.png”)");
            return cRetVal;
        }

        public SCmdThumbnail(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) 
            : base(pScriptEngine, pCmd, pParms )
        {}

        public override bool Run()
        {
            // make sure we have the proper number of parameters
            if ( m_oParameters.Count < 3 || m_oParameters.Count > 6 )
            {
                // Counts outside 3 to 6 reach this point: three required arguments plus at most
                // three optional ones.
                throw new Exception("Invalid Thumbnail Parameters");
            }

            // get all required 
            // The help text lists width and height as floats, so "100.5" is accepted and cut to
            // whole pixels.
            int cWidth = (int)Single.Parse(m_oParameters[0], PDFUtil.NFI);
            int cHeight = (int)Single.Parse(m_oParameters[1], PDFUtil.NFI);
            // The size is checked once, before the page loop starts and before any surface or file
            // is created.
            ValidateImageSize( cWidth, cHeight );
            string rFilename = m_oParameters[2];
                       
            DradeZa.Document  cSrcDoc = m_oScriptEngine.ActiveDocument;
            // The dimension info is read once from the active context and shared by every page's
            // DrawParams.
            PDFGraphics.IAnnotationDimInfo cDimInfo = m_oScriptEngine.GetActiveContextDimInfo();
            
            // get the page format
            string rPageFormat = " Page 001";
            if ( m_oParameters.Count >= 4 )
            {
                rPageFormat = m_oParameters[3];
            }
            
            // get optional params
            List<int> cPageList = new List<int>();
            if (m_oParameters.Count >= 5)
            {
                ParsePageRange(cSrcDoc, m_oParameters[4], cPageList);
            }
            else
            {
                // Without a page range only index 0 is rendered, which matches the help default of
                // page 1.
                cPageList.Add(0);//only first page
            }
            
            // optional draw popup params
            bool pShowPopups = false;
            // TryParse lets the error message quote the text that was given; when the sixth
            // argument is omitted, popups stay off.
            if ( m_oParameters.Count >= 6 && !Boolean.TryParse(m_oParameters[5], out pShowPopups ))
            {
                throw new Exception("Invalid Boolean: " + m_oParameters[5]);
            }
            
            // iterate through each page and create a new thumnail
            for (int i = 0; i < cPageList.Count; i++)
            {
                DradeZa.Page cPage = cSrcDoc.DocCatalog.Pages[cPageList[i]];
            	
                // scale the page to fit the IconWidth and IconHeight (rotation handled by factory)
                float cPageWidth = cPage.Width;
                float cPageHeight = cPage.Height;
                // If the image is relatively wider than the page, the height limits the scale;
                // otherwise the width does. For example, a 612 x 792 point page drawn into 320 x
                // 200 pixels gives ratios of 0.77 and 1.6, so the scale is 200 / 792 = 0.2525.
                float cRatio = cPageWidth/cPageHeight;
                float cImageRatio = (float)cWidth/(float)cHeight;
                
                float cScale = 1f;
                if( cImageRatio > cRatio )
                {
                    cScale = (float)cHeight / cPageHeight;
                }
                else
                {
                    cScale = (float)cWidth / cPageWidth;
                }

                // space to distribute on the side?
                float cXOffset = (cWidth - cScale * cPageWidth) / 2;
                // The offsets split the unused space evenly: in that example the page is about
                // 154.5 pixels wide, so the X offset is (320 - 154.5) / 2 = 82.7 and the Y offset
                // is 0.
                float cYOffset = (cHeight - cScale * cPageHeight) / 2;

                // create the surface
                PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface cRenderSurface = null;
                // A new surface of exactly the requested pixel size is created for every page and
                // disposed after its file is written.
                cRenderSurface = DradeZa.Dependencies.PDFFactory.Worker.GetActiveGraphicsFactory()
                                         .CreateRenderSurface(cWidth, cHeight);
                PDFGraphics.Rendering.APDFGraphics cGraphics = PDFGraphics.Rendering.APDFGraphics.FromImage(
                    cRenderSurface,
                    PDFGraphics.Rendering.APDFGraphicsType.Thumbnail,
                    1.0f);
                // Clearing to transparent leaves the margins beside the scaled page transparent.
                cGraphics.Clear(BBColor.Transparent);
                // The translation is applied before rendering so that the scaled page lands
                // centred on the surface.
                cGraphics.TranslateTransform(cXOffset, cYOffset);

                // draw
                PDFGraphics.DrawParams cDrawParams = new PDFGraphics.DrawParams()
                {
                    OverrideDrawPopups = pShowPopups,
                    AnnotationDimInfo = cDimInfo
                };

                
                RenderServices.RenderServiceRequest cRenderRequest = new RenderServices.RenderServiceRequest(cPage)
                                                                  {
                                                                      Graphics = cGraphics,
                                                                      Scale = cScale,
                                                                      DrawParams = cDrawParams
                                                                  };

                m_oScriptEngine.RenderService.ProcessRenderRequest(cRenderRequest );
				// The graphics object is disposed right after rendering, while the surface stays
				// alive until it has been saved.
				cGraphics.Dispose();

				// find out what format we should be using
				PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat cFormat = PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Png;
				// Any extension not listed keeps the Png format while the file name keeps its own
				// extension, so thumb.gif would hold PNG data.
				switch (Path.GetExtension(rFilename).ToLower())
				{
					case ".tiff":
					case ".tif":
						cFormat = PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Tiff;
						break;
					case ".png":
						cFormat = PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Png;
						break;
					case ".bmp":
						cFormat = PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Bmp;
						break;
					case ".jpg":
					case ".jpeg":
						cFormat = PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Jpeg;
						break;
				}

				// create the file
				FileStream cFile= new FileStream( PDFUtil.GetFileNameFormat(rFilename, rPageFormat, 
                                                                                    cPageList, i),
												FileMode.Create);
				// The stream was opened with FileMode.Create, so an existing file of that name is
				// overwritten; the stream is flushed and closed before the surface is released.
				cRenderSurface.Save(cFile, cFormat);
				cFile.Flush();
				cFile.Close();
				cRenderSurface.Dispose();
			}

			// get out
			return true;
		}

	}
}
