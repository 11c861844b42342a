/*
 * Implements the HeaderAndFooter script command. Help registers positional parameters, and Run
 * reads them by index. From them Run builds up to three header and three footer items, the
 * margins, a matched font, the Bates offset and the list of target pages, then passes everything
 * to the active document's AddHeaderFooters. When a Bates key is given, Run reserves one number
 * per target page from a per-user registry counter, under a lock on the script engine, with up to
 * three attempts. The indexes Run reads must stay in step with the order of the AddParam calls.
 */
namespace DradeZa.Script.Commands
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Threading;
	using Mirilix.Framework.Dialogs.PagesManagement;
	using DradeZa;
	using DradeZa.Fonts.Cache.FontItem;
	using DradeZa.Script;
	using Microsoft.Win32;

	class SCmdHeaderAndFooter : ASCmd
	{
		public const String NAME = "HeaderAndFooter";
		public const String NAME_LOWER = "headerandfooter";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

		public override ScriptCmdTypeEnum CmdType => ScriptCmdTypeEnum.All;

		new internal static HelpSCmd Help()
		{
			HelpSCmd aHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
					"Applies headers and footers to the active document.\r\n\r\n" +
					"There are many codes that can be passed in as part of the header or footer text \r\n" +
					"that will be dynamically substituted when the text is applied to the document.\\r\r\n" +
					"\\r\r\n" +
					"Page Index Codes\\r\r\n" +
					"<<1>>, <<1 of n>>, <<1/n>>, <<Page 1>>, <<Page 1 of n>>\\r\r\n" +
					"\\r\r\n" +
					"Date Codes\\r\r\n" +
					"<<M/d>>, <<M/d/yy>>, <<M/d/yyyy>>, <<MM/dd/yy>>, <<MM/dd/yyyy>>, <<d/M/yy>>, <<d/M/yyyy>>, \r\n" +
					"<<dd/MM/yy>>, <<dd/MM/yyyy>>, <<MM/yy>>, <<MM/yyyy>>, <<ddd MMM d, yyyy>>, \r\n" +
					"<<dddd MMMM d, yyyy>>, <<MM/dd/yyyy h:mm tt>>, <<dd/MM/yyyy HH:mm>>\\r\r\n" +
					"\\r\r\n" +
					"Bates Numbering\\r\r\n" +
					"<<Bates Number#Digits#Start#Prefix#Suffix>>\\r\r\n" +
					"\\r\r\n" +
					"Examples:\\r\r\n" +
					"<<Bates Number#6#1#_Prefix#_Suffix>>, <<Bates Number#6#1>>\\r\r\n" +
					"\\r\r\n" +
					"File Properties\\r\r\n" +
					"Headers and Footers also support pulling file property data from the PDF, any file property key can be used such as:\\r\r\n" +
					"<<Title>>, <<Author>>, <<Client>> ...\\r\r\n" +
					"\\r\r\n" +
					"These are additional special codes:\\r\r\n" +
					"<<FileName>>, <<Path>>, <<PageLabel>>");

			// Registration order fixes the positions Run reads: 0 to 5 are the six texts, 6 to 9
			// the margins, and 10 to 15 the font name, size, bold, italic, underline and color. 16
			// is fit-to-content, 17 the Bates offset, 18 the Bates key and 19 the page range.
			aHelp.AddParam("pTopLeft", SCmdParamType.String, false, "<<FileName>>", "Header text for top left of page");
			aHelp.AddParam("pTopCenter", SCmdParamType.String, false, "<<ddd MMM d, yyyy>>", "Header text for top center of page");
			aHelp.AddParam("pTopRight", SCmdParamType.String, false, "<<Page 1 of n>>", "Header text for top right of page");
			aHelp.AddParam("pBottomLeft", SCmdParamType.String, false, "<<Bates Number#6#1#Predix-#-Sufix>>", "Footer text for bottom left of page");
			aHelp.AddParam("pBottomCenter", SCmdParamType.String, false, "<<dd/MM/yyyy HH:mm>>", "Footer text for bottom center of page");
			aHelp.AddParam("pBottomRight", SCmdParamType.String, false, "<<1 of n>>", "Footer text for bottom right of page.");
			aHelp.AddParam("pMarginLeft", SCmdParamType.NumberFloat, true, "72", "Left margin in points (72 points per inch)");
			aHelp.AddParam("pMarginTop", SCmdParamType.NumberFloat, true, "36", "Top margin in points (72 points per inch)");
			aHelp.AddParam("pMarginRight", SCmdParamType.NumberFloat, true, "72", "Right margin in points (72 points per inch)");
			aHelp.AddParam("pMarginBottom", SCmdParamType.NumberFloat, true, "36", "Bottom margin in points (72 points per inch)");
			aHelp.AddParam("pFont", SCmdParamType.String, true, "Helvetica", "Name of font to use with header and footer");
			aHelp.AddParam("pSize", SCmdParamType.NumberFloat, true, "8", "Size of font");
			aHelp.AddParam("pBold", SCmdParamType.Bool, true, "false", "Emboldens font");
			aHelp.AddParam("pItalic", SCmdParamType.Bool, true, "false", "Italicizes font");
			aHelp.AddParam("pUnderline", SCmdParamType.Bool, true, "false", "Underlines text");
			aHelp.AddParam("pColor", SCmdParamType.Color, true, "Black", "Font color");
			aHelp.AddParam("pFitToContent", SCmdParamType.Bool, true, "false", "Make content of page fit inside margins");
			aHelp.AddParam("pBatesOffset", SCmdParamType.NumberInt, true, "0", "The offset of the bates numbering");
			aHelp.AddParam("pBatesKey", SCmdParamType.String, true, "bkey", "The unique key used to persistantly store the last used Bates offset. Use this key to ensure that \r\nevery bates number will be uniqiue across documents.");
			aHelp.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to apply the header and footer to, -1 will apply to all pages, exp: 1,2,10-20");

			aHelp.AddGroup(6, 9);
			aHelp.AddExample(SCmdExampleType.Script, "HeaderAndFooter(\"\", \"<<dddd MMMM d, yyyy>>\",\"<<h:mm ss tt>>\",\"<<Author>>\",\"\",\"<<Page 1 of n>>\",\r\n" +
				" 108, 28.8, 108, 48, \"Blackadder ITC\", 10.0, false, false, false, \"Red\"\r\n" +
				" ,false, 93, \"1,3,5,10-20\")");

			return aHelp;
		}

		public SCmdHeaderAndFooter(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms)
		{
		}

		/// <summary>
		/// Run this command.
		/// </summary>
		/// <returns>True if this command should be sticky on the command line.</returns>
		public override Boolean Run()
		{
			ReportRun();

			Document aDoc = m_oScriptEngine.ActiveDocument;

			// Accepted counts are 6 and 10 through 20. Counts 7, 8, 9 and anything above 20 reach
			// the default case and throw, because margins are only read as a full set of four: a
			// call with 8 arguments fails instead of applying two margins.
			switch (m_oParameters.Count)
			{
				case 6:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				{
					// All parameters are here
					PageHeaderFooter[] pHeader = new PageHeaderFooter[3];
					// Each slot stays null when its text is empty. AddHeaderFooters therefore
					// always receives a three-slot array per edge, with left, center and right at
					// indexes 0, 1 and 2.
					if (!String.IsNullOrEmpty(m_oParameters[0]))
						pHeader[0] = new PageHeaderFooter(aDoc, m_oParameters[0], PageHeaderFooter.PageHeaderFooterJustificationEnum.TopLeft);
					if (!String.IsNullOrEmpty(m_oParameters[1]))
						pHeader[1] = new PageHeaderFooter(aDoc, m_oParameters[1], PageHeaderFooter.PageHeaderFooterJustificationEnum.TopCenter);
					if (!String.IsNullOrEmpty(m_oParameters[2]))
						pHeader[2] = new PageHeaderFooter(aDoc, m_oParameters[2], PageHeaderFooter.PageHeaderFooterJustificationEnum.TopRight);

					PageHeaderFooter[] pFooter = new PageHeaderFooter[3];
					if (!String.IsNullOrEmpty(m_oParameters[3]))
						pFooter[0] = new PageHeaderFooter(aDoc, m_oParameters[3], PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomLeft);
					if (!String.IsNullOrEmpty(m_oParameters[4]))
						pFooter[1] = new PageHeaderFooter(aDoc, m_oParameters[4], PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomCenter);
					if (!String.IsNullOrEmpty(m_oParameters[5]))
						pFooter[2] = new PageHeaderFooter(aDoc, m_oParameters[5], PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomRight);

					// Margin
					Margins aMargins = new Margins();
					// A side is set only when its text parses as a Single; an unparsable side
					// keeps whatever a new Margins holds.
					if (m_oParameters.Count >= 10)
					{
						Single fMargin;
						if (Single.TryParse(m_oParameters[6], out fMargin))
							aMargins.Left = fMargin;
						if (Single.TryParse(m_oParameters[7], out fMargin))
							aMargins.Top = fMargin;
						if (Single.TryParse(m_oParameters[8], out fMargin))
							aMargins.Right = fMargin;
						if (Single.TryParse(m_oParameters[9], out fMargin))
							aMargins.Bottom = fMargin;
					}

					// Font default
					String strFontName = "Helvetica";
					Single fFontSize = 8;
					Boolean bFontBold = false;
					Boolean bFontItalic = false;
					Boolean bFontUnderline = false;
					Color aFontColor = Color.Black;

					// The font name is taken as given, even when empty, and is resolved only by
					// the MatchFont call below.
					if (m_oParameters.Count >= 11)
						strFontName = m_oParameters[10];
					// If a parse fails, TryParse sets its output to the type default, so a bad
					// bool becomes false; a bad size keeps the default set above.
					Single fParsedSize;
					if (m_oParameters.Count >= 12 && Single.TryParse(m_oParameters[11], out fParsedSize))
						fFontSize = fParsedSize;
					if (m_oParameters.Count >= 13)
						Boolean.TryParse(m_oParameters[12], out bFontBold);
					if (m_oParameters.Count >= 14)
						Boolean.TryParse(m_oParameters[13], out bFontItalic);
					if (m_oParameters.Count >= 15)
						Boolean.TryParse(m_oParameters[14], out bFontUnderline);
					if (m_oParameters.Count >= 16)
						aFontColor = ScriptUtilities.DecodeColor(m_oParameters[15]);

					// Bold and italic are not passed as flags but become style and weight strings
					// for the font cache's MatchFont. Underline and color take no part in the
					// match and go straight to AddHeaderFooters.
					String strFontStyle = bFontItalic ? "italic" : "normal";
					String strFontWeight = bFontBold ? "bold" : "normal";

					Boolean bReplacementHappened;
					Boolean bActualNotOrValid;
					Boolean bAlternateValid;
					AFontItem pFontItem = aDoc.Documents.FontCache.MatchFont(null, strFontStyle, strFontWeight, strFontName,
																						out bReplacementHappened, out bActualNotOrValid, out bAlternateValid);

					Boolean bFitToContent = false;
					if (m_oParameters.Count >= 17)
						Boolean.TryParse(m_oParameters[16], out bFitToContent);

					//
					// Bates
					//
					Int32 nBatesOffset = 0;
					// A failed parse sets the offset to 0. This value reaches AddHeaderFooters
					// only when no Bates key is given; with a key, the registry value read below
					// replaces it.
					if (m_oParameters.Count >= 18)
						Int32.TryParse(m_oParameters[17], out nBatesOffset);

					// Keep track of this created bates number.
					String strBatesKey = String.Empty;
					// Without a 19th parameter the key stays empty and the whole registry step is
					// skipped.
					if (m_oParameters.Count >= 19)
						strBatesKey = m_oParameters[18];

					// The page list feeds both the Bates counter, one number per listed page, and
					// AddHeaderFooters.
					List<Int32> fPageIndexes = new List<Int32>();

					// Determine what pages to apply this to
					if (m_oParameters.Count >= 20)
						ParsePageRange(aDoc, m_oParameters[19], fPageIndexes);
					else
						AllPages(aDoc, fPageIndexes);

					// Sometimes accessing the registry can fail to port agent in Script.exe for protected folder access
					if (!String.IsNullOrEmpty(strBatesKey))
					{
						// At most three attempts run. Success sets the counter to 0 to leave the
						// loop; each failure decrements it, waits one second and retries, and the
						// exception is rethrown on the third failure.
						for (Int32 nAttempts = 3; nAttempts > 0; )
						{
							try
							{
								// Locking on the shared script engine keeps the read and the write
								// of the counter together, so commands run on the same engine
								// cannot read the same stored value and hand out overlapping
								// numbers.
								lock (m_oScriptEngine)
								{
									using (RegistryKey pRegBaseKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Script\\BatesNumbers"))
									if (pRegBaseKey != null)
									{
										// The stored value becomes this run's starting offset and
										// is then advanced by the page count. For example, a
										// stored 93 with 10 target pages applies offset 93 and
										// stores 103 for the next document; a missing value reads
										// as 0.
										nBatesOffset = (Int32)pRegBaseKey.GetValue(strBatesKey, 0);
										pRegBaseKey.SetValue(strBatesKey, nBatesOffset + fPageIndexes.Count);
										pRegBaseKey.Close();
									}
								}

								// We are done
								nAttempts = 0;
							}
							catch (Exception e)
							{
								nAttempts--;

								// Out of attempts so lets give up and pass along the exception
								if (nAttempts <= 0)
									throw e;

								Thread.Sleep(1000);
							}
						}
					}

					// Hard code the bates parameters, since this is not a UI driven add page
					HeaderFooterDefaults pBatesDefaults = new HeaderFooterDefaults();

					PageRangeDocItem pDocItem = new PageRangeDocItem(aDoc, null, 0);

					// The Bates offset passed here comes either from pBatesOffset or from the
					// registry counter, never from both.
					aDoc.AddHeaderFooters(pHeader, pFooter,
						pBatesDefaults, pDocItem, aMargins, pFontItem, fFontSize, aFontColor, bFontUnderline,
						bFitToContent, nBatesOffset, fPageIndexes, null, null);

					return true;
				}

				default:
					throw new Exception("Invalid headerandfooter Parameters");
			}
		}
	}
}
