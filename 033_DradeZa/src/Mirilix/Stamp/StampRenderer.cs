/*
 * Renders a laid-out WPF stamp control into a PDF content stream on a form object, flipping WPF's
 * top-down coordinates into PDF's bottom-up space by subtracting from the stamp height. Render
 * lays out the control, clips to the stamp bounds and fills the background. It then walks the
 * items, with the ones that are not hit-test visible first, and emits an opacity graphics state
 * whenever the opacity changes. Each element type is handed to a Drawer overload as a path-tracing
 * handler plus an optional content handler. Drawer applies rotation about the element's center, a
 * gradient or solid fill, an optional clip, the content and the border, all inside a Push/Pop
 * pair. End shuts down the current thread's dispatcher, but only once Render has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Drawing.Drawing2D;

using Ink = System.Windows.Ink;
using Color = System.Drawing.Color;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Size = System.Windows.Size;
using LinearGradientBrush = System.Windows.Media.LinearGradientBrush;

using DradeZa;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.Stamp
{
	/// <summary>
	/// Draws a StampControl instance to a content stream
	/// </summary>
	public static class StampRenderer
	{
		/// <summary>
		/// Set by Render after layout; End only shuts the dispatcher down when this is true, so
		/// calling End before any render does nothing.
		/// </summary>
		static bool mRanOnce = false;

		static StampRenderer()
		{
			StampRenderer.mRanOnce = false;
		}

		/// <summary>
		/// Call to kill the fake message loop so that the thread
		/// may continue outside of the Draw loop.
		/// </summary>
		internal static void End()
		{
			// InvokeShutdown stops the dispatcher of the calling thread, the one the WPF layout
			// ran on; any exception it throws is ignored.
			if (StampRenderer.mRanOnce)
			{
				try
				{
					System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeShutdown();
				}
				catch { }
			}
		}

		/// <summary>
		/// Renders a Stamp control to a PDFContentBuilder.
		/// </summary>
		internal static void Render(StampControl pStamp, DradeZa.Document pDoc, DradeZa.FormObject pFormObject, DradeZa.PDFGraphics.PDFContentBuilder pPCB, string pFileName, string pPathName)
		{
			// The stamp's pixel size is used directly as PDF units. Measure, Arrange and
			// UpdateLayout run first so that each element's ActualWidth and ActualHeight, which
			// the path branch reads, are computed.
			Size pSize = new Size(pStamp.StampProperties.WidthInPixels, pStamp.StampProperties.HeightInPixels);

			pStamp.Measure(pSize);
			pStamp.Arrange(new Rect(pSize));
			pStamp.UpdateLayout();

			StampRenderer.mRanOnce = true;

			//Setup general stuff
			pPCB.Rectangle(0.0f, 0.0f, (float)pSize.Width, (float)pSize.Height);
			// Everything drawn afterwards is clipped to the stamp bounds; the no-op ends the path
			// without painting it, which PDF requires before the clip takes effect.
			pPCB.Clip();
			pPCB.Noop();

			System.Drawing.Color pBkgColor = StampControl.ConvertColor(pStamp.StampProperties.BackgroundBrush);
			// A transparent background emits no fill at all.
			if (!Annotation.IsColorTransparent(pBkgColor))
			{
				pPCB.SetFillRGB(pBkgColor);
				pPCB.Rectangle(0.0f, 0.0f, (float)pSize.Width, (float)pSize.Height);
				pPCB.Fill();
			}

			// Holds the opacity last put into the graphics state. Starting at 1.0 means fully
			// opaque elements emit no state change until one element differs, and a state once set
			// stays in force for the following elements until the opacity changes again.
			double nPrevOpacity = 1.0;

			// Fonts embedded for this stamp, keyed by style+weight+family. The cache is shared by
			// every text box, so a repeated style is embedded once; the text handler fills it
			// right after embedding.
			Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem> usedFonts = new Dictionary<string, DradeZa.Fonts.Cache.FontItem.AFontItem>();

			{ //Setup Clock wise cascades
				List<Mirilix.Stamp.StampElements.StampElementData> pPriorityStampElements = new List<Mirilix.Stamp.StampElements.StampElementData>();
				List<Mirilix.Stamp.StampElements.StampElementData> pStampElements = new List<Mirilix.Stamp.StampElements.StampElementData>();

				// Elements that are not hit-test visible go to the front of the list and are drawn
				// first, so they sit beneath the others; the order within each group is kept.
				foreach (object pObj in pStamp.Items)
				{
					if (!((Mirilix.Stamp.StampElements.StampElementData)pObj).IsHitTestVisible)
						pPriorityStampElements.Add(((Mirilix.Stamp.StampElements.StampElementData)pObj));
					else
						pStampElements.Add(((Mirilix.Stamp.StampElements.StampElementData)pObj));
				}

				pPriorityStampElements.AddRange(pStampElements);

				#region locals
				// The handlers below capture this variable. They run inside Drawer during the same
				// iteration, so they see the current element's rectangle.
				RectangleF rect;
				#endregion locals

				#region Read Elements, Draw them to the PDF
				for (int i = 0; i < pPriorityStampElements.Count; i++)
				{
					#region Variable resets
					Mirilix.Handler pBH_f;
					Mirilix.Handler pBH_p;
					Mirilix.Handler pBH_i;
					Mirilix.Handler pBH_t;

					pBH_f = null;
					pBH_p = null;
					pBH_i = null;
					pBH_t = null;
					#endregion Variable resets
					Mirilix.Stamp.StampElements.StampElementData pElementData = pPriorityStampElements[i];

					// Graphics state resources are named by element index, so the third element
					// gives BBXGS_2. If the form already holds that dictionary, it is reused and
					// its resolved object is tracked by the document; otherwise a new one is
					// stored. The same alpha is then set for fill and stroke before the state is
					// selected.
					if (pElementData.Opacity != nPrevOpacity)
					{
						#region locals
						float fAlpha = (float)pElementData.Opacity;
						DradeZa.PDFGraphics.PDFExtendedGraphicsState pDicExtGS;
						string sExtGSName;
						DradeZa.PDFTypes.PDFDictionary pDicResources;
						#endregion locals

						pDicExtGS = new PDFExtendedGraphicsState();

						sExtGSName = "BBXGS_" + i.ToString();

						pDicResources = pFormObject.GetFromResources("ExtGState", sExtGSName) as DradeZa.PDFTypes.PDFDictionary;

						if (pDicResources != null)
						{
							if (pDicResources.GetResolvedObject() != null)
							{
								//If it is name, it already exists, no need to recreate a new gs
								pDoc.TrackSubDocObject(pDicResources.GetResolvedObject());
							}
						}
						else
						{
							pDicResources = new DradeZa.PDFTypes.PDFDictionary();
							pFormObject.SetInResources("ExtGState", sExtGSName, pDicResources);
						}

						pDicExtGS = new PDFExtendedGraphicsState(pDicResources);

						pDicExtGS.AlphaFill = fAlpha;
						pDicExtGS.AlphaStroke = fAlpha;

						pPCB.SetGraphicsState(sExtGSName);

						nPrevOpacity = pElementData.Opacity;
					}

					#region locals
					// Flips WPF's top-down Y into PDF space. Example: stamp height 200, element Y
					// 20 and height 50 give fY 130, so the element spans 130 to 180.
					float fY = (float)(pStamp.StampProperties.HeightInPixels - pElementData.Y - pElementData.Height);
					RectangleF rD = new RectangleF((float)pElementData.X, fY, (float)pElementData.Width, (float)pElementData.Height);
					#endregion locals
					rect = rD;

					#region Draw ShapeRect
					if (pElementData is Mirilix.Stamp.StampElements.StampRectangle)
					{
						// Traces the outline for both fill and border. The rectangle shrinks by
						// half the line width on each side so the stroke stays inside the element
						// bounds; a 100-wide rectangle with a 4-unit line is traced 96 wide.
						pBH_f = pBH_f == null ? new Mirilix.Handler(() =>
						{
							float fLineWidth = (float)pElementData.LineWidth;
							RectangleF pInnerRect = rect;
							pInnerRect.Inflate((-fLineWidth / 2.0f), (-fLineWidth / 2.0f));
							pPCB.Rectangle(pInnerRect);
						}) : pBH_f;

						Drawer(pPCB, pFormObject, pStamp.StampProperties, pElementData, rect, pBH_f, null);
					}
					#endregion Draw ShapeRect
					#region Draw ShapeOval
					else if (pElementData is Mirilix.Stamp.StampElements.StampEllipse)
					{
						// Uses the same half-line-width inset as the rectangle, traced with
						// Ellipse instead.
						pBH_p = pBH_p == null ? new Mirilix.Handler(() =>
						{
							float fLineWidth = (float)pElementData.LineWidth;
							RectangleF pInnerRect = rect;
							pInnerRect.Inflate((-fLineWidth / 2.0f), (-fLineWidth / 2.0f));
							pPCB.Ellipse(pInnerRect);
						}) : pBH_p;

						Drawer(pPCB, pFormObject, pStamp.StampProperties, pElementData, rect, pBH_p, null);
					}
					#endregion Draw ShapeOval
					#region Draw Image
					else if (pElementData is Mirilix.Stamp.StampElements.StampImage)
					{
						#region locals
						Mirilix.Stamp.StampElements.StampImage pSI = pElementData as Mirilix.Stamp.StampElements.StampImage;

						// The image's fill and border use the full rectangle, with no inset.
						pBH_i = pBH_i == null ? new Mirilix.Handler(() =>
						{
							pPCB.Rectangle(rect);
						}) : pBH_i;
						#endregion locals

						// Content handler that runs between fill and border. Any failure opening
						// or decoding the file is swallowed, so the element still gets its fill
						// and border but no picture.
						pBH_t = new Mirilix.Handler(() =>
						{
							try
							{
								using (System.IO.FileStream pImageFS = new System.IO.FileStream(pSI.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
								{
									Image pImage = Image.FromStream(pImageFS);
									Bitmap pBmp = pImage as Bitmap;

									#region locals
									Color pMaskColor = StampControl.ConvertColor(pSI.MaskColor);

									// A new resource name is taken on every draw, so each image
									// element adds its own XObject.
									string sXObjectName = pFormObject.GetUniqueResourceName("XObject", "Image");
									DradeZa.PDFGraphics.DrawImage.ADrawImage pDI = DradeZa.PDFGraphics.DrawImage.ADrawImage.FromBitmap(pBmp, true);
									#endregion locals

									pBmp.Dispose();

									// MaskTolerance is a percentage scaled to 0..1, so 25 becomes
									// 0.25; it is passed together with the mask color.
									pFormObject.Document.AddImage(pFormObject, pDI, sXObjectName, DradeZa.PDFTypes.ImageTypeEnum.Bitmap, pMaskColor, (pSI.MaskTolerance / 100.0f));

									//Setup the rendering matrix for the image
									pPCB.Push();
									// An image XObject paints into the unit square, so this matrix
									// scales it to the rectangle's size and moves it to the
									// rectangle's lower-left corner. Push/Pop keep the transform
									// away from later drawing.
									Matrix pMatrix = new Matrix((float)rect.Width, 0, 0, (float)rect.Height, rect.X, rect.Y);
									pPCB.ConcatMatrix(pMatrix);
									pMatrix.Dispose();

									pPCB.Do(sXObjectName);
									pPCB.Pop();
								}
							}
							catch { }
						});

						Drawer(pPCB, pFormObject, pStamp.StampProperties, pElementData, rect, pBH_i, pBH_t);
					}
					#endregion Draw Image
					#region Draw TextBox
					else if (pElementData is Mirilix.Stamp.StampElements.StampTextBox)
					{
						#region locals
						Mirilix.Stamp.StampElements.StampTextBox pTB = pElementData as Mirilix.Stamp.StampElements.StampTextBox;

						//Draw "Invisible"/container rectangle.
						pBH_i = pBH_i == null ? new Mirilix.Handler(() =>
						{
							pPCB.Rectangle(rect);
						}) : pBH_i;
						#endregion locals

						// Text content handler: it resolves a font, lays the text out into lines
						// and writes them in one text object. Drawer clips the result to the box
						// because this branch passes clip as true.
						pBH_t = new Mirilix.Handler(() =>
						{
							float fLineWidth = (float)pElementData.LineWidth;
							bool fStroke = (fLineWidth > 0.0f);

							Color aPDFColor = StampControl.ConvertColor(pTB.Foreground);
							pPCB.SetFillRGB(aPDFColor);

							#region locals
							String pFF = pTB.FontFamily.ToString();
							String pFW = pTB.FontWeight.ToString();
							String pFS = pTB.FontStyle.ToString();

							string sFontRawStyleString = pFS.ToString() + "+" + pFW + "+" + pFF;

							bool bItalic, bBold, bDialogHack;

							AFontItem pFontItem = null;

							// If a text box with the same style was already embedded, that
							// embedded item is the starting font; otherwise the font cache matches
							// one from style, weight and family.
							if (!usedFonts.TryGetValue(sFontRawStyleString, out pFontItem))
								pFontItem = pDoc.Documents.FontCache.MatchFont(null, pFS, pFW, pFF, out bItalic, out bBold, out bDialogHack);
							#endregion locals

							pPCB.BeginText();

							#region locals
							// CRLF collapses to CR, the only break the wrap loop recognizes.
							// Dynamic placeholders are then expanded from the file name and path.
							String pText = pTB.Text.Replace("\r\n", "\r");
							pText = Mirilix.Utilities.Stamp.DynamicTextTranslater.Translate(pText, pFileName, pPathName);
							#endregion locals



							FontCache pCache = pDoc.Documents.FontCache;
							AFontItem pNewFont = null;

							//All Fonts
							HashSet<char> usedChars = new HashSet<char>();
							// Each distinct character is checked once. Whenever the cache offers a
							// better font for a character, the search continues from that font, so
							// the last replacement wins.
							foreach (char pC in pText)
							{
								if (!usedChars.Contains(pC))
								{
									usedChars.Add(pC);

									if (pCache.TryFindBetterFont(pFontItem, pC, out pNewFont))
										pFontItem = pNewFont;
								}
							}



							// A font that is not yet embedded is embedded with only the characters
							// gathered above and cached under the style key; an item that is
							// already embedded is used as it is.
							PDFFontItem pPDFFontItem = pFontItem as PDFFontItem;

							if (pPDFFontItem == null)
							{	
								pPDFFontItem = pFormObject.EmbedFont(pFontItem, usedChars);
								usedFonts[sFontRawStyleString] = pPDFFontItem;
							}
								
							pPCB.SetTextFont(pPDFFontItem.ResourceName, (float)pTB.FontSize);

							float fontSize = (float)pTB.FontSize;

							//Setup Rectangle for the TextBox to write to.
							#region locals
							float lineInset = fStroke ? 3.0f + fLineWidth : 2.0f;
							// With a stroke of width 2, the text starts 5 units in from the sides
							// and 2 below the top; without a stroke it starts 2 in and at the top.
							float pTextRectY = fStroke ? 0.0f + fLineWidth : 0.0f;

							float pTextRectX = rect.X + lineInset;
							// Baseline of the first line, one font size below the top. Example:
							// rect Y 130, height 50, font 12 and no stroke give 168.
							float pTextRectYoffset = rect.Y + rect.Height - fontSize - pTextRectY;
							float pTextRectWidth = rect.Width - 2.0f * lineInset;

							// Only Wrap breaks lines at the box width; otherwise lines break only
							// at CR characters.
							bool fRectText = pTB.TextWrapping == TextWrapping.Wrap;
							#endregion locals

							#region locals
							List<string> lsLines = new List<string>();
							List<bool> lbForced = new List<bool>();

							float fCurrentWidth = 0.0f;
							int nNewLine, nLineEnd;
							nNewLine = nLineEnd = 0;
							#endregion locals

							#region Generate lines for a custom RTL wordwrap
							// nNewLine is the start of the current line and nLineEnd the last
							// break candidate, either just after a space or at a CR. On a CR, or
							// with wrapping when the next character would overflow, the line is
							// cut at nLineEnd if that lies past the line start, else at the
							// current character. Example: with room for 'ab c', 'ab cd' overflows
							// at 'd', cuts at index 3 and gives 'ab ' and then 'cd'.
							for (int nChar = 0; nChar < pText.Length; nChar++)
							{
								char cCurrent = pText[nChar];

								//Adds support for newline characters, but it is purged from the final lines
								if (nChar > 0)
								{
									char cPrevious = pText[nChar - 1];

									if (cPrevious == ' ') //This character is a wordwrap end marker
										nLineEnd = nChar;
								}

								//Hard coded New line value
								//<WinAnsiEncoding>
								bool fIsNewLineAtThisCharacter = cCurrent == '\r';
								//</WinAnsiEncoding>

								if (fIsNewLineAtThisCharacter)
									nLineEnd = nChar;

								float fCharWidth = pFontItem.Font.GetWidthFromWindows(cCurrent) * fontSize;
								float fExceedingWidth = fCurrentWidth + fCharWidth - pTextRectWidth;

								if (fIsNewLineAtThisCharacter || (fRectText && (fExceedingWidth > 0)))
								{
									fCurrentWidth = 0.0f;

									//Find where the current line ends
									int nBreak = -1;
									if (nLineEnd > nNewLine)
										nBreak = nLineEnd;
									else if (nChar > 0)
										nBreak = nChar;

									if (nBreak > nNewLine)
									{
										String aLine = pText.Substring(nNewLine, (nBreak - nNewLine));
										lsLines.Add(aLine);
										lbForced.Add(fIsNewLineAtThisCharacter);

										nNewLine = nBreak;
										// Moving nChar to nBreak - 1 lets the loop increment land
										// on the first character of the new line, which is then
										// measured again from zero width.
										nChar = nBreak - 1;

										//Skip the new line character itself
										if (fIsNewLineAtThisCharacter)
										{
											// For a CR, the break character itself is stepped over
											// so it never appears in a line.
											nNewLine++;
											nChar++;
										}
									}
									else
									{
										//We cannot wordwrap a line, it is too narrow, or it has just added a new line
										//=> add the character to the next line, and move on
										lsLines.Add(string.Empty);
										// No progress is possible here, for example with a CR
										// right at the line start or an overflow on a line's first
										// character. An empty line is recorded and the line start
										// advances by one character.
										lbForced.Add(fIsNewLineAtThisCharacter);
										nNewLine++;
									}
								}
								else
								{
									//Adds character to a line
									fCurrentWidth += fCharWidth;
								}
							}

							//Write out the left over portions of the string to a line
							if (nNewLine < pText.Length)
							{
								// The remainder becomes the last line and is marked forced, so
								// justification leaves it unstretched.
								String aLine = pText.Substring(nNewLine);
								lsLines.Add(aLine);
								lbForced.Add(true);
							}
							#endregion Generate lines for a custom RTL wordwrap

							// Measures a string as the sum of its per-character widths times the
							// font size, using the finally chosen font.
							Mirilix.HandlerStringRetFloat pLS = new Mirilix.HandlerStringRetFloat((String pString) =>
							{
								float fRet = 0.0f;
								foreach (Char pC in pString)
								{
									fRet += pFontItem.Font.GetWidthFromWindows(pC) * fontSize;
								}
								return fRet;
							});

							#region Write text to page
							if (lsLines.Count > 0)
							{
								List<PointF> pPreUnderline = null;
								List<PointF> pPostUnderline = null;

								//Setup a list of points for underlines
								if (pTB.TextDecorations != null)
								{
									// Any non-null decoration collection turns underlining on;
									// these lists record each line's start and end point.
									pPreUnderline = new List<PointF>();
									pPostUnderline = new List<PointF>();
								}

								#region locals
								String pLine = lsLines[0];
								float pEWidth;
								float pXOffset = pTextRectX;
								float pXCurrent = pXOffset;
								#endregion locals

								//Write out the first line
								switch (pTB.TextAlignment)
								{
									case System.Windows.TextAlignment.Left:
									case System.Windows.TextAlignment.Justify:
										pPCB.TextStartLine(pTextRectX, pTextRectYoffset);
										break;
									case System.Windows.TextAlignment.Center:
										pEWidth = pLS(pLine);
										pXOffset = pTextRectX + (pTextRectWidth - pEWidth) / 2;
										pPCB.TextStartLine(pXOffset, pTextRectYoffset);
										break;
									case System.Windows.TextAlignment.Right:
										pEWidth = pLS(pLine);
										pXOffset = pTextRectX + pTextRectWidth - pEWidth;
										pPCB.TextStartLine(pXOffset, pTextRectYoffset);
										break;
								}

								//Write out each line
								#region locals
								String pLP;
								bool pForce;
								#endregion locals
								for (int nLine = 0; nLine < lsLines.Count; nLine++)
								{
									pLP = lsLines[nLine];
									pForce = lbForced[nLine];

									// Widths are measured on the trimmed line, so trailing spaces
									// left by the wrap don't shift centering or justification;
									// non-justified output still shows the untrimmed text.
									String pLine2 = pLP.Trim();

									pEWidth = pLS(pLine2);

									#region Justify: putting spaces between words
									if (pTB.TextAlignment == System.Windows.TextAlignment.Justify)
									{
										// Forced lines, those ended by a CR and the last line, are
										// shown unstretched with zero word spacing.
										if (pForce)
										{
											pPCB.SetTextWordSpace(0.0f);
											pPCB.TextShow(pPDFFontItem.EncodeStringForContentStream(pLP));
										}
										else
										{
											//Count spaces
											int numOfSpaces = 0;
											foreach (Char pChar in pLine2)
											{
												if (pChar == ' ')
													numOfSpaces++;
											}

											//Check for space characters
											if (numOfSpaces > 0)
											{
												// Spreads the leftover width across the spaces: a
												// box of 100, text of 82 and 3 spaces give 6 extra
												// per space. The line then counts as full width for
												// its underline.
												float wordSpace = (pTextRectWidth - pEWidth) / numOfSpaces;
												pPCB.SetTextWordSpace(wordSpace);

												pEWidth = pTextRectWidth;
											}
											else
											{
												pPCB.SetTextWordSpace(0.0f);
											}

											if (pLine2.Length > 0)
											{
												pPCB.TextShow(pPDFFontItem.EncodeStringForContentStream(pLine2));
											}
										}
									}
									#endregion Justify: putting spaces between words
									else //none justified things don't need any extra logic.
									{
										pPCB.TextShow(pPDFFontItem.EncodeStringForContentStream(pLP));
									}

									#region Handling Flow to the next line

									#region underline
									if (pPreUnderline != null)
									{
										// Underline Y for this line is the first baseline minus
										// the line index times 1.15 font sizes, shifted by the
										// font's underline position scaled by the font size.
										float pYPos = pTextRectYoffset - nLine * 1.15f * fontSize + (float)(fontSize * pFontItem.Font.UnderlinePosition);
										pPreUnderline.Add(new PointF(pXOffset, pYPos));
										pPostUnderline.Add(new PointF(pXOffset + pEWidth, pYPos));
									}
									#endregion underline

									// Each line start is relative to the previous one, so center
									// and right alignment move by the difference between the new
									// and old X offsets. Every line steps down 1.15 font sizes,
									// which is 13.8 for a size of 12.
									if (nLine < lsLines.Count - 1)
									{
										String pNextLine = lsLines[nLine + 1];
										switch (pTB.TextAlignment)
										{
											case System.Windows.TextAlignment.Left:
											case System.Windows.TextAlignment.Justify:
												pPCB.TextStartLine(0.0f, -fontSize * 1.15f);
												break;
											case System.Windows.TextAlignment.Center:
												pEWidth = pLS(pNextLine);
												pXCurrent = pTextRectX + (pTextRectWidth - pEWidth) / 2.0f;
												pPCB.TextStartLine(pXCurrent - pXOffset, -fontSize * 1.15f);
												pXOffset = pXCurrent;
												break;
											case System.Windows.TextAlignment.Right:
												pEWidth = pLS(pNextLine);
												pXCurrent = pTextRectX + pTextRectWidth - pEWidth;
												pPCB.TextStartLine(pXCurrent - pXOffset, -fontSize * 1.15f);
												pXOffset = pXCurrent;
												break;
										}
									}

									#endregion handling Flow to the next line
								}

								#region Draw underline
								if (pPreUnderline != null)
								{
									// Paths are not allowed in a text object, so the text object is closed
									// around them.
									pPCB.EndText();
									pPCB.SetStrokeRGB(aPDFColor);
									// Underline thickness is 5% of the font size, 0.6 for a size
									// of 12; all segments are stroked as one path in the text
									// color.
									pPCB.SetLineWidth(fontSize * 0.05f);
									for (int nPoint = 0; nPoint < pPreUnderline.Count; nPoint++)
									{
										pPCB.MoveTo(pPreUnderline[nPoint]);
										pPCB.LineTo(pPostUnderline[nPoint]);
									}
									pPCB.Stroke();
									// Reopens a text object so that the EndText below stays
									// paired.
									pPCB.BeginText();
								}
								#endregion Draw underline
							}
							#endregion Write text to page
							pPCB.EndText();
						});

						// Clip true keeps the text inside the box; smoothing is off.
						Drawer(pPCB, pFormObject, pStamp.StampProperties, pElementData, rect, true, false, pBH_i, pBH_t);
					}
					#endregion Draw TextBox
					#region Draw PathShape
					else if (pElementData is Mirilix.Stamp.StampElements.StampPath)
					{
						#region locals
						//Convert to PDF space
						float pOrigY = (float)(pStamp.StampProperties.HeightInPixels - pElementData.Y - pElementData.ActualHeight);

						// Paths use the layout's ActualWidth and ActualHeight instead of Width and
						// Height.
						RectangleF pRect = new RectangleF((float)pElementData.X, pOrigY, (float)pElementData.ActualWidth, (float)pElementData.ActualHeight);
						#endregion locals

						#region locals
						Mirilix.Stamp.StampElements.StampPath pPathShape = pElementData as Mirilix.Stamp.StampElements.StampPath;
						#endregion locals

						// Smoothing is on, giving round joins and caps; no clip is used.
						Drawer(pPCB, pFormObject, pStamp.StampProperties, pElementData, pRect, false, true, new Mirilix.Handler(() =>
						{
							// Points are relative to the element, so its offset is added before Y
							// is flipped against the full stamp height.
							float pH = (float)pStamp.StampProperties.HeightInPixels;
							float pX, pY;

							{ //Move To
								pX = (float)(pPathShape.StartPoint.X + pElementData.X);
								pY = (float)(pH - (pPathShape.StartPoint.Y + pElementData.Y));

								pPCB.MoveTo(pX, pY);
							}
							// Only line and Bezier segments emit drawing; segments of other kinds
							// add nothing.
							foreach (PathSegment pPathSeg in pPathShape.Segments)
							{
								if (pPathSeg is LineSegment)
								{
									//LineTo
									LineSegment pLineSegment = pPathSeg as LineSegment;

									pX = (float)(pLineSegment.Point.X + pElementData.X);
									pY = (float)(pH - (pLineSegment.Point.Y + pElementData.Y));

									pPCB.LineTo(pX, pY);
								}
								else if (pPathSeg is BezierSegment)
								{
									//CurveTo
									BezierSegment pBezierSegment = pPathSeg as BezierSegment;

									float pX1 = (float)(pBezierSegment.Point1.X + pElementData.X);
									float pY1 = (float)(pH - (pBezierSegment.Point1.Y + pElementData.Y));
									float pX2 = (float)(pBezierSegment.Point2.X + pElementData.X);
									float pY2 = (float)(pH - (pBezierSegment.Point2.Y + pElementData.Y));
									float pX3 = (float)(pBezierSegment.Point3.X + pElementData.X);
									float pY3 = (float)(pH - (pBezierSegment.Point3.Y + pElementData.Y));

									pPCB.CurveTo(pX1, pY1, pX2, pY2, pX3, pY3);
								}
							}
							if (pPathShape.IsClosed)
								pPCB.ClosePath();
						}), null);
					}
					#endregion Draw PathShape
					#region Pen Stroke
					else if (pElementData is Mirilix.Stamp.StampElements.StampPenStroke)
					{
						Drawer(pPCB, pFormObject, pStamp.StampProperties, pElementData as Mirilix.Stamp.StampElements.StampPenStroke, rect);
					}
					#endregion
				}
				#endregion Read Elements, Draw them to the PDF

				pStamp.Close();
			}
		}

		/// <summary>
		/// Shorthand for the main Drawer with clipping and smoothing both off.
		/// </summary>
		static void Drawer(DradeZa.PDFGraphics.PDFContentBuilder pPCB, DradeZa.FormObject pForm, 
			Mirilix.Stamp.StampData pStampProp, Mirilix.Stamp.StampElements.StampElementData pElement, System.Drawing.RectangleF pRect, 
			Mirilix.Handler pHandler1, Mirilix.Handler pHandler2)
		{
			Drawer(pPCB, pForm, pStampProp, pElement, pRect, false, false, pHandler1, pHandler2);
		}

		/// <summary>
		/// Draws one element. pHandler1 traces the outline and is called once for the fill and
		/// again for the border, because painting consumes the path; pHandler2 draws the content
		/// between the two. The order is fill, content, border, so the border lies on top. Rotation
		/// and smoothing share one Push/Pop pair so they don't leak into later elements.
		/// </summary>
		static void Drawer(DradeZa.PDFGraphics.PDFContentBuilder pPCB, DradeZa.FormObject pForm, 
			Mirilix.Stamp.StampData pStampProp, Mirilix.Stamp.StampElements.StampElementData pElement, System.Drawing.RectangleF pRect, 
			bool pClip, bool pSmooth, Mirilix.Handler pHandler1, Mirilix.Handler pHandler2)
		{
			bool fRotation = pElement.Rotation != 0;

			Matrix pMatrix = null;

			if (fRotation || pSmooth)
			{
				pPCB.Push();

				if(fRotation)
				{
					PointF pCenter = GraphicUtil.FindCenter(pRect);

					pMatrix = new Matrix();
					// The angle is negated because the PDF Y axis points up, so the same visual
					// clockwise turn WPF shows needs the opposite sign.
					pMatrix.RotateAt((float)(-pElement.Rotation), pCenter);

					pPCB.ConcatMatrix(pMatrix);
				}

				if (pSmooth)
				{
					//Holy crap these take a while to notice.
					pPCB.SetLineJoin(1);
					// In PDF, line join and line cap style 1 are both round.
					pPCB.SetLineCap(1);
				}
			}

			#region Background Stuff
			if (pElement.Background is LinearGradientBrush)
			{
				LinearGradientBrush pGBrush = pElement.Background as LinearGradientBrush;

				// Only the first two gradient stops are read, so the brush needs at least two.
				Color pColor1 = StampControl.ConvertColor(pGBrush.GradientStops[0].Color);
				Color pColor2 = StampControl.ConvertColor(pGBrush.GradientStops[1].Color);
				float pStampH = (float)pStampProp.HeightInPixels;

				double pShW = pRect.Width;
				double pShH = pRect.Height;

				// StartPoint and EndPoint are fractions of the element size, offset by the element
				// position and flipped. For example, StartPoint (0,0) on an element at Y 20 in a
				// 200-high stamp maps to y 180.
				PointF ptS = new PointF(
					(float)(pElement.X + pGBrush.StartPoint.X * pShW),
					(float)(pStampH - (pElement.Y + pGBrush.StartPoint.Y * pShH)));
				PointF ptE = new PointF(
					(float)(pElement.X + pGBrush.EndPoint.X * pShW),
					(float)(pStampH - (pElement.Y + pGBrush.EndPoint.Y * pShH)));

				if (pMatrix != null)
				{
					PointF[] ptPts = new PointF[2];
					ptPts[0] = ptS;
					ptPts[1] = ptE;

					// The gradient axis is transformed by the same rotation matrix that was
					// applied to the content stream.
					pMatrix.TransformPoints(ptPts);

					ptS = ptPts[0];
					ptE = ptPts[1];
				}

				#region Generate a PDF linear shading stream
				float nR1 = pColor1.R / 255.0f;
				float nG1 = pColor1.G / 255.0f;
				float nB1 = pColor1.B / 255.0f;

				float nR2 = pColor2.R / 255.0f;
				float nG2 = pColor2.G / 255.0f;
				float nB2 = pColor2.B / 255.0f;

				// An exponential function with exponent 1 interpolates linearly from the first
				// color at 0 to the second at 1.
				DradeZa.PDFTypes.Functions.AFunction pFunction = 
					new DradeZa.PDFTypes.Functions.FuncExpo(pForm.Document, new float[] { 0f, 1f }, new float[] { nR1, nG1, nB1 }, new float[] { nR2, nG2, nB2 }, 1f);
				DradeZa.PDFGraphics.ColorSpace.Patterns.Shading.AShading pShading = 
					new DradeZa.PDFGraphics.ColorSpace.Patterns.Shading.ShadingAxial(pForm.Document, pForm, pFunction, ptS, ptE);
				DradeZa.PDFGraphics.ColorSpace.Patterns.PatternShading pPatternShading = 
					new DradeZa.PDFGraphics.ColorSpace.Patterns.PatternShading(pForm.Document, pForm, pShading);
				string pPatternShadingName = pForm.GetUniqueResourceName("Pattern", "BBPTRN");

				pForm.SetInResources("Pattern", pPatternShadingName, pPatternShading.Dict);
				#endregion Generate a PDF linear shading stream

				pPCB.SetFillColorSpace(DradeZa.PDFGraphics.PDFContentBuilder.ColorSpaceEnu.Pattern);
				pPCB.SetFillColor(pPatternShadingName);

				pHandler1();

				// Fills with the odd-even rule.
				pPCB.FillOddEven();
			}
			else
			{
				Color pBrushColor = StampControl.ConvertColor(pElement.Background);

				bool fHasFill = !Annotation.IsColorTransparent(pBrushColor);

				if (fHasFill)
				{
					pPCB.SetFillRGB(pBrushColor);
					pHandler1();
					pPCB.FillOddEven();
				}
			}
			#endregion Background Stuff

			// The clip sits in its own Push/Pop so it only affects pHandler2.
			if (pClip)
			{
				pPCB.Push();
				pPCB.Rectangle(pRect);
				pPCB.Clip();
				pPCB.Noop();
			}

			if (pHandler2 != null)
				pHandler2();

			if (pClip)
				pPCB.Pop();


			#region Border/Stroke Stuff
			// A zero or negative line width skips the border.
			float fLineWidth = (float)pElement.LineWidth;
			bool fStroke = (fLineWidth > 0.0f);
			if (fStroke)
			{
				pPCB.SetLineWidth(fLineWidth);

				Color pBorderColor = StampControl.ConvertColor(pElement.BorderBrush);

				pPCB.SetStrokeRGB(pBorderColor);
				pHandler1();
				pPCB.Stroke();
			}
			#endregion Border/Stroke Stuff

			// Matches the Push above; the matrix is disposed only after the gradient points have
			// used it.
			if (fRotation || pSmooth)
			{
				pPCB.Pop();

				if (pMatrix != null)
					pMatrix.Dispose();
			}
		}

		/// <summary>
		/// Draws a freehand ink stroke. Stylus points are moved into stamp PDF space and
		/// consecutive duplicates are removed. The curve is then fitted either with per-point
		/// pressure or as a plain stroke. Exceptions are reported through PDFUtil.Report.Err.
		/// </summary>
		static void Drawer(DradeZa.PDFGraphics.PDFContentBuilder pPCB, DradeZa.FormObject pForm,
			Mirilix.Stamp.StampData pStampProp, Mirilix.Stamp.StampElements.StampPenStroke pElement, System.Drawing.RectangleF pRect)
		{
			try
			{
				#region Rotation Stuff
				bool fRotation = pElement.Rotation != 0;

				System.Drawing.Drawing2D.Matrix pMatrix = null;

				pPCB.Push();
				if (fRotation)
				{
					PointF pCenter = GraphicUtil.FindCenter(pRect);

					pMatrix = new System.Drawing.Drawing2D.Matrix();
					pMatrix.RotateAt((float)(-pElement.Rotation), pCenter);

					pPCB.ConcatMatrix(pMatrix);
				}
				#endregion Rotation Stuff

				var pStroke = pElement.PenStroke;


				// Round joins and caps.
				pPCB.SetLineJoin(1);
				pPCB.SetLineCap(1);

				float fLineWidth = (float)pElement.LineWidth;
				pPCB.SetLineWidth(fLineWidth);

				float pStampH = (float)pStampProp.HeightInPixels;
				float pMyX = (float)pElement.X;
				float pMyY = (float)pElement.Y;

				// Pressure drives the output only when the ink's drawing attributes don't ignore
				// it.
				bool fPressureBased = !pStroke.DrawingAttributes.IgnorePressure;

				#region Logic for generating all PointF, and intensity based on a single Stroke.

				List<PointF> aLoc = new List<PointF>();
				List<int> aInt = new List<int>();

				// Stands in as the previous point before the first one is read.
				PointF aPrev = new PointF(-1, -1);
				for (int j = 0; j < pStroke.StylusPoints.Count; j++)
				{
					PointF p = new PointF();
					p.X = (pMyX + (float)pStroke.StylusPoints[j].X);
					p.Y = (pStampH - (pMyY + (float)pStroke.StylusPoints[j].Y));

					// Scales the 0..1 pressure factor to an intensity of at most 255 and at least
					// 1; a factor of 0.5 gives 127.
					int xInt = Math.Max(1, ((int)(pStroke.StylusPoints[j].PressureFactor * 255)));

					//If the points are identical (due to StylusPoints having extra points, which is necessary to make it look nice
					//Need to set the intensity to the first half of repeating points.
					if (p == aPrev)
					{
						// A repeated point adds nothing to the location list. In the first half of
						// the stroke, its pressure replaces the previous point's intensity, so
						// both lists stay the same length.
						if (fPressureBased && j < (pStroke.StylusPoints.Count / 2))
							aInt[aInt.Count - 1] = xInt;

						continue;
					}
					//else if it is not the same points, we can add it regularly
					else
					{
						if (fPressureBased)
							aInt.Add(xInt);

						aPrev = p;

						//Add the correct points to the location array.
						aLoc.Add(p);
					}
				}

				PointF[] pLoc = aLoc.ToArray();
				// The fitting calls take a list of point arrays; this stroke forms a single entry.
				List<PointF[]> kkP = new List<PointF[]>();
				kkP.Add(pLoc);

				#endregion

				if (fPressureBased)
				{
					#region Pressured based alpha Bezier curve - It's not often you see this!
					int[] kI = aInt.ToArray();
					List<int[]> kkI = new List<int[]>();
					kkI.Add(kI);

					pPCB.SetFillRGB(StampControl.ConvertColor(pStroke.DrawingAttributes.Color));

					// The pressure-based curve is painted with the fill color set above, not
					// stroked, and receives the intensities and line width.
					pPCB.FitCurvePressure(kkP, kkI, 256, fLineWidth);
					#endregion Pressured based alpha Bezier curve
				}
				else
				{
					// Without pressure, the fitted curve is stroked in the ink color at the line
					// width set above.
					pPCB.SetStrokeRGB(StampControl.ConvertColor(pStroke.DrawingAttributes.Color));
					pPCB.FitCurve(kkP, false, true);
				}

				pPCB.Pop();

				if (pMatrix != null)
					pMatrix.Dispose();
			}
			catch (System.Exception kk)
			{
				PDFUtil.Report.Err(kk, "Problem rendering a StampPenStroke");
			}
		}
	}
}
