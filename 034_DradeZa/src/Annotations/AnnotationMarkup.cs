using System;
using System.Collections.Generic;

using System.Text;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using System.Xml;
using DradeZa.Measurement;
using Utilities = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    using System.Collections.Concurrent;
    using System.Diagnostics;
    using System.Linq;
    using Mirilix.Core.Branding;
    using Mirilix.Core.Localization;
    using DradeZa.Actions;
    using DradeZa.Annotations.Status;
    using DradeZa.Dependencies;
    using DradeZa.Fonts.RichText;
    using DradeZa.Fonts.RichText.Renderers;
    using DradeZa.Legend;
    using DradeZa.Measurement.Calibration;
    using DradeZa.ObjectAdorners;
    using DradeZa.OptionalContent;
    using DradeZa.PDFGraphics.Graph2D;
    using DradeZa.PDFGraphics.GraphCanvas;
    using DradeZa.PDFGraphics.GraphCanvas2D;
    using DradeZa.PDFGraphics3D;
    using DradeZa.Properties;
    using DradeZa.Remote;
    using DradeZa.Sequences;
    using DradeZa.Spaces;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Types.Core.Interfaces;
    using static DradeZa.PDFGraphics.GraphCanvas3D.MarkupData3DT;

    using CoreMarkupColors = Mirilix.Core.Localization.CoreLoc.MarkupColors;


    /// <summary>
    ///     This is the base class for all annotations that have a markup flag
    /// </summary>
    public class AnnotationMarkup : Annotation, IMarkupTreeNode
    {
        public enum MirrorModeEnum
        {
            Horizontal,
            Vertical
        }

        public const string NAME = "DradeZa.Annotations.AnnotationMarkup";

        // Internal PDF name defines
        protected const string KEY_T = "T";

        internal const string KEY_REMOTE_ID = "RemoteUserID";
        internal const string KEY_POPUP = "Popup";
        internal const string KEY_CA = "CA";
        protected const string KEY_RC = "RC";
        protected const string KEY_CREATIONDATE = "CreationDate";
        internal const string KEY_IRT = "IRT";
        internal const string KEY_GROUP_NESTING = "GroupNesting";

        internal const string KEY_TEMP_GROUP_NESTING = "TempGroupNesting";

        internal const string KEY_TEMP_GROUP_NAMEID = "TempGroupNestingName";
        internal const string KEY_TEMP_NAMEID = "TempNameID";
        protected const string KEY_TEMP_IRT = "TempIRT";
        protected const string KEY_TEMP_RT = "TempRT";
        internal const string KEY_SUBJ = "Subj";
        protected const string KEY_RT = "RT";
        internal const string KEY_IT = "IT";

        internal const string KEY_IT_EX = "ITEx";
        internal const string KEY_MEASURE = "Measure";
        // label for a measurement only markup, preferred to contents, but is not written out for versions prior to 15.5
        internal const string KEY_TEMP_LABEL = "TempLabel";
        internal const string KEY_ACTION = "Action";
        protected const string KEY_EXDATA = "ExData";
        internal const string KEY_ATTACHMENTS = "Attachments";

        protected const string KEY_POLYTEXT = "PolyText";
        public const string KEY_ROTATION = "Rotation";
        public const string KEY_GROUP_ROTATION = "GroupRotation";

        internal const string KEY_RT_R = "R";
        internal const string KEY_RT_GROUP = "Group";
        internal const string KEY_MEASUREMENT_TYPES = "MeasurementTypes";
        public const string KEY_DEPTH = "Depth"; //float
        public const string KEY_DEPTHUNIT = "DepthUnit"; //string - number format for depth
        public const string KEY_RISE_DROP = "RiseDrop";
        public const string KEY_SLOPE_TYPE = "SlopeType";
        public const string KEY_SLOPE = "Slope";
        public const string KEY_PITCH_RUN = "PitchRun";
        private const string KEY_LABEL = "Label";
        public const string KEY_CR = "CaptionRotation";

        public const float CR_NOROTATION = 9999f;

        #region Variables

        /// <summary>
        ///     Base markup type
        /// </summary>
        public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.UnknownMarkup; } }
        /// <summary>
        ///     The author of the annotation
        /// </summary>
        protected string m_sTitle;
        /// <summary>
        ///     Links this markup to the annotation popup
        /// </summary>
        protected AnnotationPopup m_oPopup;

        /// <summary>
        ///     Opacity
        /// </summary>
        protected float m_fOpacity;

        /// <summary>
        ///     The Date of creation
        /// </summary>
        internal PDFDate m_oCreationDate;

        /// <summary>
        ///     Subject of the annotation
        /// </summary>
        protected string m_sSubject = "";

        /// <summary>
        ///     Reply type
        /// </summary>
        protected string m_sRT;

        /// <summary>
        ///     Intent
        /// </summary>
        protected string m_sIT;

        /// <summary>
        ///     Rotation of the object
        /// </summary>
        protected float m_fRotation;

        /// <summary>
        ///     Rotation of the group
        /// </summary>
        protected float m_fGroupRotation;
        /// <summary>
        ///     Rotation of the caption
        /// </summary>
        protected float m_fCaptionRotation = CR_NOROTATION;

        /// <summary>
        ///     Center of the bounding box representing a group.
        /// </summary>
        protected BBPointF m_pGroupCenter;

        /// <summary>
        /// There are cross-references that are unresolved at the time of loading that need to be resolved to build group-friendly appearance streams.
        /// Generally speaking, this flag stays up until the PDF is first saved, which means the markups will be subject to group-friendly rebuild logic
        /// in OnPDFSaved(), but later either a) the annotation will not be touched at all and will write out exactly what had been loaded (no group-friendly rebuild logic), or b) the
        /// annotation will be edited (and then when saved it will be subject to group-friendly rebuild logic).
        /// The exception is that when the document is also rebuilt (i.e. user has gone through the decrypt/decompress/etc document optimization logic), the flag stays up and new revisions will always
        /// get group-friendly rebuilds.
        /// </summary>
        protected bool m_bRequiresGroupFriendRebuild = false;

        /// <summary>
        ///     If this is a review object this should point to its parent.
        /// </summary>
        protected AnnotationMarkup m_oInReplyTo;

        /// <summary>
        ///     Tree of all annotations in this group which define nesting of child groups
        /// </summary>
        protected GroupNestingNode m_oGroupNestingTree;

        protected List<AnnotationMarkup> m_oReplies;
        protected List<AnnotationText> m_oReviewObjs;
        protected List<AnnotationMarkup> m_oGroupies;

        protected AnnotationText m_oMarkedObj;

        /// <summary>
        ///     Content as Rich Text
        /// </summary>
        protected PDFRichText m_oRichText;

        /// <summary>
        ///     Measurementdata
        /// </summary>
        protected Measure m_oMeasure;

        private BSIActionItem m_oAction;
        protected string m_sLabel;
        protected float m_fDepth;
        protected NumberFormatChain m_oDepthUnit;
        protected uint m_iMeasurementTypes;

        private Dictionary<System.Type, IAnnotationMarkupComponent> m_oComponents;

        private Markup3DExternalData m_oMarkup3DExternalData;

        private List<FileAttachment> m_oAttachments;
        public bool SuppressAddingToToolchest = false;
        public bool SuppressStatusUpdateChatMessage = false;

        protected Mirilix.Core.Graphics.BBColor m_oInteriorColor;

        protected BBRectangleF m_oCachedBoundingBox = BBRectangleF.Empty;

        private BBRectangleF _CachedGroupControlPointBBoxNormalized = BBRectangleF.Empty;

        #endregion

        #region Constructors

        internal AnnotationMarkup(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
        {
        }

        internal AnnotationMarkup(Page pParent) : base(pParent)
        {
        }

        protected override void Init()
        {
            base.Init();
            m_oReplies = new List<AnnotationMarkup>();
            m_oReviewObjs = new List<AnnotationText>();
            m_oMarkedObj = null;
            m_oGroupies = new List<AnnotationMarkup>();
            m_oAttachments = new List<FileAttachment>();
            m_oComponents = null;
        }

        #endregion

        #region Base Overrides

        public override string DisplayText
        {
            get
            {
                // A group's nesting subject, when one is set, is shown instead of the markup's
                // subject.
                if (GroupNesting != null && GroupNesting.NodeSubject != null && GroupNesting.NodeSubject != String.Empty)
                {
                    return GroupNesting.NodeSubject;
                }
                return Subject;
            }
        }

        /// <summary>
        /// this is over-written by 3D markup classes and indicates whether the markup should be visible when in the
        /// markup tab of the thumbnail preview thumbnail.
        /// </summary>
        protected override bool Invisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the data in PDFDictionary form
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // The author, remote ID, action, 3D data, creation date and attachments are copied
            // only for export.
            if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
            {
                GetDataItem(pDict, KEY_T);
                GetDataItem(pDict, KEY_REMOTE_ID);
                GetDataItem(pDict, KEY_ACTION);

                if (m_oMarkup3DExternalData != null)
                {
                    pDict.Add(KEY_EXDATA, m_oMarkup3DExternalData.GetData());
                }

                GetDataItem(pDict, KEY_CREATIONDATE);
                GetGlobalDataItem(pDict, KEY_ATTACHMENTS, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
            }

            GetDataItem(pDict, KEY_CA);

            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                // Rich Text
                GetDataItem(pDict, KEY_RC);

                // Rotation
                GetDataItem(pDict, KEY_ROTATION);
                GetDataItem(pDict, KEY_GROUP_ROTATION);
                GetDataItem(pDict, KEY_CR);

                //Label
                GetDataItem(pDict, KEY_LABEL);
            }

            // Subject
            GetDataItem(pDict, KEY_SUBJ);

            // Compare mode leaves out the measure and the temporary keys below. It adds the scale
            // ratio and attachment checksums instead, so markups with the same content compare
            // equal.
            if ((pGetDataFlgs & GetDataFlgs.ForCompare) != GetDataFlgs.ForCompare)
            {
                GetGlobalDataItem(pDict, KEY_MEASURE, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));

                if (!string.IsNullOrEmpty(m_sLabel))
                {
                    PDFTextString label = new PDFTextString(m_sLabel);
                    pDict[KEY_TEMP_LABEL] = label.Encode();
                }

                if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
                {
                    // On export, an in-memory reference to the parent is turned into the parent's
                    // name. The reply type is copied only when that name can be resolved.
                    PDFObject irtObj = m_oDict[KEY_IRT];
                    if (irtObj != null)
                    {
                        PDFName irtName = irtObj as PDFName;
                        if (irtName == null)
                        {
                            PDFXRefPtr irtXReftr = irtObj as PDFXRefPtr;
                            if (irtXReftr != null)
                            {
                                // In-memory markup can contain xref not name::
                                Annotation irt = m_oPage.Annotations.Find(irtXReftr);
                                if (irt != null)
                                {
                                    irtName = new PDFName(irt.NameID, false);
                                }
                            }
                        }

                        if (irtName != null)
                        {
                            GetDataItem(pDict, KEY_RT);

                            pDict[KEY_IRT] = irtName;
                        }
                    }

                    if (m_oGroupNestingTree != null)
                    {
                        pDict[KEY_GROUP_NESTING] = m_oGroupNestingTree.ToPDFArray();
                    }
                    else
                    {
                        GetDataItem(pDict, KEY_GROUP_NESTING);
                    }
                }
                else if (!pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults))
                {
                    // Remove potentially unresolved references because we only resolve them on export:
                    GetDataItem(pDict, KEY_TEMP_RT);
                    GetDataItem(pDict, KEY_TEMP_IRT);
                    GetDataItem(pDict, KEY_TEMP_NAMEID);
                    GetDataItem(pDict, KEY_TEMP_GROUP_NESTING);
                    GetDataItem(pDict, KEY_TEMP_GROUP_NAMEID);

                    if (m_oInReplyTo != null)
                    {
                        // Only group children carry a temporary reply type. A plain reply gets
                        // only a temporary parent name.
                        if (m_sRT == KEY_RT_GROUP)
                        {
                            pDict[KEY_TEMP_RT] = new PDFName(m_sRT, false);
                        }
                        pDict[KEY_TEMP_IRT] = new PDFName(m_oInReplyTo.NameID, false);
                    }
                    else if (m_oGroupies.Count > 0 || m_oReplies.Count > 0)
                    {
                        // The document isn't saved yet, and this item doesn't have content to make it a grouped child
                        // then supply a NameID (if there isn't one) so that a child can use it as a placeholder until the doc is saved.
                        pDict[KEY_TEMP_NAMEID] = new PDFName(m_sNameID, false);
                    }

                    if ((m_oGroupNestingTree != null && m_oGroupNestingTree.HasChildren))
                    {
                        pDict[KEY_GROUP_NESTING] = m_oGroupNestingTree.ToPDFArray();
                        // The real and temporary nesting point to the same array.
                        pDict[KEY_TEMP_GROUP_NESTING] = pDict[KEY_GROUP_NESTING];
                    }
                    // Every grouped markup records its own name, so nesting entries can later be
                    // renamed to the final names.
                    if (IsGrouped && pDict[KEY_TEMP_GROUP_NAMEID] == null)
                    {
                        pDict[KEY_TEMP_GROUP_NAMEID] = new PDFName(m_sNameID, false);
                    }

                    if ((pGetDataFlgs & GetDataFlgs.ForCut) == GetDataFlgs.ForCut)
                    {
                        GetGlobalDataItem(pDict, KEY_ATTACHMENTS, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
                    }
                }
            }
            else
            {
                // Additional keys for compare
                if (m_oMeasure != null)
                {
                    pDict["MeasureScaleRatio"] = new PDFTextString(m_oMeasure.DisplayRatio).Encode();
                }

                if (m_oAttachments.Count > 0)
                {
                    PDFArray attachmentChecksums = new PDFArray();

                    foreach (FileAttachment attachment in m_oAttachments)
                    {
                        var checksum = attachment.ComputeChecksum();
                        attachmentChecksums.Add(new PDFString(checksum));
                    }

                    pDict["AttachmentChecksums"] = attachmentChecksums;
                }
            }

            if (this.SupportsDepth)
            {
                // depth
                GetDataItem(pDict, KEY_DEPTH);

                // depthunit
                GetDataItem(pDict, KEY_DEPTHUNIT);
            }

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Set the data on this annotation from a PDFDictionary
        /// </summary>
        /// <param name="pDict">PDFDictionary</param>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDatItemPassive(pDict, KEY_T);
            SetDatItemPassive(pDict, KEY_REMOTE_ID);
            SetDataItem(pDict, KEY_ACTION);
            SetDatItemPassive(pDict, KEY_CREATIONDATE);
            SetDataItem(pDict, KEY_CA);

            SetDataItem(pDict, KEY_RC);
            SetDataItem(pDict, KEY_SUBJ);

            // Rotation
            SetDataItem(pDict, KEY_ROTATION);

            // RotationGroup
            SetDataItem(pDict, KEY_GROUP_ROTATION);

            // caption rotation
            SetDataItem(pDict, KEY_CR);

            // label
            SetDataItem(pDict, KEY_LABEL);

            // Without global attachment data, the key is removed so no stale attachments are left
            // behind.
            if (!SetGlobalDataItem(pDict, KEY_ATTACHMENTS))
            {
                m_oDict.Remove(KEY_ATTACHMENTS);
            }

            SetGlobalDataItem(pDict, KEY_MEASURE);
            if (pDict[KEY_TEMP_LABEL] is PDFString label)
            {
                m_sLabel = new PDFTextString(label).Value;
            }
            // Reply type
            SetDataItem(pDict, KEY_TEMP_RT);
            SetDataItem(pDict, KEY_TEMP_IRT);
            SetDataItem(pDict, KEY_TEMP_NAMEID);
            SetDataItem(pDict, KEY_TEMP_GROUP_NESTING);
            SetDataItem(pDict, KEY_TEMP_GROUP_NAMEID);
            SetDataItem(pDict, KEY_RT);
            SetDataItem(pDict, KEY_IRT);
            SetDataItem(pDict, KEY_GROUP_NESTING);

            // A 3D link is kept only when its data can be transformed for this markup. In every
            // other case the key is removed.
            if (pDict.ContainsKey(KEY_EXDATA))
            {
                if (pDict[KEY_EXDATA] is PDFDictionary ex)
                {
                    var data3DDict = Markup3DExternalData.SetDataTransform(this, ex);
                    if (data3DDict != null)
                    {
                        m_oDict[KEY_EXDATA] = data3DDict;
                        this.Build3DMarkupExData();
                    }
                    else
                    {
                        m_oDict.Remove(KEY_EXDATA);
                    }
                }
                else
                {
                    m_oDict.Remove(KEY_EXDATA);
                }
            }
            else
            {
                m_oDict.Remove(KEY_EXDATA);
            }

            if (this.SupportsDepth)
            {
                SetDataItem(pDict, KEY_DEPTH);
                SetDataItem(pDict, KEY_DEPTHUNIT);
            }

            base.SetData(pDict);
        }

        public bool IsRemote
        {
            get
            {
                return m_oDict.ContainsKey(KEY_REMOTE_ID);
            }
        }

        public Measure Measure
        {
            get
            {
                return m_oMeasure;
            }
            set
            {
                // Null is ignored, so a measure cannot be cleared through this setter.
                if (value == null)
                {
                    return;
                }

                // In the ALWAYS-CLONE world the property gives you a clone and you should call the internal method instead!
                if (value.Document != m_oDoc)
                {
                    m_oMeasure = new Measure(m_oDoc);
                    m_oMeasure.LoadFromExisting(value);
                    return;
                }

                m_oMeasure = new Measure(m_oDoc, value.Dict);
            }
        }

        /// <summary>
        /// fetch an AnnotationMarkupComponent for "this" Markup
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetComponent<T>() where T : class, IAnnotationMarkupComponent
        {
            if (m_oComponents == null)
            {
                return null;
            }

            IAnnotationMarkupComponent c;

            if (m_oComponents.TryGetValue(typeof(T), out c))
            {
                return c as T;
            }

            return null;
        }

        /// <summary>
        /// Attach a component for the particular 3DMarkup type to the current 2DMarkup.
        /// The 2DMarkup is now responsible for the lifetime of the Component
        /// The 2DMarkup is also now responsible for calling the DisposeAcceptedComponent() and DisposeCancelledComponent() functions in the component.
        /// </summary>
        /// <param name="pComponent"></param>
        public void AttachComponent(IAnnotationMarkupComponent pComponent)
        {
            if (m_oComponents == null)
            {
                m_oComponents = new Dictionary<Type, IAnnotationMarkupComponent>();
            }

            var type = pComponent.GetType();

            // One component per exact runtime type. A second one of the same type throws.
            if (m_oComponents.ContainsKey(type))
            {
                throw new Exception("Component already attached");
            }

            m_oComponents.Add(type, pComponent);
        }

        #endregion

        #region Depth, RiseDrop, Slope, PitchRun accessors
        /// <summary>
        /// Returns true if markup type  supports depth 
        /// </summary>
        public virtual bool SupportsDepth
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns markup's depth in real word units
        /// </summary>
        public virtual float Depth
        {
            get
            {
                return m_fDepth;
            }
            set
            {
                m_fDepth = value;
            }
        }

        /// <summary>
        /// Returns true if markup type  supports rise-drop 
        /// </summary>
        public virtual bool SupportsRiseDrop
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns markup's rise&drop value in real word units
        /// </summary>
        public virtual float RiseDrop
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns true if markup type  supports slope 
        /// </summary>
        public virtual bool SupportsSlope
        {
            get
            {
                return false;
            }
        }

        internal virtual bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Called whenever a validation fails and we've rolled back something on this
        /// markup. Do any and all cleanup that is required.
        /// </summary>
        internal virtual void ValidateCleanup()
        {
        }

        /// <summary>
        /// Returns slope value
        /// </summary>

        public virtual SlopeTypeEnum SlopeType
        {
            get
            {
                return SlopeTypeEnum.RatioPitch;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns markup's slope value
        /// </summary>
        public virtual float Slope
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns markup's pitch&run value in real world units 
        /// </summary>
        public virtual float PitchRun
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        #endregion

        #region Misc accessors
        /// <summary>
        /// Returns markup's Measurment Types (ex. area, center, length) 
        /// </summary>
        public uint MeasurementTypes
        {
            get
            {
                return m_iMeasurementTypes;
            }
            set
            {
                m_iMeasurementTypes = value;
            }
        }

        public virtual NumberFormatChain DepthUnit
        {
            get
            {
                return m_oDepthUnit;
            }
            set
            {
                m_oDepthUnit = value;
            }
        }
        #endregion Misc accessors


        #region Init mouse text stuffs

        /// <summary>
        /// Updates the markup's mouse text
        /// </summary>
        /// <param name="pPdfPoint">Cursor position in PDF coordinates</param>
        public virtual void UpdateMouseText(BBPointF pPdfPoint)
        {
            //Does nothing for all other annotations
        }

        #endregion Init mouse text stuffs

        #region GetWidthOrHeightScaled

        public virtual float GetWidthOrHeightScaled(bool pIsWidth)
        {
            return 0;
        }

        #endregion GetWidthOrHeightScaled

        #region GetActiveCutoutPath

        public virtual BBPointF[] GetActiveCutoutPath(int pSelectedCutoutIndex)
        {
            return null;
        }

        #endregion GetActiveCutoutPath

        #region RichText

        public void UpdateContentsFromRichText(string pContents)
        {
            m_sContents = pContents;
        }

        private bool TryExtractLabelFromContents(string pContents, bool pForceParse = false)
        {
            // Splits a legacy label off the first contents line. It runs only on measuring markups
            // that have a measure, or on count markups.
            if (this.IsMeasure && (m_oMeasure != null || this is AnnotationMeasureCount) && !string.IsNullOrEmpty(pContents))
            {
                // Empty lines are dropped before counting. For example, "Room A\r10 ft" with one
                // expected line gives 2 parts, so the label is "Room A" and the contents become
                // "10 ft".
                String[] parts = pContents.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);

                if (pForceParse || !String.IsNullOrEmpty(m_sLabel))
                {
                    if (parts.Length > this.ExpectedNumberOfContentsLines)
                    {
                        // In legacy markups there may not be a label specified in one of the annotation lines..
                        // In that case if the Measure property is non-null extract the label from the first line.
                        m_sLabel = parts[0];
                        // Skips the label and the one '\r' after it.
                        m_sContents = pContents.Substring(m_sLabel.Length + 1);
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual string Label
        {
            get
            {
                // A null label reads as an empty string.
                return m_sLabel == null ? "" : m_sLabel;
            }
            set
            {
                m_sLabel = value;
            }
        }

        public virtual bool CanEditContents
        {
            get
            {
                // Contents are editable only when the type has no label property.
                return !this.SupportedProperties.HasFlag(AnnotationPropertyEnu.Label);
            }
        }

        public override bool Hidden
        {
            get
            {
                // A markup linked to a 3D view is hidden while that view is not showing.
                if (m_oMarkup3DExternalData != null && !m_oMarkup3DExternalData.InView())
                {
                    return true;
                }
                return base.Hidden;
            }
        }

        public override bool GlobalResNeededForDefault
        {
            get
            {
                return m_oMeasure != null;
            }
        }

        internal void MeasureForceClone()
        {
            if (m_oMeasure != null)
            {
                Measure measure = new Measure(m_oDoc);

                measure.LoadFromExisting(m_oMeasure);

                m_oMeasure = measure;
            }
        }

        public virtual bool IsMeasure
        {
            get
            {
                return false;
            }
        }
        public virtual void RemoveSegmentTextOffset(int pIndex, bool pDelete)
        {
            //Does nothing for all other annotations
        }
        public virtual void InsertEmptySegmentTextOffset(int pIndex)
        {
            //Does nothing for all other annotations
        }

        /// <summary>
        /// Updates this annotation's measure based on the point it exists in
        /// </summary>
        /// <param name="pPoint">A point in PDF space that is contained by this annotation.</param>
        /// <param name="forceUpdate">Whether the update should be forced (picks up changed viewport)</param>
        protected void UpdateViewportMeasure(BBPointF pPoint, bool forceUpdate = false)
        {
            var measure = m_oPage.FindEmbeddedMeasure(pPoint);
            if (measure != null)
            {
                // can't have a null measure if we're updating it
                if (this.Measure == null)
                {
                    this.Measure = new Measure(m_oDoc, measure);
                    return;
                }

                // update the measure if either:
                //  a) the PDF objects are the same (the markup holds the viewport's own measure)
                //  b) the measures differ beyond their units
                // A different object that is equal except for units is left alone.
                if (this.Measure.ComparePDFObject(measure) || !this.Measure.EqualsExceptForUnits(measure))
                {
                    // store off the units on the old measure so they transfer over
                    string oldDistanceUnits = this.Measure.GetCulturallyInvariantDistanceUnit();
                    string oldAreaUnits = this.Measure.AreaMeasureUnit;
                    string oldVolumeUnits = this.Measure.VolumeMeasureUnit;

                    // fix for buddy markups: if the measure is shared amongst buddies, copying data back
                    // will copy it to all instances of the shared measure.. including the other buddies,
                    // which isn't desirable. so this checks if the measure is shared, and if so, will just
                    // clone a new measure instead of updating the existing one.
                    if (this.CheckMeasureShared())
                    {
                        this.Measure = new Measure(m_oDoc, measure);
                    }
                    else
                    {
                        // there can be a case where the existing Measure isn't valid to be updated,
                        // so here we attempt to update it but if it fails, we will resort to just cloning
                        // the measure as the way to assing it in.
                        if (!this.Measure.CopyData(m_oDoc, measure))
                        {
                            this.Measure = new Measure(m_oDoc, measure);
                        }
                    }

                    // update the units so they're in the appropriate unit from the previous measure
                    var definitions = MeasureParser.MeasureDefinitionsFromMeasure(this.Measure);
                    Measure.PopulateMeasure(
                        this.Measure,
                        definitions.XMeasureDefinition,
                        definitions.YMeasureDefinition,
                        Mirilix.Types.Core.Measurements.MeasureUnitHelper.FindMatchingUnit(oldDistanceUnits, Mirilix.Types.Core.Measurements.MeasureUnitHelper.TargetMeasureUnits),
                        Mirilix.Types.Core.Measurements.MeasureUnitHelper.FindMatchingUnit(oldAreaUnits, Mirilix.Types.Core.Measurements.MeasureUnitHelper.AreaMeasureUnits),
                        Mirilix.Types.Core.Measurements.MeasureUnitHelper.FindMatchingUnit(oldVolumeUnits, Mirilix.Types.Core.Measurements.MeasureUnitHelper.VolumeMeasureUnits));
                }
            }
        }

        /// <summary>
        /// Things that markups do that are a little beyond the scope of a typical markup
        /// that are shared when copying one out indicates that they are still shared and
        /// all copies should be post-setter updated instead of wiped out and cloned anew.
        /// Things like measures on annotations copied between pages of the same document(s).
        /// </summary>
        /// <returns></returns>
        private bool CheckMeasureShared()
        {
            if (this.Measure == null)
            {
                return false;
            }

            // A measure without an object key is a direct dictionary, so nothing else can refer to
            // it.
            if (this.Measure.Dict?.Key == null)
            {
                return false;
            }

            foreach (var page in m_oDoc.Pages)
            {
                if (this.CheckMeasureSharedOnPage(page, this.Measure))
                {
                    return true;
                }
            }

            return false;
        }

        // more helper for the above
        private bool CheckMeasureSharedOnPage(Page pPage, Measure pMeasure)
        {
            ViewPort viewPort1 = pPage.ViewPortWholePage;
            // Shared means the measure is used by the page's whole-page viewport, by any viewport,
            // or by any other markup on the page.
            if ((viewPort1 != null ? (viewPort1.Measure?.ComparePDFObject(pMeasure)).GetValueOrDefault() : false) ||
                pPage.ViewPorts != null && pPage.ViewPorts.Any(vp => vp != null && (vp.Measure?.ComparePDFObject(pMeasure)).GetValueOrDefault()) ||
                pPage.Annotations != null && pPage.Annotations.OfType<AnnotationMarkup>().Any(annot => annot != this && (annot.Measure?.ComparePDFObject(pMeasure)).GetValueOrDefault()))
            {
                return true;
            }
            return false;
        }

        public override bool AllowSimpleSelection
        {
            get
            {
                return true;
            }
        }

        public virtual void SetSubject()
        {
            m_oDict[KEY_SUBJ] = new PDFTextString("").Encode();
        }

        public virtual bool IsTextMarkup
        {
            get
            {
                return false;
            }
        }

        #endregion RichText

        #region ControlPoints

        public void DefineControlPoints(ControlPointData pCPD)
        {
            DefineControlPoints(pCPD, true);
        }

        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            base.DefineControlPoints(pCPD, pResetAnchor);
            DefineControlPointRotation(pCPD, false);
            // Count markups skip the group outline even when they are parents.
            if (IsGroupedParent && !(this is AnnotationMeasureCount)) // Can't group MeasureCount annos with anything else, so this is for convenience.
            {
                bool isTextMarkup = this.IsTextMarkup;
                if (!isTextMarkup)
                {
                    // Nested control point loads are only batched when no batch is already open,
                    // so an enclosing batch is not ended early.
                    bool batchUpdating = BatchUpdating;
                    if (!batchUpdating)
                    {
                        BeginBatchUpdate();
                    }
                    foreach (var child in m_oGroupies)
                    {
                        // A group that has any text-markup member gets no group outline or
                        // handles.
                        if (child.IsTextMarkup) // if child is a text markup or if child is a grouped parent (only text markups can become grouped parents).
                        {
                            isTextMarkup = true;
                        }
                        child.EnsureControlPointsLoaded();
                    }
                    if (!batchUpdating)
                    {
                        EndBatchUpdate();
                    }
                }

                if (!isTextMarkup)
                {
                    BBPointF[] groupControlPoints = FindGroupControlPointLocations();
                    BBPointF[] groupPath = GetGroupBoundingPath(0, 1f, 1f, 0);
                    // The center has to be up to date before the group handles are defined,
                    // because RotationBoxJoinPointGroup projects onto it.
                    if (SupportGroupRotation)
                    {
                        BuildCenterPoint();
                    }
                    pCPD.DefineControlPointsGroup(groupControlPoints, groupPath);
                }
                else
                {
                    pCPD.ResetControlPointsGroup();
                }
            }
            else
            {
                pCPD.ResetControlPointsGroup();
            }

            // A grouped child refreshes its parent's outline after its own change, unless the
            // parent is batch updating and will refresh it at the end.
            if (m_oInReplyTo != null && !m_oInReplyTo.BatchUpdating && m_sRT == KEY_RT_GROUP)
            {
                m_oInReplyTo.DefineControlPoints(m_oInReplyTo.ControlPointData, true);
            }
        }

        private void BuildCenterPoint()
        {
            List<BBPointF> allPoints = new List<BBPointF>();

            foreach (ControlPoint controlPoint in ControlPointData.ControlPoints)
            {
                // Skip rotation control point because it should NOT be aligned
                if (controlPoint.BallType != ControlPoint.TypeEnum.Rotation)
                {
                    allPoints.Add(controlPoint.PointF);
                }
            }
            foreach (AnnotationMarkup annot in m_oGroupies)
            {
                foreach (ControlPoint controlPoint in annot.ControlPoints)
                {
                    // Skip rotation control point because it should NOT be aligned
                    if (controlPoint.BallType != ControlPoint.TypeEnum.Rotation)
                    {
                        allPoints.Add(controlPoint.PointF);
                    }
                }
            }

            // With no control points, m_pGroupCenter keeps its previous value.
            if (allPoints.Count > 0)
            {
                BBPointF[] points = allPoints.ToArray();

                BBPointF origin = points[0];
                BBMatrix matrix = BBMatrix.Identity;
                // Undoes the group rotation around the first point, takes the axis-aligned box of
                // the points, and turns its center back. For example, at 90° the center of the
                // unrotated box comes back in page space, not the center of the rotated point
                // cloud.
                matrix.RotateAt(m_fGroupRotation, origin);
                GraphicUtil.TransformPoints(matrix, points);

                BBRectangleF rect = GraphicUtil.FindBoundingBoxPoints(points);
                points = new BBPointF[] { GraphicUtil.FindCenter(rect) };

                matrix = BBMatrix.Identity;
                matrix.RotateAt(-m_fGroupRotation, origin);

                GraphicUtil.TransformPoints(matrix, points);

                m_pGroupCenter = points[0];
            }
        }

        protected virtual void DefineControlPointRotation(ControlPointData pCPD, bool bForceAdd)
        {
            // The cached box is filled once from the appearance box and then kept.
            // RebuildFormObject replaces it with the box of the form object.
            if (m_oCachedBoundingBox.IsEmpty)
            {
                m_oCachedBoundingBox = m_rAPBBox;
            }

            // Add Rotation Point
            if (this.SupportRotation)
            {
                // do this first because it may be needed for rotation point
                ControlPoint defaultAnchor = pCPD.ControlPointDefaultAnchorAnnotation;

                if (defaultAnchor != null)
                {
                    // The rotation handle is read from the markup that owns the default anchor,
                    // which may not be this one.
                    BBPointF rotPoint = (defaultAnchor.Annotation as AnnotationMarkup).RotationHandlePoint;
                    if (pCPD.ControlPointRotation == null)
                    {
                        pCPD.ControlPointRotation = new ControlPoint(this, rotPoint, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotation, false);

                        pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
                    }
                    else
                    {
                        pCPD.ControlPointRotation.PointF = rotPoint; // Make sure it's up to date...

                        // pCPD.ControlPoints may have been rebuilt without the existing handle, so
                        // bForceAdd puts it back in the list.
                        if (bForceAdd)
                        {
                            pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
                        }
                    }
                }
            }

            // Do the same for caption rotation
            if (this.SupportCaptionRotation)
            {
                var mept = this as AnnotationMeasurePerimeter;
                var mea = this as AnnotationMeasureArea;
                var line = this as AnnotationLine;
                var mepd = this as AnnotationMeasureDiameter;

                // The caption rotation handle appears only when the type actually has a caption.
                // Types not listed below always show it.
                bool showCaptionRotationCP = true;

                if (mept != null)
                {
                    showCaptionRotationCP = mept.Caption;
                }
                else if (mea != null)
                {
                    showCaptionRotationCP = mea.Caption;
                }
                else if (line != null)
                {
                    showCaptionRotationCP = line.HasCaption;
                }
                else if (mepd != null)
                {
                    showCaptionRotationCP = mepd.Caption;
                }

                //This check was introduced to fix caption rotation control point visibility issue after group rotation, when the caption doesn't exist
                if (showCaptionRotationCP)
                {
                    // Calculate / update captionRotation point
                    if (pCPD.ControlPointCaptionRotation == null)
                    {
                        pCPD.ControlPointCaptionRotation = new ControlPoint(this, CaptionRotationHandlePoint, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotation, false);
                        pCPD.ControlPoints.Add(pCPD.ControlPointCaptionRotation);
                    }
                    else
                    {
                        pCPD.ControlPointCaptionRotation.PointF = this.CaptionRotationHandlePoint; // Make sure it's up to date...
                        if (bForceAdd)
                        {
                            pCPD.ControlPoints.Add(pCPD.ControlPointCaptionRotation);
                        }
                    }
                }
                else
                {
                    // Hiding the caption removes its handle, so no handle is left over after a
                    // group rotation.
                    pCPD.ControlPoints.Remove(pCPD.ControlPointCaptionRotation);
                    pCPD.ControlPointCaptionRotation = null;
                }
            }
        }

        public virtual BBPointF RotationBoxJoinPoint
        {
            get
            {
                if (!m_oCachedBoundingBox.IsEmpty)
                {
                    BBPointF p1 = BBPointF.Empty;
                    BBPointF p2 = BBPointF.Empty;

                    // Uses the box edge that appears at the bottom for the page rotation. Rotate
                    // 90 picks the left edge, 180 the top edge, and 270 the right edge. Page
                    // rotations other than 0, 90, 180 and 270 leave both points empty.
                    switch (Page.Rotate)
                    {
                        case 0:
                            p1 = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                            p2 = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                            break;

                        case 90:
                            p1 = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                            p2 = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                            break;

                        case 180:
                            p1 = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                            p2 = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                            break;

                        case 270:
                            p1 = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                            p2 = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                            break;
                    }
                    BBPointF rotPoint = GraphicUtil.MidPoint(p1, p2);

                    BBMatrix matrix = BBMatrix.Identity;
                    BBPointF[] points = new BBPointF[1];
                    points[0] = rotPoint;
                    // The edge is taken in the unrotated box, then turned by the markup's own
                    // rotation about RotationPoint.
                    matrix.RotateAt(-Rotation, RotationPoint);
                    matrix.TransformPoints(points);

                    return points[0];
                }

                ControlPoint anchor = this.ControlPointData.ControlPointDefaultAnchorAnnotation;
                if (anchor != null)
                {
                    ControlPoint next = GetAdjacentControlPointAnnotation(anchor);
                    if (next != null)
                    {
                        BBPointF anchorPoint = anchor.PointF;
                        BBPointF nextPoint = next.PointF;

                        return GraphicUtil.MidPoint(anchorPoint, nextPoint);
                    }
                }

                return BBPointF.Empty;
            }
        }

        /// <summary>
        /// This is the point to draw the line to the rotation point from
        /// </summary>
        public virtual BBPointF RotationHandlePoint
        {
            get
            {
                // get the box
                if (!m_oCachedBoundingBox.IsEmpty)
                {
                    BBPointF p1 = BBPointF.Empty;
                    BBPointF p2 = BBPointF.Empty;

                    switch (Page.Rotate)
                    {
                        case 0:
                            p1 = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                            p2 = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                            break;

                        case 90:
                            p1 = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                            p2 = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                            break;

                        case 180:
                            p1 = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                            p2 = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                            break;

                        case 270:
                            p1 = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                            p2 = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                            break;
                    }

                    // Moves out from the middle of that edge along the normal by the stem length,
                    // so the handle sits off the shape.
                    BBPointF rotPoint = GraphicUtil.GetNormalFromLine(GraphicUtil.MidPoint(p1, p2), p1, ControlPoint.ROTATION_STEM_LENGTH);

                    BBMatrix matrix = BBMatrix.Identity;
                    BBPointF[] points = new BBPointF[1];
                    points[0] = rotPoint;
                    matrix.RotateAt(-Rotation, RotationPoint);
                    matrix.TransformPoints(points);

                    return points[0];
                }

                ControlPoint anchor = this.ControlPointData.ControlPointDefaultAnchorAnnotation;
                if (anchor != null)
                {
                    ControlPoint next = GetAdjacentControlPointAnnotation(anchor);
                    if (next != null)
                    {
                        BBPointF anchorPoint = anchor.PointF;
                        BBPointF nextPoint = next.PointF;
                        BBPointF midPoint = GraphicUtil.MidPoint(anchorPoint, nextPoint);
                        // Two control points on the same spot give no direction. The handle is
                        // then laid out toward the next point after them, or uses the normal as a
                        // last resort.
                        if (midPoint == anchorPoint)
                        {
                            var nextnextControlPoint = this.GetAdjacentControlPoint(next);
                            if (nextnextControlPoint != null)
                            {
                                //fallback logic for two-control point markups where anchorPoint and next point are the same.
                                //the idea of this logic is to find the next possible candidate for anchor and next points.
                                //ex: anchor point (10,10), next point (10,10), next next point (10,100).
                                //              anchor point (10,10) 0
                                //              next point (10,100) 1
                                var indentLine = GraphicUtil.GetLineIndent(midPoint, nextnextControlPoint.PointF, ControlPoint.ROTATION_STEM_LENGTH);
                                return indentLine;
                            }
                            else
                            {
                                return GraphicUtil.GetNormalFromLine(midPoint, anchorPoint, ControlPoint.ROTATION_STEM_LENGTH);
                            }
                        }
                        return GraphicUtil.GetNormalFromLine(midPoint, anchorPoint, ControlPoint.ROTATION_STEM_LENGTH);
                    }
                }

                return BBPointF.Empty;
            }
        }

        /// <summary>
        /// This is the point to draw the line to the rotation point from
        /// </summary>
        public virtual BBPointF RotationBoxJoinPointGroup
        {
            get
            {
                ControlPoint defaultAnchor = this.ControlPointDefaultAnchor;

                if (defaultAnchor != null)
                {
                    ControlPoint next = this.ControlPointData.GetAdjacentControlPointGroup(defaultAnchor);

                    if (next != null)
                    {
                        // Coincident group points return the anchor itself, because there is no
                        // line to project the center onto.
                        if (defaultAnchor.PointF == next.PointF)
                        {
                            return defaultAnchor.PointF;
                        }

                        BBPointF defaultAnchorPoint = defaultAnchor.PointF;
                        BBPointF center = m_pGroupCenter;
                        BBPointF nextPoint = next.PointF;

                        return GraphicUtil.GetNormalOnLine(defaultAnchorPoint, nextPoint, center);
                    }
                }

                return BBPointF.Empty;
            }
        }

        protected override void CreateDefault()
        {
            // The subject is set before the base defaults run. The creation date and author are
            // filled in afterward.
            SetSubject();
            base.CreateDefault();
            m_oDict[KEY_CREATIONDATE] = PDFDate.Now.DateString;

            // Remote documents use the session user as author, and the user ID when the server
            // supports it. Local documents use the preference user name.
            if (m_oDoc.IsRemote)
            {
                m_oDict[KEY_T] = new PDFTextString(m_oDoc.RemoteDocument.UserName).Encode();

                if (m_oDoc.RemoteDocument is BFXRemoteDocument)
                {
                    this.SetBFXRemoteID();
                }
            }
            else
            {
                m_oDict[KEY_T] = new PDFTextString(APreferences.Keg.UserName).Encode();
            }
        }

        public void SetBFXRemoteID()
        {
            if (m_oDoc.IsRemote && m_oDoc.RemoteDocument is BFXRemoteDocument)
            {
                m_oDict[KEY_REMOTE_ID] = new PDFString(((BFXRemoteDocument)m_oDoc.RemoteDocument).UserID);
            }
        }

        #endregion

        #region Attachments

        public IReadOnlyList<FileAttachment> Attachments => m_oAttachments;

        public FileAttachment AddAttachment(string pFileName)
        {
            var source = Utilities.CreateFileSourceFactory().Create(pFileName, false);
            return this.AddAttachment(source);
        }

        public FileAttachment AddAttachment(Mirilix.Core.SharedUtilities.IO.IFileSource pFileSource)
        {
            if (pFileSource == null)
            {
                return null;
            }

            // A missing source or missing file returns null and adds nothing.
            if (!pFileSource.FileExists())
            {
                return null;
            }

            FileAttachment pFileAttachment = null;

            using (var stream = pFileSource.OpenFile(
                Mirilix.Core.SharedUtilities.IO.BBFileMode.Open,
                Mirilix.Core.SharedUtilities.IO.BBFileAccess.Read,
                Mirilix.Core.SharedUtilities.IO.BBFileShare.Read))
            {
                PDFFileSpec pFileSpec = new PDFFileSpec(
                    new WinMIMETypeResolver(),
                    m_oDoc,
                    pFileSource.FilePath,
                    stream);

                // Don't put anything in the parent reference, we only put complete fileattachments in the document
                pFileAttachment = new FileAttachment(m_oDoc, null, pFileSpec.PDFXrefPtr, null);

                m_oAttachments.Add(pFileAttachment);
            }

            return pFileAttachment;
        }

        internal void AddAttachmentsInternal(IReadOnlyList<FileAttachment> pAttachments)
        {
            m_oAttachments.AddRange(pAttachments);
        }

        /// <summary>
        ///     This deletes the specified attachment
        /// </summary>
        /// <param name="pIndex">the index to remove</param>
        public void DeleteAttachment(int pIndex)
        {
            m_oAttachments.RemoveAt(pIndex);
        }

        /// <summary>
        ///     Deletes all the attachments for this annotation
        /// </summary>
        public void ClearAttachments()
        {
            m_oAttachments.Clear();
        }

        #endregion Attachments

        #region Remote/Reviews/Popup

        public override bool ReadOnly
        {
            get
            {
                if (m_oDoc.RemoteDocument != null)
                {
                    // Markups that are not editable when a markup alert is generated.
                    if (m_oDoc.RemoteDocument.SupportsMarkupAlerts && (m_oDoc is PhantomDocument || m_oPage.Annotations.BakedInNameIDs.Contains(NameID)))
                    {
                        // Changes in phantom docs don't go back to the server until the commit is initiated
                        // and then some other direct access is required.
                        // We have to bypass the m_oBakedInNameIDs check below because these objects are added directly
                        // to the Annotation Collection of the page in the Document when the Alert is fired.
                        // Normal way of editing is to call Edit(), Add(), or something that goes through Document.Edit() like Delete()
                        return true;
                    }

                    if (m_oDoc.RemoteDocument is BFXRemoteDocument)
                    {
                        // A BFX session allows editing only by the creator, matched by remote ID.
                        // A markup without an ID is read-only.
                        return ((BFXRemoteDocument)m_oDoc.RemoteDocument).UserID != RemoteID;
                    }
                }

                return base.ReadOnly;
            }
        }

        public bool ShowLabel
        {
            get
            {
                return (MeasurementTypes & (uint)MeasurementTypesEnu.Label) != 0;
            }
            set
            {
                if (value)
                {
                    MeasurementTypes |= (uint)MeasurementTypesEnu.Label;
                }
                else
                {
                    MeasurementTypes &= ~((uint)MeasurementTypesEnu.Label);
                }
            }
        }

        protected string InternalContents
        {
            get
            {
                return Contents;
            }
        }

        protected void ValidateRichTextForRebuild()
        {
            string contents = InternalContents;

            if (!Editing && m_oRichText != null && !m_oRichText.CompareToFlatText(contents))
            {
                m_oRichText.LoadFlatText(contents);
            }
        }

        protected virtual bool AlwaysStoreRotation
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Border styles

        public bool SupportsLineStyle(ILineStyle pLineStyle)
        {
            if (pLineStyle.IsBuiltIn)
            {
                // Built-in cloud styles need LineEffect support. Custom styles need
                // LineStyleCustom support.
                return !pLineStyle.IsCloud || (this.SupportedProperties & AnnotationPropertyEnu.LineEffect) != 0;
            }
            else
            {
                return this.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyleCustom);
            }
        }

        public virtual void SetLineStyle(ILineStyle pLineStyle)
        {
            var lineStyleBuiltIn = pLineStyle as PDFGraphics.Line.LineStyleBuiltIn;
            if (lineStyleBuiltIn != null)
            {
                //Check for known patterns
                if (lineStyleBuiltIn.Pattern != null)
                {
                    BorderStyle = BorderStyleEnu.Dashed;
                    BorderPattern = lineStyleBuiltIn.Pattern;

                    BorderEffect = BorderEffectEnum.None;
                    BorderEffectIntensity = 0;
                    BorderEffectInverted = false;
                }
                else
                {
                    //Check for cloudy effect
                    if (lineStyleBuiltIn.CloudIntensity >= 0 && (this.SupportedProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect)
                    {
                        BorderStyle = BorderStyleEnu.Solid;
                        BorderPattern = null;

                        BorderEffect = BorderEffectEnum.Cloudy;
                        BorderEffectIntensity = lineStyleBuiltIn.CloudIntensity;
                        BorderEffectInverted = lineStyleBuiltIn.CloudInverted;
                    }
                    else
                    {
                        //Default
                        BorderStyle = BorderStyleEnu.Solid;
                        BorderPattern = null;

                        BorderEffect = BorderEffectEnum.None;
                        BorderEffectIntensity = 0;
                        BorderEffectInverted = false;
                    }
                }
            }
            else
            {
                if (this.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyleCustom))
                {
                    //custom pattern line style - clear border style info
                    BorderStyle = BorderStyleEnu.Solid;
                    BorderPattern = null;

                    BorderEffect = BorderEffectEnum.None;
                    BorderEffectIntensity = 0;
                    BorderEffectInverted = false;
                }
            }
        }
        #endregion

        protected override void RebuildData()
        {
            #region Remote data

            if (m_sTitle == null || m_sTitle == "")
            {
                m_oDict.Remove(KEY_T);
            }
            else
            {
                PDFTextString str = new PDFTextString(m_sTitle);
                m_oDict[KEY_T] = str.Encode();
            }

            // Popup
            if (m_oPopup != null)
            {
                m_oDict[KEY_POPUP] = m_oPopup.PDFXRefPtr;
            }
            else
            {
                m_oDict.Remove(KEY_POPUP);
            }

            // Opacity
            if (m_fOpacity == 1f)
            {
                m_oDict.Remove(KEY_CA);
            }
            else
            {
                m_oDict[KEY_CA] = new PDFNumberFloat(m_fOpacity);
            }
            #endregion
            if (m_oRichText == null || m_oRichText.Count == 0)
            {
                m_oDict.Remove(KEY_RC);
            }
            else
            {
                // Check if the rich text default style needs to be defined.
                m_oRichText.ApplyDefaultStlyles(RichTextDefaultStyle);

                PDFTextString str = new PDFTextString(m_oRichText.SaveXML());
                PDFString pStr = str.Encode();
                if ((pStr == null) || (pStr.Value == string.Empty))
                {
                    m_oDict.Remove(KEY_RC);
                }
                else
                {
                    m_oDict[KEY_RC] = pStr;
                }
            }

            if (m_oInReplyTo != null)
            {
                // During a live session the parent is referred to by name. Commits, saves and
                // exports use the object reference.
                if (m_oDoc.RemoteDocument != null && !m_oDoc.RemoteDocument.CommitingMarkups)
                {
                    // Use name during real-time session to avoid errors caused by certain conditions:
                    m_oDict[KEY_IRT] = new PDFName(m_oInReplyTo.NameID, false);
                }
                else
                {
                    // Use xref during save/export to ensure NM names don't get loaded and create bad names:
                    m_oDict[KEY_IRT] = m_oInReplyTo.PDFXRefPtr;
                }
            }
            else
            {
                m_oDict.Remove(KEY_IRT);
            }

            // A nesting tree with no children is not written.
            if (m_oGroupNestingTree != null && m_oGroupNestingTree.HasChildren)
            {
                m_oDict[KEY_GROUP_NESTING] = m_oGroupNestingTree.ToPDFArray();
            }
            else
            {
                m_oDict.Remove(KEY_GROUP_NESTING);
            }

            if (m_sSubject == null || m_sSubject == "")
            {
                m_oDict.Remove(KEY_SUBJ);
            }
            else
            {
                var str = new PDFTextString(m_sSubject);
                m_oDict[KEY_SUBJ] = str.Encode();
            }

            if (m_sRT == null || m_sRT == "")
            {
                m_oDict.Remove(KEY_RT);
            }
            else
            {
                m_oDict[KEY_RT] = new PDFName(m_sRT, false);
            }

            // Rotation
            if (m_fRotation == 0 && !AlwaysStoreRotation)
            {
                m_oDict.Remove(KEY_ROTATION);
            }
            else
            {
                m_oDict[KEY_ROTATION] = new PDFNumberFloat(m_fRotation);
            }

            // RotationGroup
            if (this.IsGroupedParent)
            {
                if (m_fGroupRotation == 0)
                {
                    m_oDict.Remove(KEY_GROUP_ROTATION);
                }
                else
                {
                    m_oDict[KEY_GROUP_ROTATION] = new PDFNumberFloat(m_fGroupRotation);
                }
            }
            else
            {
                m_oDict.Remove(KEY_GROUP_ROTATION);
            }

            // Measurement stuff
            if (m_oMeasure != null)
            {
                // Ensure any prereqs are in place - there is a auto-strip-out function that removes
                // entries above the document's current version.
                m_oDoc.SetVersion(1.7f);

                m_oMeasure.Rebuild();
                if (m_oMeasure.Dict.PDFXRefPtr != null)
                {
                    // A measure stored indirectly is written by reference, so markups that share
                    // it keep sharing it.
                    m_oDict[KEY_MEASURE] = m_oMeasure.Dict.PDFXRefPtr;
                }
                else
                {
                    m_oDict[KEY_MEASURE] = m_oMeasure.Dict;
                }
            }
            else
            {
                m_oDict.Remove(KEY_MEASURE);
            }

            if (m_oAction != null)
            {
                m_oDict[KEY_ACTION] = new PDFString(m_oAction.InstanceID);
            }
            else
            {
                m_oDict.Remove(KEY_ACTION);
            }

            if (m_oAttachments.Count > 0)
            {
                var items = new PDFArray();

                foreach (FileAttachment attachment in m_oAttachments)
                {
                    if (attachment.PDFXRefPtr != null)
                    {
                        items.Add(attachment.PDFXRefPtr);
                    }
                    else if (attachment.PDFFileSpecDict != null)
                    {
                        items.Add(attachment.PDFFileSpecDict);
                    }
                    else
                    {
                        // An attachment with neither a reference nor a dictionary is reported and
                        // left out of the array.
                        PDFUtil.Report.Msg("File Attachment is not valid");
                    }
                }

                m_oDict[KEY_ATTACHMENTS] = items;
            }
            else
            {
                m_oDict.Remove(KEY_ATTACHMENTS);
            }

            this.ProcessBSIColumns();
            this.Process2DMarkupIn3D();

            // Things that need to be done if not rebuilding the whole document:
            // Note that this is generally only used when saving the first time - subsequently the markups
            // will be edited (so group-friendly rebuilds will naturally occur).
            if (m_bRequiresGroupFriendRebuild)
            {
                this.DoGroupFriendRebuild();
                m_bRequiresGroupFriendRebuild = false;
            }

            // Legacy labels are only stored as part of the Contents, but new style have a dedicated entry
            if (IsMeasure)
            {
                // Measuring markups always write /Label, even when it is empty. This marks the
                // label as stored separately from the contents.
                PDFTextString label = new PDFTextString(m_sLabel != null ? m_sLabel : string.Empty);
                m_oDict[KEY_LABEL] = label.Encode();
            }
            else
            {
                m_oDict.Remove(KEY_LABEL);
            }

            base.RebuildData();
        }

        internal bool RequiresGroupFriendRebuild
        {
            set
            {
                m_bRequiresGroupFriendRebuild = value;
            }
            get
            {
                return m_bRequiresGroupFriendRebuild;
            }
        }

        protected virtual void DoGroupFriendRebuild()
        {
        }

        private void Process2DMarkupIn3D()
        {
            Annotation3D annotation3D = null;
            var page = this.m_oPage;
            if (this.Document is PhantomDocument)
            {
                var pDoc = (PhantomDocument)this.Document;
                if (pDoc.RemoteDocument.SupportsStudio3DFunctionality())
                {
                    page = pDoc.RealDocument.DocCatalog.Pages[page.Index];
                }
            }
            try
            {
                // Scans in reverse so the topmost 3D annotation whose rectangle overlaps this
                // markup is chosen.
                if (page.Annotations.Has3DAnnots)
                {
                    foreach (Annotation pAnn in page.Annotations.Reverse())
                    {
                        if (pAnn is Annotation3D)
                        {
                            if (pAnn.Rect.IntersectsWith(this.Rect))
                            {
                                annotation3D = pAnn as Annotation3D;
                                break;
                            }
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
                //silently ignored because Annotations collection was modified and PDFView tries to stabilize, but still captures the exception
            }

            if (annotation3D != null)
            {
                if (annotation3D.Document != null
                    && annotation3D.Document.RemoteDocument != null
                    && !annotation3D.Document.RemoteDocument.Enable3DMarkupViews)
                {
                    return;
                }
                // A new link is built only when there is none or the 3D target changed, so
                // listeners are not notified without a change.
                if (m_oMarkup3DExternalData == null
                    || m_oMarkup3DExternalData.Annotation3D != annotation3D)
                {
                    m_oMarkup3DExternalData = new Markup3DExternalData(annotation3D, this);
                    m_oDict[KEY_EXDATA] = m_oMarkup3DExternalData.Build();
                    m_oDoc.Documents.DoAnnotation3DMarkupChanged(annotation3D, this);
                }
            }
            else if (m_oMarkup3DExternalData != null)
            {
                m_oMarkup3DExternalData = null;
                m_oDict.Remove(KEY_EXDATA);
                m_oDoc.Documents.DoAnnotation3DMarkupChanged(annotation3D, this);
            }
        }

        /// <summary>
        /// Rebuilds a (different in flavor) form object.
        /// </summary>
        /// <param name="gfo">Object defining the attributes</param>
        /// <returns>displacement point</returns>
        internal BBPointF RebuildFormObject(GroupFormObject gfo)
        {
            return RebuildFormObject(gfo, "N", GraphicsUtil.BlendModeEnum.Normal, 1f, 1f);
        }

        internal BBPointF RebuildFormObject(FormObject pFormObject, bool pNewFormObject, PDFContentBuilder pPCB, BBRectangleF pBBox)
        {
            return RebuildFormObject(pFormObject, null, pNewFormObject, false, pPCB, pBBox, "N", GraphicsUtil.BlendModeEnum.Normal, 1f, 1f);
        }

        internal BBPointF RebuildFormObject(FormObject pFormObject, bool pNewFormObject, PDFContentBuilder pPCB, BBRectangleF pBBox, string pKey)
        {
            return RebuildFormObject(pFormObject, null, pNewFormObject, false, pPCB, pBBox, pKey, GraphicsUtil.BlendModeEnum.Normal, 1f, 1f);
        }

        internal class GroupFormObjectPosition
        {
            public BBRectangleF Rectangle;
            public BBPointF Offset;
        }

        /// <summary>
        /// Works out the rectangle to use for a non-rotated form object/wrapper and the matrix to transform it
        /// into the rotated space of this annotation.
        /// </summary>
        /// <param name="gfo"></param>
        /// <param name="rotation"></param>
        /// <param name="transformedAnchor">
        /// If positioning by anchor, the new position of the transformed anchor.
        /// The anchor should already be transformed by the rotation, but must come from within the form object to ensure any offsets used are included.
        /// </param>
        /// <param name="anchorPoint">If positioning by anchor, the front end anchor point. This should generally be the position of the group-rotation anchor.</param>
        /// <returns></returns>
        internal static GroupFormObjectPosition PositionGroupFormObject(GroupFormObject gfo, float rotation, BBPointF? transformedAnchor = null, BBPointF? anchorPoint = null)
        {
            var initialFormObjectRect = gfo.BBox;

            var poly = PDFRectangle.RectangleFToPointFArray(initialFormObjectRect);

            // Works in the unrotated form-object box. Its center is the pivot of the rotation
            // written into the form matrix.
            var initialCenterX = initialFormObjectRect.X + initialFormObjectRect.Width / 2;
            var initialCenterY = initialFormObjectRect.Y + initialFormObjectRect.Height / 2;

            float translateCenterX = 0;
            float translateCenterY = 0;

            // When anchored, the translation places the transformed anchor on the front-end anchor
            // point. Otherwise the box turns in place about its own center.
            if (transformedAnchor != null && anchorPoint != null)
            {
                var rot = BBMatrix.Identity;
                rot.Rotate(-rotation);
                rot.Translate(-initialCenterX, -initialCenterY);

                var transformAnchor = new[] { transformedAnchor.Value };
                GraphicUtil.TransformPoints(rot, transformAnchor);
                translateCenterX = anchorPoint.Value.X - transformAnchor[0].X;
                translateCenterY = anchorPoint.Value.Y - transformAnchor[0].Y;
            }
            else
            {
                translateCenterX = initialCenterX;
                translateCenterY = initialCenterY;
            }

            // Transform from appearance stream space into rotated space.

            var matrix = BBMatrix.Identity;

            matrix.Translate(translateCenterX, translateCenterY);
            matrix.Rotate(-rotation);
            matrix.Translate(-initialCenterX, -initialCenterY);

            GraphicUtil.TransformPoints(matrix, poly);

            var rectFocus = GraphicUtil.FindBoundingBoxPoints(poly);

            var bboxCenter = GraphicUtil.FindCenter(rectFocus);
            var initialRectCenter = GraphicUtil.FindCenter(gfo.BBox);

            var offset = BBPointF.Empty;

            // If the bbox has moved, adjust the form object to keep it still.
            if (!GraphicUtil.ComparePoints(bboxCenter, initialRectCenter))
            {
                translateCenterX = bboxCenter.X - initialRectCenter.X;
                translateCenterY = bboxCenter.Y - initialRectCenter.Y;

                offset = new BBPointF(translateCenterX, translateCenterY);
                gfo.BBox.Offset(translateCenterX, translateCenterY);

                // The translation is put ahead of the existing content, so all of the old drawing
                // commands are shifted.
                var pcb = new PDFContentBuilder();
                pcb.TransformMatrix(1, 0, 0, 1, translateCenterX, translateCenterY);
                pcb.AppendPCB(gfo.MainPCB);
                gfo.MainPCB = pcb;
            }

            // add a matrix to the form object that describes the rotation (centering on the bounding box)

            var objectMatrix = BBMatrix.Identity;

            // The form matrix turns the content about the box center and maps it into a box of the
            // rotated width and height with its origin at zero.
            objectMatrix.Translate(rectFocus.Width / 2, rectFocus.Height / 2);
            objectMatrix.Rotate(-rotation);
            objectMatrix.Translate(-bboxCenter.X, -bboxCenter.Y);

            gfo.Matrix = PDFArray.FromMatrix(objectMatrix);
            
            return new GroupFormObjectPosition
            {
                Rectangle = rectFocus,
                Offset = offset,
            };
        }

        /// <summary>
        /// Rebuilds a (different in flavor) form object.
        /// </summary>
        /// <param name="pFormObject">Object defining the appearance</param>
        /// <param name="pWrapper">Optional wrapper for the form object</param>
        /// <param name="pNewFormObject">Whether form object is new</param>
        /// <param name="pNewWrapper">Whether form object is wrapper</param>
        /// <param name="pPCB">Defines the actual drawn object.</param>
        /// <param name="pBBox">Bounding box of pPCB.</param>
        /// <returns>displacement point</returns>
        internal BBPointF RebuildFormObject(FormObject pFormObject, FormObject pWrapper, bool pNewFormObject, bool pNewWrapper, PDFContentBuilder pPCB, BBRectangleF pBBox, string pKey, GraphicsUtil.BlendModeEnum pBlendMode, float pAlphaFill, float pAlphaStroke)
        {
            // go into the form object and set the matrix to use a rotation

            var gfo = new GroupFormObject
            {
                Main = pFormObject,
                MainIsNew = pNewFormObject,
                MainPCB = pPCB,
                BBox = pBBox,
                Wrapper = pWrapper,
                WrapperIsNew = pNewWrapper
            };

            return this.RebuildFormObject(gfo, pKey, pBlendMode, pAlphaFill, pAlphaStroke);
        }

        internal BBPointF RebuildFormObject(GroupFormObject gfo, string key, GraphicsUtil.BlendModeEnum blendMode, float alphaFill, float alphaStroke)
        {
            BBPointF? transformedAnchor = null;
            BBPointF? anchorPoint = null;
            var points = this.ControlPointData;

            if (points.AnchorPoint != null)
            {
                anchorPoint = points.AnchorPoint.PointF;
                // The anchor point is taken back through the appearance matrix before positioning.
                // It is then cleared, so it affects only this rebuild.
                transformedAnchor = this.BackThroughTheAAMatrix(anchorPoint.Value);

                points.AnchorPoint = null;
            }

            var formObjectRes = PositionGroupFormObject(gfo, m_fRotation, transformedAnchor, anchorPoint);
            // The rectangle becomes the markup's Rect, and the box it caches is the offset
            // form-object box.
            m_rRectBox = formObjectRes.Rectangle;

            var appearanceOptions = new GroupFormObjectApperanceOptions
            {
                BlendMode = blendMode,
                AlphaFill = alphaFill,
                AlphaStroke = alphaStroke,
            };

            this.SetGroupFormObjects(gfo, appearanceOptions, key);

            m_oCachedBoundingBox = gfo.BBox;

            return formObjectRes.Offset;
        }
        #region Database API internals

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);
            PDFObject xref = m_oDict[KEY_T];

            // Title
            if (xref != null)
            {
                m_sTitle = new PDFTextString(xref as PDFString).Value;
            }
            else
            {
                m_sTitle = null;
            }

            // Opacity
            xref = m_oDict[KEY_CA];
            // Missing /CA means fully opaque. Values are clamped to 0..1, so 1.5 reads as 1.
            m_fOpacity = xref != null ? (xref as PDFNumber).ValueFloat : 1f;
            if (m_fOpacity < 0f)
            {
                m_fOpacity = 0f;
            }
            if (m_fOpacity > 1f)
            {
                m_fOpacity = 1f;
            }

            // Creation date
            xref = m_oDict[KEY_CREATIONDATE];
            m_oCreationDate = xref != null ? new PDFDate(xref as PDFString) : null;

            // Subject
            xref = m_oDict[KEY_SUBJ];
            if (xref != null)
            {
                if (xref as PDFString != null)
                {
                    m_sSubject = new PDFTextString(xref as PDFString).Value;
                }
                else if (xref is PDFName)
                {
                    //we need this because we want to revert the change that set subject type from PDFString to PDFName
                    m_sSubject = (xref as PDFName).Value;
                }
                else
                {
                    m_sSubject = null;
                }
            }
            else
            {
                m_sSubject = null;
            }

            // Reply type
            xref = m_oDict[KEY_RT];
            // /RT may be stored as a name or a string. Either gives the bare value, such as "R" or
            // "Group".
            PDFName pdfName = xref as PDFName;
            if (pdfName != null)
            {
                //default reply type is R, and it does not need to be prefaced with "/". 
                m_sRT = pdfName.Value;
            }
            else
            {
                PDFString pdfString = xref as PDFString;
                if (pdfString != null)
                {
                    m_sRT = pdfString.Value;
                }
                else
                {
                    m_sRT = null;
                }
            }

            if (m_oDict.ContainsKey(KEY_GROUP_NESTING) == false)
            {
                m_oGroupNestingTree = null;
            }

            // Rotation
            PDFNumber pNumber = m_oDict[KEY_ROTATION] as PDFNumber;
            if (pNumber != null)
            {
                m_fRotation = pNumber.ValueFloat;
                // Only values above 360 are reduced, by whole turns. For example, 725 becomes 365
                // and then 5. Exactly 360 and negative angles are kept.
                while (m_fRotation > 360f)
                {
                    m_fRotation -= 360f;
                }
            }
            else
            {
                m_fRotation = 0;
            }

            // RotationGroup
            pNumber = m_oDict[KEY_GROUP_ROTATION] as PDFNumber;
            if (pNumber != null)
            {
                m_fGroupRotation = pNumber.ValueFloat;
                while (m_fGroupRotation > 360f)
                {
                    m_fGroupRotation -= 360f;
                }
            }
            else
            {
                m_fGroupRotation = 0;
            }

            // Rich Text
            xref = m_oDict[KEY_RC];
            if (xref is PDFString && (Editing == false))
            {
                string rawString = new PDFTextString(xref as PDFString).Value;
                try
                {
                    m_oRichText = new PDFRichText(this, rawString, RichTextDefaultStyle, RichTextEmbedFonts);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex, "Error parsing RichText: " + rawString);
                    m_oRichText = null;
                }
            }
            else
            {
                // A FreeText being edited keeps its rich text in memory when /RC is absent.
                if ((!(this is AnnotationFreeText) || !Editing))
                {
                    m_oRichText = null;
                }
            }

            bool ftInvalidRichText = (m_oRichText == null || m_oRichText.Count == 0);
            // Rich text that no longer matches the plain contents counts as stale, unless the
            // contents are empty.
            bool ftDifferentContents = (!ftInvalidRichText && !m_oRichText.CompareToFlatText(m_sContents) && !string.IsNullOrEmpty(m_sContents));

            // Rich text with empty contents fills the contents from the flat text, so both agree.
            if (!ftInvalidRichText && string.IsNullOrEmpty(m_sContents))
            {
                // Apparently Mirilix Revu 10 writes out Contents of length 0 when an intent mirrors a freetext comment.
                UpdateContentsFromRichText(m_oRichText.GetFlatText());
            }

            // When the rich text is missing or stale, it is rebuilt from the plain contents.
            // Contents that came without rich text are also migrated, so subclasses can add
            // defaults such as text color.
            if (ftInvalidRichText || ftDifferentContents)
            {
                bool migratingText = ftInvalidRichText && (m_sContents != null && m_sContents.Length > 0);

                // Happens if app crashes after a markup is edited and containing document saved
                // or if the markup was written with an program other than Revu.
                m_oRichText = new PDFRichText(this, RichTextDefaultStyle, RichTextEmbedFonts, true);
                m_oRichText.Add(m_sContents);

                // When migrating from old style Contents Text to RichText we may need to initialize more defaults such as text coloring:
                if (migratingText)
                {
                    MigrateToRichText(m_oRichText);
                }
            }

            // Measurement
            PDFDictionary meas = m_oDoc.GetXRefItem(m_oDict[KEY_MEASURE]) as PDFDictionary;
            try
            {
                m_oMeasure = (meas != null) ? new Measure(m_oDoc, meas) : null;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                m_oMeasure = null;
            }

            // Only measuring types keep a measure. Any /Measure on another type is dropped here.
            if (!IsMeasure)
            {
                m_oMeasure = null;
            }

            // Label
            xref = m_oDict[KEY_LABEL];
            if (xref != null)
            {
                PDFString labelText = xref as PDFString;
                if (labelText != null)
                {
                    m_sLabel = new PDFTextString(labelText).Value;
                }
                else
                {
                    // A /Label of the wrong type means the contents are only split when a label is
                    // already known. A missing /Label forces the split.
                    TryExtractLabelFromContents(m_sContents, false);
                }
            }
            else
            {
                TryExtractLabelFromContents(m_sContents, true);
            }

            // Markup Action
            BSIActions actions = m_oDoc.DocCatalog?.BSIActions;
            PDFString dtStr = m_oDict[KEY_ACTION] as PDFString;
            if (dtStr != null && actions != null)
            {
                m_oAction = actions.FindInstance(dtStr.Value);
            }
            else
            {
                m_oAction = null;
            }

            // Attachments
            m_oAttachments.Clear();
            var attachList = m_oDoc.GetXRefItem(m_oDict[KEY_ATTACHMENTS]) as PDFArray;
            if (attachList != null)
            {
                foreach (var item in attachList)
                {
                    FileAttachment newAttachment = new FileAttachment(m_oDoc, null, item, null);
                    m_oAttachments.Add(newAttachment);
                }
            }
        }

        #endregion Database API internals

        #region export specific members

        #region Group Markup

        protected virtual int ExpectedNumberOfContentsLines
        {
            get
            {
                // base markups just live with whatever is in the label (sometimes null)
                return 1;
            }
        }

        public override string ToolTipText
        {
            // we now privilege the readonly tool tip text GroupParent attrbute over ourselves.
            get
            {
                if (this.IsGroupedChild)
                {
                    // A group child shows its parent's contents as its tooltip.
                    return m_oInReplyTo.Contents;
                }
                else
                {
                    return base.ToolTipText;
                }
            }
        }

        #endregion Group Markup

        /// <summary>
        /// The title to render
        /// </summary>
        public string Title
        {
            get
            {
                return m_sTitle;
            }
            set
            {
                m_sTitle = value;
            }
        }

        public bool Reassigned
        {
            get
            {
                StudioDocumentController.IRemoteDocumentMarkup remoteMarkup = RemoteMarkup;

                if (remoteMarkup == null)
                {
                    return false;
                }

                return remoteMarkup.Reassigned;
            }
        }

        /// <summary>
        /// the author of the markup, if reassigned, it will show "user1 now editable by user2"
        /// </summary>
        public string Author
        {
            get
            {
                var remoteMarkup = RemoteMarkup;

                if (remoteMarkup == null || !remoteMarkup.Reassigned)
                {
                    return Title;
                }

                // A reassigned markup shows both the original author and the new owner.
                return string.Format(CoreLoc.Translated.StrXNowEditableByY, Title, remoteMarkup.NewOwnerName);
            }
        }

        /// <summary>
        /// The opacity (alpha) of the drawn object for this Markup
        /// </summary>
        public virtual float Opacity
        {
            get
            {
                return m_fOpacity;
            }
            set
            {
                m_fOpacity = value;
            }
        }

        public virtual void UpdateMeasurementTypes(bool pCaptionEx)
        {
            PDFObject meas = m_oDict[KEY_MEASUREMENT_TYPES];
            if (meas != null)
            {
                // A stored /MeasurementTypes value always wins. Without one, an extended caption
                // turns on every type, a measure gets only the label bit, and anything else gets
                // none.
                m_iMeasurementTypes = (uint)((m_oDoc.GetXRefItem(meas) as PDFNumber).ValueInt);
            }
            else if (IsMeasure && pCaptionEx)
            {
                foreach (int mask in Enum.GetValues(typeof(MeasurementTypesEnu)))
                {
                    m_iMeasurementTypes = m_iMeasurementTypes | (uint)mask;
                }
            }
            else if (IsMeasure) //Sticky
            {
                m_iMeasurementTypes |= (uint)MeasurementTypesEnu.Label;
            }
            else
            {
                m_iMeasurementTypes = 0;
            }
        }

        protected void AppendMeasurement(StringBuilder pStringBuilder, string pMeasurementTag, string pFormattedValue)
        {
            // Measurements are joined with '\r'. For example, appending "W" "10'" and then "H"
            // "5'" gives "W = 10'\rH = 5'".
            if (pStringBuilder.Length > 0)
            {
                pStringBuilder.Append('\r');
            }

            if (!string.IsNullOrEmpty(pMeasurementTag))
            {
                pStringBuilder.Append(pMeasurementTag + " = ");
            }

            pStringBuilder.Append(pFormattedValue);
        }

        protected void FormatWidthHeight(List<PolyPointItem> pPoints, bool pCaptionEx, StringBuilder pStringBuilder)
        {
            //rectangle markups: Width (Horizontal) & Height (Vertical)
            if (pCaptionEx || (this.MeasurementTypes & (uint)MeasurementTypesEnu.Width) != 0 || (this.MeasurementTypes & (uint)MeasurementTypesEnu.Height) != 0)
            {
                float width = GetWidthOrHeightScaled(true);
                float height = GetWidthOrHeightScaled(false);

                // Zero or negative sizes are skipped. This assumes m_oMeasure is set whenever a
                // size is positive.
                if (width > 0)
                {
                    if (pCaptionEx || (this.MeasurementTypes & (uint)MeasurementTypesEnu.Width) != 0)
                    {
                        AppendMeasurement(pStringBuilder, CoreLoc.Regional.StrWidthFirstLetter, m_oMeasure.FormatDistanceScaled(width));
                    }
                }
                if (height > 0)
                {
                    if (pCaptionEx || (this.MeasurementTypes & (uint)MeasurementTypesEnu.Height) != 0)
                    {
                        AppendMeasurement(pStringBuilder, CoreLoc.Regional.StrHeightFirstLetter, m_oMeasure.FormatDistanceScaled(height));
                    }
                }
            }
        }

        protected int NumberOfMeasurementTypes()
        {
            int theCount = 0;
            foreach (int mask in Enum.GetValues(typeof(MeasurementTypesEnu)))
            {
                // The label bit does not count as a measurement line.
                if (mask != (int)MeasurementTypesEnu.Label)
                {
                    if ((m_iMeasurementTypes & mask) != 0)
                    {
                        theCount++;
                    }
                }
            }
            return theCount;
        }

        protected int ExpectedNumberOfMeasurementContentsLines(bool pCaptionEx)
        {
            int count = NumberOfMeasurementTypes();
            if (count == 0)
            {
                return 0;
            }
            // A depth of zero has no line, so it is not counted. For example, area, perimeter and
            // depth with depth 0 give 2.
            if (m_fDepth == 0)
            {
                if (pCaptionEx || ((this.MeasurementTypes & (uint)MeasurementTypesEnu.Depth) != 0))
                {
                    count--;
                }
            }

            return count;
        }

        /// <summary>
        /// This is the associated BSIAction
        /// </summary>
        public BSIActionItem Action
        {
            get
            {
                return m_oAction;
            }
            set
            {
                // Clearing an existing action drops it through DropAction, so its reference is
                // released. Other values are simply stored.
                if (m_oAction != null && value == null)
                {
                    DropAction(false);
                }
                else
                {
                    m_oAction = value;
                }
            }
        }

        public virtual BSISequenceItem Sequence
        {
            get
            {
                // Documents created from Markup or Sequence tool chests include one FreeText annotation per group, as well
                // as the actual markups. Because of that, it's weird triggering off the group. Also, ContextMenu performs
                // special logic when multi-selecting sequenced markups so dropping entire sequences doesn't work either.
                if (m_oGroupies.Count > 0)
                {
                    foreach (var groupie in m_oGroupies)
                    {
                        var ft = groupie as AnnotationFreeText;

                        if (ft != null && ft.Sequence != null)
                        {
                            return ft.Sequence;
                        }
                    }
                }

                return null;
            }
        }

        public virtual int SequenceIndex
        {
            get
            {
                if (m_oGroupies.Count > 0)
                {
                    foreach (var groupie in m_oGroupies)
                    {
                        var ft = groupie as AnnotationFreeText;

                        if (ft != null && ft.Sequence != null)
                        {
                            return ft.SequenceIndex;
                        }
                    }
                }

                return -1;
            }
        }

        public virtual bool HasToolchestFeature
        {
            get
            {
                if (this.Action != null)
                {
                    return true;
                }

                if (this.Sequence != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// RichText layer definition of the markup's content
        /// </summary>
        public PDFRichText RichText
        {
            get
            {
                return m_oRichText;
            }
        }

        /// <summary>
        /// Date of creation
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                if (m_oCreationDate != null)
                {
                    return m_oCreationDate.DateTime;
                }
                else
                {
                    // DateTime.MinValue stands for a missing creation date.
                    return DateTime.MinValue;
                }
            }
        }

        internal PDFDate PDFCreationDate
        {
            get
            {
                if (m_oCreationDate != null)
                {
                    return m_oCreationDate;
                }
                else
                {
                    return new PDFDate(DateTime.MinValue);
                }
            }
        }

        /// <summary>
        /// The raw Rich Text definition (XML) for this Markup
        /// </summary>
        public virtual string RichTextRaw
        {
            get
            {
                PDFObject obj = m_oDict[KEY_RC];
                PDFString str = obj as PDFString;
                if (str != null)
                {
                    return new PDFTextString(str).Value;
                }

                return null;
            }
            set
            {
                PDFTextString pnText = new PDFTextString(value);
                PDFString str = pnText.Encode();
                m_oDict[KEY_RC] = str;
                m_oRichText = new PDFRichText(this, value, RichTextDefaultStyle, RichTextEmbedFonts);
            }
        }

        /// <summary>
        /// Called when rich text is demand-loaded from old-style Contents strings such as comments and measurements.
        /// </summary>
        protected virtual void MigrateToRichText(PDFRichText pRichText)
        {
            // Nothing to do in base class.
        }

        /// <summary>
        /// Default implementation so commenting markup subclasses don't have to declare their parsing styles redundantly.
        /// Usually ignore this method if subclasses perform full parsing of rich text definition.
        /// </summary>
        protected virtual string RichTextDefaultStyle
        {
            get
            {
                return null;
            }
        }

        protected virtual Boolean RichTextEmbedFonts
        {
            get { return false; }
        }

        /// <summary>
        /// Subject of the markup
        /// </summary>
        public virtual string Subject
        {
            get
            {
                return m_sSubject;
            }
            set
            {
                m_sSubject = value;
            }
        }

        public string RT
        {
            get
            {
                return m_sRT;
            }
            internal set
            {
                m_sRT = value;
            }
        }

        /// <summary>
        /// Gets a string representing the unit shown in the markups measure caption.
        /// </summary>
        public virtual string MeasureUnit
        {
            get
            {
                if (Measure != null)
                {
                    return Measure.GetCulturallyInvariantDistanceUnit();
                }
                else
                {
                    // Markups without a measure report their unit as "Count".
                    return "Count";
                }
            }
        }

        /// <summary>
        /// Like MeasureUnit, but transforms the unit into one that is nice and display-friendly (e.g. when a field is "abbreviated" or simplified for internal use, it prepares it for the UI)
        /// </summary>
        public string FormattedMeasureUnit
        {
            get
            {
                return Mirilix.Types.Core.Measurements.MeasureUnit.FormatMeasureUnit(this.MeasureUnit);
            }
        }

        #region Regroup Test Methods

        /// <summary>
        /// A reply is anything with a parent that is not part of a group.
        /// </summary>
        public static bool IsReplyMarkup(AnnotationMarkup markup)
        {
            return markup != null && markup.InReplyTo != null && !markup.IsGrouped;
        }

        #endregion Regroup Test Methods


        public static HashSet<AnnotationMarkup> GetGroupHash(AnnotationMarkup pAnnMarkup)
        {
            if (!pAnnMarkup.IsGrouped)
            {
                return null;
            }

            var pGroupAnnotation = pAnnMarkup;
            if (pGroupAnnotation.IsGroupedChild)
            {
                // For a child the set is built from its parent, so any member gives the same set.
                pGroupAnnotation = pGroupAnnotation.GroupParent as AnnotationMarkup;
            }

            var hashMarkups = new HashSet<AnnotationMarkup>();
            hashMarkups.Add(pGroupAnnotation);
            foreach (AnnotationMarkup am in pGroupAnnotation.m_oGroupies)
            {
                hashMarkups.Add(am);
            }

            return hashMarkups;
        }

        public AnnotationPopup Popup { get { return m_oPopup; } set { m_oPopup = value; } }

        /// <summary>
        /// Default rotation relative to current page rotation (also used for several other things).
        /// This is the angle to apply to object+wrapper to make the appearance stream render in page-CS,
        /// so that rotations in a non-zero page/view rotation show up properly.
        /// </summary>
        public float DisplayRotation
        {
            get
            {
                // Group parents read and write the group rotation. Everything else uses its own
                // rotation.
                if (this.IsGroupedParent)
                {
                    return GroupRotation;
                }

                return Rotation;
            }
            set
            {
                if (this.IsGroupedParent)
                {
                    GroupRotation = value;
                }
                else
                {
                    Rotation = value;
                }
            }
        }

        internal virtual bool SupportGroupRotation
        {
            get
            {
                return true;
            }
        }

        protected virtual bool SupportRotation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The point to rotate the markup around with RotationMatrix
        /// </summary>
        public virtual BBPointF RotationPoint
        {
            get
            {
                return GraphicUtil.FindCenter(Rect);
            }
        }

        public virtual bool SupportCaptionOffset
        {
            get
            {
                return false;
            }
        }

        public virtual BBPointF CaptionOffset
        {
            /**
             * CaptionOffset is the location that a non-calibrated markup's caption
             * will be drawn. Since non-calibrated markups don't have control points or
             * a known anchor, the caption can't draw off the control points' anchor like
             * it would for a calibrated markup. The caption offset is how far the caption
             * will be shifted from its initial drawing location - either the svelte point
             * (aka. the anchor) for PDFRT renderer-based captions, or the part where the
             * font starts rendering (roughly, the upper left corner of the word).
             */
            get
            {
                return BBPointF.Empty;
            }
            set
            {
            }
        }
        /// <summary>
        /// The caption offsets for each section of Annotation. Used when broken up by calibration.
        /// Each markup type will pull out the offsets it needs from this big List.
        /// We're sending it to everything to free up the AnnotationMarkup class
        /// to not define it.
        /// </summary>
        public virtual List<BBPointF> SegmentTextOffsets
        {
            get
            {
                return new List<BBPointF>();
            }
            set
            {
                /**
                 * See CaptionOffset above. This is the same, but for when the markup
                 * is broken up into sections by calibrating. The caption offset is split
                 * up into a List and each section will locate it in a different position,
                 * that way each caption can be adjusted independently.
                 */
                // empty impl
            }
        }

        /// <summary>
        /// Indicates whether this markup type supports caption rotation (e.g. Line or Measurement Perimeter)
        /// </summary>
        public virtual bool SupportCaptionRotation
        {
            get
            {
                return false;
            }
        }

        public virtual float CaptionRotation
        {
            get
            {
                return m_fCaptionRotation;
            }
            set
            {
                m_fCaptionRotation = value;
            }
        }
        public float ResolvedCaptionRotation
        {
            get
            {
                // 9999 (CR_NOROTATION) means no explicit caption rotation. The snapped caption
                // angle is tried next, then the markup's rotation.
                if (m_fCaptionRotation != CR_NOROTATION)
                {
                    return m_fCaptionRotation;
                }

                if (TryGetSnappedCaptionRotation(out var snappedCaptionRotation))
                {
                    return snappedCaptionRotation;
                }

                return Rotation;
            }
        }

        public virtual BBPointF CaptionRotationPoint
        {
            get
            {
                return BBPointF.Empty;
            }
        }

        public virtual BBPointF CaptionRotationHandlePoint
        {
            get
            {
                // Properly transform a pivot point to it's rotation handle

                BBPointF calcCaptionPt = CaptionRotationPoint;
                BBPointF calcCaptionPtAbove = calcCaptionPt;

                // Poke a tiny bit out of the text, so it doesn't interfere with text editing (fix for BFX-546).
                if (m_oRichText != null)
                {
                    // The layout is effectively unbounded and wraps only at line returns, so the
                    // size is that of the whole caption text.
                    BBRectangleF layoutArea = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                    DeviceRTRenderer renderer = new DeviceRTRenderer(m_oRichText, layoutArea, ARTRenderer.DisplayModeEnu.LeaderLine, ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                    BBSizeF size = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly); // BFX-686 layout area doesn't work for subjects (can't do word wrapping, because it doesn't fit the test anyway).

                    // Moves the handle half a caption height or width above the pivot in screen
                    // terms, so it sits outside the text being edited. For example, with Rotate 0
                    // and a caption 20 high, it moves up by 10.
                    switch (Page.Rotate)
                    {
                        case 0:
                            calcCaptionPtAbove.Y += size.Height / 2;
                            break;

                        case 90:
                            calcCaptionPtAbove.X -= size.Width / 2;
                            break;

                        case 180:
                            calcCaptionPtAbove.Y -= size.Height / 2;
                            break;

                        case 270:
                            calcCaptionPtAbove.X += size.Width / 2;
                            break;
                    }
                }

                BBMatrix transform = BBMatrix.Identity;
                // Then turns it about the pivot by the resolved caption angle. The handle follows
                // the caption rotation.
                transform.RotateAt(-ResolvedCaptionRotation, calcCaptionPt);
                BBPointF[] pts = { calcCaptionPtAbove };
                transform.TransformPoints(pts);
                calcCaptionPtAbove = pts[0];

                return calcCaptionPtAbove;
            }
        }
        public virtual bool TryGetSnappedCaptionRotation(out float snappedCaptionRotation)
        {
            snappedCaptionRotation = 0;
            return false;
        }
        public virtual float Rotation
        {
            get
            {
                return m_fRotation;
            }
            set
            {
                m_fRotation = value;
            }
        }

        public virtual float GroupRotation
        {
            get
            {
                return m_fGroupRotation;
            }
            set
            {
                ProcessGroupRotation(value);
            }
        }

        internal void SetGroupRotationLight(float pValue)
        {
            //light setter
            m_fGroupRotation = pValue;
        }

        public BBPointF GroupCenter
        {
            get
            {
                return m_pGroupCenter;
            }
        }

        internal override void ClearCache()
        {
            // Clearing the cache of a parent resets only its normalized control point box.
            if (IsGroupedParent)
            {
                _CachedGroupControlPointBBoxNormalized = BBRectangleF.Empty;
            }
            else if (IsGroupedChild)
            {
                // A child has no cache of its own, so it clears its parent's normalized box.
                if (GroupParent != null)
                {
                    GroupParent.ClearCache();
                }
            }
        }

        /// <summary>
        /// Get the control point bbox of the group normalized to 0 rotation using the middle of the group as the
        /// offset point.
        /// </summary>
        /// <returns></returns>
        public override BBRectangleF FindGroupControlPointBBoxNormalized()
        {
            try
            {
                if (!IsGroupedParent)
                {
                    return BBRectangleF.Empty;
                }

                // The cached box stays valid until ClearCache resets it. Group membership changes
                // and mirroring both clear it.
                if (!_CachedGroupControlPointBBoxNormalized.IsEmpty)
                {
                    return _CachedGroupControlPointBBoxNormalized;
                }

                var ctrlPts = new List<BBPointF>();
                var controlPoints = this.ControlPoints;
                if (controlPoints != null && controlPoints.Count > 0)
                {
                    foreach (var point in controlPoints.Where(c => !c.Group && c.BallType != ControlPoint.TypeEnum.Rotation))
                    {
                        ctrlPts.Add(point.PointF);
                    }
                }
                else
                {
                    // A member without control points adds only its Rect location to the box.
                    ctrlPts.Add(Rect.Location);
                }

                foreach (var annotGroupie in m_oGroupies)
                {
                    controlPoints = annotGroupie.ControlPoints;
                    if (controlPoints != null && controlPoints.Count > 0)
                    {
                        foreach (var point in controlPoints.Where(c => !c.Group && c.BallType != ControlPoint.TypeEnum.Rotation))
                        {
                            ctrlPts.Add(point.PointF);
                        }
                    }
                    else
                    {
                        ctrlPts.Add(annotGroupie.Rect.Location);
                    }
                }

                // The negative here and in the RotateAt call below cancel, so the points turn by
                // +(group rotation mod 360) about the group center. This matches the normalization
                // in BuildCenterPoint.
                float groupRotation = -(m_fGroupRotation % 360);
                BBPointF[] pts = ctrlPts.ToArray();
                if (groupRotation != 0)
                {
                    BBMatrix matr = BBMatrix.Identity;
                    matr.RotateAt(-groupRotation, m_pGroupCenter);
                    GraphicUtil.TransformPoints(matr, pts);
                }

                _CachedGroupControlPointBBoxNormalized = GraphicUtil.FindBoundingBoxPoints(pts);

                return _CachedGroupControlPointBBoxNormalized;
            }
            catch
            {
                return BBRectangleF.Empty;
            }
        }

        public BBRectangleF FindBoundingBoxGroupControlPoints()
        {
            ControlPointData cpd = this.ControlPointData;
            // This assumes the group control points have been defined and that there are at least
            // four of them.
            return GraphicUtil.FindBoundingBoxPoints(new BBPointF[] { cpd.ControlPointsGroup[0].PointF, cpd.ControlPointsGroup[1].PointF, cpd.ControlPointsGroup[2].PointF, cpd.ControlPointsGroup[3].PointF });
        }

        /// <summary>
        /// Calculates the 4 corners used when translating mouse positions from screen space to PDF space.
        /// </summary>
        /// <returns>4 points defining the rectangle.</returns>
        private BBPointF[] FindGroupControlPointLocations()
        {
            // Turns the normalized box back into the group's rotation. The four corners follow the
            // order of RectangleFToPointFArray, which MirrorGroup relies on when it picks edges by
            // index.
            BBPointF[] points = PDFRectangle.RectangleFToPointFArray(FindGroupControlPointBBoxNormalized());

            float groupRotation = -m_fGroupRotation;

            BBMatrix rotMatrix = BBMatrix.Identity;
            rotMatrix.RotateAt(groupRotation, m_pGroupCenter);
            GraphicUtil.TransformPoints(rotMatrix, points);

            return points;
        }

        private void ProcessGroupRotation(float pRotation)
        {
            // A markup that is not a group parent has no group rotation. Setting it resets the
            // angle and the center to zero.
            if (!this.IsGroupedParent)
            {
                m_fGroupRotation = 0f;
                m_pGroupCenter = BBPointF.Empty;
                return;
            }

            // Only the change is applied. For example, setting 30° when the group is at 10° turns
            // each member by a further 20° around the group center.
            float delta = pRotation - m_fGroupRotation;
            // A change too small to count is ignored, so the group is not moved and no rebuild
            // happens.
            if (BBMath.IsZero(delta))
            {
                return;
            }
            m_fGroupRotation = pRotation;

            List<Annotation> allAnnotations = GetGroup();

            BBMatrix matrix = BBMatrix.Identity;
            matrix.RotateAt(-delta, m_pGroupCenter);
            BBPointF[] points = new BBPointF[1];

            // Member moves run in one batch. The control points of the parent are defined after
            // EndBatchUpdate, once every member is in its new place.
            BeginBatchUpdate();

            foreach (var annot in allAnnotations)
            {
                var annotMarkup = annot as AnnotationMarkup;
                if (annotMarkup != null)
                {
                    var r = annotMarkup.Rect;

                    var center = GraphicUtil.FindCenter(r);
                    points[0] = center;
                    GraphicUtil.TransformPoints(matrix, points);
                    var pt = points[0];
                    float dx = pt.X - center.X;
                    float dy = pt.Y - center.Y;

                    // Each member turns by the same change about its own center while that center
                    // is moved around the group center. The relative layout is kept.
                    annotMarkup.Rotation += delta;

                    // MoveTo takes a new top-left corner, so the shift of the center is applied to
                    // Rect's location. For example, with r at (0,0), a 10×10 box, and the center
                    // moving from (5,5) to (15,5), the new location is (10,0).
                    annotMarkup.MoveTo(new BBPointF(r.X + dx, r.Y + dy), true, false);
                    annotMarkup.DefineControlPoints(annotMarkup.ControlPointData);
                }
            }

            this.EndBatchUpdate();

            DefineControlPoints(this.ControlPointData, true);
        }

        public BBPointF[] GetBoundingPath(int pDocRotation, float pScale, float pBaseScale, float pInflateSize = 0)
        {
            BBRectangleF bbox = GetRect(m_rAPBBox, pDocRotation, pScale, pBaseScale);
            if (pInflateSize != 0)
            {
                bbox.Inflate(pInflateSize, pInflateSize);
            }
            BBPointF[] path = PDFRectangle.RectangleFToPointFArray(bbox);
            ThroughTheAAMatrix(path);
            return path;
        }

        public BBPointF[] GetGroupBoundingPath(int pDocRotation, float pScale, float pBaseScale, float pInflateSize = 0)
        {
            if (!IsGroupedParent)
            {
                return null;
            }

            // rotate is the negative of the group angle. The first transform below uses -rotate,
            // the positive angle, and the second uses rotate.
            float rotate = -m_fGroupRotation;

            int index = 0;

            // Holds four corners for this markup and four for each child. For example, a parent
            // with 2 children gives 12 points.
            BBPointF[] path = new BBPointF[(m_oGroupies.Count + 1) * 4];

            BBPointF[] points = GetBoundingPath(pDocRotation, pScale, pBaseScale);

            path[index++] = points[0];
            path[index++] = points[1];
            path[index++] = points[2];
            path[index++] = points[3];

            foreach (var annot in m_oGroupies)
            {
                points = annot.GetBoundingPath(pDocRotation, pScale, pBaseScale);

                path[index++] = points[0];
                path[index++] = points[1];
                path[index++] = points[2];
                path[index++] = points[3];
            }

            // Rotate around origin, not around group rotation point to get a box around the items, not rotated

            BBMatrix matrix = BBMatrix.Identity;
            // Unrotates all corners about the group center, takes one axis-aligned box, inflates
            // it, and rotates the box corners back. The outline then hugs the group in its own
            // frame.
            if (rotate % 360 != 0)
            {
                matrix.RotateAt(-rotate, m_pGroupCenter);
                GraphicUtil.TransformPoints(matrix, path);
            }

            BBRectangleF bbox = GraphicUtil.FindBoundingBoxPoints(path);

            if (pInflateSize != 0)
            {
                bbox.Inflate(pInflateSize, pInflateSize);
            }

            points = PDFRectangle.RectangleFToPointFArray(bbox);

            // rotate path back

            if (rotate % 360 != 0)
            {
                matrix = BBMatrix.Identity;
                matrix.RotateAt(rotate, m_pGroupCenter);
                GraphicUtil.TransformPoints(matrix, points);
            }

            return points;
        }

        #region Mirroring

        /// <summary>
        /// Mirror this markup
        /// </summary>
        /// <param name="pMode"></param>
        public virtual void Mirror(MirrorModeEnum pMode)
        {
            //left to sub classes
        }

        public void MirrorGroup(MirrorModeEnum pMode)
        {
            if (this.IsGroupedParent)
            {
                ClearCache();
                BBPointF[] groupControlPoints = FindGroupControlPointLocations();

                BBPointF p1 = BBPointF.Empty;
                BBPointF p2 = BBPointF.Empty;

                switch (pMode)
                {
                    case MirrorModeEnum.Horizontal:
                        // Picks the mirror axis from the group box's edge midpoints. Pages at 90°
                        // and 270° swap which box edges are horizontal in PDF space.
                        if (this.m_oPage.Rotate % 180 == 0) // pdf space
                        {
                            p1 = GraphicUtil.MidPoint(groupControlPoints[3], groupControlPoints[2]);
                            p2 = GraphicUtil.MidPoint(groupControlPoints[0], groupControlPoints[1]);
                        }
                        else
                        {
                            p1 = GraphicUtil.MidPoint(groupControlPoints[0], groupControlPoints[3]);
                            p2 = GraphicUtil.MidPoint(groupControlPoints[1], groupControlPoints[2]);
                        }
                        break;

                    case MirrorModeEnum.Vertical:
                        if (this.m_oPage.Rotate % 180 == 0) // pdf space
                        {
                            p1 = GraphicUtil.MidPoint(groupControlPoints[0], groupControlPoints[3]);
                            p2 = GraphicUtil.MidPoint(groupControlPoints[1], groupControlPoints[2]);
                        }
                        else
                        {
                            p1 = GraphicUtil.MidPoint(groupControlPoints[3], groupControlPoints[2]);
                            p2 = GraphicUtil.MidPoint(groupControlPoints[0], groupControlPoints[1]);
                        }
                        break;
                }

                foreach (Annotation annot in GetGroup())
                {
                    AnnotationMarkup annotMarkup = annot as AnnotationMarkup;

                    if (annotMarkup == null)
                    {
                        continue;
                    }

                    if (annotMarkup is AnnotationLine)
                    {
                        AnnotationLine ln = annotMarkup as AnnotationLine;

                        // Lines are reflected by their end points and set back in reverse order,
                        // so the start and end keep the same sides relative to the axis.
                        var pts = new BBPointF[] { ln.StartPoint, ln.EndPoint };

                        GraphicUtil.Reflect(pts, p1, p2);

                        ln.Edit();
                        ln.SetLinePoints(pts[1], pts[0], false);
                        ln.Rebuild();
                    }
                    else
                    {
                        if ((annotMarkup.SupportedProperties & AnnotationPropertyEnu.Mirror) == AnnotationPropertyEnu.Mirror)
                        {
                            annotMarkup.Mirror(pMode);
                        }

                        // Other markups are first mirrored in their own frame when they support
                        // it, then moved as a whole. The center of their appearance box is
                        // reflected and the location shifted by the same amount.
                        BBPointF[] oldPoints = PDFRectangle.RectangleFToPointFArray(annotMarkup.m_rAPBBox);

                        annotMarkup.ThroughTheAAMatrix(oldPoints);

                        BBPointF oldCenter = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(oldPoints));
                        BBPointF[] cps = { oldCenter };
                        GraphicUtil.Reflect(cps, p1, p2);

                        BBPointF newCenter = cps[0];
                        float dx = newCenter.X - oldCenter.X;
                        float dy = newCenter.Y - oldCenter.Y;
                        BBPointF location = annot.Rect.Location;
                        BBPointF newLocation = new BBPointF(location.X + dx, location.Y + dy);
                        annotMarkup.MoveTo(newLocation, true, false);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Scale the markup in size
        /// </summary>
        /// <param name="pScaleFactorX"></param>
        /// <param name="pScaleFactorY"></param>
        public void ScaleMarkup(float pScaleFactorX, float pScaleFactorY)
        {
            List<Annotation> allAnnotations = GetGroup();

            var bbRect = FindBoundingBoxControlPoints(allAnnotations);

            // The box keeps its origin and only its size is scaled. The offset below corrects for
            // the page rotation.
            BBRectangleF newBBBox = new BBRectangleF(bbRect.X, bbRect.Y, bbRect.Width * pScaleFactorX, bbRect.Height * pScaleFactorY);

            BBPointF adjustOffset = ComputeScaleOffsetForPageRotation(pScaleFactorX, pScaleFactorY);

            foreach (Annotation annot in allAnnotations)
            {
                annot.MoveToBoundingBox(newBBBox, adjustOffset.X, adjustOffset.Y, pScaleFactorX, pScaleFactorY, true);
            }
        }

        private BBPointF ComputeScaleOffsetForPageRotation(float pScaleFactorX, float pScaleFactorY)
        {
            BBPointF adjustOffset = BBPointF.Empty;


            // On rotated pages the origin of the PDF rectangle sits on the far side, so growth has
            // to be pushed back. For example, width 10, scale 2 and Rotate 90 gives X -= 10. Scale
            // 0.5 gives X += 5.
            if (pScaleFactorX > 1.0f)
            {
                switch (this.Page.Rotate)
                {
                    case 90:
                    case 180:
                        adjustOffset.X -= this.m_rRectBox.Width * (pScaleFactorX - 1.0f);
                        break;
                }
            }
            else
            {
                switch (this.Page.Rotate)
                {
                    case 90:
                    case 180:
                        adjustOffset.X += this.m_rRectBox.Width * (1.0f - pScaleFactorX);
                        break;
                }
            }

            if (pScaleFactorY > 1.0f)
            {
                switch (this.Page.Rotate)
                {
                    case 180:
                    case 270:
                        adjustOffset.Y -= this.m_rRectBox.Height * (pScaleFactorY - 1.0f);
                        break;
                }
            }
            else
            {
                switch (this.Page.Rotate)
                {
                    case 180:
                    case 270:
                        adjustOffset.Y += this.m_rRectBox.Height * (1.0f - pScaleFactorY);
                        break;
                }
            }

            return adjustOffset;
        }

        /// <summary>
        /// Apply a scale factor to the annotation and scale the drawing too.
        /// by default this apply no scale change to the caption. This is applied by subclasses that require a caption scale
        /// e.g. measures.
        /// </summary>
        /// <param name="pScaleFactor">The amount to scale by</param>
        public override void ApplyScaleFactor(float pScaleFactor)
        {
            base.ApplyScaleFactor(pScaleFactor);

            // Scaling of internal data for measurements:
            if (this.m_oRichText != null && this.IsMeasure)
            {
                this.m_oRichText.Body.ApplyScaleFactor(pScaleFactor);
            }
        }

        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            // Scale by corner (Only applicable to grouped markups)
            if (pControlPoint != null && pControlPoint.Group && IsGroupedParent)
            {
                List<Annotation> allAnnotations = GetGroup();

                ControlPoint oppositeCp = this.ControlPointData.GetOppositeControlPointGroup(pControlPoint);

                BBPointF p1 = oppositeCp.PointF;
                BBPointF p2 = pPoint;
                BBPointF p3 = pControlPoint.PointF;
                BBPointF rotationPoint = this.m_pGroupCenter;

                // Moves the pivot in proportion to the drag along each axis. For example, with the
                // opposite corner at x=0, the center at x=50, the dragged corner from x=100 to
                // x=200: v21=-50, v13=-100, dx3=-100 and dx2=100. The center keeps its relative
                // position in the wider box.
                float v21 = p1.X - rotationPoint.X;
                float v13 = p1.X - p3.X;
                float dx3 = (p1.X - p2.X) * v21 / v13;
                float dx2 = p1.X - dx3;

                // The same proportion on Y. v13Y is zero when the dragged corner and its opposite
                // share a Y value.
                float v21Y = p1.Y - rotationPoint.Y;
                float v13Y = p1.Y - p3.Y;
                float dx3Y = (p1.Y - p2.Y) * v21Y / v13Y;
                float dx2Y = p1.Y - dx3Y;

                var rotPt = new BBPointF(dx2, dx2Y);

                BBPointF[] points = { p1, p2 };

                BBMatrix matrix = BBMatrix.Identity;

                // Unrotates the two corners about the new pivot, forms an axis-aligned rectangle,
                // and rotates its corners back. The stretch then happens in the group's own frame.
                matrix.RotateAt(m_fGroupRotation, rotPt);
                GraphicUtil.TransformPoints(matrix, points);

                points = PDFRectangle.RectangleFToPointFArray(PDFRectangle.GetRectangle(points[0], points[1]));

                matrix = BBMatrix.Identity;
                matrix.RotateAt(-m_fGroupRotation, rotPt);
                GraphicUtil.TransformPoints(matrix, points);

                BBRectangleF rectTo = GraphicUtil.FindBoundingBoxPoints(points);

                // A drag that collapses the box to zero width or height is ignored, so no scale
                // factor of zero reaches the members.
                if (GraphicUtil.CompareFloat(rectTo.Width, 0f) || GraphicUtil.CompareFloat(rectTo.Height, 0f))
                {
                    return;
                }

                BBRectangleF rectFrom = FindBoundingBoxGroupControlPoints();

                float bboxAdjustX = rectTo.X - rectFrom.X;
                float bboxAdjustY = rectTo.Y - rectFrom.Y;

                // This fixes the screen size math
                float scaleFactorX = rectTo.Width / (rectFrom.Width);
                float scaleFactorY = rectTo.Height / (rectFrom.Height);

                // The pivot is stored before the members move, so the next control point
                // definition rotates about the scaled center.
                m_pGroupCenter = rotPt;

                //We need to only use the old scaling algorithm for rich text sensitive things such as textbox font height.
                //But measurements currently extract their font size from the syles in their rich text model which are supposed
                //to store the caption scaling factor.
                bool scaleViaRichText = APreferences.Keg.ScaleGroupProperties;

                foreach (Annotation annot in allAnnotations)
                {
                    annot.MoveToBoundingBox(rectFrom, bboxAdjustX, bboxAdjustY, scaleFactorX, scaleFactorY, scaleViaRichText);
                }
            }
        }

        public override ControlPoint GetOppositeControlPoint(ControlPoint pCp)
        {
            if (pCp.Group)
            {
                return this.ControlPointData.GetOppositeControlPointGroup(pCp);
            }
            else
            {
                return base.GetOppositeControlPoint(pCp);
            }
        }

        public override ControlPoint GetAdjacentControlPoint(ControlPoint pCp)
        {
            if (pCp.Group)
            {
                return this.ControlPointData.GetAdjacentControlPointGroup(pCp);
            }
            else
            {
                return base.GetAdjacentControlPoint(pCp);
            }
        }

        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                if (this.IsGroupedParent)
                {
                    ControlPointData cpd = this.ControlPointData;

                    if (cpd.ControlPointsGroup == null)
                    {
                        return null;
                    }

                    // The anchor of the group box depends on the page rotation. The default index
                    // 2 also covers any rotation not listed.
                    switch ((m_oPage.Rotate % 360))
                    {
                        case 90:
                            return cpd.ControlPointsGroup[0];

                        case 180:
                            return cpd.ControlPointsGroup[1];

                        case 270:
                            return cpd.ControlPointsGroup[3];

                        default:
                            return cpd.ControlPointsGroup[2];
                    }
                }

                return base.ControlPointDefaultAnchor;
            }
        }

        public override ControlPoint GetNearestControlPoint(BBPointF pPoint)
        {
            if (this.IsGroupedParent)
            {
                ControlPointData cpd = this.ControlPointData;
                if (cpd.ControlPointsGroup == null)
                {
                    return null;
                }

                // Starts from the default anchor so that a tie, or no shorter distance, still
                // returns a usable point.
                ControlPoint res = this.ControlPointDefaultAnchor;
                float minDist = float.MaxValue;

                foreach (ControlPoint cp in cpd.ControlPointsGroup)
                {
                    float dist = GraphicUtil.LineLength(pPoint, cp.PointF);
                    if (dist < minDist)
                    {
                        res = cp;
                        minDist = dist;
                    }
                }

                return res;
            }

            return base.GetNearestControlPoint(pPoint);
        }

        #endregion

        #region InReplyTo

        /// <summary>
        /// Sets the InReplyTo
        /// </summary>
        /// <param name="pInReplyTo"></param>
        public void SetReplyTo(AnnotationMarkup pInReplyTo)
        {
            m_oInReplyTo = pInReplyTo;
            m_oInReplyTo.AddReply(this);
        }

        /// <summary>
        /// Sets the InReplyTo
        /// </summary>
        /// <param name="pInReplyTo"></param>
        protected virtual void SetInReplyTo(AnnotationMarkup pInReplyTo)
        {
            m_oInReplyTo = pInReplyTo;
            m_oInReplyTo.AddReply(this);
            BBRectangleF rect = m_oInReplyTo.Rect;
            // A new reply takes the parent's position with a fixed 20×18 box and a subject
            // prefixed with the reply marker.
            m_rRectBox = new BBRectangleF(rect.X, rect.Y, 20, 18);
            m_sSubject = Resources.MsgSubjectRe + m_oInReplyTo.Subject;
        }

        public static MarkupGroupNode BuildGroupMarkupTree(List<Annotation> annotations)
        {
            var markups = annotations.OfType<AnnotationMarkup>().ToList();

            if (markups.Count == 0)
            {
                return null;
            }

            if (markups.Count == 1)
            {
                return new MarkupGroupNode(markups[0]);
            }

            var nodeLookup = new Dictionary<AnnotationMarkup, MarkupGroupNode>();

            // add any immediate children to their respective parents (that parent should have the temp group nesting structure which has a name
            // that matches the RT name for its child)
            foreach (var potentialParent in markups)
            {
                var potentialParentTempName = potentialParent.Dict[KEY_TEMP_NAMEID] as PDFName;

                // only check for children if this markup has the proper dictionary entry to be a parent
                if (potentialParentTempName != null)
                {
                    MarkupGroupNode node;

                    if (!nodeLookup.TryGetValue(potentialParent, out node))
                    {
                        node = new MarkupGroupNode(potentialParent);
                        nodeLookup.Add(potentialParent, node);
                    }

                    foreach (var potentialChild in markups)
                    {
                        if (potentialChild != null && potentialChild != potentialParent && IsTempGrouped(potentialParent, potentialChild))
                        {
                            var potentialChildIRT = potentialChild.Dict[KEY_TEMP_IRT] as PDFName;
                            var potentialChildRT = potentialChild.Dict[KEY_TEMP_RT] as PDFName;

                            if (potentialChildIRT != null && potentialChildRT != null && potentialChildIRT.Value == potentialParentTempName.Value)
                            {
                                MarkupGroupNode childNode;

                                if (!nodeLookup.TryGetValue(potentialChild, out childNode))
                                {
                                    childNode = new MarkupGroupNode(potentialChild);
                                    nodeLookup.Add(potentialChild, childNode);
                                }

                                childNode.GroupParent = node;
                                node.GroupChildren.Add(childNode);
                            }
                        }
                    }
                }
            }

            // now get the root of the tree..
            var root = nodeLookup.Values.FirstOrDefault(node => node.GroupParent == null);

            // root of the tree should be our top-most parent and all its children
            if (root != null)
            {
                return root;
            }

            // the top-most parent does not exist in the parent root list.
            // this protects against PDF's that may not be constructed with the same
            // nesting structure logic we push out.
            AnnotationMarkup topMostParent = null;

            foreach (var markup in markups)
            {
                if (markup.IsGroupedParent)
                {
                    topMostParent = markup;
                    break;
                }
            }

            if (topMostParent == null)
            {
                return null;
            }

            root = new MarkupGroupNode(topMostParent);

            foreach (var markup in markups)
            {
                if (!markup.IsGroupedParent)
                {
                    var node = new MarkupGroupNode(markup);
                    root.GroupChildren.Add(node);
                }
            }

            return root;
        }

        /// <summary>
        /// Once all markups have been imported into a temporary document structure use this method to resolve all the
        /// temp grouped structures into their final grouped state.
        /// </summary>
        /// <param name="pAnnotations"></param>
        public static void ResolveTempGroupAndReplyStructure(List<Annotation> pAnnotations)
        {
            // list of annotations in the actual document to send out for group ungroup message
            var ungroupItems = new List<Annotation>();
            // list of annotations that produced this ungroup message to ensure the associated annotations in the document
            // are in sync with this group
            var parentsRequiringNestingFix = new List<Annotation>();

            foreach (Annotation pAnn in pAnnotations)
            {
                // Only markups that carried a temporary name can become parents.
                PDFName pTempNameID = pAnn.Dict[KEY_TEMP_NAMEID] as PDFName;

                if (pTempNameID != null)
                {
                    AnnotationMarkup parent = pAnn as AnnotationMarkup;

                    if (parent != null)
                    {
                        // This may fix incomplete nesting structure.
                        if (parent.Dict[KEY_TEMP_GROUP_NESTING] != null)
                        {
                            // swap the temp with the real structure:
                            // Loop through each child array and convert the Annotation NameID to an actual Measurement.Annotation object

                            PDFArray nestingArray = parent.Dict[KEY_TEMP_GROUP_NESTING] as PDFArray;

                            if (nestingArray != null)
                            {
                                foreach (AnnotationMarkup pChild in pAnnotations.Where(pann => pann is AnnotationMarkup))
                                {
                                    if (pChild == pAnn || IsTempGrouped(pAnn, pChild))
                                    {
                                        PDFName pTempGroupNameID = pChild.Dict[KEY_TEMP_GROUP_NAMEID] as PDFName;

                                        PDFName groupNameID = new PDFName(pChild.NameID, false);

                                        if (pTempGroupNameID != null)
                                        {
                                            //we first search for the temp nesting name and try to replace it
                                            GroupNestingNode.ReplaceName(nestingArray, pTempGroupNameID, groupNameID);

                                            //now we clean
                                            pChild.Dict.Remove(KEY_TEMP_GROUP_NAMEID);
                                        }
                                    }
                                }

                                // Nasty, we need to force the the frontend to use the grouping nesting structure to fix the final artifacts
                                // like the '$<<' label.
                                parent.Dict[KEY_GROUP_NESTING] = nestingArray;
                                parent.Dict.Remove(KEY_TEMP_GROUP_NESTING);

                                parent.BuildNestedGroupStructure();
                            }
                        }

                        // the parent's PDFXrefPtr
                        PDFXRefPtr parentXRef = parent.PDFXRefPtr;
                        bool nested = false;

                        // do not nest this pAnn under its own structure (check I'm not me!)
                        // checks that children's RT is /Group rather than /R
                        foreach (Annotation pSecond in pAnnotations)
                        {
                            AnnotationMarkup secondMarkup = pSecond as AnnotationMarkup;

                            if (secondMarkup != null && secondMarkup != parent && IsTempGrouped(parent, secondMarkup))
                            {
                                PDFName pInReplyToName = pSecond.Dict[KEY_TEMP_IRT] as PDFName;
                                PDFName pReplyTypeName = pSecond.Dict[KEY_TEMP_RT] as PDFName;

                                if (pInReplyToName != null && pInReplyToName.Value == pTempNameID.Value)
                                {
                                    // found a match, remove temp data, add real pointers.
                                    secondMarkup.Dict[KEY_IRT] = parentXRef;
                                    secondMarkup.Dict.Remove(KEY_TEMP_IRT);
                                    secondMarkup.m_oInReplyTo = parent;

                                    // if it is a structured group or a child in a structured group
                                    bool validTempGroup = pReplyTypeName != null && pReplyTypeName.Value == AnnotationMarkup.KEY_RT_GROUP;

                                    if (validTempGroup)
                                    {
                                        // structured group child
                                        secondMarkup.Dict[KEY_RT] = pReplyTypeName;
                                        secondMarkup.Dict.Remove(KEY_TEMP_RT);
                                        secondMarkup.m_sRT = pReplyTypeName.Value;

                                        // /RT /Group type
                                        // structured group parent
                                        if (!parent.HasGroupNesting)
                                        {
                                            if (!ungroupItems.Contains(parent))
                                            {
                                                // /GroupNesting not found so only fix if it doesn't exist.
                                                ungroupItems.Add(parent);
                                            }
                                        }
                                    }

                                    secondMarkup.BuildInReplyTo();

                                    if (validTempGroup)
                                    {
                                        // One batch update is begun per nested child. The single
                                        // EndBatchUpdate per parent at the end has to match this.
                                        parent.BeginBatchUpdate();
                                        secondMarkup.DefineControlPoints(secondMarkup.ControlPointData);
                                        nested = true;
                                    }
                                }
                            }
                        }

                        if (nested)
                        {
                            // if something was nested, then add the parent to the list of things to backpatch control points for
                            parentsRequiringNestingFix.Add(parent);

                            // A nesting that still has empty end nodes is replaced by the default
                            // flat nesting.
                            if (parent.GroupNesting != null && parent.GroupNesting.HasEmptyEndNodes)
                            {
                                parent.CreateDefaultNesting();
                            }
                        }
                    }

                    // Cleanup
                    pAnn.Dict.Remove(KEY_TEMP_NAMEID);
                }
            }

            // Cleanup
            foreach (Annotation pAnn in pAnnotations)
            {
                // Temporary group names are removed from every markup, including those that
                // matched nothing.
                pAnn.Dict.Remove(KEY_TEMP_GROUP_NAMEID);
            }

            foreach (var pAnn in parentsRequiringNestingFix)
            {
                if (ungroupItems.Contains(pAnn))
                {
                    GroupNestingNode bp = (pAnn as AnnotationMarkup).GroupNesting;
                    // Parents still showing the generic group subject take their own subject
                    // instead.
                    if (bp.NodeSubject == Resources.MsgSubjectGroup)
                    {
                        bp.NodeSubject = (pAnn as AnnotationMarkup).Subject;
                    }
                }

                pAnn.EndBatchUpdate();
                pAnn.DefineControlPoints(pAnn.ControlPointData, true);
                pAnn.Document.Documents.DoAnnotationGroup(pAnn);
            }
        }

        private static bool IsTempGrouped(Annotation pParent, Annotation pChild)
        {
            PDFName tempParentXRefPtr = pParent.Dict[KEY_TEMP_NAMEID] as PDFName;

            PDFName tempSecondXRefPtr = pChild.Dict[KEY_TEMP_IRT] as PDFName;

            if (tempParentXRefPtr != null && tempSecondXRefPtr != null && tempParentXRefPtr.Value.Equals(tempSecondXRefPtr.Value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Builds the reply and review structures on start up
        /// </summary>
        public bool BuildReplyStructure(Dictionary<string, Annotation> pAnnotNameDict = null, Dictionary<PDFXRefPtr, Annotation> pAnnotXrefDict = null)
        {
            PDFObject pIRT = m_oDict[KEY_IRT];
            if (pIRT == null)
            {
                RemoveInReplyTo();
                this.BuildNestedGroupStructure(pAnnotNameDict, pAnnotXrefDict);
                return false;
            }

            bool cleanStaleReference = false;
            Annotation pAnnot;

            // Resolve In-Reply-To reference:
            // It may be an xref or name or none, and if a PDFName, it may have become stale (name-space corruption)
            AnnotationMarkup pInRep = null;
            // The parent reference may be an object reference, a name or a string. The lookup
            // tables are tried first, then the page.
            if (pIRT is PDFXRefPtr)
            {
                if ((pAnnotXrefDict != null) && pAnnotXrefDict.TryGetValue(pIRT as PDFXRefPtr, out pAnnot))
                {
                    pInRep = pAnnot as AnnotationMarkup;
                }
                else
                {
                    pInRep = m_oPage.Annotations.Find(pIRT as PDFXRefPtr) as AnnotationMarkup;
                }
            }
            else if (pIRT is PDFName)
            {
                if ((pAnnotNameDict != null) && pAnnotNameDict.ContainsKey((pIRT as PDFName).Value))
                {
                    pInRep = pAnnotNameDict[(pIRT as PDFName).Value] as AnnotationMarkup;
                }
                else
                {
                    pInRep = m_oPage.Annotations.Find((pIRT as PDFName).Value) as AnnotationMarkup;
                }

                if (pInRep == null && m_oDoc.RemoteDocument != null && m_oDoc.RemoteDocument.TempDocument != null)
                {
                    pInRep = m_oDoc.RemoteDocument.TempDocument.DocCatalog.Pages[m_oPage.Index].Annotations.Find((pIRT as PDFName).Value) as AnnotationMarkup;
                }

                if (pInRep == null && m_oDoc is PhantomDocument)
                {
                    // Alert fired but no changes have occurred yet. Markup not yet in the local document.
                    pInRep = ((m_oDoc as PhantomDocument).RealDocument.DocCatalog.Pages[m_oPage.Index].Annotations.Find((pIRT as PDFName).Value)) as AnnotationMarkup;
                }
                else if (!m_oDoc.IsRemote || m_oDoc.RemoteDocument.CommitingMarkups)
                {
                    m_oDoc.Edit(m_oDict);

                    if (pInRep != null)
                    {
                        // Turn IRT into an xref if it eventually resolves.
                        m_oDict[KEY_IRT] = pInRep.PDFXRefPtr;
                    }
                    else
                    {
                        // Remove otherwise.
                        m_oDict.Remove(KEY_IRT);
                    }

                    cleanStaleReference = true;
                }
            }
            else if (pIRT is PDFString)
            {
                m_oDoc.Edit(m_oDict);

                // Resolve In-Reply-To reference (actually search for missing things)
                pInRep = m_oPage.Annotations.Find((pIRT as PDFString).Value) as AnnotationMarkup;

                if (pInRep != null)
                {
                    // Turn IRT into an xref if it eventually resolves.
                    m_oDict[KEY_IRT] = pInRep.PDFXRefPtr;
                }
                else
                {
                    // Remove otherwise.
                    m_oDict.Remove(KEY_IRT);
                }

                cleanStaleReference = true;
            }

            if (pInRep != null)
            {
                // A markup replying to itself, directly or through its parent, is left unlinked.
                if (pInRep == (object)this || pInRep.InReplyTo == (object)this)
                {
                    // indirect reference to 'this' is just as bad
                    return cleanStaleReference;
                }

                // mixed grouping and reply group is non-optimal.. disable it.
                m_oGroupies.Clear();
                m_oGroupNestingTree = null;
                m_oInReplyTo = pInRep;

                BuildInReplyTo();

                // the group structure is owned by the parent, so build it there
                m_oInReplyTo.BuildNestedGroupStructure(pAnnotNameDict, pAnnotXrefDict);
            }

            return cleanStaleReference;
        }

        public void BuildNestedGroupStructure(Dictionary<string, Annotation> pAnnotNameDict = null, Dictionary<PDFXRefPtr, Annotation> pAnnotXRefDict = null)
        {
            m_oGroupNestingTree = null;

            PDFArray pGroupNesting = m_oDict[KEY_GROUP_NESTING] as PDFArray;
            if (pGroupNesting != null && pGroupNesting.Length > 0)
            {
                m_oGroupNestingTree = new GroupNestingNode();

                // there's an optional first element that stores the subject of the group
                if (pGroupNesting[0] is PDFString)
                {
                    m_oGroupNestingTree.NodeSubject = new PDFTextString(pGroupNesting[0] as PDFString).Value;
                }

                int pI = 1;
                while (pI < pGroupNesting.Length)
                {
                    this.BuildGroupNestingNode(m_oGroupNestingTree, pGroupNesting[pI++], pAnnotNameDict, pAnnotXRefDict);
                }
            }
            else
            {
                m_oGroupNestingTree = null;
            }
        }

        private void BuildGroupNestingNode(GroupNestingNode pNode, PDFObject pGroupEntry, Dictionary<string, Annotation> pAnnotNameDict = null, Dictionary<PDFXRefPtr, Annotation> pAnnotXRefDict = null)
        {
            // 4 cases: [pXrefPtr is MarkupAnnotation | pXrefPtr is Annotation | PDFName is MarkupAnnotation | PDFName is Annotation]
            if (pGroupEntry is PDFXRefPtr)
            {
                // Fast if dictionary is a valid cross reference lookup table
                Annotation pAnnot = null;
                AnnotationMarkup pChildMarkup = null;
                if ((pAnnotXRefDict != null) && pAnnotXRefDict.TryGetValue(pGroupEntry as PDFXRefPtr, out pAnnot))
                {
                    pChildMarkup = pAnnot as AnnotationMarkup;
                }
                else
                {
                    pChildMarkup = m_oPage.Annotations.Find(pGroupEntry as PDFXRefPtr) as AnnotationMarkup;
                }

                if (pChildMarkup != null)
                {
                    pNode.AddChild(pChildMarkup);
                }
                else
                {
                    // might have been turned into am undefined annotation
                    GroupNestingNode node = new GroupNestingNode();
                    node.NodeSubject = "";
                    node.NodeDictEntry = pGroupEntry;
                    pNode.AddChild(node);
                }
            }
            else if (pGroupEntry is PDFName)
            {
                // Slow if dictionary is not a valid cross reference lookup table
                AnnotationMarkup pChildMarkup = null;
                if ((pAnnotNameDict != null) && pAnnotNameDict.ContainsKey((pGroupEntry as PDFName).Value))
                {
                    pChildMarkup = pAnnotNameDict[(pGroupEntry as PDFName).Value] as AnnotationMarkup;
                }
                if (pChildMarkup == null)
                {
                    pChildMarkup = m_oPage.Annotations.Find((pGroupEntry as PDFName).Value) as AnnotationMarkup;
                }

                if (pChildMarkup != null)
                {
                    pNode.AddChild(pChildMarkup);
                }
                else
                {
                    // might have been turned into an undefined annotation
                    GroupNestingNode node = new GroupNestingNode();
                    node.NodeSubject = "";
                    node.NodeDictEntry = pGroupEntry;
                    pNode.AddChild(node);
                }
            }
            else if (pGroupEntry is PDFArray)
            {
                PDFArray pChildArray = pGroupEntry as PDFArray;
                if (pChildArray != null)
                {
                    GroupNestingNode childNode = new GroupNestingNode();

                    // there's optionally a string to be used as the subject for this particular group node; could be nothing to let UI code sub in accordingly.
                    if (pChildArray[0] is PDFString)
                    {
                        childNode.NodeSubject = new PDFTextString(pChildArray[0] as PDFString).Value;
                    }

                    int i = 1;
                    while (i < pChildArray.Length)
                    {
                        BuildGroupNestingNode(childNode, pChildArray[i++], pAnnotNameDict, pAnnotXRefDict);
                    }

                    pNode.AddChild(childNode);
                }
            }
        }

        /// <summary>
        /// After the temp group nesting structure has been parsed, builds the nested group structure from it.
        /// </summary>
        public void BuildNestedGroupStructureFromTemp()
        {
            var doc = this.m_oDoc;
            doc.EnterWriteLock();
            try
            {
                if (this.GroupNesting == null)
                {
                    // only build nested structure if it doesn't already exist; this matches a similar structure in BuildReplyStructure
                    //Added "Dict[KEY_GROUP_NESTING] == null" check so that it would not overwrite already parsed nesting 
                    if (this.Dict[KEY_GROUP_NESTING] == null && this.Dict.ContainsKey(KEY_TEMP_GROUP_NESTING))
                    {
                        // assign something to the m_oGroupNestingTree in the markup..
                        this.Dict[KEY_GROUP_NESTING] = this.Dict[KEY_TEMP_GROUP_NESTING];
                        this.BuildNestedGroupStructure();
                    }
                }
            }
            finally
            {
                doc.ExitWriteLock();
            }
        }

        /// <summary>
        /// a stub that is called before an annotation is rebuilt to set the reply type of the popup
        /// to match that of it's parent (if there is one)
        /// base implementation is just to set up the replies but derived classes can and should
        /// override this method to do popup separately)
        /// </summary>
        protected virtual void BuildInReplyTo()
        {
            this.m_oInReplyTo.AddReply(this);
        }

        /// <summary>
        ///     Removes the associated review object
        /// </summary>
        public virtual void RemoveInReplyTo()
        {
            if (m_oInReplyTo != null)
            {
                m_oInReplyTo.RemoveReply(this);
                m_oInReplyTo = null;
            }
        }

        #endregion

        #region Remote

        /// <summary>
        /// Gets the remote id of the user that created this annotation
        /// NOTE: returns null if no remote data found
        /// </summary>
        internal string RemoteID
        {
            get
            {
                PDFString s = m_oDict[KEY_REMOTE_ID] as PDFString;

                if (s == null)
                {
                    return null;
                }

                return s.Value;
            }
        }


        internal bool IsMadeByUserID(string pUserID)
        {
            // True when the user made this markup, or any reply, status or marked object under it.
            if (RemoteMarkup != null && RemoteMarkup.IsCreatedBy(pUserID))
            {
                return true;
            }

            PDFString s = m_oDict[KEY_REMOTE_ID] as PDFString;

            if (s == null)
            {
                return false;
            }

            if (s.Value == pUserID)
            {
                return true;
            }
            else
            {
                foreach (AnnotationMarkup pMarkup in m_oReplies)
                {
                    if (pMarkup.IsMadeByUserID(pUserID))
                    {
                        return true;
                    }
                }

                foreach (AnnotationText pAnn in m_oReviewObjs)
                {
                    if (pAnn.IsMadeByUserID(pUserID))
                    {
                        return true;
                    }
                }

                if (m_oMarkedObj != null && m_oMarkedObj.IsMadeByUserID(pUserID))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Remote

        #region Export, 3D and Spaces

        internal override void ExportComments(XmlWriter pXmlTextWriter, List<string> pGlobalIDs)
        {
            base.ExportComments(pXmlTextWriter, pGlobalIDs);

            if (m_sSubject != null)
            {
                pXmlTextWriter.WriteElementString("Subject", m_sSubject);
            }

            if (m_oCreationDate != null)
            {
                pXmlTextWriter.WriteElementString(KEY_CREATIONDATE, m_oCreationDate.XMLString);
            }

            if (m_sTitle != null)
            {
                pXmlTextWriter.WriteElementString("Author", m_sTitle);
            }

            if (InReplyTo != null)
            {
                pXmlTextWriter.WriteElementString("Parent", InReplyTo.NameID);
            }

            if (m_oReplies.Count > 0)
            {
                pXmlTextWriter.WriteStartElement("Replies");
                foreach (AnnotationMarkup reply in m_oReplies)
                {
                    pXmlTextWriter.WriteStartElement("Reply");
                    reply.ExportComments(pXmlTextWriter, pGlobalIDs);
                    pXmlTextWriter.WriteEndElement();
                }
                pXmlTextWriter.WriteEndElement();
            }

            if (m_oReviewObjs.Count > 0)
            {
                pXmlTextWriter.WriteStartElement("StatusHistory");
                foreach (AnnotationText status in m_oReviewObjs)
                {
                    pXmlTextWriter.WriteStartElement("Status");
                    status.ExportComments(pXmlTextWriter, pGlobalIDs);
                    pXmlTextWriter.WriteEndElement();
                }
                pXmlTextWriter.WriteEndElement();
            }

            if (MarkedObj != null)
            {
                pXmlTextWriter.WriteStartElement("Marked");
                MarkedObj.ExportComments(pXmlTextWriter, pGlobalIDs);
                pXmlTextWriter.WriteEndElement();
            }

            if (m_oGroupies.Count > 0)
            {
                pXmlTextWriter.WriteStartElement("GroupChildren");
                foreach (AnnotationMarkup child in m_oGroupies)
                {
                    pXmlTextWriter.WriteStartElement("Child");
                    child.ExportComments(pXmlTextWriter, pGlobalIDs);
                    pXmlTextWriter.WriteEndElement();
                }
                pXmlTextWriter.WriteEndElement();
            }

            if (m_oPopup != null)
            {
                pXmlTextWriter.WriteStartElement(KEY_POPUP);
                m_oPopup.ExportComments(pXmlTextWriter, pGlobalIDs);
                pXmlTextWriter.WriteEndElement();
            }
        }

        internal override void DeleteBefore()
        {
            if (m_oAction != null)
            {
                m_oAction.LoadReferenceCount();
            }

            base.DeleteBefore();
        }

        internal override void Delete(bool pWillReAdd)
        {
            DropAction(false);
            base.Delete(pWillReAdd);
        }

        internal void DropAction(bool pRecoverable)
        {
            if (m_oAction != null)
            {
                m_oAction.ProcessDrop(this, pRecoverable);
                m_oAction = null;
            }
        }

        internal virtual void VerifyGroupStructure()
        {
        }

        public virtual bool TreatAsGroup
        {
            get
            {
                return true;
            }
        }

        internal void Build3DMarkupExData()
        {
            if (m_oMarkup3DExternalData == null && m_oDict != null && m_oDict.ContainsKey(KEY_EXDATA))
            {
                if (m_oDoc != null && m_oDoc.RemoteDocument != null && !m_oDoc.RemoteDocument.Enable3DMarkupViews)
                {
                    return;
                }

                m_oMarkup3DExternalData = new Markup3DExternalData(this, m_oDoc.GetXRefItem(m_oDict[KEY_EXDATA]) as PDFDictionary);
            }
        }

        internal void RebindAnnotation3D()
        {
            if (m_oDoc is PhantomDocument && m_oMarkup3DExternalData != null)
            {
                m_oMarkup3DExternalData.Parse(this, m_oDoc.GetXRefItem(m_oDict[KEY_EXDATA]) as PDFDictionary);
            }
        }

        public void UnbindAnnotation3D()
        {
            if (m_oMarkup3DExternalData != null)
            {
                Annotation3D annotation3D = this.Annotation3D;
                m_oMarkup3DExternalData = null;
                m_oDict.Remove(KEY_EXDATA);
                m_oDoc.Documents.DoAnnotation3DMarkupChanged(annotation3D, this);
            }
        }

        public bool InAnnotation3DView(Annotation3D pAnnotation3D)
        {
            return m_oMarkup3DExternalData != null && m_oMarkup3DExternalData.InView(pAnnotation3D);
        }

        public bool InAnnotation3DViewByID(Annotation3D pAnnotation3D, View3D pView)
        {
            return m_oMarkup3DExternalData != null && m_oMarkup3DExternalData.InViewByID(pAnnotation3D, pView);
        }

        public bool InAnnotation3D(Annotation3D pAnnotation3D)
        {
            return m_oMarkup3DExternalData != null && m_oMarkup3DExternalData.Annotation3D == pAnnotation3D;
        }

        public string View3DName
        {
            get
            {
                if (m_oMarkup3DExternalData != null)
                {
                    View3D view = m_oMarkup3DExternalData.View3D;
                    if (view == null)
                    {
                        return string.Empty;
                    }
                    return view.ExternalName;
                }
                return string.Empty;
            }
        }

        public View3D View3D
        {
            get
            {
                if (m_oMarkup3DExternalData != null)
                {
                    return m_oMarkup3DExternalData.View3D;
                }
                return null;
            }
        }

        public Annotation3D Annotation3D
        {
            get
            {
                if (m_oMarkup3DExternalData != null)
                {
                    return m_oMarkup3DExternalData.Annotation3D;
                }
                return null;
            }
        }

        public string GetDocumentFileName()
        {
            string fileName = null;
            Document doc = this.Document;
            if (doc.RemoteDocument != null)
            {
                fileName = doc.RemoteDocument.RemoteFileName;
            }
            else
            {
                fileName = doc.FileName;
            }

            fileName = System.IO.Path.GetFileName(fileName);
            return fileName;
        }

        public string GetCommentText()
        {
            return Contents;
        }

        public string GetLatestStatusText()
        {
            AnnotationText latest = StateLatest;
            string statusText = string.Empty;
            if (latest != null)
            {
                AStateModel stateModel = this.Document.StateModels[latest.StateModel];
                statusText = stateModel != null ? stateModel.LookupUIText(latest.State) : latest.State;
            }
            else
            {
                string defaultStateModelName = APreferences.Keg.DefaultStateModel;
                AStateModel defaultStateModel = this.Document.StateModels[defaultStateModelName];
                statusText = defaultStateModel != null ? defaultStateModel.LookupUIText(defaultStateModel.DefaultState) : string.Empty;
            }

            return statusText;
        }

        public string GetLayerName()
        {
            OCGroup layer = GetOptionalContentGroup() as OCGroup;
            if (layer != null)
            {
                return layer.Name;
            }
            return string.Empty;
        }

        protected BBPointF AnchorPoint
        {
            get
            {
                ControlPoint anchor = ControlPointDefaultAnchor;
                if (anchor == null)
                {
                    return Location;
                }
                return anchor.PointF;
            }
        }

        protected virtual bool InSpace(Space pSpace)
        {
            return pSpace.Contains(AnchorPoint);
        }

        private static Space FindSpace(Space current, IEnumerable<Space> spaces, AnnotationMarkup anno)
        {
            foreach (Space space in spaces)
            {
                if (anno.InSpace(space))
                {
                    // Descends into the matching space's own child spaces. The innermost space
                    // that contains the anchor wins.
                    return FindSpace(space, space, anno);
                }
            }

            return current;
        }

        public bool IsInSpace
        {
            get
            {
                return Space != null;
            }
        }

        public Space Space
        {
            get
            {
                // Group children take their parent's space. Plain replies belong to no space.
                if (m_oInReplyTo != null && TreatAsGroup)
                {
                    if (m_sRT == KEY_RT_GROUP)
                    {
                        return m_oInReplyTo.Space;
                    }
                    return null;
                }

                List<Space> spaces;
                PhantomDocument phantom = m_oDoc as PhantomDocument;
                if (phantom != null && phantom.RealDocument != null)
                {
                    spaces = phantom.RealDocument.DocCatalog.Pages[m_oPage.Index].Spaces;
                }
                else
                {
                    spaces = m_oPage.Spaces;
                }

                if (spaces == null || spaces.Count == 0)
                {
                    return null;
                }

                return FindSpace(null, spaces, this);
            }
        }

        public string GetSpace()
        {
            Space space = Space;
            if (space == null)
            {
                return string.Empty;
            }
            return space.FullTitle;
        }

        public int? Get3DViewID()
        {
            if (m_oMarkup3DExternalData != null)
            {
                return m_oMarkup3DExternalData.View3D?.RemoteID;
            }
            return null;
        }

        #endregion Export, 3D and Spaces

        #region Reviews

        internal List<AnnotationText> ReviewObjs
        {
            get
            {
                return m_oReviewObjs;
            }
        }

        public AnnotationMarkup[] Replies
        {
            get
            {
                return SortMarkupAnnotationsByDate(m_oReplies).ToArray();
            }
        }

        public AnnotationMarkup InReplyTo
        {
            get
            {
                return m_oInReplyTo;
            }
            set
            {
                SetInReplyTo(value);
            }
        }

        public AnnotationMarkup InReplyToRoot
        {
            get
            {
                // Returns null when this markup is not a reply, and otherwise the top ancestor of
                // the reply chain.
                AnnotationMarkup pInReplyTo = InReplyTo;
                HashSet<AnnotationMarkup> loopedSet = new HashSet<AnnotationMarkup>();
                loopedSet.Add(this);

                while (pInReplyTo != null)
                {
                    // Guards against reply cycles. Reaching an annotation already visited throws
                    // instead of looping. For example, A→B→A throws when A is reached again.
                    if (loopedSet.Contains(pInReplyTo))
                    {
                        throw new InvalidOperationException(
                            Resources.ErrStrCircularReference);
                    }
                    else
                    {
                        loopedSet.Add(pInReplyTo);
                    }

                    AnnotationMarkup nextReference = pInReplyTo.InReplyTo;

                    if (nextReference == null)
                    {
                        break;
                    }

                    pInReplyTo = nextReference;
                }

                return pInReplyTo;
            }
        }

        internal void AddReply(AnnotationMarkup pAnnotation)
        {
            string rt = pAnnotation.RT;

            // earlier files did not use /R to denote reply types,
            // so treat those and /R as the same thing. also treat an operation
            // as a plain reply if no /RT is defined.
            if (rt == AnnotationMarkup.KEY_RT_R || rt != AnnotationMarkup.KEY_RT_GROUP)
            {
                if (!m_oReplies.Contains(pAnnotation))
                {
                    m_oReplies.Add(pAnnotation);
                }
            }
            else
            {
                if (!m_oGroupies.Contains(pAnnotation))
                {
                    m_oGroupies.Add(pAnnotation);
                    ClearCache();
                }

                // If the parent has attachments as well as the child, move them over to the parent.
                // This merges both sets of attachments, which is a likely scenario if a grouping operation is undone.
                if (pAnnotation.Attachments.Count > 0)
                {
                    try
                    {
                        m_oDoc.Documents.DoBatchAnnotationBegin(m_oDoc, "*RepairAttachments");

                        // The parent takes the attachments before the child's list is cleared. The
                        // list passed in is the child's live list, so it has to be copied while it
                        // still holds them.
                        this.Edit();
                        AddAttachmentsInternal(pAnnotation.Attachments);
                        this.Rebuild(false, true);

                        pAnnotation.Edit();
                        pAnnotation.ClearAttachments();
                        pAnnotation.Rebuild(false, true);
                    }
                    finally
                    {
                        m_oDoc.Documents.DoBatchAnnotationEnd(m_oDoc);
                    }
                }
            }
        }

        internal void RemoveReply(AnnotationMarkup pAnnotation)
        {
            int index;
            var reply = pAnnotation as AnnotationText;
            if (reply != null)
            {
                // Text annotations are looked up in the reply list first. Anything else is removed
                // only from the group children.
                index = m_oReplies.IndexOf(reply);
                if (index >= 0)
                {
                    m_oReplies.RemoveAt(index);
                    return;
                }
            }

            index = m_oGroupies.IndexOf(pAnnotation);
            if (index >= 0)
            {
                m_oGroupies.RemoveAt(index);
            }
        }

        internal void AddStatus(AnnotationText pText)
        {
            if (!m_oReviewObjs.Contains(pText))
            {
                m_oReviewObjs.Add(pText);
            }
        }

        public AnnotationText AddReplyTo()
        {
            Page doc_page = m_oPage;

            // fetch the doc's version, don't perform any writes to it.
            if (this.m_oDoc is PhantomDocument)
            {
                // In a phantom document the new status is created on the real document's page with
                // the same index.
                doc_page = (this.m_oDoc as PhantomDocument).RealDocument.DocCatalog.Pages[m_oPage.Index];
            }

            AnnotationText pText = doc_page.Annotations.Add(AnnotationTypeEnu.Text, null) as AnnotationText;
            pText.InReplyTo = this;
            pText.Rebuild();
            return pText;
        }

        public AnnotationText AddState(string pStateModel, string pState)
        {
            AnnotationMarkup markup = this;

            if (MarkedObj != null)
            {
                markup = MarkedObj;
            }

            // A status is added to the end of the status chain. The walk follows each newest
            // status so the new one replies to the latest node, not to the markup itself.
            AnnotationMarkup pPrimaryReviewObj = markup.PrimaryReviewObj;
            while (pPrimaryReviewObj != null)
            {
                markup = pPrimaryReviewObj;
                pPrimaryReviewObj = markup.PrimaryReviewObj;
            }

            Page doc_page = m_oPage;

            // fetch the doc's version, don't perform any writes to it.
            if (this.m_oDoc is PhantomDocument)
            {
                doc_page = (this.m_oDoc as PhantomDocument).RealDocument.DocCatalog.Pages[m_oPage.Index];
            }

            AnnotationText pText = doc_page.Annotations.Add(AnnotationTypeEnu.Text, null) as AnnotationText;
            pText.StateModel = pStateModel;
            pText.State = pState;
            pText.InReplyTo = markup;
            // Status annotations are hidden, printable, and fixed in size and rotation, so they
            // never draw on the page themselves.
            pText.Flags = (uint)AnnotationFlagsEnu.Hidden | (uint)AnnotationFlagsEnu.Print | (uint)AnnotationFlagsEnu.NoZoom | (uint)AnnotationFlagsEnu.NoRotate;
            pText.Rebuild();
            m_oDoc.Documents.DoAnnotationParentUpdate(this);

            // Runs after the parent-update notification, so status colors and comments are applied
            // to the whole group once the status object exists.
            ProcessStatusPropertiesUpdate(pStateModel, pState, true);

            return pText;
        }

        public override void DeleteAllChildren()
        {
            if (m_oReplies.Count > 0)
            {
                // Iterates over a copy because deleting an annotation may call back into
                // RemoveReply and change m_oReplies.
                foreach (AnnotationMarkup annot in m_oReplies.ToArray())
                {
                    m_oPage.Annotations.Delete(annot, false);
                }
                m_oReplies.Clear();
            }

            // these are handled a little differently right now..
            // we don't want to add them to the undo stacks etc.
            foreach (AnnotationText annot in m_oReviewObjs.ToArray())
            {
                m_oPage.Annotations.Delete(annot, false);
            }

            m_oReviewObjs.Clear();

            if (m_oMarkedObj != null)
            {
                m_oPage.Annotations.Delete(m_oMarkedObj, false);
                m_oMarkedObj = null;
            }

            base.DeleteAllChildren();
        }

        internal void DropRemoteChildren()
        {
            // Runs in reverse so RemoveAt does not shift the entries still to be checked.
            for (int i = m_oReplies.Count - 1; i >= 0; i--)
            {
                if (m_oReplies[i].RemoteID != null)
                {
                    m_oReplies.RemoveAt(i);
                }
            }

            for (int i = m_oReviewObjs.Count - 1; i >= 0; i--)
            {
                if (m_oReviewObjs[i].RemoteID != null)
                {
                    m_oReviewObjs.RemoveAt(i);
                }
            }

            if (m_oMarkedObj != null && m_oMarkedObj.RemoteID != null)
            {
                m_oMarkedObj = null;
            }
        }

        internal AnnotationText PrimaryReviewObj
        {
            get
            {
                if (m_oReviewObjs.Count > 0)
                {
                    // The last entry after the ascending sort is the most recently modified
                    // status.
                    List<AnnotationText> dates = SortTextAnnotationsByDate(m_oReviewObjs);
                    return dates[dates.Count - 1] as AnnotationText;
                }

                return null;
            }
        }

        internal AnnotationText MarkedObj
        {
            get
            {
                return m_oMarkedObj;
            }
            set
            {
                m_oMarkedObj = value;
            }
        }

        public override Mirilix.Core.Graphics.BBColor Color
        {
            get
            {
                var colorOverride = this.GetStateHistoryColor();
                // The status color replaces the stored color only when the stored color is not
                // transparent. A markup drawn with no stroke therefore stays without one after a
                // status change.
                if (colorOverride.HasValue && !Annotation.IsColorTransparent(m_oColor))
                {
                    return colorOverride.Value;
                }
                return m_oColor;
            }
            set
            {
                m_oColor = value;
            }
        }

        public override Mirilix.Core.Graphics.BBColor InteriorColor
        {
            get
            {
                if (!this.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill))
                {
                    // Reading or writing the interior color throws on markup types without
                    // ColorFill support. Internal callers that only need the value use
                    // InteriorColorUnsafe.
                    throw new NotSupportedException(Resources.ErrMsgInteriorColorNotSupported);
                }

                return InteriorColorUnsafe;
            }
            set
            {
                if (!this.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill))
                {
                    throw new NotSupportedException(Resources.ErrMsgInteriorColorNotSupported);
                }

                m_oInteriorColor = value;
            }
        }

        protected Mirilix.Core.Graphics.BBColor InteriorColorUnsafe
        {
            get
            {
                var colorOverride = this.GetStateHistoryColor();
                // Follows the same rule as Color: a transparent interior stays transparent even
                // when a status color applies.
                if (colorOverride.HasValue && !Annotation.IsColorTransparent(m_oInteriorColor))
                {
                    return colorOverride.Value;
                }
                return m_oInteriorColor;
            }
        }

        /// <summary>
        /// Test if this markup has an active state history overriding color for display.
        /// </summary>
        public bool HasSessionStateHistoryColor
        {
            get
            {
                return this.GetStateHistoryColor() != null;
            }
        }

        /// <summary>
        /// Get the state history color.
        /// </summary>
        protected Mirilix.Core.Graphics.BBColor? GetStateHistoryColor()
        {
            if (m_oDoc == null
                || m_oDoc.RemoteDocument == null
                || !(m_oDoc.RemoteDocument.SupportsImplicitMarkupColorByStatus)
                || m_oDoc.DocCatalog == null
                || m_oDoc.DocCatalog.BSIStatus == null)
            {
                return null;
            }

            // A grouped child reads its parent's state history when the parent has one, so every
            // member of a group shows the same status color. Otherwise the markup's own history is
            // used.
            AnnotationText[] history =
                this.IsGroupedChild
                && GroupParent is AnnotationMarkup
                && (GroupParent as AnnotationMarkup).StateHistory != null
                    ? (GroupParent as AnnotationMarkup).StateHistory
                    : this.StateHistory;

            if (history == null)
            {
                return null;
            }

            BSIStatus bsiStatus = m_oDoc.DocCatalog.BSIStatus;

            // Walks the history from newest to oldest, because StateHistory returns it sorted by
            // ascending modification date. The first state whose model and state have status
            // properties sets the color. For example, with history [Open, Reviewed, Closed] where
            // only Open and Reviewed have properties, Reviewed wins.
            for (int j = history.Count(); j > 0; j--)
            {
                AnnotationText state = history[j - 1];

                BSIStatusProperties statusProps = bsiStatus.GetProperties(state.StateModel, state.State);
                if (statusProps != null)
                {
                    return statusProps.Color;
                }
            }

            return null;
        }

        /// <summary>
        /// Get or set a comment for this markup.
        /// </summary>
        public override string Contents
        {
            get
            {
                // While a status with an implicit comment applies, it masks the stored contents.
                // The setter still writes m_sContents, so the stored text comes back once that
                // status no longer applies.
                return GetStateHistoryComment() ?? m_sContents;
            }
            set
            {
                m_sContents = value;
            }
        }

        /// <summary>
        /// Similar to Contents accessor, but strips off the label.
        /// Does not disturb illegal characters -- since we'll need them later to reconstitute the Contents.
        /// </summary>
        public string ContentsWithoutLabel
        {
            get
            {
                var contents = this.Contents;

                if (this.IsMeasure)
                {
                    // Some measure tools on certain pages do not have labels (like the area on the text page)
                    if (!string.IsNullOrEmpty(contents))
                    {
                        // The first line is dropped only when the label is shown, is not empty,
                        // and appears in multi-line contents. Cutting at the first '\r' keeps any
                        // later lines that repeat the label.
                        if (contents.Count(c => c == '\r') > 0 && this.ShowLabel && !String.IsNullOrEmpty(this.Label) && contents.Contains(this.Label))
                        {
                            // use index because lookup might select lines below and crush multiple copies, etc.
                            contents = contents.Substring(contents.IndexOf('\r') + 1);
                        }
                    }
                    else
                    {
                        // A measure with no contents shows its label.
                        if (!string.IsNullOrEmpty(this.Label))
                        {
                            contents = this.Label;
                        }
                    }
                }

                return contents;
            }
        }

        protected string GetStateHistoryComment()
        {
            if (m_oDoc == null
                || m_oDoc.RemoteDocument == null
                || !(m_oDoc.RemoteDocument.SupportsImplicitMarkupColorByStatus)
                || m_oDoc.DocCatalog == null
                || m_oDoc.DocCatalog.BSIStatus == null)
            {
                return null;
            }

            var history = this.StateHistory;

            // A group parent that has a FreeText child returns no implicit comment of its own; the
            // FreeText child carries it.
            if (!(this is AnnotationFreeText) && this.IsGroupedParent && m_oGroupies.Any(a => a is AnnotationFreeText))
            {
                // This markup has a child annotation that knows how to display contents with a nice UTF-8 character.
                return null;
            }

            if (this.IsGroupedChild && this.GroupParent is AnnotationMarkup && !(this.GroupParent is AnnotationFreeText))
            {
                // This markup is a child markup, get the parent markups annotation history
                var parentMarkup = this.GroupParent as AnnotationMarkup;
                if (parentMarkup.StateHistory != null)
                {
                    // for flattening complex measurement groups, make sure only the state from the freetext sub-object is held,
                    // and only in the freetext sub-object where it is supposed to be stored; ungroup will also merge it back
                    // into the /Contents.
                    if (parentMarkup.m_oGroupies.FirstOrDefault(a => a is AnnotationFreeText) == this)
                    {
                        history = parentMarkup.StateHistory;
                    }
                }
            }

            if (history == null)
            {
                return null;
            }

            BSIStatus bsiStatus = m_oDoc.DocCatalog.BSIStatus;

            // Count down to find the most recent state with a comment to pair with the display color
            for (int j = history.Count(); j > 0; j--)
            {
                AnnotationText state = history[j - 1];

                BSIStatusProperties statusProps = bsiStatus.GetProperties(state.StateModel, state.State);
                if (statusProps != null)
                {
                    return statusProps.Comment;
                }
            }

            return null;
        }

        /// <summary>
        /// Compile a list of all states that were applied to this markup
        /// NOTE: This may include multiple status that, when processed, have the same displayed result
        /// </summary>
        public AnnotationText[] StateHistory
        {
            get
            {
                List<AnnotationText> list = new List<AnnotationText>();

                List<AnnotationText> auxTextObjects = this.m_oReviewObjs;
                this.BuildStateHistory(list, auxTextObjects);

                if (this.MarkedObj != null)
                {
                    this.BuildStateHistory(list, this.MarkedObj.m_oReviewObjs);
                }

                // An empty history returns null rather than an empty array. Callers test for null.
                if (list.Count == 0)
                {
                    return null;
                }

                list = this.SortTextAnnotationsByDate(list);

                return list.ToArray();
            }
        }

        private void BuildStateHistory(List<AnnotationText> pList, List<AnnotationText> pReviewObjs)
        {
            // The review lists are pushed in ascending date order, so the stack pops the newest
            // first, depth first. The caller sorts the finished list again, so the traversal order
            // only affects which nodes are reached.
            Stack<AnnotationText> sTodo = new Stack<AnnotationText>();

            foreach (AnnotationText states in this.SortTextAnnotationsByDate(pReviewObjs))
            {
                sTodo.Push(states);
            }

            while (sTodo.Any())
            {
                AnnotationText pText = sTodo.Pop();
                pList.Add(pText);

                // Don't crash if the document is bad. BFX-1057.
                if (pText.ReviewObjs.Any())
                {
                    foreach (AnnotationText states in this.SortTextAnnotationsByDate(pText.ReviewObjs))
                    {
                        // must not re-arrive at the same node that we've already traversed or we'll loop forever!
                        if (!pList.Contains(states))
                        {
                            sTodo.Push(states);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Find the most recent end node of the linked list of states applied to this markup
        /// </summary>
        public AnnotationText StateLatest
        {
            get
            {
                AnnotationText pText = null;
                if (MarkedObj != null)
                {
                    pText = MarkedObj.PrimaryReviewObj;
                    if (pText == null)
                    {
                        pText = PrimaryReviewObj;
                    }
                }
                else
                {
                    pText = PrimaryReviewObj;
                }

                if (pText == null)
                {
                    return null;
                }

                // Follows each status's own newest status down to the end of the chain. A cycle of
                // primary review objects would not end this loop.
                while (true)
                {
                    if (pText.PrimaryReviewObj == null)
                    {
                        return pText;
                    }
                    else
                    {
                        pText = pText.PrimaryReviewObj;
                    }
                }
            }
        }

        /// <summary>
        /// Find the most recent applied states used to determine the visual properties of the mouse down, up, roll over (enter/leave) appearances
        /// </summary>
        public AnnotationText[] StatesLatest
        {
            get
            {
                List<AnnotationText> list = new List<AnnotationText>();

                // Use the reverse of the state history loop to quickly find the statuses that trigger markup appearances:

                AnnotationText[] history = this.StateHistory;
                if (history != null && history.Length > 0)
                {
                    // Keeps the newest state of each state model. For example, history [A:Open,
                    // B:Yes, A:Closed] gives [A:Closed, B:Yes].
                    HashSet<string> visitedStateModels = new HashSet<string>();
                    for (int j = history.Length - 1; j >= 0; j--)
                    {
                        AnnotationText state = history[j];
                        if (!visitedStateModels.Contains(state.StateModel))
                        {
                            visitedStateModels.Add(state.StateModel);
                            list.Add(state);
                        }
                    }

                    return list.ToArray();
                }

                return null;
            }
        }

        /// <summary>
        /// Round-trips through the markup sort. Every element is assumed to be an AnnotationText,
        /// so the casts back in the loop below hold.
        /// </summary>
        protected List<AnnotationText> SortTextAnnotationsByDate(List<AnnotationText> pList)
        {
            // sort on m_sModDate
            List<AnnotationMarkup> list = new List<AnnotationMarkup>();
            foreach (AnnotationMarkup rev in pList)
            {
                list.Add(rev);
            }

            List<AnnotationMarkup> temp = this.SortMarkupAnnotationsByDate(list);

            // repopulate in new order
            List<AnnotationText> check = new List<AnnotationText>();
            foreach (AnnotationText text in temp)
            {
                check.Add(text);
            }

            return check;
        }

        protected List<AnnotationMarkup> SortMarkupAnnotationsByDate(List<AnnotationMarkup> pList)
        {
            // Groups markups by ModDate and then sorts the distinct dates. Markups that share a
            // date keep their input order, so the result is a stable ascending sort.
            Dictionary<DateTime, List<AnnotationMarkup>> index = new Dictionary<DateTime, List<AnnotationMarkup>>();
            foreach (AnnotationMarkup text in pList)
            {
                List<AnnotationMarkup> dates;
                if (index.TryGetValue(text.ModDate, out dates))
                {
                    dates.Add(text);
                }
                else
                {
                    dates = new List<AnnotationMarkup>();
                    dates.Add(text);
                    index[text.ModDate] = dates;
                }
            }

            // sort on m_sModDate
            List<DateTime> sortedDates = new List<DateTime>(index.Keys);
            sortedDates.Sort();

            // repopulate in new order
            List<AnnotationMarkup> check = new List<AnnotationMarkup>();
            for (int i = 0; i < sortedDates.Count; i++)
            {
                foreach (AnnotationMarkup text in index[sortedDates[i]])
                {
                    check.Add(text);
                }
            }

            return check;
        }

        /// <summary>
        /// Whether the markup is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                AnnotationText markedObj = MarkedObj;
                // Checked reads only the "Marked" state model. Any other model, or an unknown
                // state, reads as unchecked.
                if (markedObj != null && markedObj.StateModel == "Marked")
                {
                    switch (markedObj.State)
                    {
                        case "Marked":
                            return true;

                        case "Unmarked":
                            return false;
                    }
                }

                return false;
            }
            set
            {
                AnnotationText markedObj = MarkedObj;
                if (markedObj == null)
                {
                    // The first time the value is set, a hidden Text status in the "Marked" model
                    // is created as the marked object. Later sets only change its state.
                    markedObj = m_oPage.Annotations.Add(AnnotationTypeEnu.Text, null) as AnnotationText;
                    markedObj.StateModel = "Marked";
                    markedObj.State = value ? "Marked" : "Unmarked";
                    markedObj.InReplyTo = this;
                    markedObj.Flags = (uint)AnnotationFlagsEnu.Hidden | (uint)AnnotationFlagsEnu.Print | (uint)AnnotationFlagsEnu.NoZoom | (uint)AnnotationFlagsEnu.NoRotate;
                }
                else
                {
                    markedObj.Edit();
                    markedObj.State = value ? "Marked" : "Unmarked";
                }

                markedObj.Rebuild();
                m_oDoc.Documents.DoAnnotationParentUpdate(this);
            }
        }

        /// <summary>
        /// Internal method to process "custom properties" from the Status model, such as implicit comments and colors
        /// </summary>
        internal void ProcessStatusPropertiesUpdate(string pStateModel, string pState, bool pUpdateModDate)
        {
            BSIStatus bsiStatus = m_oDoc.DocCatalog.BSIStatus;

            if (bsiStatus == null)
            {
                return;
            }

            BSIStatusProperties statusProps = bsiStatus.GetProperties(pStateModel, pState);
            if (statusProps == null)
            {
                return;
            }

            String comment = statusProps.Comment;
            BBColor? color = statusProps.Color;

            // Process Comment (Only free text needs the comment, even if it's just a child of a measurement)
            var group = this.GetGroup();
            var freeTextChild = group.FirstOrDefault(a => a is AnnotationFreeText);

            Annotation groupRepresentation;
            if (freeTextChild == null)
            {
                groupRepresentation = this;
            }
            else
            {
                groupRepresentation = freeTextChild;
            }

            // Every member is assumed to be an AnnotationMarkup. GetGroup only adds this markup
            // and its group children.
            foreach (AnnotationMarkup markup in group /* always annotationmarkup in group list */)
            {
                markup.Edit();

                if (comment != null)
                {
                    if (markup == groupRepresentation || markup is AnnotationMeasureCount)
                    {
                        this.SetMarkupStatusComment(markup, comment);
                    }
                }

                // Update Color
                if (color.HasValue)
                {
                    SetMarkupStatusColor(markup, color.Value);
                }

                // The flag is raised only around Rebuild, so this bulk status update does not post
                // a chat message for every member.
                markup.SuppressStatusUpdateChatMessage = true;
                markup.Rebuild(pUpdateModDate, true);
                markup.SuppressStatusUpdateChatMessage = false;
            }
        }

        private void SetMarkupStatusComment(AnnotationMarkup pMarkup, string comment)
        {
            pMarkup.Contents = comment;
            if (pMarkup.RichText != null)
            {
                pMarkup.RichText.LoadFlatText(comment);
            }
        }

        private static void SetMarkupStatusColor(AnnotationMarkup pMarkup, BBColor pColor)
        {
            if (pMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFont))
            {
                // This assumes RichText is non-null whenever ColorFont is supported.
                pMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
            }

            AnnotationFreeText pFreeText = pMarkup as AnnotationFreeText;
            if (pFreeText != null)
            {
                // Set the line end color
                if (pFreeText.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEndInteriorColor))
                {
                    // Colors that are transparent stay transparent, so a status never adds a
                    // border or line end that was turned off.
                    if (!Annotation.IsColorTransparent(pFreeText.LineEndColor))
                    {
                        pFreeText.LineEndColor = pColor;
                    }
                }

                // Set the line border color (PLEV-1934)
                if (pFreeText.SupportedProperties.HasFlag(AnnotationPropertyEnu.Color))
                {
                    if (!Annotation.IsColorTransparent(pFreeText.LineColor))
                    {
                        pFreeText.LineColor = pColor;
                    }
                }
            }
            else
            {
                // Not a freetext
                if (pMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Color))
                {
                    if (!Annotation.IsColorTransparent(pMarkup.Color))
                    {
                        pMarkup.Color = pColor;
                    }
                }

                if (pMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill))
                {
                    if (!Annotation.IsColorTransparent(pMarkup.InteriorColor))
                    {
                        pMarkup.InteriorColor = pColor;
                    }
                }
            }
        }

        #endregion Reviews

        #region Groups

        public bool IsGrouped
        {
            get
            {
                return IsGroupedChild || IsGroupedParent;
            }
        }

        public bool IsGroupedChild
        {
            get
            {
                if (m_oInReplyTo != null && m_sRT == KEY_RT_GROUP)
                {
                    return true;
                }
                else if ((m_oDict[KEY_TEMP_RT] as PDFName) is PDFName && ((m_oDict[KEY_TEMP_RT] as PDFName).Value == KEY_RT_GROUP))
                {
                    return true;
                }
                return false;
            }
        }

        public override bool IsGroupedParent
        {
            get
            {
                if (m_oGroupies.Count > 0)
                {
                    return true;
                }
                // A temporary name makes a markup a group parent before its children are attached.
                // Count markups are excluded.
                if (m_oDict[KEY_TEMP_NAMEID] != null && !(this is AnnotationMeasureCount))
                {
                    return true;
                }
                return false;
            }
        }

        public Annotation GroupParent
        {
            get
            {
                // Returns null for plain replies.
                if (m_sRT != KEY_RT_GROUP)
                {
                    return null;
                }
                return m_oInReplyTo; // Will be null if this is child and parent isn't assigned yet
            }
            set
            {
                if (m_sRT == KEY_RT_GROUP)
                {
                    m_oInReplyTo = value as AnnotationMarkup;
                }
            }
        }

        public int GroupChildrenCount
        {
            get { return m_oGroupies.Count; }
        }

        public IReadOnlyList<AnnotationMarkup> GetGroupChildren()
        {
            return m_oGroupies.ToList();
        }

        /// <summary>
        /// Returns a collection of Annotations that contains all the group children.  If
        /// this object is not the group parent, then it will return a collection that
        /// contains only this Annotation.
        /// </summary>
        /// <returns>Collection of Annotations</returns>
        public override List<Annotation> GetGroup()
        {
            List<Annotation> list = new List<Annotation>(1 + m_oGroupies.Count);
            list.Add(this);

            if (IsGroupedParent)
            {
                list.AddRange(m_oGroupies);
            }

            return list;
        }

        /// <summary>
        /// Returns this markup followed by its group children (if it is a group parent).
        /// </summary>
        /// <returns></returns>
        public List<AnnotationMarkup> GetGroupMarkups()
        {
            List<AnnotationMarkup> list = new List<AnnotationMarkup>(1 + m_oGroupies.Count);
            list.Add(this);

            if (IsGroupedParent)
            {
                list.AddRange(m_oGroupies);
            }

            return list;
        }

        #region IMarkupTreeNode Members

        List<IMarkupTreeNode> IMarkupTreeNode.GroupChildren
        {
            get { return m_oGroupies.OfType<IMarkupTreeNode>().ToList(); }
        }

        AnnotationMarkup IMarkupTreeNode.Markup
        {
            get { return this; }
        }

        bool IMarkupTreeNode.IsSequenceToolChestItem
        {
            get { return false; }
        }

        #endregion

        public bool HasNestedGroups
        {
            get
            {
                // True only when a nested group has a nested group of its own, two levels below
                // the root.
                if (m_oGroupNestingTree != null)
                {
                    foreach (GroupNestingNode node in m_oGroupNestingTree.ChildNodes)
                    {
                        if (node.HasChildren)
                        {
                            foreach (GroupNestingNode objGN2 in node.ChildNodes)
                            {
                                if (objGN2.HasChildren)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }

        public bool HasGroupNesting
        {
            get
            {
                if (m_oGroupNestingTree != null)
                {
                    return true;
                }
                return false;
            }
        }

        public GroupNestingNode GroupNesting
        {
            get
            {
                // The nesting is created on demand, as a flat default, for parents that have
                // children but no nesting yet.
                if (m_oGroupNestingTree == null && m_oGroupies.Count > 0)
                {
                    CreateDefaultNesting();
                }

                if (m_oGroupNestingTree != null && (m_oGroupNestingTree.ChildNodes == null || m_oGroupNestingTree.ChildNodes.Count == 0))
                {
                    if (m_oGroupies.Count > 0)
                    {
                        CreateDefaultNesting();
                    }
                }

                return m_oGroupNestingTree;
            }

            set
            {
                m_oGroupNestingTree = value;
            }
        }

        public string ContainingLegendTitle
        {
            get
            {
                MarkupLegend legend = ContainingLegend;
                if (legend != null)
                {
                    return legend.Title;
                }
                return null;
            }
        }

        public MarkupLegend ContainingLegend
        {
            get
            {
                foreach (MarkupLegend legend in m_oDoc.LegendCollection.Legends)
                {
                    LegendKey lk;
                    if (legend.TryGetLegendKey(this, out lk))
                    {
                        return legend;
                    }
                }
                return null;
            }
        }

        private void CreateDefaultNesting()
        {
            if (this.IsGroupedParent)
            {
                // The default nesting lists the parent first and then each child in order, under
                // the parent's subject.
                var container = new GroupNestingNode();
                container.NodeSubject = Subject;

                var node = new GroupNestingNode(this);
                container.AddChild(node);

                foreach (AnnotationMarkup markup in m_oGroupies)
                {
                    var childNode = new GroupNestingNode(markup);
                    container.AddChild(childNode);
                }

                this.GroupNesting = container;
            }
        }

        public void RemoveMarkupFromNesting(AnnotationMarkup pMarkup, List<GroupNestingNode> pGroupNesting = null)
        {
            List<GroupNestingNode> gnToUse;
            if (pGroupNesting == null)
            {
                gnToUse = this.GroupNesting.ChildNodes;
            }
            else
            {
                gnToUse = pGroupNesting;
            }

            // remove the markup from the nesting structure.
            for (int i = 0; i < gnToUse.Count; i++)
            {
                if (gnToUse[i].Markup == pMarkup)
                {
                    gnToUse.RemoveAt(i);
                    return;
                }
            }

            foreach (GroupNestingNode gn in gnToUse)
            {
                if (gn.HasChildren)
                {
                    RemoveMarkupFromNesting(pMarkup, gn.ChildNodes);
                }
            }
        }

        public void UngroupAnnotations()
        {
            // We want this to exist no matter whether or not the user is remote or not. When the annotation is returned
            // under UNDO, we rely on this existing - giving incorrect nesting results otherwise.

            if (this.GroupNesting != null && m_oGroupNestingTree.HasChildren)
            {
                BeginBatchUpdate();
                List<Annotation> ungroupItems = new List<Annotation>(m_oGroupNestingTree.GetChildMarkupsDeep());

                GroupNestingNode[] allChildren = m_oGroupNestingTree.ChildNodes.ToArray();
                m_oGroupNestingTree.ChildNodes.Clear();
                m_oGroupNestingTree = null;
                m_oGroupies.Clear();

                foreach (GroupNestingNode pChild in allChildren)
                {
                    if (pChild.Markup != null)
                    {
                        pChild.Markup.ClearGroupTo();
                        pChild.Markup.m_oGroupies.Clear();
                    }
                    else if (pChild.HasChildren)
                    {
                        AnnotationMarkup pIRT = pChild.GetChildMarkupsDeep()[0];
                        pIRT.Edit();
                        // The subgroup's new parent keeps its rotation, because the link is
                        // cleared without a rebuild before the nesting moves over.
                        pIRT.ClearGroupToNoRebuild(); // Don't eat the rotation.
                        pIRT.GroupNesting = pChild;

                        foreach (AnnotationMarkup pMarkup in pChild.GetChildMarkupsDeep())
                        {
                            pMarkup.SetGroupTo(pIRT);
                        }
                        pIRT.Rebuild();
                    }
                }

                this.EndBatchUpdate();

                m_oDoc.Documents.DoAnnotationUngroup(ungroupItems);
            }

            // if the cleanup list is undefined but there's other structure, then fix it up
            if (m_oGroupNestingTree != null)
            {
                m_oGroupNestingTree.TrimGroupNodes(null);
            }
        }

        /// <summary>
        ///     Removes the markup from its group, deletes it and returns the remaining group parent.
        /// </summary>
        /// <param name="pAnnMarkup">The markup to delete</param>
        public static AnnotationMarkup DeleteItemFromGroup(AnnotationMarkup pAnnMarkup)
        {
            AnnotationMarkup pParent = null;
            if (pAnnMarkup.IsGroupedParent)
            {
                pParent = pAnnMarkup;
            }
            else
            {
                pParent = pAnnMarkup.GroupParent as AnnotationMarkup;
            }

            if (pParent == null)
            {
                return null;
            }

            AnnotationMarkup pReturnParent = null;
            List<AnnotationMarkup> children = pParent.m_oGroupies;

            int count = children.Count;
            if (count == 0)
            {
                return null;
            }
            else if (count == 1)
            {
                if (pAnnMarkup == pParent)
                {
                    pReturnParent = children[0];
                    pParent.UngroupAnnotations();
                }
                else
                {
                    List<Annotation> ungroupItems = new List<Annotation>();
                    ungroupItems.Add(pParent);
                    ungroupItems.Add(pAnnMarkup);

                    pReturnParent = pParent;
                    pParent.m_oGroupies.Clear();
                    pParent.GroupNesting = null;
                    pParent.Edit();
                    pParent.GroupRotation = 0;
                    pParent.Rebuild();

                    pReturnParent.Document.Documents.DoAnnotationUngroup(ungroupItems);
                }
            }
            else
            {
                if (pParent == pAnnMarkup)
                {
                    // Deleting the parent of a larger group promotes the first child. It takes
                    // over the nesting and the common group rotation, and the other children are
                    // linked to it.
                    float nCommonRot = pAnnMarkup.GroupRotation;

                    pParent = children[0];

                    // Need to clear the nest and defer the rebuild of what becomes a dangling node.
                    pParent.ClearGroupTo();

                    pParent.Edit();

                    if (pAnnMarkup.GroupNesting != null)
                    {
                        pParent.GroupNesting = pAnnMarkup.GroupNesting;
                        pAnnMarkup.GroupNesting = null;
                        pParent.GroupNesting.RemoveChild(pAnnMarkup);
                        pParent.GroupNesting.TrimGroupNodes(null);
                    }

                    pParent.Rebuild();

                    // Linking the children is batched so the new parent and its group rotation are
                    // rebuilt once at the end.
                    pParent.BeginBatchUpdate(); // Defer child rebuild.
                    for (int i = 0; i < children.Count; ++i)
                    {
                        children[i].SetGroupTo(pParent);
                    }
                    pParent.EndBatchUpdate(); // Rebuild parent and child group rotation properly.

                    pParent.Edit();
                    pParent.SetGroupRotationLight(nCommonRot);
                    pParent.Rebuild();
                }
                else
                {
                    pParent.Edit();
                    pParent.m_oGroupies.Remove((AnnotationMarkup)pAnnMarkup);// groups
                    if (pParent.GroupNesting != null)
                    {
                        pParent.GroupNesting.RemoveChild(pAnnMarkup);
                        pParent.GroupNesting.TrimGroupNodes(null);
                    }

                    pParent.Rebuild();
                }

                pReturnParent = pParent;
                pParent.DefineControlPoints(pParent.ControlPointData, true);
            }

            pAnnMarkup.Page.Annotations.Delete(pAnnMarkup, false);

            return pReturnParent;
        }

        public static bool IsGroupOnly(List<Annotation> pAnnotations, out Annotation pPrimary, out List<AnnotationMarkup> pChildren)
        {
            if (pAnnotations == null || pAnnotations.Count == 0)
            {
                pPrimary = null;
                pChildren = null;
                return false;
            }

            pPrimary = pAnnotations[0];
            pChildren = null;

            AnnotationMarkup am = pPrimary as AnnotationMarkup;
            if (am != null)
            {
                pChildren = am.m_oGroupies.ToList();

                // if the parent didn't have any children, look at the group parent of the selected markup.
                if (pChildren.Count == 0)
                {
                    AnnotationMarkup parent = am.GroupParent as AnnotationMarkup;
                    if (parent != null)
                    {
                        pPrimary = parent;
                        pChildren = parent.m_oGroupies.ToList();
                    }
                }
            }

            if (pChildren == null)
            {
                pChildren = new List<AnnotationMarkup>();
            }

            // this detects the case of "only two annotations selected" and forewarns but it doesn't actually cover the case where
            // there are three annotations selected, but they are not associated with one another.
            return (pChildren.Count > 0) && (pChildren.Count + 1 == pAnnotations.Count);
        }


        public static bool IsSameTypeOnly(List<Annotation> pAnnotations)
        {
            foreach (var item in pAnnotations)
            {
                if (item.GetType() != pAnnotations[0].GetType())
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsGroupOnly(HashSet<Annotation> pAnnotations, out Annotation pPrimary, out List<AnnotationMarkup> pChildren)
        {
            pPrimary = null;
            pChildren = null;

            if (pAnnotations == null || pAnnotations.Count == 0)
            {
                return false;
            }

            foreach (Annotation ann in pAnnotations)
            {
                if (ann.IsGroupedParent)
                {
                    var pMarkup = ann as AnnotationMarkup;
                    if (pMarkup == null)
                    {
                        break;
                    }

                    pPrimary = pMarkup;
                    pChildren = pMarkup.m_oGroupies.ToList();
                    break;
                }
            }

            if (pPrimary == null)
            {
                return false;
            }
            return (pChildren.Count > 0) && (pChildren.Count + 1 == pAnnotations.Count);
        }

        public void RemoveAnnotationFromGroup(List<AnnotationMarkup> pMarkups)
        {
            if (pMarkups.Count > 0)
            {
                var ungroupItems = new List<Annotation>();

                this.Edit();
                foreach (var a in pMarkups)
                {
                    if (m_oGroupies.Contains(a))
                    {
                        a.Edit();
                        a.ClearGroupTo();
                        ungroupItems.Add(a);
                        a.Rebuild();

                        if (m_oGroupNestingTree != null)
                        {
                            m_oGroupNestingTree.RemoveChild(a);
                        }
                    }
                    else if (a == this)
                    {
                        // Removing the parent from its own group promotes the first child and
                        // relinks the others to it.
                        if (m_oGroupies.Count > 0)
                        {
                            // So promote next child to parent (from 'this')
                            // Wipe out the rest of the companion data for 'this' to fix undo/delete.
                            AnnotationMarkup pNewPrimary = m_oGroupies[0];

                            ungroupItems.Add(a);
                            ungroupItems.AddRange(m_oGroupies);

                            pNewPrimary.Edit();
                            pNewPrimary.ClearGroupToNoRebuild();

                            // Set all children (other than new primary) in the group to new primary
                            for (int i = 1; i < m_oGroupies.Count; i++)
                            {
                                m_oGroupies[i].SetGroupTo(pNewPrimary);
                            }

                            if (m_oGroupNestingTree != null)
                            {
                                m_oGroupNestingTree.RemoveChild(a);
                                pNewPrimary.GroupNesting = m_oGroupNestingTree;
                                pNewPrimary.GroupNesting.TrimGroupNodes(null);
                            }

                            pNewPrimary.Rebuild();
                        }

                        //Clean all ReplyTo data
                        m_oGroupies.Clear();
                        m_oGroupNestingTree = null;
                    }
                }

                if (!IsGrouped && !ungroupItems.Contains(this))
                {
                    ungroupItems.Add(this);
                }

                if (m_oGroupNestingTree != null)
                {
                    m_oGroupNestingTree.TrimGroupNodes(null);
                }

                this.Rebuild();
                m_oDoc.Documents.DoAnnotationUngroup(ungroupItems);
            }
        }

        public void UngroupSubGroup(GroupNestingNode pSubGroupNestingNode)
        {
            var ungroupItems = new List<Annotation>();

            Edit();
            if (m_oGroupNestingTree != null)
            {
                ungroupItems.AddRange(m_oGroupNestingTree.GetChildMarkupsDeep());

                GroupNestingNode parent = m_oGroupNestingTree.GetParentForNode(pSubGroupNestingNode);
                if (parent != null)
                {
                    var markups = new List<AnnotationMarkup>();
                    markups.AddRange(pSubGroupNestingNode.GetChildMarkupsDeep());

                    if (markups.Contains(this))
                    {
                        AnnotationMarkup pNewPrimary = null;
                        int i = 0;
                        // When this markup moves into the subgroup, the first child outside the
                        // subgroup becomes the new parent of the rest.
                        while (pNewPrimary == null && i < m_oGroupies.Count)
                        {
                            AnnotationMarkup pAnnMarkup = m_oGroupies[i++];
                            if (!markups.Contains(pAnnMarkup))
                            {
                                pNewPrimary = pAnnMarkup;
                            }
                        }

                        if (pNewPrimary != null)
                        {
                            pNewPrimary.ClearGroupTo();
                            foreach (AnnotationMarkup pAnnMarkup in m_oGroupies.ToArray())
                            {
                                if (!markups.Contains(pAnnMarkup) && pAnnMarkup != pNewPrimary)
                                {
                                    pAnnMarkup.ClearGroupTo();
                                    pAnnMarkup.SetGroupTo(pNewPrimary);
                                }
                            }

                            // Update parent's m_oGroupNestingTree.
                            parent.RemoveChild(pSubGroupNestingNode);
                            m_oGroupNestingTree.TrimGroupNodes(null);

                            pNewPrimary.GroupNesting = m_oGroupNestingTree;
                            m_oGroupies.Clear();
                            foreach (AnnotationMarkup pAnnMarkup in markups)
                            {
                                pAnnMarkup.SetGroupTo(this);
                            }

                            // Update this markup's GroupNesting.
                            m_oGroupNestingTree = pSubGroupNestingNode;
                            m_oGroupNestingTree.TrimGroupNodes(null);
                        }
                    }
                    else
                    {
                        AnnotationMarkup pNewPrimary = markups[0];

                        pNewPrimary.ClearGroupTo();
                        for (int i = 1; i < markups.Count; ++i)
                        {
                            markups[i].ClearGroupTo();
                            markups[i].SetGroupTo(pNewPrimary);
                        }

                        // Update parent's m_oGroupNestingTree.
                        parent.RemoveChild(pSubGroupNestingNode);

                        // Update pNewPrimary.GroupNesting.
                        pNewPrimary.GroupNesting = pSubGroupNestingNode;
                        m_oGroupNestingTree.TrimGroupNodes(null);
                    }
                }
            }
            Rebuild();
            m_oDoc.Documents.DoAnnotationUngroup(ungroupItems);
        }

        public void RaiseAnnotationUngroup(List<Annotation> pUngroupItems)
        {
            m_oDoc.Documents.DoAnnotationUngroup(pUngroupItems);
        }

        /// <summary>
        ///     Sets reply type to Group and the group parent to this
        /// </summary>
        internal void SetGroupTo(AnnotationMarkup pPrimary)
        {
            // A markup cannot be its own group parent. A new child also drops any children or
            // nesting it had.
            if (pPrimary == this)
            {
                return; // Don't say you're your parent
            }
            Edit();

            m_oGroupies.Clear();
            m_oGroupNestingTree = null;

            m_oInReplyTo = pPrimary;
            m_sRT = KEY_RT_GROUP;
            m_oInReplyTo.AddReply(this);
            // Children take the parent's layer.
            SetOptionalContentGroup(pPrimary.GetOptionalContentGroup());

            Rebuild();
        }

        /// <summary>
        /// Clears the group relationship of this markup and rebuilds it.
        /// </summary>
        internal void ClearGroupTo()
        {
            Edit();

            if (m_oInReplyTo != null)
            {
                m_oInReplyTo.RemoveReply(this);
            }

            m_oGroupNestingTree = null;

            m_oInReplyTo = null;
            m_sRT = null;
            Rebuild();
        }

        internal void ClearGroupToNoRebuild()
        {
            m_oInReplyTo = null;
            m_sRT = null;
        }

        internal static void SwapGroupPrimaryNoRebuild(AnnotationMarkup pNewPrimary, AnnotationMarkup pOldPrimary)
        {
            // when we regroup the IRT, make sure that the annotation that has to subject eg (Measurement, Group, etc) remains
            // top-most in the visual hierarchy.

            string nestingSubject = null;

            // if there is a tree built-in, then use ITS node subject if that was the case
            if (pOldPrimary.m_oGroupNestingTree != null)
            {
                nestingSubject = pOldPrimary.m_oGroupNestingTree.NodeSubject;
            }
            else // otherwise parse from the dictionary
            {
                var groupNestingKey = pOldPrimary.m_oDict[KEY_GROUP_NESTING] as PDFArray;

                if (groupNestingKey != null && groupNestingKey.Length > 0 && groupNestingKey[0] is PDFString)
                {
                    nestingSubject = new PDFTextString(groupNestingKey[0] as PDFString).Value;
                }
                else // and finally look at the primary's subject
                {
                    nestingSubject = pOldPrimary.Subject;
                }
            }

            pNewPrimary.ClearGroupToNoRebuild(); // Don't eat the rotation.
                                                 // Fix the state of the old markup

            pOldPrimary.m_oGroupies.Clear();
            pOldPrimary.m_oGroupNestingTree = null;

            pOldPrimary.m_oInReplyTo = pNewPrimary;
            pOldPrimary.m_sRT = KEY_RT_GROUP;
            pNewPrimary.AddReply(pOldPrimary);

            // Fix group structure so that '$<<' still displayed on regrouped annotations.
            pNewPrimary.m_oGroupNestingTree = new GroupNestingNode();
            pNewPrimary.m_oGroupNestingTree.NodeSubject = nestingSubject;
            pNewPrimary.m_oGroupNestingTree.AddChild(pNewPrimary);
            pNewPrimary.m_oGroupNestingTree.AddChild(pOldPrimary);

            // Both markups are marked for a group-friendly rebuild, which runs at the next
            // RebuildData.
            pNewPrimary.m_bRequiresGroupFriendRebuild = true;
            pOldPrimary.m_bRequiresGroupFriendRebuild = true;
        }

        internal bool HasTempGroupInfo
        {
            get
            {
                //Does the item have temp group name?
                if (m_oDict.ContainsKey(KEY_TEMP_NAMEID))
                {
                    return true;
                }

                //Does this or its parents have group nesting structure?
                if (m_oDict.ContainsKey(KEY_TEMP_GROUP_NAMEID))
                {
                    return true;
                }

                if (m_oDict.ContainsKey(KEY_TEMP_GROUP_NESTING))
                {
                    return true;
                }

                //Does the item have IRT as reply type?
                if (m_oDict.ContainsKey(KEY_TEMP_IRT))
                {
                    return true;
                }
                if (m_oDict.ContainsKey(KEY_TEMP_RT))
                {
                    return true;
                }

                return false;
            }
        }

        public void RemoveTempGroupInfo()
        {
            m_oDict.Remove(KEY_TEMP_NAMEID);
            m_oDict.Remove(KEY_TEMP_GROUP_NAMEID);
            m_oDict.Remove(KEY_TEMP_GROUP_NESTING);
            m_oDict.Remove(KEY_TEMP_IRT);
            m_oDict.Remove(KEY_TEMP_RT);
        }

        /// <summary>
        /// The temporary group and reply entries (TempNameID, TempGroupNesting, TempGroupNestingName,
        /// TempIRT, TempRT) that pasting or importing set are removed.
        /// </summary>
        public override void CleanUpTempData()
        {
            if (HasTempGroupInfo)
            {
                RemoveTempGroupInfo();
            }
        }

        public string GetTempGroupNestingSubject()
        {
            PDFArray grpNesting = m_oDict[KEY_TEMP_GROUP_NESTING] as PDFArray;

            if (grpNesting != null && grpNesting.Length > 0)
            {
                PDFString nodeSubject = grpNesting[0] as PDFString;

                if (nodeSubject != null)
                {
                    return nodeSubject.Value;
                }
            }

            return null;
        }

        public List<Annotation> CopyTo(Page page, BBPointF location)
        {
            List<Annotation> allAnnotations = GetGroup();

            BBRectangleF rectRef = Annotation.FindBoundingBoxControlPoints(allAnnotations);

            var documents = page.Document.Documents;

            // Copies through a temporary single-page document, so pasting reuses the normal paste
            // path, including group handling. The temporary document is closed afterward.
            Document fixtDoc = documents.CreateTempDocument("copytemp.pdf");
            int pageID = fixtDoc.DocCatalog.Pages.Count;
            fixtDoc.DocCatalog.Pages.Insert(pageID, 10, 10, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
            Page tempPage = fixtDoc.DocCatalog.Pages[pageID];
            ICopyItem viewer = PDFFactory.Internal.CreateCopyItem(tempPage);

            foreach (Annotation ann in allAnnotations)
            {
                viewer.AddItem(ann, rectRef);
            }

            //actually add
            viewer.SortAnnotations();

            List<Annotation> pasted;
            viewer.PasteItem(page, location, out pasted);

            documents.Close(fixtDoc, false, false, false);

            return pasted;
        }

        public void SetFlagsForExistingMarkup()
        {
            AnnotationAdded = true;
            m_iUpdateSectionCount = 0;
            m_oDoc.Documents.DoAnnotationAdd(this);
        }

        #endregion Groups

        #region Measurement Stuff

        /// <summary>
        /// Calculates the slope pitch factor
        /// </summary>
        /// <param name="pValueScaled">value to be applied with the slope pitch factor</param>
        /// <returns>Returns pValueScaled if slope is 0
        /// Otherwise pValueScaled / slopePitchFactor</returns>
        public float ApplySlope(float pValueScaled)
        {
            // A slope of zero leaves the value unchanged. Otherwise it is divided by the slope
            // pitch factor.
            if (Slope == 0)
            {
                return pValueScaled;
            }
            else
            {
                double slopePitchFactor = MeasurementHelpers.GetSlopePitchFactor(this.SlopeType, Slope, PitchRun);
                return (float)(pValueScaled / slopePitchFactor);
            }
        }

        protected void AppendSlope(StringBuilder pStringBuilder)
        {
            if (Slope > 0 && (this.MeasurementTypes & (uint)MeasurementTypesEnu.Ratio) != 0)
            {
                string formattedSlope = MarkupData.GetMeasureSlope(this);
                AppendMeasurement(pStringBuilder, Resources.StrSlope, formattedSlope);
            }
        }

        public float GetWallAreaScaled()
        {
            if (Measure == null || !this.SupportsDepth || Depth == 0)
            {
                return 0.0f;
            }

            float lenScaled = GetPerimeterScaled();
            if (lenScaled == 0)
            {
                return 0.0f;
            }

            float actualDepth = 0.0f;
            if (this.m_oDepthUnit != null)
            {
                // Converts depth from its own unit into the measure's target unit. For example,
                // depth 2 with a target conversion of 12 and a depth conversion of 1 gives 24.
                actualDepth = (float)(m_fDepth * (m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion));
            }
            else
            {
                actualDepth = m_fDepth;
            }

            // Wall area is the scaled perimeter times the depth. It is 0 without a measure,
            // without depth support, or with depth 0.
            return lenScaled * actualDepth;
        }

        public virtual float GetPerimeterScaled()
        {
            return 0;
        }

        public void UpdateSplitMarkupReviewObjects(AnnotationMarkup pSplitMarkupReviewObject)
        {
            foreach (var markupReviewObj in m_oReviewObjs)
            {
                var pStatus = pSplitMarkupReviewObject.AddState(markupReviewObj.StateModel, markupReviewObj.State);
                markupReviewObj.UpdateSplitMarkupReviewObjects(pStatus);
            }

            //make sure status are updated before markup
            pSplitMarkupReviewObject.m_oDict["M"] = new PDFString(this.m_sModDate, 0);
            pSplitMarkupReviewObject.Subject = this.Subject;
            pSplitMarkupReviewObject.Title = this.Title;
            pSplitMarkupReviewObject.Edit();
            pSplitMarkupReviewObject.Rebuild(false, true);
        }

        protected string FormattedDepth
        {
            get
            {
                string unitName;
                float mastrUnitDepth;
                int depthDecimalPlaces;

                MarkupData.GetMeasureDepth(this, out unitName, out mastrUnitDepth, out depthDecimalPlaces);

                var depthUnit = (this.DepthUnit == null) ? Types.Core.Measurements.MeasureUnitHelper.DefaultTargetUnit :
                                 Types.Core.Measurements.MeasureUnitHelper.FindMatchingUnit(this.GetCulturallyInvariantDepthUnit(), Types.Core.Measurements.MeasureUnitHelper.TargetMeasureUnits);

                if (m_oMeasure != null && depthUnit != null)
                {
                    int depthPrecision = this.m_oMeasure.DistanceFormat.Last().Precision;

                    if (this.m_oMeasure.TargetDisplayUnit != unitName)
                    {
                        var depthTargetUnit = Types.Core.Measurements.MeasureUnitHelper.FindMatchingUnit(this.m_oMeasure.TargetDisplayUnit, Types.Core.Measurements.MeasureUnitHelper.TargetMeasureUnits);

                        // (from surveyor units to decimal units) (not from feet n inches to surveyor, that's different!)
                        if (depthUnit.LastMeasureUnit.Fraction && (depthTargetUnit?.LastMeasureUnit.Fraction == false))
                        {
                            depthPrecision = Types.Core.Measurements.MeasureUnitHelper.ConvertPrecisionToFractional(depthPrecision);
                        }
                        else if (!depthUnit.LastMeasureUnit.Fraction && depthTargetUnit?.LastMeasureUnit.Fraction == true)
                        {
                            depthPrecision = Types.Core.Measurements.MeasureUnitHelper.ConvertPrecisionToDecimal(depthPrecision, false);
                        }
                    }

                    return depthUnit.Format(mastrUnitDepth, depthPrecision, false);
                }
                else
                {
                    // Without a measure, the format has the given number of optional decimals. For
                    // example, 2 places gives "0.##", and 3.456 shows as "3.46".
                    var format = "0." + new string('#', depthDecimalPlaces);
                    return mastrUnitDepth.ToString(format) + " " + unitName;
                }
            }
        }
        protected void AppendLabel(StringBuilder pSb)
        {
            if (!string.IsNullOrEmpty(m_sLabel) && this.IsMeasure && (this.MeasurementTypes & (uint)MeasurementTypesEnu.Label) != 0)
            {
                pSb.Append(m_sLabel);
            }
        }

        /// <summary>
        /// This returns a string representing the markup.depthunit, in a way which the measurment assembly will understand it
        /// in en-cultural/invariant format
        /// Conversion is done according feet into feet with '
        /// </summary>
        /// <returns>returns markup.DepthUnit in en-cultural/invariant abbreiviations</returns>
        public string GetCulturallyInvariantDepthUnit()
        {
            if (DepthUnit == null || DepthUnit.Count == 0)
            {
                return string.Empty;
            }

            //single units for depths - only feet supported for inches
            string returnValue = DepthUnit[0].Units;
            // A bare foot or inch mark is expanded to the invariant unit names used by the
            // measurement code.
            if (returnValue.Equals("'"))
            {
                returnValue = "ft' in\"";
            }
            else if (returnValue.Equals("\""))
            {
                returnValue = "in\"";
            }

            return returnValue;
        }

        public bool SavedBeforeMajorVersion(string version)
        {
            // grab major api version we're saving this markup out with
            var savingVersion = version.Split('.');
            // and what it was previously saved out with (or null if brand new markup)
            var previousVersion = (m_oRichText.Body.ApiVersion ?? "").Split('.');
            if (savingVersion.Length > 0 && previousVersion.Length > 0)
            {
                int savingMajor;
                int.TryParse(savingVersion[0], out savingMajor);

                int lastSavedMajor;
                int.TryParse(previousVersion[0], out lastSavedMajor);

                return lastSavedMajor < savingMajor;
            }

            return false;
        }

        /// <summary>
        /// Updates the markup's measurement data
        /// </summary>
        /// <param name="pMeasure">Measurement Data</param>
        public void UpdateMeasurement(Measure pMeasure)
        {
            Edit();

            Measure = pMeasure;

            // The measurement is reformatted after the new measure is assigned and before the
            // rebuild.
            ReformatMeasure(false, false);

            Rebuild();
        }

        /// <summary>
        /// To retrieve Annotationmarkup's associated ViewPort. Return null if ViewPort is not found.
        /// </summary>
        /// <returns></returns>
        public virtual ViewPort GetAnnotationViewPort()
        {
            //Does nothing
            return null;
        }

        /// <summary>
        /// To retrieve Annotationmarkup's associated Measure
        /// </summary>
        /// <returns></returns>
        public virtual Measure GetAnnotationMeasure()
        {
            return null;
        }
        #endregion Measurement Stuff
    }
}
