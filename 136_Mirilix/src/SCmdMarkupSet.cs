/*
 * Applies a dictionary of property values to one markup on a page of the active document. Run
 * requires three arguments and checks that the document allows commenting. It then finds the
 * markup by its ID on the one-based page, decodes the dictionary, and passes both to RunHelper.
 * RunHelper first applies the review status and the checked flag, then sets the other properties
 * inside an Edit call that is always followed by Rebuild, even when a value fails. Most keys are
 * applied only when the markup's SupportedProperties include the matching flag, and a key that is
 * absent leaves its property as it was.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix
{
    namespace Script
    {
        namespace Commands
        {
            /// <summary>
            /// The KEY_ and VAL_ names used below are not declared in this class, so they are
            /// inherited through ASCmdMarkup.
            /// </summary>
            internal class SCmdMarkupSet : ASCmdMarkup
            {
                #region Constants
                public const String NAME = "MarkupSet";

                public const String NAME_LOWER = "markupset";

                public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
                #endregion Constants

                // ==============================================================
                #region Properties
                public override ScriptCmdTypeEnum CmdType
                {
                    get
                    {
                        return SCmdMarkupSet.CMD_TYPE;
                    }
                }
                #endregion Properties


                // ==============================================================
                #region Class Methods
                internal static HelpSCmd _AddHelpInfo()
                {
                    // The help lists no return type, which matches the parameterless Run that
                    // reports failures only by exceptions.
                    HelpSCmd rRet = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Sets properties for a particular markup. The data is passed in as a string \r\ndictionary containing key/value pairs. Refer to the %%Markups%% section \r\nfor description of the available properties.");

                    rRet.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
                    rRet.AddParam("pMarkupID", SCmdParamType.String, false, "", "ID associated with the markup");
                    // The default "{'':''}" shows the expected form, a single-quoted key/value
                    // dictionary, as in the example below.
                    rRet.AddParam("pData", SCmdParamType.String, false, "{'':''}", "Markup properties as a string dictionary");

                    rRet.AddExample(SCmdExampleType.Script, "MarkupSet(1, “YIBKQIOZSROMNDGD”, “{'comment':'The color is red','color':'#FF0000'}”)");

                    return rRet;
                }
                #endregion Class Methods


                // ==============================================================
                #region Constructor
                public SCmdMarkupSet(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
                    : base(pScriptEngine, pCmd, pParms)
                {
                }
                #endregion Constructor


                // ==============================================================
                #region Instance Methods
                public override bool Run()
                {
                    this.ReportRun();

                    // Exactly three arguments are required, the page index, markup ID and encoded
                    // data; any other count throws.
                    if (this.m_oParameters.Count == 3)
                    {
                        // Get Document
                        DradeZa.Document rDoc = this.m_oScriptEngine.ActiveDocument;

                        // The permission check comes before any parsing, so a document without
                        // comment rights fails with the same message whatever the arguments.
                        if (!rDoc.DocSecurityFlags.CanComment)
                        {
                            throw new System.Exception("Permission Denied");
                        }

                        // Get Parameters
                        int nIndex;
                        // The index is one-based, so "1" selects page 0. Non-numeric text becomes
                        // -1 and fails the range check, as do "0" and any value above the page
                        // count.
                        if (Int32.TryParse(this.m_oParameters[0], out nIndex) == true)
                            nIndex--;
                        else
                            nIndex = -1;

                        if ((nIndex < 0) || (nIndex >= rDoc.DocCatalog.Pages.Count))
                            throw new System.Exception("Invalid MarkupSet PageIndex");

                        // Get Page
                        DradeZa.Page rPage = rDoc.DocCatalog.Pages[nIndex];

                        // Make sure that the annotations on the page are loaded before they are accessed
                        rPage.Annotations.Load(false);

                        String sID = this.m_oParameters[1];
                        // The as cast yields null both when no annotation has the ID and when the
                        // annotation found is not a markup, and both cases throw the same error.
                        AnnotationMarkup rMU = rPage.Annotations.Find(sID) as AnnotationMarkup;

                        if (rMU == null)
                            throw new System.Exception("Invalid Markup ID");

                        // Get Data
                        Dictionary<string, string> dData;
                        // RunHelper looks up only the names it knows, so other keys are ignored.
                        // Its author key is written to Title and its comment key to Contents.
                        dData = ScriptUtilities.DecodeDictionary(this.m_oParameters[2]);

                        // Set Data
                        this.RunHelper(rMU, dData);
                    }
                    else
                        throw new System.Exception("Invalid MarkupSet Parameters");

                    return true;
                }

                /// <summary>
                /// Applies the values of the dictionary to the markup
                /// </summary>
                private void RunHelper(AnnotationMarkup pMU, Dictionary<String, String> pDict)
                {
                    // Get state
                    String sStatus;
                    // The status is applied before every other key and outside the Edit and
                    // Rebuild block below, so it stays set even if a later value throws.
                    if (pDict.TryGetValue(KEY_STATUS, out sStatus) == true)
                    {
                        // A new review state is added only when it differs from the current one.
                        // With no state yet, "None" is skipped, and a request for the state the
                        // markup already has adds nothing.
                        if (((Object)pMU.StateLatest == (Object)null && sStatus != "None") ||
                            (((Object)pMU.StateLatest != (Object)null) && (sStatus != pMU.StateLatest.State)))
                        {
                            // Only the five listed state names are accepted, and any other
                            // differing text throws. A value equal to the current state never
                            // reaches this switch.
                            switch (sStatus)
                            {
                                case AnnotationState.STATE_ACCEPTED:
                                case AnnotationState.STATE_REJECTED:
                                case AnnotationState.STATE_CANCELLED:
                                case AnnotationState.STATE_COMPLETED:
                                case AnnotationState.STATE_NONE:
                                    pMU.AddState(AnnotationState.MODEL_REVIEW, sStatus);
                                    break;
                                default:
                                    throw new System.Exception("Invalid State: " + sStatus);
                            }
                        }
                    }

                    // Get Checked
                    Boolean bChecked;
                    // sStatus is reused as the output of every lookup below, so at any point it
                    // holds only the value of the most recent key found.
                    if (pDict.TryGetValue(KEY_CHECKED, out sStatus) == true)
                    {
                        // Only "true" or "false" in any letter case are accepted here; "1" or
                        // "yes" throws.
                        if (Boolean.TryParse(sStatus, out bChecked) == false)
                            throw new System.Exception("Invalid boolean: " + sStatus);

                        // The property is assigned only when the value changes, so an unchanged
                        // flag does not call the setter.
                        if (pMU.Checked != bChecked)
                            pMU.Checked = bChecked;
                    }

                    // set properties possible on all same way
                    try
                    {
                        // Begin Edit
                        pMU.Edit();

                        // Set Author
                        if (pDict.TryGetValue(KEY_AUTHOR, out sStatus) == true)
                            pMU.Title = sStatus;

                        // Set Subject
                        if (pDict.TryGetValue(KEY_SUBJECT, out sStatus) == true)
                            pMU.Subject = sStatus;

                        // Set Comment
                        if (pDict.TryGetValue(KEY_COMMENT, out sStatus) == true)
                            pMU.Contents = sStatus;

                        // Set Color
                        if (pDict.TryGetValue(KEY_COLOR, out sStatus) == true)
                        {
                            // A free text markup takes the color key as its LineColor, and every
                            // other markup takes it as its main Color.
                            AnnotationFreeText rAF = pMU as AnnotationFreeText;
                            if (rAF != null)
                            {
                                rAF.LineColor = ScriptUtilities.DecodeColor(sStatus).ToBBColor();
                            }
                            else
                            {
                                pMU.Color = ScriptUtilities.DecodeColor(sStatus).ToBBColor();
                            }
                        }

                        // The fill color is applied only to markups whose SupportedProperties
                        // include InteriorColor; for any other markup the key is ignored without
                        // an error.
                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.InteriorColor) == SupportedPropertyTypeEnum.InteriorColor)
                        {
                            if (pDict.TryGetValue(KEY_COLOR_FILL, out sStatus) == true)
                                pMU.InteriorColor = ScriptUtilities.DecodeColor(sStatus).ToBBColor();
                        }

                        // The text color is set on all of the markup's rich text, and only when
                        // FontColor is supported.
                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.FontColor) == SupportedPropertyTypeEnum.FontColor)
                        {
                            if (pDict.TryGetValue(KEY_COLOR_TEXT, out sStatus) == true)
                                pMU.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.All, ScriptUtilities.DecodeColor(sStatus).ToBBColor());
                        }

                        // Set Opacity
                        float opacity;
                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.Opacity) == SupportedPropertyTypeEnum.Opacity)
                        {
                            if (pDict.TryGetValue(KEY_OPACITY, out sStatus) == true)
                            {
                                // Opacity must parse with PDFUtil.NFI and lie between 0 and 1
                                // inclusive: "0.5" is applied, while "1.5" or "50" throws.
                                if (Single.TryParse(sStatus, NumberStyles.Float, PDFUtil.NFI, out opacity) == true &&
                                    opacity >= 0.0f && opacity <= 1.0f)
                                    pMU.Opacity = opacity;
                                else
                                    throw new System.Exception("Invalid Opacity: " + sStatus);
                            }
                        }

                        // Set Fill Opacity
                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.OpacityFill) == SupportedPropertyTypeEnum.OpacityFill)
                        {
                            if (pDict.TryGetValue(KEY_OPACITY_FILL, out sStatus) == true)
                            {
                                // The value is validated even when the markup is neither a
                                // fill-capable shape nor a free text, in which case nothing is
                                // set.
                                if (Single.TryParse(sStatus, NumberStyles.Float, PDFUtil.NFI, out opacity) == true &&
                                    opacity >= 0.0f && opacity <= 1.0f)
                                {
                                    // A shape is tried first and used only if it reports
                                    // SupportsFillOpacity; otherwise the free text cast is tried.
                                    AnnotationShapeBase shape = pMU as AnnotationShapeBase;
                                    if (shape != null && shape.SupportsFillOpacity)
                                    {
                                        shape.OpacityFill = opacity;
                                    }
                                    else
                                    {
                                        AnnotationFreeText ft = pMU as AnnotationFreeText;
                                        if (ft != null)
                                        {
                                            ft.OpacityFill = opacity;
                                        }
                                    }

                                }
                                else
                                    throw new System.Exception("Invalid Opacity: " + sStatus);
                            }
                        }

                        // Set Rotation
                        float rotation;
                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.Rotation) == SupportedPropertyTypeEnum.Rotation)
                        {
                            if (pDict.TryGetValue(KEY_ROTATION, out sStatus) == true)
                            {
                                // Rotation must lie between 0 and 360 inclusive, so "-90" throws,
                                // and both 0 and 360 are accepted.
                                if (Single.TryParse(sStatus, NumberStyles.Float, PDFUtil.NFI, out rotation) == true &&
                                    rotation >= 0.0f && rotation <= 360.0f)
                                    pMU.DisplayRotation = rotation;
                                else
                                    throw new System.Exception("Invalid Rotation: " + sStatus);
                            }
                        }

                        // Set Locked
                        Boolean bLocked;
                        // Locked is assigned whenever the key is present, with no
                        // SupportedProperties check and no comparison with the current value.
                        if (pDict.TryGetValue(KEY_LOCKED, out sStatus) == true)
                        {
                            if (Boolean.TryParse(sStatus, out bLocked) == false)
                                throw new System.Exception("Invalid boolean: " + sStatus);

                            pMU.Locked = bLocked;
                        }

                        // Set Linewidth
                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.Border) == SupportedPropertyTypeEnum.Border)
                        {
                            if (pDict.TryGetValue(KEY_LINEWIDTH, out sStatus) == true)
                            {
                                float newWidth;
                                float fMinWidth = 0;
                                // Ink markups accept widths up to 72 and all others up to 12: a
                                // width of 20 is set on an ink markup but throws on any other
                                // type. Zero is allowed for both.
                                float fMaxWidth = pMU is AnnotationInk ? 72.0f : 12.0f;   // 72 limit only for ink markups
                                if (Single.TryParse(sStatus, NumberStyles.Float, PDFUtil.NFI, out newWidth) == true &&
                                    newWidth >= fMinWidth && newWidth <= fMaxWidth)
                                    pMU.BorderWidth = newWidth;
                                else
                                    throw new System.Exception("Invalid Line Width: " + sStatus);
                            }
                        }


                        // The location starts from the current LayoutLocation, so giving only x
                        // keeps the old y. For example, a location of (50, 80) with x "100"
                        // becomes (100, 80).
                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.PartialSetSizeLoc) == SupportedPropertyTypeEnum.PartialSetSizeLoc)
                        {
                            BBPointF loc = pMU.LayoutLocation;
                            float fX = loc.X;
                            float fY = loc.Y;

                            if (pDict.TryGetValue(KEY_X, out sStatus) == true)
                            {
                                float fT;
                                if (Single.TryParse(sStatus, NumberStyles.Float, PDFUtil.NFI, out fT) == true)
                                    fX = fT;
                                else
                                    throw new System.Exception("Invalid X: " + sStatus);
                            }

                            if (pDict.TryGetValue(KEY_Y, out sStatus) == true)
                            {
                                float fT;
                                if (Single.TryParse(sStatus, NumberStyles.Float, PDFUtil.NFI, out fT) == true)
                                    fY = fT;
                                else
                                    throw new System.Exception("Invalid Y: " + sStatus);
                            }

                            // This assignment runs whenever the flag is set, and it writes back
                            // the current values when neither x nor y was given.
                            pMU.LayoutLocation = new BBPointF(fX, fY);
                        }

                        // The size uses the same PartialSetSizeLoc flag as the location and works
                        // the same way, so giving only a width keeps the current height.
                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.PartialSetSizeLoc) == SupportedPropertyTypeEnum.PartialSetSizeLoc)
                        {
                            BBSizeF size = pMU.LayoutSize;
                            float fWidth = size.Width;
                            float fHeight = size.Height;

                            if (pDict.TryGetValue(KEY_WIDTH, out sStatus) == true)
                            {
                                float fT;
                                if (Single.TryParse(sStatus, NumberStyles.Float, PDFUtil.NFI, out fT) == true)
                                    fWidth = fT;
                                else
                                    throw new System.Exception("Invalid Width: " + sStatus);
                            }

                            if (pDict.TryGetValue(KEY_HEIGHT, out sStatus) == true)
                            {
                                float fT;
                                if (Single.TryParse(sStatus, NumberStyles.Float, PDFUtil.NFI, out fT) == true)
                                    fHeight = fT;
                                else
                                    throw new System.Exception("Invalid Height: " + sStatus);
                            }

                            pMU.LayoutSize = new BBSizeF(fWidth, fHeight);
                        }

                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.BorderStyle) == SupportedPropertyTypeEnum.BorderStyle)
                        {
                            if (pDict.TryGetValue(KEY_LINESTYLE, out sStatus) == true)
                            {
                                // These defaults describe a plain solid border with no effect, and
                                // the solid case leaves them as they are.
                                Annotation.BorderStyleEnu eStyle = Annotation.BorderStyleEnu.None;
                                float[] aPattern = null;
                                Annotation.BorderEffectEnum eEffect = Annotation.BorderEffectEnum.None;
                                int nEffect = 0;

                                // A name that matches no case also keeps the defaults, so an
                                // unknown line style sets a solid border without throwing.
                                switch (sStatus)
                                {
                                    case KEY_LINESTYLE_SOLID:
                                        break;
                                    case KEY_LINESTYLE_DASHED1:
                                        eStyle = Annotation.BorderStyleEnu.Dashed;
                                        // Each dashed case sets the Dashed style together with its
                                        // matching VAL_ pattern array.
                                        aPattern = VAL_LINESTYLE_DASHED1;
                                        break;
                                    case KEY_LINESTYLE_DASHED2:
                                        eStyle = Annotation.BorderStyleEnu.Dashed;
                                        aPattern = VAL_LINESTYLE_DASHED2;
                                        break;
                                    case KEY_LINESTYLE_DASHED3:
                                        eStyle = Annotation.BorderStyleEnu.Dashed;
                                        aPattern = VAL_LINESTYLE_DASHED3;
                                        break;
                                    case KEY_LINESTYLE_DASHED4:
                                        eStyle = Annotation.BorderStyleEnu.Dashed;
                                        aPattern = VAL_LINESTYLE_DASHED4;
                                        break;
                                    case KEY_LINESTYLE_DASHED5:
                                        eStyle = Annotation.BorderStyleEnu.Dashed;
                                        aPattern = VAL_LINESTYLE_DASHED5;
                                        break;
                                    case KEY_LINESTYLE_DASHED6:
                                        eStyle = Annotation.BorderStyleEnu.Dashed;
                                        aPattern = VAL_LINESTYLE_DASHED6;
                                        break;
                                    case KEY_LINESTYLE_CLOUDY1:
                                        // The cloudy styles need BorderEffect support, and without
                                        // it they fall back to the solid defaults. CLOUDY1 sets an
                                        // intensity of 1 and CLOUDY2 sets 2.
                                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.BorderEffect) == SupportedPropertyTypeEnum.BorderEffect)
                                        {
                                            eEffect = Annotation.BorderEffectEnum.Cloudy;
                                            nEffect = 1;
                                        }
                                        break;
                                    case KEY_LINESTYLE_CLOUDY2:
                                        if ((pMU.SupportedProperties & SupportedPropertyTypeEnum.BorderEffect) == SupportedPropertyTypeEnum.BorderEffect)
                                        {
                                            eEffect = Annotation.BorderEffectEnum.Cloudy;
                                            nEffect = 2;
                                        }
                                        break;
                                }


                                // All four border values are written together, so a dashed style
                                // clears any cloud effect and a cloudy style clears any dash
                                // pattern.
                                pMU.BorderStyle = eStyle;
                                pMU.BorderPattern = aPattern;
                                pMU.BorderEffect = eEffect;
                                pMU.BorderEffectIntensity = nEffect;
                            }
                        }

                    }
                    finally
                    {
                        // Rebuild runs in the finally block, so values set before a key that
                        // throws stay on the markup and are rebuilt, while keys later in the
                        // sequence are not applied.
                        pMU.Rebuild();
                    }

                }
                #endregion Instance Methods
            }
        }
    }
}
