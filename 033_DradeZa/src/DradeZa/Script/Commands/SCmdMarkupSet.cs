/*
 * Sets properties of one markup annotation on a page. Run requires three parameters and comment
 * permission on the active document. It converts the one-based page index to zero-based, loads
 * that page's annotations and finds the markup by ID. It then decodes the third parameter as a
 * key/value dictionary and hands it to SetMarkup. SetMarkup applies status and checked state
 * first, then calls Edit and applies each recognised key, most of them only when the annotation's
 * SupportedProperties has the matching flag. Rebuild is called in a finally block. Keys come from
 * ASCmdMarkup constants, except the literal "x" and "y", and any key not looked up is ignored.
 */
namespace DradeZa.Script.Commands
{
    using DradeZa.Annotations;
    using DradeZa.Util;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using ContentEditor;
    using Fonts.RichText;

    /// <summary>
    /// <see cref="SCmdMarkupSet"/> is a script command to set a markup values on a given page.
    /// </summary>
    internal class SCmdMarkupSet : ASCmdMarkup
    {
        /// <summary>
        /// Name of the Script Command
        /// </summary>
        public const string NAME = "MarkupSet";

        /// <summary>
        /// Name of the Script Command in lower case.
        /// </summary>
        public const string NAME_LOWER = "markupset";

        /// <summary>
        /// Script Engine Command Type
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        /// <summary>
        /// Gets the Script Command type for this command
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get 
            {
                return CMD_TYPE;
            }
        }

        /// <summary>
        /// Builds the help entry for this command. pData is a single string holding a dictionary of
        /// property names and values.
        /// </summary>
        internal static HelpSCmd getSCHelp()
        {
            HelpSCmd lHelp = new HelpSCmd(SCmdMarkupSet.NAME, SCmdMarkupSet.CMD_TYPE, "Sets properties for a particular markup. The data is passed in as a string \r\n" +
                "dictionary containing key/value pairs. Refer to the %%Markups%% section \r\n" +
                "for description of the available properties.");

            lHelp.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
            lHelp.AddParam("pMarkupID", SCmdParamType.String, false, string.Empty, "ID associated with the markup");
            // The default "{'':''}" shows the quoted key:value form that
            // ScriptUtilities.DecodeDictionary is given in Run.
            lHelp.AddParam("pData", SCmdParamType.String, false, "{'':''}", "Markup properties as a string dictionary");

            lHelp.AddExample(SCmdExampleType.Script, "MarkupSet(1, “YIBKQIOZSROMNDGD”, “{'comment':'The color is red','color':'#FF0000'}”)");
            return lHelp;
        }

        /// <summary>
        /// Initializes a new instance of the SCmdMarkupSet class.
        /// </summary>
        /// <param name="pScriptEngine">Script Engine creating this command.</param>
        /// <param name="pCmd">Command raw text.</param>
        /// <param name="pParms">Command parameters.</param>
        public SCmdMarkupSet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) 
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Run the Scrip Command.
        /// </summary>
        /// <returns>True if command completed.</returns>
        public override bool Run()
        {
            ReportRun();

            // Exactly three parameters are accepted: page index, markup ID and data dictionary.
            if (m_oParameters.Count == 3)
            {
                Document lDoc = m_oScriptEngine.ActiveDocument;

                // The permission check comes before any parameter parsing, so a document that
                // forbids comments is rejected even when the other parameters are also bad.
                if (!lDoc.DocSecurityFlags.CanComment)
                {
                    throw new Exception("Permission Denied");
                }

                // Script page numbers are one-based. For example, "1" becomes 0, while "0" becomes
                // -1 and fails the range check below.
                int lPageIndex;
                if (int.TryParse(m_oParameters[0], out  lPageIndex))
                {
                    lPageIndex--;
                }
                else
                {
                    // Text that does not parse is forced to -1, so it is rejected by the same
                    // range check as an out-of-range number.
                    lPageIndex = -1;
                }

                // The valid script range is 1 through Pages.Count, which is 0 through Pages.Count
                // - 1 after the decrement.
                if ((lPageIndex < 0) || (lPageIndex >= lDoc.DocCatalog.Pages.Count))
                {
                    throw new Exception("Invalid MarkupSet PageIndex");
                }

                Page lPage = lDoc.DocCatalog.Pages[lPageIndex];
                // Annotations are loaded before FindAnnotation so the lookup can see them.
                lPage.LoadAnnotations(false);

                string lMarkupID = m_oParameters[1];

                // The as cast means an ID that belongs to an annotation which is not an
                // AnnotationMarkup also yields null. It produces the same "Invalid Markup ID"
                // error as an unknown ID.
                AnnotationMarkup lAnnot = lPage.FindAnnotation(lMarkupID) as AnnotationMarkup;
                if (lAnnot == null)
                {
                    throw new Exception("Invalid Markup ID");
                }

                // Get our dictionary and get the data.
                Dictionary<string, string> lDictionary = ScriptUtilities.DecodeDictionary(m_oParameters[2]);

                // Any exception SetMarkup throws propagates to the caller, so Run returns true
                // only when every supplied key was applied.
                SetMarkup(lAnnot, lDictionary);
            }
            else
            {
                throw new Exception("Invalid MarkupSet Parameters");
            }

            return true;
        }

        /// <summary>
        /// Sets markup attribute values.
        /// </summary>
        /// <param name="pAnnot">Annotation to be updated.</param>
        /// <param name="pDictionary">Dictionary containing the markup settings to update</param>
        private void SetMarkup(AnnotationMarkup pAnnot, Dictionary<string, string> pDictionary)
        {
            string lValue;

            // A new Review state is added only when the value differs from the current one, and a
            // markup with no state counts as "None". For example, with no state, "None" does
            // nothing; with latest state Accepted, "Rejected" adds a new state while "Accepted"
            // does nothing.
            if (pDictionary.TryGetValue(KEY_STATUS, out lValue))
            {
                if ((pAnnot.StateLatest == null && lValue != "None") ||
                    (pAnnot.StateLatest != null && lValue != pAnnot.StateLatest.State))
                {
                    // Only these five values are accepted. Because this runs before the try block,
                    // an invalid state throws before Edit, so no other key is applied and Rebuild
                    // is not called.
                    switch (lValue)
                    {
                        case "Accepted":
                        case "Rejected":
                        case "Cancelled":
                        case "Completed":
                        case "None":
                            pAnnot.AddState("Review", lValue);
                            break;
                        default:
                            throw new Exception("Invalid State: " + lValue);
                    }
                }
            }

            if (pDictionary.TryGetValue(KEY_CHECKED, out lValue))
            {
                bool lBool;
                // Only text that bool.TryParse accepts, such as "true" or "False", is allowed.
                // Anything else throws here, unlike InsertPages, which falls back to false.
                if (!bool.TryParse(lValue, out lBool))
                {
                    throw new Exception("Invalid boolean: " + lValue);
                }

                // Checked is assigned only when it changes, so a matching value leaves the
                // property untouched.
                if (lBool != pAnnot.Checked)
                {
                    pAnnot.Checked = lBool;
                }
            }

           // Rebuild in the finally block runs even when a later key throws. Keys applied before
           // the failure therefore stay changed; for example, a valid comment plus an opacity of
           // "2" keeps the new comment and then throws.
           try
            {
                pAnnot.Edit();

                if (pDictionary.TryGetValue(KEY_AUTHOR, out lValue))
                {
                    // The author key is stored in the annotation's Title.
                    pAnnot.Title = lValue;
                }

                if (pDictionary.TryGetValue(KEY_SUBJECT, out lValue))
                {
                    pAnnot.Subject = lValue;
                }

                if (pDictionary.TryGetValue(KEY_COMMENT, out lValue))
                {
                    pAnnot.Contents = lValue;
                }

                if (pDictionary.TryGetValue(KEY_COLOR, out lValue))
                {
                    // Free text markups take this color as their LineColor. Every other markup
                    // takes it as Color.
                    AnnotationFreeText lAnnotFreeText = pAnnot as AnnotationFreeText;
                    if (lAnnotFreeText != null)
                    {
                        lAnnotFreeText.LineColor = ScriptUtilities.DecodeColor(lValue);
                    }
                    else
                    {
                        pAnnot.Color = ScriptUtilities.DecodeColor(lValue);
                    }
                }

                // This check and the ones like it skip a key silently when the annotation lacks
                // the matching SupportedProperties flag, so an unsupported key causes no error.
                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill)
                {
                    if (pDictionary.TryGetValue(KEY_COLOR_FILL, out lValue))
                    {
                        pAnnot.InteriorColor = ScriptUtilities.DecodeColor(lValue);
                    }
                }

                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.ColorFont) == AnnotationPropertyEnu.ColorFont)
                {
                    if (pDictionary.TryGetValue(KEY_COLOR_TEXT, out lValue))
                    {
                        // Text color is applied as a style on the annotation's rich text, not as a
                        // property of the annotation itself.
                        pAnnot.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, ScriptUtilities.DecodeColor(lValue));
                    }
                }

                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity)
                {
                    if (pDictionary.TryGetValue(KEY_OPACITY, out lValue))
                    {
                        float lFloat;
                        // Opacity must parse with PDFUtil.NFI and fall in 0 to 1 inclusive. For
                        // example, "0.5" is accepted and "50" throws.
                        if (float.TryParse(lValue, NumberStyles.Float, PDFUtil.NFI, out lFloat) &&
                            lFloat >= 0.0f && lFloat <= 1.0f)
                        {
                            pAnnot.Opacity = lFloat;
                        }
                        else
                        {
                            throw new Exception("Invalid Opacity: " + lValue);
                        }
                    }
                }
                
                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.OpacityFill) == AnnotationPropertyEnu.OpacityFill)
                {
                    if (pDictionary.TryGetValue(KEY_OPACITY_FILL, out lValue))
                    {
                        float lFloat;
                        if (float.TryParse(lValue, NumberStyles.Float, PDFUtil.NFI, out lFloat) &&
                            lFloat >= 0.0f && lFloat <= 1.0f)
                        {
                            // Fill opacity goes to a shape that reports SupportsFillOpacity,
                            // otherwise to a free text markup. A valid value on any other
                            // annotation is accepted but not stored.
                            AnnotationShapeBase lAnnotShape = pAnnot as AnnotationShapeBase;

                            if (lAnnotShape != null && lAnnotShape.SupportsFillOpacity)
                            {
                                lAnnotShape.OpacityFill = lFloat;
                            }
                            else
                            {
                                AnnotationFreeText lAnnotText = pAnnot as AnnotationFreeText;
                                if (lAnnotText != null)
                                {
                                    lAnnotText.OpacityFill = lFloat;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("Invalid Opacity: " + lValue);
                        }
                    }
                }

                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.Rotation) == AnnotationPropertyEnu.Rotation)
                {
                    if (pDictionary.TryGetValue(KEY_ROTATION, out lValue))
                    {
                        float lFloat;
                        // Rotation must be 0 to 360 inclusive. For example, "90" is accepted and
                        // "-90" throws.
                        if (float.TryParse(lValue, NumberStyles.Float, PDFUtil.NFI, out lFloat) &&
                            lFloat >= 0.0f && lFloat <= 360.0f)
                        {
                            pAnnot.DisplayRotation = lFloat;
                        }
                        else
                        {
                            throw new Exception("Invalid Rotation: " + lValue);
                        }
                    }
                }

                // Locked has no SupportedProperties check and is assigned whenever the key is
                // present, even when the value is unchanged.
                if (pDictionary.TryGetValue(KEY_LOCKED, out lValue))
                {
                    bool lBool;
                    if (!bool.TryParse(lValue, out lBool))
                    {
                        throw new Exception("Invalid boolean: " + lValue);
                    }

                    pAnnot.Locked = lBool;
                }

                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth)
                {
                    if (pDictionary.TryGetValue(KEY_LINEWIDTH, out lValue))
                    {
                        float lFloat;
                        float lMin = 0.0f;
                        // The upper bound is 12 points by default and 72 for ink. For example,
                        // "20" is accepted on an ink markup and throws on any other markup.
                        float lMax = 12.0f; // default: 12 points

                        if (pAnnot is AnnotationInk)
                        {
                            lMax = 72.0f;
                        }

                        if (float.TryParse(lValue, NumberStyles.Float, PDFUtil.NFI, out lFloat) &&
                            lFloat >= lMin && lFloat <= lMax)
                        {
                            pAnnot.BorderWidth = lFloat;
                        }
                        else
                        {
                            throw new Exception("Invalid Line Width: " + lValue);
                        }
                    }
                }

                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation)
                {
                    // Starting from the current location means a missing "x" or "y" keeps that
                    // coordinate. LayoutLocation is reassigned whenever the property is supported,
                    // even if neither key is present.
                    PointF lLayoutLocation = pAnnot.LayoutLocation;

                    float lX = lLayoutLocation.X;
                    float lY = lLayoutLocation.Y;

                    // The literal "x" and "y" are used here instead of ASCmdMarkup key constants.
                    if (pDictionary.TryGetValue("x", out lValue))
                    {
                        float lFloat;
                        if (float.TryParse(lValue, NumberStyles.Float, PDFUtil.NFI, out lFloat))
                        {
                            lX = lFloat;
                        }
                        else
                        {
                            throw new Exception("Invalid X: " + lValue);
                        }
                    }

                    if (pDictionary.TryGetValue("y", out lValue))
                    {
                        float lFloat;
                        if (float.TryParse(lValue, NumberStyles.Float, PDFUtil.NFI, out lFloat))
                        {
                            lY = lFloat;
                        }
                        else
                        {
                            throw new Exception("Invalid Y: " + lValue);
                        }
                    }

                    pAnnot.LayoutLocation = new PointF(lX, lY);
                }

                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.LayoutSize) == AnnotationPropertyEnu.LayoutSize)
                {
                    // As with location, a missing width or height keeps the current value, and
                    // LayoutSize is reassigned whenever the property is supported.
                    SizeF lLayoutSize = pAnnot.LayoutSize;

                    float lWidth = lLayoutSize.Width;
                    float lHeight = lLayoutSize.Height;

                    if (pDictionary.TryGetValue(KEY_WIDTH, out lValue))
                    {
                        float lFloat;
                        if (float.TryParse(lValue, NumberStyles.Float, PDFUtil.NFI, out lFloat))
                        {
                            lWidth = lFloat;
                        }
                        else
                        {
                            throw new Exception("Invalid Width: " + lValue);
                        }
                    }

                    if (pDictionary.TryGetValue(KEY_HEIGHT, out lValue))
                    {
                        float lFloat;
                        if (float.TryParse(lValue, NumberStyles.Float, PDFUtil.NFI, out lFloat))
                        {
                            lHeight = lFloat;
                        }
                        else
                        {
                            throw new Exception("Invalid Height: " + lValue);
                        }
                    }
                    pAnnot.LayoutSize = new SizeF(lWidth, lHeight);
                }

                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.LineStyle) == AnnotationPropertyEnu.LineStyle)
                {
                    // All four border properties are assigned after the switch, so choosing any
                    // style also resets the pattern, effect and intensity. A value that matches no
                    // case leaves the solid defaults, so the border becomes solid without an
                    // error.
                    if (pDictionary.TryGetValue(KEY_LINESTYLE, out lValue))
                    {
                        // Figure out what this line style is and update the annotation settings.
                        // For simplicity, we'll assume no effect and if one is found we'll check
                        // support and set accordingly.
                        Annotation.BorderStyleEnu lBorderStyle = Annotation.BorderStyleEnu.Solid;
                        float[] lPattern = null;
                        Annotation.BorderEffectEnum lLineEffect = Annotation.BorderEffectEnum.None;
                        int lEffectIntensity = 0;

                        switch (lValue)
                        {
                            case ASCmdMarkup.KEY_LINESTYLE_SOLID:
                                // Nothing more to be set.
                                break;

                            // Each dashed style takes its dash pattern from the matching
                            // ASCmdMarkup constant.
                            case ASCmdMarkup.KEY_LINESTYLE_DASHED1:
                                lBorderStyle = Annotation.BorderStyleEnu.Dashed;
                                lPattern = ASCmdMarkup.VAL_LINESTYLE_DASHED1;
                                break;

                            case ASCmdMarkup.KEY_LINESTYLE_DASHED2:
                                lBorderStyle = Annotation.BorderStyleEnu.Dashed;
                                lPattern = ASCmdMarkup.VAL_LINESTYLE_DASHED2;
                                break;

                            case ASCmdMarkup.KEY_LINESTYLE_DASHED3:
                                lBorderStyle = Annotation.BorderStyleEnu.Dashed;
                                lPattern = ASCmdMarkup.VAL_LINESTYLE_DASHED3;
                                break;

                            case ASCmdMarkup.KEY_LINESTYLE_DASHED4:
                                lBorderStyle = Annotation.BorderStyleEnu.Dashed;
                                lPattern = ASCmdMarkup.VAL_LINESTYLE_DASHED4;
                                break;

                            case ASCmdMarkup.KEY_LINESTYLE_DASHED5:
                                lBorderStyle = Annotation.BorderStyleEnu.Dashed;
                                lPattern = ASCmdMarkup.VAL_LINESTYLE_DASHED5;
                                break;

                            case ASCmdMarkup.KEY_LINESTYLE_DASHED6:
                                lBorderStyle = Annotation.BorderStyleEnu.Dashed;
                                lPattern = ASCmdMarkup.VAL_LINESTYLE_DASHED6;
                                break;

                            // A cloudy style sets the effect only when the annotation supports
                            // LineEffect, and the border style stays Solid either way. Without
                            // that support it ends up as a plain solid border.
                            case ASCmdMarkup.KEY_LINESTYLE_CLOUDY1:
                                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect)
                                {
                                    lLineEffect = Annotation.BorderEffectEnum.Cloudy;
                                    lEffectIntensity = 1;
                                }
                                break;

                            case ASCmdMarkup.KEY_LINESTYLE_CLOUDY2:
                                if ((pAnnot.SupportedProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect)
                                {
                                    lLineEffect = Annotation.BorderEffectEnum.Cloudy;
                                    // The two cloudy styles differ only in intensity, which is 1
                                    // or 2.
                                    lEffectIntensity = 2;
                                }
                                break;
                        }

                        pAnnot.BorderStyle = lBorderStyle;
                        pAnnot.BorderPattern = lPattern;
                        pAnnot.BorderEffect = lLineEffect;
                        pAnnot.BorderEffectIntensity = lEffectIntensity;
                    }
                }
            }
            finally
            {
                // Pairs with the Edit call at the top of the try block and runs on both success
                // and failure.
                pAnnot.Rebuild();
            }
        }
    }
}
