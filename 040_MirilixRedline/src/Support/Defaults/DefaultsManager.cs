/*
 * Keeps one default markup per interaction mode and saves them in the user settings XML.
 * SetDefaultAnnotation turns a markup into a DefaultAnnotationItem and files it under the mode
 * that GetInteractionModeFromAnnotation derives. The item holds the markup's type name, its
 * serialized data and the global PDF resources it needs. GetDefaultAnnotation later rebuilds a
 * fresh markup from that item on the active page. SaveUserSettings and LoadUserSettings write and
 * read the same DefaultAnnotation elements, and loading also puts the saved resources back into
 * the documents' global resource store. SetRedline must run before loading, storing or building
 * defaults, because each of those uses the stored Redline.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.Redline.Support.Defaults;

namespace Mirilix.Redline.Support.Defaults
{
    using Redline = Mirilix.Framework.Redline;

    public class DefaultsManager : IRedlineControl, Mirilix.Framework.IUserSettings
    {
        #region 'DefaultAnnotationItem' of class 'DefaultsManager'

        /// <summary>
        /// Snapshot of a markup that can outlive it: its type name and data, plus the content of
        /// each global PDF resource it refers to, so the default can be rebuilt and saved after the
        /// source markup is gone.
        /// </summary>
        private class DefaultAnnotationItem
        {
            private string sType;
            private string sData;
            /// <summary>
            /// Maps resource ID to content; holds only IDs that resolved in the global store at
            /// capture time, or that were read from XML.
            /// </summary>
            private Dictionary<string, string> oPDFResList;

            public DefaultAnnotationItem(Redline pRedline, Annotation pAnnotation)
            {
                sType = pAnnotation.GetType().ToString();
                sData = pAnnotation.GetData(false);

                oPDFResList = new Dictionary<string, string>();
                // Resources are captured only when the markup says its default needs them. IDs the
                // global store cannot resolve are skipped, so a saved default may carry fewer
                // entries than GlobalResList.
                if (pAnnotation.GlobalResNeededForDefault)
                {
                    List<string> oResIDList = pAnnotation.GlobalResList;
                    foreach (string pResID in oResIDList)
                    {
                        string sContent = null;
                        if (pRedline.Documents.GlobalPDFRes.Get(pResID, out sContent))
                        {
                            this.oPDFResList[pResID] = sContent;
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the layout written by SaveUserSettings below. The Type and Raw children must
            /// exist and hold text, or dereferencing FirstChild throws. Only Raw is zipped hex;
            /// Type is plain text.
            /// </summary>
            public DefaultAnnotationItem(Redline pRedline, XmlNode pNode)
            {
                this.sType = pNode.SelectSingleNode("Type").FirstChild.Value;
                this.sData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);
                this.oPDFResList = new Dictionary<string, string>();

                XmlNodeList pResNodeList = pNode.SelectNodes("Resources");
                if (pResNodeList != null)
                {
                    foreach (XmlNode pResNode in pResNodeList)
                    {
                        try
                        {
                            string sResID = PDFUtil.ZippedHexStringToString(pResNode.SelectSingleNode("ID").FirstChild.Value);
                            string sResData = PDFUtil.ZippedHexStringToString(pResNode.SelectSingleNode("Data").FirstChild.Value);
                            // Each resource is written back into the global store before any
                            // markup is built from this item, so markups rebuilt later can resolve
                            // their resource IDs. A bad resource node is reported and skipped
                            // without dropping the rest.
                            pRedline.Documents.GlobalPDFRes.Set(sResID, sResData);
                            this.oPDFResList[sResID] = sResData;
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }
                    }
                }
            }

            public string Type
            {
                get
                {
                    return this.sType;
                }
            }

            public string Data
            {
                get
                {
                    return this.sData;
                }
            }

            /// <summary>
            /// Each call creates a new markup on the given page from the stored type name and data;
            /// the item itself does not change.
            /// </summary>
            public Annotation BuildAnnotation(Page pPage)
            {
                return pPage.Annotations.Add(this.sType, this.sData, true, false);
            }


            /// <summary>
            /// Writes Type as plain text and Raw as zipped hex, then one Resources element per
            /// captured resource with ID and Data both zipped hex, matching what the XML
            /// constructor reads back.
            /// </summary>
            public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
            {
                pXmlTextWriter.WriteElementString("Type", this.sType);
                pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(this.sData));

                // Save the Global PDF Ress ID and Contents
                List<string> oResIDList = new List<string>(this.oPDFResList.Keys);
                foreach (string sResID in oResIDList)
                {
                    pXmlTextWriter.WriteStartElement("Resources");
                    pXmlTextWriter.WriteElementString("ID", PDFUtil.StringToZippedHexString(sResID));
                    pXmlTextWriter.WriteElementString("Data", PDFUtil.StringToZippedHexString(this.oPDFResList[sResID]));
                    pXmlTextWriter.WriteEndElement();
                }
            }
        }

        #endregion


        private Redline m_oRedline;
        /// <summary>
        /// One default per mode: storing under a mode that already has one replaces the earlier
        /// item.
        /// </summary>
        private Dictionary<InteractionModeEnu, DefaultAnnotationItem> m_oDefaultAnnotationList;

        public DefaultsManager()
        {
            m_oDefaultAnnotationList = new Dictionary<InteractionModeEnu, DefaultAnnotationItem>();
        }

        public void SetRedline(Redline pRedline)
        {
            this.m_oRedline = pRedline;
            // Registration happens here rather than in the constructor because the preference
            // manager is only reachable through the Redline.
            m_oRedline.PreferenceManager.Register("DefaultsManager", this, true);
        }

        public void LoadUserSettings(XmlNode pXmlNode)
        {
			// Each DefaultAnnotation element carries its mode in the Key attribute, as
			// SaveUserSettings writes it. Enum.Parse is case-sensitive here and throws on a Key
			// that is neither a mode name nor a number, which ends the loop. A Key seen twice
			// keeps the later element.
			XmlNodeList oXmlNodeList = pXmlNode.SelectNodes("DefaultAnnotation");
            foreach (XmlNode oXmlNode in oXmlNodeList)
            {
                InteractionModeEnu iKey = (InteractionModeEnu)Enum.Parse(typeof(InteractionModeEnu), oXmlNode.Attributes.GetNamedItem("Key").Value);

                DefaultAnnotationItem pDefaultAnnotationItem = new DefaultAnnotationItem(m_oRedline, oXmlNode);

                m_oDefaultAnnotationList[iKey] = pDefaultAnnotationItem;
            }
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Writes one DefaultAnnotation element per stored mode, with the mode name as the Key
            // attribute and the item's own elements inside; nothing is written when no default has
            // been set.
            foreach (InteractionModeEnu eKeys in m_oDefaultAnnotationList.Keys)
            {
                pXmlTextWriter.WriteStartElement("DefaultAnnotation");

                pXmlTextWriter.WriteAttributeString("Key", eKeys.ToString());

                DefaultAnnotationItem oDefaultAnnotationItem = m_oDefaultAnnotationList[eKeys] as DefaultAnnotationItem;
                oDefaultAnnotationItem.SaveUserSettings(pXmlTextWriter);

                pXmlTextWriter.WriteEndElement();
            }
        }

        public void SetDefaultAnnotation(Annotation pAnnotation)
        {
            // A text highlight is not stored as it is. Its color, subject and opacity are copied
            // onto an ink template, and that ink markup becomes the default instead.
            if (pAnnotation is AnnotationHighlight)
            {
                var oInkTemplate = GetDefaultAnnotation(InteractionModeEnu.AddInkHighlight) as AnnotationInk;
                // With no stored ink-highlight default, a new ink markup is made on the active
                // page with border width 12 and multiply blending. Otherwise the stored default is
                // rebuilt and has Edit called before the copied values are applied.
                if (null == oInkTemplate)
                {
                    oInkTemplate = m_oRedline.ActivePage.Annotations.Add(AnnotationTypeEnu.Ink) as AnnotationInk;
                    oInkTemplate.BorderWidth = 12;
                    oInkTemplate.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply;
                }
                else
                    oInkTemplate.Edit();

                var oMarkupTemplate = pAnnotation as AnnotationHighlight;
                oInkTemplate.Color = oMarkupTemplate.Color;
                oInkTemplate.Subject = oMarkupTemplate.Subject;
                oInkTemplate.Opacity = oMarkupTemplate.Opacity;
                // Rebuild runs after all three copied properties are set and before the item below
                // captures the markup's data.
                oInkTemplate.Rebuild();
                pAnnotation = oInkTemplate;
            }

            // On the highlight path an ink markup arrives here, so its mode comes from the ink's
            // Highlight flag, e.g. AddInkHighlight when it is set. PanZoom means the type has no
            // mode, and such markups get no default.
            InteractionModeEnu eKey = GetInteractionModeFromAnnotation(pAnnotation);
            if (eKey == InteractionModeEnu.PanZoom)
                return;

            // Data and resources are captured now, so later edits to pAnnotation do not change the
            // stored data string.
            DefaultAnnotationItem pDefaultAnnotationItem = new DefaultAnnotationItem(m_oRedline, pAnnotation);

            // Store the new default for this action, overwritting the old one.
            m_oDefaultAnnotationList[eKey] = pDefaultAnnotationItem;
        }

        internal Annotation GetDefaultAnnotation(InteractionModeEnu eKey)
        {
            // Every call builds a new markup on the active page; callers get null when this mode
            // has no stored default.
            if (m_oDefaultAnnotationList.ContainsKey(eKey))
            {
                DefaultAnnotationItem pDefaultAnnotationItem = m_oDefaultAnnotationList[eKey] as DefaultAnnotationItem;
                return pDefaultAnnotationItem.BuildAnnotation(m_oRedline.ActivePage);
            }
            return null;
        }

        /// <summary>
        /// The default annotation of the interaction named by its key, the name of its mode (e.g.
        /// "AddStamp"); null for a key that names no mode.
        /// </summary>
        public Annotation GetDefaultAnnotation(string pKey)
        {
            InteractionModeEnu eKey;
            // Enum.TryParse is case-sensitive here, so "addstamp" yields null. A numeric string
            // also parses and is then looked up as that mode value.
            if (Enum.TryParse(pKey, out eKey))
                return GetDefaultAnnotation(eKey);
            return null;
        }

        // return InteractionMode Key matching the annotation type which is passed in.
        internal InteractionModeEnu GetInteractionModeFromAnnotation(Annotation pAnnotation)
        {
            // Matches on the full name of the runtime type, so only these exact classes map to
            // modes, and a subclass falls to PanZoom unless it is listed. Several types split
            // further on a property, e.g. a dimension line maps to MeasureLength when IsMeasure is
            // true and to AddLeaderLine otherwise.
            switch (pAnnotation.GetType().ToString())
            {
                case "DradeZa.Annotations.AnnotationCircle": return InteractionModeEnu.AddCircle;
                case "DradeZa.Annotations.AnnotationMeasureDiameter": return InteractionModeEnu.MeasureDiameter;
                case "DradeZa.Annotations.AnnotationArc": return InteractionModeEnu.AddArc;
                // Free text maps by its FreeTextType; an unlisted type value maps to AddFreeText,
                // the same as None.
                case "DradeZa.Annotations.AnnotationFreeText": switch ((pAnnotation as AnnotationFreeText).FreeTextType)
                    {
                        case AnnotationFreeText.FreeTextTypeEnu.None: return InteractionModeEnu.AddFreeText;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout: return InteractionModeEnu.AddCallout;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter: return InteractionModeEnu.AddTypewriter;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag: return InteractionModeEnu.AddFlag;
                        default: return InteractionModeEnu.AddFreeText;
                    }
                case "DradeZa.Annotations.AnnotationHyperlink": return InteractionModeEnu.AddLink;
                // Ink with Highlight set maps to AddInkHighlight, the mode SetDefaultAnnotation
                // reads back for its highlight template.
                case "DradeZa.Annotations.AnnotationInk": return ((pAnnotation as AnnotationInk).Highlight == true) ? InteractionModeEnu.AddInkHighlight : InteractionModeEnu.AddInk;
                case "DradeZa.Annotations.AnnotationLine":
                    switch ((pAnnotation as AnnotationLine).LineType)
                    {
                        case AnnotationLine.LineTypeEnum.None: return InteractionModeEnu.AddLine;
                        case AnnotationLine.LineTypeEnum.LineArrow: return InteractionModeEnu.AddArrow;
                        case AnnotationLine.LineTypeEnum.LineDimension:
                            if ((pAnnotation as AnnotationLine).IsMeasure == true)
                            {
                                return InteractionModeEnu.MeasureLength;
                            }
                            else
                            {
                                return InteractionModeEnu.AddLeaderLine;
                            }
                        default: return InteractionModeEnu.AddLine;
                    }
                // Only the cloud polygon type maps to AddCloud; every other polygon type maps to
                // AddPolygon. Area measures likewise split on MeasureIntent, and any intent other
                // than MeasureArea gives MeasureVolume.
                case "DradeZa.Annotations.AnnotationPolygon": return ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud) ? InteractionModeEnu.AddCloud : InteractionModeEnu.AddPolygon;
                case "DradeZa.Annotations.AnnotationMeasureArea": return ((pAnnotation as AnnotationMeasureArea).MeasureIntent == PolygonMeasureIntentEnum.MeasureArea) ? InteractionModeEnu.MeasureArea : InteractionModeEnu.MeasureVolume;
                case "DradeZa.Annotations.AnnotationMeasureCount": return InteractionModeEnu.MeasureCount;
                case "DradeZa.Annotations.AnnotationPolyline": return InteractionModeEnu.AddPolyLine;
                case "DradeZa.Annotations.AnnotationMeasurePerimeter": return InteractionModeEnu.MeasurePerimeter;
                case "DradeZa.Annotations.AnnotationMeasureAngle": return InteractionModeEnu.MeasureAngle;
                case "DradeZa.Annotations.AnnotationSquare": return InteractionModeEnu.AddRectangle;
                case "DradeZa.Annotations.AnnotationText": return InteractionModeEnu.AddText;
                case "DradeZa.Annotations.AnnotationBBImage": return InteractionModeEnu.AddImage;
                case "DradeZa.Annotations.AnnotationRedact": return InteractionModeEnu.AddRedact;
                case "DradeZa.Annotations.AnnotationBRXStamp": return InteractionModeEnu.AddStamp;
                case "DradeZa.Annotations.AnnotationFileAttachment": return InteractionModeEnu.AddFileAttachment;
                // Only the Underline mode gives AddUnderline; any other underline mode maps to
                // AddSquiggly.
                case "DradeZa.Annotations.AnnotationUnderline": return (((pAnnotation as AnnotationUnderline).Mode == AnnotationUnderline.UnderlineModeEnum.Underline) ? InteractionModeEnu.AddUnderline : InteractionModeEnu.AddSquiggly);
                case "DradeZa.Annotations.AnnotationStrikeOut": return InteractionModeEnu.AddStrikeOut;
                case "DradeZa.Annotations.AnnotationCaret": return InteractionModeEnu.ReviewText;
                // PanZoom doubles as the no-mode answer that SetDefaultAnnotation checks for.
                default: return InteractionModeEnu.PanZoom;
            }
        }

        /// <summary>
        /// The key of the interaction that adds markups like the given one (e.g. "AddCircle");
        /// "PanZoom" for a markup no interaction adds.
        /// </summary>
        public string LookupInteractionModeFromAnnotation(Annotation pAnnotation)
        {
            return GetInteractionModeFromAnnotation(pAnnotation).ToString();
        }

        /// <summary>
        /// The stored data of the default annotation of the interaction named by its key; null when
        /// that interaction has no default or the key names no mode.
        /// </summary>
        public string GetDefaultAnnotationData(string pKey)
        {
            InteractionModeEnu eKey;
            DefaultAnnotationItem oItem;
            // Reads the stored data string without building a markup on any page, unlike
            // GetDefaultAnnotation.
            if (Enum.TryParse(pKey, out eKey) && m_oDefaultAnnotationList.TryGetValue(eKey, out oItem))
                return oItem.Data;
            return null;
        }
    }
}
