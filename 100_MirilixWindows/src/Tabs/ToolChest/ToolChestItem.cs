/*
 * Holds one tool chest entry: a copy item of annotations, an optional sequence and action, a
 * display mode and version, and the boxes used to paint, hit-test and drag it. Items are built
 * from XML through FromXML and LoadUserSettings, or from an existing copy item. They are placed in
 * a row with SetParent and laid out with SetSymbolSize or SetDetailSize, which call Refresh.
 * Refresh queues a background render whose continuation swaps the cached bitmap under
 * m_oImageSyncRoot; Draw, DragDraw and AnnotationImageCopy read that bitmap under the same lock.
 * SaveUserSettings writes the same element names that LoadUserSettings reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Legend;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Sequences;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.Tabs.ToolChest
{
    using Redline = Mirilix.Framework.Redline;
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

    /// <summary>
    /// Each instance pairs one BBCopyItem with its UI state. Most drawing and selection members
    /// assume SetParent has already attached a row and that a layout call has filled the boxes.
    /// </summary>
    internal class ToolChestItem : IToolSetItemModel
    {
        #region Variables

        /// <summary>
        /// Owning row; null until SetParent. The DisplayMode setter, SetDirty and DeleteItem treat
        /// null as "not in a view", while Draw, DragDraw, GetNewBitmap and the render continuation
        /// read m_oParent.ToolChestView directly and assume it is set.
        /// </summary>
        private ToolChestRow m_oParent;
        /// <summary>
        /// In drawing mode the annotations are rendered to scale; in properties mode an icon and a
        /// property panel are drawn instead. Only drawing mode allows SequenceEnabled and
        /// ActionEnabled to be true.
        /// </summary>
        private ToolChestItemDisplayMode m_eDisplayMode;
        /// <summary>
        /// Grown by 2 px on every side from m_oImageBox by the layout methods; used as the flyout
        /// hit box size and as the area of the feature badge.
        /// </summary>
        private BBRectangle m_oDrawBox;
        /// <summary>
        /// The area handed in by the row layout. Its size decides whether Refresh re-renders, and
        /// the cached bitmap is centred inside it.
        /// </summary>
        private BBRectangle m_oImageBox;
        /// <summary>
        /// Equal to m_oDrawBox in symbol layout; in detail layout it spans the whole row width, so
        /// clicks anywhere on the row select the item.
        /// </summary>
        private BBRectangle m_oSelectBox;
        /// <summary>
        /// Top-left point where the item is painted in the flyout; DrawFlyout offsets drawing by
        /// its distance from m_oImageBox.
        /// </summary>
        private BBPoint m_oFlyoutLocation;
        private bool m_bIsSelected;
        /// <summary>
        /// Starts at 1. Refresh sets 2 for an IsCloud9 item shown in properties mode. Any value
        /// above 2 marks the item unsupported, and the value is then left as loaded.
        /// </summary>
        private float m_fVersion;
        /// <summary>
        /// Inner XML of an unsupported item, kept so that SaveUserSettings can write it back
        /// unchanged.
        /// </summary>
        private string m_sUnsupportedXML;
        private BBCopyItem m_oCopyItem;
        /// <summary>
        /// Last rendered bitmap, replaced only inside the render continuation and guarded by
        /// m_oImageSyncRoot. It stays null until the first render finishes, and Draw paints a plain
        /// placeholder until then.
        /// </summary>
        private Bitmap m_oAnnotImage;
        /// <summary>
        /// Zero means no number badge is drawn, because Draw only shows numbers above 0.
        /// </summary>
        private int m_iItemNumber;
        private ToolChestSequence m_oSequence;
        private ToolChestAction m_oAction;
        private ToolChestItemEditDetailsEnum m_eEditDetailEnum;
        private readonly IAnalytics _analytics;
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// Set by Filter; when true, Draw skips the item entirely.
        /// </summary>
        private bool _isFiltered;

        /// <summary>
        /// Together with IsPressed and the selection flag, this picks the fill colour in Draw.
        /// </summary>
        public bool IsHoverOn { get; set; }

        public bool IsPressed { get; set; }

        #endregion Variables

        #region Public Methods

        /// <summary>
        /// A null context is replaced by BBCopyItemContext.Default for both the constructor and the
        /// load. A failed load returns null, so callers must check the result.
        /// </summary>
        internal static ToolChestItem FromXML(XmlNode pNode, BBCopyItemContext cntxt, IWinDMSManager dmsManager)
        {
            ToolChestItem item = new ToolChestItem(cntxt ?? BBCopyItemContext.Default, dmsManager);
            if (item.LoadUserSettings(pNode, cntxt ?? BBCopyItemContext.Default))
            {
                return item;
            }
            return null;
        }

        #endregion Public Methods

        /// <summary>
        /// Shared by the render continuation, which runs after a background task, and by the
        /// painting and copy members on the caller's thread, so the bitmap is never read while it
        /// is being replaced or disposed.
        /// </summary>
        private object m_oImageSyncRoot = new object();

        #region Constructors

        #region Factory Constructors

        /// <summary>
        /// pCopyItem may be null, as it is when the private constructor is used by FromXML. A
        /// non-null copy item gets the context and name, a rebuilt group structure when needed, and
        /// its redact annotations activated. The theme handler added at the end is removed in
        /// DisposeItem.
        /// </summary>
        internal ToolChestItem(BBCopyItem pCopyItem, string pName, BBCopyItemContext cntxt, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            this.m_oParent = null;
            this.m_oImageBox = BBRectangle.Empty;
            this.m_oDrawBox = BBRectangle.Empty;
            this.m_oSelectBox = BBRectangle.Empty;
            this.m_oFlyoutLocation = BBPoint.Empty;
            this.m_bIsSelected = false;
            this.m_eDisplayMode = ToolChestItemDisplayMode.drawing;
            this.m_oCopyItem = pCopyItem;
            if (m_oCopyItem != null)
            {
                m_oCopyItem.Context = cntxt;
                m_oCopyItem.Name = pName;

                // Same check as LoadUserSettings: when the first annotation is a grouped parent
                // with no GroupNesting yet, the nesting is built from its temporary data. The cast
                // assumes that first annotation is an AnnotationMarkup.
                if (m_oCopyItem.Annotations.Count > 0 &&
                    m_oCopyItem.Annotations[0].IsGroupedParent &&
                    ((AnnotationMarkup)m_oCopyItem.Annotations[0]).GroupNesting == null)
                {
                    ((AnnotationMarkup)m_oCopyItem.Annotations[0]).BuildNestedGroupStructureFromTemp();
                }

                ActivateRedactAnnotations();
            }
            this.m_iItemNumber = 0;

            // New items start at version 1; the first Refresh may raise it to 2.
            this.m_fVersion = 1f;

            this.m_oSequence = null;
            _analytics = UtilitiesFactory.Worker.GetAnalytics();
            // A theme change re-renders the cached image, because icons and colours come from the
            // current theme.
            BBTheme.ThemeChanged += BbThemeOnThemeChanged;
        }

        #endregion Factory Constructors

        /// <summary>
        /// Leaves the copy item null so that LoadUserSettings can create it from XML.
        /// </summary>
        private ToolChestItem(BBCopyItemContext cntxt, IWinDMSManager dmsManager) : this(null, string.Empty, cntxt, dmsManager) { }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The ToolSet model that this TCItem was added to.
        /// </summary>
        public IToolSetModel ToolSetModel => m_oParent?.ToolChestView;

        /// <summary>
        /// sets the number to be drawn in the Item
        /// </summary>
        /// <param name="pNum"></param>
        public void SetItemNumber(int pNum)
        {
            // Draw shows this number as a badge when it is above 0 and the view is numbered;
            // UpdateSelection(int) matches against it.
            this.m_iItemNumber = pNum;
        }

        /// <summary>
        /// Returns the number of the item in the TC
        /// </summary>
        public int ItemNumber => m_iItemNumber;

        #endregion Properties

        #region Events

        private void BbThemeOnThemeChanged(object sender, EventArgs eventArgs)
        {
            // Passes false so the row is not notified; the render continuation already invalidates
            // the view.
            this.Refresh(false);
        }

        #endregion Events

        #region Methods

        /// <summary>
        /// Compares an integer to this item to see if it is the item's number
        /// </summary>
        /// <param name="pNum">Number to check;</param>
        /// <returns></returns>
        public bool IsNumber(int pNum) => pNum == this.m_iItemNumber;

        #endregion Methods

        /// <summary>
        /// Whether the contained item is a group
        /// </summary>
        public bool IsGroup => m_oCopyItem != null && m_oCopyItem.CopyItemItems.Count > 1;

        /// <summary>
        /// Whether this item is a cloud9
        /// </summary>
        public bool IsCloud9 => IsGroup && EditCloud9.IsCloud9Markup(m_oCopyItem.CopyItemItems.ConvertAll(i => i.Annotation), Redline.Core.InputManager);

        /// <summary>
        /// Whether this item is filtered by the current search state
        /// </summary>
        public bool IsFiltered => _isFiltered;

        /// <summary>
        /// Filter the annotation by text
        /// </summary>
        /// <param name="pSearchText"></param>
        /// <returns>true if match</returns>
        public bool Filter(string pSearchText)
        {
            // When there is no copy item, or the primary annotation is not markup, the method
            // returns false and leaves _isFiltered at its previous value.
            if (m_oCopyItem == null)
            {
                return false;
            }
            if (!(m_oCopyItem.PrimaryAnnotation is AnnotationMarkup annot))
            {
                return false;
            }

            // Only these three texts are searched. Null or empty entries are skipped.
            var markupTexts = new[] { annot.DisplayText, annot.Contents, annot.Label };

            // An empty search clears the filter, so every item becomes visible again.
            if (string.IsNullOrEmpty(pSearchText))
            {
                _isFiltered = false;
                return _isFiltered;
            }

            // The item starts as hidden and is shown if any text contains the search
            // case-insensitively. For example, searching "tag" matches a Label of "Door Tag".
            _isFiltered = true;

            foreach (var markupText in markupTexts)
            {
                if (!string.IsNullOrEmpty(markupText) &&
                    markupText.IndexOf(pSearchText, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    _isFiltered = false;
                    break;
                }
            }
            return _isFiltered;
        }

        /// <summary>
        /// Returns the version of the TCItem
        /// Version 2 - Cloud 9 Text properties;
        /// </summary>
        public float Version => m_fVersion;

        /// <summary>
        /// Whether the item is a currently supported version
        /// </summary>
        public bool IsSupportedVersion => m_fVersion <= 2.0f;

        /// <summary>
        /// Whether the item is entitled for use.
        /// </summary>
        public bool IsEntitled
        {
            get
            {
                // A non-null copy item with no annotations counts as entitled, because All over an
                // empty list is true.
                if (m_oCopyItem == null) return false;

                return m_oCopyItem.Annotations.All(a => a.IsEntitled());
            }
        }

        public EntitlementExtensions.EntitlementFailureReason EntitlementFailureReason
        {
            get
            {
                // Returns the first annotation's reason that is not ItsFine. When every annotation
                // is fine, or there are none, FirstOrDefault yields the enum's default value.
                if (m_oCopyItem == null) return EntitlementExtensions.EntitlementFailureReason.ItsFine;

                return m_oCopyItem.Annotations
                    .Select(a => a.GetEntitlementFailureReason())
                    .FirstOrDefault(a => a != EntitlementExtensions.EntitlementFailureReason.ItsFine);
            }
        }

        /// <summary>
        /// Whether this item supports flipping between properties and normal view
        /// </summary>
        public bool SupportsToggleMode => IsGroup && !IsCloud9 || !IsSupportedVersion || !IsEntitled ? false :
            m_oCopyItem == null || m_oCopyItem.CopyItemItems.Count <= 0 || m_oCopyItem.CopyItemItems[0].Annotation is AnnotationBRXStamp ||
                                   m_oCopyItem.CopyItemItems[0].Annotation is AnnotationMeasureCount ? false : true;

        /// <summary>
        /// Gets the Sequence associated with this item.
        /// </summary>
        public ToolChestSequence Sequence => this.m_oSequence;

        /// <summary>
        /// Attaches a new sequence to this tc Item
        /// </summary>
        /// <param name="pSequence"></param>
        internal void AttachSequence(ToolChestSequence pSequence)
        {
            // Replaces any current sequence without deleting it.
            m_oSequence = pSequence;
        }

        /// <summary>
        /// Calls the sequence view controller to build a new sequence.
        /// </summary>
        /// <returns>The DialogResult of the created sequence.</returns>
        public bool ShowSequenceDialog()
        {
            // Edits the existing sequence, or a new one that is only attached when the dialog
            // returns OK, so cancelling leaves the item unchanged. The second argument tells the
            // view model whether the item had no sequence.
            ToolChestSequence tempSequence = m_oSequence ?? new ToolChestSequence(this);

            // When the tool chest lock is refused, no dialog is shown and the item keeps its
            // state.
            if (!ToolChestView.AskForLock())
            {
                return false;
            }

            var vm = new SequenceViewModel(tempSequence, m_oSequence == null);
            var result = vm.DialogService.ShowModal(vm);

            if (result == BBDialogResult.OK)
            {
                m_oSequence = tempSequence;
                // Runs only on OK, after the edited sequence is attached, and is followed by an
                // analytics event.
                m_oSequence.UpdateTempAnnotation();
                _analytics.EventTrack(AnalyticsCategory.Markup, "SequenceDefined");
                return true;
            }

            return false;
        }

        internal void ImportSequence(BSISequenceItem pSequenceItem)
        {
            // Replaces any existing sequence with one built from the imported item.
            m_oSequence = new ToolChestSequence(this, pSequenceItem);
        }

        internal void ImportAction(BSIActionItem pActionItem)
        {
            // Replaces any existing action with one built from the imported item.
            m_oAction = new ToolChestAction(this, pActionItem);
        }

        public ToolChestAction Action => this.m_oAction;

        internal void AttachAction(ToolChestAction pAction)
        {
            m_oAction = pAction;
        }

        public bool ShowActionDialog()
        {
            // Works like ShowSequenceDialog: a new action is attached only when GetAction on the
            // temporary document succeeds. This path does not ask for the tool chest lock.
            ToolChestAction tempAction = m_oAction ?? new ToolChestAction(this);
            if (tempAction.GetAction(Redline.Core.TempDocument, true))
            {
                m_oAction = tempAction;
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool LoadUserSettings(XmlNode pNode, BBCopyItemContext cntxt)
        {
            try
            {
                // The Mode element is parsed case-insensitively. A missing Mode node or an unknown
                // value throws, and the catch below turns that into a false result.
                this.m_eDisplayMode = (ToolChestItemDisplayMode)Enum.Parse(typeof(ToolChestItemDisplayMode), pNode.SelectSingleNode("Mode").FirstChild.Value, true);
                // The copy item is built from the same node that holds Mode, Sequence and Action,
                // so every part shares one element.
                m_oCopyItem = new BBCopyItem(pNode, cntxt);

                if (m_oCopyItem.Annotations.Count > 0 &&
                    m_oCopyItem.Annotations[0].IsGroupedParent &&
                    ((AnnotationMarkup)m_oCopyItem.Annotations[0]).GroupNesting == null)
                {
                    ((AnnotationMarkup)m_oCopyItem.Annotations[0]).BuildNestedGroupStructureFromTemp();
                }

                var xmlNode = pNode.SelectSingleNode("Sequence");
                // Sequence and Action are optional child elements; when one is missing, that
                // feature is cleared.
                this.m_oSequence = xmlNode != null ? new ToolChestSequence(this, xmlNode) : null;
                var selectSingleNode = pNode.SelectSingleNode("Action");
                this.m_oAction = selectSingleNode != null ? new ToolChestAction(this, selectSingleNode) : null;

                if (pNode.Attributes != null)
                {
                    XmlNode xmlNode1 = pNode.Attributes.GetNamedItem("Version");
                    // TryParse writes 0 when it fails, so a missing or unreadable Version is reset
                    // to 1. When the node has no attributes at all, the constructor's value of 1
                    // stays.
                    if (xmlNode1 == null || !float.TryParse(xmlNode1.Value, out this.m_fVersion))
                    {
                        this.m_fVersion = 1f;
                    }
                }

                // A version above 2, for example 3, makes the item unsupported. Its inner XML is
                // kept so that saving round-trips it instead of rewriting it.
                if (!IsSupportedVersion)
                {
                    m_sUnsupportedXML = pNode.InnerXml;
                }

                // Done after loading, as in the constructor, so redact annotations from XML are
                // active.
                ActivateRedactAnnotations();

                return true;
            }
            catch (Exception ex)
            {
                // Errors are reported and turned into false, which makes FromXML return null.
                PDFUtil.Report.Err(ex);
                return false;
            }
        }

        /// <summary>
        /// Calls Activate on every AnnotationRedact in the copy item; other annotation types are
        /// left as they are.
        /// </summary>
        private void ActivateRedactAnnotations()
        {
            if (m_oCopyItem != null)
            {
                var annots = m_oCopyItem.Annotations;
                foreach (var annot in annots)
                {
                    if (annot is AnnotationRedact)
                    {
                        annot.Activate();
                    }
                }
            }
        }

        internal void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // Written first because an attribute must be written while the caller's start element
            // is still open, before any content. PDFUtil.NFI fixes the number format.
            pXmlTextWriter.WriteAttributeString("Version", Version.ToString(PDFUtil.NFI));

            if (!IsSupportedVersion)
            {
                // An unsupported item writes back only the preserved raw XML, so its unknown
                // content survives a save.
                pXmlTextWriter.WriteRaw(m_sUnsupportedXML);
                return;
            }

            // Copy item, Mode, Sequence and Action are written with the names LoadUserSettings
            // looks up.
            m_oCopyItem.SaveCopyItem(pXmlTextWriter);
            pXmlTextWriter.WriteElementString("Mode", this.m_eDisplayMode.ToString());

            if (m_oSequence != null)
            {
                pXmlTextWriter.WriteStartElement("Sequence");
                m_oSequence.Save(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }

            if (m_oAction != null)
            {
                pXmlTextWriter.WriteStartElement("Action");
                m_oAction.Save(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }
        }

        internal void SetParent(ToolChestRow pParentRow)
        {
            m_oParent = pParentRow;
        }

        internal ToolChestView ToolChestView => m_oParent?.ToolChestView;

        internal ToolChestRow ToolChestRow => m_oParent;

        internal bool Editable
        {
            // Forwards to the copy item, which must exist.
            set { m_oCopyItem.Editable = value; }
        }

        public ToolChestItemDisplayMode DisplayMode
        {
            get { return this.m_eDisplayMode; }
            set
            {
                // While the item sits in a view and the lock is refused, the new value is dropped
                // silently.
                if (m_oParent != null && !ToolChestView.AskForLock()) return;

                // Only a real change re-renders the image and marks the view dirty.
                if (this.m_eDisplayMode != value)
                {
                    this.m_eDisplayMode = value;
                    Refresh(false);

                    if (m_oParent != null)
                    {
                        ToolChestView.SetDirty();
                    }
                }
            }
        }

        public BBCopyItem CopyItem => m_oCopyItem;

        public Annotation PrimaryAnnotation => m_oCopyItem ?.PrimaryAnnotation;

        public List<Annotation> Annotations => m_oCopyItem.Annotations;

        /// <summary>
        /// Location and Size come from the image box, not from the larger draw or select boxes.
        /// </summary>
        public BBPoint Location => m_oImageBox.Location;

        public BBSize Size => m_oImageBox.Size;

        public void Refresh(bool pRefreshParent)
        {
            //If we are showing properties and the item is a cloud9 then the version must be 2 for the preview
            //Display the proper preview of the item all other times.
            if (IsSupportedVersion)
            {
                // Only supported items are changed, so an unsupported version stays as loaded for
                // saving. For example, an IsCloud9 item switched to properties becomes 2 and goes
                // back to 1 in drawing mode.
                m_fVersion = IsCloud9 && m_eDisplayMode == ToolChestItemDisplayMode.properties ? 2f : 1f;
            }

            // An empty image box means the item has not been laid out. Nothing is rendered and the
            // row is not notified.
            if (m_oImageBox.IsEmpty)
            {
                return;
            }

            RedrawImage();

            if (pRefreshParent)
            {
                m_oParent?.Refreshed(this);
            }
        }

        private void RedrawImage()
        {
            // The task is created unstarted and handed to DrawItemService, which runs it. If
            // several renders overlap, the image stored by the last continuation to run stays.
            var drawTask = new Task<Bitmap>(() => GetNewBitmap(m_oImageBox));
            DockTabToolChest.DrawItemService.QueueTask(drawTask);
            drawTask.ContinueWith(previousTask =>
            {
                // GetNewBitmap catches its own errors and returns null, so Result can be null and
                // the view then shows the placeholder.
                var newImage = previousTask.Result;

                lock (m_oImageSyncRoot)
                {
                    // The old bitmap is disposed inside the lock so Draw can never paint a
                    // disposed image.
                    m_oAnnotImage?.Dispose();
                    m_oAnnotImage = newImage;

                    this.m_oParent.ToolChestView.Invalidate();
                }
            });
        }

        internal Bitmap GetNewBitmap(BBRectangle box)
        {
            try
            {
                // Returns null when there is no layout box or no copy item to draw.
                if (box.IsEmpty || m_oCopyItem == null)
                {
                    return null;
                }

                IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();
                PixelFormat pixelFormat = WinExtentions.GetBitmapRenderSurfaceFormat(factory);

                bool legendAnnot = MarkupLegend.IsMarkupLegend(m_oCopyItem.PrimaryAnnotation);
                bool measureCountAnnot = PrimaryAnnotation is AnnotationMeasureCount;

                // Properties mode and markup legends get the icon and property panel. Measure
                // count annotations always take the drawing branch, even in properties mode.
                if ((m_eDisplayMode == ToolChestItemDisplayMode.properties || legendAnnot) && !measureCountAnnot)
                {
                    // In this branch the bitmap is the full box size; if the theme has no icon for
                    // the annotation, it is returned blank.
                    Bitmap bmp = new Bitmap(box.Width, box.Height, pixelFormat);

                    var annotImage = m_oParent.ToolChestView.Theme.Images.GetImageFromName(AnnotationImages.GetImageName(PrimaryAnnotation, false));
                    if (annotImage != null)
                    {
                        // The icon keeps the scaled UI image size and sits top-centred. For
                        // example, with a 64x80 box and a 16x16 icon, the properties area is
                        // (0,16,64,64) and the icon is drawn at x = (64-16)/2 = 24.
                        var iconTargetSize = FormsUtil.ImageScalingSize;
                        bmp.AsPDFGraphics(factory, pGraphics =>
                        {
                            //Properties area starts below the icon so the header image does not overlap with the properties;
                            BBRectangle propArea = new BBRectangle(0, iconTargetSize.Height, box.Width, box.Height - iconTargetSize.Height);

                            // The caller's smoothing mode is saved and restored after anti-aliased
                            // drawing.
                            var tempSmoothing = pGraphics.SmoothingMode;
                            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                            // For a capture free text with exactly two annotations, the second
                            // annotation's properties go in a narrow strip first. With a width of
                            // 60, that strip is at X 11 with width 10. propArea then becomes width
                            // 10 at X 0 + 30 + 10 = 40 for the primary annotation.
                            if (PrimaryAnnotation is AnnotationFreeText
                                && (PrimaryAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Capture
                                && this.Annotations.Count == 2)
                            {
                                //Draw bottom portion as 1/6 callout and 5/6 free text
                                this.Annotations[1].DrawProperties(pGraphics, new BBRectangle(propArea.X + propArea.Width / 6 + 1, propArea.Y, propArea.Width / 6, propArea.Height));
                                propArea.Width = propArea.Width / 6;
                                propArea.X = propArea.X + propArea.Width * 3 + propArea.Width;
                            }

                            //Draw the Properties of the Annotation
                            this.PrimaryAnnotation.DrawProperties(pGraphics, propArea);

                            pGraphics.SmoothingMode = tempSmoothing;
                        });

                        // The icon is composited after the properties through a separate graphics
                        // object. The shared theme image is locked while it is read, since renders
                        // for other items may use it at the same time.
                        using (APDFGraphics gr = APDFGraphics.FromImage(new PDFBitmapGDI(bmp), APDFGraphicsType.Normal, 1f))
                        {
                            lock (annotImage)
                            {
                                gr.DrawRenderSurface(new PDFBitmapGDI(annotImage), (box.Width - iconTargetSize.Width) / 2, 0, iconTargetSize.Width, iconTargetSize.Height);
                            }
                        }
                    }
                    return bmp;
                }
                else
                {
                    var copyItemToDraw = this.m_oCopyItem;
                    // A sequence's computed DisplayCopyItem, when present, is drawn instead of the
                    // stored copy item.
                    if (m_oSequence != null)
                    {
                        // Get the computed copyItem.
                        var seqCopyItem = m_oSequence.DisplayCopyItem;
                        if (seqCopyItem != null)
                        {
                            copyItemToDraw = seqCopyItem;
                        }
                    }
                    var bBox = copyItemToDraw.BBox;

                    var bitMapWidth = bBox.Width;
                    var bitMapHeight = bBox.Height;

                    // A zero width or height becomes 1, so the division below gives a finite scale
                    // instead of infinity.
                    if (bitMapWidth == 0f)
                    {
                        bitMapWidth = 1f;
                    }
                    if (bitMapHeight == 0f)
                    {
                        bitMapHeight = 1f;
                    }

                    float scaleX = box.Width / bitMapWidth;
                    float scaleY = box.Height / bitMapHeight;

                    // Uses the smaller factor so the drawing fits the box uniformly. For example,
                    // a 200x100 bbox in a 50x50 box gives scaleX 0.25 and scaleY 0.5, so scale is
                    // 0.25 and the bitmap is 50x25.
                    float scale = scaleX > scaleY ? scaleY : scaleX;

                    var width = bitMapWidth * scale;
                    var height = bitMapHeight * scale;

                    // Ceiling keeps fractional sizes from being cut off, for example 24.3 becomes
                    // 25 pixels.
                    Bitmap bmp = new Bitmap((int)Math.Ceiling(width), (int)Math.Ceiling(height), pixelFormat);

                    bmp.AsPDFGraphics(factory, pGraphics =>
                    {
                        pGraphics.InitializeClip();
                        // The negative Y scale flips the vertical axis. With the translation
                        // applied before the scale, the bbox top edge at Y + height maps to row 0
                        // and its bottom edge at Y maps to row height * scale, filling the bitmap.
                        pGraphics.ScaleTransform(scale, -scale);
                        pGraphics.TranslateTransform(-bBox.X, -bitMapHeight - bBox.Y);

                        copyItemToDraw.Draw(pGraphics, scale, Redline.BaseScaleX);
                    });

                    // Measure count drawings are centred on a full-box 32-bit canvas and get the
                    // annotation icon at the bottom right. For example, a 40x20 drawing in a 64x64
                    // box is placed at (12,22).
                    if (this.PrimaryAnnotation is AnnotationMeasureCount)
                    {
                        var newBmp = new PDFBitmapGDI(box.Width, box.Height, PDFPixelFormat.Format32bppArgb);
                        using (APDFGraphics pdfGraphics = APDFGraphics.FromImage(newBmp, APDFGraphicsType.Normal, 1f))
                        {
                            pdfGraphics.DrawRenderSurface(new PDFBitmapGDI(bmp),
                                (newBmp.Width - bmp.Width) / 2,
                                (newBmp.Height - bmp.Height) / 2,
                                width,
                                height);

                            var annotImage = m_oParent.ToolChestView.Theme.Images.GetImageFromName(AnnotationImages.GetImageName(PrimaryAnnotation, false));

                            if (annotImage != null)
                            {
                                lock (annotImage)
                                {
                                    var barIconTargetSize = FormsUtil.ImageScalingSize;

                                    pdfGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                                    pdfGraphics.DrawRenderSurface(
                                        new PDFBitmapGDI(annotImage),
                                        box.Width - barIconTargetSize.Width,
                                        newBmp.Height - barIconTargetSize.Height + 6, /*Add 6 px padding;*/
                                        barIconTargetSize.Width,
                                        barIconTargetSize.Height);
                                }
                            }
                        }

                        // The fitted bitmap is disposed once it has been copied onto the canvas,
                        // and the canvas's Bitmap is returned in its place.
                        bmp.Dispose();
                        bmp = newBmp.Bitmap;
                    }

                    return bmp;
                }
            }
            catch (Exception e)
            {
                box = BBRectangle.Empty;
                // Errors are reported and null is returned; the continuation stores that null and
                // Draw falls back to the placeholder.
                PDFUtil.Report.Err(e);
                return null;
            }
        }

        internal void Draw(Graphics g, bool pFromFlyout)
        {
            // Nothing is painted before layout or while a search filter hides the item.
            if (m_oDrawBox.IsEmpty || this.IsFiltered)
            {
                return;
            }

            // The flyout draws only the symbol box; the row uses the select box, which spans the
            // whole row in detail layout.
            var boxToDraw = pFromFlyout ? m_oDrawBox : m_oSelectBox;
            var shadePath = WinGraphicUtil.BuildRoundedRectangle((BBRectangleF)boxToDraw, 3);
            var originalSmoothing = g.SmoothingMode;

            g.SmoothingMode = SmoothingMode.HighQuality;

            lock (m_oImageSyncRoot)
            {
                if (m_oAnnotImage != null)
                {
                    var bounds = new Rectangle(boxToDraw.X, boxToDraw.Y, boxToDraw.Width, boxToDraw.Height);
                    //Explicitly define selected/hovered colors
                    Color itemFillColor = ToolChestView.Theme.CanvasColor;
                    // Hover plus selection beats hover, which beats selection; the theme canvas
                    // colour is the fallback. Pressed then overrides all of these, so an item that
                    // is pressed and hovered but not selected gets ItemPressedColor.
                    if (this.IsHoverOn && this.m_bIsSelected)
                    {
                        itemFillColor = ToolChestView.ItemSelectedHoverColor;
                    }
                    else if (this.IsHoverOn)
                    {
                        itemFillColor = ToolChestView.ItemHoveringColor;
                    }
                    else if (this.m_bIsSelected)
                    {
                        itemFillColor = ToolChestView.ItemSelectedColor;
                    }

                    //Last color check to see if we're pressed then pressed selected.
                    if (IsPressed && this.m_bIsSelected)
                    {
                        itemFillColor = ToolChestView.ItemSelectedPressedColor;
                    }
                    else if (IsPressed)
                    {
                        itemFillColor = ToolChestView.ItemPressedColor;
                    }
                    using (var fillBrush = new SolidBrush(itemFillColor))
                    {
                        g.FillRectangle(fillBrush, bounds);
                    }

                    if (IsSupportedVersion)
                    {
                        // The image is centred in the image box with integer division, so odd
                        // differences shift it one pixel left or up.
                        g.DrawImage(m_oAnnotImage, m_oImageBox.X + ((m_oImageBox.Width - m_oAnnotImage.Width) / 2), m_oImageBox.Y + ((m_oImageBox.Height - m_oAnnotImage.Height) / 2));

                        // The hatch shows when the item is not entitled or not allowed on the
                        // active document, but the image is still drawn beneath it.
                        if (!IsEntitled || !AddMyToolChest.ToolChestItemIsAllowedOnDocument(Redline.Core.ActiveDocument, this))
                        {
                            //will show a hatch filter if either not entitled or not allowed on the active document
                            using (var hatchBrush = new HatchBrush(HatchStyle.BackwardDiagonal, ToolChestView.Theme.IconColor, Color.Transparent))
                            {
                                g.FillPath(hatchBrush, shadePath);
                            }
                        }
                    }
                    else
                    {
                        // An unsupported version shows a fixed placeholder stretched to the image
                        // box and is always hatched.
                        g.DrawImage(Resources.unsupported_tool, m_oImageBox.ToGDI());
                        using (var hatchBrush = new HatchBrush(HatchStyle.BackwardDiagonal, ToolChestView.Theme.IconColor, Color.Transparent))
                        {
                            g.FillPath(hatchBrush, shadePath);
                        }
                    }

                }
                else
                {
                    // Shown while no bitmap exists, either because a render is pending or because
                    // it returned null; the border turns blue when the item is selected.
                    g.FillPath(Brushes.AliceBlue, shadePath);
                    g.DrawPath(m_bIsSelected ? Pens.Blue : Pens.DarkGreen, shadePath);
                }
            }

            shadePath.Dispose();

            // The number badge is a ROW_TITLE_HEIGHT square in the image box's top-right corner, 1
            // px in from the edges, and is drawn only for numbers above 0 in a numbered view.
            if (m_iItemNumber > 0 && m_oParent.ToolChestView.IsNumbered)
            {
                string number = m_iItemNumber.ToString();

                var rc = new BBRectangleF(m_oImageBox.Right - DockTabToolChest.ROW_TITLE_HEIGHT - 1, m_oImageBox.Top + 1, DockTabToolChest.ROW_TITLE_HEIGHT, DockTabToolChest.ROW_TITLE_HEIGHT);
                g.FillRectangle(DockTabToolChest.TITLE_BOX_BRUSH, rc.ToGDI());

                var flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

                // The text is measured first, then centred on the badge with rounding, so a number
                // of any width stays in the middle.
                Size sz = TextRenderer.MeasureText(g, number, DockTabToolChest.TITLE_FONT, Rectangle.Round(rc.ToGDI()).Size, flags);
                BBPointF center = rc.FindCenter();
                Rectangle titleRect = new Rectangle(
                    (int)Math.Round(center.X - (float)sz.Width / 2),
                    (int)Math.Round(center.Y - (float)sz.Height / 2),
                    sz.Width,
                    sz.Height);
                DrawingUtil.DrawText(g, DockTabToolChest.TITLE_FONT, number, titleRect, ToolChestView.Theme.WhiteColor, flags);
            }

            var        sequenceEnabled = this.SequenceEnabled;
            var   actionEnabled = this.ActionEnabled;
            if (sequenceEnabled || actionEnabled)
            {
                BBRectangleF seqRect = this.FeatureDrawRect;

                // A sequence takes precedence: its Active flag and triangle are used when it is
                // enabled, otherwise the action's flag and a lightning symbol.
                bool seqActive = sequenceEnabled ? m_oSequence.Active : m_oAction.Active;

                SolidBrush sequenceColor = null;
                if (seqActive)
                {
                    // Active features get a translucent orange fill (alpha 192). This brush is
                    // made for each paint and disposed below, while the shared TITLE_BOX_BRUSH is
                    // left alone.
                    sequenceColor = new SolidBrush(Color.FromArgb(192, ToolChestView.Theme.OrangeColor));
                }

                g.FillRectangle(sequenceColor ?? DockTabToolChest.TITLE_BOX_BRUSH, seqRect.ToGDI());

                if (sequenceColor != null)
                {
                    sequenceColor.Dispose();
                }

                if (sequenceEnabled)
                {
                    // Smoothing is turned off so the small triangle stays crisp; the original mode
                    // is restored at the end of the method.
                    g.SmoothingMode = SmoothingMode.None;
                    int triangleWidth = FormsUtil.ScaleUIHiRes(5);
                    DrawingUtil.DrawTriangle(g,
                        ToolChestView.Theme.WhiteColor,
                        TriangleDirectionEnu.Right,
                        new Point((int)(seqRect.X + (seqRect.Width - triangleWidth) / 2), (int)(seqRect.Y + seqRect.Height / 2)),
                        triangleWidth
                    );
                }
                else
                {
                    // Deflate to make some padding for the lightning symbol
                    seqRect.Inflate(-1, -1);
                    // The lightning path is built inside the deflated badge rectangle and disposed
                    // after filling.
                    GraphicsPath gp = seqRect.BuildLightning();
                    using (var whiteBrush = new SolidBrush(ToolChestView.Theme.WhiteColor))
                    {
                        g.FillPath(whiteBrush, gp);
                    }
                    gp.Dispose();
                }
            }

            // Detail columns are drawn only in detail view, never in the flyout. A first
            // annotation that is not markup is passed as null.
            if (!m_oParent.ToolChestView.ViewSymbol && !pFromFlyout)
            {
                m_oParent.ToolChestView.DrawDetailColumns(g, this, m_oCopyItem.Annotations[0] as AnnotationMarkup, Point.Empty);
            }

            g.SmoothingMode = originalSmoothing;
        }

        internal void DrawFlyout(Graphics pGraphics)
        {
            var tempTransform = pGraphics.Transform;
            // Shifts drawing by the distance between the flyout point and the image box, so Draw's
            // row coordinates land at the flyout. For example, an image box at (10,40) and a
            // flyout at (200,5) give a shift of (190,-35).
            pGraphics.TranslateTransform(m_oFlyoutLocation.X - m_oImageBox.X, m_oFlyoutLocation.Y - m_oImageBox.Y);

            this.Draw(pGraphics, true);

            // The caller's transform is restored so later drawing on the same graphics is not
            // shifted.
            pGraphics.Transform = tempTransform;
        }

        internal BBRectangleF FeatureRect
        {
            get
            {
                // Every feature rectangle is a FEATURE_BUTTON_SIZE square inset by 3 scaled pixels
                // from the bottom-right corner of its base box; this one uses the select box,
                // which is at the row's right end in detail layout.
                var inset = FormsUtil.ScaleUIHiRes(3);
                return new BBRectangleF(
                    m_oSelectBox.Right - DockTabToolChest.FEATURE_BUTTON_SIZE - inset,
                    m_oSelectBox.Bottom - DockTabToolChest.FEATURE_BUTTON_SIZE - inset,
                    DockTabToolChest.FEATURE_BUTTON_SIZE,
                    DockTabToolChest.FEATURE_BUTTON_SIZE);
            }
        }

        internal BBRectangleF FeatureDrawRect
        {
            get
            {
                // Same square measured from the draw box; Draw paints the badge here and
                // UpdateSelection hit-tests it.
                var inset = FormsUtil.ScaleUIHiRes(3);
                return new BBRectangleF(
                    m_oDrawBox.Right - DockTabToolChest.FEATURE_BUTTON_SIZE - inset,
                    m_oDrawBox.Bottom - DockTabToolChest.FEATURE_BUTTON_SIZE - inset,
                    DockTabToolChest.FEATURE_BUTTON_SIZE,
                    DockTabToolChest.FEATURE_BUTTON_SIZE);
            }
        }

        internal BBRectangleF FeatureRectFlyout
        {
            get
            {
                // Same square relative to the flyout location and draw box size; SelectItemFlyout
                // hit-tests it.
                var inset = FormsUtil.ScaleUIHiRes(3);
                return new BBRectangleF(
                    m_oFlyoutLocation.X + m_oDrawBox.Width - DockTabToolChest.FEATURE_BUTTON_SIZE - inset,
                    m_oFlyoutLocation.Y + m_oDrawBox.Height - DockTabToolChest.FEATURE_BUTTON_SIZE - inset,
                    DockTabToolChest.FEATURE_BUTTON_SIZE,
                    DockTabToolChest.FEATURE_BUTTON_SIZE);
            }
        }

        /// <summary>
        /// Returns whether this item has a supported and enabled sequence associated with it
        /// </summary>
        public bool SequenceEnabled =>
            m_oSequence != null
            && this.IsSupportedVersion
            && this.IsEntitled
            && m_oSequence.Enabled
            && m_eDisplayMode == ToolChestItemDisplayMode.drawing;

        /// <summary>
        /// Returns whether this item has a supported and enabled action associated with it
        /// </summary>
        public bool ActionEnabled =>
            m_oAction != null
            && this.IsSupportedVersion
            && this.IsEntitled
            && m_oAction.Enabled
            && m_eDisplayMode == ToolChestItemDisplayMode.drawing;

        internal void DragDraw(Graphics g, BBPoint pDragIconTo, BBPoint pStartDragAt, bool pFromFlyout)
        {
            // Uses the same box choice as Draw for flyout and row drags, and nothing is drawn
            // before layout.
            var originalBro = pFromFlyout ? m_oDrawBox : m_oSelectBox;
            if (originalBro.IsEmpty)
            {
                return;
            }
            var originalSmoothing = g.SmoothingMode;

            g.SmoothingMode = SmoothingMode.HighQuality;

            var rc = originalBro;
            // Keeps the grab point under the cursor. For example, a box at (10,10) dragged from
            // (15,12) to a cursor at (100,50) is drawn at (95,48).
            rc.Location = new BBPoint(pDragIconTo.X + (originalBro.X - pStartDragAt.X), pDragIconTo.Y + (originalBro.Y - pStartDragAt.Y));
            var path = WinGraphicUtil.BuildRoundedRectangle((BBRectangleF)rc, 3);

            lock (m_oImageSyncRoot)
            {
                if (m_oAnnotImage != null)
                {
                    g.FillPath(m_bIsSelected ? Brushes.White : Brushes.LightGray, path);
                    g.DrawPath(m_bIsSelected ? Pens.Blue : Pens.DarkGray, path);
                    if (IsSupportedVersion && IsEntitled)
                    {
                        // The image keeps its offset inside the box at the new position.
                        g.DrawImage(m_oAnnotImage, rc.X + m_oImageBox.X - originalBro.X + ((m_oImageBox.Width - m_oAnnotImage.Width) / 2), rc.Y + m_oImageBox.Y - originalBro.Y + ((m_oImageBox.Height - m_oAnnotImage.Height) / 2));
                    }
                    else
                    {
                        // Unsupported or unentitled items drag as a disabled generic tool chest
                        // image, centred the same way.
                        DrawingUtil.DrawImageDisabled(g, Resources.toolchest, new Rectangle(rc.X + m_oImageBox.X - originalBro.X + ((m_oImageBox.Width - Resources.toolchest.Width) / 2),
                                                                                 rc.Y + m_oImageBox.Y - originalBro.Y + ((m_oImageBox.Height - Resources.toolchest.Height) / 2),
                                                                                 Resources.toolchest.Width,
                                                                                 Resources.toolchest.Height));
                    }
                }
                else
                {
                    g.FillPath(Brushes.AliceBlue, path);
                    g.DrawPath(m_bIsSelected ? Pens.Blue : Pens.DarkGreen, path);
                }
            }

            if (!m_oParent.ToolChestView.ViewSymbol && !pFromFlyout)
            {
                // Start from drag icon to top left
                var moveToPoint = new Point(pDragIconTo.X - pStartDragAt.X, pDragIconTo.Y - pStartDragAt.Y);
                m_oParent.ToolChestView.DrawDetailColumns(g, this, m_oCopyItem.Annotations[0] as AnnotationMarkup, moveToPoint);
            }

            path.Dispose();

            g.SmoothingMode = originalSmoothing;
        }

        internal void SetSymbolSize(BBRectangle pBox)
        {
            // Only a size change re-renders; a move alone keeps the cached bitmap, which Draw
            // centres at the new image box. For example, a box of (10,10,48,48) gives a draw and
            // select box of (8,8,52,52).
            bool wasDirty = !m_oImageBox.Size.Equals(pBox.Size);
            m_oImageBox = pBox;
            m_oDrawBox = new BBRectangle(pBox.X - 2, pBox.Y - 2, pBox.Width + 4, pBox.Height + 4);
            m_oSelectBox = m_oDrawBox;

            if (wasDirty)
            {
                Refresh(false);
            }
        }

        internal void SetDetailSize(BBRectangle pBox, int pRowWidth)
        {
            // Same as SetSymbolSize, except that the select box is stretched to pRowWidth from the
            // same left edge so the whole row is clickable.
            bool dirty = !m_oImageBox.Size.Equals(pBox.Size);
            m_oImageBox = pBox;
            m_oDrawBox = new BBRectangle(pBox.X - 2, pBox.Y - 2, pBox.Width + 4, pBox.Height + 4);
            m_oSelectBox = new BBRectangle(pBox.X - 2, pBox.Y - 2, pRowWidth, pBox.Height + 4);
            if (dirty)
            {
                Refresh(false);
            }
        }

        internal BBRectangle SelectBox => m_oSelectBox;

        public BBPoint FlyoutLocation => m_oFlyoutLocation;

        /// <summary>
        /// Centre of a symbol-sized box placed at the flyout location, using integer halves of the
        /// image box size.
        /// </summary>
        public BBPoint FlyoutLocationCenter =>
            new BBPoint(m_oFlyoutLocation.X + (m_oImageBox.Width / 2), m_oFlyoutLocation.Y + (m_oImageBox.Height / 2));

        public void SetFlyoutLocation(BBPoint pPoint)
        {
            m_oFlyoutLocation = pPoint;
        }

        internal bool GetItem(BBPoint p)
        {
            // Tests only the row select box, not the flyout position.
            return m_oSelectBox.Contains(p);
        }

        internal bool UpdateSelection(bool pSelected)
        {
            m_bIsSelected = pSelected;
            return m_bIsSelected;
        }

        internal bool UpdateSelection(int pNum)
        {
            // Selects on a matching number and clears otherwise. A pNum of 0 also selects an item
            // whose number is still 0.
            if (pNum == m_iItemNumber)
            {
                m_bIsSelected = true;
            }
            else if (m_bIsSelected)
            {
                m_bIsSelected = false;
            }
            return m_bIsSelected;
        }

        internal bool UpdateSelection(BBPoint p, bool pTemporarySelect)
        {
            // A click on the badge of an active, enabled sequence resets the sequence, re-renders
            // because its display copy item may change, and reports the item as not selected.
            if (SequenceEnabled && m_oSequence.Active)
            {
                if (this.FeatureDrawRect.Contains(p))
                {
                    m_oSequence.Reset();
                    Refresh(false);
                    m_bIsSelected = false;
                    return false;
                }
            }

            // An empty point never selects, even when the select box contains it.
            if (m_oSelectBox.Contains(p) && !p.IsEmpty)
            {
                m_bIsSelected = true;
            }
            else if (m_bIsSelected)
            {
                m_bIsSelected = false;
            }
            return m_bIsSelected;
        }

        /// <summary>
        /// Needed to select item when item is in flyout mode
        /// </summary>
        /// <param name="p"></param>
        /// <param name="pTemporarySelect"></param>
        /// <returns></returns>
        internal bool SelectItemFlyout(BBPoint p, bool pTemporarySelect)
        {
            if (SequenceEnabled && m_oSequence.Active)
            {
                if (this.FeatureRectFlyout.Contains(p))
                {
                    m_oSequence.Reset();
                    Refresh(false);
                    m_bIsSelected = false;
                    return false;
                }
            }
            // The flyout hit box is the draw box size placed at the flyout location, and the
            // result is assigned directly.
            var flyOutSelectBox = new BBRectangle(m_oFlyoutLocation.X, m_oFlyoutLocation.Y, m_oDrawBox.Width, m_oDrawBox.Height);

            bool selected = flyOutSelectBox.Contains(p);

            this.m_bIsSelected = selected;

            return m_bIsSelected;
        }

        internal void DisposeItem()
        {
            // The item stops following theme changes and is detached from its row first, then
            // its sequence is deleted, and its annotations are taken out of the classic tool chest
            // lookup table before the copy item itself is deleted.
            BBTheme.ThemeChanged -= BbThemeOnThemeChanged;
            if (m_oParent != null)
            {
                m_oParent.Remove(this);
            }
            if (m_oSequence != null)
            {
                m_oSequence.Delete();
            }
            if (m_oCopyItem != null)
            {
                // When the dock tab under that key is not a DockTabToolChest, the lookup cleanup
                // is skipped and only the copy item is deleted.
                if (Redline.Core.DockTabs["Tool Chest Classic"] is DockTabToolChest tabToolChest)
                {
                    tabToolChest.RipOutAnnotationFromLookupTable(m_oCopyItem.Annotations, false);
                }

                m_oCopyItem.Delete();
            }
        }

        internal void DeleteItem()
        {
            // Only items in a view whose lock is granted are deleted, and the view is marked dirty
            // before the item is disposed.
            if (this.m_oParent != null && ToolChestView.AskForLock())
            {
                this.ToolChestView.SetDirty();

                this.DisposeItem();
            }
        }

        internal ToolChestItem Clone(bool pMoveUniqueFeatures, BBCopyItemContext pCopyItemContext)
        {
            BBCopyItem newAnnot;
            // Without a context the copy item is cloned in place; with one, CloneMove places the
            // clone in that context.
            if (pCopyItemContext == null)
            {
                newAnnot = m_oCopyItem.Clone();
            }
            else
            {
                newAnnot = m_oCopyItem.CloneMove(pCopyItemContext);
            }
            // The new item starts with no parent, number 0, no selection and no image until it is
            // laid out.
            ToolChestItem toolChestItem = new ToolChestItem(newAnnot, m_oCopyItem.Name, newAnnot.Context, _dmsManager);
            ToolChestSequence sequence = null;
            if (m_oSequence != null)
            {
                // pMoveUniqueFeatures is passed to the sequence and action copies, which are bound
                // to the new item.
                sequence = m_oSequence.Copy(toolChestItem, pMoveUniqueFeatures);
                toolChestItem.AttachSequence(sequence);
            }
            ToolChestAction action = null;
            if (m_oAction != null)
            {
                action = m_oAction.Copy(toolChestItem, pMoveUniqueFeatures);
                toolChestItem.AttachAction(action);
            }
            // Version and mode are copied after the constructor, overriding its defaults of 1 and
            // drawing.
            toolChestItem.m_fVersion = m_fVersion;
            toolChestItem.m_eDisplayMode = m_eDisplayMode;
            return toolChestItem;
        }

        internal bool CompareData(ToolChestItem pItem)
        {
            // Items match only when they use the same display mode. Drawing compares full data and
            // properties compares property data, so mixed modes are always unequal.
            switch (this.m_eDisplayMode)
            {
                case ToolChestItemDisplayMode.drawing:
                    if (pItem.m_eDisplayMode == ToolChestItemDisplayMode.drawing)
                    {
                        return m_oCopyItem.CompareData(pItem.CopyItem);
                    }
                    break;

                case ToolChestItemDisplayMode.properties:
                    if (pItem.m_eDisplayMode == ToolChestItemDisplayMode.properties)
                    {
                        return m_oCopyItem.CompareDataProperties(pItem.CopyItem);
                    }
                    break;
            }
            return false;
        }

        internal void SetDirty()
        {
            // Without a parent there is no view to mark, so nothing happens.
            if (m_oParent != null)
            {
                this.ToolChestView.SetDirty();
            }
        }

        public ToolChestItemEditDetailsEnum EditDetail
        {
            get
            {
                return m_eEditDetailEnum;
            }
            set
            {
                m_eEditDetailEnum = value;
            }
        }

        public Bitmap AnnotationImageCopy
        {
            get
            {
                // Returns a clone taken under the lock, so the caller owns a bitmap that later
                // renders cannot dispose; null while no image exists.
                lock (m_oImageSyncRoot)
                {
                    return m_oAnnotImage?.Clone() as Bitmap;
                }
            }
        }
    }
}
