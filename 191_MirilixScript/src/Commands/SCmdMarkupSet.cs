/*
 * Implements the MarkupSet script command, which finds one markup annotation on a page by its ID
 * and changes its properties from a decoded string dictionary. Run checks the argument count and
 * the comment permission, turns the one-based page index into a list index, loads the page's
 * annotations and resolves the ID, then passes the dictionary to SetMarkupData. Review status and
 * the checked flag are applied directly. The other properties are set between Edit and a Rebuild
 * that runs even when a value fails validation. Only keys present in the dictionary are touched,
 * and most of them are also gated by the markup's SupportedProperties flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
	/// <summary>
	/// The KEY_ names and the VAL_LINESTYLE dash arrays used below are not declared here, so they
	/// come from the ASCmdMarkup base; this class adds the help text and the execution logic.
	/// </summary>
	internal class SCmdMarkupSet : ASCmdMarkup
	{
		public const string NAME = "MarkupSet";
		public const string NAME_LOWER = "markupset";

		/// <summary>
		/// The constant and the CmdType override report the same flag, so keep them identical when
		/// changing either one.
		/// </summary>
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
		public override ScriptCmdTypeEnum CmdType => ScriptCmdTypeEnum.Normal;

		/// <summary>
		/// All three parameters are declared as required; the pData default shown in help is a
		/// dictionary with a single empty key.
		/// </summary>
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
					"Sets properties for a particular markup. The data is passed in as a string \r\ndictionary containing key/value pairs. Refer to the %%Markups%% section \r\nfor description of the available properties.");
			cmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
			cmd.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
			cmd.AddParam("pData", SCmdParamType.String, false, "{'':''}", "Markup properties as a string dictionary");
			cmd.AddExample(SCmdExampleType.Script, $"MarkupSet(1, “YIBKQIOZSROMNDGD”, “{{'comment':'The color is red','color':'#FF0000'}}”)");
			return cmd;
		}

		public SCmdMarkupSet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
				: base(pScriptEngine, pCmd, pParms)
		{
		}

		public override bool Run()
		{
			ReportRun();

			// There are no optional forms, so any count other than three is rejected before the
			// document is touched.
			if (m_oParameters.Count != 3)
				throw new Exception("Invalid MarkupSet Parameters");

			Document doc = m_oScriptEngine.ActiveDocument;

			// The permission is checked before any argument is parsed, so a document that
			// disallows comments rejects even malformed calls.
			if (!doc.DocSecurityFlags.CanComment)
				throw new Exception("Permission Denied");

			var sPageIndex = m_oParameters[0];
			int pageIndex;
			// Script page numbers are one-based: "1" becomes index 0, while "0" or non-numeric
			// text ends up negative and fails the range check below.
			if (int.TryParse(sPageIndex, out pageIndex))
				pageIndex--;
			else
				pageIndex = -1;
			if (pageIndex < 0 || pageIndex >= doc.DocCatalog.Pages.Count)
				throw new Exception("Invalid MarkupSet PageIndex");

			var pg = doc.DocCatalog.Pages[pageIndex];
			// The page's annotations are loaded before the lookup, so Find searches the loaded
			// collection.
			pg.Annotations.Load(false, true);

			var markupId = m_oParameters[1];
			// Because of the as cast, an ID that belongs to a non-markup annotation is reported
			// the same way as an unknown ID.
			var annMarkup = pg.Annotations.Find(markupId) as AnnotationMarkup;
			if (annMarkup == null)
				throw new Exception("Invalid Markup ID");

			var data = ScriptUtilities.DecodeDictionary(m_oParameters[2]);

			SetMarkupData(annMarkup, data);

			return true;
		}

		/// <summary>
		/// Keys missing from pData leave their properties unchanged. Validation stops at the first
		/// bad value, and anything assigned before that point stays applied.
		/// </summary>
		private void SetMarkupData(AnnotationMarkup pAnnMarkup, Dictionary<string, string> pData)
		{
			//  Status (based on the state property)
			string sVal;
			if (pData.TryGetValue(KEY_STATUS, out sVal))
			{
				// A review state is added only when it changes. With no previous state, "None"
				// does nothing; otherwise a value equal to the latest state is skipped. For
				// example, if the latest state is "Accepted", "Rejected" adds a Review/Rejected
				// state and "Accepted" adds nothing.
				if (pAnnMarkup.StateLatest == null && sVal != "None" || pAnnMarkup.StateLatest != null && sVal != pAnnMarkup.StateLatest.State)
				{
					if (sVal == "Accepted" || sVal == "Rejected" || sVal == "Cancelled" || sVal == "Completed" || sVal == "None")
						pAnnMarkup.AddState("Review", sVal);
					else
						throw new Exception("Invalid State: " + sVal);
				}
			}

			//  Checked flag
			if (pData.TryGetValue(KEY_CHECKED, out sVal))
			{
				bool bVal;
				// bool.TryParse accepts "true" or "false" in any letter case; the property is
				// written only when the value differs.
				if (!bool.TryParse(sVal, out bVal))
					throw new Exception("Invalid boolean: " + sVal);
				if (bVal != pAnnMarkup.Checked)
					pAnnMarkup.Checked = bVal;
			}

			//  Properties that require an annotation update
			try
			{
				// Edit must come before the property writes below, and the finally block makes
				// sure Rebuild follows it even when a later check throws.
				pAnnMarkup.Edit();

				//  Markup author    
				if (pData.TryGetValue(KEY_AUTHOR, out sVal))
					pAnnMarkup.Title = sVal;

				//  Markup subject   
				if (pData.TryGetValue(KEY_SUBJECT, out sVal))
					pAnnMarkup.Subject = sVal;

				//  Comment          
				if (pData.TryGetValue(KEY_COMMENT, out sVal))
					pAnnMarkup.Contents = sVal;

				//  Draw color       
				if (pData.TryGetValue(KEY_COLOR, out sVal))
				{
					// On free text markups the draw color goes to LineColor; on every other markup
					// it goes to the general Color.
					if (pAnnMarkup is AnnotationFreeText annFreeText)
						annFreeText.LineColor = ScriptUtilities.DecodeColor(sVal).ToBBColor();
					else
						pAnnMarkup.Color = ScriptUtilities.DecodeColor(sVal).ToBBColor();
				}

				//  Fill color       
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill && pData.TryGetValue(KEY_COLOR_FILL, out sVal))
					pAnnMarkup.InteriorColor = ScriptUtilities.DecodeColor(sVal).ToBBColor();

				//  Text color       
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFont) == AnnotationPropertyEnu.ColorFont && pData.TryGetValue(KEY_COLOR_TEXT, out sVal))
					pAnnMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, ScriptUtilities.DecodeColor(sVal).ToBBColor());

				//  Opacity          
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity && pData.TryGetValue(KEY_OPACITY, out sVal))
				{
					float fOpacity;
					// The range is inclusive: "0.5" and "1" are accepted, while "1.2" or "-0.1"
					// throw.
					if (float.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out fOpacity) && fOpacity >= 0 && fOpacity <= 1)
						pAnnMarkup.Opacity = fOpacity;
					else
						throw new Exception("Invalid Opacity: " + sVal);
				}

				//  Fill Opacity          
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.OpacityFill) == AnnotationPropertyEnu.OpacityFill && pData.TryGetValue(KEY_OPACITY_FILL, out sVal))
				{
					float fOpacity;
					if (float.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out fOpacity) && fOpacity >= 0 && fOpacity <= 1)
					{
						// A valid fill opacity is stored only for shapes that report
						// SupportsFillOpacity or for free text; any other markup ignores it
						// without an error.
						if (pAnnMarkup is AnnotationShapeBase annShape && annShape.SupportsFillOpacity)
							annShape.OpacityFill = fOpacity;
						else if (pAnnMarkup is AnnotationFreeText annFreeText)
							annFreeText.OpacityFill = fOpacity;
					}
					else
						throw new Exception("Invalid Opacity: " + sVal);
				}

				//  Rotation (degrees)  
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.Rotation) == AnnotationPropertyEnu.Rotation && pData.TryGetValue(KEY_ROTATION, out sVal))
				{
					float fRotation;
					// Angles must lie between 0 and 360 inclusive, so "-90" throws rather than
					// being wrapped.
					if (float.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out fRotation) && fRotation >= 0 && fRotation <= 360)
						pAnnMarkup.DisplayRotation = fRotation;
					else
						throw new Exception("Invalid Rotation: " + sVal);
				}

				//  Locked
				if (pData.TryGetValue(KEY_LOCKED, out sVal))
				{
					bool bVal;
					if (!bool.TryParse(sVal, out bVal))
						throw new Exception("Invalid boolean: " + sVal);
					// Unlike Checked, Locked is assigned even when the value is unchanged, and no
					// SupportedProperties flag gates it.
					pAnnMarkup.Locked = bVal;
				}

				//  Line Width (LineThickness)      
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth && pData.TryGetValue(KEY_LINEWIDTH, out sVal))
				{
					var fMin = 0.0f;
					// The upper limit depends on the markup type: ink allows up to 72 and every
					// other markup up to 12, with zero allowed. For example, "20" is accepted on
					// an ink markup but throws on a rectangle.
					var fMax = (pAnnMarkup is AnnotationInk) ? 72.0f : 12.0f;
					float fLineWidth;
					if (float.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out fLineWidth) && fLineWidth >= fMin && fLineWidth <= fMax)
						pAnnMarkup.BorderWidth = fLineWidth;
					else
						throw new Exception("Invalid Line Width: " + sVal);
				}

				//  Position X/Y        
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation)
				{
					// Starting from the current location means that supplying only "x" or only "y"
					// keeps the other coordinate. These two keys are literal strings rather than
					// KEY_ constants.
					BBPointF pt = pAnnMarkup.LayoutLocation;
					var x = pt.X;
					var y = pt.Y;
					if (pData.TryGetValue("x", out sVal))
					{
						float fX;
						if (float.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out fX))
							x = fX;
						else
							throw new Exception("Invalid X: " + sVal);
					}
					if (pData.TryGetValue("y", out sVal))
					{
						float fY;
						if (float.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out fY))
							y = fY;
						else
							throw new Exception("Invalid Y: " + sVal);
					}
					// The location is written back even when neither key is present, which
					// reassigns the value it already had.
					pAnnMarkup.LayoutLocation = new BBPointF(x, y);
				}

				//  Size Width/Height
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LayoutSize) == AnnotationPropertyEnu.LayoutSize)
				{
					// As with the position, each dimension keeps its current value unless its key
					// is supplied.
					BBSizeF sz = pAnnMarkup.LayoutSize;
					var fWidth = sz.Width;
					var fHeight = sz.Height;
					if (pData.TryGetValue(KEY_WIDTH, out sVal))
					{
						float fVal;
						if (float.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out fVal))
							fWidth = fVal;
						else
							throw new Exception("Invalid Width: " + sVal);
					}
					if (pData.TryGetValue(KEY_HEIGHT, out sVal))
					{
						float fVal;
						if (float.TryParse(sVal, NumberStyles.Float, PDFUtil.NFI, out fVal))
							fHeight = fVal;
						else
							throw new Exception("Invalid Height: " + sVal);
					}
					pAnnMarkup.LayoutSize = new BBSizeF(fWidth, fHeight);
				}

				//  Line Style
				if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LineStyle) == AnnotationPropertyEnu.LineStyle && pData.TryGetValue(KEY_LINESTYLE, out sVal))
				{
					// These defaults describe a plain solid line with no effect. Any value that
					// matches no case, and KEY_LINESTYLE_SOLID itself, leaves them as they are, so
					// the line style resets to solid.
					var pattern = Annotation.BorderStyleEnu.Solid;
					float[] dashPattern = null;
					var border = Annotation.BorderEffectEnum.None;
					var effectIntensity = 0;
					switch (sVal)
					{
						case KEY_LINESTYLE_DASHED1:
							pattern = Annotation.BorderStyleEnu.Dashed;
							dashPattern = VAL_LINESTYLE_DASHED1;
							break;
						case KEY_LINESTYLE_DASHED2:
							pattern = Annotation.BorderStyleEnu.Dashed;
							dashPattern = VAL_LINESTYLE_DASHED2;
							break;
						case KEY_LINESTYLE_DASHED3:
							pattern = Annotation.BorderStyleEnu.Dashed;
							dashPattern = VAL_LINESTYLE_DASHED3;
							break;
						case KEY_LINESTYLE_DASHED4:
							pattern = Annotation.BorderStyleEnu.Dashed;
							dashPattern = VAL_LINESTYLE_DASHED4;
							break;
						case KEY_LINESTYLE_DASHED5:
							pattern = Annotation.BorderStyleEnu.Dashed;
							dashPattern = VAL_LINESTYLE_DASHED5;
							break;
						case KEY_LINESTYLE_DASHED6:
							pattern = Annotation.BorderStyleEnu.Dashed;
							dashPattern = VAL_LINESTYLE_DASHED6;
							break;
						case KEY_LINESTYLE_CLOUDY1:
							// The cloudy styles apply only where LineEffect is supported;
							// otherwise the markup ends up with a plain solid border.
							if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect)
							{
								border = Annotation.BorderEffectEnum.Cloudy;
								effectIntensity = 1;
							}
							break;
						case KEY_LINESTYLE_CLOUDY2:
							if ((pAnnMarkup.SupportedProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect)
							{
								border = Annotation.BorderEffectEnum.Cloudy;
								effectIntensity = 2;
							}
							break;
						case KEY_LINESTYLE_SOLID:
							break;
					}
					// All four border properties are assigned together, so switching from a dashed
					// style to cloudy also clears the old dash pattern.
					pAnnMarkup.BorderStyle = pattern;
					pAnnMarkup.BorderPattern = dashPattern;
					pAnnMarkup.BorderEffect = border;
					pAnnMarkup.BorderEffectIntensity = effectIntensity;
				}
			}
			finally
			{
				// Rebuild runs on both success and failure, so partially applied values are still
				// rebuilt.
				pAnnMarkup.Rebuild();
			}
		}
	}
}
