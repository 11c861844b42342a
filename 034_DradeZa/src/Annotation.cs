using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts;

namespace DradeZa
{
    namespace Annotations
    {
        public partial class Annotation : DocObject, IPDFRichTextHost
        {
            #region Public Methods

            #region General
            /// <summary>
            /// Calculates Annotation new bounding box based on a control point and the new point 'pPoint'.
            /// </summary>
            /// <param name="pControlPoint">The control point that needs to be resized</param>
            /// <param name="pPoint">New location of the control point</param>
            /// <returns></returns>
            public virtual BBRectangleF CalculateNewRectangle(ControlPoint pControlPoint, BBPointF pPoint)
            {
                // The four corners are taken from the current control points, mapped back through
                // the appearance matrix. Here p1 is lower-left, p10 upper-left, p11 lower-right
                // and p01 upper-right. The result is built in that unrotated space.
                ControlPointData cpData = this.ControlPointData;

                BBPointF p = BBPointF.Empty;
                BBPointF p2 = BBPointF.Empty;
                BBPointF p3 = BBPointF.Empty;

                // The dragged point goes through the same mapping, so its X and Y can be mixed
                // with the corner coordinates directly.
                BBPointF p0 = BackThroughTheAAMatrix(pPoint);
                BBPointF p1 = BackThroughTheAAMatrix(cpData.ControlPointLowerLeft.PointF);
                BBPointF p01 = BackThroughTheAAMatrix(cpData.ControlPointUpperRight.PointF);
                BBPointF p10 = BackThroughTheAAMatrix(cpData.ControlPointUpperLeft.PointF);
                BBPointF p11 = BackThroughTheAAMatrix(cpData.ControlPointLowerRight.PointF);

                // Each branch sets p (left X and bottom Y), p2 (right X) and p3 (top Y). It also
                // records the opposite corner or edge as the anchor that stays fixed while
                // dragging. If pControlPoint matches no branch, all three stay BBPointF.Empty and
                // the anchor is left unchanged.
                if (pControlPoint == cpData.ControlPointLowerLeft)
                {
                    p = p0;
                    p3 = new BBPointF(p0.X, p10.Y);
                    p2 = new BBPointF(p11.X, p0.Y);
                    // Lower-left drag: for example, corners (10,10)-(110,60) with the drag at
                    // (30,5) give (30,5)-(110,60).
                    cpData.AnchorPoint = cpData.ControlPointUpperRight;
                }
                else if (pControlPoint == cpData.ControlPointLowerRight)
                {
                    p2 = p0;
                    p = new BBPointF(p1.X, p0.Y);
                    p3 = p10;
                    cpData.AnchorPoint = cpData.ControlPointUpperLeft;
                }
                else if (pControlPoint == cpData.ControlPointUpperLeft)
                {
                    p3 = p0;
                    p = new BBPointF(p0.X, p1.Y);
                    p2 = p11;
                    cpData.AnchorPoint = cpData.ControlPointLowerRight;
                }
                else if (pControlPoint == cpData.ControlPointUpperRight)
                {
                    // Upper-right drag keeps the lower-left corner p1 and moves only the right X
                    // and top Y.
                    p2 = new BBPointF(p0.X, p11.Y);
                    p3 = new BBPointF(p10.X, p0.Y);
                    p = p1;
                    cpData.AnchorPoint = cpData.ControlPointLowerLeft;
                }
                else if (pControlPoint == cpData.ControlPointStretchLeft)
                {
                    // Edge drags change a single coordinate. A left stretch moves only X and keeps
                    // both Ys of the current box.
                    p = new BBPointF(p0.X, p1.Y);
                    p3 = new BBPointF(p0.X, p10.Y);
                    p2 = p11;
                    cpData.AnchorPoint = cpData.ControlPointUpperRight;
                }
                else if (pControlPoint == cpData.ControlPointStretchRight)
                {
                    p = p1;
                    p3 = p10;
                    p2 = new BBPointF(p0.X, p11.Y);
                    cpData.AnchorPoint = cpData.ControlPointUpperLeft;
                }
                else if (pControlPoint == cpData.ControlPointStretchTop)
                {
                    // Top stretch: only the top Y follows the drag; left, right and bottom come
                    // from the existing corners.
                    p = p1;
                    p3 = new BBPointF(p10.X, p0.Y);
                    p2 = p11;
                    cpData.AnchorPoint = cpData.ControlPointLowerLeft;
                }
                else if (pControlPoint == cpData.ControlPointStretchBottom)
                {
                    p = new BBPointF(p1.X, p0.Y);
                    p3 = p10;
                    p2 = new BBPointF(p11.X, p0.Y);
                    cpData.AnchorPoint = cpData.ControlPointUpperLeft;
                }

                // Min and Max let a drag past the anchor flip the box instead of producing a
                // negative width or height. For example, dragging the left edge of
                // (10,10)-(110,60) to X=150 gives (110,10)-(150,60).
                return BBRectangleF.FromLTRB(Math.Min(p.X, p2.X), Math.Min(p.Y, p3.Y),
                                Math.Max(p.X, p2.X), Math.Max(p.Y, p3.Y));
            }

            /// <summary>
            /// Creates a default Annotation. 'NEW' annotations should derive from this one.
            /// </summary>
            protected virtual void CreateDefault()
            {
                // A new annotation gets a page back-reference, the Print flag and a red color. The
                // m_iFlags and m_oColor fields are set together with their dictionary entries so
                // that both hold the same values.
                m_oDict[KEY_TYPE] = new PDFName("Annot", false);
                m_oDict["P"] = m_oParent.PDFXRefPtr;
                m_iFlags = (uint)AnnotFlags.Print;
                m_oDict["F"] = new PDFNumberInt((int)this.m_iFlags);
                m_oColor = BBColor.Red;
                m_oDict["C"] = ColorToPDFArray(m_oColor);
            }

            /// <summary>
            /// Parse the annotation's dictionary. 'OPEN' annotations should derive from this one.
            /// </summary>
            /// <param name="pBuildStreams">Should rebuild the appearance streams</param>
            /// <param name="pApplyUserUnitScale">Should the rectangle be scaled using the document's user unit</param>
            /// <exception cref="ArgumentException"></exception>
            protected virtual void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
            {
                // The subtype is read by a direct cast, so a missing or non-name Subtype entry
                // throws here rather than being defaulted.
                m_sSubType = ((PDFName)m_oDict[KEY_SUBTYPE]).Value;

                m_rRectBox = PDFRectangle.ArrayToRectangleF(m_oDoc,
                    m_oDoc.GetXRefItem(m_oDict[KEY_RECT]) as PDFArray, BBRectangleF.Empty);

                // User-unit scaling is applied only on request, so callers that already work in
                // scaled units do not scale twice.
                if (pApplyUserUnitScale)
                {
                    m_rRectBox = PDFRectangle.ScaleRectangle(m_rRectBox, this.UserUnit);
                }

                PDFObject obj = m_oDict[KEY_CONTENTS];

                // The hyperlink check is cleared before Contents is reread, so a stale result
                // cannot outlive a text change.
                this.ClearHyperlinkCheck();

                if (obj != null)
                {
                    // Contents may be stored as a string or a name. Line feeds are turned into
                    // carriage returns so line breaks have a single form in m_sContents. Any other
                    // object type leaves m_sContents unchanged.
                    if (obj is PDFString)
                    {
                        PDFTextString str = new PDFTextString(obj as PDFString);
                        m_sContents = str.Value;
                        m_sContents = m_sContents.Replace('\n', '\r');
                    }
                    else if (obj is PDFName)
                    {
                        m_sContents = (obj as PDFName).Value;
                        m_sContents = m_sContents.Replace('\n', '\r');
                    }
                }
                else
                    m_sContents = null;

                // Empty Annotation Name string should be treated as if the name was missing.
                obj = m_oDict[KEY_NM];
                // When NM is absent the current m_sNameID is kept. BuildName then replaces a null
                // or empty name with a generated unique ID.
                this.NameID = (obj != null) ? (obj as PDFString).Value : m_sNameID;
                this.BuildName();

                obj = m_oDict["M"];
                m_sModDate = (obj != null) ? (m_oDoc.GetXRefItem(obj) as PDFString).Value : null;

                obj = m_oDict["F"];
                // A missing F entry means no flags (0).
                m_iFlags = (uint)((obj != null) ? (m_oDoc.GetXRefItem(obj) as PDFNumber).ValueInt : 0);

                // With pBuildStreams false, the manager loaded earlier is reused and the NoDraw
                // flags keep their current values.
                if (pBuildStreams)
                {
                    this.RebuildAppearanceStreamManager();
                    this.NoDrawRolling = !this.AppearanceStreamManager.HasRolloverGroup;
                    this.NoDrawDown = !this.AppearanceStreamManager.HasDownGroup;
                }

                // The annotation's appearance box comes from the normal appearance form when one
                // exists, otherwise from Rect.
                AppearanceStream oNormalAS = this.AppearanceStreamManager.Normal;

                if (oNormalAS != null)
                {
                    FormObject oFormNormalChild = oNormalAS.FormObject;
                    m_rAPBBox = oFormNormalChild.BBox;
                }
                else
                    m_rAPBBox = m_rRectBox;

                // Trigger actions are loaded only when a trigger object already exists. The AA
                // dictionary is applied before the click action A.
                if (m_oPrivate_Trigger != null)
                {
                    obj = m_oDict[KEY_AA];
                    m_oPrivate_Trigger.UpdateDictionary(obj);
                    obj = m_oDict["A"];
                    m_oPrivate_Trigger.SetClickAction(obj);
                    this.PostTriggerLoad(m_oPrivate_Trigger);
                }

                PDFArray array = m_oDoc.GetXRefItem(m_oDict["C"]) as PDFArray;

                if (array != null)
                {
                    // Only a three-component color array is read as RGB. Values of 1 or less are
                    // treated as 0..1 and scaled; larger values are taken as 0..255 and capped at
                    // 255. For example, 0.5 becomes 127.5, which Convert.ToInt32 rounds to even,
                    // giving 128. A value of exactly 1 maps to 255.
                    if (array.Length == 3)
                    {
                        float r = (float)(m_oDoc.GetXRefItem(array[0]) as PDFNumber).ValueFloat,
                              g = (float)(m_oDoc.GetXRefItem(array[1]) as PDFNumber).ValueFloat,
                              b = (float)(m_oDoc.GetXRefItem(array[2]) as PDFNumber).ValueFloat;
                        int iR = Convert.ToInt32(r <= 1 ? r * 255 : Math.Min(255, r));
                        int iG = Convert.ToInt32(g <= 1 ? g * 255 : Math.Min(255, g));
                        int iB = Convert.ToInt32(b <= 1 ? b * 255 : Math.Min(255, b));
                        m_oColor = BBColor.FromArgb(iR, iG, iB);
                    }
                    // Else it likely is an array 0 or 1 length because it is an invisible color, and we want to leave the default color
                    else if(array.Length == 0)
                        m_oColor = this.DefaultColor;
                }
                else
                    m_oColor = this.DefaultColor;

                // A BS dictionary takes precedence over the older Border array, and its presence
                // alone selects BS mode. Width defaults to 1, and an unknown or missing style name
                // stays Solid.
                var temp = m_oDoc.GetXRefItem(m_oDict[KEY_BS]);

                if (temp != null)
                {
                    m_eBorderMode = BorderModeEnu.BS;
                    m_eBorderStyle = BorderStyleEnu.Solid;

                    PDFDictionary BSdict = (temp as PDFDictionary);
                    temp = BSdict["W"];

                    m_fBorderWidth = (temp != null) ? (m_oDoc.GetXRefItem(temp) as PDFNumber).ValueFloat : 1.0f;

                    temp = BSdict["S"];

                    if (temp != null)
                    {
                        switch ((temp as PDFName).Value)
                        {
                            case "S":
                                m_eBorderStyle = BorderStyleEnu.Solid;
                                break;
                            case "D":
                                m_eBorderStyle = BorderStyleEnu.Dashed;
                                break;
                            case "B":
                                m_eBorderStyle = BorderStyleEnu.Beveled;
                                break;
                            case "I":
                                m_eBorderStyle = BorderStyleEnu.Inset;
                                break;
                            case "U":
                                m_eBorderStyle = BorderStyleEnu.Underline;
                                break;
                            case "F":
                                m_eBorderStyle = BorderStyleEnu.Fill;
                                break;
                        }
                    }

                    // A dash pattern is read only for the Dashed style. If any entry is zero or
                    // negative, the whole border falls back to mode None, width 1 and Solid style.
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        PDFArray dDashArray = m_oDoc.GetXRefItem(BSdict["D"]) as PDFArray;

                        if (dDashArray != null)
                        {
                            m_fBorderPattern = new float[dDashArray.Length];

                            for (int i = 0; i < dDashArray.Length; i++)
                                m_fBorderPattern[i] = (dDashArray[i] as PDFNumber).ValueFloat;

                            if (m_fBorderPattern.Any(x => x <= 0))
                            {
                                m_eBorderMode = BorderModeEnu.None;
                                m_fBorderWidth = 1.0f;
                                m_eBorderStyle = BorderStyleEnu.Solid;
                            }
                        }
                        else
                            m_fBorderPattern = new float[] { 3.0f };    //This is the mentioned default in the spec
                    }
                }
                else
                {
                    // The Border array is used only when there is no BS dictionary. The width is
                    // read from its third element, and an optional fourth element gives the dash
                    // pattern.
                    PDFArray border = m_oDoc.GetXRefItem(m_oDict[KEY_BORDER]) as PDFArray;

                    if (border != null && border.Length > 2)
                    {
                        m_eBorderMode = BorderModeEnu.Border;
                        m_fBorderWidth = (border[2] as PDFNumber).ValueFloat;

                        // If the fourth element is not an array, the border is reset to mode None,
                        // width 1 and Solid.
                        if (border.Length > 3)
                        {
                            PDFArray borderDashss = border[3] as PDFArray;
                            if (borderDashss != null)
                            {
                                m_fBorderPattern = new float[borderDashss.Length];
                                for (int i = 0; i < borderDashss.Length; i++)
                                    m_fBorderPattern[i] = (borderDashss[i] as PDFNumber).ValueFloat;
                            }
                            else
                            {
                                m_eBorderMode = BorderModeEnu.None;
                                m_fBorderWidth = 1.0f;
                                m_eBorderStyle = BorderStyleEnu.Solid;
                            }
                        }
                    }
                    else
                    {
                        // With neither BS nor Border, the width comes from DefaultBorderWidth,
                        // which derived annotations may override, and the border mode is None.
                        m_fBorderWidth = this.DefaultBorderWidth;
                        m_eBorderStyle = BorderStyleEnu.Solid;
                        m_eBorderMode = BorderModeEnu.None;
                    }
                }

                PDFDictionary oBorderEffect = m_oDoc.GetXRefItem(m_oDict[KEY_BORDER_EFFECT]) as PDFDictionary;

                if (oBorderEffect != null)
                {
                    PDFName s = oBorderEffect["S"] as PDFName;

                    if (s != null)
                    {
                        if (s.Value == "C")
                            m_eBorderEffect = BorderEffectEnum.Cloudy;
                        else
                            m_eBorderEffect = BorderEffectEnum.None;
                    }
                    else
                        m_eBorderEffect = BorderEffectEnum.None;

                    PDFNumber i = oBorderEffect["I"] as PDFNumber;

                    if (i != null)
                        m_fBorderEffectIntensity = i.ValueFloat;
                    else
                    {
                        m_eBorderEffect = BorderEffectEnum.None;
                        m_fBorderEffectIntensity = 0.0f;
                    }

                    // The invert flag defaults to false when the entry is absent or is not a
                    // boolean.
                    PDFBool inv = oBorderEffect[KEY_BORDER_EFFECT_INVERT] as PDFBool;

                    if (inv != null)
                        m_bBorderEffectInverted = inv.Value;
                    else
                        m_bBorderEffectInverted = false;
                }
                else
                {
                    m_eBorderEffect = BorderEffectEnum.None;
                    m_fBorderEffectIntensity = 0.0f;
                    m_bBorderEffectInverted = false;
                }

                // The optional-content group is looked up only when OC is an indirect reference.
                // An inline value, or no OC entry, leaves m_oIOCGroup as it was.
                PDFXRefPtr oOCGroupPtr = m_oDict[KEY_OC] as PDFXRefPtr;

                if (oOCGroupPtr != null)
                    m_oIOCGroup = m_oDoc.DocCatalog.OCPropertiesLookup(oOCGroupPtr);

                // Load fonts for current AS streams
                if (m_oFonts != null)
                    m_oFonts.Clear();

                // The font list is rebuilt from scratch. Fonts are loaded from the normal
                // appearance first, then from rollover and down, but only when those groups exist.
                LoadFonts(this.AppearanceStreamManager.Normal);

                if (this.AppearanceStreamManager.HasRolloverGroup)
                    LoadFonts(this.AppearanceStreamManager.Rollover);

                if (this.AppearanceStreamManager.HasDownGroup)
                    LoadFonts(this.AppearanceStreamManager.Down);
            }

            /// <summary>
            /// The default color, if no color is defined in the annotation. To be implemented by each derived annotation.
            /// </summary>
            protected virtual BBColor DefaultColor
            {
                get
                {
                    return BBColor.Transparent;
                }
            }

            /// <summary>
            /// The default border width, if no border width is define in the annotation. To be implemented by each derived annotation.
            /// </summary>
            protected virtual float DefaultBorderWidth
            {
                get
                {
                    return 1.0f;
                }
            }

            /// <summary>
            /// Rebuild the appearance streams for this annotation.
            /// </summary>
            public void RebuildAppearanceStreams()
            {
                this.RebuildAppearanceStreamManager();
            }

            /// <summary>
            /// Reloads the appearance stream manager from the annotation's AP and AS entries.
            /// </summary>
            protected void RebuildAppearanceStreamManager()
            {
                // The manager instance is reused and emptied rather than replaced, so any object
                // holding a reference to it sees the reloaded streams.
                if (m_oPrivate_AppearanceStreamManager == null)
                    m_oPrivate_AppearanceStreamManager = new AppearanceStreamManager();
                else
                    m_oPrivate_AppearanceStreamManager.RemoveAll();

                // AS may be missing or not a name; it is then passed as null.
                this.LoadAPStream(m_oDoc.GetXRefItem(m_oDict[KEY_AP]), m_oDoc.GetXRefItem(m_oDict[KEY_AS]) as PDFName);
            }

            /// <summary>
            /// Builds the data dictionaries of this annotation and of the given annotation using the
            /// GetDataFlgs.ForCompare flag and compares them.
            /// </summary>
            /// <param name="pAnnotation">Annotation to compared to</param>
            /// <param name="pIncludeDrawingData">Markup drawing data</param>
            /// <returns>Result of comparing the two data dictionaries</returns>
            public virtual bool CompareData(Annotation pAnnotation, bool pIncludeDrawingData)
            {
                // Both annotations are serialized with the same flags into fresh dictionaries, so
                // the comparison covers only what GetData writes for comparison.
                PDFDictionary oNewDict = new PDFDictionary();
                PDFDictionary oSavedDict = new PDFDictionary();
                GetDataFlgs flag = GetDataFlgs.ForCompare;
                if (pIncludeDrawingData)
                {
                    flag |= GetDataFlgs.IncludeDrawingData;
                }

                this.GetData(oNewDict, flag);
                pAnnotation.GetData(oSavedDict, flag);

                return oNewDict.CompareData(oSavedDict);
            }

            internal void SetNameID(string pName)
            {
                // Unlike BuildName, this overwrites any existing name. The NM entry is written
                // only when SetNameIfMissing allows it.
                this.NameID = pName;

                if (SetNameIfMissing)
                    m_oDict[KEY_NM] = new PDFString(m_sNameID, PDFStringEncodeEnum.NONE);
            }

            private void BuildName()
            {
                // A null or empty name counts as missing and gets a generated unique ID.
                if (string.IsNullOrEmpty(m_sNameID))
                {
                    this.NameID = PDFUtil.BuildUniqueID();

                    if (SetNameIfMissing)
                        m_oDict[KEY_NM] = new PDFString(m_sNameID, PDFStringEncodeEnum.NONE);
                }
            }
            #endregion

            #region AP
            /// <summary>
            /// Gets a specific appearance stream (ie AP/D/Off etc).
            /// </summary>
            /// <param name="pTypeKey">The type-being e.g. 'D' (Down), 'R' (rollover) or 'N' (Normal)</param>
            /// <param name="pOnOff">on/off state key, not used when null</param>
            /// <returns>A PDFStream representing the on/off appearance stream based on the typekey (if it exists)</returns>
            internal PDFStream GetAPStream(string pTypeKey, string pOnOff)
            {
                // AP/<type> may hold a stream directly or a dictionary of state streams. A direct
                // stream is returned whatever pOnOff is. A state dictionary with a null pOnOff
                // yields null, because the dictionary itself is not a stream.
                PDFObject oAP = m_oDoc.GetXRefItem(m_oDict[KEY_AP]);

                if (oAP != null && oAP is PDFDictionary)
                {
                    PDFDictionary oAPd = oAP as PDFDictionary;
                    oAP = m_oDoc.GetXRefItem(oAPd[pTypeKey]);

                    // The extra PDFStream test is needed because a stream is also a dictionary
                    // here, and a direct stream must not be looked into as a state dictionary.
                    if (oAP is PDFDictionary && !(oAP is PDFStream))
                    {
                        if (pOnOff != null)
                            oAP = m_oDoc.GetXRefItem((oAP as PDFDictionary)[pOnOff]);
                    }

                    if (oAP != null && oAP is PDFStream)
                    {
                        (oAP as PDFStream).TrimToLength(m_oDoc, false);
                        // Returned streams are first trimmed to their stated length.
                        return oAP as PDFStream;
                    }
                }

                return null;
            }

            /// <summary>
            /// Get all appearance streams.
            /// </summary>
            /// <returns>List of AP streams of all types.</returns>
            internal List<PDFStream> GetAPStreams()
            {
                List<PDFStream> oStreamList = new List<PDFStream>();
                PDFObject oAP = m_oDoc.GetXRefItem(m_oDict[KEY_AP]);

                if (oAP != null && oAP is PDFDictionary)
                {
                    PDFDictionary oAPd = oAP as PDFDictionary;
                    // Both layouts are collected: direct streams under a type key, and every
                    // stream one level down in a state dictionary. The result is empty when AP is
                    // missing or not a dictionary.
                    var odictKeys = oAPd.GetKeys();

                    foreach (string sKey in odictKeys)
                    {
                        oAP = m_oDoc.GetXRefItem(oAPd[sKey]);

                        if (oAP is PDFDictionary && !(oAP is PDFStream))
                        {
                            PDFDictionary oAPDict = oAP as PDFDictionary;
                            var oStreamKeys = oAPDict.GetKeys();

                            foreach (string sStreamKey in oStreamKeys)
                            {
                                oAP = m_oDoc.GetXRefItem(oAPDict[sStreamKey]);

                                if (oAP != null && oAP is PDFStream)
                                {
                                    var oTempStream = oAP as PDFStream;
                                    oTempStream.TrimToLength(m_oDoc, false);
                                    oStreamList.Add(oTempStream);
                                }
                            }
                        }
                        else if (oAP != null && oAP is PDFStream)
                        {
                            var oTempStream = oAP as PDFStream;
                            oTempStream.TrimToLength(m_oDoc, false);
                            oStreamList.Add(oTempStream);
                        }
                    }
                }
                return oStreamList;
            }

            /// <summary>
            /// Check if AP dictionary has any AP streams in it
            /// </summary>
            /// <returns>True if it has at least one AP stream.</returns>
            internal bool HasAPStreams()
            {
                // With the on/off key "*", this is true when N is a dictionary, and because a
                // stream counts as a dictionary, a direct N stream also counts.
                return HasAPStreams("N", "*");
            }

            internal bool HasAPStreams(string pTypeKey, string pOnOff)
            {
                PDFObject oAP = m_oDoc.GetXRefItem(m_oDict[KEY_AP]);

                if (oAP != null && oAP is PDFDictionary)
                {
                    PDFDictionary oAPd = oAP as PDFDictionary;

                    // A type key of "*" means any entry in AP at all.
                    if (pTypeKey == "*")
                        return oAPd.Count > 0;

                    oAP = m_oDoc.GetXRefItem(oAPd[pTypeKey]);

                    if (pOnOff == "*")
                        return oAP is PDFDictionary;

                    // A named state requires a state dictionary containing that key. A null or
                    // empty state requires a direct stream.
                    if (!string.IsNullOrEmpty(pOnOff))
                    {
                        if (oAP is PDFDictionary && !(oAP is PDFStream))
                            return (oAP as PDFDictionary).ContainsKey(pOnOff);
                    }
                    else
                    {
                        return oAP is PDFStream;
                    }
                }

                return false;
            }

            /// <summary>
            /// In the appearance dictionary, the tree generally has three layers: the Type( N, D, R) for Normal, Down, and rollover,
            /// the middle layer has child objects for on or off, which we are removing. So we get rid of the middle layer and only
            /// have the AP dictionary refering to the stream instead of the dictionary which refere to the stream
            /// </summary>
            /// <returns>True if simplify AP dictionary was successful</returns>
            internal bool SimplifyAPStreams()
            {
                PDFObject oAP = m_oDoc.GetXRefItem(m_oDict[KEY_AP]);

                if (oAP != null && oAP is PDFDictionary)
                {
                    PDFDictionary oAPd = oAP as PDFDictionary;
                    oAP = m_oDoc.GetXRefItem(oAPd["N"]);

                    // The state stream kept is On if present, otherwise Off, otherwise the first
                    // key. An empty state dictionary leaves the dictionary itself, which is then
                    // not re-added.
                    if (oAP is PDFDictionary && !(oAP is PDFStream))
                    {
                        if ((oAP as PDFDictionary).ContainsKey(Annotation.KEY_AP_ON))
                            oAP = m_oDoc.GetXRefItem((oAP as PDFDictionary)[Annotation.KEY_AP_ON]);
                        else if ((oAP as PDFDictionary).ContainsKey(Annotation.KEY_AP_OFF))
                            oAP = m_oDoc.GetXRefItem((oAP as PDFDictionary)[Annotation.KEY_AP_OFF]);
                        else
                        {
                            List<string> keys = new List<string>((oAP as PDFDictionary).GetKeys());

                            if (keys.Count > 0)
                                oAP = m_oDoc.GetXRefItem((oAP as PDFDictionary)[keys[0]]);
                        }
                    }

                    // The AP object is marked as edited before it is cleared, so the change is
                    // recorded for saving.
                    m_oDoc.Edit(oAPd.PDFXRefPtrRoot);
                    // Clearing also drops the D and R entries. Only the chosen normal stream is
                    // put back.
                    oAPd.Clear();

                    if (oAP != null && oAP is PDFStream)
                        oAPd.Add("N", oAP.PDFXRefPtr);

                    // This returns true whenever AP is a dictionary, even if no stream was found
                    // and AP is left empty.
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Initialize a new Form Object for annotation and return the new associated Appearance Stream. Display colors
            /// are stored in the normal Appearance Stream.
            /// </summary>
            /// <param name="pNew"> True if the AppearanceStream is newly created </param>
            /// <returns> A new Appearance Stream </returns>
            internal AppearanceStream GetAppearanceStream(out Boolean pNew)
            {
                FormObject oForm = null;
                pNew = false;
                AppearanceStream oAppearanceStream = this.AppearanceStreamManager.Normal;

                // A newly made stream is not added to the manager here. The caller gets pNew =
                // true and has to store it.
                if (oAppearanceStream == null)
                {
                    oForm = new FormObject(this, new PDFRectangle(m_rRectBox));
                    oAppearanceStream = new AppearanceStream(this, oForm);
                    pNew = true;
                }
                return oAppearanceStream;
            }

            /// <summary>
            /// Create new wrapper (if you use one) and main form objects, or get the pointers to them if they have already been created.
            /// Wrapper is the outermost layer in the group <br />
            /// Main is the group that contains the drawing content.
            /// </summary>
            /// <param name="pUseWrapper">True if you would like to use a wrapper group.</param>
            /// <returns>The main and wrapper groups, with flags telling whether each was created.</returns>
            internal GroupFormObject GetGroupFormObjects(Boolean pUseWrapper)
            {
                AppearanceStream oBaseContent = this.AppearanceStreamManager.Normal;
                return Annotation.GetGroupFormObjects(pUseWrapper, oBaseContent, this, m_rRectBox);
            }

            /// <summary>
            /// When the normal appearance already has an inner form, that form is the main one and
            /// the outer form is reused as the wrapper. Otherwise the single existing form is the
            /// main one and a new wrapper is made as its child. With no normal appearance, both are
            /// created, the wrapper as a child of the new main form.
            /// </summary>
            internal static GroupFormObject GetGroupFormObjects(Boolean pUseWrapper, AppearanceStream baseContent, DocObject parent, BBRectangleF rectBox)
            {
                var result = new GroupFormObject();
                result.MainIsNew = false;
                result.WrapperIsNew = false;
                result.Main = null;
                result.Wrapper = null;

                if (baseContent != null)
                {
                    FormObject oBaseForm = baseContent.FormObject;
                    if (baseContent.InnerFormObject != null)
                    {
                        result.Main = baseContent.InnerFormObject; //reserve the inner content Form Object for the graphics
                        result.MainIsNew = false;

                        if (pUseWrapper)
                        {
                            result.Wrapper = oBaseForm; //Many page transforms are applied to the Wrapper
                            result.WrapperIsNew = false;
                        }
                    }
                    else
                    {
                        //This is the hit test case, that use the Wrapper for the graphics
                        result.Main = oBaseForm; //reserve one Form Object for the graphics
                        result.MainIsNew = false;

                        if (pUseWrapper)
                        {
                            //Create child Form Object, which will be used for the the graphics as well as page Matrix
                            result.Wrapper = new FormObject(oBaseForm, new PDFRectangle(rectBox));
                            result.WrapperIsNew = true;
                        }
                    }
                }
                else
                {
                    result.Main = new FormObject(parent, new PDFRectangle(rectBox));
                    result.MainIsNew = true;

                    if (pUseWrapper)
                    {
                        result.Wrapper = new FormObject(result.Main, new PDFRectangle(rectBox));
                        result.WrapperIsNew = true;
                    }
                }

                return result;
            }

            /// <summary>
            /// Create new wrapper (if you use one) and main form objects, or get the pointers to them if they have already been created.
            /// Wrapper is the outermost layer in the group <br />
            /// Main is the group that contains the drawing content.
            /// </summary>
            /// <param name="pMain">Main group</param>
            /// <param name="pWrapper">Wrapper group (Null if pUseWrapper is false).</param>
            /// <param name="pUseWrapper">True if you would like to use a wrapper group.</param>
            /// <param name="pMainNew">True if main group was created.</param>
            /// <param name="pWrapperNew">True if wrapper group was created.</param>
            internal void GetGroupFormObjects(Boolean pUseWrapper, out FormObject pMain, out FormObject pWrapper, out Boolean pMainNew, out Boolean pWrapperNew)
            {
                pMainNew = false;
                pWrapperNew = false;
                pMain = null;
                pWrapper = null;

                // This follows the same rules as the static GroupFormObject overload, returned
                // through out parameters.
                AppearanceStream oBaseContent = this.AppearanceStreamManager.Normal;
                if (oBaseContent != null)
                {
                    FormObject oBaseForm = oBaseContent.FormObject;
                    if (oBaseContent.InnerFormObject != null)
                    {
                        pMain = oBaseContent.InnerFormObject; //reserve the inner content Form Object for the graphics
                        pMainNew = false;

                        if (pUseWrapper)
                        {
                            pWrapper = oBaseForm; //Many page transforms are applied to the Warpper
                            pWrapperNew = false;
                        }
                    }
                    else
                    {
                        //This is the hit test case, that use the Wrapper for the graphics
                        pMain = oBaseForm; //reserve one Form Object for the graphics
                        pMainNew = false;

                        if (pUseWrapper)
                        {
                            //Create child Form Object, which will be used for the the graphics as well as page Matrix
                            pWrapper = new FormObject(oBaseForm, new PDFRectangle(m_rRectBox));
                            pWrapperNew = true;
                        }
                    }
                }
                else
                {
                    pMain = new FormObject(this, new PDFRectangle(m_rRectBox));
                    pMainNew = true;

                    if (pUseWrapper)
                    {
                        pWrapper = new FormObject(pMain, new PDFRectangle(m_rRectBox));
                        pWrapperNew = true;
                    }
                }
            }

            /// <summary>
            /// Get the normal appearance stream.
            /// </summary>
            /// <returns> (May return null) </returns>
            internal AppearanceStream GetNormalAppearanceStream()
            {
                return this.AppearanceStreamManager.Normal;
            }

            /// <summary>
            /// Gets the appearance stream for the current activation and annotation state.
            /// </summary>
            public AppearanceStream GetAppearanceStream()
            {
                // The Activated state takes precedence over the annotation state and always
                // returns the down stream, which may be null.
                if (m_eActivationState == ActivationStateEnu.Activated) //Activated state is regardless of the current IsOpen or IsClosed state
                    return this.AppearanceStreamManager.Down;

                switch (m_eAnnotationState)
                {
                    case AnnotationStateEnu.Normal:
                        return this.AppearanceStreamManager.Normal;
                    case AnnotationStateEnu.Down:
                        return this.AppearanceStreamManager.Down;
                    case AnnotationStateEnu.Rollover:
                        return this.AppearanceStreamManager.Rollover;
                }

                return null;
            }

            /// <summary>
            /// Get an appearance stream for a particular key
            /// </summary>
            /// <param name="pNew"> True if AppearanceStream is newly created </param>
            /// <param name="pKey">Appearance Stream key, such as N, R, or D </param>
            /// <returns>A new or the original Appearance Stream</returns>
            internal AppearanceStream GetAppearanceStream(out Boolean pNew, String pKey)
            {
                return GetAppearanceStream(out pNew, pKey, this.AppearanceStreamManager.ASKey);
            }

            internal AppearanceStream GetAppearanceStream(out Boolean pNew, String pKey, String pASKey, bool pCanSkip = false)
            {
                AppearanceStream oAppearanceStream = null;
                FormObject oForm = null;
                pNew = false;

                // Any key other than D or R is treated like a normal-type lookup. For D and R, the
                // manager is searched only when that group exists.
                if (pKey != "D" && pKey != "R")
                {
                    oAppearanceStream = this.AppearanceStreamManager.Get(pKey, pASKey);
                    if (oAppearanceStream == null)
                    {
                        // With pCanSkip, a missing stream returns null instead of creating a new
                        // one. Otherwise a new stream sized to Rect is returned with pNew = true.
                        if (pCanSkip)
                            return null;

                        oForm = new FormObject(this, new PDFRectangle(m_rRectBox));
                        oAppearanceStream = new AppearanceStream(this, oForm);
                        pNew = true;
                    }
                }
                else if (pKey == "D")
                {
                    if (this.AppearanceStreamManager.HasDownGroup)
                    {
                        oAppearanceStream = this.AppearanceStreamManager.Get(pKey, pASKey);

                        if (oAppearanceStream == null)
                        {
                            if (pCanSkip)
                                return null;

                            FormObject oRollOut = new FormObject(this, new PDFRectangle(m_rRectBox));
                            oAppearanceStream = new AppearanceStream(this, oRollOut);
                            pNew = true;
                        }
                    }
                    else
                    {
                        if (pCanSkip)
                            return null;

                        oForm = new FormObject(this, new PDFRectangle(m_rRectBox));
                        oAppearanceStream = new AppearanceStream(this, oForm);
                        pNew = true;
                    }
                }
                else if (pKey == "R")
                {
                    if (this.AppearanceStreamManager.HasRolloverGroup)
                    {
                        oAppearanceStream = this.AppearanceStreamManager.Get(pKey, pASKey);

                        if (oAppearanceStream == null)
                        {
                            if (pCanSkip)
                                return null;

                            FormObject oRollOver = new FormObject(this, new PDFRectangle(m_rRectBox));
                            oAppearanceStream = new AppearanceStream(this, oRollOver);
                            pNew = true;
                        }
                    }
                    else
                    {
                        if (pCanSkip)
                            return null;

                        FormObject oRollOver = new FormObject(this, new PDFRectangle(m_rRectBox));
                        oAppearanceStream = new AppearanceStream(this, oRollOver);
                        pNew = true;
                    }
                }

                return oAppearanceStream;
            }

            /// <summary>
            ///  Update Annotation with the new FormObject content and Matrix.  If the FormObject is new, set up all entries as well.
            /// </summary>
            /// <param name="pFormObject"> pre-set FormObject contaiing content stream, and possibly a matrix entry </param>
            /// <param name="pPcb"> Content stream data </param>
            /// <param name="pMatrix"> Transformation matrix </param>
            /// <param name="pNewObject"> True if the Annotation is newly created </param>
            /// <param name="pBBox">The annotation's new bounding box</param>
            internal void SetFormObject(FormObject pFormObject, Stream pPcb, PDFArray pMatrix, Boolean pNewObject, BBRectangleF pBBox)
            {
                SetFormObject(pFormObject, pPcb, pMatrix, pNewObject, pBBox, "N");
            }

            /// <summary>
            ///  Update Annotation with the new FormObject content and Matrix.  If the FormObject is new, set up all entries as well.
            /// </summary>
            /// <param name="pFormObject"> pre-set FormObject contaiing content stream, and possibly a matrix entry </param>
            /// <param name="pPcb"> Content stream data </param>
            /// <param name="pMatrix"> Transformation matrix </param>
            /// <param name="pNewObject"> True if the Annotation is newly created </param>
            /// <param name="pBBox">The annotation's new bounding box</param>
            internal void SetFormObject(FormObject pFormObject, Stream pPcb, PDFArray pMatrix, Boolean pNewObject, BBRectangleF pBBox, string pKey)
            {
                // A new form receives its Matrix, BBox and content before it is attached to AP
                // under pKey, so the attached stream is complete.
                if (pNewObject)
                {
                    //set up Form Object
                    pFormObject.PDFDict["Matrix"] = pMatrix;
                    pFormObject.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(pBBox);
                    pFormObject.SetContentStream(pPcb);

                    SetAPStream(pKey, pFormObject); //Set Annotation's Appearance Stream (AP), which will be used for rendering
                }
                else
                {
                    // An existing appearance is updated in place. It is looked up with no on/off
                    // key, so it must be a direct stream under pKey.
                    PDFStream oAPStream = GetAPStream(pKey, null);

                    SetAPStream(oAPStream, pKey, pPcb, pMatrix, pBBox);
                }
            }
            #endregion
            #endregion
        }
    }
}
