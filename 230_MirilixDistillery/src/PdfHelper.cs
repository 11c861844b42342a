/*
 * Wraps one PDF file opened through the document library and applies post-processing edits to it:
 * file attachments, signature fields, stamps, encryption, page resizing, color and image
 * conversion, hyperlink and outline cleanup, and hyperlink bookmarks. The constructor only stores
 * the path, and Open must succeed before any editing method, because most of them use the opened
 * document without checking it for null. Each edit changes the document in memory. Close saves it,
 * releases it through the collection that opened it, and for PDF/A-1b re-converts the saved file.
 * It clears both references in every case, so the helper must be reopened before it can be used
 * again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.DistilleryMS;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Outlines;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.Security;
using DradeZa.Stamp;
using DradeZa.Util;
using SelviDex;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Distillery
{
	public class PdfHelper
	{
		/// <summary>
		/// The opened document; null until Open succeeds and again after Close.
		/// </summary>
		private Document _doc;

		/// <summary>
		/// Collection that opened _doc; Close must release the document through this same
		/// collection.
		/// </summary>
		private Documents _docs;

		private string _pathPdf;

		public PdfHelper(string pathPdf)
		{
			_pathPdf = pathPdf;
			_doc = null;
			_docs = null;
		}

		/// <summary>
		/// Creates a fresh document collection on each call and opens the stored path with the
		/// given password. It returns true only when a document came back and the open result is
		/// Success; an empty password is the default for unprotected files.
		/// </summary>
		public bool Open(string password = "")
		{
			_docs = new Documents(null);
			_doc = _docs.Open(_pathPdf, true, out var result, password, default, false, false);
			return _doc != null && result == Documents.DocumentOpenResultEnu.Success;
		}

		/// <summary>
		/// Converts a Y measured from the page top into the page's bottom-based Y for an object of
		/// the given height: new Y = page height − (Y + height). On a page 792 high, an object 20
		/// high at Y=100 lands at 672, so its top edge stays 100 below the top of the page.
		/// </summary>
		private static BBPointF FlipVerticalOrientation(Page page, float height, BBPointF pt)
		{
			return new BBPointF(pt.X, page.Height - (pt.Y + height));
		}

		/// <summary>
		/// Adds a paperclip file-attachment annotation on the zero-based page, with (x, y) measured
		/// from the page top; the hidden flag is not read. It returns false for an out-of-range
		/// page or when the file cannot be attached, and in that case the half-added annotation is
		/// withdrawn with CancelAdd.
		/// </summary>
		public bool AddFileAttachment(int page, float x, float y, string filename, bool hidden)
		{
			if (page < 0 || page >= _doc.DocCatalog.Pages.Count())
			{
				return false;
			}
			Page page2 = _doc.DocCatalog.Pages[page];
			AnnotationFileAttachment annotationFileAttachment = page2.Annotations.Add(AnnotationTypeEnu.FileAttachment) as AnnotationFileAttachment;
			if (annotationFileAttachment.AttachFile(filename))
			{
				annotationFileAttachment.Icon = FileAttachmentIconEnum.Paperclip;
				annotationFileAttachment.ShowFileName = true;
				// The first rebuild gives the annotation its rectangle, whose height the flip
				// below needs; the second rebuild applies the new position.
				annotationFileAttachment.Rebuild();
				annotationFileAttachment.Edit();
				annotationFileAttachment.PointF = FlipVerticalOrientation(page2, annotationFileAttachment.Rect.Height, new BBPointF(x, y));
				annotationFileAttachment.Rebuild();
			}
			else
			{
				annotationFileAttachment.CancelAdd();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Adds an empty signature field on the zero-based page, its corners measured like the file
		/// attachment's position (Y from the top). The name becomes the field's name and the
		/// description its alternate name (tool tip); an empty name keeps the generated one.
		/// </summary>
		public bool AddDigSig(int page, float x1, float y1, float x2, float y2, string name, string description)
		{
			if (page < 0 || page >= _doc.DocCatalog.Pages.Count())
			{
				return false;
			}
			Page page2 = _doc.DocCatalog.Pages[page];
			AcroFormFieldSignature field = _doc.DocCatalog.CreateAcroForm().AddField(FormFieldTypeEnu.Signature, page2) as AcroFormFieldSignature;
			if (field == null)
			{
				return false;
			}
			if (!string.IsNullOrEmpty(name))
			{
				field.NamePartial = name;
				field.NameFull = name;
			}
			field.NameAlternate = description;
			field.Rebuild();
			// The corners may come in either order: the smaller X and Y form the top-left and the
			// absolute differences give the size. For example, corners (10,50) and (110,20) give a
			// widget 100 wide and 30 high whose top is 20 below the page top.
			float height = Math.Abs(y2 - y1);
			BBPointF pt = FlipVerticalOrientation(page2, height, new BBPointF(Math.Min(x1, x2), Math.Min(y1, y2)));
			AnnotationWidget widget = field.Widget;
			widget.Edit();
			widget.RectangleF = new BBRectangleF(pt.X, pt.Y, Math.Abs(x2 - x1), height);
			widget.Rebuild();
			return true;
		}

		/// <summary>
		/// Places the stamp file on the zero-based page at (x, y) with the given opacity, rotation,
		/// scale and blend mode; blendMode is cast straight to the blend-mode enum. The stamp is
		/// opened only to read its width and height and is closed before being applied. It returns
		/// false for a bad page index, a missing file or a stamp that will not open; otherwise it
		/// returns true, since the outcome of ApplyStamp is not checked.
		/// </summary>
		public bool AddStamp(string filename, int pageIndex, float x, float y, float opacity, int blendMode, float rotation, float scale)
		{
			if (pageIndex < 0 || pageIndex >= _doc.DocCatalog.Pages.Count())
			{
				return false;
			}
			if (!File.Exists(filename))
			{
				return false;
			}
			StampWrapper stampWrapper = new StampWrapper(filename);
			if (!stampWrapper.Open())
			{
				return false;
			}
			BBSizeF size = new BBSizeF(stampWrapper.StampWidth, stampWrapper.StampHeight);
			stampWrapper.Close();
			Page page = _doc.DocCatalog.Pages[pageIndex];
			// The rotation's sign is flipped. The scaled stamp rectangle is then rotated about its
			// center, and the position is shifted by how far the bounding box moved left or up, so
			// the rotated stamp's bounding box still starts at (x, y). For a 100×100 stamp turned
			// 45°, the box starts near −20.7, so x and y each grow by about 20.7.
			if (rotation != 0f)
			{
				rotation = 0f - rotation;
				BBRectangleF rect = new BBRectangleF(0f, 0f, size.Width * scale, size.Height * scale);
				BBPointF[] corners = GraphicUtil.RectangleFToPointFArray(rect);
				BBMatrix identity = BBMatrix.Identity;
				identity.RotateAt(rotation, GraphicUtil.FindCenter(rect));
				identity.TransformPoints(corners);
				BBRectangleF bBRectangleF = GraphicUtil.FindBoundingBoxPoints(corners);
				float offsetX = rect.X - bBRectangleF.X;
				float offsetY = rect.Y - bBRectangleF.Y;
				x += offsetX;
				y += offsetY;
			}
			// The page's existing annotations are loaded before the stamp annotation is applied to
			// the page.
			page.Annotations.Load(false, true);
			AnnotationBRXStamp.StampAppearance stampAppearance = new AnnotationBRXStamp.StampAppearance(size, x, y, rotation, scale, opacity, AnchorPosition.Center, (Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum)blendMode);
			StampWrapper stampWrapper2 = null;
			bool alignToArtBox = false;
			AnnotationBRXStamp.ApplyStamp(page, filename, stampAppearance, alignToArtBox, stampWrapper2);
			return true;
		}

		/// <summary>
		/// Applies RC4 security only when an owner password or permissions are enabled; otherwise
		/// it returns true and leaves the document unchanged. With permissions enabled, the flags
		/// start from one fixed base value and each granted setting ORs in one privilege. With only
		/// an owner password, a different fixed base value is used as it is. The method returns
		/// true whenever it runs.
		/// </summary>
		public bool Encrypt(ConversionSettings settings)
		{
			if (!settings.HasOwnerEnable && !settings.HasPermissionsEnable)
			{
				return true;
			}
			PrivilegesFlags privilegesFlags = unchecked((PrivilegesFlags)(-4));
			if (settings.HasPermissionsEnable)
			{
				privilegesFlags = unchecked((PrivilegesFlags)(-3904));
				if (settings.HasEnablePrintingPermission)
				{
					privilegesFlags |= PrivilegesFlags.PrintDoc;
				}
				if (settings.HasPrintQualityPermission)
				{
					privilegesFlags |= PrivilegesFlags.PrintDocHigh;
				}
				if (settings.HasCopyPermission)
				{
					privilegesFlags |= PrivilegesFlags.CopyFrom;
				}
				if (settings.HasCopyForAccessPermission)
				{
					privilegesFlags |= PrivilegesFlags.CopyFromWAccess;
				}
				if (settings.HasSignPermission)
				{
					privilegesFlags |= PrivilegesFlags.FillFormFields;
				}
				if (settings.HasInsertPermission)
				{
					privilegesFlags |= PrivilegesFlags.AssembleDoc;
				}
				if (settings.HasAnnotationsPermission)
				{
					privilegesFlags |= PrivilegesFlags.Commenting;
				}
				if (settings.HasModifyPermission)
				{
					privilegesFlags |= PrivilegesFlags.ModifyDoc;
				}
			}
			_doc.SetSecurityPrivilegeFlags(EncryptionLevelEnum.RC4, settings.PermissionsPassword, settings.OwnerPassword, privilegesFlags);
			return true;
		}

		/// <summary>
		/// Resizes every page only when PaperScaleType is 0; any other value leaves the pages
		/// untouched. The orientation is passed on to each page: 0 means portrait and any other
		/// value means landscape.
		/// </summary>
		public void ResizePages(APageSetup pageSetup, int orientation)
		{
			if (pageSetup.GetInt("PaperScaleType") != 0)
			{
				return;
			}
			foreach (Page page in _doc.DocCatalog.Pages)
			{
				ResizePageAndScaleContent(page, pageSetup, orientation);
			}
		}

		/// <summary>
		/// Writes each name/value pair into the document info as a custom property in list order,
		/// so a later pair with the same name is written after an earlier one.
		/// </summary>
		public void TransferCustomProperties(List<Tuple<string, string>> props)
		{
			foreach (Tuple<string, string> prop in props)
			{
				_doc.DocumentInfo.SetCustomInfo(prop.Item1, prop.Item2);
			}
		}

		/// <summary>
		/// Runs content cleansing only when PostProcess is set, copying the six cleanse switches
		/// from the settings, and then rebuilds the document.
		/// </summary>
		public void Cleanse(ConversionSettings settings)
		{
			if (!settings.PostProcess)
			{
				return;
			}
			PDFContentCleanseOptions pDFContentCleanseOptions = new PDFContentCleanseOptions();
			pDFContentCleanseOptions.ProcessMasks = settings.ProcessMasks;
			pDFContentCleanseOptions.FixStripedImageTransparency = settings.FixStripedImageTransparency;
			pDFContentCleanseOptions.CombineStripedImages = settings.CombineStripedImages;
			pDFContentCleanseOptions.OptimizeSolidColorImages = settings.OptimizeSolidColorImages;
			pDFContentCleanseOptions.RemoveTextClipping = settings.RemoveTextClipping;
			pDFContentCleanseOptions.ReduceClippingComplexity = settings.ReduceClippingComplexity;
			PDFContentCleanseOptions options = pDFContentCleanseOptions;
			_doc.Pages.CleansContent(options, null, -1);
			_doc.Rebuild();
		}

		/// <summary>
		/// First converts colors to grayscale when asked to, or when the target depth is grayscale
		/// or monochrome. It then re-encodes images through the file-size reducer. The combination
		/// of 24-bit color, JPEG compression, quality 75 or more and resolution 300 or more returns
		/// right after the optional grayscale step, without running the reducer.
		/// </summary>
		public void ConvertImages(ConversionSettings settings, bool grayscale)
		{
			if (grayscale || settings.ColorDepth == ConverterColorDepth.cGrayScale || settings.ColorDepth == ConverterColorDepth.cMonochrome)
			{
				ConvertToGrayscale();
			}
			if (settings.ColorDepth == ConverterColorDepth.c24BitColor && settings.ImageCompression == ConverterImageCompression.JPEG && settings.JpegQuality >= 75 && settings.ImageResolution >= 300)
			{
				return;
			}
			bool initialized = false;
			int pageIndex = 0;
			// Every reducer option starts off or at NoChange, so only the conversions switched on
			// below take effect. Fonts, metadata, thumbnails, ICC profiles and streams are left as
			// they are.
			ReduceFileSizeOptions reduceFileSizeOptions = new ReduceFileSizeOptions();
			reduceFileSizeOptions.ReduceOnly = false;
			reduceFileSizeOptions.QualityFullColor = ImageQualityLevel.None;
			reduceFileSizeOptions.FontsConsolidate = false;
			reduceFileSizeOptions.FontsDropEmbedded = false;
			reduceFileSizeOptions.AutoReduceBitDepth = false;
			reduceFileSizeOptions.RemoveICCProfiles = false;
			reduceFileSizeOptions.CombineIndexedColorspaces = false;
			reduceFileSizeOptions.DropMetaData = false;
			reduceFileSizeOptions.DropEmbeddedThumbnails = false;
			reduceFileSizeOptions.DropPrivateData = false;
			reduceFileSizeOptions.CompressAllStreams = false;
			reduceFileSizeOptions.CropToCropBox = false;
			reduceFileSizeOptions.Convert8BitColorFlag = false;
			reduceFileSizeOptions.ConvertFullColorFlag = false;
			reduceFileSizeOptions.ConvertGrayscaleFlag = false;
			reduceFileSizeOptions.ConvertMonochromeFlag = false;
			reduceFileSizeOptions.Convert8BitColor = ReduceImageFormat.NoChange;
			reduceFileSizeOptions.ConvertFullColor = ReduceImageFormat.NoChange;
			reduceFileSizeOptions.ConvertGrayscale = ReduceImageFormat.NoChange;
			reduceFileSizeOptions.ConvertMonochrome = ReduceImageFormat.NoChange;
			reduceFileSizeOptions.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
			reduceFileSizeOptions.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
			reduceFileSizeOptions.ColorDepthGrayscale = ReduceColorDepthEnum.NoChange;
			ReduceFileSizeOptions reduceFileSizeOptions2 = reduceFileSizeOptions;
			// Grayscale output also routes full-color and 8-bit color images through the reducer,
			// with their color depth set to grayscale.
			if (grayscale)
			{
				reduceFileSizeOptions2.Convert8BitColorFlag = true;
				reduceFileSizeOptions2.ConvertFullColorFlag = true;
				reduceFileSizeOptions2.ColorDepthFullColor = ReduceColorDepthEnum.Grayscale;
				reduceFileSizeOptions2.ColorDepth8BitColor = ReduceColorDepthEnum.Grayscale;
			}
			// Flate asks for PNG and JPEG asks for JPEG re-encoding for all four image classes.
			// Any other compression leaves the formats at NoChange, although the resolution caps
			// below still apply.
			switch (settings.ImageCompression)
			{
			case ConverterImageCompression.Flate:
				reduceFileSizeOptions2.Convert8BitColorFlag = true;
				reduceFileSizeOptions2.ConvertFullColorFlag = true;
				reduceFileSizeOptions2.ConvertGrayscaleFlag = true;
				reduceFileSizeOptions2.ConvertMonochromeFlag = true;
				reduceFileSizeOptions2.Convert8BitColor = ReduceImageFormat.PNG;
				reduceFileSizeOptions2.ConvertFullColor = ReduceImageFormat.PNG;
				reduceFileSizeOptions2.ConvertGrayscale = ReduceImageFormat.PNG;
				reduceFileSizeOptions2.ConvertMonochrome = ReduceImageFormat.PNG;
				break;
			case ConverterImageCompression.JPEG:
				reduceFileSizeOptions2.Convert8BitColorFlag = true;
				reduceFileSizeOptions2.ConvertFullColorFlag = true;
				reduceFileSizeOptions2.ConvertGrayscaleFlag = true;
				reduceFileSizeOptions2.ConvertMonochromeFlag = true;
				reduceFileSizeOptions2.Convert8BitColor = ReduceImageFormat.JPEG;
				reduceFileSizeOptions2.ConvertFullColor = ReduceImageFormat.JPEG;
				reduceFileSizeOptions2.ConvertGrayscale = ReduceImageFormat.JPEG;
				reduceFileSizeOptions2.ConvertMonochrome = ReduceImageFormat.JPEG;
				break;
			}
			// All four image classes share the same maximum resolution, taken from
			// ImageResolution.
			reduceFileSizeOptions2.MaxFullColorDPI = settings.ImageResolution;
			reduceFileSizeOptions2.Max8BitColorDPI = settings.ImageResolution;
			reduceFileSizeOptions2.MaxGrayscaleDPI = settings.ImageResolution;
			reduceFileSizeOptions2.MaxMonochromeDPI = settings.ImageResolution;
			ReduceFileSizeData reduceFileSizeData = new ReduceFileSizeData(_doc, reduceFileSizeOptions2);
			// Init and Apply share the same initialized flag by reference and the same page index
			// 0.
			reduceFileSizeData.Init(ref initialized, pageIndex);
			reduceFileSizeData.Apply(ref initialized, pageIndex);
		}

		/// <summary>
		/// For each page, starts a color process and maps every collected color and the images onto
		/// a black-to-white interpolation, then runs the process.
		/// </summary>
		public void ConvertToGrayscale()
		{
			BBColor blackColor = BBColor.Black;
			BBColor whiteColor = BBColor.White;
			foreach (Page page in _doc.DocCatalog.Pages)
			{
				PDFCleanseColorProcess pDFCleanseColorProcess = page.ProcessColorBegin(-1);
				ColorInterpolation colorScale = new ColorInterpolation(blackColor, whiteColor);
				foreach (CleanseColorItem value in pDFCleanseColorProcess.ColorDictionary.Values)
				{
					value.SetColorScale(colorScale);
				}
				pDFCleanseColorProcess.SetColorScaleImage(colorScale, false);
				pDFCleanseColorProcess.RunProcess();
			}
		}

		/// <summary>
		/// Works like ConvertToGrayscale, except that each collected color goes through
		/// SetNewColorWhiteCheck with black's ARGB value. Images also get the scale with true
		/// instead of false as the second argument.
		/// </summary>
		public void ConvertToBlackAndWhite()
		{
			BBColor toBlackColor = BBColor.Black;
			BBColor toWhiteColor = BBColor.White;
			foreach (Page page in _doc.DocCatalog.Pages)
			{
				PDFCleanseColorProcess pDFCleanseColorProcess = page.ProcessColorBegin(-1);
				ColorInterpolation colorScale = new ColorInterpolation(toBlackColor, toWhiteColor);
				int blackArgb = toBlackColor.ToArgb();
				foreach (CleanseColorItem value in pDFCleanseColorProcess.ColorDictionary.Values)
				{
					value.SetNewColorWhiteCheck(blackArgb);
				}
				pDFCleanseColorProcess.SetColorScaleImage(colorScale, true);
				pDFCleanseColorProcess.RunProcess();
			}
		}

		/// <summary>
		/// Fits one page onto the paper size from pageSetup. It returns early when the paper width
		/// or height is zero, or when the media box already equals the oriented paper size.
		/// Orientation 0 arranges the paper so height ≥ width; other values make width ≥ height.
		/// The zoom is the smaller of the two paper-to-content ratios, with margins taken off the
		/// media box. The content is then centered by adding half the leftover space to the page
		/// offset, clamped at zero. For example, a 612×792 page on 595×842 paper with no margins
		/// gives a zoom of about 0.972 and offsets 0 and about 36.
		/// </summary>
		private void ResizePageAndScaleContent(Page page, APageSetup pageSetup, int orientation)
		{
			BBRectangleF mediaBox = page.MediaBox;
			BBRectangleF cropBox = page.CropBox;
			BBRectangleF trimBox = page.TrimBox;
			BBRectangleF bleedBox = page.BleedBox;
			BBRectangleF artBox = page.ArtBox;
			float zoom = 1f;
			BBPointF pageOffset = page.PageOffset;
			float paperWidth = (float)pageSetup.GetDouble("PaperWidth");
			float paperHeight = (float)pageSetup.GetDouble("PaperHeight");
			if (paperWidth == 0f || paperHeight == 0f)
			{
				return;
			}
			if (orientation == 0)
			{
				if (paperWidth > paperHeight)
				{
					float swap = paperWidth;
					paperWidth = paperHeight;
					paperHeight = swap;
				}
			}
			else if (paperHeight > paperWidth)
			{
				float swap = paperHeight;
				paperHeight = paperWidth;
				paperWidth = swap;
			}
			if (paperWidth == mediaBox.Width && paperHeight == mediaBox.Height)
			{
				return;
			}
			float widthRatio = paperWidth / (mediaBox.Width - (float)pageSetup.GetDouble("PaperMarginLeft") - (float)pageSetup.GetDouble("PaperMarginRight"));
			float heightRatio = paperHeight / (mediaBox.Height - (float)pageSetup.GetDouble("PaperMarginLeft") - (float)pageSetup.GetDouble("PaperMarginRight"));
			if (heightRatio < widthRatio)
			{
				zoom = heightRatio;
			}
			else
			{
				zoom = widthRatio;
			}
			pageOffset.X = Math.Max(0f, pageOffset.X + (paperWidth - mediaBox.Width * zoom) / 2f);
			pageOffset.Y = Math.Max(0f, pageOffset.Y + (paperHeight - mediaBox.Height * zoom) / 2f);
			mediaBox.Width = paperWidth;
			mediaBox.Height = paperHeight;
			// All five page boxes are reset to the new media box, so any earlier crop, trim, bleed
			// or art box is dropped.
			BBRectangleF artBox2 = (bleedBox = (trimBox = (cropBox = mediaBox)));
			artBox = artBox2;
			page.UpdatePageSetup(mediaBox, cropBox, trimBox, bleedBox, artBox, zoom, 0f, pageOffset, false);
		}

		public void FixRelativePathHyperlinks()
		{
			if (_doc == null || _doc.DocCatalog == null)
			{
				return;
			}
			foreach (Page page in _doc.DocCatalog.Pages)
			{
				page.Annotations.Load(true, true);
				foreach (Annotation annotation in page.Annotations)
				{
					if (annotation.TYPE != AnnotationTypeEnu.Link)
					{
						continue;
					}
					ActionURI actionURI = annotation.ActionClick as ActionURI;
					if (actionURI == null || actionURI.URI == null || WebUtil.IsUrl(actionURI.URI) || actionURI.URI.StartsWith("file://"))
					{
						continue;
					}
					actionURI.Edit(actionURI.URI.Replace("%20", " "));
				}
			}
		}

		/// <summary>
		/// Deletes every link annotation on every page. The annotations are copied with ToList
		/// first so that deleting does not disturb the loop.
		/// </summary>
		public void ClearHyperlinks()
		{
			if (_doc == null || _doc.DocCatalog == null)
			{
				return;
			}
			foreach (Page page in _doc.DocCatalog.Pages)
			{
				page.Annotations.Load(true, true);
				foreach (Annotation item in page.Annotations.ToList())
				{
					if (item.TYPE == AnnotationTypeEnu.Link)
					{
						page.Annotations.Delete(item);
					}
				}
			}
		}

		/// <summary>
		/// Cleans outline titles from the first top-level item down through every level. It does
		/// nothing without an open document or an outline.
		/// </summary>
		public void FixOutlineTitles()
		{
			if (_doc != null && _doc.DocCatalog != null && _doc.DocCatalog.Outline != null)
			{
				OutlineItem outline = _doc.DocCatalog.Outline.First;
				CleanOutlineTitles(outline);
			}
		}

		/// <summary>
		/// Walks siblings in a loop and children by recursion, so only nesting depth uses stack.
		/// Carriage returns, line feeds, form feeds and vertical tabs are removed and tabs become
		/// spaces, so "A\tB\r\n" becomes "A B".
		/// </summary>
		private void CleanOutlineTitles(OutlineItem outline)
		{
			for (; outline != null; outline = outline.Next)
			{
				CleanOutlineTitles(outline.First);
				string title = outline.Title;
				title = title.Replace("\r", "");
				title = title.Replace("\n", "");
				title = title.Replace("\f", "");
				title = title.Replace("\t", " ");
				title = title.Replace("\v", "");
				outline.Title = title;
			}
		}

		/// <summary>
		/// Adds the links under a top-level outline item titled outlineText. It reuses the first
		/// existing item with exactly that title or appends a new one, and it creates an outline
		/// when the document has none. Each pair is (title, target). A target that resolves to a
		/// page of this document gets a go-to action for that page. Any other target gets a URI
		/// action holding the target text, and that bookmark is colored blue. A null or empty list
		/// does nothing.
		/// </summary>
		public void AddHyperlinksAsBookmarks(List<Tuple<string, string>> links, string outlineText)
		{
			if (links == null || links.Count == 0)
			{
				return;
			}
			Outline outline = _doc.DocCatalog.Outline;
			if (outline == null)
			{
				outline = _doc.DocCatalog.CreateOutline();
			}
			OutlineItem outlineItem = null;
			OutlineItem outlineItem2 = outline.First;
			for (; outlineItem2 != null; outlineItem2 = outlineItem2.Next)
			{
				if (outlineItem2.Title == outlineText)
				{
					outlineItem = outlineItem2;
					break;
				}
			}
			if (outlineItem == null)
			{
				outlineItem = outline.AddChild(outlineText, null);
			}
			foreach (Tuple<string, string> link in links)
			{
				Page page = Util.GetPdfPageFromPseudoLink(link.Item2, _doc);
				if (page != null)
				{
					AAction aAction = AAction.CreateAction(_doc, AAction.ActionTypeEnu.Goto);
					((ActionGoTo)aAction).EditXYZ(page);
					outlineItem.AddChild(link.Item1, aAction);
					continue;
				}
				AAction aAction2 = AAction.CreateAction(_doc, AAction.ActionTypeEnu.URI);
				((ActionURI)aAction2).Edit(link.Item2);
				outlineItem2 = outlineItem.AddChild(link.Item1, aAction2);
				// Blue's signed ARGB value is reinterpreted as unsigned to build the library
				// color.
				int argb = Color.Blue.ToArgb();
				outlineItem2.Color = new BBColor((uint)argb);
			}
		}

		/// <summary>
		/// Saves and closes the document, then runs a PDF/A-1b conversion pass when that version is
		/// requested. Each version value selects the Publish save type. It does nothing when no
		/// document is open.
		/// </summary>
		public void Close(Mirilix.DistilleryMS.PDFVersion version)
		{
			try
			{
				if (_docs == null || _doc == null)
				{
					return;
				}
				Document.SaveTypeEnum saveType;
				switch (version)
				{
				default:
					saveType = Document.SaveTypeEnum.Publish;
					break;
				case Mirilix.DistilleryMS.PDFVersion.v1_4:
					saveType = Document.SaveTypeEnum.Publish;
					break;
				case Mirilix.DistilleryMS.PDFVersion.vA_1b:
					saveType = Document.SaveTypeEnum.Publish;
					break;
				}
				// The inner finally releases the document through its collection even when saving
				// throws. The outer finally clears both references in every case, including the
				// early return.
				try
				{
					_doc.Save(saveType, -1);
				}
				finally
				{
					_docs.Close(_doc);
				}
				// For PDF/A-1b the saved file is loaded with Aspose.Pdf and converted with
				// ConvertErrorAction.Delete. A failed conversion throws DistilleryException with
				// CannotCreatePDFA after the document has been closed. A file found on disk is
				// saved back by path; otherwise it is opened through the file source factory and
				// saved to that stream.
				if (version == Mirilix.DistilleryMS.PDFVersion.vA_1b)
				{
					string fullFileName = _doc.FullFileName;
					if (File.Exists(fullFileName))
					{
						Aspose.Pdf.Document document = new Aspose.Pdf.Document(fullFileName);
						MemoryStream stream = new MemoryStream();
						if (!document.Convert(stream, Aspose.Pdf.PdfFormat.PDF_A_1B, Aspose.Pdf.ConvertErrorAction.Delete))
						{
							throw new DistilleryException(DistilleryResult.CannotCreatePDFA);
						}
						document.Save(fullFileName);
						return;
					}
					using (Stream stream2 = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(fullFileName)?.OpenFile(BBFileMode.Open))
					if (stream2 != null)
					{
						Aspose.Pdf.Document document2 = new Aspose.Pdf.Document(stream2);
						MemoryStream stream3 = new MemoryStream();
						if (!document2.Convert(stream3, Aspose.Pdf.PdfFormat.PDF_A_1B, Aspose.Pdf.ConvertErrorAction.Delete))
						{
							throw new DistilleryException(DistilleryResult.CannotCreatePDFA);
						}
						document2.Save(stream2);
					}
				}
			}
			finally
			{
				_docs = null;
				_doc = null;
			}
		}
	}
}
