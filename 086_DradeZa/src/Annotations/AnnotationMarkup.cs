/*
 * Keeps a markup annotation's in-memory state in step with its PDF dictionary: author, subject,
 * opacity, rotation, rich text, measure, label, attachments, action and 3D binding. ParseData
 * reads the dictionary into fields and RebuildData writes the fields back. GetData and SetData
 * copy a chosen subset of keys for export, comparison and copy/paste. Markups are linked into
 * reply, status-review and group hierarchies through InReplyTo plus the RT name; the parent holds
 * lists of replies, review objects and group children, and optionally a nesting tree. While
 * markups are copied, TEMP_ keys carry these links by name, and ResolveTempGroupAndReplyStructure
 * turns them back into object references. Group operations (rotate, mirror, scale, ungroup) move
 * every member and then redefine the parent's group control points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.Actions;
using DradeZa.Annotations.Status;
using DradeZa.Columns;
using DradeZa.Dependencies;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Legend;
using DradeZa.Measurement;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Remote;
using DradeZa.Sequences;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Types.Core.Measurements;
using static DradeZa.StudioDocumentController;
using static DradeZa.Document;
using static DradeZa.PDFTypes.Extended.PDFRectangle;
using Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Base for the markup types. The Supports*, IsMeasure and measurement members here default to
    /// false, zero, empty or null, so a subclass opts in only to the features it overrides.
    /// </summary>
    public class AnnotationMarkup : Annotation, IMarkupTreeNode
    {
        /// <summary>
        /// Chooses which axis MirrorGroup reflects the group across. The corner pair used for that
        /// axis also depends on whether the page is rotated by 90 or 270 degrees.
        /// </summary>
        public enum MirrorModeEnum { Horizontal, Vertical };

        public const string NAME = "DradeZa.Annotations.AnnotationMarkup";

        protected const string KEY_T = "T";
        internal const string KEY_REMOTE_ID = "RemoteUserID";
        internal const string KEY_POPUP = "Popup";
        internal const string KEY_CA = "CA";
        protected const string KEY_RC = "RC";
        protected const string KEY_CREATIONDATE = "CreationDate";
        internal const string KEY_IRT = "IRT";
        internal const string KEY_GROUP_NESTING = "GroupNesting";
        /// <summary>
        /// The TEMP_ keys (TempGroupNesting, TempGroupNestingName, TempNameID, TempIRT, TempRT)
        /// only live in dictionaries copied by GetData for copy/paste. They carry NameIDs in place
        /// of object references so group and reply links survive a copy.
        /// ResolveTempGroupAndReplyStructure or RemoveTempGroupInfo strips them afterwards, and
        /// IsGroupedChild and IsGroupedParent already treat them as links while they are present.
        /// </summary>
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
        internal const string KEY_TEMP_LABEL = "TempLabel";
        internal const string KEY_ACTION = "Action";
        protected const string KEY_EXDATA = "ExData";
        internal const string KEY_ATTACHMENTS = "Attachments";

        protected const string KEY_POLYTEXT = "PolyText";

        public const string KEY_ROTATION = "Rotation";
        public const string KEY_GROUP_ROTATION = "GroupRotation";

        /// <summary>
        /// The two RT values AddReply tells apart: "Group" makes the markup a group child of
        /// InReplyTo, and any other value, including null, makes it an ordinary reply.
        /// </summary>
        internal const string KEY_RT_R = "R";
        internal const string KEY_RT_GROUP = "Group";

        internal const string KEY_MEASUREMENT_TYPES = "MeasurementTypes";
        private const string KEY_COLUMN_DICTIONARY = "ColumnDictionary";

        public const string KEY_DEPTH = "Depth";
        public const string KEY_DEPTHUNIT = "DepthUnit";
        public const string KEY_RISE_DROP = "RiseDrop";
        public const string KEY_SLOPE_TYPE = "SlopeType";
        public const string KEY_SLOPE = "Slope";
        public const string KEY_PITCH_RUN = "PitchRun";

        private const string KEY_LABEL = "Label";
        public const string KEY_CR = "CaptionRotation";
        /// <summary>
        /// Sentinel meaning no caption rotation has been set. ResolvedCaptionRotation compares
        /// against it exactly and then falls back to a snapped rotation or the markup's own
        /// rotation, so the field must hold exactly this value when unset.
        /// </summary>
        public const float CR_NOROTATION = 9999f;

        // Common Data
        protected string m_sTitle;
        protected AnnotationPopup m_oPopup;
        /// <summary>
        /// ParseData clamps this to the range 0 to 1 and uses 1 when CA is absent. RebuildData
        /// drops CA when the value is exactly 1.
        /// </summary>
        protected float m_fOpacity;
        internal PDFDate m_oCreationDate;
        protected string m_sRT;
        protected string m_sIT;
        /// <summary>
        /// Rotation in degrees. ParseData subtracts 360 while the stored value is above 360, so 725
        /// becomes 5, 360 stays 360 and negative values are kept.
        /// </summary>
        protected float m_fRotation;
        protected float m_fGroupRotation;
        /// <summary>
        /// Pivot used when rotating, mirroring or resizing a group. It is set by BuildCenterPoint
        /// and MoveControlPoint and is cleared when ProcessGroupRotation runs on a markup that is
        /// not a group parent.
        /// </summary>
        protected BBPointF m_pGroupCenter;
        /// <summary>
        /// Set by SwapGroupPrimaryNoRebuild and through RequiresGroupFriendRebuild. The next
        /// RebuildData then calls DoGroupFriendRebuild once and resets the flag.
        /// </summary>
        protected bool m_bRequiresGroupFriendRebuild;
        /// <summary>
        /// Parent link shared by replies, status objects and group children. The RT value decides
        /// which of these roles the link plays, and AddReply files this markup into the parent's
        /// matching list.
        /// </summary>
        protected AnnotationMarkup m_oInReplyTo;
        /// <summary>
        /// Tree describing how the group parent's members are arranged into subgroups. It is
        /// serialized as GroupNesting and built lazily by the GroupNesting getter when children
        /// exist but no tree does.
        /// </summary>
        protected GroupNestingNode m_oGroupNestingTree;
        protected string m_sSubject = "";
        protected PDFRichText m_oRichText;
        protected Measure m_oMeasure;
        protected string m_sLabel;
        protected float m_fDepth;
        protected NumberFormatChain m_oDepthUnit;
        /// <summary>
        /// Starts at the CR_NOROTATION sentinel, so a markup that never had a caption rotation
        /// resolves through ResolvedCaptionRotation's fallbacks.
        /// </summary>
        protected float m_fCaptionRotation = CR_NOROTATION;
        /// <summary>
        /// Bit mask of MeasurementTypesEnu values that chooses which measurement lines and the
        /// label appear in the caption. UpdateMeasurementTypes fills it from the dictionary or from
        /// defaults.
        /// </summary>
        protected uint m_iMeasurementTypes;
        BSIActionItem m_oAction;
        /// <summary>
        /// Created on the first AttachComponent call and keyed by each component's runtime type.
        /// GetComponent returns the default value while it is still null.
        /// </summary>
        private Dictionary<Type, IAnnotationMarkupComponent> m_oComponents;
        private Markup3DExternalData m_oMarkup3DExternalData;
        private List<FileAttachment> m_oAttachments;
        protected BBColor m_oInteriorColor;

        /// <summary>
        /// Appearance box remembered for placing the rotation handles. DefineControlPointRotation
        /// seeds it from m_rAPBBox when it is empty, and RebuildFormObject replaces it with the
        /// form object's box.
        /// </summary>
        protected BBRectangleF m_oCachedBoundingBox = BBRectangleF.Empty;
        /// <summary>
        /// Cache for FindGroupControlPointBBoxNormalized. ClearCache empties it on the parent, and
        /// an empty value means it must be recomputed.
        /// </summary>
        private BBRectangleF _CachedGroupControlPointBBoxNormalized = BBRectangleF.Empty;

        /// <summary>
        /// Maps a column name written as &lt;&lt;name&gt;&gt; in the label to that column's
        /// serialization key. It is filled while labels are evaluated, remapped when columns change
        /// and stored as "name|key" pairs joined by ", ".
        /// </summary>
        private Dictionary<string, string> m_oColumnDictionary = new Dictionary<string, string>();

        public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.UnknownMarkup;

        #region IMarkupTreeNode Framework

        /// <summary>
        /// Ordinary replies whose RT is not Group. The Replies property returns them sorted by
        /// modification date.
        /// </summary>
        protected List<AnnotationMarkup> m_oReplies;
        /// <summary>
        /// Status (review) text annotations attached to this markup. PrimaryReviewObj, StateLatest
        /// and StateHistory derive the current status from them.
        /// </summary>
        protected List<AnnotationText> m_oReviewObjs;
        /// <summary>
        /// Group children of this markup. A non-empty list is what makes IsGroupedParent true
        /// outside of a paste.
        /// </summary>
        protected List<AnnotationMarkup> m_oGroupies;
        /// <summary>
        /// Hidden status text that holds the "Marked" state for the Checked property. Its own
        /// review objects also count toward StateHistory.
        /// </summary>
        protected AnnotationText m_oMarkedObj;

        /// <summary>
        /// Creates every relationship list empty so the rest of the class can enumerate them
        /// without null checks. Components stay null until one is attached.
        /// </summary>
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

        /// <summary>
        /// A group parent shows the subject of its nesting root when that subject is non-empty;
        /// every other markup shows its own Subject.
        /// </summary>
        public override string DisplayText
        {
            get
            {
                if (this.GroupNesting != null && this.GroupNesting.NodeSubject != null && this.GroupNesting.NodeSubject != "")
                {
                    return this.GroupNesting.NodeSubject;
                }
                return this.Subject;
            }
        }

        /// <summary>
        /// Markups are never treated as invisible, whatever the base class would decide.
        /// </summary>
        protected override bool Invisible
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Initialization

        internal AnnotationMarkup(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
        }

        internal AnnotationMarkup(Page pParent)
            : base(pParent)
        {
        }

        public bool SuppressAddingToToolchest;
        /// <summary>
        /// Set by ProcessStatusPropertiesUpdate only for the duration of each member's Rebuild.
        /// </summary>
        public bool SuppressStatusUpdateChatMessage;

        /// <summary>
        /// Copies a subset of this markup's keys into pDict, chosen by the flags. ForExport adds
        /// identity and real links, IncludeDrawingData adds appearance-related keys, and ForCompare
        /// swaps measure and attachment objects for comparable values. Without ForExport or
        /// GetDefaults the relationships are written as TEMP_ names for copy/paste. The base class
        /// adds its own keys at the end.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // Only an export carries author, remote user ID, action instance ID, 3D external data,
            // creation date and attachments.
            if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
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

            // Opacity is copied under every combination of flags.
            GetDataItem(pDict, KEY_CA);

            // Rich text, rotation, group rotation, caption rotation and label are only copied when
            // drawing data is requested.
            if (pGetDataFlgs.HasFlag(GetDataFlgs.IncludeDrawingData))
            {
                GetDataItem(pDict, KEY_RC);
                GetDataItem(pDict, KEY_ROTATION);
                GetDataItem(pDict, KEY_GROUP_ROTATION);
                GetDataItem(pDict, KEY_CR);
                GetDataItem(pDict, KEY_LABEL);
            }

            GetDataItem(pDict, KEY_SUBJ);

            // Outside comparisons the measure and label are copied, followed either by real links
            // (export) or by temporary name links (copy/paste). A comparison takes the else branch
            // further down instead.
            if (!pGetDataFlgs.HasFlag(GetDataFlgs.ForCompare))
            {
                GetGlobalDataItem(pDict, KEY_MEASURE, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
                if (!string.IsNullOrEmpty(m_sLabel))
                {
                    // The label is also written under TempLabel so SetData can restore m_sLabel
                    // directly from the copy.
                    PDFTextString temp = new PDFTextString(m_sLabel);
                    pDict[KEY_TEMP_LABEL] = temp.Encode();
                }

                if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
                {
                    // IRT may be stored as a name or as a pointer, and the export always writes
                    // the parent's NameID. A pointer is resolved through the page's annotations.
                    // When it cannot be resolved, neither RT nor IRT is exported.
                    PDFObject irt = m_oDict[KEY_IRT];
                    if (irt != null)
                    {
                        PDFName pdfName = irt as PDFName;
                        if (pdfName == null)
                        {
                            PDFXRefPtr pPro = irt as PDFXRefPtr;
                            if (pPro != null)
                            {
                                Annotation pAnnot = m_oPage.Annotations.Find(pPro);
                                if (pAnnot != null)
                                {
                                    pdfName = new PDFName(pAnnot.NameID);
                                }
                            }
                        }

                        if (pdfName != null)
                        {
                            GetDataItem(pDict, KEY_RT);
                            pDict[KEY_IRT] = pdfName;
                        }
                    }

                    // A built nesting tree is serialized from memory; otherwise whatever raw
                    // GroupNesting entry the dictionary holds is copied.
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
                    // Copy/paste branch: any TEMP_ keys already in the dictionary are copied
                    // first, then overwritten from the live relationships below.
                    GetDataItem(pDict, KEY_TEMP_RT);
                    GetDataItem(pDict, KEY_TEMP_IRT);
                    GetDataItem(pDict, KEY_TEMP_NAMEID);
                    GetDataItem(pDict, KEY_TEMP_GROUP_NESTING);
                    GetDataItem(pDict, KEY_TEMP_GROUP_NAMEID);

                    // A child stores its parent's NameID as TempIRT. TempRT is set only for the
                    // Group relation, so a plain reply arrives with no TempRT. A markup without a
                    // parent but with children or replies stores its own NameID as TempNameID so
                    // its children can find it after the paste.
                    if (m_oInReplyTo != null)
                    {
                        if (m_sRT == KEY_RT_GROUP)
                        {
                            pDict[KEY_TEMP_RT] = new PDFName(m_sRT);
                        }
                        pDict[KEY_TEMP_IRT] = new PDFName(m_oInReplyTo.NameID);
                    }
                    else if ((m_oGroupies.Count > 0) || (m_oReplies.Count > 0))
                    {
                        pDict[KEY_TEMP_NAMEID] = new PDFName(m_sNameID);
                    }

                    // The nesting array goes out under both keys.
                    // ResolveTempGroupAndReplyStructure reads TempGroupNesting and rewrites the
                    // names inside it to the new NameIDs.
                    if ((m_oGroupNestingTree != null) && m_oGroupNestingTree.HasChildren)
                    {
                        pDict[KEY_GROUP_NESTING] = m_oGroupNestingTree.ToPDFArray();
                        pDict[KEY_TEMP_GROUP_NESTING] = pDict[KEY_GROUP_NESTING];
                    }

                    // Every grouped markup tags itself with its current NameID so that NameID can
                    // be found and replaced inside the copied nesting array.
                    if (this.IsGrouped && (pDict[KEY_TEMP_GROUP_NAMEID] == null))
                    {
                        pDict[KEY_TEMP_GROUP_NAMEID] = new PDFName(m_sNameID);
                    }

                    // Attachments travel with a cut, but not with a plain copy.
                    if (pGetDataFlgs.HasFlag(GetDataFlgs.ForCut))
                    {
                        GetGlobalDataItem(pDict, KEY_ATTACHMENTS, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
                    }
                }
            }
            else
            {
                // Comparison branch: the measure is compared by its display ratio and attachments
                // by one checksum each, so two markups with the same scale and the same file
                // contents give equal data.
                if (m_oMeasure != null)
                {
                    pDict["MeasureScaleRatio"] = new PDFTextString(m_oMeasure.DisplayRatio).Encode();
                }
                if (m_oAttachments.Count > 0)
                {
                    var attachmentChecksums = new PDFArray();
                    foreach (var file in m_oAttachments)
                    {
                        var hash = file.ComputeChecksum();
                        attachmentChecksums.Add(new PDFString(hash, PDFStringEncodeEnum.NONE));
                    }
                    pDict["AttachmentChecksums"] = attachmentChecksums;
                }
            }

            // Depth and its unit exist only on types that report SupportsDepth.
            if (SupportsDepth)
            {
                GetDataItem(pDict, KEY_DEPTH);
                GetDataItem(pDict, KEY_DEPTHUNIT);
            }

            // The column dictionary only matters for measures while the angle-bracket column
            // syntax preference is on.
            if (IsMeasure && APreferences.Keg.EnableAngleBracketColumnNameSyntax)
            {
                GetDataItem(pDict, KEY_COLUMN_DICTIONARY);
            }

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Applies data produced by GetData onto this markup's dictionary. The fields are filled
        /// later, when the dictionary is parsed. Keys absent from pDict are handled by the
        /// SetDataItem helpers; attachments and ExData are removed explicitly.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDatItemPassive(pDict, KEY_T);
            SetDatItemPassive(pDict, KEY_REMOTE_ID);
            SetDataItem(pDict, KEY_ACTION);
            SetDatItemPassive(pDict, KEY_CREATIONDATE);

            SetDataItem(pDict, KEY_CA);
            SetDataItem(pDict, KEY_RC);
            SetDataItem(pDict, KEY_SUBJ);
            SetDataItem(pDict, KEY_ROTATION);
            SetDataItem(pDict, KEY_GROUP_ROTATION);
            SetDataItem(pDict, KEY_CR);
            SetDataItem(pDict, KEY_LABEL);
            // When SetGlobalDataItem reports false for attachments, this markup's Attachments
            // entry is removed rather than kept.
            if (SetGlobalDataItem(pDict, KEY_ATTACHMENTS) == false)
            {
                m_oDict.Remove(KEY_ATTACHMENTS);
            }

            SetGlobalDataItem(pDict, KEY_MEASURE);
            // TempLabel from GetData goes straight into the label field, decoded as a text string.
            var tempLabel = pDict[KEY_TEMP_LABEL] as PDFString;
            if (tempLabel != null)
            {
                m_sLabel = new PDFTextString(tempLabel).Value;
            }

            // TEMP_ keys are applied before the real RT, IRT and GroupNesting, so a pasted markup
            // carries both until the temporary structure is resolved.
            SetDataItem(pDict, KEY_TEMP_RT);
            SetDataItem(pDict, KEY_TEMP_IRT);
            SetDataItem(pDict, KEY_TEMP_NAMEID);
            SetDataItem(pDict, KEY_TEMP_GROUP_NESTING);
            SetDataItem(pDict, KEY_TEMP_GROUP_NAMEID);

            SetDataItem(pDict, KEY_RT);
            SetDataItem(pDict, KEY_IRT);
            SetDataItem(pDict, KEY_GROUP_NESTING);

            // ExData is stored only when it is a dictionary that
            // Markup3DExternalData.SetDataTransform accepts, and Build3DMarkupExData then creates
            // the binding if none exists. Every other case deletes ExData, so the markup does not
            // keep an old 3D binding.
            if (pDict.ContainsKey(KEY_EXDATA))
            {
                var ex = pDict[KEY_EXDATA] as PDFDictionary;
                if (ex != null)
                {
                    var transform = Markup3DExternalData.SetDataTransform(this, ex);
                    if (transform != null)
                    {
                        m_oDict[KEY_EXDATA] = transform;
                        Build3DMarkupExData();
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

            // These two conditions mirror GetData, so the same keys that were written are the ones
            // read back.
            if (SupportsDepth)
            {
                SetDataItem(pDict, KEY_DEPTH);
                SetDataItem(pDict, KEY_DEPTHUNIT);
            }

            if (IsMeasure && APreferences.Keg.EnableAngleBracketColumnNameSyntax)
            {
                SetDataItem(pDict, KEY_COLUMN_DICTIONARY);
            }
            base.SetData(pDict);
        }

        #endregion

        /// <summary>
        /// True whenever a remote user ID is stored, whatever its value.
        /// </summary>
        public bool IsRemote
        {
            get
            {
                return m_oDict.ContainsKey(KEY_REMOTE_ID);
            }
        }

        /// <summary>
        /// The getter returns the field itself. Assigning null is ignored, so the measure cannot be
        /// cleared through this property; ParseData and RebuildData work on the field directly.
        /// </summary>
        public Measure Measure
        {
            get
            {
                return m_oMeasure;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                // A measure from another document is deep-copied into a new Measure owned by this
                // document via LoadFromExisting.
                if (value.Document != m_oDoc)
                {
                    m_oMeasure = new Measure(m_oDoc);
                    m_oMeasure.LoadFromExisting(value);
                }
                else
                {
                    // A measure from the same document is wrapped around the same dictionary, so
                    // the two Measure objects share one PDF dictionary. CheckMeasureShared and
                    // MeasureForceClone deal with that sharing.
                    m_oMeasure = new Measure(m_oDoc, value.Dict);
                }
            }
        }

        /// <summary>
        /// Looks up by the exact Type key, so a component attached as a subclass is not found when
        /// T is its base type. Returns null when no component dictionary exists yet.
        /// </summary>
        public T GetComponent<T>() where T : class, IAnnotationMarkupComponent
        {
            if (m_oComponents == null)
            {
                return default(T);
            }

            IAnnotationMarkupComponent comp;
            return m_oComponents.TryGetValue(typeof(T), out comp) ? comp as T : default(T);
        }

        public void AttachComponent(IAnnotationMarkupComponent pComponent)
        {
            if (m_oComponents == null)
            {
                m_oComponents = new Dictionary<Type, IAnnotationMarkupComponent>();
            }

            // Keyed by the runtime type, so only one component per concrete type is allowed; a
            // second one of the same type throws.
            var compType = pComponent.GetType();
            if (m_oComponents.ContainsKey(compType))
            {
                throw new Exception("Component already attached");
            }

            m_oComponents.Add(compType, pComponent);
        }

        #region SA Specific Functions
        public virtual bool SupportsDepth
        {
            get
            {
                return false;
            }
        }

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

        public virtual bool SupportsRiseDrop
        {
            get
            {
                return false;
            }
        }

        public virtual float RiseDrop
        {
            get
            {
                return 0;
            }
            set
            { }
        }

        public virtual bool SupportsSlope
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Defaults to valid with nothing to clean up; subclasses override both members.
        /// </summary>
        internal virtual bool Validate()
        {
            return true;
        }

        internal virtual void ValidateCleanup()
        { }

        public virtual SlopeTypeEnum SlopeType
        {
            get
            {
                return SlopeTypeEnum.Pitch;
            }
            set
            { }
        }

        public virtual float Slope
        {
            get
            {
                return 0;
            }
            set
            { }
        }

        public virtual float PitchRun
        {
            get
            {
                return 0;
            }
            set
            { }
        }

        /// <summary>
        /// Raw bit mask of MeasurementTypesEnu; ShowLabel and the Format/Append helpers test single
        /// bits of it.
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
        #endregion //SA Specific Functions

        public virtual void UpdateMouseText(BBPointF pPdfPoint)
        { }

        public virtual float GetWidthOrHeightScaled(bool pIsWidth)
        {
            return 0;
        }

        public virtual BBPointF[] GetActiveCutoutPath(int pSelectedCutoutIndex)
        {
            return null;
        }

        /// <summary>
        /// Writes the field directly instead of going through the Contents setter, which would
        /// clear the rich text body when the value is empty.
        /// </summary>
        public void UpdateContentsFromRichText(string pContents)
        {
            m_sContents = pContents;
        }

        /// <summary>
        /// Splits a label off the front of measure contents. It only acts on measures that have a
        /// measure or are count measures. Unless pForceParse is set, a label must already exist.
        /// The contents must have more non-empty lines than ExpectedNumberOfContentsLines, and then
        /// the first line becomes the label and the remainder the contents.
        /// </summary>
        private bool TryExtractLabelFromContents(string pContents, bool pForceParse = false)
        {
            if (IsMeasure && (m_oMeasure != null || this is AnnotationMeasureCount))
            {
                if (!string.IsNullOrEmpty(pContents))
                {
                    // Lines are split on carriage returns with empty entries dropped, so "A\r\rB"
                    // counts as two lines.
                    string[] lines = pContents.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    if (pForceParse || !string.IsNullOrEmpty(m_sLabel))
                    {
                        // Example with one expected line: "Room A\r12 sq ft" splits into two
                        // lines, which is more than one, so the label becomes "Room A" and the
                        // contents "12 sq ft". A single-line contents is left untouched.
                        if (lines.Length > ExpectedNumberOfContentsLines)
                        {
                            m_sLabel = lines[0];
                            // The +1 skips the carriage return that follows the first line; this
                            // assumes the first line is at the very start of the contents, with no
                            // leading '\r'.
                            m_sContents = pContents.Substring(m_sLabel.Length + 1);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Never returns null: an unset label reads as an empty string.
        /// </summary>
        public virtual string Label
        {
            get
            {
                return m_sLabel == null ? "" : m_sLabel;
            }

            set
            {
                m_sLabel = value;
            }
        }

        /// <summary>
        /// With the Label bit set, the label is built through AppendLabel, which expands
        /// &lt;&lt;column&gt;&gt; references. That returns an empty string for types that are not
        /// measures. Without the bit, the raw Label is returned.
        /// </summary>
        public string GetEvaluatedLabel()
        {
            if ((MeasurementTypes & (uint)MeasurementTypesEnu.Label) != 0)
            {
                var evaluated = new StringBuilder();
                AppendLabel(evaluated);
                return evaluated.ToString();
            }
            else
            {
                return Label;
            }
        }

        /// <summary>
        /// Types that support the Label property keep their contents generated, so the contents
        /// cannot be edited on those types.
        /// </summary>
        public virtual bool CanEditContents
        {
            get
            {
                return !(SupportedProperties.HasFlag(AnnotationPropertyEnu.Label));
            }
        }

        /// <summary>
        /// A markup bound to a 3D view is hidden whenever that view is not the current one, in
        /// addition to the base hiding rules.
        /// </summary>
        public override bool Hidden
        {
            get
            {
                return (m_oMarkup3DExternalData != null && !m_oMarkup3DExternalData.InView()) || base.Hidden;
            }
        }

        /// <summary>
        /// A markup needs global resources when it carries a measure.
        /// </summary>
        public override bool GlobalResNeededForDefault => m_oMeasure != null;

        // Clones the measure object for each markup when saving, so that a shared measure that was
        // cloned elsewhere is still written out correctly.
        internal void MeasureForceClone()
        {
            if (m_oMeasure == null)
            {
                return;
            }

            // The clone is built from the current measure's data, so this markup stops sharing the
            // original dictionary.
            Measure clone = new Measure(m_oDoc);
            clone.LoadFromExisting(m_oMeasure);
            m_oMeasure = clone;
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
        }

        public virtual void InsertEmptySegmentTextOffset(int pIndex)
        {
        }

        /// <summary>
        /// Takes on the measure of the viewport under pPoint. It keeps the markup's own distance,
        /// area and volume units so custom column values keep their meaning. Nothing changes when
        /// no viewport measure exists at that point.
        /// </summary>
        protected void UpdateViewportMeasure(BBPointF pPoint, bool forceUpdate = false)
        {
            Measure embedMeasure = m_oPage.FindEmbeddedMeasure(pPoint);
            if (embedMeasure != null)
            {
                // A markup without a measure simply adopts the viewport's measure.
                if (Measure == null)
                {
                    Measure = new Measure(m_oDoc, embedMeasure);
                    return;
                }

                // The update runs when the measure is the same PDF object as the viewport's, or
                // when it differs from it in more than units.
                if (Measure.ComparePDFObject(embedMeasure) || !Measure.EqualsExceptForUnits(embedMeasure))
                {
                    //We want to keep the custom column values, so we save off the measure's units and update the measure
                    //to the styles and such from the viewport measure, keeping the units the same.
                    var priorMeasureDistanceUnit = Measure.GetCulturallyInvariantDistanceUnit();
                    var priorAreaUnit = Measure.AreaMeasureUnit;
                    var priorVolumeUnit = Measure.VolumeMeasureUnit;
                    // A shared measure is replaced by a new object so other viewports and markups
                    // keep theirs. An unshared one is overwritten in place, with a new Measure as
                    // fallback when CopyData fails.
                    if (CheckMeasureShared())
                    {
                        Measure = new Measure(m_oDoc, embedMeasure);
                    }
                    else
                    {
                        if (!Measure.CopyData(m_oDoc, embedMeasure))
                        {
                            Measure = new Measure(m_oDoc, embedMeasure);
                        }
                    }

                    // The previous units are matched against the known target, area and volume
                    // unit lists and applied on top of the viewport's definitions.
                    MeasureDefinitionBundle bundle = MeasureParser.MeasureDefinitionsFromMeasure(Measure);
                    Measure.PopulateMeasure(Measure, bundle.XMeasureDefinition, bundle.YMeasureDefinition,
                        MeasureUnitHelper.FindMatchingUnit(priorMeasureDistanceUnit, MeasureUnitHelper.TargetMeasureUnits),
                        MeasureUnitHelper.FindMatchingUnit(priorAreaUnit, MeasureUnitHelper.AreaMeasureUnits),
                        MeasureUnitHelper.FindMatchingUnit(priorVolumeUnit, MeasureUnitHelper.VolumeMeasureUnits));
                }
            }
        }

        /// <summary>
        /// True when another viewport or markup anywhere in the document refers to the same measure
        /// object. The search covers every page's whole-page viewport, its viewports and all other
        /// markups.
        /// </summary>
        private bool CheckMeasureShared()
        {
            if (Measure == null)
            {
                return false;
            }
            // A measure whose dictionary has no Key is treated as never shared.
            if (Measure.Dict == null || Measure.Dict.Key == null)
            {
                return false;
            }
            foreach (Page page in this.m_oDoc.Pages)
            {
                if (CheckMeasureSharedOnPage(page, Measure))
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckMeasureSharedOnPage(Page pPage, Measure pMeasure)
        {
            if (pPage.ViewPortWholePage?.Measure?.ComparePDFObject(pMeasure) == true)
            {
                return true;
            }
            if (pPage.ViewPorts != null)
            {
                foreach (ViewPort viewPort in pPage.ViewPorts)
                {
                    if (viewPort?.Measure?.ComparePDFObject(pMeasure) == true)
                    {
                        return true;
                    }
                }
            }
            if (pPage.Annotations != null)
            {
                foreach (AnnotationMarkup markup in pPage.Annotations.OfType<AnnotationMarkup>())
                {
                    // This markup is skipped, because its own measure always matches itself.
                    if (markup != this)
                    {
                        if (markup.Measure?.ComparePDFObject(pMeasure) == true)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //A markup that has a context object can have its data edited
        public override bool AllowSimpleSelection
        {
            get
            {
                return true;
            }
        }

        #region General

        //Title or Author for annotations
        public string Title
        {
            get => m_sTitle;
            set => m_sTitle = value;
        }

        /// <summary>
        /// Only a remote markup can be reassigned; a local one reports false.
        /// </summary>
        public bool Reassigned
        {
            get
            {
                IRemoteDocumentMarkup irdm = this.RemoteMarkup;
                if (irdm == null)
                    return false;
                return irdm.Reassigned;
            }
        }

        /// <summary>
        /// For a reassigned remote markup, the localized "X now editable by Y" text is built from
        /// Title and the new owner's name. Otherwise the plain title is returned.
        /// </summary>
        public string Author
        {
            get
            {
                IRemoteDocumentMarkup irdm = this.RemoteMarkup;
                if (irdm == null || irdm.Reassigned == false)
                    return Title;
                return string.Format(CoreLoc.Translated.StrXNowEditableByY, Title, irdm.NewOwnerName);
            }
        }

        //Opacity
        public virtual float Opacity
        {
            get => m_fOpacity;
            set => m_fOpacity = value;
        }

        /// <summary>
        /// A stored MeasurementTypes number wins. Without one, a measure with CaptionEx gets every
        /// MeasurementTypesEnu bit, a measure without it gets the Label bit added to its existing
        /// bits, and any other markup gets 0.
        /// </summary>
        public virtual void UpdateMeasurementTypes(bool pCaptionEx)
        {
            PDFObject pdf = m_oDict[KEY_MEASUREMENT_TYPES];
            if (pdf != null)
            {
                // The stored entry may be a reference, so it is resolved through the document
                // before being read as an integer.
                m_iMeasurementTypes = (uint)(m_oDoc.GetXRefItem(pdf) as PDFNumber).ValueInt;
            }
            else
            {
                //If we are a MeasureArea and CaptionEx is enabled, all measurements should show by default
                if (IsMeasure && pCaptionEx)
                {
                    // Every enum value is OR'ed in, so with CaptionEx all measurements and the
                    // label are shown.
                    foreach (int value in Enum.GetValues(typeof(MeasurementTypesEnu)))
                    {
                        m_iMeasurementTypes = (uint)((uint)m_iMeasurementTypes | (uint)value);
                    }
                }
                else
                {
                    if (IsMeasure)
                    {
                        m_iMeasurementTypes = (uint)((uint)m_iMeasurementTypes | (uint)MeasurementTypesEnu.Label);
                    }
                    else
                    {
                        m_iMeasurementTypes = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Each measurement becomes one caption line. Example: with "L = 3 ft" already in the
        /// builder, tag "W" and value "2 ft" give "L = 3 ft\rW = 2 ft". An empty tag appends the
        /// value alone.
        /// </summary>
        protected void AppendMeasurement(StringBuilder pStringBuilder, string pMeasurementTag, string pFormattedValue)
        {
            if (pStringBuilder.Length != 0)
            {
                pStringBuilder.Append('\r');
            }

            if (!String.IsNullOrEmpty(pMeasurementTag))
            {
                pStringBuilder.Append(pMeasurementTag + " = ");
            }
            pStringBuilder.Append(pFormattedValue);
        }

        /// <summary>
        /// Adds width and height lines to the caption. It returns before computing anything when
        /// neither CaptionEx nor the Width or Height bit asks for them. A value is appended only
        /// when it is positive, and m_oMeasure must be set whenever one is appended.
        /// </summary>
        protected void FormatWidthHeight(List<PolyPointItem> pPoints, bool pCaptionEx, StringBuilder pStringBuilder)
        {
            if (!pCaptionEx && (MeasurementTypes & (uint)MeasurementTypesEnu.Width) == 0
                && (MeasurementTypes & (uint)MeasurementTypesEnu.Height) == 0)
            {
                return; // Don't calculate if it is not going to be used.
            }
            float fScaledWidth = GetWidthOrHeightScaled(true);
            float fScaledHeight = GetWidthOrHeightScaled(false);

            // A zero or negative width or height, such as the base class's 0, produces no line
            // even when the bit is set.
            if (fScaledWidth > 0)
            {
                if (pCaptionEx || (MeasurementTypes & (uint)MeasurementTypesEnu.Width) != 0)
                {
                    AppendMeasurement(pStringBuilder, CoreLoc.Regional.StrWidthFirstLetter,
                        m_oMeasure.FormatDistanceScaled(fScaledWidth));
                }
            }

            if (fScaledHeight > 0)
            {
                if (pCaptionEx || (MeasurementTypes & (uint)MeasurementTypesEnu.Height) != 0)
                {
                    AppendMeasurement(pStringBuilder, CoreLoc.Regional.StrHeightFirstLetter,
                        m_oMeasure.FormatDistanceScaled(fScaledHeight));
                }
            }
        }

        /// <summary>
        /// Counts the set MeasurementTypesEnu values other than Label. For example, with Label,
        /// Width and Height set the result is 2.
        /// </summary>
        protected int NumberOfMeasurementTypes()
        {
            int nCount = 0;
            foreach (int value in Enum.GetValues(typeof(MeasurementTypesEnu)))
            {
                if (value != (int)MeasurementTypesEnu.Label && ((int)m_iMeasurementTypes & value) != 0)
                {
                    ++nCount;
                }
            }

            return nCount;
        }

        /// <summary>
        /// Number of measurement lines expected in the contents. A depth of 0 takes one off when
        /// depth would otherwise be counted, because of CaptionEx or the Depth bit. For example,
        /// Width, Height and Depth with depth 0 give 3 - 1 = 2.
        /// </summary>
        protected int ExpectedNumberOfMeasurementContentsLines(bool pCaptionEx)
        {
            int nExpected = NumberOfMeasurementTypes();

            if (nExpected == 0)
            {
                return 0;
            }

            if (m_fDepth == 0)
            {
                if (pCaptionEx || (MeasurementTypes & (uint)MeasurementTypesEnu.Depth) != 0)
                {
                    --nExpected;
                }
            }

            return nExpected;
        }

        #endregion

        #region BSI Additions

        /// <summary>
        /// Clearing an existing action goes through DropAction, which lets the action handle the
        /// drop before the field is nulled. Every other assignment just stores the value.
        /// </summary>
        public BSIActionItem Action
        {
            get => m_oAction;
            set
            {
                // Only a change from an action to null is routed this way; setting null when there
                // is no action stores null directly.
                if ((m_oAction != null) && (value == null))
                {
                    DropAction(false);
                }
                else
                {
                    m_oAction = value;
                }
            }
        }

        /// <summary>
        /// A markup's sequence is taken from the first free-text group child that has one; other
        /// markups have none.
        /// </summary>
        public virtual BSISequenceItem Sequence
        {
            get
            {
                if (m_oGroupies.Count > 0)
                {
                    foreach (var ann in m_oGroupies)
                    {
                        if ((ann is AnnotationFreeText ft) && (ft.Sequence != null))
                        {
                            return ft.Sequence;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the same child as Sequence, so both values always describe the same free-text
        /// annotation; -1 when there is none.
        /// </summary>
        public virtual int SequenceIndex
        {
            get
            {
                if (m_oGroupies.Count > 0)
                {
                    foreach (var ann in m_oGroupies)
                    {
                        if ((ann is AnnotationFreeText ft) && (ft.Sequence != null))
                        {
                            return ft.SequenceIndex;
                        }
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// True when the markup has an action or a sequence.
        /// </summary>
        public virtual bool HasToolchestFeature
        {
            get
            {
                if (Action != null)
                {
                    return true;
                }

                if (Sequence != null)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Text Comments and Notes

        public PDFRichText RichText => m_oRichText;
        /// <summary>
        /// Markups without a creation date report DateTime.MinValue.
        /// </summary>
        public DateTime CreationDate => (m_oCreationDate == null) ? DateTime.MinValue : m_oCreationDate.DateTime;
        /// <summary>
        /// Same fallback as CreationDate, wrapped as a PDFDate so callers always receive an object.
        /// </summary>
        internal PDFDate PDFCreationDate => (m_oCreationDate == null) ? new PDFDate(DateTime.MinValue) : m_oCreationDate;

        /// <summary>
        /// Raw rich-text XML as stored under RC, decoded as a text string. Null when RC is missing
        /// or is not a string.
        /// </summary>
        public virtual string RichTextRaw
        {
            get
            {
                var pdf = m_oDict[KEY_RC] as PDFString;
                return (pdf == null) ? null : new PDFTextString(pdf).Value;
            }
            set
            {
                // The setter writes RC and re-parses the value into m_oRichText, so the dictionary
                // and the parsed object stay in agreement.
                PDFTextString temp = new PDFTextString(value);
                PDFString pdfVal = temp.Encode();
                m_oDict[KEY_RC] = pdfVal;
                m_oRichText = new PDFRichText(this, value, RichTextDefaultStyle, RichTextEmbedFonts);
            }
        }

        protected virtual void MigrateToRichText(PDFRichText pRichText)
        { }

        protected virtual string RichTextDefaultStyle => null;

        protected virtual bool RichTextEmbedFonts => false;

        public virtual string Subject
        {
            get => m_sSubject;
            set => m_sSubject = value;
        }

        public string RT
        {
            get => m_sRT;
            internal set => m_sRT = value;
        }

        public virtual string MeasureUnit
        {
            get
            {
                //Used for Count property.   We need to make sure we have something in the Measure field so that the
                //Summary tab will display it
                if (Measure != null)
                {
                    return Measure.GetCulturallyInvariantDistanceUnit();
                }
                
                return "Count";
            }
        }

        public string FormattedMeasureUnit
        {
            get
            {
                return Mirilix.Types.Core.Measurements.MeasureUnit.FormatMeasureUnit(MeasureUnit);
            }
        }

        #region Utility

        //Returns true if this is a reply markup, or false if not
        public static bool IsReplyMarkup(AnnotationMarkup markup)
        {
            // Group children also have InReplyTo set, so they are excluded; only true replies
            // count.
            if ((markup != null) && (markup.InReplyTo != null) && !markup.IsGrouped)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Grab a hash of the primary and children annotations
        public static HashSet<AnnotationMarkup> GetGroupHash(AnnotationMarkup pAnnMarkup)
        {
            // Returns the group parent together with all its children, wherever in the group the
            // given markup sits. Returns null when the markup is not grouped.
            if (!pAnnMarkup.IsGrouped)
            {
                return null;
            }
            AnnotationMarkup pGroupPrimary = pAnnMarkup;
            // From a child, the lookup moves up to its parent, because only the parent holds the
            // child list.
            if (pGroupPrimary.IsGroupedChild)
            {
                pGroupPrimary = pGroupPrimary.GroupParent as AnnotationMarkup;
            }
            HashSet<AnnotationMarkup> pGroup = new HashSet<AnnotationMarkup>();

            pGroup.Add(pGroupPrimary);
            foreach (AnnotationMarkup pChild in pGroupPrimary.m_oGroupies)
            {
                pGroup.Add(pChild);
            }

            return pGroup;
        }

        #endregion
        #endregion

        #region Angle/Orientation

        //Popup annotation for Notes/Comments
        public AnnotationPopup Popup
        {
            get => m_oPopup;
            set => m_oPopup = value;
        }

        //Sets the tooltip text to the comment in the case of being the child of an annotation
        public override string ToolTipText
        {
            // A grouped child with a parent shows the parent's contents as its tooltip.
            get
            {
                if (this.IsGroupedChild && m_oInReplyTo != null)
                {
                    return m_oInReplyTo.Contents;
                }
                return base.ToolTipText;
            }
        }

        /// <summary>
        /// The rotation the user sees and edits: a group parent maps to GroupRotation, whose setter
        /// turns every member, and any other markup maps to its own Rotation.
        /// </summary>
        public float DisplayRotation
        {
            get
            {
                if (IsGroupedParent)
                {
                    return GroupRotation;
                }
                else
                {
                    return Rotation;
                }
            }
            set
            {
                if (IsGroupedParent)
                {
                    GroupRotation = value;
                }
                else
                {
                    Rotation = value;
                }
            }
        }

        internal virtual bool SupportGroupRotation => true;
        protected virtual bool SupportRotation => true;
        /// <summary>
        /// By default the markup rotates about the center of its Rect.
        /// </summary>
        public virtual BBPointF RotationPoint => GraphicUtil.FindCenter(Rect);
        public virtual bool SupportCaptionOffset => false;

        public virtual BBPointF CaptionOffset
        {
            get
            {
                return BBPointF.Empty;
            }
            set
            { }
        }

        public virtual List<BBPointF> SegmentTextOffsets
        {
            get
            {
                return new List<BBPointF>();
            }
            set
            { }
        }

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

        /// <summary>
        /// Resolution order: an explicitly set caption rotation, then a snapped rotation from
        /// TryGetSnappedCaptionRotation, then the markup's Rotation.
        /// </summary>
        public float ResolvedCaptionRotation
        {
            get
            {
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

        //Get the point that a crooked caption should rotate around -- currently this is for rotation control points
        public virtual BBPointF CaptionRotationHandlePoint
        {
            // Places the caption rotation handle half the rendered text size away from
            // CaptionRotationPoint, then turns it by the resolved caption rotation about that
            // point. Without rich text the handle stays on the rotation point before the turn.
            get
            {
                BBPointF rotationCenter = CaptionRotationPoint;
                BBPointF target = rotationCenter;
                if (m_oRichText != null)
                {
                    // The clip box spans the float range, so GetPreferredSize measures the text
                    // without limits. Wrapping happens only at line returns.
                    var clipBox = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                    var renderer = new DeviceRTRenderer(m_oRichText, clipBox, ARTRenderer.DisplayModeEnu.LeaderLine, ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                    var size = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                    // The offset direction follows page rotation. Example: with text 40 high on an
                    // unrotated page, the handle sits 20 above the center in Y. Page rotations
                    // other than 0, 90, 180 and 270 leave it at the center.
                    switch (Page.Rotate)
                    {
                        case 0:
                            target.Y += size.Height / 2;
                            break;
                        case 90:
                            target.X -= size.Width / 2;
                            break;
                        case 180:
                            target.Y -= size.Height / 2;
                            break;
                        case 270:
                            target.X += size.Width / 2;
                            break;
                    }
                }

                var matrix = BBMatrix.Identity;
                // RotateAt with the negated angle, the same sign convention used for markup and
                // group rotation elsewhere in this class.
                matrix.RotateAt(-ResolvedCaptionRotation, rotationCenter);
                var points = new BBPointF[] { target };
                matrix.TransformPoints(points);

                target = points[0];

                return target;
            }
        }

        /// <summary>
        /// If the markup is not currently rotated, attempt to find a caption rotation that aligns the captions properly next to the parent markup.
        /// </summary>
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

        /// <summary>
        /// Setting this moves and turns every group member through ProcessGroupRotation.
        /// SetGroupRotationLight only records the angle.
        /// </summary>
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

        /// <summary>
        /// Stores the angle without moving any member. DeleteItemFromGroup uses it to carry a
        /// rotation over to a new primary.
        /// </summary>
        internal void SetGroupRotationLight(float pValue)
        {
            m_fGroupRotation = pValue;
        }

        public BBPointF GroupCenter => m_pGroupCenter;

        #endregion

        #region Control Points

        /// <summary>
        /// The parent drops its cached normalized group box. A child forwards the call to its
        /// parent, so a change to any member invalidates the group box.
        /// </summary>
        internal override void ClearCache()
        {
            if (IsGroupedParent)
            {
                _CachedGroupControlPointBBoxNormalized = BBRectangleF.Empty;
            }
            else if (IsGroupedChild)
            {
                this.GroupParent?.ClearCache();
            }
        }

        /// <summary>
        /// Returns the group's bounding box measured with the group rotation undone. Only group
        /// parents get one, and the result is cached until ClearCache. Each member contributes its
        /// ordinary control points, leaving out group and rotation points, or its Rect location
        /// when it has none. Any exception yields an empty box, which is not cached.
        /// </summary>
        public override BBRectangleF FindGroupControlPointBBoxNormalized()
        {
            try
            {
                if (!IsGroupedParent)
                {
                    return BBRectangleF.Empty;
                }

                // An empty box doubles as "not cached", so a group whose box is empty is
                // recomputed on every call.
                if (!_CachedGroupControlPointBBoxNormalized.IsEmpty)
                {
                    return _CachedGroupControlPointBBoxNormalized;
                }

                List<BBPointF> points = new List<BBPointF>();
                IReadOnlyList<ControlPoint> controlPoints = ControlPoints;
                if (controlPoints != null && controlPoints.Count > 0)
                {
                    // Group corner points and rotation handles are left out, so the box covers the
                    // members themselves rather than the previous group frame.
                    foreach (ControlPoint cp in controlPoints.Where(c => !c.Group && c.BallType != ControlPoint.TypeEnum.Rotation))
                    {
                        points.Add(cp.PointF);
                    }
                }
                else
                {
                    points.Add(Rect.Location);
                }

                foreach (Annotation pChild in m_oGroupies)
                {
                    controlPoints = pChild.ControlPoints;
                    if (controlPoints != null && controlPoints.Count > 0)
                    {
                        foreach (ControlPoint cp in controlPoints.Where(c => !c.Group && c.BallType != ControlPoint.TypeEnum.Rotation))
                        {
                            points.Add(cp.PointF);
                        }
                    }
                    else
                    {
                        points.Add(pChild.Rect.Location);
                    }
                }

                // RotateAt(-fNormalizeRotation) equals RotateAt(groupRotation % 360). That is the
                // inverse of the RotateAt(-groupRotation) FindGroupControlPointLocations uses to
                // place the corners, so the points end up in the unrotated frame.
                float fNormalizeRotation = -(m_fGroupRotation % 360f);
                BBPointF[] pointArray = points.ToArray();
                if (fNormalizeRotation != 0f)
                {
                    BBMatrix matrix = BBMatrix.Identity;
                    matrix.RotateAt(-fNormalizeRotation, m_pGroupCenter);
                    GraphicUtil.TransformPoints(matrix, pointArray);
                }

                // The cache is only written after a successful computation.
                _CachedGroupControlPointBBoxNormalized = GraphicUtil.FindBoundingBoxPoints(pointArray);
                return _CachedGroupControlPointBBoxNormalized;
            }
            catch
            {
                // Failures return an empty box, which callers such as
                // FindGroupControlPointLocations turn into collapsed corners.
                return BBRectangleF.Empty;
            }
        }

        /// <summary>
        /// Axis-aligned box around the first four group control points; ControlPointsGroup must
        /// already be defined with at least four entries.
        /// </summary>
        public BBRectangleF FindBoundingBoxGroupControlPoints()
        {
            ControlPointData cpd = this.ControlPointData;
            return GraphicUtil.FindBoundingBoxPoints(new BBPointF[]
            {
                cpd.ControlPointsGroup[0].PointF,
                cpd.ControlPointsGroup[1].PointF,
                cpd.ControlPointsGroup[2].PointF,
                cpd.ControlPointsGroup[3].PointF
            });
        }

        /// <summary>
        /// Turns the four corners of the normalized group box back by the group rotation around the
        /// group center, so the group handles follow the rotated group.
        /// </summary>
        private BBPointF[] FindGroupControlPointLocations()
        {
            BBPointF[] points = PDFRectangle.RectangleFToPointFArray(FindGroupControlPointBBoxNormalized());
            BBMatrix matrix = BBMatrix.Identity;
            matrix.RotateAt(-m_fGroupRotation, m_pGroupCenter);
            GraphicUtil.TransformPoints(matrix, points);
            return points;
        }

        /// <summary>
        /// Turns every group member about the group center by the change in group rotation. Each
        /// member's Rect center is moved along the arc and its own Rotation grows by the same
        /// amount, so both the layout and each member's orientation turn. The list includes the
        /// parent, so the parent's Rotation changes too.
        /// </summary>
        private void ProcessGroupRotation(float pRotation)
        {
            // On a markup that is not a group parent, group rotation and center are cleared
            // instead.
            if (!IsGroupedParent)
            {
                m_fGroupRotation = 0;
                m_pGroupCenter = BBPointF.Empty;
                return;
            }

            // An unchanged angle does nothing. Example: going from 30 to 120 gives a delta of 90,
            // which is applied once to every member.
            float fDelta = pRotation - m_fGroupRotation;
            if (BBMath.IsZero(fDelta))
            {
                return;
            }

            m_fGroupRotation = pRotation;
            List<Annotation> pGroup = GetGroup();
            BBMatrix matrix = BBMatrix.Identity;
            // Members are placed with RotateAt(-delta), the sign convention used for every
            // rotation in this class.
            matrix.RotateAt(-fDelta, m_pGroupCenter);
            BBPointF[] center = new BBPointF[1];

            // The batch update covers the moves and the per-member control point redefinition. The
            // parent's group handles are rebuilt afterwards, once every member is in its new
            // place.
            BeginBatchUpdate();
            foreach (Annotation pAnn in pGroup)
            {
                if (pAnn is AnnotationMarkup pMarkup)
                {
                    BBRectangleF rect = pMarkup.Rect;
                    BBPointF oldCenter = GraphicUtil.FindCenter(rect);
                    center[0] = oldCenter;
                    GraphicUtil.TransformPoints(matrix, center);
                    float fDeltaX = center[0].X - oldCenter.X;
                    float fDeltaY = center[0].Y - oldCenter.Y;
                    // A member's own rotation goes up by the same delta. MoveTo then shifts its
                    // Rect by the displacement of its center.
                    pMarkup.Rotation = pMarkup.Rotation + fDelta;
                    pMarkup.MoveTo(new BBPointF(rect.X + fDeltaX, rect.Y + fDeltaY), true, false);
                    pMarkup.DefineControlPoints(pMarkup.ControlPointData);
                }
            }
            EndBatchUpdate();

            // Redefining the parent's control points rebuilds the group corner handles from the
            // moved members.
            DefineControlPoints(this.ControlPointData, true);
        }

        /// <summary>
        /// Returns the four corners of the appearance box under the given page rotation and scale,
        /// optionally inflated on every side, after passing them through the appearance matrix.
        /// </summary>
        public BBPointF[] GetBoundingPath(int pDocRotation, float pScale, float pBaseScale, float pInflateSize = 0f)
        {
            BBRectangleF rect = GetRect(m_rAPBBox, pDocRotation, pScale, pBaseScale);
            if (pInflateSize != 0f)
            {
                rect.Inflate(pInflateSize, pInflateSize);
            }

            BBPointF[] points = PDFRectangle.RectangleFToPointFArray(rect);
            ThroughTheAAMatrix(points);
            return points;
        }

        /// <summary>
        /// Returns the rotated outline of the whole group. The unrotated box of every member's
        /// bounding path is computed in the group frame, inflated, and turned back to the group
        /// rotation. Null for markups that are not group parents.
        /// </summary>
        public BBPointF[] GetGroupBoundingPath(int pDocRotation, float pScale, float pBaseScale, float pInflateSize = 0f)
        {
            if (!IsGroupedParent)
            {
                return null;
            }

            float fRotation = -m_fGroupRotation;
            int nIndex = 0;
            // Four corners per member. Example: a parent with 2 children gives (2 + 1) × 4 = 12
            // points.
            BBPointF[] points = new BBPointF[(m_oGroupies.Count + 1) * 4];

            BBPointF[] path = GetBoundingPath(pDocRotation, pScale, pBaseScale);
            for (int i = 0; i < 4; i++)
            {
                points[nIndex++] = path[i];
            }

            foreach (AnnotationMarkup pChild in m_oGroupies)
            {
                path = pChild.GetBoundingPath(pDocRotation, pScale, pBaseScale);
                for (int i = 0; i < 4; i++)
                {
                    points[nIndex++] = path[i];
                }
            }

            BBMatrix matrix = BBMatrix.Identity;
            // The member paths are turned into the group's unrotated frame before the box is
            // taken, so the box fits the group rather than the page axes. A rotation that is a
            // multiple of 360 skips both turns.
            if (fRotation % 360f != 0f)
            {
                matrix.RotateAt(-fRotation, m_pGroupCenter);
                GraphicUtil.TransformPoints(matrix, points);
            }

            // Only the final box is inflated; the member paths are taken as they are.
            BBRectangleF bbox = GraphicUtil.FindBoundingBoxPoints(points);
            if (pInflateSize != 0f)
            {
                bbox.Inflate(pInflateSize, pInflateSize);
            }

            BBPointF[] result = PDFRectangle.RectangleFToPointFArray(bbox);
            // The result is turned back with the opposite rotation, so the outline lines up with
            // the rotated group.
            if (fRotation % 360f != 0f)
            {
                matrix = BBMatrix.Identity;
                matrix.RotateAt(fRotation, m_pGroupCenter);
                GraphicUtil.TransformPoints(matrix, result);
            }

            return result;
        }

        public virtual void Mirror(MirrorModeEnum pMode)
        {
        }

        /// <summary>
        /// Mirrors every group member across the group's center line. The group is first turned
        /// back to rotation 0 so the axis can be taken from the corner handles, then its rotation
        /// is restored with the sign flipped. Markups that are not group parents are left alone.
        /// </summary>
        public void MirrorGroup(MirrorModeEnum pMode)
        {
            if (IsGroupedParent)
            {
                // Setting GroupRotation to 0 turns the members back, and ClearCache makes sure the
                // corners are recomputed for the unrotated group.
                float fRotation = GroupRotation;
                GroupRotation = 0;
                ClearCache();

                BBPointF[] corners = FindGroupControlPointLocations();
                BBPointF axisStart = BBPointF.Empty;
                BBPointF axisEnd = BBPointF.Empty;
                // Pages rotated by 0 or 180 use one pairing of corner midpoints per mode; pages
                // rotated by 90 or 270 swap the two pairings.
                bool bUpright = m_oPage.Rotate % 180 == 0;

                switch (pMode)
                {
                    case MirrorModeEnum.Horizontal:
                        if (bUpright)
                        {
                            axisStart = GraphicUtil.MidPoint(corners[3], corners[2]);
                            axisEnd = GraphicUtil.MidPoint(corners[0], corners[1]);
                        }
                        else
                        {
                            axisStart = GraphicUtil.MidPoint(corners[0], corners[3]);
                            axisEnd = GraphicUtil.MidPoint(corners[1], corners[2]);
                        }
                        break;
                    case MirrorModeEnum.Vertical:
                        if (bUpright)
                        {
                            axisStart = GraphicUtil.MidPoint(corners[0], corners[3]);
                            axisEnd = GraphicUtil.MidPoint(corners[1], corners[2]);
                        }
                        else
                        {
                            axisStart = GraphicUtil.MidPoint(corners[3], corners[2]);
                            axisEnd = GraphicUtil.MidPoint(corners[0], corners[1]);
                        }
                        break;
                }

                foreach (Annotation pAnn in GetGroup())
                {
                    if (pAnn is AnnotationMarkup pMarkup)
                    {
                        if (pMarkup is AnnotationLine pLine)
                        {
                            // A line's two end points are reflected across the axis, then written
                            // back swapped, so the reflected end point becomes the start.
                            BBPointF[] linePoints = new BBPointF[] { pLine.StartPoint, pLine.EndPoint };
                            GraphicUtil.Reflect(linePoints, axisStart, axisEnd);
                            pMarkup.Edit();
                            pLine.SetLinePoints(linePoints[1], linePoints[0], false);
                            pLine.Rebuild();
                        }
                        else
                        {
                            // Other markups first mirror their own shape, when they support it.
                            // They are then moved so the center of their transformed appearance
                            // box lands on its reflection.
                            if ((pMarkup.SupportedProperties & AnnotationPropertyEnu.Mirror) == AnnotationPropertyEnu.Mirror)
                            {
                                pMarkup.Mirror(pMode);
                            }

                            // The center comes from the appearance box passed through the
                            // appearance matrix, which is where the markup actually draws.
                            BBPointF[] box = PDFRectangle.RectangleFToPointFArray(pMarkup.m_rAPBBox);
                            pMarkup.ThroughTheAAMatrix(box);
                            BBPointF oldCenter = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(box));
                            BBPointF[] reflected = new BBPointF[] { oldCenter };
                            GraphicUtil.Reflect(reflected, axisStart, axisEnd);
                            float fDeltaX = reflected[0].X - oldCenter.X;
                            float fDeltaY = reflected[0].Y - oldCenter.Y;
                            BBPointF location = pAnn.Rect.Location;
                            pMarkup.MoveTo(new BBPointF(location.X + fDeltaX, location.Y + fDeltaY), true, false);
                        }
                    }
                }

                // Reflection reverses the direction of turning, so a group rotated by 30 ends up
                // at -30.
                GroupRotation = -fRotation;
            }
        }

        /// <summary>
        /// Scales the whole group about its control point box. The box keeps its X and Y while
        /// width and height are multiplied, and every member is fitted to the scaled box with its
        /// properties scaled as well.
        /// </summary>
        public void ScaleMarkup(float pScaleFactorX, float pScaleFactorY)
        {
            List<Annotation> pGroup = GetGroup();
            // The box comes from all group members' control points, so members keep their relative
            // positions after scaling.
            BBRectangleF bbox = Annotation.FindBoundingBoxControlPoints(pGroup);
            BBRectangleF scaledBox = new BBRectangleF(bbox.X, bbox.Y, bbox.Width * pScaleFactorX, bbox.Height * pScaleFactorY);
            BBPointF offset = ComputeScaleOffsetForPageRotation(pScaleFactorX, pScaleFactorY, bbox);
            foreach (Annotation pAnn in pGroup)
            {
                pAnn.MoveToBoundingBox(scaledBox, offset.X, offset.Y, pScaleFactorX, pScaleFactorY, true);
            }
        }

        /// <summary>
        /// On rotated pages the fixed corner of the box is not its X/Y origin, so the scaled box is
        /// shifted by the lost size. Example: a width of 100 scaled by 0.5 on a page rotated 90 or
        /// 180 gives an X offset of 100 × (1 - 0.5) = 50. Rotation 0 needs no offset.
        /// </summary>
        private BBPointF ComputeScaleOffsetForPageRotation(float pScaleFactorX, float pScaleFactorY, BBRectangleF pBoundingBox)
        {
            BBPointF offset = BBPointF.Empty;
            if (this.Page.Rotate == 90 || this.Page.Rotate == 180)
            {
                offset.X += pBoundingBox.Width * (1f - pScaleFactorX);
            }

            if (this.Page.Rotate == 180 || this.Page.Rotate == 270)
            {
                offset.Y += pBoundingBox.Height * (1f - pScaleFactorY);
            }

            return offset;
        }

        /// <summary>
        /// Measure captions store their fonts in the rich text, so those fonts are scaled too.
        /// </summary>
        public override void ApplyScaleFactor(float pScaleFactor)
        {
            base.ApplyScaleFactor(pScaleFactor);
            if (m_oRichText != null && IsMeasure)
            {
                m_oRichText.Body.ApplyScaleFactor(pScaleFactor);
            }
        }

        /// <summary>
        /// Dragging a group corner resizes the whole group, with the opposite corner held in place.
        /// The new group center is found by scaling the center's distance from the opposite corner
        /// in proportion to the drag. The new box is then worked out in the rotated frame, and
        /// every member is fitted from the old box to the new one. Drags that would collapse the
        /// box to zero width or height are ignored.
        /// </summary>
        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            if (pControlPoint != null && pControlPoint.Group && IsGroupedParent)
            {
                List<Annotation> pGroup = GetGroup();
                BBPointF opposite = this.ControlPointData.GetOppositeControlPointGroup(pControlPoint).PointF;
                BBPointF newPoint = pPoint;
                BBPointF oldPoint = pControlPoint.PointF;
                BBPointF center = m_pGroupCenter;

                // Example on X: opposite 0, center 50, old corner 100, new corner 200. The center
                // distance is -50 and the point distance -100, so the new distance is (0 - 200) ×
                // -50 / -100 = -100 and the new center X is 100. The center stays halfway between
                // the corners.
                float fCenterDistance = opposite.X - center.X;
                float fPointDistance = opposite.X - oldPoint.X;
                float fNewDistance = (opposite.X - newPoint.X) * fCenterDistance / fPointDistance;
                float fNewCenterX = opposite.X - fNewDistance;

                fCenterDistance = opposite.Y - center.Y;
                fPointDistance = opposite.Y - oldPoint.Y;
                fNewDistance = (opposite.Y - newPoint.Y) * fCenterDistance / fPointDistance;
                float fNewCenterY = opposite.Y - fNewDistance;

                BBPointF newCenter = new BBPointF(fNewCenterX, fNewCenterY);
                BBPointF[] corners = new BBPointF[] { opposite, newPoint };
                BBMatrix matrix = BBMatrix.Identity;
                // The two corners are turned into the unrotated frame around the new center,
                // squared into a full rectangle, and turned back.
                matrix.RotateAt(m_fGroupRotation, newCenter);
                GraphicUtil.TransformPoints(matrix, corners);

                corners = PDFRectangle.RectangleFToPointFArray(PDFRectangle.GetRectangle(corners[0], corners[1]));
                BBMatrix inverse = BBMatrix.Identity;
                inverse.RotateAt(-m_fGroupRotation, newCenter);
                GraphicUtil.TransformPoints(inverse, corners);

                BBRectangleF newBox = GraphicUtil.FindBoundingBoxPoints(corners);
                // A zero width or height would make the scale factors 0, so the drag is dropped
                // without changing anything.
                if (GraphicUtil.CompareFloat(newBox.Width, 0f) || GraphicUtil.CompareFloat(newBox.Height, 0f))
                {
                    return;
                }

                // Scale factors are relative to the current group handles. Example: an old width
                // of 100 and a new width of 150 give fScaleX = 1.5.
                BBRectangleF oldBox = FindBoundingBoxGroupControlPoints();
                float fOffsetX = newBox.X - oldBox.X;
                float fOffsetY = newBox.Y - oldBox.Y;
                float fScaleX = newBox.Width / oldBox.Width;
                float fScaleY = newBox.Height / oldBox.Height;
                m_pGroupCenter = newCenter;

                foreach (Annotation pAnn in pGroup)
                {
                    // Whether line widths and similar properties scale along with the geometry is
                    // left to the ScaleGroupProperties preference.
                    pAnn.MoveToBoundingBox(oldBox, fOffsetX, fOffsetY, fScaleX, fScaleY, APreferences.Keg.ScaleGroupProperties);
                }
            }
        }

        public override ControlPoint GetOppositeControlPoint(ControlPoint pCp)
        {
            if (pCp.Group)
            {
                return this.ControlPointData.GetOppositeControlPointGroup(pCp);
            }
            return base.GetOppositeControlPoint(pCp);
        }

        public override ControlPoint GetAdjacentControlPoint(ControlPoint pCp)
        {
            if (pCp.Group)
            {
                return this.ControlPointData.GetAdjacentControlPointGroup(pCp);
            }
            return base.GetAdjacentControlPoint(pCp);
        }

        /// <summary>
        /// For a group parent the default anchor is one of the group corners, picked by page
        /// rotation: index 2 for 0, 0 for 90, 1 for 180 and 3 for 270. It is null while the group
        /// corners are undefined.
        /// </summary>
        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                if (IsGroupedParent)
                {
                    ControlPointData cpd = this.ControlPointData;
                    if (cpd.ControlPointsGroup == null)
                    {
                        return null;
                    }

                    // The modulo lets a stored rotation of 360 or 450 pick the same corner as 0 or
                    // 90.
                    switch (m_oPage.Rotate % 360)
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
            if (IsGroupedParent)
            {
                ControlPointData cpd = this.ControlPointData;
                if (cpd.ControlPointsGroup == null)
                {
                    return null;
                }

                ControlPoint pNearest = ControlPointDefaultAnchor;
                float fNearestDistance = float.MaxValue;
                // The closest group corner by straight-line distance wins, and the first one wins
                // a tie. If no distance is below float.MaxValue, the default anchor is returned.
                foreach (ControlPoint cp in cpd.ControlPointsGroup)
                {
                    float fDistance = GraphicUtil.LineLength(pPoint, cp.PointF);
                    if (fDistance < fNearestDistance)
                    {
                        pNearest = cp;
                        fNearestDistance = fDistance;
                    }
                }
                return pNearest;
            }
            return base.GetNearestControlPoint(pPoint);
        }

        /// <summary>
        /// The base version stores an empty subject. CreateDefault calls it before anything else,
        /// so subclasses can supply their own default.
        /// </summary>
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

        /// <summary>
        /// Public entry point; it always resets the anchor.
        /// </summary>
        public void DefineControlPoints(ControlPointData pCPD)
        {
            DefineControlPoints(pCPD, true);
        }

        /// <summary>
        /// Builds the ordinary control points and the rotation handles, then the group corners.
        /// Group corners are only built when this is a group parent, not a count measure, and
        /// neither it nor any child is a text markup; otherwise they are reset. A group child whose
        /// parent is not batch updating also makes the parent rebuild its own control points, so
        /// the group frame follows the child.
        /// </summary>
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            base.DefineControlPoints(pCPD, pResetAnchor);
            DefineControlPointRotation(pCPD, false);

            // Every child's control points must be loaded before the group corners can be computed
            // from them. A batch update is opened here unless one is already running.
            if (IsGroupedParent && !(this is AnnotationMeasureCount))
            {
                bool bHasTextMarkup = IsTextMarkup;
                if (!bHasTextMarkup)
                {
                    bool bWasBatchUpdating = BatchUpdating;
                    if (!bWasBatchUpdating)
                    {
                        BeginBatchUpdate();
                    }

                    foreach (AnnotationMarkup pChild in m_oGroupies)
                    {
                        if (pChild.IsTextMarkup)
                        {
                            bHasTextMarkup = true;
                        }
                        pChild.EnsureControlPointsLoaded();
                    }

                    if (!bWasBatchUpdating)
                    {
                        EndBatchUpdate();
                    }
                }

                // FindGroupControlPointLocations and GetGroupBoundingPath read the members' loaded
                // control points, which is why they run after the loop.
                if (!bHasTextMarkup)
                {
                    BBPointF[] groupPoints = FindGroupControlPointLocations();
                    BBPointF[] groupPath = GetGroupBoundingPath(0, 1f, 1f);
                    if (SupportGroupRotation)
                    {
                        BuildCenterPoint();
                    }
                    pCPD.DefineControlPointsGroup(groupPoints, groupPath);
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

            // Only group children trigger this, and only when the parent is not batch updating;
            // otherwise the parent rebuilds once at the end of the batch.
            if (m_oInReplyTo != null && !m_oInReplyTo.BatchUpdating && m_sRT == KEY_RT_GROUP)
            {
                m_oInReplyTo.DefineControlPoints(m_oInReplyTo.ControlPointData, true);
            }
        }

        /// <summary>
        /// Finds the group center as the middle of all non-rotation control points of the parent
        /// and its children, with the group rotation undone. Leaves the center unchanged when there
        /// are no points.
        /// </summary>
        internal void BuildCenterPoint()
        {
            List<BBPointF> points = new List<BBPointF>();
            foreach (ControlPoint cp in this.ControlPointData.ControlPoints)
            {
                if (cp.BallType != ControlPoint.TypeEnum.Rotation)
                {
                    points.Add(cp.PointF);
                }
            }

            foreach (AnnotationMarkup pChild in m_oGroupies)
            {
                foreach (ControlPoint cp in pChild.ControlPoints)
                {
                    if (cp.BallType != ControlPoint.TypeEnum.Rotation)
                    {
                        points.Add(cp.PointF);
                    }
                }
            }

            if (points.Count > 0)
            {
                BBPointF[] pointArray = points.ToArray();
                // The first point serves as pivot: the points are turned by +rotation to undo the
                // group rotation, the middle of their box is taken, and that middle is turned
                // back. Any pivot gives the same result, as long as it is used both ways.
                BBPointF origin = pointArray[0];
                BBMatrix matrix = BBMatrix.Identity;
                matrix.RotateAt(m_fGroupRotation, origin);
                GraphicUtil.TransformPoints(matrix, pointArray);

                BBRectangleF bbox = GraphicUtil.FindBoundingBoxPoints(pointArray);
                pointArray = new BBPointF[] { GraphicUtil.FindCenter(bbox) };

                BBMatrix inverse = BBMatrix.Identity;
                inverse.RotateAt(-m_fGroupRotation, origin);
                GraphicUtil.TransformPoints(inverse, pointArray);
                m_pGroupCenter = pointArray[0];
            }
        }

        /// <summary>
        /// Adds or moves the markup's rotation handle and, where captions can rotate, the caption
        /// rotation handle. bForceAdd re-adds handles that already exist, for control point lists
        /// rebuilt from scratch.
        /// </summary>
        protected virtual void DefineControlPointRotation(ControlPointData pCPD, bool bForceAdd)
        {
            // The cached box is taken from the appearance box the first time only.
            // RebuildFormObject keeps it current after rotations.
            if (m_oCachedBoundingBox.IsEmpty)
            {
                m_oCachedBoundingBox = m_rAPBBox;
            }

            if (SupportRotation)
            {
                ControlPoint pAnchor = pCPD.ControlPointDefaultAnchorAnnotation;
                if (pAnchor != null)
                {
                    // The handle position comes from the markup that owns the anchor point, which
                    // may differ from this one.
                    BBPointF handlePoint = (pAnchor.Annotation as AnnotationMarkup).RotationHandlePoint;
                    if (pCPD.ControlPointRotation == null)
                    {
                        pCPD.ControlPointRotation = new ControlPoint(this, handlePoint, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotation, false);
                        pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
                    }
                    else
                    {
                        pCPD.ControlPointRotation.PointF = handlePoint;
                        // An existing handle is only moved. It is added to the list again only
                        // when the caller says the list was cleared.
                        if (bForceAdd)
                        {
                            pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
                        }
                    }
                }
            }

            if (SupportCaptionRotation)
            {
                // Only perimeter, area, line and diameter types check whether a caption is
                // present; any other type that supports caption rotation is assumed to have one.
                bool bHasCaption = true;
                if (this is AnnotationMeasurePerimeter perimeter)
                {
                    bHasCaption = perimeter.Caption;
                }
                else if (this is AnnotationMeasureArea area)
                {
                    bHasCaption = area.Caption;
                }
                else if (this is AnnotationLine line)
                {
                    bHasCaption = line.HasCaption;
                }
                else if (this is AnnotationMeasureDiameter diameter)
                {
                    bHasCaption = diameter.Caption;
                }

                if (bHasCaption)
                {
                    if (pCPD.ControlPointCaptionRotation == null)
                    {
                        pCPD.ControlPointCaptionRotation = new ControlPoint(this, CaptionRotationHandlePoint, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotation, false);
                        pCPD.ControlPoints.Add(pCPD.ControlPointCaptionRotation);
                    }
                    else
                    {
                        pCPD.ControlPointCaptionRotation.PointF = CaptionRotationHandlePoint;
                        if (bForceAdd)
                        {
                            pCPD.ControlPoints.Add(pCPD.ControlPointCaptionRotation);
                        }
                    }
                }
                else
                {
                    // Without a caption, the caption handle is removed from the list and
                    // forgotten, so it is created fresh if a caption returns.
                    pCPD.ControlPoints.Remove(pCPD.ControlPointCaptionRotation);
                    pCPD.ControlPointCaptionRotation = null;
                }
            }
        }

        /// <summary>
        /// Point where the rotation stem meets the markup. With a cached box this is the midpoint
        /// of the edge chosen by page rotation (Bottom for 0, Left for 90, Top for 180, Right for
        /// 270), turned by the markup rotation. Without one it is the midpoint between the default
        /// anchor and its neighbour, or Empty.
        /// </summary>
        public virtual BBPointF RotationBoxJoinPoint
        {
            get
            {
                if (!m_oCachedBoundingBox.IsEmpty)
                {
                    BBPointF edgeStart = BBPointF.Empty;
                    BBPointF edgeEnd = BBPointF.Empty;
                    // Page rotations other than the four listed leave both edge points Empty, so
                    // the midpoint is the origin before the turn.
                    switch (this.Page.Rotate)
                    {
                        case 0:
                            edgeStart = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                            edgeEnd = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                            break;
                        case 90:
                            edgeStart = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                            edgeEnd = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                            break;
                        case 180:
                            edgeStart = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                            edgeEnd = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                            break;
                        case 270:
                            edgeStart = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                            edgeEnd = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                            break;
                    }

                    BBPointF[] points = new BBPointF[] { GraphicUtil.MidPoint(edgeStart, edgeEnd) };
                    BBMatrix matrix = BBMatrix.Identity;
                    matrix.RotateAt(-Rotation, RotationPoint);
                    matrix.TransformPoints(points);
                    return points[0];
                }

                // Used before any appearance box has been cached.
                ControlPoint pAnchor = this.ControlPointData.ControlPointDefaultAnchorAnnotation;
                if (pAnchor != null)
                {
                    ControlPoint pAdjacent = GetAdjacentControlPointAnnotation(pAnchor);
                    if (pAdjacent != null)
                    {
                        return GraphicUtil.MidPoint(pAnchor.PointF, pAdjacent.PointF);
                    }
                }

                return BBPointF.Empty;
            }
        }

        /// <summary>
        /// Handle position: ROTATION_STEM_LENGTH out along the normal from the midpoint of the same
        /// edge RotationBoxJoinPoint uses, turned by the markup rotation around RotationPoint. The
        /// fallback works from the anchor and its neighbouring control point.
        /// </summary>
        public virtual BBPointF RotationHandlePoint
        {
            get
            {
                if (!m_oCachedBoundingBox.IsEmpty)
                {
                    BBPointF edgeStart = BBPointF.Empty;
                    BBPointF edgeEnd = BBPointF.Empty;
                    switch (this.Page.Rotate)
                    {
                        case 0:
                            edgeStart = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                            edgeEnd = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                            break;
                        case 90:
                            edgeStart = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                            edgeEnd = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                            break;
                        case 180:
                            edgeStart = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                            edgeEnd = new BBPointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                            break;
                        case 270:
                            edgeStart = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                            edgeEnd = new BBPointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                            break;
                    }

                    // The normal is taken at the edge midpoint against the edge start, at the stem
                    // length.
                    BBPointF handle = GraphicUtil.GetNormalFromLine(GraphicUtil.MidPoint(edgeStart, edgeEnd), edgeStart, (float)ControlPoint.ROTATION_STEM_LENGTH);
                    BBPointF[] points = new BBPointF[] { handle };
                    BBMatrix matrix = BBMatrix.Identity;
                    matrix.RotateAt(-Rotation, RotationPoint);
                    matrix.TransformPoints(points);
                    return points[0];
                }

                ControlPoint pAnchor = this.ControlPointData.ControlPointDefaultAnchorAnnotation;
                if (pAnchor != null)
                {
                    ControlPoint pAdjacent = GetAdjacentControlPointAnnotation(pAnchor);
                    if (pAdjacent != null)
                    {
                        BBPointF anchorPoint = pAnchor.PointF;
                        BBPointF adjacentPoint = pAdjacent.PointF;
                        BBPointF midPoint = GraphicUtil.MidPoint(anchorPoint, adjacentPoint);
                        // When the anchor and its neighbour coincide the edge gives no direction,
                        // so the handle is indented toward the next control point instead.
                        if (midPoint == anchorPoint)
                        {
                            ControlPoint pNext = GetAdjacentControlPoint(pAdjacent);
                            if (pNext != null)
                            {
                                return GraphicUtil.GetLineIndent(midPoint, pNext.PointF, ControlPoint.ROTATION_STEM_LENGTH);
                            }
                        }
                        return GraphicUtil.GetNormalFromLine(midPoint, anchorPoint, (float)ControlPoint.ROTATION_STEM_LENGTH);
                    }
                }

                return BBPointF.Empty;
            }
        }

        public virtual BBPointF RotationBoxJoinPointGroup
        {
            get
            {
                ControlPoint pAnchor = ControlPointDefaultAnchor;
                if (pAnchor != null)
                {
                    ControlPoint pAdjacent = this.ControlPointData.GetAdjacentControlPointGroup(pAnchor);
                    if (pAdjacent != null)
                    {
                        if (pAnchor.PointF == pAdjacent.PointF)
                        {
                            return pAnchor.PointF;
                        }
                        // The group stem joins the anchor-to-neighbour edge where GetNormalOnLine
                        // places the group center; coinciding corners return the anchor itself.
                        return GraphicUtil.GetNormalOnLine(pAnchor.PointF, pAdjacent.PointF, m_pGroupCenter);
                    }
                }
                return BBPointF.Empty;
            }
        }

        /// <summary>
        /// Fills a new markup's defaults. The subject is set first, then the base defaults, then
        /// the creation date (now) and the author. In a remote document the author is the remote
        /// user name; otherwise it is the user name from preferences.
        /// </summary>
        protected override void CreateDefault()
        {
            SetSubject();
            base.CreateDefault();
            m_oDict[KEY_CREATIONDATE] = PDFDate.Now.DateString;

            if (m_oDoc.IsRemote)
            {
                m_oDict[KEY_T] = new PDFTextString(m_oDoc.RemoteDocument.UserName).Encode();
                // Only BFX remote documents also stamp the remote user ID, which ReadOnly later
                // compares against the current user.
                if (this.m_oDoc.RemoteDocument is BFXRemoteDocument)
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
                m_oDict[KEY_REMOTE_ID] = new PDFString((this.m_oDoc.RemoteDocument as BFXRemoteDocument).UserID, PDFStringEncodeEnum.NONE);
            }
        }

        /// <summary>
        /// Result of PositionGroupFormObject: Rectangle is the box of the rotated content and
        /// Offset is how far the content had to be shifted to keep it centered.
        /// </summary>
        internal class GroupFormObjectPosition
        {
            public BBPointF Offset;
            public BBRectangleF Rectangle;
        }

        public IReadOnlyList<FileAttachment> Attachments => m_oAttachments;
        /// <summary>
        /// Every attachment except those whose extension is exactly ".pdf". A new list is built on
        /// each call.
        /// </summary>
        public IReadOnlyList<FileAttachment> ImageAttachments
        {
            get
            {
                return m_oAttachments
                    .Where(a => Path.GetExtension(a.FileName) != ".pdf")
                    .ToList();
            }
        }

        public FileAttachment AddAttachment(string pFileName)
        {
            IFileSource fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);

            return AddAttachment(fileSource);
        }

        /// <summary>
        /// Stores the file as a file spec in the document and appends an attachment that refers to
        /// it. Null, with nothing added, when the source is null or the file does not exist. The
        /// dictionary's Attachments array is only rewritten on the next RebuildData.
        /// </summary>
        public FileAttachment AddAttachment(IFileSource pFileSource)
        {
            if (pFileSource == null)
            {
                return null;
            }

            if (pFileSource.FileExists() == false)
            {
                return null;
            }

            // Put the file spec dictionary and the file stream in the PDF document,
            // and add the file spec dictionary as a new attachment in the cached items list.

            FileAttachment pFileAttachment = null;

            // The stream is opened for reading with shared read access, and the file spec is built
            // from it inside the using block, so the file is closed once copied.
            using (Stream pStream = pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
            {
                PDFFileSpec pFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pFileSource.FilePath, pStream);
                pFileAttachment = new FileAttachment(m_oDoc, null, pFileSpec.PDFXrefPtr, null);
                m_oAttachments.Add(pFileAttachment);
            }
            return pFileAttachment;
        }

        public FileAttachment InsertAttachment(IFileSource pFileSource, int index)
        {
            if (pFileSource == null)
            {
                return null;
            }

            if (pFileSource.FileExists() == false)
            {
                return null;
            }

            // Put the file spec dictionary and the file stream in the PDF document,
            // and add the file spec dictionary as a new attachment in the cached items list.

            FileAttachment pFileAttachment = null;

            using (Stream pStream = pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
            {
                PDFFileSpec pFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pFileSource.FilePath, pStream);
                pFileAttachment = new FileAttachment(m_oDoc, null, pFileSpec.PDFXrefPtr, null);
                // Same as AddAttachment but inserts at index, which must lie between 0 and Count
                // or List.Insert throws.
                m_oAttachments.Insert(index, pFileAttachment);
            }
            return pFileAttachment;
        }

        public FileAttachment ReplaceAttachment(string pFileName, int index, string UIFileName)
        {
            IFileSource fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);

            return ReplaceAttachment(fileSource, index, UIFileName);
        }

        /// <summary>
        /// Replaces the attachment at index, which must be an existing position. Unlike
        /// AddAttachment, the file spec takes UIFileName as its name instead of the source path.
        /// </summary>
        public FileAttachment ReplaceAttachment(IFileSource pFileSource, int index, string UIFileName)
        {
            if (pFileSource == null)
            {
                return null;
            }

            if (pFileSource.FileExists() == false)
            {
                return null;
            }

            // Put the file spec dictionary and the file stream in the PDF document,
            // and add the file spec dictionary as a new attachment in the cached items list.

            FileAttachment pFileAttachment = null;

            using (Stream pStream = pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
            {
                PDFFileSpec pFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, UIFileName, pStream);
                pFileAttachment = new FileAttachment(m_oDoc, null, pFileSpec.PDFXrefPtr, null);
                m_oAttachments[index] = pFileAttachment;
            }
            return pFileAttachment;
        }

        /// <summary>
        /// Used by AddReply to move a new group child's attachments onto the parent.
        /// </summary>
        internal void AddAttachmentsInternal(IReadOnlyList<FileAttachment> pAttachments)
        {
            m_oAttachments.AddRange(pAttachments);
        }

        /// <summary>
        /// Changes only the in-memory list; RebuildData drops the Attachments key once the list is
        /// empty.
        /// </summary>
        public void DeleteAttachment(int pIndex)
        {
            m_oAttachments.RemoveAt(pIndex);
        }

        public void ClearAttachments()
        {
            m_oAttachments.Clear();
        }

        private bool CanMarkup3dViews()
        {
            return UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("SpecialtyContent.Markup3dViews");
        }

        /// <summary>
        /// if set readonly takes precedence over everything
        /// else checks remote rights and returns ReadOnly if contents are not the user making the call to delete
        /// no return true/false depending are markup type, the users marking the a markup,
        /// if the current user belongs to a role that has the right to delete the markup or not.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                // A markup bound to 3D data is read-only when the user lacks the 3D markup
                // entitlement.
                if ((m_oMarkup3DExternalData != null) && !CanMarkup3dViews())
                {
                    return true;
                }

                var rDoc = m_oDoc.RemoteDocument;
                if (rDoc != null)
                {
                    // With markup alerts, phantom documents and markups whose names are baked in
                    // are read-only.
                    if (rDoc.SupportsMarkupAlerts)
                    {
                        if (m_oDoc is PhantomDocument)
                        {
                            return true;
                        }
                        else if (m_oPage.Annotations.BakedInNameIDs.Contains(this.NameID))
                        {
                            return true;
                        }
                    }
                    // In a BFX remote document only the markup's creator may edit it. RemoteID is
                    // null when the dictionary holds no remote ID, so such a markup never matches
                    // the current user.
                    if (this.m_oDoc.RemoteDocument is BFXRemoteDocument)
                    {
                        return ((this.m_oDoc.RemoteDocument as BFXRemoteDocument).UserID != this.RemoteID);
                    }
                }

                return base.ReadOnly;
            }
        }

        /// <summary>
        /// Sets or clears only the Label bit, leaving the other measurement bits as they are.
        /// </summary>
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
                    MeasurementTypes &= ~(uint)MeasurementTypesEnu.Label;
                }
            }
        }

        #endregion

        #region Methods

        protected string InternalContents
        {
            get
            {
                return this.Contents;
            }
        }

        /// <summary>
        /// Outside editing, reloads the rich text from the plain contents whenever the two differ,
        /// so the contents win.
        /// </summary>
        protected void ValidateRichTextForRebuild()
        {
            string contents = InternalContents;
            if (!Editing && m_oRichText != null && !m_oRichText.CompareToFlatText(contents))
            {
                m_oRichText.LoadFlatText(contents);
            }
        }

        protected virtual bool AlwaysStoreRotation => false;

        /// <summary>
        /// Built-in styles are supported unless they are clouds, which need the LineEffect
        /// property. Custom styles need LineStyleCustom.
        /// </summary>
        public bool SupportsLineStyle(ILineStyle pLineStyle)
        {
            if (pLineStyle.IsBuiltIn)
            {
                return pLineStyle.IsCloud == false || (SupportedProperties & AnnotationPropertyEnu.LineEffect) != 0;
            }

            return SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyleCustom);
        }

        /// <summary>
        /// Translates a line style into border settings. A built-in style with a pattern becomes
        /// dashed with no effect. A cloud becomes solid with the cloudy effect and its intensity,
        /// when LineEffect is supported. Anything else becomes plain solid.
        /// </summary>
        public virtual void SetLineStyle(ILineStyle pLineStyle)
        {
            if (pLineStyle is LineStyleBuiltIn builtIn)
            {
                if (builtIn.Pattern != null)
                {
                    BorderStyle = BorderStyleEnu.Dashed;
                    BorderPattern = builtIn.Pattern;
                    BorderEffect = BorderEffectEnum.None;
                    BorderEffectIntensity = 0;
                    BorderEffectInverted = false;
                }
                else if (builtIn.CloudIntensity >= 0 && ((SupportedProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect))
                {
                    // A cloud intensity of 0 still counts as a cloud; only a negative intensity
                    // falls through to plain solid.
                    BorderStyle = BorderStyleEnu.Solid;
                    BorderPattern = null;
                    BorderEffect = BorderEffectEnum.Cloudy;
                    BorderEffectIntensity = builtIn.CloudIntensity;
                    BorderEffectInverted = builtIn.CloudInverted;
                }
                else
                {
                    BorderStyle = BorderStyleEnu.Solid;
                    BorderPattern = null;
                    BorderEffect = BorderEffectEnum.None;
                    BorderEffectIntensity = 0;
                    BorderEffectInverted = false;
                }
            }
            else if (SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyleCustom))
            {
                // A custom style resets the border to plain solid only when the markup supports
                // custom styles; otherwise the border is left as it was.
                BorderStyle = BorderStyleEnu.Solid;
                BorderPattern = null;
                BorderEffect = BorderEffectEnum.None;
                BorderEffectIntensity = 0;
                BorderEffectInverted = false;
            }
        }

        /// <summary>
        /// Writes the fields back into the dictionary. Empty or default values remove their keys
        /// instead of storing empty entries, and the base class writes its part last. The 3D,
        /// group-friend, label and column steps run after the common data because they depend on
        /// it.
        /// </summary>
        protected override void RebuildData()
        {
            // Common Data
            if ((m_sTitle == null) || (m_sTitle == ""))
            {
                m_oDict.Remove(KEY_T);
            }
            else
            {
                PDFTextString temp = new PDFTextString(m_sTitle);
                m_oDict[KEY_T] = temp.Encode();
            }

            if (m_oPopup != null)
            {
                m_oDict[KEY_POPUP] = m_oPopup.PDFXRefPtr;
            }
            else
            {
                m_oDict.Remove(KEY_POPUP);
            }

            // 1 is the default ParseData assumes when CA is missing, so full opacity is not
            // stored.
            if (m_fOpacity == 1f)
            {
                m_oDict.Remove(KEY_CA);
            }
            else
            {
                m_oDict[KEY_CA] = new PDFNumberFloat(m_fOpacity);
            }

            // Default styles are applied before the rich text is saved as XML; an empty result
            // removes RC instead of storing an empty string.
            if ((m_oRichText == null) || (m_oRichText.Count == 0))
            {
                m_oDict.Remove(KEY_RC);
            }
            else
            {
                m_oRichText.ApplyDefaultStlyles(RichTextDefaultStyle);

                PDFTextString temp = new PDFTextString(m_oRichText.SaveXML());
                PDFString pdfVal = temp.Encode();
                if ((pdfVal == null) || (pdfVal.Value == ""))
                {
                    m_oDict.Remove(KEY_RC);
                }
                else
                {
                    m_oDict[KEY_RC] = pdfVal;
                }
            }

            if (m_oInReplyTo != null)
            {
                var doc = this.m_oDoc.RemoteDocument;
                // The parent is stored by name while a remote document is not committing markups,
                // and as an object pointer otherwise, including in local documents.
                if (doc != null && doc.CommitingMarkups == false)
                {
                    m_oDict[KEY_IRT] = new PDFName(m_oInReplyTo.NameID);
                }
                else
                {
                    m_oDict[KEY_IRT] = m_oInReplyTo.PDFXRefPtr;
                }
            }
            else
            {
                m_oDict.Remove(KEY_IRT);
            }

            // A nesting tree without children is not stored.
            if ((m_oGroupNestingTree != null) && m_oGroupNestingTree.HasChildren)
            {
                m_oDict[KEY_GROUP_NESTING] = m_oGroupNestingTree.ToPDFArray();
            }
            else
            {
                m_oDict.Remove(KEY_GROUP_NESTING);
            }

            if ((m_sSubject == null) || (m_sSubject == ""))
            {
                m_oDict.Remove(KEY_SUBJ);
            }
            else
            {
                PDFTextString temp = new PDFTextString(m_sSubject);
                m_oDict[KEY_SUBJ] = temp.Encode();
            }

            if ((m_sRT == null) || (m_sRT == ""))
            {
                m_oDict.Remove(KEY_RT);
            }
            else
            {
                m_oDict[KEY_RT] = new PDFName(m_sRT);
            }

            // A rotation of 0 is omitted unless the type asks for it to be stored always.
            if ((m_fRotation == 0) && !AlwaysStoreRotation)
            {
                m_oDict.Remove(KEY_ROTATION);
            }
            else
            {
                m_oDict[KEY_ROTATION] = new PDFNumberFloat(m_fRotation);
            }

            // Only a group parent stores a group rotation, and only when it is non-zero.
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

            // Measure Data
            if (m_oMeasure != null)
            {
                // The document version is raised to 1.7 whenever a measure is written.
                m_oDoc.SetVersion(1.7f);

                m_oMeasure.Rebuild();
                // A measure with its own object number is referenced; otherwise its dictionary is
                // stored inline.
                if (m_oMeasure.Dict.PDFXRefPtr != null)
                {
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

            #region Action
            // The action is stored by instance ID, which ParseData resolves again through
            // FindInstance.
            if (m_oAction != null)
            {
                m_oDict[KEY_ACTION] = new PDFString(m_oAction.InstanceID, PDFStringEncodeEnum.NONE);
            }
            else
            {
                m_oDict.Remove(KEY_ACTION);
            }
            #endregion

            if (m_oAttachments.Count > 0)
            {
                PDFArray array = new PDFArray();
                foreach (var attachment in m_oAttachments)
                {
                    if (attachment.PDFXRefPtr != null)
                    {
                        array.Add(attachment.PDFXRefPtr);
                    }
                    else if (attachment.PDFFileSpecDict != null)
                    {
                        array.Add(attachment.PDFFileSpecDict);
                    }
                    else
                    {
                        // An attachment with neither a pointer nor a file spec dictionary is
                        // reported and left out of the array.
                        PDFUtil.Report.Msg("File Attachment is not valid");
                    }
                }
                m_oDict[KEY_ATTACHMENTS] = array;
            }
            else
            {
                m_oDict.Remove(KEY_ATTACHMENTS);
            }

            // Column references are remapped to the current columns before the column processing
            // runs.
            RemapLabelColumnReferences();
            ProcessBSIColumns();

            // Create a new m_oDict item that has the form, inkx, and mtrec objects for 3D 2D markups
            // This needs to be done after all of the RebuildData things above so that the dict also
            // has those.
            Process2DMarkupIn3D();

            //Because the legends set the flag that they require navigation independently from what is in the dictionary
            //we need to have a way to force a rebuild of the dictionary. However, because We do not want to call it unnecessarily,
            //we only call it if the rebuild option is set to true.
            if (m_bRequiresGroupFriendRebuild)
            {
                DoGroupFriendRebuild();
                m_bRequiresGroupFriendRebuild = false;
            }

            // Measures always store a Label key, even an empty one; other markups never do.
            if (this.IsMeasure)
            {
                PDFTextString temp = new PDFTextString(m_sLabel != null ? m_sLabel : string.Empty);
                m_oDict[KEY_LABEL] = temp.Encode();
            }
            else
            {
                m_oDict.Remove(KEY_LABEL);
            }

            // Stored only when the preference is on, the markup is a measure and at least one
            // column was resolved.
            if (!(APreferences.Keg.EnableAngleBracketColumnNameSyntax && IsMeasure && m_oColumnDictionary.Count > 0))
            {
                m_oDict.Remove(KEY_COLUMN_DICTIONARY);
            }
            else
            {
                // Example: entries Area→Area and Cost→Col0 are stored as "Area|Area, Cost|Col0",
                // which ParseData splits back on ',' and '|'.
                var columnDictionaryText = new PDFTextString(string.Join(", ", m_oColumnDictionary.Select(item => item.Key + "|" + item.Value)));
                m_oDict[KEY_COLUMN_DICTIONARY] = columnDictionaryText.Encode();
            }

            base.RebuildData();
        }

        internal bool RequiresGroupFriendRebuild
        {
            get
            {
                return m_bRequiresGroupFriendRebuild;
            }
            set
            {
                m_bRequiresGroupFriendRebuild = value;
            }
        }

        /// <summary>
        /// Empty by default; RebuildData calls it once when the friend-rebuild flag is set.
        /// </summary>
        protected virtual void DoGroupFriendRebuild()
        {
        }

        /// <summary>
        /// Binds the markup to the 3D annotation it overlaps, or unbinds it. The topmost
        /// intersecting 3D annotation on the page is used. A new binding is built only when there
        /// is none or the 3D annotation changed, and listeners are told of every bind and unbind.
        /// </summary>
        private void Process2DMarkupIn3D()
        {
            Annotation3D ann3D = null;
            Page pPage = this.m_oPage;

            // A phantom document backed by a 3D-capable remote document looks at the same page of
            // the real document.
            if (this.Document is PhantomDocument pd && pd.RemoteDocument.SupportsStudio3DFunctionality())
            {
                pPage = pd.RealDocument.DocCatalog.Pages[pPage.Index];
            }

            try
            {
                if (pPage.Annotations.Has3DAnnots)
                {
                    //iterate backwards so the first item found on the 
                    //top of the internal annotations list is the one selected
                    foreach (Annotation ann in pPage.Annotations.Reverse())
                    {
                        // The loop runs over the reversed list, so the first hit is the topmost
                        // annotation.
                        if (ann is Annotation3D)
                        {
                            if (ann.Rect.IntersectsWith(this.Rect))
                            {
                                ann3D = ann as Annotation3D;
                                break;
                            }
                        }
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // Infrequent annotations collection was modified exception  - rare enough that we'll ignore it.
            }

            if (ann3D != null)
            {
                // Don't put the 3d data into the markup if 3dMarkupViews is not supported
                if ((ann3D.Document != null) &&
                    (ann3D.Document.RemoteDocument != null) &&
                    (ann3D.Document.RemoteDocument.Enable3DMarkupViews == false))
                {
                    // With 3D markup views disabled, any existing binding is left as it is.
                    return;
                }

                // Without the entitlement, a warning that can be turned off is shown and nothing
                // is bound.
                if (!CanMarkup3dViews())
                {
                    m_oDoc.Documents.DoWarningDoNotShowAgain("NotEntitled3DWarning", CoreLoc.Translated.StrEntitlementMissing3DViews);
                    return;
                }

                // An existing binding to the same 3D annotation is kept rather than rebuilt on
                // every RebuildData.
                if ((m_oMarkup3DExternalData == null) || (!ReferenceEquals(m_oMarkup3DExternalData.Annotation3D, ann3D)))
                {
                    m_oMarkup3DExternalData = new Markup3DExternalData(ann3D, this);
                    m_oDict[KEY_EXDATA] = m_oMarkup3DExternalData.Build();
                    m_oDoc.Documents.DoAnnotation3DMarkupChanged(ann3D, this);
                }
            }
            else // exited out of the 3d view
            {
                // No 3D annotation under the markup: an existing binding is dropped and listeners
                // are told, with a null 3D annotation.
                if (m_oMarkup3DExternalData != null)
                {
                    m_oMarkup3DExternalData = null;
                    m_oDict.Remove(KEY_EXDATA);
                    m_oDoc.Documents.DoAnnotation3DMarkupChanged(ann3D, this);
                }
            }
        }

        /// <summary>
        /// Shortcut for the normal appearance ("N") with blend mode 0 and full fill and stroke
        /// alpha.
        /// </summary>
        internal BBPointF RebuildFormObject(GroupFormObject gfo)
        {
            return RebuildFormObject(gfo, "N", 0, 1, 1);
        }

        /// <summary>
        /// Rotates a group form object's content about a center and records how to draw it. Without
        /// an anchor it turns about the box center. With an anchor, the center is chosen so the
        /// content point transformedAnchor lands on anchorPoint, which keeps the anchor fixed on
        /// the page. The content is then recentered on the rotated box and the form matrix set.
        /// </summary>
        internal static GroupFormObjectPosition PositionGroupFormObject(GroupFormObject gfo, float rotation, BBPointF? transformedAnchor = null, BBPointF? anchorPoint = null)
        {
            var points = PDFRectangle.RectangleFToPointFArray(gfo.BBox);
            var origRotationCenterX = gfo.BBox.X + (gfo.BBox.Width / 2);
            var origRotationCenterY = gfo.BBox.Y + (gfo.BBox.Height / 2);
            var newRotationCenterX = 0f;
            var newRotationCenterY = 0f;

            // The anchor is turned relative to the old center, and the new center is whatever puts
            // that turned anchor on anchorPoint.
            if (transformedAnchor != null && anchorPoint != null)
            {
                var transformWithNoPosition = BBMatrix.Identity;
                transformWithNoPosition.Rotate(-rotation);
                transformWithNoPosition.Translate(-origRotationCenterX, -origRotationCenterY);
                var transAnchorPoint = new[] { (BBPointF)transformedAnchor };
                GraphicUtil.TransformPoints(transformWithNoPosition, transAnchorPoint);
                newRotationCenterX = anchorPoint.Value.X - transAnchorPoint[0].X;
                newRotationCenterY = anchorPoint.Value.Y - transAnchorPoint[0].Y;
            }
            else
            {
                newRotationCenterX = origRotationCenterX;
                newRotationCenterY = origRotationCenterY;
            }

            // Rotating the corners about the chosen center gives bestRect, the box the rotated
            // content occupies.
            var matrix = BBMatrix.Identity;
            matrix.Translate(newRotationCenterX, newRotationCenterY);
            matrix.Rotate(-rotation);
            matrix.Translate(-origRotationCenterX, -origRotationCenterY);
            GraphicUtil.TransformPoints(matrix, points);

            var bestRect = GraphicUtil.FindBoundingBoxPoints(points);

            BBPointF rRectangleCenter = GraphicUtil.FindCenter(bestRect);
            BBPointF rGfoRectCenter = GraphicUtil.FindCenter(gfo.BBox);
            BBPointF offsetDelta = BBPointF.Empty;

            // When the rotated box is not centered on the original box, the content stream gets a
            // leading translation by the difference and the box moves with it. Offset reports this
            // shift to the caller.
            if (!GraphicUtil.ComparePoints(rRectangleCenter, rGfoRectCenter))
            {
                var newXOffset = rRectangleCenter.X - rGfoRectCenter.X;
                var newYOffset = rRectangleCenter.Y - rGfoRectCenter.Y;
                offsetDelta = new BBPointF(newXOffset, newYOffset);
                gfo.BBox.Offset(newXOffset, newYOffset);
                var offsetContent = new PDFContentBuilder();
                offsetContent.TransformMatrix(1, 0, 0, 1, newXOffset, newYOffset);
                offsetContent.AppendPCB(gfo.MainPCB);
                gfo.MainPCB = offsetContent;
            }

            // The form matrix turns the content about the box center and shifts it by half the box
            // size. Example: with rotation 0 and no anchor the content is only moved so its center
            // maps to (width/2, height/2).
            BBMatrix transform = BBMatrix.Identity;

            transform.Translate(bestRect.Width / 2, bestRect.Height / 2);
            transform.Rotate(-rotation);
            transform.Translate(-rRectangleCenter.X, -rRectangleCenter.Y);
            gfo.Matrix = PDFArray.FromMatrix(transform);
            return new GroupFormObjectPosition
            {
                Rectangle = bestRect,
                Offset = offsetDelta
            };
        }

        internal BBPointF RebuildFormObject(FormObject pFormObject, bool pNewFormObject, PDFContentBuilder pPCB,
            BBRectangleF pBBox)
        {
            return RebuildFormObject(pFormObject, null, pNewFormObject, false, pPCB, pBBox, "N",
                0, 1, 1);
        }

        internal BBPointF RebuildFormObject(FormObject pFormObject, bool pNewFormObject, PDFContentBuilder pPCB,
            BBRectangleF pBBox, string pKey)
        {
            return RebuildFormObject(pFormObject, null, pNewFormObject, false, pPCB, pBBox, pKey, 0, 1, 1);
        }

        internal BBPointF RebuildFormObject(FormObject pFormObject, FormObject pWrapper,
            bool pNewFormObject, bool pNewWrapper,
            PDFContentBuilder pPCB, BBRectangleF pBBox, string pKey,
            BlendModeEnum pBlendMode, float pAlphaFill, float pAlphaStroke)
        {
            GroupFormObject gfo = new GroupFormObject();
            gfo.Main = pFormObject;
            gfo.MainIsNew = pNewFormObject;
            gfo.MainPCB = pPCB;
            gfo.BBox = pBBox;
            gfo.Wrapper = pWrapper;
            gfo.WrapperIsNew = pNewWrapper;

            return this.RebuildFormObject(gfo, pKey, pBlendMode, pAlphaFill, pAlphaStroke);
        }

        /// <summary>
        /// Places a group form object for the current rotation and installs it as the appearance
        /// under key. The pending anchor point is used once and cleared. The rectangle and the
        /// cached box are updated, and the shift from PositionGroupFormObject is returned.
        /// </summary>
        internal BBPointF RebuildFormObject(GroupFormObject gfo, string key, BlendModeEnum blendMode, float alphaFill, float alphaStroke)
        {
            BBPointF? transAnchorPt = null;
            BBPointF? origAnchorPt = null;
            ControlPointData cpd = this.ControlPointData;

            // The anchor is read back through the appearance matrix into content space, and then
            // cleared so later rebuilds do not reuse it.
            if (cpd.AnchorPoint != null)
            {
                origAnchorPt = cpd.AnchorPoint.PointF;
                transAnchorPt = BackThroughTheAAMatrix(origAnchorPt.Value);
                cpd.AnchorPoint = null;
            }

            var pos = PositionGroupFormObject(gfo, this.m_fRotation, transAnchorPt, origAnchorPt);

            // The annotation rectangle becomes the rotated content's box.
            m_rRectBox = pos.Rectangle;
            var options = new GroupFormObjectApperanceOptions
            {
                BlendMode = blendMode,
                AlphaFill = alphaFill,
                AlphaStroke = alphaStroke
            };
            this.SetGroupFormObjects(gfo, options, key);

            //Because we are using a cached bounding box in some cases for this, we need to make sure that we update the cached bounding box when we rebuild the form objects.
            //Without doing this, moving/copying/pasting the markup, rotating the markup again, exporting, and instantiating the markup will cause it to show up behind what it was rotated over.
            m_oCachedBoundingBox = gfo.BBox;

            return pos.Offset;
        }

        /// <summary>
        /// Reads the dictionary into fields after the base class has parsed its part. Missing keys
        /// reset fields to null, 0 or defaults, so a re-parse fully replaces earlier state. Rich
        /// text and contents are reconciled, the measure is dropped for types that are not
        /// measures, and action, attachments and column dictionary are rebuilt from their stored
        /// forms.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            PDFObject pObj;

            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // Common Data
            pObj = m_oDict[KEY_T];
            // A missing author becomes null rather than an empty string.
            if (pObj != null)
            {
                m_sTitle = new PDFTextString(pObj as PDFString).Value;
            }
            else
            {
                m_sTitle = null;
            }

            pObj = m_oDict[KEY_CA];
            // Out-of-range opacities are clamped, so 1.5 reads as 1 and -0.2 as 0.
            m_fOpacity = (pObj != null) ? (pObj as PDFNumber).ValueFloat : 1f;
            if (m_fOpacity < 0)
            {
                m_fOpacity = 0;
            }

            if (m_fOpacity > 1)
            {
                m_fOpacity = 1;
            }

            pObj = m_oDict[KEY_CREATIONDATE];
            // No creation date means null, which CreationDate reports as DateTime.MinValue.
            m_oCreationDate = (pObj != null) ? new PDFDate(pObj as PDFString) : null;

            pObj = m_oDict[KEY_SUBJ];
            // A subject may be stored as a text string or a name; any other type gives null.
            if (pObj != null)
            {
                PDFString tempStr = pObj as PDFString;
                if (tempStr != null)
                {
                    m_sSubject = new PDFTextString(tempStr).Value;
                }
                else if (pObj is PDFName)
                {
                    m_sSubject = (pObj as PDFName).Value;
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

            pObj = m_oDict[KEY_RT];
            PDFName pRTName = (pObj as PDFName);
            if (pRTName != null)
            {
                // RT is normally a name, but a string is accepted as well.
                m_sRT = pRTName.Value;
            }
            else
            {
                PDFString tempStr = pObj as PDFString;
                if (tempStr != null)
                {
                    m_sRT = tempStr.Value;
                }
                else
                {
                    m_sRT = null;
                }
            }

            // The tree is only dropped when the key is missing; otherwise the existing tree is
            // kept until BuildNestedGroupStructure rebuilds it.
            if (!m_oDict.ContainsKey(KEY_GROUP_NESTING))
            {
                m_oGroupNestingTree = null;
            }

            PDFNumber pNumber = (m_oDict[KEY_ROTATION] as PDFNumber);
            if (pNumber != null)
            {
                m_fRotation = pNumber.ValueFloat;
                // Angles above 360 are reduced one turn at a time: 725 gives 5 and 360 stays 360.
                // The same is done for the group rotation below.
                while (m_fRotation > 360)
                {
                    m_fRotation -= 360;
                }
            }
            else
            {
                m_fRotation = 0;
            }

            pNumber = m_oDict[KEY_GROUP_ROTATION] as PDFNumber;
            if (pNumber != null)
            {
                m_fGroupRotation = pNumber.ValueFloat;
                while (m_fGroupRotation > 360)
                {
                    m_fGroupRotation -= 360;
                }
            }
            else
            {
                m_fGroupRotation = 0;
            }

            pObj = m_oDict[KEY_RC];
            // While editing, the live rich text is not replaced. A parse error is logged and
            // leaves no rich text, which the sync step below rebuilds from contents.
            if ((pObj is PDFString) && !Editing)
            {
                string tempStr = new PDFTextString(pObj as PDFString).Value;
                try
                {
                    m_oRichText = new PDFRichText(this, tempStr, RichTextDefaultStyle, RichTextEmbedFonts);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e, "Error parsing RichText: " + tempStr);
                    m_oRichText = null;
                }
            }
            else if (!(this is AnnotationFreeText) || !Editing) // Not editing the free text
            {
                // A free text being edited keeps its rich text object; in every other case a
                // missing RC clears it.
                m_oRichText = null;
            }

            /* Check for cases where we can't trust the richtext to be up to date. */
            bool bRichTextEmpty = (m_oRichText == null) || (m_oRichText.Count == 0);
            // The rich text counts as out of sync only when it has content, contents exist, and
            // its flat text differs from them.
            bool bRichTextOutOfSync = (!bRichTextEmpty && !m_oRichText.CompareToFlatText(m_sContents) && !string.IsNullOrEmpty(m_sContents));

            /*
             * If we have richtext with nothing in the contents we should update the contents 
             * to match. This can happen when reading callouts from an XFDF where they contain
             * richtext but no contents.
             */
            if (!bRichTextEmpty && string.IsNullOrEmpty(m_sContents))
            {
                UpdateContentsFromRichText(m_oRichText.GetFlatText());
            }

            // Empty or out-of-sync rich text is rebuilt from the plain contents. MigrateToRichText
            // runs only when there was no rich text but contents exist.
            if (bRichTextEmpty || bRichTextOutOfSync)
            {
                bool bMigrateContentsToRichText = bRichTextEmpty && ((m_sContents != null) && (m_sContents.Length > 0));
                m_oRichText = new PDFRichText(this, RichTextDefaultStyle, RichTextEmbedFonts, true);
                m_oRichText.Add(m_sContents);

                /* We need to massage some of the extant data to support richtext. */
                if (bMigrateContentsToRichText)
                {
                    MigrateToRichText(m_oRichText);
                }
            }

            #region Measure Data

            // The measure is resolved through the document, and a failure to build it is logged
            // silently and leaves no measure.
            PDFDictionary pMeasureDict = this.m_oDoc.GetXRefItem(m_oDict[KEY_MEASURE]) as PDFDictionary;
            try
            {
                if (pMeasureDict != null)
                {
                    m_oMeasure = new Measure(this.m_oDoc, pMeasureDict);
                }
                else
                {
                    m_oMeasure = null;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                m_oMeasure = null;
            }

            // Types that are not measures never keep a measure, even when the dictionary has one.
            if (!IsMeasure)
            {
                m_oMeasure = null; // remove the Measure Dictionary because it should not be here
            }

            // A Label string is read directly. A Label of another type tries to split the label
            // off the contents, but only when a label is already set. A missing Label forces that
            // split.
            pObj = m_oDict[KEY_LABEL];
            if (pObj != null)
            {
                PDFString tempStr = pObj as PDFString;
                if (tempStr != null)
                {
                    m_sLabel = new PDFTextString(tempStr).Value;
                }
                else
                {
                    TryExtractLabelFromContents(this.m_sContents);
                }
            }
            else
            {
                TryExtractLabelFromContents(this.m_sContents, true);
            }

            #endregion

            #region Actions
            var docCatalog = this.m_oDoc.DocCatalog;
            BSIActions oA = docCatalog?.BSIActions;
            // The action is resolved by instance ID in the catalog's actions; if either is missing
            // there is no action.
            PDFString pData = m_oDict[KEY_ACTION] as PDFString;
            if ((pData != null) && (oA != null))
            {
                m_oAction = oA.FindInstance(pData.Value);
            }
            else
            {
                m_oAction = null;
            }

            // The attachment list is rebuilt from the array on every parse, so earlier in-memory
            // entries are discarded.
            m_oAttachments.Clear();
            var pAttachments = m_oDoc.GetXRefItem(m_oDict[KEY_ATTACHMENTS]) as PDFArray;
            if (pAttachments != null)
            {
                foreach (var item in pAttachments)
                {
                    FileAttachment pAttachment = new FileAttachment(m_oDoc, null, item, null);
                    m_oAttachments.Add(pAttachment);
                }
            }

            if (APreferences.Keg.EnableAngleBracketColumnNameSyntax)
            {
                pObj = m_oDict[KEY_COLUMN_DICTIONARY];
                if (pObj != null)
                {
                    var columnDictionaryText = new PDFTextString(pObj as PDFString).Value;
                    // Example: "Area|Area, Cost|Col0" splits on ',' into two pairs, each trimmed
                    // and split on '|', giving Area→Area and Cost→Col0.
                    m_oColumnDictionary = columnDictionaryText.Split(',').Select(substr => substr.Trim().Split('|')).ToDictionary(item => item[0], item => item[1]);
                }
                else
                {
                    m_oColumnDictionary = new Dictionary<string, string>();
                }
            }
            #endregion
        }
        /// <summary>
        /// TryExtractLabelFromContents only takes the first line as label when the contents have
        /// more lines than this value.
        /// </summary>
        protected virtual int ExpectedNumberOfContentsLines
        {
            get
            {
                return 1;
            }
        }

        #region Utility

        /// <summary>
        /// Links this markup as a reply without moving it or touching its subject, unlike the
        /// InReplyTo setter.
        /// </summary>
        public void SetReplyTo(AnnotationMarkup pInReplyTo)
        {
            m_oInReplyTo = pInReplyTo;
            m_oInReplyTo.AddReply(this);
        }

        /// <summary>
        /// Besides linking, places the reply as a 20 × 18 box at the parent's location and sets its
        /// subject to the reply prefix followed by the parent's subject.
        /// </summary>
        protected virtual void SetInReplyTo(AnnotationMarkup pInReplyTo)
        {
            m_oInReplyTo = pInReplyTo;
            m_oInReplyTo.AddReply(this);
            BBRectangleF parentRect = m_oInReplyTo.Rect;
            m_rRectBox = new BBRectangleF(parentRect.X, parentRect.Y, 20f, 18f);
            m_sSubject = Resources.MsgSubjectRe + m_oInReplyTo.Subject;
        }

        /// <summary>
        /// Builds a group tree from markups that still carry TEMP_ names. A child is linked under
        /// the parent whose TempNameID equals its TempIRT, and it must also have a TempRT. The root
        /// is the first node without a parent in the dictionary's enumeration. If none qualifies,
        /// the first IsGroupedParent markup becomes the root with every other markup as a flat
        /// child.
        /// </summary>
        public static MarkupGroupNode BuildGroupMarkupTree(List<Annotation> annotations)
        {
            List<AnnotationMarkup> markups = annotations.OfType<AnnotationMarkup>().ToList();
            if (markups.Count == 0)
            {
                return null;
            }

            // A single markup is its own tree, whatever its temp keys.
            if (markups.Count == 1)
            {
                return new MarkupGroupNode(markups[0]);
            }

            Dictionary<AnnotationMarkup, MarkupGroupNode> nodes = new Dictionary<AnnotationMarkup, MarkupGroupNode>();
            foreach (AnnotationMarkup pParent in markups)
            {
                // Only markups that named themselves as parents start a node.
                PDFName tempName = pParent.Dict[KEY_TEMP_NAMEID] as PDFName;
                if (tempName == null)
                {
                    continue;
                }

                if (!nodes.TryGetValue(pParent, out MarkupGroupNode parentNode))
                {
                    parentNode = new MarkupGroupNode(pParent);
                    nodes.Add(pParent, parentNode);
                }

                foreach (AnnotationMarkup pChild in markups)
                {
                    if (pChild != null && pChild != pParent && IsTempGrouped(pParent, pChild))
                    {
                        PDFName tempIrt = pChild.Dict[KEY_TEMP_IRT] as PDFName;
                        PDFName tempRt = pChild.Dict[KEY_TEMP_RT] as PDFName;
                        if (tempIrt != null && tempRt != null && tempIrt.Value == tempName.Value)
                        {
                            if (!nodes.TryGetValue(pChild, out MarkupGroupNode childNode))
                            {
                                childNode = new MarkupGroupNode(pChild);
                                nodes.Add(pChild, childNode);
                            }
                            childNode.GroupParent = parentNode;
                            parentNode.GroupChildren.Add(childNode);
                        }
                    }
                }
            }

            // The root is the first parentless node the enumeration returns.
            MarkupGroupNode root = nodes.Values.FirstOrDefault(node => node.GroupParent == null);
            if (root != null)
            {
                return root;
            }

            // Fallback when no temp links were found: null if no markup is a group parent.
            AnnotationMarkup pPrimary = null;
            foreach (AnnotationMarkup pMarkup in markups)
            {
                if (pMarkup.IsGroupedParent)
                {
                    pPrimary = pMarkup;
                    break;
                }
            }

            if (pPrimary == null)
            {
                return null;
            }

            root = new MarkupGroupNode(pPrimary);
            foreach (AnnotationMarkup pMarkup in markups)
            {
                if (!pMarkup.IsGroupedParent)
                {
                    root.GroupChildren.Add(new MarkupGroupNode(pMarkup));
                }
            }

            return root;
        }

        /// <summary>
        /// Turns the TEMP_ names of freshly pasted annotations back into real links. Nesting arrays
        /// get their names replaced, children get IRT pointers and, for groups, RT. Each link is
        /// registered with its parent and the grouped parents are finished once at the end. Every
        /// temporary key is removed along the way.
        /// </summary>
        public static void ResolveTempGroupAndReplyStructure(List<Annotation> pAnnotations)
        {
            List<Annotation> groupedParents = new List<Annotation>();
            List<Annotation> parentsWithoutNesting = new List<Annotation>();

            foreach (Annotation pAnn in pAnnotations)
            {
                PDFName tempName = pAnn.Dict[KEY_TEMP_NAMEID] as PDFName;
                if (tempName == null)
                {
                    continue;
                }

                if (pAnn is AnnotationMarkup pParent)
                {
                    // In the nesting array, each member's TempGroupNestingName is replaced by its
                    // current NameID before the array becomes GroupNesting and is built.
                    if (pParent.Dict[KEY_TEMP_GROUP_NESTING] != null)
                    {
                        PDFArray nesting = pParent.Dict[KEY_TEMP_GROUP_NESTING] as PDFArray;
                        if (nesting != null)
                        {
                            foreach (AnnotationMarkup pMember in pAnnotations.OfType<AnnotationMarkup>())
                            {
                                if (pMember == pAnn || IsTempGrouped(pAnn, pMember))
                                {
                                    PDFName groupName = pMember.Dict[KEY_TEMP_GROUP_NAMEID] as PDFName;
                                    PDFName realName = new PDFName(pMember.NameID);
                                    if (groupName != null)
                                    {
                                        GroupNestingNode.ReplaceName(nesting, groupName, realName);
                                        pMember.Dict.Remove(KEY_TEMP_GROUP_NAMEID);
                                    }
                                }
                            }

                            // The rewritten array takes the place of the temporary one.
                            pParent.Dict[KEY_GROUP_NESTING] = nesting;
                            pParent.Dict.Remove(KEY_TEMP_GROUP_NESTING);
                            pParent.BuildNestedGroupStructure();
                        }
                    }

                    PDFXRefPtr parentPtr = pParent.PDFXRefPtr;
                    bool bGrouped = false;
                    foreach (Annotation pOther in pAnnotations)
                    {
                        if (pOther is AnnotationMarkup pChild && pChild != pParent && IsTempGrouped(pParent, pChild))
                        {
                            PDFName tempIrt = pOther.Dict[KEY_TEMP_IRT] as PDFName;
                            PDFName tempRt = pOther.Dict[KEY_TEMP_RT] as PDFName;
                            // A match gets a real IRT pointer to the parent and a direct parent
                            // link.
                            if (tempIrt != null && tempIrt.Value == tempName.Value)
                            {
                                pChild.Dict[KEY_IRT] = parentPtr;
                                pChild.Dict.Remove(KEY_TEMP_IRT);
                                pChild.m_oInReplyTo = pParent;

                                // Only Group links restore RT. Parents that had no nesting are
                                // noted so their default node subject can be fixed later.
                                bool bIsGroup = tempRt != null && tempRt.Value == KEY_RT_GROUP;
                                if (bIsGroup)
                                {
                                    pChild.Dict[KEY_RT] = tempRt;
                                    pChild.Dict.Remove(KEY_TEMP_RT);
                                    pChild.m_sRT = tempRt.Value;
                                    if (!pParent.HasGroupNesting && !parentsWithoutNesting.Contains(pParent))
                                    {
                                        parentsWithoutNesting.Add(pParent);
                                    }
                                }

                                pChild.BuildInReplyTo();

                                // Group children define their control points while the parent is
                                // in a batch update; the batch ends in the final loop.
                                if (bIsGroup)
                                {
                                    pParent.BeginBatchUpdate();
                                    pChild.DefineControlPoints(pChild.ControlPointData);
                                    bGrouped = true;
                                }
                            }
                        }
                    }

                    if (bGrouped)
                    {
                        groupedParents.Add(pParent);
                        // A nesting tree with empty end nodes is replaced by the default flat
                        // nesting.
                        if (pParent.GroupNesting != null && pParent.GroupNesting.HasEmptyEndNodes)
                        {
                            pParent.CreateDefaultNesting();
                        }
                    }
                }

                // TempNameID is removed from every annotation that had one, whether or not it was
                // a markup.
                pAnn.Dict.Remove(KEY_TEMP_NAMEID);
            }

            // Group name tags are cleared from all annotations, including any that no nesting
            // array referred to.
            foreach (Annotation pAnn in pAnnotations)
            {
                pAnn.Dict.Remove(KEY_TEMP_GROUP_NAMEID);
            }

            foreach (Annotation pParent in groupedParents)
            {
                if (parentsWithoutNesting.Contains(pParent))
                {
                    GroupNestingNode nesting = ((AnnotationMarkup)pParent).GroupNesting;
                    // A parent that had no nesting gets its own subject on the default nesting
                    // root instead of the generic group subject.
                    if (nesting.NodeSubject == Resources.MsgSubjectGroup)
                    {
                        nesting.NodeSubject = ((AnnotationMarkup)pParent).Subject;
                    }
                }

                // Each grouped parent ends its batch, redefines its control points from the linked
                // children, and raises the group event.
                pParent.EndBatchUpdate();
                pParent.DefineControlPoints(pParent.ControlPointData, true);
                pParent.Document.Documents.DoAnnotationGroup(pParent);
            }
        }

        /// <summary>
        /// Two annotations are temp-linked when the parent's TempNameID equals the child's TempIRT;
        /// both names must be present.
        /// </summary>
        private static bool IsTempGrouped(Annotation pParent, Annotation pChild)
        {
            PDFName parentName = pParent.Dict[KEY_TEMP_NAMEID] as PDFName;
            PDFName childIrt = pChild.Dict[KEY_TEMP_IRT] as PDFName;
            return parentName != null && childIrt != null && parentName.Value.Equals(childIrt.Value);
        }

        // The parent markup of the reply is in a are valid markup
        public bool BuildReplyStructure(Dictionary<string, Annotation> pAnnotNameDict = null, Dictionary<PDFXRefPtr, Annotation> pAnnotXrefDict = null)
        {
            // No IRT means no parent: any old link is dropped, this markup builds its own nesting,
            // and false is returned.
            PDFObject pIRTObject = m_oDict[KEY_IRT];
            if (pIRTObject == null)
            {
                RemoveInReplyTo();
                BuildNestedGroupStructure(pAnnotNameDict, pAnnotXrefDict);
                return false;
            }

            bool rewroteDictionary = false;
            AnnotationMarkup pMarkup = null;
            Annotation pAnn;
            // A pointer is looked up in the supplied map first, then on this page.
            if ((pIRTObject is PDFXRefPtr))
            {
                if (pAnnotXrefDict != null &&
                    pAnnotXrefDict.TryGetValue(pIRTObject as PDFXRefPtr, out pAnn))
                {
                    pMarkup = pAnn as AnnotationMarkup;
                }
                else
                {
                    pMarkup = m_oPage.Annotations.Find(pIRTObject as PDFXRefPtr) as AnnotationMarkup;
                }
            }
            else if ((pIRTObject is PDFName))
            {
                // A name is looked up in the supplied map, then on this page, then on the same
                // page of the remote temp document, then in a phantom document's real document.
                if (pAnnotNameDict != null && pAnnotNameDict.ContainsKey((pIRTObject as PDFName).Value))
                {
                    pMarkup = pAnnotNameDict[(pIRTObject as PDFName).Value] as AnnotationMarkup;
                }
                else
                {
                    pMarkup = m_oPage.Annotations.Find((pIRTObject as PDFName).Value) as AnnotationMarkup;
                }

                if ((pMarkup == null) && (m_oDoc.RemoteDocument != null) && (m_oDoc.RemoteDocument.TempDocument != null))
                {
                    pMarkup = m_oDoc.RemoteDocument.TempDocument.DocCatalog.Pages[m_oPage.Index].Annotations.Find((pIRTObject as PDFName).Value) as AnnotationMarkup;
                }

                // This if/else-if pair decides between the phantom fallback and rewriting. A local
                // document, or a remote one that is committing markups, gets its name IRT turned
                // into a pointer, or removed when unresolved, and the method then reports the
                // dictionary as rewritten.
                if ((pMarkup == null) && (m_oDoc is PhantomDocument))
                {
                    pMarkup = ((m_oDoc as PhantomDocument).RealDocument.DocCatalog.Pages[m_oPage.Index].Annotations.Find((pIRTObject as PDFName).Value)) as AnnotationMarkup;
                }
                else if (!m_oDoc.IsRemote || m_oDoc.RemoteDocument.CommitingMarkups)
                {
                    m_oDoc.Edit(m_oDict);
                    if (pMarkup != null)
                    {
                        m_oDict[KEY_IRT] = pMarkup.PDFXRefPtr;
                    }
                    else
                    {
                        m_oDict.Remove(KEY_IRT);
                    }
                    rewroteDictionary = true;
                }
            }
            else if ((pIRTObject is PDFString))
            {
                // A string IRT is always rewritten, to a pointer or to nothing.
                m_oDoc.Edit(m_oDict);
                pMarkup = (m_oPage.Annotations.Find((pIRTObject as PDFString).Value)) as AnnotationMarkup;
                if (pMarkup != null)
                {
                    m_oDict[KEY_IRT] = pMarkup.PDFXRefPtr;
                }
                else
                {
                    m_oDict.Remove(KEY_IRT);
                }

                rewroteDictionary = true;
            }

            if (pMarkup != null)
            {
                // A markup pointing at itself, or at its own reply, is not linked, so no
                // two-markup cycle is formed.
                if ((pMarkup == this) || (pMarkup.InReplyTo == this))
                {
                    return rewroteDictionary;
                }

                // Reset the markup heirarchy in case the markup structure changed
                m_oGroupies.Clear();
                m_oGroupNestingTree = null;

                // The parent's nesting is rebuilt because its set of children may have changed.
                m_oInReplyTo = pMarkup;
                BuildInReplyTo();
                m_oInReplyTo.BuildNestedGroupStructure(pAnnotNameDict, pAnnotXrefDict);
            }

            return rewroteDictionary;
        }

        /// <summary>
        /// Builds the nesting tree from GroupNesting, an array whose first element is the root
        /// subject and whose remaining elements are entries. Example: ("Walls", ref1, ("Doors",
        /// ref2, ref3)) gives a root "Walls" holding ref1 and a subgroup "Doors" with two markups.
        /// </summary>
        public void BuildNestedGroupStructure(Dictionary<string, Annotation> pAnnotNameDict = null, Dictionary<PDFXRefPtr, Annotation> pAnnotXRefDict = null)
        {
            PDFArray pArray = m_oDict[KEY_GROUP_NESTING] as PDFArray;
            if ((pArray != null) && (pArray.Length > 0))
            {
                m_oGroupNestingTree = new GroupNestingNode();

                // Element 0 is always skipped as the subject slot, even when it is not a string.
                if (pArray[0] is PDFString)
                {
                    m_oGroupNestingTree.NodeSubject = new PDFTextString(pArray[0] as PDFString).Value;
                }
                int i = 1;
                while (i < pArray.Length)
                {
                    BuildGroupNestingNode(m_oGroupNestingTree, pArray[i++], pAnnotNameDict, pAnnotXRefDict);
                }
            }
            else
            {
                m_oGroupNestingTree = null;
            }
        }

        /// <summary>
        /// Adds one nesting entry under pNode. Pointers and names become markup nodes when they
        /// resolve; otherwise they become placeholder nodes with an empty subject that keep the raw
        /// entry in NodeDictEntry. Arrays become subgroups built recursively. Entries of any other
        /// type are ignored.
        /// </summary>
        private void BuildGroupNestingNode(GroupNestingNode pNode, PDFObject pGroupEntry, Dictionary<string, Annotation> pAnnotNameDict = null, Dictionary<PDFXRefPtr, Annotation> pAnnotXRefDict = null)
        {
            if (pGroupEntry is PDFXRefPtr)
            {
                Annotation pAnn = null;
                AnnotationMarkup pMarkup = null;
                if (pAnnotXRefDict != null && pAnnotXRefDict.TryGetValue(pGroupEntry as PDFXRefPtr, out pAnn))
                {
                    pMarkup = pAnn as AnnotationMarkup;
                }
                else
                {
                    pMarkup = m_oPage.Annotations.Find(pGroupEntry as PDFXRefPtr) as AnnotationMarkup;
                }
                if (pMarkup != null)
                {
                    pNode.AddChild(pMarkup);
                    return;
                }

                // An unresolved entry is still added to the tree, so the tree keeps every entry of
                // the array.
                GroupNestingNode pNodeAdd = new GroupNestingNode();
                pNodeAdd.NodeSubject = "";
                pNodeAdd.NodeDictEntry = pGroupEntry;
                pNode.AddChild(pNodeAdd);
            }
            else if (pGroupEntry is PDFName)
            {
                AnnotationMarkup pMarkup = null;
                if (pAnnotNameDict != null && pAnnotNameDict.ContainsKey((pGroupEntry as PDFName).Value))
                {
                    pMarkup = pAnnotNameDict[(pGroupEntry as PDFName).Value] as AnnotationMarkup;
                }
                if (pMarkup == null)
                {
                    pMarkup = m_oPage.Annotations.Find((pGroupEntry as PDFName).Value) as AnnotationMarkup;
                }
                if (pMarkup != null)
                {
                    pNode.AddChild(pMarkup);
                    return;
                }

                GroupNestingNode pNodeAdd = new GroupNestingNode();
                pNodeAdd.NodeSubject = "";
                pNodeAdd.NodeDictEntry = pGroupEntry;
                pNode.AddChild(pNodeAdd);
            }
            else if (pGroupEntry is PDFArray)
            {
                // A nested array follows the same layout as the root: subject first, entries after
                // it.
                PDFArray pArray = pGroupEntry as PDFArray;

                GroupNestingNode pNodeAdd = new GroupNestingNode();

                if (pArray[0] is PDFString)
                {
                    pNodeAdd.NodeSubject = new PDFTextString(pArray[0] as PDFString).Value;
                }

                int i = 1;
                while (i < pArray.Length)
                {
                    BuildGroupNestingNode(pNodeAdd, pArray[i++], pAnnotNameDict, pAnnotXRefDict);
                }

                pNode.AddChild(pNodeAdd);
            }
        }

        public void BuildNestedGroupStructureFromTemp()
        {
            // The dictionary is changed under the document's write lock, which is released even if
            // building fails.
            m_oDoc.EnterWriteLock();
            try
            {
                // If we already have the GroupNesting structures, 
                // or if there is already a GroupNesting entry in the m_oDict, 
                // we don't need to do anything.
                if ((GroupNesting == null) && (Dict[KEY_GROUP_NESTING] == null)
                    && Dict.ContainsKey(KEY_TEMP_GROUP_NESTING))
                {
                    Dict[KEY_GROUP_NESTING] = Dict[KEY_TEMP_GROUP_NESTING];
                    BuildNestedGroupStructure();
                }
            }
            finally
            {
                m_oDoc.ExitWriteLock();
            }
        }

        /// <summary>
        /// Registers this markup with its parent; the RT value decides whether it lands among
        /// replies or group children.
        /// </summary>
        protected virtual void BuildInReplyTo()
        {
            m_oInReplyTo.AddReply(this);
        }

        /// <summary>
        /// Unregisters from the parent and clears the link. RT is left as it is.
        /// </summary>
        public virtual void RemoveInReplyTo()
        {
            if (m_oInReplyTo != null)
            {
                m_oInReplyTo.RemoveReply(this);
                m_oInReplyTo = null;
            }
        }

        /// <summary>
        /// Null when no remote ID string is stored.
        /// </summary>
        internal string RemoteID
        {
            get
            {
                PDFString pRemoteData = m_oDict[KEY_REMOTE_ID] as PDFString;
                if (pRemoteData == null)
                {
                    return null;
                }
                return pRemoteData.Value;
            }
        }

        /// <summary>
        /// True when the remote markup says so, when this markup's own remote ID equals pUserID, or
        /// when any reply, status object or the marked object was made by that user, checked
        /// recursively. A markup without a remote ID returns false without checking its children.
        /// </summary>
        internal bool IsMadeByUserID(string pUserID)
        {
            if (this.RemoteMarkup != null && this.RemoteMarkup.IsCreatedBy(pUserID))
                return true;

            PDFString pRemoteData = m_oDict[KEY_REMOTE_ID] as PDFString;
            if (pRemoteData == null)
            {
                return false;
            }

            if (pRemoteData.Value == pUserID)
            {
                return true;
            }

            // The recursion runs through replies, then status objects, then the marked object.
            foreach (AnnotationMarkup pAnn in m_oReplies)
            {
                if (pAnn.IsMadeByUserID(pUserID))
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

            if ((m_oMarkedObj != null) && (m_oMarkedObj.IsMadeByUserID(pUserID)))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region XFDF
        /// <summary>
        /// The base elements are written first, followed by the markup-specific XFDF elements.
        /// </summary>
        internal override void ExportComments(XmlWriter pXmlTextWriter, List<string> pGlobalIDs)
        {
            base.ExportComments(pXmlTextWriter, pGlobalIDs);
            ExportXFDF(pXmlTextWriter, pGlobalIDs);
        }

        /// <summary>
        /// Writes subject, creation date, author and parent name, then wraps replies, status
        /// history, the marked object, group children and the popup in their own elements. Each
        /// wrapped item is exported recursively through ExportComments.
        /// </summary>
        private void ExportXFDF(XmlWriter pXmlTextWriter, List<string> pGlobalIDs)
        {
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
                foreach (AnnotationMarkup pMarkup in m_oReplies)
                {
                    pXmlTextWriter.WriteStartElement("Reply");
                    pMarkup.ExportComments(pXmlTextWriter, pGlobalIDs);
                    pXmlTextWriter.WriteEndElement();
                }
                pXmlTextWriter.WriteEndElement();
            }

            if (m_oReviewObjs.Count > 0)
            {
                pXmlTextWriter.WriteStartElement("StatusHistory");
                foreach (AnnotationText item in m_oReviewObjs)
                {
                    pXmlTextWriter.WriteStartElement("Status");
                    item.ExportComments(pXmlTextWriter, pGlobalIDs);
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
        #endregion

        #region Delete
        internal override void DeleteBefore()
        {
            if (m_oAction != null)
            {
                // Figure out how many times this action is referenced, Edit + DropAction will 
                // check to see if it reaches a zero state and therefore should be deleted
                m_oAction.LoadReferenceCount();
            }
            base.DeleteBefore();
        }

        /// <summary>
        /// The action is dropped before the base deletion, so its reference handling sees this
        /// markup leave.
        /// </summary>
        internal override void Delete(bool pWillReAdd)
        {
            DropAction(false);
            base.Delete(pWillReAdd);
        }

        /// <summary>
        /// Not recoverable when called from Delete; the flag is passed on to the action's
        /// ProcessDrop.
        /// </summary>
        internal void DropAction(bool pRecoverable)
        {
            if (m_oAction != null)
            {
                m_oAction.ProcessDrop(this, pRecoverable);
                m_oAction = null;
            }
        }
        #endregion

        internal virtual void VerifyGroupStructure()
        {
        }

        public virtual bool TreatAsGroup => true;

        #endregion // Methods

        #region 3D 2D Markups

        // Internal interface uses
        internal void Build3DMarkupExData()
        {
            // Creates the 3D binding from ExData only when there is no binding yet and 3D markup
            // views are not disabled by the remote document.
            if ((m_oMarkup3DExternalData == null) &&
                (m_oDict != null) &&
                m_oDict.ContainsKey(KEY_EXDATA))
            {
                // Don't create the 3d data if 3dMarkupViews is not supported 
                if (m_oDoc != null && m_oDoc.RemoteDocument != null &&
                    (m_oDoc.RemoteDocument.Enable3DMarkupViews == false))
                {
                    return;
                }

                m_oMarkup3DExternalData = new Markup3DExternalData(this, m_oDoc.GetXRefItem(m_oDict[KEY_EXDATA]) as PDFDictionary);
            }
        }

        /// <summary>
        /// Only phantom documents re-parse an existing binding from ExData; everything else keeps
        /// the binding as it is.
        /// </summary>
        internal void RebindAnnotation3D()
        {
            if (m_oDoc is PhantomDocument && m_oMarkup3DExternalData != null)
            {
                m_oMarkup3DExternalData.Parse(this, m_oDoc.GetXRefItem(m_oDict[KEY_EXDATA]) as PDFDictionary);
            }
        }

        #region External interface
        /// <summary>
        /// The previously bound 3D annotation is passed to listeners, since the binding is already
        /// gone when they are called.
        /// </summary>
        public void UnbindAnnotation3D()
        {
            if (m_oMarkup3DExternalData != null)
            {
                var ann = this.Annotation3D;
                m_oMarkup3DExternalData = null;
                m_oDict.Remove(KEY_EXDATA);
                m_oDoc.Documents.DoAnnotation3DMarkupChanged(ann, this);
            }
        }

        /// <summary>
        /// These three queries return false when the markup has no 3D binding.
        /// </summary>
        public bool InAnnotation3DView(Annotation3D pAnnotation3D)
        {
            return (m_oMarkup3DExternalData == null) ? false : m_oMarkup3DExternalData.InView(pAnnotation3D);
        }

        public bool InAnnotation3DViewByID(Annotation3D pAnnotation3D, View3D pView)
        {
            return (m_oMarkup3DExternalData == null) ? false : m_oMarkup3DExternalData.InViewByID(pAnnotation3D, pView);
        }

        public bool InAnnotation3D(Annotation3D pAnnotation3D)
        {
            return (m_oMarkup3DExternalData == null) ? false : ReferenceEquals(m_oMarkup3DExternalData.Annotation3D, pAnnotation3D);
        }

        /// <summary>
        /// Empty when the markup has no binding or its view is not resolved.
        /// </summary>
        public string View3DName
        {
            get
            {
                if (m_oMarkup3DExternalData != null)
                {
                    var view3D = m_oMarkup3DExternalData.View3D;
                    if (view3D == null)
                    {
                        return String.Empty;
                    }

                    return view3D.ExternalName;
                }

                return String.Empty;
            }
        }

        public View3D View3D
        {
            get
            {
                return m_oMarkup3DExternalData != null
                    ? m_oMarkup3DExternalData.View3D
                    : null;
            }
        }

        public Annotation3D Annotation3D
        {
            get
            {
                return m_oMarkup3DExternalData != null
                    ? m_oMarkup3DExternalData.Annotation3D
                    : null;
            }
        }
        #endregion // External interface

        #endregion 3D 2D Markups

        /// <summary>
        /// The remote file name is used for remote documents, and the local file name otherwise;
        /// only the name part is returned, without directories.
        /// </summary>
        public string GetDocumentFileName()
        {
            var doc = this.Document;
            string filename;
            if (doc.RemoteDocument != null)
            {
                filename = doc.RemoteDocument.RemoteFileName;
            }
            else
            {
                filename = doc.FileName;
            }

            filename = Path.GetFileName(filename);

            return filename;
        }

        public string GetCommentText()
        {
            var comment = this.Contents;
            return comment;
        }

        /// <summary>
        /// The text of the latest state comes from its model's UI text, or is the raw state when
        /// the model is unknown. Without any state, the default state of the preferred model is
        /// shown, or an empty string.
        /// </summary>
        public string GetLatestStatusText()
        {
            var lastState = this.StateLatest;
            string status = String.Empty;
            if (lastState != null)
            {
                var model = this.Document.StateModels[lastState.StateModel];
                status = model != null ? model.LookupUIText(lastState.State) : lastState.State;
            }
            else
            {
                // The model named in preferences supplies the default status text.
                string modelName = APreferences.Keg.DefaultStateModel;
                var model = this.Document.StateModels[modelName];
                status = model != null ? model.LookupUIText(model.DefaultState) : String.Empty;
            }

            return status;
        }

        /// <summary>
        /// The name of the markup's optional content group; empty when it has none or the group is
        /// not an OCGroup.
        /// </summary>
        public string GetLayerName()
        {
            var oc = GetOptionalContentGroup() as OCGroup;
            return oc != null ? oc.Name : String.Empty;
        }

        /// <summary>
        /// Point used to decide which space holds the markup: the default anchor control point, or
        /// Location when there is none.
        /// </summary>
        protected BBPointF AnchorPoint
        {
            get
            {
                var cp = ControlPointDefaultAnchor;
                return cp == null ? Location : cp.PointF;
            }
        }

        protected virtual bool InSpace(Space pSpace)
        {
            return pSpace.Contains(AnchorPoint);
        }

        /// <summary>
        /// Returns the innermost space that contains the anchor point, taking the first match at
        /// each level. Example: with a building holding floor 1 holding room A, and the anchor in
        /// room A, room A is returned; with no match, current is returned.
        /// </summary>
        protected virtual Space FindSpace(Space current, IEnumerable<Space> spaces)
        {
            foreach (var Space in spaces)
            {
                if (InSpace(Space))
                {
                    // The matched space is passed as the list to search, so the next level looks
                    // among its sub-spaces.
                    return FindSpace(Space, Space);
                }
            }
            return current;
        }

        public bool IsInSpace => Space != null;

        /// <summary>
        /// Group children report their parent's space and replies report none, as long as
        /// TreatAsGroup is true. Phantom documents use the spaces of the real document's page.
        /// </summary>
        public Space Space
        {
            get
            {
                // A reply, as opposed to a group child, is never placed in a space.
                if ((m_oInReplyTo != null) && TreatAsGroup)
                {
                    if (m_sRT == KEY_RT_GROUP)
                    {
                        return m_oInReplyTo.Space;
                    }
                    return null;
                }

                List<Space> spaces;
                if (m_oDoc is PhantomDocument phantDoc && phantDoc.RealDocument is Document)
                {
                    spaces = ((Document)phantDoc.RealDocument).DocCatalog.Pages[m_oPage.Index].Spaces;
                }
                else
                {
                    spaces = m_oPage.Spaces;
                }

                if (spaces == null || spaces.Count == 0)
                {
                    return null;
                }

                return FindSpace(null, spaces);
            }
        }

        public string GetSpace()
        {
            var space = Space;
            return space == null ? String.Empty : space.FullTitle;
        }

        public int? Get3DViewID()
        {
            return m_oMarkup3DExternalData != null
                ? m_oMarkup3DExternalData.View3D?.RemoteID
                : null;
        }

        internal List<AnnotationText> ReviewObjs => m_oReviewObjs;

        /// <summary>
        /// A new array sorted by modification date, oldest first, is built on every read.
        /// </summary>
        public AnnotationMarkup[] Replies => SortMarkupAnnotationsByDate(m_oReplies).ToArray();

        /// <summary>
        /// The setter goes through SetInReplyTo, which also moves the markup and prefixes its
        /// subject; SetReplyTo only links.
        /// </summary>
        public AnnotationMarkup InReplyTo
        {
            get => m_oInReplyTo;
            set => SetInReplyTo(value);
        }

        /// <summary>
        /// Follows InReplyTo up to the topmost markup. Throws when a markup repeats in the chain.
        /// Returns null when this markup has no parent, not the markup itself.
        /// </summary>
        public AnnotationMarkup InReplyToRoot
        {
            get
            {
                AnnotationMarkup replyTo = InReplyTo;
                HashSet<AnnotationMarkup> seenMarkups = new HashSet<AnnotationMarkup>();
                seenMarkups.Add(this);
                while (replyTo != null)
                {
                    // The seen set starts with this markup, so a chain that loops back to it is
                    // caught as well.
                    if (seenMarkups.Contains(replyTo))
                    {
                        throw new InvalidOperationException(Resources.ErrStrCircularReference);
                    }
                    seenMarkups.Add(replyTo);

                    var next = replyTo.InReplyTo;
                    if (next == null)
                    {
                        break;
                    }

                    replyTo = next;
                }

                return replyTo;
            }
        }

        #region Private Methods

        /// <summary>
        /// Files a child by its RT. Group children go into the group list once and invalidate the
        /// group box; any other RT, including null, makes a reply. A group child's attachments are
        /// moved to the parent inside a named batch, and the child's own list is cleared.
        /// </summary>
        internal void AddReply(AnnotationMarkup pAnnotation)
        {
            switch (pAnnotation.RT)
            {
                default:
                case KEY_RT_R:
                    if (!m_oReplies.Contains(pAnnotation))
                    {
                        m_oReplies.Add(pAnnotation);
                    }
                    break;
                case KEY_RT_GROUP:
                    if (!m_oGroupies.Contains(pAnnotation))
                    {
                        m_oGroupies.Add(pAnnotation);
                        ClearCache();
                    }
                    // This runs every time a group child with attachments is added, so attachments
                    // always end up on the parent.
                    if (pAnnotation.Attachments.Count > 0)
                    {
                        try
                        {
                            m_oDoc.Documents.DoBatchAnnotationBegin(m_oDoc, "*RepairAttachments");
                            Edit();
                            AddAttachmentsInternal(pAnnotation.Attachments);
                            Rebuild(false, true);
                            pAnnotation.Edit();
                            pAnnotation.ClearAttachments();
                            pAnnotation.Rebuild(false, true);
                        }
                        finally
                        {
                            m_oDoc.Documents.DoBatchAnnotationEnd(m_oDoc);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only AnnotationText instances are looked up in the reply list; every other markup is
        /// looked up in the group list.
        /// </summary>
        internal void RemoveReply(AnnotationMarkup pAnnotation)
        {
            int nIndex;

            if (pAnnotation is AnnotationText pTextAnnot)
            {
                nIndex = m_oReplies.IndexOf(pTextAnnot);
                if (nIndex >= 0)
                {
                    m_oReplies.RemoveAt(nIndex);
                    return;
                }
            }

            nIndex = m_oGroupies.IndexOf(pAnnotation);
            if (nIndex >= 0)
            {
                m_oGroupies.RemoveAt(nIndex);
            }
        }

        /// <summary>
        /// The same status object is kept only once.
        /// </summary>
        internal void AddStatus(AnnotationText pText)
        {
            if (!m_oReviewObjs.Contains(pText))
            {
                m_oReviewObjs.Add(pText);
            }
        }

        /// <summary>
        /// In a phantom document the reply is created on the real document's page. Assigning
        /// InReplyTo sizes it at the parent and prefixes its subject before it is rebuilt.
        /// </summary>
        public AnnotationText AddReplyTo()
        {
            Page page = m_oPage;
            if (m_oDoc is PhantomDocument)
            {
                page = ((PhantomDocument)m_oDoc).RealDocument.DocCatalog.Pages[m_oPage.Index];
            }
            AnnotationText pText = page.Annotations.Add(AnnotationTypeEnu.Text) as AnnotationText;
            pText.InReplyTo = this;
            pText.Rebuild();
            return pText;
        }

        /// <summary>
        /// Adds a status annotation at the end of the status chain. It starts from the marked
        /// object when there is one and follows the latest review objects to the end. The new
        /// status is hidden and printable, and its properties (comment, colour) are then applied to
        /// the whole group.
        /// </summary>
        public AnnotationText AddState(string pStateModel, string pState)
        {
            // find the parent for the new state
            var parent = this;

            if (this.MarkedObj != null)
            {
                parent = this.MarkedObj;
            }

            // Each state hangs under the previous latest one, so the history forms a chain.
            AnnotationMarkup pSecondaryAnn = parent.PrimaryReviewObj;
            while (pSecondaryAnn != null)
            {
                parent = pSecondaryAnn;
                pSecondaryAnn = parent.PrimaryReviewObj;
            }

            // create the new state and define its properties
            Page page = m_oPage;
            if (m_oDoc is PhantomDocument)
            {
                page = ((PhantomDocument)m_oDoc).RealDocument.DocCatalog.Pages[m_oPage.Index];
            }
            var annText = page.Annotations.Add(AnnotationTypeEnu.Text) as AnnotationText;
            annText.StateModel = pStateModel;
            annText.State = pState;
            annText.InReplyTo = parent;
            // Hidden, Print, NoZoom and NoRotate keep the status annotation out of view while it
            // is still stored and printed.
            annText.Flags = (uint)(AnnotFlags.Hidden | AnnotFlags.Print | AnnotFlags.NoZoom | AnnotFlags.NoRotate);
            annText.Rebuild();

            m_oDoc.Documents.DoAnnotationParentUpdate(this);

            // The mod date is updated when the status properties are applied.
            ProcessStatusPropertiesUpdate(pStateModel, pState, true);

            return annText;
        }

        /// <summary>
        /// Deletes replies, status objects and the marked object from the page, then lets the base
        /// class delete the rest. The loops run over array copies, so the lists can change while
        /// annotations are deleted.
        /// </summary>
        public override void DeleteAllChildren()
        {
            if (m_oReplies.Count > 0)
            {
                // Delete all children
                foreach (AnnotationMarkup pAnn in m_oReplies.ToArray())
                {
                    m_oPage.Annotations.Delete(pAnn);
                }
                m_oReplies.Clear();
            }

            //Delete all reviews.
            foreach (AnnotationText pAnn in m_oReviewObjs.ToArray())
            {
                m_oPage.Annotations.Delete(pAnn);
            }

            m_oReviewObjs.Clear();

            //Delete all MarkedObj
            if (m_oMarkedObj != null)
            {
                m_oPage.Annotations.Delete(m_oMarkedObj);
                m_oMarkedObj = null;
            }

            //Let annotation base class take over here.
            base.DeleteAllChildren();
        }

        /// <summary>
        /// Removes children that carry a remote ID from the lists only, without deleting them; the
        /// loops run backwards so removals do not shift the indices still to visit.
        /// </summary>
        internal void DropRemoteChildren()
        {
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

            if ((m_oMarkedObj != null) && (m_oMarkedObj.RemoteID != null))
            {
                m_oMarkedObj = null;
            }
        }

        #endregion

        #region State and Marked

        /// <summary>
        /// The most recent status object by modification date. Ties keep list order, so the
        /// later-added one wins.
        /// </summary>
        internal AnnotationText PrimaryReviewObj
        {
            get
            {
                if (m_oReviewObjs.Count > 0)
                {
                    List<AnnotationText> pList = SortTextAnnotationsByDate(m_oReviewObjs);
                    return pList[pList.Count - 1];
                }

                return null;
            }
        }

        internal AnnotationText MarkedObj
        {
            get => m_oMarkedObj;
            set => m_oMarkedObj = value;
        }

        /// <summary>
        /// When the remote document colours markups by status, the latest status colour replaces
        /// the stroke colour, unless that colour is transparent.
        /// </summary>
        public override BBColor Color
        {
            get
            {
                var stateHistoryColor = GetStateHistoryColor();
                if (stateHistoryColor.HasValue && !IsColorTransparent(m_oColor))
                    return stateHistoryColor.Value;

                return m_oColor;
            }
            set => m_oColor = value;
        }

        /// <summary>
        /// Throws NotSupportedException for types without fill. InteriorColorUnsafe gives the same
        /// value without the check.
        /// </summary>
        public override BBColor InteriorColor
        {
            get
            {
                if (!SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill))
                {
                    throw new NotSupportedException(Resources.ErrMsgInteriorColorNotSupported);
                }

                return InteriorColorUnsafe;
            }
            set
            {
                if (!SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill))
                {
                    throw new NotSupportedException(Resources.ErrMsgInteriorColorNotSupported);
                }

                m_oInteriorColor = value;
            }
        }

        /// <summary>
        /// The status colour replaces the fill only when the fill is not transparent, so a
        /// transparent fill stays transparent.
        /// </summary>
        protected BBColor InteriorColorUnsafe
        {
            get
            {
                var stateHistoryColor = GetStateHistoryColor();
                if (stateHistoryColor.HasValue && !IsColorTransparent(m_oInteriorColor))
                    return stateHistoryColor.Value;

                return m_oInteriorColor;
            }
        }

        public bool HasSessionStateHistoryColor => GetStateHistoryColor().HasValue;

        /// <summary>
        /// Status colours exist only in remote documents that support implicit colour by status and
        /// that have a status catalog. A group child uses its parent's history when the parent has
        /// one. The newest state with properties decides, even when its colour is null.
        /// </summary>
        protected BBColor? GetStateHistoryColor()
        {
            if (m_oDoc == null ||
                m_oDoc.RemoteDocument == null ||
                !m_oDoc.RemoteDocument.SupportsImplicitMarkupColorByStatus ||
                m_oDoc.DocCatalog == null ||
                m_oDoc.DocCatalog.BSIStatus == null)
            {
                return null;
            }

            // A grouped child whose parent has no history falls back to its own.
            var stateHistory = IsGroupedChild && this.GroupParent is AnnotationMarkup gp && gp.StateHistory != null ? gp.StateHistory : this.StateHistory;
            if (stateHistory == null)
                return null;

            BSIStatus status = m_oDoc.DocCatalog.BSIStatus;
            // Search backwards for our latest available color.
            for (int i = stateHistory.Count(); i > 0; --i)
            {
                // The history is oldest first, so the scan from the end finds the newest state
                // first.
                var item = stateHistory[i - 1];
                var props = status.GetProperties(item.StateModel, item.State);
                if (props != null)
                {
                    return props.Color;
                }
            }

            return null;
        }

        /// <summary>
        /// In status-coloured remote documents, the latest status comment replaces the stored
        /// contents when read.
        /// </summary>
        public override string Contents
        {
            get
            {
                var stateHistory = GetStateHistoryComment();
                return stateHistory != null ? stateHistory : m_sContents;
            }
            set
            {
                m_sContents = value;
                // Clearing the contents clears the rich text body too, so an empty comment does
                // not show old rich text.
                if (m_oRichText?.Count > 0 && string.IsNullOrEmpty(m_sContents))
                {
                    m_oRichText.Body.Clear();
                }
            }
        }

        /// <summary>
        /// For measures, drops the label line from the front of the contents. Example: "Room A\r12
        /// sq ft" with label "Room A" shown gives "12 sq ft". Empty contents fall back to the
        /// label.
        /// </summary>
        public string ContentsWithoutLabel
        {
            get
            {
                string contents = this.Contents;
                //chop off the label if one is hanging on the front
                if (IsMeasure)
                {
                    if (!String.IsNullOrEmpty(contents))
                    {
                        int newlineCount = contents.Count(c => c == '\r');
                        if ((newlineCount > 0)
                            && (ShowLabel == true)
                            && (!String.IsNullOrEmpty(Label))
                            && (contents.Contains(Label)))
                        {
                            // Only the first line is removed, and only when the label is shown,
                            // non-empty and appears somewhere in the contents.
                            contents = contents.Substring(contents.IndexOf('\r') + 1);
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(Label))
                        {
                            contents = Label;
                        }
                    }
                }

                return contents;
            }
        }

        /// <summary>
        /// Same conditions as the status colour, but for the comment. A group parent that is not a
        /// free text defers to its free-text child. Only the first free-text child of a parent
        /// inherits the parent's history; other children use their own.
        /// </summary>
        protected string GetStateHistoryComment()
        {
            if (m_oDoc == null ||
                m_oDoc.RemoteDocument == null ||
                !m_oDoc.RemoteDocument.SupportsImplicitMarkupColorByStatus ||
                m_oDoc.DocCatalog == null ||
                m_oDoc.DocCatalog.BSIStatus == null)
            {
                return null;
            }

            AnnotationText[] stateHistory = StateHistory;
            // A callout in the group shows the comment, so the parent itself returns none.
            if ((this is not AnnotationFreeText) && (IsGroupedParent == true))
            {
                if (this.m_oGroupies.Any(a => a is AnnotationFreeText))
                {
                    return null;
                }
            }

            // Only the callout, the parent's first free-text child, takes over the parent's status
            // history.
            if (IsGroupedChild)
            {
                if (this.GroupParent is AnnotationMarkup mp)
                {
                    if (!(mp is AnnotationFreeText))
                    {
                        if (mp.StateHistory != null)
                        {
                            if (mp.m_oGroupies.FirstOrDefault(a => a is AnnotationFreeText) == this)
                            {
                                stateHistory = mp.StateHistory;
                            }
                        }
                    }
                }
            }

            if (stateHistory == null)
                return null;

            BSIStatus status = m_oDoc.DocCatalog.BSIStatus;
            // Search backwards for our latest available comment.
            for (int i = stateHistory.Count(); i > 0; --i)
            {
                var item = stateHistory[i - 1];
                var props = status.GetProperties(item.StateModel, item.State);
                if (props != null)
                {
                    return props.Comment;
                }
            }

            return null;
        }

        /// <summary>
        /// All status objects of this markup and of its marked object, including nested ones,
        /// sorted oldest first. Null when there are none.
        /// </summary>
        public AnnotationText[] StateHistory
        {
            get
            {
                List<AnnotationText> pList = new List<AnnotationText>();
                var pReviewObjs = m_oReviewObjs;
                BuildStateHistory(pList, pReviewObjs);

                if (MarkedObj != null)
                {
                    BuildStateHistory(pList, MarkedObj.m_oReviewObjs);
                }

                if (pList.Count == 0) { return null; }
                
                pList = SortTextAnnotationsByDate(pList);

                return pList.ToArray();
            }
        }

        private void BuildStateHistory(List<AnnotationText> pList, List<AnnotationText> pReviewObjs)
        {
            // create a stateHistory of all objects that are child objects of this 'pList' (can be MarkedObj or Annotation).
            // The root objs of interest are the ones that are 'non-leaves' and in the final list create a result sorted by
            // modification date descending (i.e. latset state at the beginning to the oldest at the end)
            // non-leaves are objects that have child objects.

            Stack<AnnotationText> pStack = new Stack<AnnotationText>();
            // Objects are pushed oldest first, so the newest is popped first, giving a depth-first
            // walk from the newest status.
            foreach (AnnotationText pText in SortTextAnnotationsByDate(pReviewObjs))
            {
                pStack.Push(pText);
            }

            while (pStack.Any())
            {
                AnnotationText pText = pStack.Pop();
                pList.Add(pText);

                if (pText.m_oReviewObjs.Any())
                {
                    foreach (AnnotationText item in SortTextAnnotationsByDate(pText.m_oReviewObjs))
                    {
                        // An object already in the result is not pushed again.
                        if (!pList.Contains(item))
                            pStack.Push(item);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the marked object's latest status, or from this markup's own when the marked
        /// object has none. It then follows the latest review object of each status until one has
        /// none, and that status is the current one.
        /// </summary>
        public AnnotationText StateLatest
        {
            get
            {
                AnnotationText pAnn = null;
                if (MarkedObj != null)
                {
                    pAnn = MarkedObj.PrimaryReviewObj;
                    if (pAnn == null) { pAnn = PrimaryReviewObj; }
                }
                else
                {
                    pAnn = PrimaryReviewObj;
                }

                if (pAnn == null)
                {
                    return null;
                }

                // Try to find at the end of the line any thing we may not exhausted yet.
                while (true)
                {
                    // Each step moves to the newest status of the current one; the loop ends at a
                    // status without review objects.
                    AnnotationText pTextStatus = pAnn.PrimaryReviewObj;
                    if (pTextStatus == null)
                    {
                        return pAnn;
                    }

                    pAnn = pTextStatus;
                }
            }
        }

        /// <summary>
        /// The newest status for each state model. Example: history Open(A), Done(B), Closed(A)
        /// gives Closed(A) and Done(B), newest first.
        /// </summary>
        public AnnotationText[] StatesLatest
        {
            get
            {
                var stateHistory = StateHistory;
                if (stateHistory == null || stateHistory.Length == 0) return null;

                HashSet<string> seenModels = new HashSet<string>();
                List<AnnotationText> latestStates = new List<AnnotationText>();

                // Scanning from the end of the oldest-first history means the first entry per
                // model is its newest.
                for (int i = stateHistory.Length - 1; i >= 0; --i)
                {
                    var status = stateHistory[i];
                    if (!seenModels.Contains(status.StateModel))
                    {
                        seenModels.Add(status.StateModel);
                        latestStates.Add(status);
                    }
                }

                return latestStates.ToArray();
            }
        }

        /// <summary>
        /// Sorts through the markup version and casts back, so every item must be an
        /// AnnotationText.
        /// </summary>
        protected List<AnnotationText> SortTextAnnotationsByDate(List<AnnotationText> pList)
        {
            List<AnnotationMarkup> tmp = new List<AnnotationMarkup>();
            foreach (AnnotationMarkup item in pList)
            {
                tmp.Add(item);
            }

            List<AnnotationMarkup> resultTmp = SortMarkupAnnotationsByDate(tmp);

            List<AnnotationText> result = new List<AnnotationText>();
            foreach (AnnotationText item in resultTmp)
            {
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Buckets markups by modification date and emits the buckets in ascending date order.
        /// Items with the same date keep their input order, so the result is a stable oldest-first
        /// sort.
        /// </summary>
        protected List<AnnotationMarkup> SortMarkupAnnotationsByDate(List<AnnotationMarkup> pList)
        {
            Dictionary<DateTime, List<AnnotationMarkup>> pDict = new Dictionary<DateTime, List<AnnotationMarkup>>();
            foreach (AnnotationMarkup pAnnMarkup in pList)
            {
                List<AnnotationMarkup> tmpList = null;
                if (pDict.TryGetValue(pAnnMarkup.ModDate, out tmpList))
                {
                    tmpList.Add(pAnnMarkup);
                }
                else
                {
                    tmpList = new List<AnnotationMarkup>();
                    tmpList.Add(pAnnMarkup);
                    pDict[pAnnMarkup.ModDate] = tmpList;
                }
            }

            List<DateTime> pDates = new List<DateTime>(pDict.Keys);
            pDates.Sort();

            List<AnnotationMarkup> pResult = new List<AnnotationMarkup>();
            for (int i = 0; i < pDates.Count; i++)
            {
                foreach (AnnotationMarkup pAnnMarkup in pDict[pDates[i]])
                {
                    pResult.Add(pAnnMarkup);
                }
            }

            return pResult;
        }

        /// <summary>
        /// True only when the marked object uses the "Marked" model with state "Marked"; any other
        /// model or state reads as false.
        /// </summary>
        public bool Checked
        {
            get
            {
                AnnotationText pObj = MarkedObj;
                if (pObj != null)
                {
                    if (pObj.StateModel == "Marked")
                    {
                        switch (pObj.State)
                        {
                            case "Marked":
                                return true;
                            case "Unmarked":
                                return false;
                        }
                    }
                }

                return false;
            }

            set
            {
                AnnotationText pObj = MarkedObj;
                // The first use creates a hidden status text linked to this markup; later changes
                // only edit its state.
                if (pObj == null)
                {
                    pObj = m_oPage.Annotations.Add(AnnotationTypeEnu.Text) as AnnotationText;
                    pObj.StateModel = "Marked";
                    pObj.State = (value == true) ? "Marked" : "Unmarked";
                    pObj.InReplyTo = this;
                    pObj.Flags = (uint)(AnnotFlags.Hidden | AnnotFlags.Print | AnnotFlags.NoZoom
                        | AnnotFlags.NoRotate);
                }
                else
                {
                    pObj.Edit();
                    pObj.State = (value == true) ? "Marked" : "Unmarked";
                }
                pObj.Rebuild();
                m_oDoc.Documents.DoAnnotationParentUpdate(this);
            }
        }

        /// <summary>
        /// Applies a status's comment and colour to the whole group. Nothing happens when there is
        /// no status catalog or the state has no properties. The comment goes only to the callout
        /// (the first free text in the group, or this markup) and to count measures. The colour
        /// goes to every member.
        /// </summary>
        internal void ProcessStatusPropertiesUpdate(string pStateModel, string pState, bool pUpdateModDate)
        {
            BSIStatus pStatus = m_oDoc.DocCatalog.BSIStatus;
            if (pStatus == null)
            {
                return;
            }

            BSIStatusProperties pProperties = pStatus.GetProperties(pStateModel, pState);
            if (pProperties == null)
            {
                return;
            }

            var commentToSet = pProperties.Comment;
            var colorToSet = pProperties.Color;

            var group = GetGroup();
            // The callout is the group's first free text, or this markup when the group has none.
            var callout = group.FirstOrDefault(a => a is AnnotationFreeText) ?? this;
            foreach (AnnotationMarkup markup in group)
            {
                markup.Edit();

                if (commentToSet != null)
                {
                    if (callout == markup || (markup is AnnotationMeasureCount))
                        SetMarkupStatusComment(markup, commentToSet);
                }

                if (colorToSet.HasValue)
                {
                    SetMarkupStatusColor(markup, colorToSet.Value);
                }
                // The flag is raised only around each member's Rebuild.
                markup.SuppressStatusUpdateChatMessage = true;
                markup.Rebuild(pUpdateModDate, true);
                markup.SuppressStatusUpdateChatMessage = false;
            }
        }

        /// <summary>
        /// Both the plain contents and the rich text get the status comment.
        /// </summary>
        private void SetMarkupStatusComment(AnnotationMarkup pMarkup, string comment)
        {
            pMarkup.Contents = comment;
            if (pMarkup.RichText != null)
            {
                pMarkup.RichText.LoadFlatText(comment);
            }
        }

        /// <summary>
        /// Recolours font, line end, line and fill where the type supports them. A colour that is
        /// transparent stays transparent. Font colour needs the markup to have rich text.
        /// </summary>
        private static void SetMarkupStatusColor(AnnotationMarkup pMarkup, BBColor pColor)
        {
            if (pMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFont))
            {
                pMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
            }

            if (pMarkup is AnnotationFreeText pFreeText)
            {
                if (pFreeText.SupportedProperties.HasFlag(AnnotationPropertyEnu.LineEndInteriorColor)
                    && !IsColorTransparent(pFreeText.LineEndColor))
                {
                    pFreeText.LineEndColor = pColor;
                }

                if (pFreeText.SupportedProperties.HasFlag(AnnotationPropertyEnu.Color)
                    && !IsColorTransparent(pFreeText.LineColor))
                {
                    pFreeText.LineColor = pColor;
                }
            }
            else
            {
                if (pMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.Color)
                    && !IsColorTransparent(pMarkup.Color))
                {
                    pMarkup.Color = pColor;
                }

                if (pMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill)
                    && !IsColorTransparent(pMarkup.InteriorColor))
                {
                    pMarkup.InteriorColor = pColor;
                }
            }
        }
        #endregion

        #region Group Support
        public bool IsGrouped => IsGroupedChild || IsGroupedParent;

        /// <summary>
        /// A real link with RT Group, or a TempRT of Group left from a paste, makes the markup a
        /// group child.
        /// </summary>
        public bool IsGroupedChild
        {
            get
            {
                if ((m_oInReplyTo != null) && (m_sRT == KEY_RT_GROUP))
                {
                    return true;
                }

                PDFName temp = m_oDict[KEY_TEMP_RT] as PDFName;
                if ((temp != null) && (temp.Value == KEY_RT_GROUP))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Children make a parent, and so does a pending TempNameID, except on count measures.
        /// GetData also writes TempNameID for markups that only have replies, so those count as
        /// parents until the paste is resolved.
        /// </summary>
        public override bool IsGroupedParent
        {
            get
            {
                if (m_oGroupies.Count > 0)
                {
                    return true;
                }

                if ((m_oDict[KEY_TEMP_NAMEID] != null) && !(this is AnnotationMeasureCount))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Only a child with RT Group has a group parent; the setter is ignored for any other RT.
        /// </summary>
        public Annotation GroupParent
        {
            get
            {
                if (m_sRT != KEY_RT_GROUP)
                {
                    return null;
                }

                return m_oInReplyTo;
            }
            set
            {
                if (m_sRT == KEY_RT_GROUP)
                {
                    m_oInReplyTo = value as AnnotationMarkup;
                }
            }
        }

        public int GroupChildrenCount => m_oGroupies.Count;

        /// <summary>
        /// Returns a copy, so callers cannot change the group list.
        /// </summary>
        public IReadOnlyList<AnnotationMarkup> GetGroupChildren()
        {
            return m_oGroupies.ToList();
        }

        /// <summary>
        /// The markup itself comes first, then its children when it is a group parent. A child gets
        /// only itself.
        /// </summary>
        public override List<Annotation> GetGroup()
        {
            List<Annotation> result = new List<Annotation>(1 + m_oGroupies.Count);
            result.Add(this);
            if (IsGroupedParent)
            {
                result.AddRange(m_oGroupies);
            }
            return result;
        }

        public List<AnnotationMarkup> GetGroupMarkups()
        {
            List<AnnotationMarkup> result = new List<AnnotationMarkup>(1 + m_oGroupies.Count);
            result.Add(this);
            if (IsGroupedParent)
            {
                result.AddRange(m_oGroupies);
            }
            return result;
        }

        #region IMarkupTreeNode

        /// <summary>
        /// A new list of the group children is built on every access.
        /// </summary>
        List<IMarkupTreeNode> IMarkupTreeNode.GroupChildren => m_oGroupies.OfType<IMarkupTreeNode>().ToList();
        AnnotationMarkup IMarkupTreeNode.Markup => this;
        bool IMarkupTreeNode.IsSequenceToolChestItem => false;

        #endregion

        /// <summary>
        /// True when the tree has a subgroup inside a subgroup, that is, a root child whose own
        /// children include one with children.
        /// </summary>
        public bool HasNestedGroups
        {
            get
            {
                if (m_oGroupNestingTree != null)
                {
                    foreach (GroupNestingNode oNestedNode in m_oGroupNestingTree.ChildNodes)
                    {
                        if (oNestedNode.HasChildren == true)
                        {
                            foreach (GroupNestingNode oDeepNestedNode in oNestedNode.ChildNodes)
                            {
                                if (oDeepNestedNode.HasChildren == true)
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
                return m_oGroupNestingTree != null;
            }
        }

        /// <summary>
        /// A tree without child nodes while group children exist counts as invalid; the
        /// GroupNesting getter replaces it.
        /// </summary>
        public bool HasInvalidGroupNesting
        {
            get
            {
                if ((m_oGroupNestingTree != null) && (m_oGroupNestingTree.ChildNodes == null || m_oGroupNestingTree.ChildNodes.Count == 0))
                {
                    return m_oGroupies.Count > 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Reading this may change state: a missing or invalid tree is replaced by the default flat
        /// nesting whenever group children exist.
        /// </summary>
        public GroupNestingNode GroupNesting
        {
            get
            {
                if ((m_oGroupNestingTree == null) && (m_oGroupies.Count > 0))
                {
                    CreateDefaultNesting();
                }

                if (HasInvalidGroupNesting)
                {
                    CreateDefaultNesting();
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
                var legend = ContainingLegend;
                if (legend != null)
                    return legend.Title;

                return null;
            }
        }

        /// <summary>
        /// Returns the first legend that has a key for this markup and whose stamp is still found
        /// on its page.
        /// </summary>
        public MarkupLegend ContainingLegend
        {
            get
            {
                var legends = m_oDoc.LegendCollection.Legends;
                foreach (var legend in legends)
                {
                    if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax)
                        return legend;

                    if (legend.TryGetLegendKey(this, out var legendKey))
                    {
                        var legendStamp = legend.Page.Annotations.Find(legend.Stamp);
                        if (legendStamp != null)
                        {
                            return legend;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a flat tree for a group parent: the root takes the parent's subject and holds the
        /// parent first, then each child in list order.
        /// </summary>
        private void CreateDefaultNesting()
        {
            if (IsGroupedParent == true)
            {
                GroupNestingNode pDefaultNesting = new GroupNestingNode();
                pDefaultNesting.NodeSubject = this.Subject;

                GroupNestingNode pThisNode = new GroupNestingNode(this);
                pDefaultNesting.AddChild(pThisNode);

                foreach (AnnotationMarkup pMarkup in m_oGroupies)
                {
                    GroupNestingNode pMarkupNode = new GroupNestingNode(pMarkup);
                    pDefaultNesting.AddChild(pMarkupNode);
                }

                this.GroupNesting = pDefaultNesting;
            }
        }

        /// <summary>
        /// Searches the given level and stops at the first direct match. Otherwise it recurses into
        /// every node that has children. Without a list, GroupNesting's root children are searched,
        /// which builds the tree if needed.
        /// </summary>
        public void RemoveMarkupFromNesting(AnnotationMarkup pMarkup, List<GroupNestingNode> pGroupNesting = null)
        {
            List<GroupNestingNode> pNestingNodeList;
            if (pGroupNesting == null)
            {
                pNestingNodeList = GroupNesting.ChildNodes;
            }
            else
            {
                pNestingNodeList = pGroupNesting;
            }

            for (int i = 0; i < pNestingNodeList.Count; i++)
            {
                if (pNestingNodeList[i].Markup == pMarkup)
                {
                    pNestingNodeList.RemoveAt(i);
                    return;
                }
            }

            foreach (GroupNestingNode pNode in pNestingNodeList)
            {
                if (pNode.HasChildren)
                {
                    RemoveMarkupFromNesting(pMarkup, pNode.ChildNodes);
                }
            }
        }

        /// <summary>
        /// Dissolves one level of the nesting tree. Top-level markups become standalone, and each
        /// top-level subgroup becomes its own group headed by its first markup. The nesting tree is
        /// built on demand; with no group members nothing is dissolved.
        /// </summary>
        public void UngroupAnnotations()
        {
            // Reading GroupNesting builds the default tree when none exists, so a group with
            // children but no stored nesting still has something to dissolve.
            GroupNestingNode root = GroupNesting;
            if (root != null && root.HasChildren)
            {
                BeginBatchUpdate();
                // All members are collected before the tree is torn down, for the ungroup event.
                List<Annotation> pUngroupItems = new List<Annotation>(m_oGroupNestingTree.GetChildMarkupsDeep());
                GroupNestingNode[] oNodeChildren = m_oGroupNestingTree.ChildNodes.ToArray();
                m_oGroupNestingTree.ChildNodes.Clear();
                m_oGroupNestingTree = null;
                m_oGroupies.Clear();
                foreach (GroupNestingNode pOrphan in oNodeChildren)
                {
                    // A top-level markup becomes standalone, which rebuilds it, and loses any
                    // children of its own.
                    if (pOrphan.Markup != null)
                    {
                        pOrphan.Markup.ClearGroupTo();
                        pOrphan.Markup.m_oGroupies.Clear();
                    }
                    else if (pOrphan.HasChildren)
                    {
                        // A top-level subgroup becomes a group of its own: the first markup found
                        // in it becomes the parent, takes over the subgroup node, and the others
                        // are grouped to it. SetGroupTo ignores the parent itself.
                        AnnotationMarkup pNewParent = pOrphan.GetChildMarkupsDeep()[0];
                        pNewParent.Edit();
                        pNewParent.ClearGroupToNoRebuild();
                        pNewParent.GroupNesting = pOrphan;
                        foreach (AnnotationMarkup subItem in pOrphan.GetChildMarkupsDeep())
                        {
                            subItem.SetGroupTo(pNewParent);
                        }
                        pNewParent.Rebuild();
                    }
                }
                EndBatchUpdate();
                m_oDoc.Documents.DoAnnotationUngroup(pUngroupItems);
            }
            // This only finds a tree when nothing was dissolved; in that case its empty nodes are
            // trimmed.
            if (m_oGroupNestingTree != null)
            {
                m_oGroupNestingTree.TrimGroupNodes(null);
            }
        }

        /// <summary>
        /// Clears every group link: the tree, the children, the TEMP_ keys and this markup's own
        /// parent link, inside a batch update.
        /// </summary>
        public void ResetGroup()
        {
            try
            {
                BeginBatchUpdate();
                if (m_oGroupNestingTree != null)
                {
                    if (m_oGroupNestingTree.ChildNodes != null)
                    {
                        m_oGroupNestingTree.ChildNodes.Clear();
                    }
                }
                m_oGroupNestingTree = null;
                m_oGroupies.Clear();
                RemoveTempGroupInfo();
                ClearGroupTo();
                EndBatchUpdate();
            }
            catch (Exception)
            {
                // Consume the exception.  It's already stated that this function can fail
                // and the callers are resilient to that.
            }
        }

        /// <summary>
        /// Deletes a markup from its group, fixes up the group around it, and returns the markup
        /// that heads the remaining group. Returns null without deleting anything when the markup
        /// has no group parent or the parent has no children.
        /// </summary>
        public static AnnotationMarkup DeleteItemFromGroup(AnnotationMarkup pAnnMarkup)
        {
            AnnotationMarkup pNewPrimary = null;
            // Find group primary
            AnnotationMarkup pGroupPrimary = null;
            if (pAnnMarkup.IsGroupedParent)
            {
                pGroupPrimary = pAnnMarkup;
            }
            else
            {
                pGroupPrimary = pAnnMarkup.GroupParent as AnnotationMarkup;
            }

            if (pGroupPrimary == null)
            {
                return null;
            }

            List<AnnotationMarkup> pGroup = pGroupPrimary.m_oGroupies;

            int childrenCount = pGroup.Count;

            if (childrenCount == 0)
            {
                return null;
            }
            else if (childrenCount == 1)
            {
                // A two-member group losing its primary: the remaining child ends up on its own
                // and is returned.
                if (pAnnMarkup.Equals(pGroupPrimary))
                {
                    pNewPrimary = pGroup[0];
                    pGroupPrimary.UngroupAnnotations();
                }
                else
                {
                    // A two-member group losing its only child: the primary becomes standalone
                    // with its rotation reset, and both markups are reported as ungrouped.
                    List<Annotation> pUngroupItems = new List<Annotation>();
                    pUngroupItems.Add(pGroupPrimary);
                    pUngroupItems.Add(pAnnMarkup);
                    pNewPrimary = pGroupPrimary;
                    pGroupPrimary.m_oGroupies.Clear();
                    pGroupPrimary.GroupNesting = null;
                    pGroupPrimary.Edit();
                    pGroupPrimary.GroupRotation = 0;
                    pGroupPrimary.Rebuild();
                    pNewPrimary.Document.Documents.DoAnnotationUngroup(pUngroupItems);
                }
            }
            else
            {
                // A larger group losing its primary: the first child is promoted and takes over
                // the nesting minus the deleted markup, and every child is grouped to it. The new
                // primary's own SetGroupTo call does nothing.
                if (pGroupPrimary.Equals(pAnnMarkup))
                {
                    float fPreviousDraggedMarkGroupRotation = pAnnMarkup.GroupRotation;
                    pGroupPrimary = pGroup[0];
                    pGroupPrimary.ClearGroupTo();
                    pGroupPrimary.Edit();
                    if (pAnnMarkup.GroupNesting != null)
                    {
                        pGroupPrimary.GroupNesting = pAnnMarkup.GroupNesting;
                        pAnnMarkup.GroupNesting = null;
                        pGroupPrimary.GroupNesting.RemoveChild(pAnnMarkup);
                        pGroupPrimary.GroupNesting.TrimGroupNodes(null);
                    }

                    pGroupPrimary.Rebuild();
                    pGroupPrimary.BeginBatchUpdate();
                    for (int x = 0; x < pGroup.Count; x++)
                    {
                        pGroup[x].SetGroupTo(pGroupPrimary);
                    }
                    pGroupPrimary.EndBatchUpdate();

                    // The group rotation was originally set to draggedmark.grouprotation by SetGroupTo. We
                    // want to keep the rotation the same, so reset it to what it was originally.
                    pGroupPrimary.Edit();
                    pGroupPrimary.SetGroupRotationLight(fPreviousDraggedMarkGroupRotation);
                    pGroupPrimary.Rebuild();
                }
                else
                {
                    // Removing an ordinary child from a larger group only edits the primary's list
                    // and nesting.
                    pGroupPrimary.Edit();
                    pGroupPrimary.m_oGroupies.Remove(pAnnMarkup);
                    if (pGroupPrimary.GroupNesting != null)
                    {
                        pGroupPrimary.GroupNesting.RemoveChild(pAnnMarkup);
                        pGroupPrimary.GroupNesting.TrimGroupNodes(null);
                    }
                    pGroupPrimary.Rebuild();
                }

                pNewPrimary = pGroupPrimary;
                // The remaining primary's control points are redefined for the smaller group.
                pGroupPrimary.DefineControlPoints(pGroupPrimary.ControlPointData, true);
            }

            // Final cleanup
            pAnnMarkup.Page.Annotations.Delete(pAnnMarkup);

            return pNewPrimary;
        }

        /// <summary>
        /// True when the list is exactly one group: the first annotation is taken as the parent, or
        /// replaced by its parent when it is a child. The number of children plus one must equal
        /// the list length.
        /// </summary>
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

            if (pPrimary is AnnotationMarkup)
            {
                AnnotationMarkup tmpParentAnnot = pPrimary as AnnotationMarkup;
                pChildren = tmpParentAnnot.m_oGroupies.ToList();

                // A first entry without children may be a child; its parent and siblings are used
                // instead.
                if (pChildren.Count == 0)
                {
                    var rTmpParentAnnot = tmpParentAnnot.GroupParent as AnnotationMarkup;
                    if (rTmpParentAnnot != null)
                    {
                        AnnotationMarkup pGroupParent = rTmpParentAnnot;
                        pPrimary = pGroupParent;
                        pChildren = pGroupParent.m_oGroupies.ToList();
                    }
                }
            }

            if (pChildren == null)
            {
                pChildren = new List<AnnotationMarkup>();
            }

            return (pChildren.Count > 0 && (pChildren.Count + 1) == pAnnotations.Count);
        }

        /// <summary>
        /// Compares exact runtime types with the first entry; an empty list returns true.
        /// </summary>
        public static bool IsSameTypeOnly(List<Annotation> pAnnotations)
        {
            foreach (var annot in pAnnotations)
            {
                if (annot.GetType() != pAnnotations[0].GetType())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the first group parent met while enumerating the set; a group parent that is not a
        /// markup ends the search with false.
        /// </summary>
        public static bool IsGroupOnly(HashSet<Annotation> pAnnotations, out Annotation pPrimary, out List<AnnotationMarkup> pChildren)
        {
            pPrimary = null;
            pChildren = null;
            if (pAnnotations == null || pAnnotations.Count == 0)
            {
                return false;
            }

            foreach (var annot in pAnnotations)
            {
                if (annot.IsGroupedParent)
                {
                    var tmpParentAnnot = annot as AnnotationMarkup;
                    if (tmpParentAnnot == null)
                        break;

                    pPrimary = tmpParentAnnot;
                    pChildren = tmpParentAnnot.m_oGroupies.ToList();
                    break;
                }
            }

            if (pPrimary == null)
                return false;

            return (pChildren.Count > 0 && (pChildren.Count + 1) == pAnnotations.Count);
        }

        /// <summary>
        /// Removes the given markups from this group and reports everything that became ungrouped.
        /// Children are detached and rebuilt. If this markup itself is in the list, its first child
        /// becomes the new primary, the other children are regrouped to it, and the remaining
        /// nesting is handed over.
        /// </summary>
        public void RemoveAnnotationFromGroup(List<AnnotationMarkup> pMarkups)
        {
            if (pMarkups.Count > 0)
            {
                List<Annotation> pUngroupItems = new List<Annotation>();
                Edit();

                foreach (AnnotationMarkup pMarkup in pMarkups)
                {
                    // A child is detached, rebuilt at once and removed from the nesting tree.
                    if (m_oGroupies.Contains(pMarkup))
                    {
                        pMarkup.Edit();
                        pMarkup.ClearGroupTo();
                        pUngroupItems.Add(pMarkup);
                        pMarkup.Rebuild();
                        if (m_oGroupNestingTree != null)
                        {
                            m_oGroupNestingTree.RemoveChild(pMarkup);
                        }
                    }
                    else if (pMarkup.Equals(this))
                    {
                        // The loop starts at index 1 because index 0 is the new primary.
                        if (m_oGroupies.Count > 0)
                        {
                            AnnotationMarkup pNewPrimary = m_oGroupies[0];
                            pUngroupItems.Add(pMarkup);
                            pUngroupItems.AddRange(m_oGroupies);
                            pNewPrimary.Edit();
                            pNewPrimary.ClearGroupToNoRebuild();
                            for (int i = 1; i < m_oGroupies.Count; i++)
                            {
                                m_oGroupies[i].SetGroupTo(pNewPrimary);
                            }
                            if (m_oGroupNestingTree != null)
                            {
                                m_oGroupNestingTree.RemoveChild(pMarkup);
                                pNewPrimary.GroupNesting = m_oGroupNestingTree;
                                pNewPrimary.GroupNesting.TrimGroupNodes(null);
                            }
                            pNewPrimary.Rebuild();
                        }
                        m_oGroupies.Clear();
                        m_oGroupNestingTree = null;
                    }
                }
                // This markup is added to the reported items once it belongs to no group at all.
                if (!IsGrouped && !pUngroupItems.Contains(this))
                {
                    pUngroupItems.Add(this);
                }

                if (m_oGroupNestingTree != null)
                {
                    m_oGroupNestingTree.TrimGroupNodes(null);
                }

                Rebuild();
                m_oDoc.Documents.DoAnnotationUngroup(pUngroupItems);
            }
        }

        /// <summary>
        /// Splits a subgroup off into its own group. All members are collected first for the
        /// ungroup event. If this primary is in the subgroup, it keeps the subgroup and the first
        /// child outside it heads the rest. Otherwise the subgroup's first markup becomes a new
        /// parent that takes the subgroup node.
        /// </summary>
        public void UngroupSubGroup(GroupNestingNode pSubGroupNestingNode)
        {
            List<Annotation> pUngroupItems = new List<Annotation>();
            Edit();
            if (m_oGroupNestingTree != null)
            {
                pUngroupItems.AddRange(m_oGroupNestingTree.GetChildMarkupsDeep());
                GroupNestingNode pParentNode = m_oGroupNestingTree.GetParentForNode(pSubGroupNestingNode);
                if (pParentNode != null)
                {
                    List<AnnotationMarkup> pChildNesting = new List<AnnotationMarkup>();
                    pChildNesting.AddRange(pSubGroupNestingNode.GetChildMarkupsDeep());
                    // If every child is in the subgroup, no other parent exists and the structure
                    // is left unchanged.
                    if (pChildNesting.Contains(this))
                    {
                        AnnotationMarkup newParent = null;
                        int i = 0;
                        while (newParent == null && i < m_oGroupies.Count)
                        {
                            AnnotationMarkup pCheck = m_oGroupies[i++];
                            if (!pChildNesting.Contains(pCheck))
                            {
                                newParent = pCheck;
                                break;
                            }
                        }
                        if (newParent != null)
                        {
                            newParent.ClearGroupTo();
                            foreach (AnnotationMarkup pNew in m_oGroupies.ToArray())
                            {
                                if (!pChildNesting.Contains(pNew) && !pNew.Equals(newParent))
                                {
                                    pNew.ClearGroupTo();
                                    pNew.SetGroupTo(newParent);
                                }
                            }
                            pParentNode.RemoveChild(pSubGroupNestingNode);
                            m_oGroupNestingTree.TrimGroupNodes(null);
                            newParent.GroupNesting = m_oGroupNestingTree;
                            m_oGroupies.Clear();
                            foreach (AnnotationMarkup pNew in pChildNesting)
                            {
                                pNew.SetGroupTo(this);
                            }
                            m_oGroupNestingTree = pSubGroupNestingNode;
                            m_oGroupNestingTree.TrimGroupNodes(null);
                        }
                    }
                    else
                    {
                        // The subgroup's first markup is detached and becomes the parent of the
                        // other subgroup members.
                        AnnotationMarkup newParent = pChildNesting[0];
                        newParent.ClearGroupTo();
                        for (int i = 1; i < pChildNesting.Count; i++)
                        {
                            pChildNesting[i].ClearGroupTo();
                            pChildNesting[i].SetGroupTo(newParent);
                        }
                        pParentNode.RemoveChild(pSubGroupNestingNode);
                        newParent.GroupNesting = pSubGroupNestingNode;
                        m_oGroupNestingTree.TrimGroupNodes(null);
                    }
                }
            }
            Rebuild();
            m_oDoc.Documents.DoAnnotationUngroup(pUngroupItems);
        }

        public void RaiseAnnotationUngroup(List<Annotation> pUngroupItems)
        {
            m_oDoc.Documents.DoAnnotationUngroup(pUngroupItems);
        }

        /// <summary>
        /// Makes this markup a group child of pPrimary. It drops its own children and tree, since a
        /// child cannot also head a group, sets RT to Group, registers with the parent, takes the
        /// parent's optional content group and rebuilds. Calling it with itself does nothing.
        /// </summary>
        internal void SetGroupTo(AnnotationMarkup pPrimary)
        {
            if (pPrimary == this)
            {
                return;
            }

            Edit();
            m_oGroupies.Clear();
            m_oGroupNestingTree = null;
            m_oInReplyTo = pPrimary;
            m_sRT = KEY_RT_GROUP;
            m_oInReplyTo.AddReply(this);
            // The child follows the parent's layer.
            SetOptionalContentGroup(pPrimary.GetOptionalContentGroup());
            Rebuild();
        }

        /// <summary>
        /// Detaches from the parent, clears RT and nesting, and rebuilds, so the dictionary loses
        /// IRT and RT as well.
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

        /// <summary>
        /// Clears only the fields; the parent's child list still holds this markup.
        /// </summary>
        internal void ClearGroupToNoRebuild()
        {
            m_oInReplyTo = null;
            m_sRT = null;
        }

        /// <summary>
        /// Makes pNewPrimary the primary in place of pOldPrimary, without rebuilding. The root
        /// subject comes from the old primary's nesting tree if it has one. Failing that, it comes
        /// from the first string of pOldPrimary's stored nesting array, and then from the old
        /// primary's subject.
        /// </summary>
        internal static void SwapGroupPrimaryNoRebuild(AnnotationMarkup pNewPrimary, AnnotationMarkup pOldPrimary)
        {
            String sOldPrimaryGNRootNodeSubject = null;
            if (pOldPrimary.m_oGroupNestingTree != null)
            {
                sOldPrimaryGNRootNodeSubject = pOldPrimary.m_oGroupNestingTree.NodeSubject;
            }
            else
            {
                PDFArray pdfArray = pOldPrimary.m_oDict[KEY_GROUP_NESTING] as PDFArray;
                if ((pdfArray != null) && (pdfArray.Length > 0) && (pdfArray[0] is PDFString))
                {
                    sOldPrimaryGNRootNodeSubject = new PDFTextString(pdfArray[0] as PDFString).Value;
                }
                else
                {
                    sOldPrimaryGNRootNodeSubject = pOldPrimary.Subject;
                }
            }

            // Switch to the new primary annotation and build up the simple grouping structure. The extra 
            // nesting structure level will be added by RepairGroupNesting().
            pNewPrimary.ClearGroupToNoRebuild();

            // The old primary gives up its own children and tree before becoming a child.
            pOldPrimary.m_oGroupies.Clear();
            pOldPrimary.m_oGroupNestingTree = null;

            pOldPrimary.m_oInReplyTo = pNewPrimary;
            pOldPrimary.m_sRT = KEY_RT_GROUP;
            pNewPrimary.AddReply(pOldPrimary);

            pNewPrimary.m_oGroupNestingTree = new GroupNestingNode();
            pNewPrimary.m_oGroupNestingTree.NodeSubject = sOldPrimaryGNRootNodeSubject;
            pNewPrimary.m_oGroupNestingTree.AddChild(pNewPrimary);
            pNewPrimary.m_oGroupNestingTree.AddChild(pOldPrimary);

            // Both markups run their group-friend rebuild on their next RebuildData.
            pNewPrimary.m_bRequiresGroupFriendRebuild = true;
            pOldPrimary.m_bRequiresGroupFriendRebuild = true;
        }

        /// <summary>
        /// True while any of the five TEMP_ keys is still in the dictionary.
        /// </summary>
        internal bool HasTempGroupInfo
        {
            get
            {
                return (m_oDict.ContainsKey(KEY_TEMP_NAMEID) == true ||
                    m_oDict.ContainsKey(KEY_TEMP_GROUP_NAMEID) == true ||
                    m_oDict.ContainsKey(KEY_TEMP_GROUP_NESTING) == true ||
                    m_oDict.ContainsKey(KEY_TEMP_IRT) == true ||
                    m_oDict.ContainsKey(KEY_TEMP_RT) == true);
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
        /// Returns the raw string value of the temporary nesting array's first element, without the
        /// text-string decoding BuildNestedGroupStructure uses.
        /// </summary>
        public string GetTempGroupNestingSubject()
        {
            PDFArray pArray = m_oDict[KEY_TEMP_GROUP_NESTING] as PDFArray;
            if ((pArray != null) && (pArray.Length > 0))
            {
                PDFString pStr = pArray[0] as PDFString;
                if (pStr != null)
                {
                    return pStr.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the whole group to page at location. The group is first placed into a single-page
        /// temporary document and pasted from there; the temporary document is then closed, and the
        /// pasted annotations are returned.
        /// </summary>
        public List<Annotation> CopyTo(Page page, BBPointF location)
        {
            var list = GetGroup();
            BBRectangleF bbox = Annotation.FindBoundingBoxControlPoints(list);

            // Create a temp document with 1 page
            Documents docs = page.Document.Documents;
            // The temporary page is a 10 × 10 blank, which only serves as the copy item's source.
            Document pTempDoc = docs.CreateTempDocument("copytemp.pdf");
            int pTempPageIndex = pTempDoc.DocCatalog.Pages.Count;
            pTempDoc.DocCatalog.Pages.Insert(pTempPageIndex, 10f, 10f, 1, Page.PageStyleEnum.Blank, null);
            Page pTempPage = pTempDoc.DocCatalog.Pages[pTempPageIndex];

            var copyItem = PDFFactory.Internal.CreateCopyItem(pTempPage);

            foreach (var annot in list)
            {
                copyItem.AddItem(annot, bbox);
            }

            copyItem.SortAnnotations();

            List<Annotation> annots;
            // The paste creates the new annotations on the target page and returns them through
            // annots.
            copyItem.PasteItem(page, location, out annots);

            docs.Close(pTempDoc, false, false, false);

            return annots;
        }

        /// <summary>
        /// Marks the markup as already added, resets the update section count and raises the add
        /// event for it.
        /// </summary>
        public void SetFlagsForExistingMarkup()
        {
            AnnotationAdded = true;
            m_iUpdateSectionCount = 0;
            this.m_oDoc.Documents.DoAnnotationAdd(this);
        }

        #endregion

        #region Measurement

        /// <summary>
        /// Divides the scaled value by the pitch factor for the slope type, slope and run. A slope
        /// of 0 returns the value unchanged.
        /// </summary>
        public float ApplySlope(float pValueScaled)
        {
            if (this.Slope == 0)
                return pValueScaled;

            double pitchFactor = MeasurementHelpers.GetSlopePitchFactor(this.SlopeType, this.Slope, this.PitchRun);

            return (float)(pValueScaled / pitchFactor);
        }

        /// <summary>
        /// Only a positive slope with the Slope bit set adds a slope line.
        /// </summary>
        protected void AppendSlope(StringBuilder pStringBuilder)
        {
            if (this.Slope > 0 && (this.MeasurementTypes & (uint)MeasurementTypesEnu.Slope) != 0)
            {
                var slope = MarkupData.GetMeasureSlope(this);
                AppendMeasurement(pStringBuilder, Resources.StrSlope, slope);
            }
        }

        /// <summary>
        /// Perimeter times depth, with the depth converted into the measure's target unit. Example:
        /// depth 2, TargetUnitConversion 12 and a depth unit conversion of 1 give 24; with a
        /// perimeter of 100 the result is 2400. Returns 0 without a measure, without depth support,
        /// for a zero depth or for a zero perimeter.
        /// </summary>
        public float GetWallAreaScaled()
        {
            if (Measure == null || !SupportsDepth || Depth == 0)
            {
                return 0;
            }

            var perimeterScaled = GetPerimeterScaled();
            if (perimeterScaled == 0)
            {
                return 0;
            }

            float depthScaled = 0.0f;

            // Do not include a unit when reporting the depth length.
            if (m_oDepthUnit != null)
            {
                // The depth is scaled by the ratio between the measure's target conversion and the
                // depth unit's first conversion. Without a depth unit the raw depth is used.
                depthScaled = m_fDepth * (m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion);
            }
            else
            {
                depthScaled = m_fDepth;
            }

            var area = perimeterScaled * depthScaled;
            return area;
        }

        public virtual float GetPerimeterScaled()
        {
            return 0;
        }

        // Part of the split markup effort to assign existing state to the splits
        public void UpdateSplitMarkupReviewObjects(AnnotationMarkup pSplitMarkupReviewObject)
        {
            // Each status is replayed on the split markup with AddState, and nested statuses are
            // carried over recursively.
            foreach (var oReviewObj in m_oReviewObjs)
            {
                var reviewAnnot = pSplitMarkupReviewObject.AddState(oReviewObj.StateModel, oReviewObj.State);
                oReviewObj.UpdateSplitMarkupReviewObjects(reviewAnnot);
            }

            // The modification date is copied as a raw string, and the rebuild passes false where
            // ProcessStatusPropertiesUpdate passes pUpdateModDate, so the split keeps this
            // markup's date.
            pSplitMarkupReviewObject.m_oDict["M"] = new PDFString(m_sModDate, PDFStringEncodeEnum.NONE);
            pSplitMarkupReviewObject.Subject = Subject;
            pSplitMarkupReviewObject.Title = Title;
            pSplitMarkupReviewObject.Edit();
            pSplitMarkupReviewObject.Rebuild(false, true);
        }

        /// <summary>
        /// Formats the depth in its own unit, using the precision of the measure's last distance
        /// format. If the measure shows another unit, the precision is converted between fractional
        /// and decimal form when the two differ in that mode. Without a measure or a matching unit,
        /// the legacy format is used.
        /// </summary>
        protected string FormattedDepth
        {
            get
            {
                MarkupData.GetMeasureDepth(this, out var unitString, out var depthValue, out var numberOfDecimalPlaces);
                var currentMU = DepthUnit == null ? MeasureUnitHelper.DefaultTargetUnit : MeasureUnitHelper.FindMatchingUnit(GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);
                if (Measure != null && currentMU != null)
                {
                    // The precision starts from the last segment of the measure's distance format.
                    var precision = Measure.DistanceFormat.Last().Precision;
                    if (Measure.TargetDisplayUnit != unitString)
                    {
                        var updatedMU = MeasureUnitHelper.FindMatchingUnit(Measure.TargetDisplayUnit, MeasureUnitHelper.TargetMeasureUnits);
                        //maintain the "user defined" accuracy when switching from decimal to the fractional mode.
                        if (currentMU.LastMeasureUnit.Fraction && updatedMU?.LastMeasureUnit.Fraction == false)
                        {
                            precision = MeasureUnitHelper.ConvertPrecisionToFractional(precision);
                        }
                        //backfill some reasonable accuracy when switching from fractional to the decimal mode.
                        else if (!currentMU.LastMeasureUnit.Fraction && updatedMU?.LastMeasureUnit.Fraction == true)
                        {
                            precision = MeasureUnitHelper.ConvertPrecisionToDecimal(precision);
                        }
                    }
                    return currentMU.Format(depthValue, precision);
                }
                //Legacy
                var formatString = "0." + new string('#', numberOfDecimalPlaces);
                // Legacy format: with 2 decimal places the pattern is "0.##", so 3.5 prints as
                // "3.5" followed by a space and the unit.
                return depthValue.ToString(formatString) + " " + unitString;
            }
        }
        #endregion

        /// <summary>
        /// Built-in caption values named here are never resolved as columns inside a label; any
        /// other name may be. Always false when the angle-bracket preference is off.
        /// </summary>
        private bool MeasurementCaptionSupportsColumnName(
            string columnName
            )
        {
            // If we aren't jamming special measurements into the label, no dice.
            if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax)
                return false;

            // These are the column names we just formulate in here - definitely not a complete list of annotation columns
            if (String.Equals(columnName, Resources.StrCount) ||
                String.Equals(columnName, Resources.StrColor) ||
                String.Equals(columnName, Resources.StrComments) ||
                String.Equals(columnName, Resources.StrLabel) ||
                String.Equals(columnName, Resources.StrSequence) ||
                String.Equals(columnName, Resources.StrCapture) ||
                String.Equals(columnName, Resources.StrDepth) ||
                String.Equals(columnName, Resources.StrLength) ||
                String.Equals(columnName, Resources.StrWidth) ||
                String.Equals(columnName, Resources.StrHeight) ||
                String.Equals(columnName, Resources.StrRiseDrop) ||
                String.Equals(columnName, Resources.StrSlope) ||
                String.Equals(columnName, Resources.StrArea) ||
                String.Equals(columnName, Resources.StrVolume) ||
                String.Equals(columnName, Resources.StrMeasurement) ||
                String.Equals(columnName, Resources.StrWallArea) ||
                String.Equals(columnName, Resources.StrDate) ||
                String.Equals(columnName, "X") ||
                String.Equals(columnName, "Y") ||
                String.Equals(columnName, Mirilix.Core.Localization.CoreLoc.Translated.StrXCenter) ||
                String.Equals(columnName, Mirilix.Core.Localization.CoreLoc.Translated.StrYCenter) ||
                String.Equals(columnName, Resources.StrDocumentWidth) ||
                String.Equals(columnName, Resources.StrDocumentHeight) ||
                String.Equals(columnName, CoreLoc.Translated.StrUnits) ||
                String.Equals(columnName, Resources.Str3DView))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the column named between "&lt;&lt;" at pBeginningBracketsPos and "&gt;&gt;" at
        /// pEndingBracketsPos. Its value is stored in columnsToEvaluate under the bracketed name.
        /// The name is cached in the column dictionary once its key is valid. Example: in "A
        /// &lt;&lt;Area&gt;&gt;", begin 2 and end 8 give the key "&lt;&lt;Area&gt;&gt;" and the
        /// column name "Area".
        /// </summary>
        private void AddColumnNameAndValueToDictionary(
            int pBeginningBracketsPos,
            int pEndingBracketsPos,
            ref Dictionary<string, string> columnsToEvaluate
            )
        {
            if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax)
                return;

            // The +2 takes in the closing ">>", and the column name skips the opening "<<".
            string columnNameWithBrackets = m_sLabel.Substring(pBeginningBracketsPos, pEndingBracketsPos - pBeginningBracketsPos + 2);
            string columnName = m_sLabel.Substring(pBeginningBracketsPos + "<<".Length, pEndingBracketsPos - pBeginningBracketsPos - "<<".Length);

            if (!MeasurementCaptionSupportsColumnName(columnName))
                return;

            // Get the custom columns from the remote document
            var remoteDoc = SourceMeasurement?.Document?.DocCatalog?.BSIColumns;

            // A cached serialization key is reused; otherwise the key is derived from the name,
            // with the page label name mapped to the page column.
            bool existedInCache = m_oColumnDictionary.TryGetValue(columnName, out string serializationKey);

            if (!existedInCache)
            {
                // Make sure we strip any spaces from incoming column names, since the lookup will require it be joined
                serializationKey = MarkupData.ColumnNameToSerializationKey(columnName.Equals(CoreLoc.Translated.StrPageLabel) ? CoreLoc.Translated.StrPage : columnName, m_oDoc, remoteDoc);
            }

            // Columns come from the source measurement's document when one is set, and otherwise
            // from this document.
            var columns = remoteDoc ?? m_oDoc.DocCatalog.BSIColumns;
            if (!MarkupData.IsValidColumnKey(serializationKey, columns))
                return;

            if (!existedInCache)
            {
                m_oColumnDictionary[columnName] = serializationKey;
            }

            // If this is a reference to the subject of the markup being measured, set the value to the measurement
            // Otherwise, fetch the stored data. This allows for custom columns to be embedded.
            if (String.Equals(serializationKey, "Subject"))
            {
                columnsToEvaluate[columnNameWithBrackets] = Subject;
            }
            else if (String.Equals(serializationKey, "Date"))
            {
                // Date is the current date and time when the label is evaluated.
                columnsToEvaluate[columnNameWithBrackets] =
                    System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString();
            }
            else if (String.Equals(serializationKey, "Space") && TempSpaceName != null)
            {
                // Space uses the name set for the duration of UpdateSpaceNameInCaption; otherwise
                // it is looked up like any other column.
                columnsToEvaluate[columnNameWithBrackets] = TempSpaceName;
            }
            else
            {
                // Other values come from the source measurement when one is set, so a label can
                // show another markup's data.
                var updateMarkup = SourceMeasurement ?? this;
                var dataPiece = MarkupData.GetSerializableMarkupData(serializationKey, updateMarkup, remoteDoc);
                columnsToEvaluate[columnNameWithBrackets] = MarkupData.FormatSerializeableData(serializationKey, dataPiece, m_oDoc, remoteDoc);
            }
        }

        /// <summary>
        /// Returns the start of each non-overlapping occurrence, left to right. Example:
        /// "&lt;&lt;&lt;&lt;" holds "&lt;&lt;" at 0 and 2. Empty when the preference is off or the
        /// value is empty.
        /// </summary>
        private static List<int> AllIndicesOf(string str, string value)
        {
            if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || string.IsNullOrEmpty(value))
                return new List<int>();

            List<int> indices = new List<int>();

            int index = 0;
            while (true)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                {
                    return indices;
                }
                else
                {
                    indices.Add(index);
                    index += value.Length;
                }
            }
        }

        /// <summary>
        /// Expands every &lt;&lt;column&gt;&gt; in the label that resolves, leaving unresolved ones
        /// as written. Dictionary entries whose columns no longer appear among the resolved ones
        /// are dropped. Example: "Room &lt;&lt;Cost&gt;&gt;" with Cost resolving to "12" gives
        /// "Room 12".
        /// </summary>
        private string EvaluateLabel(List<int> beginningBracketIndices)
        {
            if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax)
                return string.Empty;

            // Extract all strings surrounded by "<<" and ">>" within the Label
            // The Label is defined as everything up to the newline, which
            // begins the actual annotation content
            const string beginBracket = "<<";
            const string endBracket = ">>";
            var columnsToEvaluate = new Dictionary<string, string>();

            // For all beginning brackets (which should be length 0 or 1)
            foreach (var beginningBracketIndex in beginningBracketIndices)
            {
                // Search within the rest of the string between two brackets - if none is found, skip the add step
                int endingBracketIndex = m_sLabel.Substring(beginningBracketIndex).IndexOf(endBracket) + beginningBracketIndex;
                // IndexOf returns -1 when there is no ">>", which makes the sum
                // beginningBracketIndex - 1, so this test passes only when a closing bracket was
                // found.
                if (endingBracketIndex > -1 + beginningBracketIndex)
                {
                    AddColumnNameAndValueToDictionary(beginningBracketIndex, endingBracketIndex, ref columnsToEvaluate);
                }
            }

            // Iterate through the Label
            // Replace all "name surrounded by brackets" keys with their value strings and output a full string
            List<string> labelColumnNameKeys = new List<string>();
            // Replacements apply to every occurrence of a bracketed name, so a column written
            // twice is expanded twice.
            string labelString = (string)m_sLabel.Clone();
            foreach (KeyValuePair<string, string> kvp in columnsToEvaluate)
            {
                labelString = labelString.Replace(kvp.Key, kvp.Value);
                string keyWithoutBrackets = kvp.Key.Replace(beginBracket, string.Empty);
                keyWithoutBrackets = keyWithoutBrackets.Replace(endBracket, string.Empty);
                labelColumnNameKeys.Add(keyWithoutBrackets);
            }

            // Delete keys that are no longer in use from the column dictionary
            // This prevents edge cases where we look for the given key depending on the column dictionary, but there is no actual key present in the label
            List<string> columnNameKeysToDelete = new List<string>();
            // Only columns resolved in this pass survive in the dictionary.
            foreach (KeyValuePair<string, string> kvp in m_oColumnDictionary)
            {
                if (!labelColumnNameKeys.Contains(kvp.Key))
                {
                    columnNameKeysToDelete.Add(kvp.Key);
                }
            }
            foreach (var keyToDelete in columnNameKeysToDelete)
            {
                m_oColumnDictionary.Remove(keyToDelete);
            }

            return labelString;
        }

        /// <summary>
        /// Appends the label for measures that have one and show it. Count measures never expand
        /// columns. A label without "&lt;&lt;" is appended as written and clears the column
        /// dictionary, and so does a markup whose label is not shown.
        /// </summary>
        protected void AppendLabel(StringBuilder pSb)
        {
            if (!string.IsNullOrEmpty(m_sLabel) && this.IsMeasure
                && (this.MeasurementTypes & (uint)MeasurementTypesEnu.Label) != 0)
            {
                // Look for any angle bracket characters in the label text.
                // Count measures has special behavior with regard to popup text, so we don't allow custom columns here for it
                List<int> beginningBracketIndices = new List<int>();
                if (!(this is AnnotationMeasureCount))
                {
                    beginningBracketIndices = AllIndicesOf(m_sLabel, "<<");
                }
                
                // Brackets were found, so the expanded label is appended.
                if (beginningBracketIndices.Count > 0)
                {
                    // Bracket characters found. Perform processing to look for measurement values to be printed in the label
                    string evaluatedLabel = EvaluateLabel(beginningBracketIndices);
                    pSb.Append(evaluatedLabel);
                }
                else
                {
                    // No brackets found. Simply append the label without any processing.
                    pSb.Append(m_sLabel);
                    // If we have previously referenced columns but no longer do, we remove any entries in the column dictionary that may apply
                    // If the user never used the enable column syntax preference, this should still hold
                    // The user could disable the preference and not restart after having used the syntax, but we can't catch that anyway.
                    if (m_oColumnDictionary.Count > 0)
                    {
                        m_oColumnDictionary = new Dictionary<string, string>();
                    }
                }
            }
            else if (m_oColumnDictionary.Count > 0)
            {
                m_oColumnDictionary = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Empty without a depth unit. A feet mark maps to "ft' in\"" and an inch mark to "in\"";
        /// any other unit is returned as it is.
        /// </summary>
        public string GetCulturallyInvariantDepthUnit()
        {
            if (DepthUnit == null || DepthUnit.Count == 0)
            {
                return String.Empty;
            }

            string unit = DepthUnit[0].Units;
            if (unit.Equals("'"))
            {
                return "ft' in\"";
            }
            if (unit.Equals("\""))
            {
                return "in\"";
            }
            return unit;
        }
        /// <summary>
        /// Compares only the major numbers: version "3.0" against an ApiVersion of "2.5" gives 2
        /// &lt; 3, so true. A missing or non-numeric part parses as 0. The markup must have rich
        /// text.
        /// </summary>
        public bool SavedBeforeMajorVersion(string version)
        {
            var versionNums = version.Split('.');
            var apiVerNums = (m_oRichText.Body.ApiVersion == null ? "" : m_oRichText.Body.ApiVersion).Split('.');
            if (versionNums.Length > 0 && apiVerNums.Length > 0)
            {
                int md;
                int.TryParse(versionNums[0], out md);
                int mp;
                int.TryParse(apiVerNums[0], out mp);
                return mp < md;
            }
            return false;
        }

        /// <summary>
        /// Applies the measure under the Measure setter's copy or share rules, reformats and
        /// rebuilds inside one edit.
        /// </summary>
        public void UpdateMeasurement(Measure pMeasure)
        {
            Edit();
            Measure = pMeasure;
            ReformatMeasure(false, false);
            Rebuild();
        }

        public virtual ViewPort GetAnnotationViewPort()
        {
            return null;
        }

        public virtual Measure GetAnnotationMeasure()
        {
            return null;
        }

        /// <summary>
        /// True with the preference on and either resolved columns or a label containing both
        /// "&lt;&lt;" and "&gt;&gt;".
        /// </summary>
        public override bool LabelReferencesColumns
        {
            get
            {
                // If the preference is turned off, this annotation can't reference any columns
                return APreferences.Keg.EnableAngleBracketColumnNameSyntax && 
                    (m_oColumnDictionary.Count > 0 || (m_sLabel != null && m_sLabel.Contains("<<") && m_sLabel.Contains(">>")));
            }
        }

        /// <summary>
        /// "UserDefined" matches any stored key that contains it; every other key must equal a
        /// stored key exactly.
        /// </summary>
        public bool LabelReferencesColumn(string pColumnSerializationKey)
        {
            // If the preference is turned off, we have no column names anyway
            if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax)
                return false;

            // Since the default column names aren't the keys we store in the dictionary, we need to special case user defined column collection
            if (String.Equals(pColumnSerializationKey, "UserDefined"))
            {
                return m_oColumnDictionary.Values.Any(value => value.Contains(pColumnSerializationKey));
            }

            return m_oColumnDictionary.ContainsValue(pColumnSerializationKey);
        }

        /// <summary>
        /// Non-null only while UpdateSpaceNameInCaption is running.
        /// </summary>
        private string TempSpaceName { get; set; }

        /// <summary>
        /// After a change of the document's custom columns (PrevBsiColumnItems holding them as they
        /// were): the custom column references the label has looked up are taken over to the columns
        /// as they are now. A custom column's key follows its display order, its position in the old
        /// list; the column is found again by its storage slot, a renamed one renamed in the label
        /// too. References to deleted columns are dropped, to be looked up by name again.
        /// </summary>
        private void RemapLabelColumnReferences()
        {
            List<BSIColumnItem> prevColumns = PrevBsiColumnItems;
            BSIColumns columns = m_oDoc?.DocCatalog?.BSIColumns;
            if (prevColumns == null || columns == null || m_oColumnDictionary.Count == 0)
                return;

            var remapped = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in m_oColumnDictionary)
            {
                // Keys that are not custom column keys are kept unchanged.
                if (kvp.Value == null || !kvp.Value.StartsWith(BSIColumnItem.SERIALIZATION_KEY))
                {
                    remapped[kvp.Key] = kvp.Value;
                    continue;
                }
                int oldOrder;
                // The suffix after SERIALIZATION_KEY is the old display order. Example: a suffix
                // of 2 picks prevColumns[2]. A suffix that does not parse or is out of range drops
                // the entry.
                if (!int.TryParse(kvp.Value.Substring(BSIColumnItem.SERIALIZATION_KEY.Length), out oldOrder) || oldOrder < 0 || oldOrder >= prevColumns.Count)
                    continue;
                int realIndex = prevColumns[oldOrder].RealIndex;
                // The column is found again by its storage slot, RealIndex, which does not change
                // with reordering; a deleted column drops the entry.
                BSIColumnItem current = columns.FirstOrDefault(column => column.RealIndex == realIndex);
                if (current == null)
                    continue;
                string newName = current.Name;
                if (!string.IsNullOrEmpty(newName) && newName != kvp.Key && m_sLabel != null)
                {
                    // A renamed column is renamed in the label text too, so the bracketed
                    // reference keeps resolving.
                    m_sLabel = m_sLabel.Replace("<<" + kvp.Key + ">>", "<<" + newName + ">>");
                }
                // The entry is stored under the new name with the column's current key, or under
                // the old name when the column has no name.
                remapped[string.IsNullOrEmpty(newName) ? kvp.Key : newName] = current.SerializationKey;
            }
            m_oColumnDictionary = remapped;
        }
        /// <summary>
        /// When set, label columns are resolved against this markup and its document instead of
        /// this one.
        /// </summary>
        public AnnotationMarkup SourceMeasurement { get; set; }

        public void UpdateSpaceNameInCaption()
        {
            if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax)
                return;

            try
            {
                // The finally block clears the space name after the rebuild even if the rebuild
                // throws.
                TempSpaceName = GetSpace();

                EditReformatMeasureRebuild();
            }
            finally
            {
                TempSpaceName = null;
            }
        }

        /// <summary>
        /// True when any document column of the given type is referenced from the label's stored
        /// column keys.
        /// </summary>
        public bool LabelReferencesCustomColumnType(BSIColumnItem.BSIColumnItemType pBSIColumnItemType)
        {
            if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || m_oDoc == null || m_oDoc.DocCatalog == null || m_oDoc.DocCatalog.BSIColumns == null)
                return false;

            bool referencesCustomColumn = false;
            // Look for custom column's name and value in label of the markup
            foreach (var column in m_oDoc.DocCatalog.BSIColumns)
            {
                // Matching the serialization key within the text should be a sufficient way to understand whether the column...is in the column
                if (column.Type == pBSIColumnItemType && LabelReferencesColumn(column.SerializationKey))
                {
                    referencesCustomColumn = true;
                    break;
                }
            }

            return referencesCustomColumn;
        }

        public bool LabelReferencesFormulaCustomColumnWithVariable(string pVariableName)
        {
            if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || m_oDoc == null || m_oDoc.DocCatalog == null || m_oDoc.DocCatalog.BSIColumns == null)
                return false;

            bool referencesCustomColumn = false;
            // Look for custom column's name and value in label of the markup
            foreach (var column in m_oDoc.DocCatalog.BSIColumns)
            {
                // If the column is a formula column, we can search the inherent formula expression for the string it could use
                if (column is BSIColumnItemFormula formulaColumn && formulaColumn.Expression.Contains(pVariableName))
                {
                    // A formula column counts when its expression contains the variable name as
                    // text and the label references that column.
                    if (LabelReferencesColumn(column.SerializationKey))
                    {
                        referencesCustomColumn = true;
                        break;
                    }
                }
            }

            return referencesCustomColumn;
        }
    }
}
