/*
 * Implements the MarkupGet script command, which reports properties of one markup found by its
 * 1-based page index and ID. Run turns any parameters after the second into a lowercase property
 * filter and asks GetMarkupProperties for a name-to-value dictionary. Depending on how many
 * entries come back, it returns nothing, a single raw value or an encoded dictionary.
 * GetMarkupProperties tests each property against the filter with the base class's CheckFilter and
 * adds it with SetData. It skips properties that the markup's SupportedProperties flags exclude,
 * and several that are empty or absent.
 */
namespace DradeZa.Script.Commands
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DradeZa;
	using DradeZa.Annotations;
	using DradeZa.OptionalContent;
	using DradeZa.Script;
	using DradeZa.Util;

	class SCmdMarkupGet : ASCmdMarkup
	{
		public const String NAME = "MarkupGet";
		public const String NAME_LOWER = "markupget";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

		public override ScriptCmdTypeEnum CmdType => ScriptCmdTypeEnum.Normal;

		new internal static HelpSCmd Help()
		{
			HelpSCmd aHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
					"Retrieves the properties associated with a particular markup that returns \r\n" +
					"multiple properties as a string dictionary, or a single property as a string. \r\n" +
					"Refer to the %%Markups%% section for description of the available properties.", SCmdReturnType.String);

			aHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
			aHelp.AddParam("pMarkupID", SCmdParamType.String, false, String.Empty, "ID associated with the markup");
			aHelp.AddParam("pProperty", SCmdParamType.String, true, true, "Particular markup property to retrieve");
			aHelp.AddExample(SCmdExampleType.Script, "MarkupGet(1, “YIBKQIOZSROMNDGD”)");
			aHelp.AddExample(SCmdExampleType.Script, "MarkupGet(1, “YIBKQIOZSROMNDGD”, “subject”)");
			aHelp.AddExample(SCmdExampleType.Script, "MarkupGet(1, “YIBKQIOZSROMNDGD”, “type”, “comment”)");

			return aHelp;
		}

		public SCmdMarkupGet(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms)
		{
		}

		/// <summary>
		/// Run this command.
		/// </summary>
		/// <returns>True if this command should be sticky on the command line.</returns>
		public override Boolean Run(out List<String> pReturnValues)
		{
			ReportRun();

			// The return list is created before any check, so an empty result still hands back an
			// empty list.
			pReturnValues = new List<String>();

			// Fewer than two parameters bypass this block and reach the exception at the end.
			if (m_oParameters.Count >= 2)
			{
				Document aDoc = m_oScriptEngine.ActiveDocument;

				// Page number
				Int32 nPageIndex;

				if (Int32.TryParse(m_oParameters[0], out nPageIndex))
					nPageIndex--;
				else
					nPageIndex = -1;

				if (nPageIndex < 0 || nPageIndex >= aDoc.DocCatalog.Pages.Count)
					throw new Exception("Invalid MarkupGet PageIndex");

				Page aPage = aDoc.DocCatalog.Pages[nPageIndex];
				aPage.LoadAnnotations(false);

				String strMarkerUID = m_oParameters[1];

				AnnotationMarkup aMarkup = aPage.FindAnnotation(strMarkerUID) as AnnotationMarkup;

				if (aMarkup == null)
					throw new Exception("Invalid Markup ID");

				// Determine the requested properties, all/filter
				HashSet<String> fFilters = null;

				// With only two parameters fFilters stays null. Otherwise every further parameter
				// is a property name, lowercased so that "Subject" and "subject" name one filter.
				if (m_oParameters.Count > 2)
				{
					fFilters = new HashSet<String>();
					for(Int32 nParam = 2; nParam < m_oParameters.Count; nParam++)
					{
						String strFilter = m_oParameters[nParam].ToLower();
						if (!fFilters.Contains(strFilter))
							fFilters.Add(strFilter);
					}
				}

				// Now retrieve the properties.
				Dictionary<String, String> fProperties = this.GetMarkupProperties(aMarkup, fFilters);

				// Return the property(s)
				if (fProperties.Count == 0)
					return true;

				if (fProperties.Count == 1)
					pReturnValues.Add(fProperties[fProperties.Keys.First()]);
				else
					pReturnValues.Add(ScriptUtilities.EncodeDictionary(fProperties));

				return true;
			}

			throw new Exception("Invalid MarkupGet Parameters");
		}


		/// <summary>
		/// Builds the property dictionary for one markup. Each key is tested against pFilters, and
		/// many keys are first tested against the markup's SupportedProperties bit flags, so a
		/// filtered request for an unsupported property simply produces no entry.
		/// </summary>
		private Dictionary<String, String> GetMarkupProperties(AnnotationMarkup pAnn, HashSet<String> pFilters)
		{
			Dictionary<String, String> fProperties = new Dictionary<String, String>();

			if (SCmdMarkupGet.CheckFilter(KEY_TYPE, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_TYPE, pAnn.SubType);

			// The page is reported 1-based, matching the index the script passes in: page index 0
			// reports as "1".
			if (SCmdMarkupGet.CheckFilter(KEY_PAGE, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_PAGE, (pAnn.Page.Index + 1).ToString());

			// The author entry is filled from the markup's Title.
			if (SCmdMarkupGet.CheckFilter(KEY_AUTHOR, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_AUTHOR, pAnn.Title);

			if (SCmdMarkupGet.CheckFilter(KEY_SUBJECT, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_SUBJECT, pAnn.Subject);

			if (SCmdMarkupGet.CheckFilter(KEY_COMMENT, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_COMMENT, pAnn.Contents);

			if (SCmdMarkupGet.CheckFilter(KEY_COLOR, pFilters))
			{
				// Special case for FreeText, Since the "line color" and "interior color" are hard coded in the annotation, we need to use the Line color instead of the fill color.
				System.Drawing.Color fColor;
				AnnotationFreeText pFreeText = pAnn as AnnotationFreeText;
				if (pFreeText != null)
					fColor = pFreeText.LineColor;
				else
					fColor = pAnn.Color;

				SCmdMarkupGet.SetData(fProperties, KEY_COLOR, ScriptUtilities.EncodeColor(fColor));
			}

			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill)
			{
				if (SCmdMarkupGet.CheckFilter(KEY_COLOR_FILL, pFilters))
					SCmdMarkupGet.SetData(fProperties, KEY_COLOR_FILL, ScriptUtilities.EncodeColor(pAnn.InteriorColor));
			}

			// Text color comes from the rich text's default color, and only for markups flagged
			// with ColorFont.
			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.ColorFont) == AnnotationPropertyEnu.ColorFont)
			{
				if (SCmdMarkupGet.CheckFilter(KEY_COLOR_TEXT, pFilters))
					SCmdMarkupGet.SetData(fProperties, KEY_COLOR_TEXT, ScriptUtilities.EncodeColor(pAnn.RichText.DefaultColor));
			}

			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity)
			{
				if (SCmdMarkupGet.CheckFilter(KEY_OPACITY, pFilters))
					SCmdMarkupGet.SetData(fProperties, KEY_OPACITY, pAnn.Opacity.ToString(PDFUtil.NFI));
			}

			// Fill opacity comes from a shape only when it reports SupportsFillOpacity and the
			// filter passes; otherwise a FreeText markup supplies its own OpacityFill.
			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.OpacityFill) == AnnotationPropertyEnu.OpacityFill)
			{
				AnnotationShapeBase pShape = pAnn as AnnotationShapeBase;
				if (pShape != null && pShape.SupportsFillOpacity && SCmdMarkupGet.CheckFilter(KEY_OPACITY_FILL, pFilters))
				{
					SCmdMarkupGet.SetData(fProperties, KEY_OPACITY_FILL, pShape.OpacityFill.ToString(PDFUtil.NFI));
				}
				else
				{
					AnnotationFreeText pFreeText = pAnn as AnnotationFreeText;
					if (pFreeText != null)
					{
						if (SCmdMarkupGet.CheckFilter(KEY_OPACITY_FILL, pFilters))
							SCmdMarkupGet.SetData(fProperties, KEY_OPACITY_FILL, pFreeText.OpacityFill.ToString(PDFUtil.NFI));
					}
				}
			}

			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.Rotation) == AnnotationPropertyEnu.Rotation)
			{
				if (SCmdMarkupGet.CheckFilter(KEY_ROTATION, pFilters))
					SCmdMarkupGet.SetData(fProperties, KEY_ROTATION, pAnn.DisplayRotation.ToString(PDFUtil.NFI));
			}

			// The parent entry appears only for replies, and the grouped entry only for grouped
			// markups, always as "True"; neither entry is ever written as empty or false.
			if (pAnn.InReplyTo != null && SCmdMarkupGet.CheckFilter(KEY_PARENT, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_PARENT, pAnn.InReplyTo.NameID);

			if (pAnn.IsGrouped && SCmdMarkupGet.CheckFilter(KEY_GROUPED, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_GROUPED, true.ToString());

			// A markup with no state history reports "None" as its status.
			String strStatus = (pAnn.StateLatest != null) ? pAnn.StateLatest.State : "None";
			if (SCmdMarkupGet.CheckFilter(KEY_STATUS, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_STATUS, strStatus);

			// Checked and Locked use Boolean.ToString, giving "True" or "False".
			if (SCmdMarkupGet.CheckFilter(KEY_CHECKED, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_CHECKED, pAnn.Checked.ToString());

			if (SCmdMarkupGet.CheckFilter(KEY_LOCKED, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_LOCKED, pAnn.Locked.ToString());

			if (SCmdMarkupGet.CheckFilter(KEY_DATECREATED, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_DATECREATED, ScriptUtilities.ToISO8601Date(pAnn.CreationDate));

			if (SCmdMarkupGet.CheckFilter(KEY_DATEMODIFIED, pFilters))
				SCmdMarkupGet.SetData(fProperties, KEY_DATEMODIFIED, ScriptUtilities.ToISO8601Date(pAnn.ModDate));

			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth)
			{
				if (SCmdMarkupGet.CheckFilter(KEY_LINEWIDTH, pFilters))
					SCmdMarkupGet.SetData(fProperties, KEY_LINEWIDTH, pAnn.BorderWidth.ToString(PDFUtil.NFI));
			}

			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation)
			{
				// The position keys are the literal names x and y, not base class constants.
				var pPoint = pAnn.LayoutLocation;

				if (SCmdMarkupGet.CheckFilter("x", pFilters))
					SCmdMarkupGet.SetData(fProperties, "x", pPoint.X.ToString(PDFUtil.NFI));

				if (SCmdMarkupGet.CheckFilter("y", pFilters))
					SCmdMarkupGet.SetData(fProperties, "y", pPoint.Y.ToString(PDFUtil.NFI));
			}

			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.LayoutSize) == AnnotationPropertyEnu.LayoutSize)
			{
				var pSize = pAnn.LayoutSize;

				if (SCmdMarkupGet.CheckFilter(KEY_WIDTH, pFilters))
					SCmdMarkupGet.SetData(fProperties, KEY_WIDTH, pSize.Width.ToString(PDFUtil.NFI));

				if (SCmdMarkupGet.CheckFilter(KEY_HEIGHT, pFilters))
					SCmdMarkupGet.SetData(fProperties, KEY_HEIGHT, pSize.Height.ToString(PDFUtil.NFI));
			}

			if ((pAnn.SupportedProperties & AnnotationPropertyEnu.LineStyle) == AnnotationPropertyEnu.LineStyle)
			{
				if (SCmdMarkupGet.CheckFilter(KEY_LINESTYLE, pFilters))
				{
					// Dashed borders report the pattern matched by MatchDashPattern. Solid and
					// every other style fall through to the border effect: None gives solid, and
					// Cloudy chooses by intensity, so 1.0 gives CLOUDY1 while 1.5 or 2.0 gives
					// CLOUDY2. Any other effect adds no line style entry.
					switch (pAnn.BorderStyle)
					{
						case Annotation.BorderStyleEnu.Dashed:
							SetData(fProperties, KEY_LINESTYLE, MatchDashPattern(pAnn.BorderPattern));
							break;
						case Annotation.BorderStyleEnu.Solid:
						default:
						{
							switch (pAnn.BorderEffect)
							{
								case Annotation.BorderEffectEnum.None:
									SetData(fProperties, KEY_LINESTYLE, KEY_LINESTYLE_SOLID);
									break;
								case Annotation.BorderEffectEnum.Cloudy:
									if (pAnn.BorderEffectIntensity < 1.5f)
										SetData(fProperties, KEY_LINESTYLE, KEY_LINESTYLE_CLOUDY1);
									else
										SetData(fProperties, KEY_LINESTYLE, KEY_LINESTYLE_CLOUDY2);
									break;
							}
							break;
						}
					}
				}
			}

			// Space and layer are added only when non-empty; a markup with no optional content
			// group, or whose group text is empty, gets no layer entry.
			if (SCmdMarkupGet.CheckFilter(KEY_SPACE, pFilters))
			{
				var strSpace = pAnn.GetSpace();
				if (!String.IsNullOrEmpty(strSpace))
					SCmdMarkupGet.SetData(fProperties, KEY_SPACE, strSpace);
			}

			if (SCmdMarkupGet.CheckFilter(KEY_LAYER, pFilters))
			{
				String strLayer = null;
				IOCGroup aLayer = pAnn.GetOptionalContentGroup();
				if (aLayer != null)
					strLayer = aLayer.ToString();

				if (!String.IsNullOrEmpty(strLayer))
					SCmdMarkupGet.SetData(fProperties, KEY_LAYER, strLayer);
			}

			return fProperties;
		}
	}
}
