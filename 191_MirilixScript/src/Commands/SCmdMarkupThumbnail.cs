/*
 * Implements the MarkupThumbnail script command, which renders a markup together with its group
 * onto an image of a given pixel size and saves it to a file. Run resolves the page and markup,
 * collects the group members in page order, and fits their combined bounding box into the image,
 * scaled by a coverage percentage and centred. A translation chosen from the page rotation brings
 * that box into view. The script engine's render service then draws into the surface, and the
 * image format follows the filename's extension.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
	internal class SCmdMarkupThumbnail : ASCmd
	{
		public const string NAME = "MarkupThumbnail";
		public const string NAME_LOWER = "markupthumbnail";

		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
		public override ScriptCmdTypeEnum CmdType => ScriptCmdTypeEnum.Normal;

		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
					"Generates a thumbnail of a markup. If the markup is the parent of a group, \r\nthen the whole group will be rendered. Can have an extension of most common \r\nimage formats including (.bmp, .png, .jpg ...).");
			cmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
			cmd.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
			cmd.AddParam("pWidth", SCmdParamType.NumberInt, false, "100", "Desired width in pixels of output thumbnail image");
			cmd.AddParam("pHeight", SCmdParamType.NumberInt, false, "100", "Desired height in pixels of output thumbnail image");
			cmd.AddParam("pPercentage", SCmdParamType.NumberFloat, false, "1", "Desired percentage of the thumbnail that the markup should cover");
			cmd.AddParam("pIncludePageContent", SCmdParamType.Bool, false, "true", "Boolean value specifying if the thumbnail should include the background page content");
			cmd.AddParam("pFilename", SCmdParamType.String, false, "thumbnail.png", "Filename of desired output thumbnail image");
			cmd.AddParam("pIncludeAllMarkups", SCmdParamType.Bool, true, "false", "Boolean value specifying if all markups on the page should be included in the thumbnail");
			cmd.AddExample(SCmdExampleType.Script, "MarkupThumbnail(1, \"YIBKQIOZSROMNDGD\", 256, 256, 0.5, true, \"thumb.png\", false)");
			return cmd;
		}

		public SCmdMarkupThumbnail(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
				: base(pScriptEngine, pCmd, pParms)
		{
		}

		public override bool Run()
		{
			ReportRun();

			// The eighth argument is optional; seven or eight arguments are accepted.
			if (m_oParameters.Count < 7
					|| m_oParameters.Count > 8)
				throw new Exception("Invalid MarkupThumbnail Parameters");

			Document doc = m_oScriptEngine.ActiveDocument;
			// The dimension info is passed to the renderer through DrawParams.AnnotationDimInfo
			// further down.
			IAnnotationDimInfo dimInfo = m_oScriptEngine.GetActiveContextDimInfo();
			var sPageIndex = m_oParameters[0];
			int pageIndex;
			if (int.TryParse(sPageIndex, out pageIndex))
				pageIndex--;
			else
				pageIndex = -1;
			if (pageIndex < 0 || pageIndex >= doc.DocCatalog.Pages.Count)
				throw new Exception("Invalid MarkupThumbnail PageIndex");

			var pg = doc.DocCatalog.Pages[pageIndex];
			pg.Annotations.Load(false, true);

			var markupId = m_oParameters[1];
			var annMarkup = pg.Annotations.Find(markupId) as AnnotationMarkup;
			if (annMarkup == null)
				throw new Exception("Invalid Markup ID");

			var annMarkupGroup = annMarkup.GetGroup();

			var annsToDraw = new List<Annotation>();
			// Filtering the page's own collection keeps the page's drawing order rather than the
			// order of the group.
			foreach (Annotation ann in pg.Annotations)
			{
				if (annMarkupGroup.Contains(ann))
					annsToDraw.Add(ann);
			}

			// int.Parse throws on non-numeric sizes; the sizes are validated before the render
			// surface is allocated.
			var iWidth = int.Parse(m_oParameters[2]);
			var iHeight = int.Parse(m_oParameters[3]);
			ValidateImageSize(iWidth, iHeight);
			float fPercentage = float.Parse(m_oParameters[4], PDFUtil.NFI);
			var bIncludePageContent = bool.Parse(m_oParameters[5]);
			string sFilename = m_oParameters[6];
			var markupOnlyThumbnail = false;
			// When the optional flag is true, every non-hidden annotation on the page is drawn,
			// but the framing still uses the group's bounding box.
			if (m_oParameters.Count == 8)
				markupOnlyThumbnail = bool.Parse(m_oParameters[7]);

			using var img = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(iWidth, iHeight);

			var g = APDFGraphics.FromImage(img, APDFGraphicsType.Normal, 1); // the built APDFGraphicsType has no SoftwareRendered
			// The surface is cleared to transparent, so anything the renderer does not paint stays
			// see-through in formats that keep alpha.
			g.Clear(BBColor.Transparent);

			var bbRectf = Annotation.FindBoundingBoxControlPoints(annsToDraw, false, false);
			float fWidth = bbRectf.Width;
			float fHeight = bbRectf.Height;
			// A zero extent, such as a straight horizontal line, falls back to the annotation's
			// Rect only when exactly one annotation is drawn; a group keeps the zero extent.
			if (fWidth == 0 && annsToDraw.Count == 1)
				fWidth = annsToDraw[0].Rect.Width;
			if (fHeight == 0 && annsToDraw.Count == 1)
				fHeight = annsToDraw[0].Rect.Height;

			float fX = bbRectf.X;
			float fY = bbRectf.Y;

			var iRotation = pg.Rotate;
			iRotation %= 360;
			// On pages turned 90 or 270 degrees, width and height swap places and so do X and Y,
			// so the fit is computed in the orientation as displayed.
			if (iRotation == 90 || iRotation == 270)
			{
				var fTmp = fWidth;
				fWidth = fHeight;
				fHeight = fTmp;
				fTmp = fX;
				fX = fY;
				fY = fTmp;
			}
			// The offsets are made relative to the crop box origin.
			fX -= pg.CropBox.X;
			fY -= pg.CropBox.Y;

			var ratio = fWidth / fHeight;
			var imgRatio = (float)iWidth / iHeight;
			var fScale = 1.0f;
			// The scale fits the box's limiting side to the image. For example, a 200x100 box in a
			// 256x256 image has a ratio of 2 against 1, so the scale is 256/200 = 1.28; with a
			// percentage of 0.5 that becomes 0.64.
			if (imgRatio > ratio)
				fScale = iHeight / fHeight;
			else
				fScale = iWidth / fWidth;

			fScale *= fPercentage;

			// These offsets centre the scaled box. Continuing the example, 128x64 in 256x256 gives
			// fTransX = 64 and fTransY = 96.
			var fTransX = (iWidth - fScale * fWidth) / 2;
			var fTransY = (iHeight - fScale * fHeight) / 2;

			iRotation = pg.Rotate;
			iRotation %= 360;
			// Each rotation needs its own translation; a rotation value outside these four cases
			// after the modulo applies no translation.
			switch (iRotation)
			{
				case 0:
					g.TranslateTransform(-fX * fScale + fTransX, (fY - pg.Height) * fScale + iHeight - fTransY);
					break;

				case 90:
					g.TranslateTransform(-fX * fScale + fTransX, -fY * fScale + fTransY);
					break;

				case 180:
					g.TranslateTransform((fX - pg.Width) * fScale + iWidth - fTransX, (-fY) * fScale + fTransY);
					break;

				case 270:
					g.TranslateTransform((fX - pg.Width) * fScale + iWidth - fTransX, (fY - pg.Height) * fScale + iHeight - fTransY);
					break;
			}

			var oDrawParams =
					new DrawParams
					{
						DrawPage = bIncludePageContent,
						DrawAnnotations = true,
						AnnotationDimInfo = dimInfo,
					};

			if (markupOnlyThumbnail)
				oDrawParams.AnnotationsToDraw = pg.Annotations.Where(ann => !ann.Hidden).ToList();
			else
				oDrawParams.AnnotationsToDraw = annsToDraw;

			// The graphics object is disposed before the image is saved. If the engine has no
			// render service, nothing is drawn and the saved file holds only the transparent
			// clear.
			try
			{
				if (m_oScriptEngine.RenderService != null)
				{
					var renderRequest = new RenderServiceRequest(pg)
					{
						Graphics = g,
						Scale = fScale,
						DrawParams = oDrawParams
					};
					m_oScriptEngine.RenderService.ProcessRenderRequest(renderRequest);
				}
			}
			finally
			{
				g.Dispose();
			}

			var format = PDFImageFormat.Png;
			// The extension is compared in lower case; any unrecognised extension, or none, saves
			// as PNG.
			switch (Path.GetExtension(sFilename).ToLower())
			{
				case ".png": format = PDFImageFormat.Png; break;
				case ".bmp": format = PDFImageFormat.Bmp; break;
				case ".jpg":
				case ".jpeg":
					format = PDFImageFormat.Jpeg;
					break;
				case ".tif":
				case ".tiff":
					format = PDFImageFormat.Tiff;
					break;
			}
			// FileMode.Create overwrites an existing file, and other readers are allowed while it
			// is being written.
			using var fsTmp = new FileStream(sFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
			img.Save(fsTmp, format);
			fsTmp.Flush();

			return true;
		}
	}
}
