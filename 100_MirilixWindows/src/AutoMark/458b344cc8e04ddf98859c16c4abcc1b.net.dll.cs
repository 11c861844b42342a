/*
 * Extracts text from rectangular page regions for auto-marking. Each region is read first from the
 * page's PDF text layer, and only when that yields nothing is it rendered to a black-and-white
 * TIFF and sent to OCR. RegionManager keeps a committed region list and a temporary list that is
 * edited while the selection dialog is open. Region rectangles are mapped onto the current page by
 * NormalizePageRotation. Around extraction, the protect callback receives the page first and null
 * afterwards. Template strings that contain region display names are resolved by putting each
 * region's text in place of its name and then unescaping brackets and backslashes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Admin;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.VisualSearch.Image;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.XFA;
using Mirilix.FeatureFlags.Core;
using Mirilix.Windows.Dialogs.PagesManagement.AutoMark;
using ZenneTra;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Tags;
using DradeZa.Util;
using Mirilix.Studio.API;
using Mirilix.Studio.API.Client;
using Mirilix.Framework;

namespace Mirilix.Windows.AutoMark
{
	using Redline = Mirilix.Framework.Redline;

	public class AutomarkUtil
	{
		public class RegionManager
		{
			/// <summary>
			/// Prefix that IsTempSelectionValid looks for after "[" to find placeholders that match
			/// no temporary region.
			/// </summary>
			public readonly string REGION = CoreLoc.Translated.StrRegion;

			/// <summary>
			/// Called with the page before extraction starts and with null in the finally blocks,
			/// so it is always reset even when extraction throws.
			/// </summary>
			private Action<Page> _protectTextPage;

			/// <summary>
			/// Template entered in the dialog; the region display names inside it act as
			/// placeholders for extracted text.
			/// </summary>
			private string m_sRegionSelection;

			/// <summary>
			/// Committed regions used by EvaluateRegionString(Page); its first item supplies the
			/// source page size.
			/// </summary>
			private List<AutoMarkRegionItem> m_oSelectedRegions;

			/// <summary>
			/// Working copy edited while the dialog is open; AddRegion numbers new items from its
			/// count.
			/// </summary>
			private List<AutoMarkRegionItem> m_oTempRegions;

			private OcrProcess _ocrProcess;

			/// <summary>
			/// Both are needed because EvaluateRegionString(Page) indexes the first committed
			/// region.
			/// </summary>
			public bool IsValid => !string.IsNullOrEmpty(m_sRegionSelection) && m_oSelectedRegions.Count > 0;

			private OcrProcess OcrProcess => _ocrProcess;

			public bool IsEmpty => m_oSelectedRegions.Count == 0 && m_oTempRegions.Count == 0;

			public RegionManager(Action<Page> protectTextPage)
			{
				_protectTextPage = protectTextPage;
				m_sRegionSelection = null;
				m_oSelectedRegions = new List<AutoMarkRegionItem>();
				m_oTempRegions = new List<AutoMarkRegionItem>();
				_ocrProcess = new OcrProcess();
				_ocrProcess.FinereaderOCRConfig = new FinereaderOCRConfig();
				// The OCR configuration is read from the registry once, at construction, and
				// reused by every recognition call.
				_ocrProcess.FinereaderOCRConfig.LoadFromRegistry();
			}

			/// <summary>
			/// Returns true on OK after committing the dialog's template and regions; on any other
			/// result the edits are discarded and the committed state is kept.
			/// </summary>
			public bool GetRegions()
			{
				DialogAutoMarkRegionSelection dialogAutoMarkRegionSelection = new DialogAutoMarkRegionSelection(this);
				if (m_oSelectedRegions.Count > 0)
				{
					// Seeding the temporary list lets the dialog start from the current regions,
					// so numbering by count continues after them.
					m_oTempRegions.AddRange((IEnumerable<AutoMarkRegionItem>)m_oSelectedRegions);
				}
				if (!string.IsNullOrEmpty(m_sRegionSelection))
				{
					dialogAutoMarkRegionSelection.SetSelectionText(m_sRegionSelection);
				}
				DialogResult dialogResult = ((Form)dialogAutoMarkRegionSelection).ShowDialog();
				if (dialogResult == DialogResult.OK)
				{
					m_sRegionSelection = dialogAutoMarkRegionSelection.SelectionText;
					// Committed regions are replaced only when the temporary list is non-empty; an
					// OK with an empty temporary list keeps the previous committed regions.
					if (m_oTempRegions.Count > 0)
					{
						m_oSelectedRegions.Clear();
						m_oSelectedRegions.AddRange((IEnumerable<AutoMarkRegionItem>)m_oTempRegions);
						m_oTempRegions.Clear();
					}
					return true;
				}
				m_oTempRegions.Clear();
				return false;
			}

			public string EvaluateRegionString(Page pCurrentPage)
			{
				// Requires at least one committed region (see IsValid). The first region's page
				// size is taken as the source size for every region.
				return EvaluateRegionString(m_sRegionSelection, m_oSelectedRegions, new BBSizeF(m_oSelectedRegions[0].RegionPage.Width, m_oSelectedRegions[0].RegionPage.Height), pCurrentPage);
			}

			public string EvaluateTempRegionString(string pRegionString)
			{
				if (m_oTempRegions.Count > 0)
				{
					// Preview path: cached sample text is preferred, and the first region's own
					// page is passed as the current page.
					return EvaluateRegionString(pRegionString, m_oTempRegions, new BBSizeF(m_oTempRegions[0].RegionPage.Width, m_oTempRegions[0].RegionPage.Height), m_oTempRegions[0].RegionPage, true);
				}
				// Empty size and null page make NormalizePageRotation return each rectangle
				// unchanged.
				return EvaluateRegionString(pRegionString, m_oTempRegions, BBSizeF.Empty, null, true);
			}

			private List<RegionProcessingOutput> ProcessRectangles(List<TagRegion> regions, Page currentPage)
			{
				try
				{
					_protectTextPage(currentPage);
					// Each rectangle is normalized from its own source page size, unlike
					// EvaluateRegionString, which uses a single size for all regions.
					return regions.Select((TagRegion rgn) => ProcessRegionForAutomark(currentPage, NormalizePageRotation(rgn.Rect, rgn.SourcePageSz, currentPage))).ToList();
				}
				finally
				{
					_protectTextPage(null);
				}
			}

			public string EvaluateRectangle(BBRectangleF rect, Page currentPage)
			{
				return EvaluateTagRegion(new TagRegion(rect, currentPage), currentPage);
			}

			public string EvaluateTagRegion(TagRegion rgn, Page currentPage)
			{
				List<AutomarkOutput> source = EvaluateTagRegions(new List<TagRegion> { rgn }, currentPage);
				if (source == null || !source.Any())
				{
					return string.Empty;
				}
				return source[0].Text;
			}

			/// <summary>
			/// Text-layer results are used as is. Only regions that fell back to images are sent to
			/// OCR, and their images are deleted afterwards. Regions with neither text nor an image
			/// file are dropped, so the output can be shorter than the input.
			/// </summary>
			internal List<AutomarkOutput> EvaluateTagRegions(List<TagRegion> rectangles, Page page)
			{
				List<RegionProcessingOutput> source = ProcessRectangles(rectangles, page);
				Dictionary<string, string> dictImgFilesToText = OcrProcess.RunRecognitionAndExtractText(source.Where((RegionProcessingOutput rpo) => !rpo.IsEmpty() && !rpo.HasText).Select((RegionProcessingOutput rpo) => rpo.ImageFile).ToList(), false);
				if (dictImgFilesToText != null && dictImgFilesToText.Any())
				{
					DeleteTempImageFiles(dictImgFilesToText.Keys);
				}
				// A region whose image produced no OCR result is skipped before the dictionary
				// lookup, since every image sent for recognition is looked up by its file name.
				return source.Where((RegionProcessingOutput rpo) => !rpo.IsEmpty() && (rpo.HasText || dictImgFilesToText == null || dictImgFilesToText.ContainsKey(rpo.ImageFile))).Select((RegionProcessingOutput rpo) => (!rpo.HasText && dictImgFilesToText != null) ? new AutomarkOutput(dictImgFilesToText[rpo.ImageFile], ocr: true) : new AutomarkOutput(rpo.Text, ocr: false)).ToList();
			}

			/// <summary>
			/// A region is used when its display name appears anywhere in regionString. Text-layer
			/// text is trimmed, and each CRLF, CR or LF becomes a single space, so "A\r\nB" becomes
			/// "A B". It is also cached as the region's SampleText.
			/// </summary>
			public string EvaluateRegionString(string regionString, List<AutoMarkRegionItem> regions, BBSizeF szSourcePage, Page currentPage, bool useSampleText = false)
			{
				Dictionary<string, string> dictItemToText = new Dictionary<string, string>();
				Dictionary<string, string> dictItemToImageToOcr = new Dictionary<string, string>();
				try
				{
					_protectTextPage(currentPage);
					List<AutoMarkRegionItem> source = regions.Where((AutoMarkRegionItem rgn) => regionString.Contains(rgn.DisplayName)).ToList();
					source.ForEach(delegate(AutoMarkRegionItem rgn)
					{
						RegionProcessingOutput regionProcessingOutput = ((rgn.HasSampleText && useSampleText) ? new RegionProcessingOutput(isText: true, rgn.SampleText) : ProcessRegionForAutomark(currentPage, NormalizePageRotation(rgn.Rect, szSourcePage, currentPage)));
						if (regionProcessingOutput.HasText)
						{
							regionProcessingOutput.Text = regionProcessingOutput.Text.Trim();
							regionProcessingOutput.Text = Regex.Replace(regionProcessingOutput.Text, "\\r\\n?|\\n", " ");
							dictItemToText[rgn.DisplayName] = regionProcessingOutput.Text;
							rgn.SampleText = regionProcessingOutput.Text;
						}
						else
						{
							dictItemToImageToOcr[rgn.DisplayName] = regionProcessingOutput.ImageFile;
						}
					});
				}
				finally
				{
					_protectTextPage(null);
				}
				// OCR results are keyed by display name and merged with the text-layer results
				// before substitution.
				if (dictItemToImageToOcr.Count() > 0)
				{
					Dictionary<string, string> dictionary = PerformOcrOnAutormarkRegions(dictItemToImageToOcr);
					if (dictionary != null && dictionary.Count() > 0)
					{
						UpdateRegionSampleText(regions, dictionary);
						dictItemToText = dictItemToText.Union(dictionary).ToDictionary((KeyValuePair<string, string> kvp) => kvp.Key, (KeyValuePair<string, string> kvp) => kvp.Value);
					}
				}
				// Names are replaced in dictionary order, then the escapes are undone. For
				// example, if region D reads A101, the template D-\[1\] becomes A101-[1].
				StringBuilder stringBuilder = new StringBuilder(regionString);
				foreach (KeyValuePair<string, string> item in dictItemToText)
				{
					stringBuilder.Replace(item.Key, item.Value);
				}
				stringBuilder.Replace("\\[", "[").Replace("\\]", "]").Replace("\\\\", "\\");
				// Every image made for this call is removed here, whether or not OCR returned text
				// for it.
				DeleteTempImageFiles(dictItemToImageToOcr.Values);
				return stringBuilder.ToString();
			}

			public static void DeleteTempImageFiles(IEnumerable<string> files)
			{
				// With this preference set, the images stay in the temp folder for inspection.
				if (APreferences.Keg.AutoMarkOCRKeepTempFiles)
				{
					return;
				}
				foreach (string file in files)
				{
					if (System.IO.File.Exists(file))
					{
						System.IO.File.Delete(file);
					}
				}
			}

			/// <summary>
			/// Only fills regions that have no sample text yet, whereas the text-layer path in
			/// EvaluateRegionString always overwrites it.
			/// </summary>
			private static void UpdateRegionSampleText(List<AutoMarkRegionItem> regions, Dictionary<string, string> keyToExtractedText)
			{
				foreach (AutoMarkRegionItem region in regions)
				{
					if (!region.HasSampleText && keyToExtractedText.ContainsKey(region.DisplayName))
					{
						region.SampleText = keyToExtractedText[region.DisplayName];
					}
				}
			}

			private Dictionary<string, string> PerformOcrOnAutormarkRegions(Dictionary<string, string> dictItemToImageToOcr)
			{
				List<string> list = dictItemToImageToOcr.Values.ToList();
				Dictionary<string, string> dictionary = OcrProcess.RunRecognitionAndExtractText(list, true);
				if (dictionary == null || dictionary.Count() == 0)
				{
					return new Dictionary<string, string>();
				}
				// Maps display name to image path to OCR text. Names whose image path is null or
				// that got no OCR result are left out.
				return dictItemToImageToOcr.Keys.Where((string item) => dictItemToImageToOcr[item] != null && dictionary.ContainsKey(dictItemToImageToOcr[item])).ToDictionary((string item) => item, (string item) => dictionary[dictItemToImageToOcr[item]]);
			}

			private static RegionProcessingOutput ProcessRegionForAutomark(Page page, BBRectangleF rectRgn)
			{
				string text = ExtractPdfTextFromRegion(page, rectRgn);
				if (string.IsNullOrEmpty(text))
				{
					// A null path from a failed render makes the output IsEmpty, so
					// EvaluateTagRegions drops it.
					return new RegionProcessingOutput(false, CreateRegionImageForOcr(page, rectRgn));
				}
				return new RegionProcessingOutput(true, text);
			}

			/// <summary>
			/// Renders at 300 dpi, a scale of 300/72 ≈ 4.167, so a 72×36 pt region gives a 300×150
			/// pixel bitmap. The rectangle is made relative to the crop box, and width and height
			/// are swapped for 90 and 270 degree rotations. The per-rotation translation moves the
			/// region to the bitmap origin. The TIFF is written only when rendering reports
			/// success. Any exception is logged and yields null.
			/// </summary>
			private static string CreateRegionImageForOcr(Page page, BBRectangleF rectRgn)
			{
				float sourceX;
				float scale;
				float sourceY;
				float rectHeight;
				float rectWidth;
				bool success;
				Bitmap bitmap = null;
				try
				{
					sourceX = rectRgn.X;
					sourceY = rectRgn.Y;
					rectWidth = rectRgn.Width;
					rectHeight = rectRgn.Height;
					float dpi = 300f;
					scale = dpi / 72f;
					BBPointF location = page.CropBox.Location;
					sourceX -= location.X;
					sourceY -= location.Y;
					int rotation = page.Rotate % 360;
					if (rotation == 90 || rotation == 270)
					{
						float swap = rectWidth;
						rectWidth = rectHeight;
						rectHeight = swap;
					}
					success = false;
					bitmap = new Bitmap((int)(rectWidth * scale), (int)(rectHeight * scale), PixelFormat.Format32bppArgb);
					bitmap.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), delegate(APDFGraphics graphics)
					{
						graphics.Clear(BBColor.White);
						switch (page.Rotate % 360)
						{
						case 0:
							graphics.TranslateTransform(-sourceX * scale, (sourceY + rectHeight - page.Height) * scale);
							break;
						case 90:
							graphics.TranslateTransform(-sourceY * scale, -sourceX * scale);
							break;
						case 180:
							graphics.TranslateTransform((sourceX + rectWidth - page.Width) * scale, -sourceY * scale);
							break;
						case 270:
							graphics.TranslateTransform((sourceY + rectWidth - page.Width) * scale, (sourceX + rectHeight - page.Height) * scale);
							break;
						}
						graphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
						graphics.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
						graphics.PixelOffsetMode = PDFPixelOffsetMode.Half;
						// Annotations are left out so that only page content is recognized.
						DrawParams drawParams = new DrawParams
						{
							DrawAnnotations = false
						};
						RenderServiceRequest request = new RenderServiceRequest(page)
						{
							Graphics = graphics,
							Scale = scale,
							DrawParams = drawParams
						};
						success = Revu.Application.RenderService.ProcessRenderRequest(request).DrawResult == DrawResult.Success;
					});
					string text = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tiff");
					if (success)
					{
						using (var greyBitmap = new ImageGrey(DarkenAndGrayImage(bitmap)).Image2Bitmap())
						{
							greyBitmap.Save(text, ImageFormat.Tiff);
						}
					}
					return text;
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
					return null;
				}
				finally
				{
					// The page is unloaded and the bitmap disposed on every path, including
					// failure.
					page.UnloadPage(false);
					bitmap?.Dispose();
				}
			}

			/// <summary>
			/// First keeps text commands visible in the rectangle, then keeps characters whose
			/// centre, mapped through the text render matrix, lies in the region. Text data is
			/// unloaded afterwards only if it was not already loaded, so the page's load state is
			/// left as found. Returns null when the page has no text data.
			/// </summary>
			private static string ExtractPdfTextFromRegion(Page page, BBRectangleF rectRgn)
			{
				bool isTextLoaded = page.IsTextLoaded;
				PDFTextData textData = page.TextData;
				if ((object)textData == null)
				{
					return null;
				}
				string text;
				using (Region region = new Region(rectRgn.ToGDI()))
				{
					text = textData.GetText((APDFTextCommand pCommand) => pCommand.IsVisible(rectRgn), delegate(PDFTextChar pChar)
					{
						BBPointF[] points = new BBPointF[1] { pChar.CenterLocation };
						GraphicUtil.TransformPoints(pChar.TextCommand.TextRenderMatrix, points);
						return region.IsVisible(points[0].ToGDI());
					}, true);
					if (!isTextLoaded)
					{
						page.UnloadText();
					}
				}
				return text;
			}

			/// <summary>
			/// Each CR, LF or CRLF becomes one space: "a\r\nb" gives "a b" because an LF right
			/// after a CR is skipped, while "a\n\nb" gives "a  b". Null gives an empty string.
			/// </summary>
			private static string StripEndOfLineCharacters(string str)
			{
				StringBuilder stringBuilder = new StringBuilder();
				if (str == null)
				{
					return string.Empty;
				}
				char? previousChar = null;
				for (int i = 0; i < str.Length; i++)
				{
					char currentChar = str[i];
					if (currentChar != '\n')
					{
						if (currentChar != '\r')
						{
							stringBuilder.Append(currentChar);
						}
						else
						{
							stringBuilder.Append(' ');
						}
					}
					else if (!previousChar.HasValue || previousChar.Value != '\r')
					{
						stringBuilder.Append(' ');
					}
					previousChar = currentChar;
				}
				return stringBuilder.ToString();
			}

			/// <summary>
			/// Maps a rectangle from a source page size onto pPage's rotation. For example, at 0
			/// degrees with source height 792 and page height 842, a rectangle at y=50 moves to
			/// y=100. At 90 degrees with source height 792, the rectangle (100,50,200,20) becomes
			/// (722,100,20,200). The page offset is added last.
			/// </summary>
			private static BBRectangleF NormalizePageRotation(BBRectangleF pRectangle, BBSizeF szSourcePage, Page pPage)
			{
				if (szSourcePage.IsEmpty || pPage == null)
				{
					return pRectangle;
				}
				BBSizeF size = pRectangle.Size;
				BBPointF location;
				switch (pPage.Rotate % 360)
				{
				case 90:
					location = new BBPointF(szSourcePage.Height - pRectangle.Y - size.Height, pRectangle.X);
					size = new BBSizeF(pRectangle.Height, pRectangle.Width);
					break;
				case 270:
					location = new BBPointF(pRectangle.Y + (pPage.Height - szSourcePage.Height), pPage.Width - pRectangle.X - size.Width);
					size = new BBSizeF(pRectangle.Height, pRectangle.Width);
					break;
				case 180:
					location = new BBPointF(szSourcePage.Width - pRectangle.X + (pPage.Width - szSourcePage.Width) - size.Width, szSourcePage.Height - pRectangle.Y - size.Height);
					break;
				default:
					location = new BBPointF(pRectangle.X, pRectangle.Y + (pPage.Height - szSourcePage.Height));
					break;
				}
				location = pPage.AddPageOffset(location);
				return new BBRectangleF(location, size);
			}

			/// <summary>
			/// Lets the user draw a rectangle and returns its text, or null when no rectangle is
			/// chosen.
			/// </summary>
			public string GetRectAndExtract(out Page page, out BBRectangleF rect)
			{
				if (Revu.Application.GetRectangle(out page, out rect, false, -1))
				{
					return EvaluateRectangle(rect, page);
				}
				return null;
			}

			/// <summary>
			/// Returns false with an empty error when no rectangle is chosen, and false with a
			/// message when the new item fails its own validity check.
			/// </summary>
			public bool AddRegion(out string pRegionText, out string pErrorMsg)
			{
				pRegionText = string.Empty;
				pErrorMsg = string.Empty;
				if (Revu.Application.GetRectangle(out var pPage, out var pRect, false, -1))
				{
					AutoMarkRegionItem autoMarkRegionItem = new AutoMarkRegionItem(m_oTempRegions.Count + 1, pPage, pRect);
					if (!autoMarkRegionItem.IsValid())
					{
						pErrorMsg = CoreLoc.Translated.ErrStrPleaseChooseRectangleWithText;
						return false;
					}
					m_oTempRegions.Add(autoMarkRegionItem);
					pRegionText = autoMarkRegionItem.DisplayName;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Removes every temporary display name and each escape sequence. Any "[" followed by
			/// the region word that is left then refers to an undefined region, and any other
			/// leftover bracket or backslash is an invalid character.
			/// </summary>
			public bool IsTempSelectionValid(string pSelectionString, out string pErrorMsg)
			{
				pErrorMsg = string.Empty;
				foreach (AutoMarkRegionItem tempRegion in m_oTempRegions)
				{
					if (pSelectionString.Contains(tempRegion.DisplayName))
					{
						pSelectionString = pSelectionString.Replace(tempRegion.DisplayName, "");
					}
				}
				pSelectionString = pSelectionString.Replace("\\[", "").Replace("\\]", "").Replace("\\\\", "");
				if (pSelectionString.Contains("[" + REGION))
				{
					pErrorMsg = CoreLoc.Translated.ErrStrAutoMarkUndefinedRegion;
					return false;
				}
				if (pSelectionString.Contains("[") || pSelectionString.Contains("]") || pSelectionString.Contains("\\"))
				{
					pErrorMsg = CoreLoc.Translated.ErrStrAutoMarkInvalidCharacters;
					return false;
				}
				return true;
			}

			public List<string> GetPdfContentText(List<TagRegion> regions, Page currentPage)
			{
				try
				{
					_protectTextPage(currentPage);
					// Text layer only, with no OCR. Empty results are dropped, so indices need not
					// line up with the input regions.
					return regions.Select((TagRegion rgn) => ExtractPdfTextFromRegion(currentPage, NormalizePageRotation(rgn.Rect, rgn.SourcePageSz, currentPage))).Where((string str) => !string.IsNullOrEmpty(str)).ToList();
				}
				finally
				{
					_protectTextPage(null);
				}
			}

			public static string CreateRegionImageForOcr(Page page, TagRegion rectRgn)
			{
				return CreateRegionImageForOcr(page, NormalizePageRotation(rectRgn.Rect, rectRgn.SourcePageSz, page));
			}

			public static string ExtractPdfTextFromRegion(Page page, BBRectangleF rectRgn, BBSizeF szSourcePage)
			{
				return ExtractPdfTextFromRegion(page, NormalizePageRotation(rectRgn, szSourcePage, page));
			}

			/// <summary>
			/// Returns null unless OCR produced an entry for this exact file path.
			/// </summary>
			public string RunRecognitionAndExtractText(string imgFile)
			{
				Dictionary<string, string> dictionary = OcrProcess.RunRecognitionAndExtractText(new List<string> { imgFile }, false);
				if (dictionary == null || !dictionary.Any() || !dictionary.ContainsKey(imgFile))
				{
					return null;
				}
				return dictionary[imgFile];
			}

			/// <summary>
			/// Holds either text or an image path, as chosen by HasText; IsEmpty checks only the
			/// field that applies.
			/// </summary>
			private class RegionProcessingOutput
			{
				public bool HasText;

				public string Text;

				public string ImageFile;

				public RegionProcessingOutput(bool isText, string val)
				{
					HasText = isText;
					if (isText)
					{
						Text = val;
					}
					else
					{
						ImageFile = val;
					}
				}

				public bool IsEmpty()
				{
					if (HasText)
					{
						return string.IsNullOrEmpty(Text);
					}
					return string.IsNullOrEmpty(ImageFile);
				}
			}
		}

		/// <summary>
		/// Locks the bitmap as 24bpp and thresholds each pixel. A pixel whose smallest channel
		/// exceeds 220 becomes 255 and any other becomes 0, so (240,235,225) turns white and
		/// (230,230,200) turns black. Rows are found by stride because of padding, and the result
		/// is indexed [x, y].
		/// </summary>
		private static unsafe byte[,] DarkenAndGrayImage(Bitmap pBitmap)
		{
			int width = pBitmap.Width;
			int height = pBitmap.Height;
			BitmapData bitmapData = pBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			byte[,] result = new byte[width, height];
			for (int i = 0; i < height; i++)
			{
				byte* pixel = (byte*)(void*)bitmapData.Scan0 + i * bitmapData.Stride;
				for (int j = 0; j < width; j++)
				{
					byte red = pixel[2];
					byte green = pixel[1];
					byte blue = pixel[0];
					if (Math.Min(Math.Min(red, green), blue) > 220)
					{
						result[j, i] = byte.MaxValue;
					}
					else
					{
						result[j, i] = 0;
					}
					pixel += 3;
				}
			}
			pBitmap.UnlockBits(bitmapData);
			return result;
		}

		public static string GetTextFromRectangle(Page pSourcePage, Page pPage, BBRectangleF pRect)
		{
			// The source page's size is used as the frame that pRect was taken in.
			return RegionManager.ExtractPdfTextFromRegion(pPage, pRect, new BBSizeF(pSourcePage.Width, pSourcePage.Height));
		}

		public static string StripLineBreaks(string txt)
		{
			// Only the exact Environment.NewLine sequence is replaced; StripEndOfLineCharacters
			// also handles lone CR and LF.
			return txt.Replace(Environment.NewLine, " ");
		}
	}
}
