/*
 * Checks and repairs simple TrueType font dictionaries against PDF/A rules. Validate and
 * GenerateMissingTrueTypeFont both look for a font program: first the embedded FontFile2 stream,
 * through MatchFontFromFontFile, and otherwise the document's font cache, through
 * MatchFontFromSystem. They then compare the dictionary's Encoding and Widths with that font for
 * the codes in charTrack. Validate only gathers flag errors. GenerateMissingTrueTypeFont stops at
 * the first error, rewrites Widths, and may embed the font through FormatTrueTypeObjects. For
 * symbolic fonts it may also rebuild the dictionary in place as a Type0 font through
 * FormatFontTrueTypeTypeOneObjects.
 */
using Mirilix.Fonts;
using Mirilix.Fonts.TrueType;
using Mirilix.Fonts.TrueType.Table.TTGlyf;
using DradeZa.Fonts.Builders;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TrueType;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DradeZa.Fonts.ArchiveFormats
{
	/// <summary>
	/// Stateless holder of static helpers; all data moves through the Document and the font
	/// dictionaries passed in.
	/// </summary>
	internal class TrueTypePDFAProcessor
	{
		/// <summary>
		/// Reports every problem found as OR-ed PDFAFontValidateErrorType flags in error, and never
		/// changes fdict. None means the font passed all checks.
		/// </summary>
		internal static void Validate(IFontServiceProvider inputService, Document doc, PDFDictionary fdict, Dictionary<int, PDFTextData.CharTrackItem> charTrack, bool isEditable, out TrueTypePDFAProcessor.PDFAFontValidateErrorType error)
		{
			bool flag = false;
			error = TrueTypePDFAProcessor.PDFAFontValidateErrorType.None;
			PDFName pdfname = doc.ovo(fdict["BaseFont"]) as PDFName;
			PDFDictionary pdfdictionary = doc.ovo(fdict["FontDescriptor"]) as PDFDictionary;
			// A font rebuilt from the embedded FontFile2 data counts as already embedded, which is
			// what flag records.
			TTFont ttfont = TrueTypePDFAProcessor.MatchFontFromFontFile(inputService, doc, fdict, pdfdictionary, pdfname.Value);
			if (ttfont != null)
			{
				flag = true;
			}
			else
			{
				// A font from the cache is still checked for widths and encoding, but in a
				// non-editable document the missing embedding is flagged on its own.
				ttfont = TrueTypePDFAProcessor.MatchFontFromSystem(inputService, doc, fdict, pdfdictionary, pdfname.Value);
				if (!isEditable)
				{
					error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.Missing;
				}
			}
			if (ttfont != null)
			{
				// Licensing is checked only when the font is not embedded and the document is not
				// editable; in that case the font's embedding permission decides.
				if (flag || isEditable || ((AFont)ttfont).CanEditableEmbed)
				{
					PDFNumber pdfnumber = doc.ovo(fdict["FirstChar"]) as PDFNumber;
					int num = (pdfnumber != null) ? pdfnumber.ValueInt : 0;
					PDFNumber pdfnumber2 = doc.ovo(fdict["LastChar"]) as PDFNumber;
					int num2 = (pdfnumber2 != null) ? pdfnumber2.ValueInt : 255;
					// Clamps the code range to a single byte. For example, FirstChar -5 and
					// LastChar 300 become 0..255, and FirstChar 40 with LastChar 30 becomes
					// 40..40.
					num = Math.Min(Math.Max(num, 0), 255);
					num2 = Math.Min(Math.Max(num2, num), 255);
					PDFNumber pdfnumber3 = null;
					if (pdfdictionary != null)
					{
						pdfnumber3 = (doc.ovo(pdfdictionary["Flags"]) as PDFNumber);
					}
					int num3 = (pdfnumber3 != null) ? pdfnumber3.ValueInt : 0;
					// Bit value 4 of the descriptor Flags is the Symbolic flag in the PDF font
					// flag layout; a missing descriptor or Flags entry counts as nonsymbolic.
					bool flag2 = (num3 & 4) == 4;
					PDFObject pdfobject = doc.ovo(fdict["Encoding"]);
					if (flag2)
					{
						if (pdfobject != null)
						{
							error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.EncodingIncorrect;
						}
						// A symbolic font may have no Encoding entry, and its cmap table may hold
						// at most one encoding subtable.
						if (ttfont.CmapTable != null && ttfont.CmapTable.EncodingTables.Length > 1)
						{
							error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.MultipleSymbolCMAPs;
						}
					}
					else
					{
						// For a nonsymbolic font, Encoding must be a name. A dictionary encoding,
						// or no entry at all, is flagged just as an unsupported name is.
						PDFName pdfname2 = pdfobject as PDFName;
						if (pdfname2 == null)
						{
							error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.EncodingIncorrect;
						}
						else
						{
							string encodingName = pdfname2.Value;
							if (encodingName == null || (!(encodingName == "WinAnsiEncoding") && !(encodingName == "MacRomanEncoding")))
							{
								error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.EncodingIncorrect;
							}
						}
					}
					// Holds the expected width of each code from num to num2, indexed by code
					// minus num, in the font's own units before scaling by 1000.
					float[] array = new float[num2 - num + 1];
					// Any '+' in the base name sets flag3, which is passed to ParseEncoding
					// together with the symbolic flag.
					bool flag3 = pdfname != null && pdfname.Value.IndexOf('+') >= 0;
					// Maps each character code to a glyph index; codes missing from the map keep a
					// width of 0.
					Dictionary<int, int> dictionary = TTEncoding.ParseEncoding(doc, pdfobject, ttfont, flag3, flag2);
					for (int i = num; i <= num2; i++)
					{
						float num4 = 0f;
						int num5;
						if (dictionary.TryGetValue(i, out num5))
						{
							num4 = ((AFont)ttfont).GetWidthFromWindows(num5);
						}
						array[i - num] = num4;
					}
					// Any used code that has no glyph, or maps to glyph 0, sets GlyphsMissing.
					foreach (int num6 in charTrack.Keys)
					{
						int num7;
						if (!dictionary.TryGetValue(num6, out num7))
						{
							num7 = 0;
						}
						if (num7 == 0)
						{
							error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.GlyphsMissing;
						}
					}
					// A missing Widths array, or one whose length differs from LastChar minus
					// FirstChar plus 1, is always a mismatch.
					PDFArray pdfarray = doc.ovo(fdict["Widths"]) as PDFArray;
					if (pdfarray == null)
					{
						error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.WidthsMismatch;
					}
					else if (pdfarray.Length == array.Length)
					{
						for (int j = 0; j < array.Length; j++)
						{
							float valueFloat = (doc.ovo(pdfarray[j]) as PDFNumber).ValueFloat;
							float num8 = array[j] * 1000f;
							// Compares in thousandths of an em, and only for codes in charTrack.
							// For example, font width 0.5 gives 500, so a stored 499 differs by 1,
							// which exceeds 0.997 and flags a mismatch only if that code is used.
							if (Math.Abs(valueFloat - num8) > 0.997f && charTrack != null && charTrack.ContainsKey(j + num))
							{
								error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.WidthsMismatch;
								break;
							}
						}
					}
					else
					{
						error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.WidthsMismatch;
					}
				}
				else
				{
					error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.Licensing;
				}
				((AFont)ttfont).Close();
			}
			else
			{
				// NoMatch is set when neither the embedded stream nor the font cache gave a
				// TrueType font.
				error |= TrueTypePDFAProcessor.PDFAFontValidateErrorType.NoMatch;
			}
		}

		/// <summary>
		/// Repairs fdict where it can and reports at most one PDFAFontFormatErrorType, returning at
		/// the first blocking problem. fontUpdated is true only when a font program was saved and
		/// embedded.
		/// </summary>
		internal static void GenerateMissingTrueTypeFont(IFontServiceProvider inputService, Document doc, PDFDictionary fdict, Dictionary<int, PDFTextData.CharTrackItem> charTrack, bool isEditable, out bool fontUpdated, out TrueTypePDFAProcessor.PDFAFontFormatErrorType errType)
		{
			fontUpdated = false;
			errType = TrueTypePDFAProcessor.PDFAFontFormatErrorType.None;
			bool flag = false;
			PDFName pdfname = doc.ovo(fdict["BaseFont"]) as PDFName;
			PDFDictionary pdfdictionary = doc.ovo(fdict["FontDescriptor"]) as PDFDictionary;
			TTFont ttfont = null;
			// The finally block closes the matched font on every early return as well.
			try
			{
				ttfont = TrueTypePDFAProcessor.MatchFontFromFontFile(inputService, doc, fdict, pdfdictionary, pdfname.Value);
				if (ttfont != null)
				{
					flag = true;
				}
				else
				{
					ttfont = TrueTypePDFAProcessor.MatchFontFromSystem(inputService, doc, fdict, pdfdictionary, pdfname.Value);
				}
				PDFNumber pdfnumber = doc.ovo(fdict["FirstChar"]) as PDFNumber;
				int num = (pdfnumber != null) ? pdfnumber.ValueInt : 0;
				PDFNumber pdfnumber2 = doc.ovo(fdict["LastChar"]) as PDFNumber;
				int num2 = (pdfnumber2 != null) ? pdfnumber2.ValueInt : 255;
				num = Math.Min(Math.Max(num, 0), 255);
				num2 = Math.Min(Math.Max(num2, num), 255);
				PDFNumber pdfnumber3 = null;
				int num3 = 0;
				bool flag2 = false;
				if (pdfdictionary != null)
				{
					pdfnumber3 = (doc.ovo(pdfdictionary["Flags"]) as PDFNumber);
					num3 = ((pdfnumber3 != null) ? pdfnumber3.ValueInt : 0);
					flag2 = ((num3 & 4) == 4);
				}
				else if (ttfont != null)
				{
					if (ttfont.OS_2Table != null)
					{
						flag2 = ((ttfont.OS_2Table.UlCodePageRange1 & 2147483648u) == 2147483648u);
					}
					else
					{
						flag2 = (ttfont.CurrentPlatformID == 3 && ttfont.CurrentPlatformSpecificID == 0);
					}
				}
				PDFObject pdfobject = doc.ovo(fdict["Encoding"]);
				// Encoding problems return before any change is made, so fdict stays untouched in
				// that case.
				if (flag2)
				{
					if (pdfobject != null)
					{
						errType = TrueTypePDFAProcessor.PDFAFontFormatErrorType.EncodingIncorrect;
						return;
					}
				}
				else
				{
					PDFName pdfname2 = pdfobject as PDFName;
					if (pdfname2 == null)
					{
						errType = TrueTypePDFAProcessor.PDFAFontFormatErrorType.EncodingIncorrect;
						return;
					}
					string encodingName = pdfname2.Value;
					if (encodingName == null || (!(encodingName == "WinAnsiEncoding") && !(encodingName == "MacRomanEncoding")))
					{
						errType = TrueTypePDFAProcessor.PDFAFontFormatErrorType.EncodingIncorrect;
						return;
					}
				}
				if (ttfont != null)
				{
					float[] array = new float[num2 - num + 1];
					MemoryStream memoryStream = null;
					bool flag3 = pdfname != null && pdfname.Value.IndexOf('+') >= 0;
					// flag4 stays true while all positive widths are equal, and is later passed as
					// isSymbolFont to FormatTrueTypeObjects.
					bool flag4 = true;
					Dictionary<int, int> dictionary = TTEncoding.ParseEncoding(doc, pdfobject, ttfont, flag3, flag2);
					float num4 = -1f;
					for (int i = num; i <= num2; i++)
					{
						float num5 = 0f;
						int num6;
						if (dictionary.TryGetValue(i, out num6))
						{
							num5 = ((AFont)ttfont).GetWidthFromWindows(num6);
						}
						// Only neighbouring positive widths are compared, because num4 takes every
						// width, zeros included. Widths 0.6, 0, 0.5 leave flag4 true, since 0.5 is
						// compared with 0.
						if (flag4 && num4 > 0f && num5 > 0f && !PDFUtil.CompareFloat(num5, num4))
						{
							flag4 = false;
						}
						num4 = num5;
						array[i - num] = num5;
					}
					foreach (int num7 in charTrack.Keys)
					{
						int num8;
						if (!dictionary.TryGetValue(num7, out num8))
						{
							num8 = 0;
						}
						if (num8 == 0)
						{
							errType = TrueTypePDFAProcessor.PDFAFontFormatErrorType.GlyphsMissing;
							return;
						}
					}
					bool flag5 = false;
					PDFArray pdfarray = doc.ovo(fdict["Widths"]) as PDFArray;
					// The length check comes first, so the loop below always indexes within both
					// arrays.
					if (pdfarray == null || pdfarray.Length != array.Length)
					{
						flag5 = true;
					}
					else if (pdfarray.Length == array.Length)
					{
						for (int j = 0; j < array.Length; j++)
						{
							float valueFloat = (doc.ovo(pdfarray[j]) as PDFNumber).ValueFloat;
							float num9 = array[j] * 1000f;
							if (Math.Abs(valueFloat - num9) > 0.997f && charTrack != null && charTrack.ContainsKey(j + num))
							{
								flag5 = true;
								break;
							}
						}
					}
					if (flag5)
					{
						// When rewriting, Widths is rebuilt from the font's widths, rounded to
						// whole thousandths. FirstChar and LastChar are rewritten only when they
						// exist and were clamped; if they are absent, FormatTrueTypeObjects adds
						// them.
						doc.ClearForUpdate(fdict);
						pdfarray = new PDFArray();
						foreach (float num10 in array)
						{
							float num11 = num10;
							pdfarray.Add((int)Math.Round((double)(num11 * 1000f)));
						}
						fdict["Widths"] = pdfarray;
						if (pdfnumber != null && pdfnumber.ValueInt != num)
						{
							fdict["FirstChar"] = new PDFNumber(num);
						}
						if (pdfnumber2 != null && pdfnumber2.ValueInt != num2)
						{
							fdict["LastChar"] = new PDFNumber(num2);
						}
					}
					// Symbolic path: not embedded, not editable and not licensed stops here.
					// Otherwise, when the font was embedded or the document is not editable, it is
					// re-embedded and then converted to Type0.
					if (flag2)
					{
						if (!flag && !isEditable && !((AFont)ttfont).CanEditableEmbed)
						{
							errType = TrueTypePDFAProcessor.PDFAFontFormatErrorType.Licensing;
							return;
						}
						if (flag || !isEditable)
						{
							memoryStream = new MemoryStream();
							ttfont.Save(memoryStream, null, true);
							fontUpdated = true;
							TrueTypePDFAProcessor.FormatTrueTypeObjects(doc, fdict, ref pdfdictionary, ttfont, memoryStream, pdfname, flag4, num, num2);
							TrueTypePDFAProcessor.FormatFontTrueTypeTypeOneObjects(doc, fdict, pdfdictionary, ttfont, pdfname.Value);
							return;
						}
					}
					// Nonsymbolic path, and symbolic fonts that were not embedded in an editable
					// document: embedding happens only when the font came from the cache and the
					// document is not editable.
					if (!flag && !isEditable)
					{
						if (!((AFont)ttfont).CanEditableEmbed)
						{
							errType = TrueTypePDFAProcessor.PDFAFontFormatErrorType.Licensing;
							return;
						}
						memoryStream = new MemoryStream();
						ttfont.Save(memoryStream, null, flag2);
						fontUpdated = true;
						TrueTypePDFAProcessor.FormatTrueTypeObjects(doc, fdict, ref pdfdictionary, ttfont, memoryStream, pdfname, flag4, num, num2);
					}
				}
				else if (!isEditable)
				{
					// NoMatch is reported only for non-editable documents; editable ones return
					// None without a font.
					errType = TrueTypePDFAProcessor.PDFAFontFormatErrorType.NoMatch;
				}
			}
			finally
			{
				if (ttfont != null)
				{
					((AFont)ttfont).Close();
				}
			}
		}

		/// <summary>
		/// Looks up the closest cached system font using BaseFont plus AvgWidth and FontBBox from
		/// the descriptor, which default to 0 when absent. It returns null unless the match is an
		/// existing .ttf or .ttc file.
		/// </summary>
		internal static TTFont MatchFontFromSystem(IFontServiceProvider inputService, Document doc, PDFDictionary fdict, PDFDictionary fd, string baseFont)
		{
			float num = 0f;
			float num2 = 0f;
			float num3 = 0f;
			float num4 = 0f;
			float num5 = 0f;
			if (fd != null)
			{
				PDFNumber pdfnumber = doc.ovo(fd["AvgWidth"]) as PDFNumber;
				num = ((pdfnumber != null) ? pdfnumber.ValueFloat : 0f);
				PDFObject pdfobject = doc.ovo(fd["FontBBox"]);
				// FontBBox is read as four numbers in left, bottom, right, top order.
				if (pdfobject != null && pdfobject is PDFArray)
				{
					PDFArray pdfarray = pdfobject as PDFArray;
					num2 = ((pdfarray[0] as PDFNumber).ValueFloat);
					num3 = ((pdfarray[1] as PDFNumber).ValueFloat);
					num4 = ((pdfarray[2] as PDFNumber).ValueFloat);
					num5 = ((pdfarray[3] as PDFNumber).ValueFloat);
				}
			}
			SystemFontItem systemFontItem = doc.Documents.FontCache.MatchFont(baseFont, num, num2, num3, num4, num5, false) as SystemFontItem;
			if (systemFontItem != null)
			{
				// The lowercased path is used both for the existence check and for opening the
				// file.
				string filePath = systemFontItem.GetFilePath().ToLower();
				if (File.Exists(filePath))
				{
					string extension;
					if ((extension = Path.GetExtension(filePath)) != null)
					{
						if (extension == ".ttf")
						{
							// The file stream is handed to the returned TTFont, and the caller
							// closes it through AFont.Close.
							FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
							return TTFont.FromStream(inputService, fileStream, false, false);
						}
						if (extension == ".ttc")
						{
							FileStream fileStream2 = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
							TTCollection ttcollection = TTCollection.FromStream(inputService, fileStream2);
							// For a .ttc collection, the font at the cached item's CollectionIndex
							// is returned.
							return ttcollection[systemFontItem.CollectionIndex];
						}
					}
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Makes sure fdict has FirstChar, LastChar and a FontDescriptor. A missing descriptor is
		/// created from the font's metrics and stored through the ref parameter. ttStream is then
		/// embedded as a Flate-compressed FontFile2, replacing any FontFile or FontFile3.
		/// </summary>
		private static void FormatTrueTypeObjects(Document doc, PDFDictionary fdict, ref PDFDictionary fd, TTFont ttFont, MemoryStream ttStream, PDFName baseFont, bool isSymbolFont, int firstChar, int lastChar)
		{
			// ClearForUpdate is called on a dictionary before each edit to it.
			if (!fdict.ContainsKey("FirstChar") || !fdict.ContainsKey("LastChar"))
			{
				doc.ClearForUpdate(fdict);
				fdict["FirstChar"] = new PDFNumber(firstChar);
				fdict["LastChar"] = new PDFNumber(lastChar);
			}
			if (fd == null)
			{
				doc.ClearForUpdate(fdict);
				fd = new PDFDictionary();
				fdict["FontDescriptor"] = doc.SaveAsIndirect(fd).GetXRefPtr();
				fd["Type"] = new PDFName("FontDescriptor", false);
				fd["FontName"] = baseFont;
				bool flag = false;
				GlyphMetrics glyphMetrics;
				GlyphMetrics glyphMetrics2;
				// The 2 bit is set when glyph 73 is more than 2.5 times as wide as glyph 58; if
				// either metric is missing, it stays clear.
				if (ttFont.TryGetGlyfMetrics(73, out glyphMetrics) && ttFont.TryGetGlyfMetrics(58, out glyphMetrics2))
				{
					flag = (glyphMetrics.Width > glyphMetrics2.Width * 2.5);
				}
				bool flag2;
				if (ttFont.OS_2Table != null)
				{
					flag2 = ((ttFont.OS_2Table.UlCodePageRange1 & 2147483648u) == 2147483648u);
				}
				else
				{
					flag2 = (ttFont.CurrentPlatformID == 3 && ttFont.CurrentPlatformSpecificID == 0);
				}
				// Builds the PDF font Flags value: 1 from isSymbolFont, 2 from the glyph width
				// test, 4 for a symbol-charset font or else 32, and 64 for italic.
				int num = 0;
				if (isSymbolFont)
				{
					num |= 1;
				}
				if (flag)
				{
					num |= 2;
				}
				if (flag2)
				{
					num |= 4;
				}
				else
				{
					num |= 32;
				}
				if (ttFont.Italic)
				{
					num |= 64;
				}
				fd["Flags"] = new PDFNumber(num);
				PDFArray pdfarray = new PDFArray();
				// Scales font units to the 1000-unit glyph space, truncating toward zero. For
				// example, XMin -100 with UnitsPerEm 2048 gives -48.
				pdfarray.Add(new PDFNumber((int)((float)ttFont.XMin / (float)ttFont.UnitsPerEm * 1000f)));
				pdfarray.Add(new PDFNumber((int)((float)ttFont.YMin / (float)ttFont.UnitsPerEm * 1000f)));
				pdfarray.Add(new PDFNumber((int)((float)ttFont.XMax / (float)ttFont.UnitsPerEm * 1000f)));
				pdfarray.Add(new PDFNumber((int)((float)ttFont.YMax / (float)ttFont.UnitsPerEm * 1000f)));
				fd["FontBBox"] = pdfarray;
				fd["ItalicAngle"] = new PDFNumber(ttFont.PostTable.ItalicAngle);
				fd["Ascent"] = new PDFNumber(ttFont.Ascent);
				fd["Descent"] = new PDFNumber(ttFont.Descent);
				GlyphMetrics glyphMetrics3;
				// CapHeight is the full height of glyph 72, or 0 if its metrics are missing.
				fd["CapHeight"] = new PDFNumber(ttFont.TryGetGlyfMetrics(72, out glyphMetrics3) ? (glyphMetrics3.YMax - glyphMetrics3.YMin) : 0);
				fd["StemV"] = new PDFNumber(ttFont.StemV);
			}
			doc.ClearForUpdate(fd);
			fd.Remove("FontFile");
			fd.Remove("FontFile3");
			PDFStream pdfstream = new PDFStream();
			pdfstream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
			pdfstream.Compress(doc, ttStream);
			// Length1 records the uncompressed size of the font program, read from ttStream before
			// compression.
			pdfstream["Length1"] = new PDFNumber((int)ttStream.Length);
			fd["FontFile2"] = doc.SaveAsIndirect(pdfstream).GetXRefPtr();
		}

		/// <summary>
		/// Turns the simple TrueType font in fdict into a Type0 font in place, so references to
		/// fdict now reach the new structure. A clone of the old entries becomes the CIDFontType2
		/// descendant, with an Identity CIDSystemInfo, a CIDToGIDMap, W and DW widths, and a
		/// one-byte identity CMap as Encoding.
		/// </summary>
		private static void FormatFontTrueTypeTypeOneObjects(Document doc, PDFDictionary fdict, PDFDictionary fd, TTFont ttFont, string baseFont)
		{
			doc.UpdateVersion(1.3f);
			doc.ClearForUpdate(fdict);
			// The clone must be taken before fdict.Clear below, because it carries FontDescriptor
			// and the other entries on to the descendant.
			PDFDictionary pdfdictionary = fdict.Clone() as PDFDictionary;
			pdfdictionary.Remove("FirstChar");
			pdfdictionary.Remove("LastChar");
			pdfdictionary["Subtype"] = new PDFName("CIDFontType2", false);
			PDFDictionary pdfdictionary2 = new PDFDictionary();
			pdfdictionary2["Registry"] = new PDFString("Adobe", PDFStringEncodeEnum.None);
			pdfdictionary2["Ordering"] = new PDFString("Identity", PDFStringEncodeEnum.None);
			pdfdictionary2["Supplement"] = new PDFNumber(0);
			pdfdictionary["CIDSystemInfo"] = pdfdictionary2;
			List<int> list = new List<int>();
			HashSet<char> hashSet = new HashSet<char>();
			MemoryStream memoryStream = new MemoryStream();
			// Writes 256 two-byte big-endian glyph indices, 512 bytes in all, so CID i maps to the
			// glyph the current cmap gives for code i. Codes with no glyph write 0 and are left
			// out of the set and the list.
			for (int i = 0; i < 256; i++)
			{
				int index = ttFont.CmapTable.GetIndex(i, ttFont.CurrentPlatformID, ttFont.CurrentPlatformSpecificID);
				if (index > 0)
				{
					hashSet.Add((char)i);
					list.Add(i);
				}
				byte[] array = new byte[]
				{
					(byte)(index >> 8),
					(byte)index
				};
				memoryStream.WriteByte(array[0]);
				memoryStream.WriteByte(array[1]);
			}
			memoryStream.Position = 0L;
			PDFStream pdfstream = new PDFStream();
			pdfstream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
			pdfstream.Compress(doc, memoryStream);
			pdfdictionary["CIDToGIDMap"] = doc.SaveAsIndirect(pdfstream).GetXRefPtr();
			bool flag;
			// Widths come only from codes that have a glyph; DW 1000 covers every other CID.
			pdfdictionary["W"] = TTFontBuilder.GenerateW(doc, ttFont, hashSet, null, true, out flag);
			pdfdictionary["DW"] = new PDFNumber(1000);
			pdfdictionary.Remove("Widths");
			doc.ClearForUpdate(fd);
			// The CIDSet lists the codes that map to a real glyph, which equal their CIDs under
			// the identity CMap.
			fd["CIDSet"] = CIDSet.Encode(doc, list);
			fdict.Clear();
			fdict["Type"] = new PDFName("Font", false);
			fdict["Subtype"] = new PDFName("Type0", false);
			string value;
			// A '+' at index 6 marks a six-letter subset tag, which is replaced by a fresh prefix.
			// For example, "ABCDEF+Arial" becomes a new prefix followed by "+Arial-CID".
			if (baseFont.IndexOf('+') == 6)
			{
				string value2 = doc.FontCatalog.GenerateSubsetPrefix();
				value = value2 + baseFont.Substring(6) + "-CID";
			}
			else
			{
				value = baseFont + "-CID";
			}
			fdict["BaseFont"] = new PDFName(value, false);
			// ToUnicode and Name belong on the Type0 font, so they are moved off the descendant.
			if (pdfdictionary.ContainsKey("ToUnicode"))
			{
				fdict["ToUnicode"] = pdfdictionary["ToUnicode"];
				pdfdictionary.Remove("ToUnicode");
			}
			if (pdfdictionary.ContainsKey("Name"))
			{
				fdict["Name"] = pdfdictionary["Name"];
				pdfdictionary.Remove("Name");
			}
			// The CMap maps each one-byte code 00 to FF to the CID of the same value, which keeps
			// the content stream's existing one-byte codes valid.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("/CIDInit /ProcSet findresource begin");
			stringBuilder.AppendLine("12 dict begin");
			stringBuilder.AppendLine("begincmap");
			stringBuilder.AppendLine("/CIDSystemInfo 3 dict dup begin");
			stringBuilder.AppendLine("/Registry (Adobe) def");
			stringBuilder.AppendLine("/Ordering (Identity) def");
			stringBuilder.AppendLine("/Supplement 0 def");
			stringBuilder.AppendLine("end def");
			stringBuilder.AppendLine("/CMapName /OneByteIdentityH def");
			stringBuilder.AppendLine("/CMapVersion 1.000 def");
			stringBuilder.AppendLine("/CMapType 1 def");
			stringBuilder.AppendLine("/UIDOffset 0 def");
			stringBuilder.AppendLine("/XUID [1 10 25404 9999] def");
			stringBuilder.AppendLine("/WMode 0 def");
			stringBuilder.AppendLine("1 begincodespacerange");
			stringBuilder.AppendLine("<00> <FF>");
			stringBuilder.AppendLine("endcodespacerange");
			stringBuilder.AppendLine("1 begincidrange");
			stringBuilder.AppendLine("<00> <FF> 0");
			stringBuilder.AppendLine("endcidrange");
			stringBuilder.AppendLine("endcmap");
			stringBuilder.AppendLine("CMapName currentdict /CMap defineresource pop");
			stringBuilder.AppendLine("end");
			stringBuilder.AppendLine("end");
			byte[] bytes = PDFUtil.StrToByte(stringBuilder.ToString());
			memoryStream = new MemoryStream(bytes);
			pdfstream = new PDFStream();
			pdfstream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
			pdfstream.Compress(doc, memoryStream);
			pdfstream["Type"] = new PDFName("CMap", false);
			pdfstream["CMapName"] = new PDFName("OneByteIdentityH", false);
			pdfstream["CIDSystemInfo"] = pdfdictionary2;
			fdict["Encoding"] = doc.SaveAsIndirect(pdfstream).GetXRefPtr();
			PDFArray pdfarray = new PDFArray();
			// DescendantFonts takes the single CIDFontType2 dictionary, saved as an indirect
			// object.
			pdfarray.Add(doc.SaveAsIndirect(pdfdictionary).GetXRefPtr());
			fdict["DescendantFonts"] = pdfarray;
		}

		/// <summary>
		/// Rebuilds a TTFont from the descriptor's FontFile2 stream. It returns null when there is
		/// no descriptor, no FontFile2, or the entry is not a stream.
		/// </summary>
		private static TTFont MatchFontFromFontFile(IFontServiceProvider inputService, Document doc, PDFDictionary fdict, PDFDictionary fd, string baseFont)
		{
			if (fd == null)
			{
				return null;
			}
			TTFont result = null;
			if (fd.ContainsKey("FontFile2"))
			{
				PDFStream pdfstream = doc.ovo(fd["FontFile2"]) as PDFStream;
				if (pdfstream != null)
				{
					PDFNumber pdfnumber = doc.ovo(pdfstream["Length"]) as PDFNumber;
					int num = (pdfnumber != null) ? pdfnumber.ValueInt : -1;
					PDFNumber pdfnumber2 = doc.ovo(pdfstream["Length1"]) as PDFNumber;
					int num2 = (pdfnumber2 != null) ? pdfnumber2.ValueInt : -1;
					// A Length1 equal to Length is treated as unknown, so no size cap is applied
					// to the decompressed data.
					if (num2 == num)
					{
						num2 = -1;
					}
					// With a positive Length, the raw stream is trimmed to it before
					// decompressing.
					if (num > 0)
					{
						pdfstream.TrimToLength(doc, false);
					}
					Stream stream = pdfstream.DeCompress(doc);
					MemoryStream memoryStream;
					if (num2 > 0)
					{
						// A known Length1 presizes the buffer.
						memoryStream = new MemoryStream(num2);
					}
					else
					{
						memoryStream = new MemoryStream();
					}
					byte[] array = new byte[4096];
					int num3 = -1;
					int num4 = 0;
					while (num3 != 0)
					{
						try
						{
							// The buffer is cleared before each read so that, after a
							// decompression exception, any trailing zero bytes show where no data
							// was received.
							Array.Clear(array, 0, array.Length);
							num3 = stream.Read(array, 0, 4096);
						}
						catch (ICSharpCode.SharpZipLib.SharpZipBaseException)
						{
							// Scans back from the end past trailing zero bytes. An all-zero buffer
							// leaves num3 at 0, which ends the loop.
							num3 = 4096;
							while (num3 > 0 && array[--num3] == 0)
							{
							}
						}
						if (num3 != 0)
						{
							memoryStream.Write(array, 0, num3);
						}
						num4 += num3;
						// Stops once Length1 bytes have arrived and trims any excess. For example,
						// Length1 10000 reads 4096, 8192, then 12288 bytes, and the result is cut
						// to 10000.
						if (num2 > 0 && num4 >= num2)
						{
							memoryStream.SetLength((long)num2);
							break;
						}
					}
					stream.Close();
					memoryStream.Position = 0L;
					// sym is true only for a '+' at index 6, and it is passed to FromStream.
					bool sym = baseFont != null && baseFont.IndexOf('+') == 6;
					result = TTFont.FromStream(inputService, memoryStream, sym, false);
				}
			}
			return result;
		}

		/// <summary>
		/// Single result of GenerateMissingTrueTypeFont. Values are sequential, not flags, because
		/// that method stops at the first error.
		/// </summary>
		public enum PDFAFontFormatErrorType
		{
			None,
			NoMatch,
			Licensing,
			EncodingIncorrect,
			GlyphsMissing
		}

		/// <summary>
		/// Bit flags that Validate OR-s together, so several problems can be reported at once.
		/// </summary>
		[Flags]
		public enum PDFAFontValidateErrorType
		{
			None = 0,
			Missing = 1,
			NoMatch = 2,
			Licensing = 4,
			WidthsMismatch = 8,
			EncodingIncorrect = 16,
			GlyphsMissing = 32,
			MultipleSymbolCMAPs = 64
		}
	}
}
