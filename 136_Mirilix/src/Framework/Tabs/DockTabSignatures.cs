/*
 * Shows a dockable panel that lists the active document's digital signatures in a tree, above a
 * separate panel that summarizes the document's certification signature when there is one. Core
 * and document events all go through RefreshDocument, which moves the call to the UI thread, drops
 * updates for a document that is no longer active, and then rebuilds the certificate labels and
 * the signature tree. Mouse tracking over the tree keeps a single hovered detail sub-item, so its
 * inline button can be drawn and clicked. A flag stops tree selection and canvas focus from
 * echoing each other. Handlers subscribed in the constructor are removed in Dispose, and the
 * form-invalidate handler can be suspended and resumed through a nesting counter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Email;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Signatures;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using Mirilix.Properties;
using static Mirilix.Utilities.GUI.Support.ColorUtil;
using static Mirilix.Utilities.GUI.Support.FormsUtil;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// BackgroundInHeadersOnly, GetHeaderOffset and TopOffset at the bottom of the class supply the
    /// ICollapsePanelContainer answers for the two collapse panels.
    /// </summary>
    public class DockTabSignatures : DockTab, ICollapsePanelContainer
    {
        /// <summary>
        /// The detail sub-item under the cursor, or null. MouseMove swaps it, calling MouseLeave on
        /// the old item and MouseEnter on the new one. MouseUp executes it only when its button is
        /// hot.
        /// </summary>
        private TLSubItemSignatureDetail m_oOverSubItemCert;
        /// <summary>
        /// True only while a tree selection is driving the canvas.
        /// RedlineCore_OnFocusedAnnotationSwitch then ignores the focus change that this selection
        /// causes, instead of selecting the node again.
        /// </summary>
        private bool m_bInternalSelection;
        private System.ComponentModel.IContainer components;
        private CollapsePanel collapsePanelCertificate;
        private Label labelCertContactInfo;
        private Label labelCertLocation;
        private Label labelCertReason;
        private Label labelCertDate;
        private Label labelCertEmail;
        private Label labelCertIssuedBy;
        private Label labelCertName;
        private Label labelCertStatus;
        private PictureBox pictureBoxCertImage;
        private CollapsePanel collapsePanelSignatures;
        private TLView tlViewSignatures;

        public DockTabSignatures()
        {
            InitializeComponent();
            // OnColorUpdate sets this again, so the certificate panel follows theme changes.
            collapsePanelCertificate.BackColor = SystemColors.Control;

            tlViewSignatures.OnBeforeMouseWheel += OnBeforeMouseWheel;
            tlViewSignatures.OnKeyDownExtra += tlViewSignatures_OnKeyDownExtra;
            tlViewSignatures.OnKeyUpExtra += tlViewSignatures_OnKeyUpExtra;
            tlViewSignatures.OnSelectedNodesChanged += tlViewSignatures_OnSelectedNodesChanged;
            tlViewSignatures.MouseMove += tlViewSignatures_MouseMove;
            tlViewSignatures.MouseLeave += tlViewSignatures_MouseLeave;
            tlViewSignatures.MouseUp += tlViewSignatures_MouseUp;
            // With manual grouping, the only nodes are the ones RefreshSignatures adds with
            // AddManualNode and removes with ClearManualNodes.
            tlViewSignatures.GroupStyle = TLView.GroupStyleEnum.Manual;
            tlViewSignatures.AllowTreeSelection = false;
            tlViewSignatures.ShowHeader = false;
            tlViewSignatures.AddColumn(new TLColumn(Resources.StrPreferencePanelSignature, 200, true, true));
            tlViewSignatures.ActiveColumnIndex = 0;
            tlViewSignatures.WordWrap = false;
            // TLSubItemSignatureDetail overrides PostPaint to draw its button over the text, so
            // this flag is needed for that drawing.
            tlViewSignatures.PostPaint = true;
            tlViewSignatures.UpdateUITheme();

            // These handlers stay subscribed until the panel is disposed. Any of them can fire from
            // another thread, and RefreshDocument marshals to the UI thread.
            Redline.Core.OnDocumentContextSwitch += RedlineCore_OnDocumentContextSwitch;
            Redline.Core.OnBeforeDocumentContextClose += RedlineCore_OnBeforeDocumentContextClose;
            Redline.Core.OnPackageDocumentSwitch += RedlineCore_OnPackageDocumentSwitch;
            Redline.Core.OnFocusedAnnotationSwitch += RedlineCore_OnFocusedAnnotationSwitch;
            Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
            Redline.Core.Documents.OnAcroFormValidate += Documents_OnAcroFormValidate;
            Redline.Core.Documents.OnAcroFormInvalidate += Documents_OnAcroFormInvalidate;

            // The child controls are wired as well, because a double-click on a label goes to the
            // label and not to the panel. Only the children present after InitializeComponent are
            // covered.
            collapsePanelCertificate.DoubleClick += CollapsePanelCertificate_DoubleClick;
            foreach (Control ctl in collapsePanelCertificate.Controls)
                ctl.DoubleClick += CollapsePanelCertificate_DoubleClick;

            m_oOverSubItemCert = null;
            m_bInternalSelection = false;
        }

        /// <summary>
        /// Builds the toolbar from the shared validate-all feature button, a separator and an
        /// image-only preferences button. The strip is added to this control and also returned to
        /// the caller.
        /// </summary>
        public override MirilixToolStrip BuildToolStrip()
        {
            string sPreferences = Resources.StrPreferences;
            Image preferences = Resources.properties;

            ToolStripButton buttonPreferences = new ToolStripButton(
                sPreferences, preferences, OnPreferencesClicked);
            buttonPreferences.DisplayStyle = ToolStripItemDisplayStyle.Image;

            MirilixToolStrip oToolStrip = new MirilixToolStrip();
            oToolStrip.Renderer = BB_RENDERER;
            oToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            oToolStrip.Items.AddRange(new ToolStripItem[] {
                Redline.Core.FeatureManager["Signature.ValidateAll"].BuildToolbarButton(),
                new ToolStripSeparator(),
                buttonPreferences});
            this.Controls.Add(oToolStrip);
            return oToolStrip;
        }

        private static void OnPreferencesClicked(object sender, EventArgs e)
        {
            Redline.Core.ShowPreferences("Signature");
        }

        /// <summary>
        /// After base initialization, this fills both panels from the document that is active now,
        /// or clears them with null when no context is open.
        /// </summary>
        public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
        {
            base.Initialize(pKey, pText, pExtender);

            DocumentContext oActiveContext = Redline.Core.ActiveDocumentContext;
            Document oDoc = (oActiveContext != null) ? oActiveContext.Document : null;
            RefreshDocument(oDoc);
        }

        /// <summary>
        /// Every event handler in the class refreshes through this method. When called off the UI
        /// thread, it posts itself again with BeginInvoke and returns, so the rebuild runs on the
        /// UI thread.
        /// </summary>
        public void RefreshDocument(Document pDoc)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerDocument(RefreshDocument), pDoc);
                return;
            }

            // Null is never rejected here, because callers pass null to clear both panels. A
            // non-null document passes only while it is still the active one, so a save event for
            // a background document is ignored.
            if ((pDoc != null) && !ReferenceEquals(pDoc, Redline.Core.ActiveDocument))
            {
                // Late breaking update.
                return;
            }

            // Both panels are rebuilt from scratch. AssignCertificate either sets every label or
            // hides the panel, and RefreshSignatures clears the tree first, so nothing is carried
            // over from the previous document.
            AssignCertificate(pDoc);
            RefreshSignatures(pDoc);
        }

        protected override void OnColorUpdate()
        {
            collapsePanelCertificate.BackColor = SystemColors.Control;
            tlViewSignatures.UpdateUITheme();

            base.OnColorUpdate();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            DoResize();
        }

        /// <summary>
        /// Returning true lets the tree scroll itself. Returning false, after the event has been
        /// forwarded to the input manager, stops the tree from scrolling.
        /// </summary>
        private bool OnBeforeMouseWheel(object sender, MouseEventArgs e)
        {
            // If over the toolstrip, then return to the main area.
            Point ptScreen = tlViewSignatures.PointToScreen(e.Location);
            // ptLocal and the signatures panel's bounds are both in this control's client space;
            // the test decides whether the list scrolls itself or the canvas gets the wheel.
            Point ptLocal = PointToClient(ptScreen);
            if (collapsePanelSignatures.Bounds.Contains(ptLocal))
            {
                return true;
            }

            // Pass on to the canvas for processing.
            Redline.Core.InputManager.MouseWheel(tlViewSignatures, e);

            // Tell the tl not to scroll.
            return false;
        }

        /// <summary>
        /// Wheel events that reach the tab from any control are sent to the tree when the cursor is
        /// over the signatures panel. A new MouseEventArgs is built because the original location
        /// is relative to the sender, so it is mapped through screen coordinates into the tree's
        /// client space. Events outside the panel, or from a sender that is not a Control, are
        /// dropped.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // We want it to react to the mouse wheel, regardless of whether it is
            // hitting it directly, or simply being over it.

            Control ctl = sender as Control;
            if (ctl != null)
            {
                Point ptScreen = ctl.PointToScreen(e.Location);
                Point ptLocal = PointToClient(ptScreen);

                if (collapsePanelSignatures.Bounds.Contains(ptLocal))
                {
                    // Pass the event onto the TreeList.
                    Point pt = tlViewSignatures.PointToClient(ptScreen);
                    e = new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta);
                    tlViewSignatures.DoMouseWheel(tlViewSignatures, e);
                }
            }
        }

        /// <summary>
        /// The base method is called directly because this class overrides OnKeyDown with an empty
        /// body, so calling the override would do nothing.
        /// </summary>
        private void tlViewSignatures_OnKeyDownExtra(object sender, KeyEventArgs e)
        {
            // This needs to be called to get virtual shortcuts.
            base.OnKeyDown(sender, e);
        }

        /// <summary>
        /// The base method is called for the same reason as on key down: the OnKeyUp override is
        /// empty.
        /// </summary>
        private void tlViewSignatures_OnKeyUpExtra(object sender, KeyEventArgs e)
        {
            // This needs to be called to get virtual shortcuts.
            base.OnKeyUp(sender, e);
        }

        /// <summary>
        /// Only a single-node selection moves the canvas. Multi-selection, an empty selection,
        /// child rows (AddValidationNode never sets their Tag) and widgets with an empty rectangle
        /// are ignored. The finally block clears m_bInternalSelection even if the canvas throws, so
        /// later focus events are not ignored forever.
        /// </summary>
        private void tlViewSignatures_OnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
        {
            if (pNodes.Count == 1)
            {
                AcroFormFieldSignature oFieldSignature = pNodes[0].Tag as AcroFormFieldSignature;
                if (oFieldSignature != null)
                {
                    AnnotationWidget oWidget = oFieldSignature.Widget;
                    if (oWidget != null)
                    {
                        if (oWidget.Rect.IsEmpty == false)
                        {
                            DocumentContext oContext = Redline.Core.ActiveDocumentContext;
                            if (oContext != null)
                            {
                                try
                                {
                                    m_bInternalSelection = true;

                                    oContext.DocumentCanvas.JumpToMarkup(oWidget);
                                    oContext.SetFocusedAnnotation(oWidget, false);
                                    Redline.Core.DoViewRefresh();
                                }
                                finally
                                {
                                    m_bInternalSelection = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void tlViewSignatures_MouseMove(object sender, MouseEventArgs e)
        {
            bool bInvalidate = false;
            TLView.MouseNodePositionEnum oIgnore;
            TLNode oNode = tlViewSignatures.FindNodeFromPoint(e.Location, out oIgnore);
            // oNode is used only when the hit position is one of the two halves of a node. Any
            // other position clears the hover in the else branch.
            if (oIgnore == TLView.MouseNodePositionEnum.FirstHalf || oIgnore == TLView.MouseNodePositionEnum.LastHalf)
            {
                // Sub-item 0 is the only column. If the cast gives null, the hover is cleared but
                // the view is still invalidated once.
                TLSubItemSignatureDetail oItem = oNode.GetSubItem(0) as TLSubItemSignatureDetail;
                if (m_oOverSubItemCert != oItem)
                {
                    bInvalidate = true;
                    if (m_oOverSubItemCert != null)
                        m_oOverSubItemCert.MouseLeave();

                    m_oOverSubItemCert = oItem;

                    if (m_oOverSubItemCert != null)
                        m_oOverSubItemCert.MouseEnter();
                }

                if (m_oOverSubItemCert != null)
                {
                    // MouseMove returns true only when the cursor crosses the button's edge. This
                    // keeps ordinary movement inside a row from repainting the whole view.
                    if (m_oOverSubItemCert.MouseMove(e.Location))
                        bInvalidate = true;
                }
            }
            else if (m_oOverSubItemCert != null)
            {
                bInvalidate = true;
                m_oOverSubItemCert.MouseLeave();
                m_oOverSubItemCert = null;
            }

            if (bInvalidate)
            {
                tlViewSignatures.Invalidate();
            }
        }

        /// <summary>
        /// The hover is cleared here because the tree receives no further MouseMove once the cursor
        /// has left it.
        /// </summary>
        private void tlViewSignatures_MouseLeave(object sender, EventArgs e)
        {
            if (m_oOverSubItemCert != null)
            {
                m_oOverSubItemCert.MouseLeave();
                m_oOverSubItemCert = null;

                tlViewSignatures.Invalidate();
            }
        }

        /// <summary>
        /// A left-button release runs the hovered item's action only when the cursor is on its
        /// button. Releasing over the text does nothing here.
        /// </summary>
        private void tlViewSignatures_MouseUp(object sender, MouseEventArgs e)
        {
            // Click on the subitem.
            if (e.Button == MouseButtons.Left)
            {
                if (m_oOverSubItemCert != null && m_oOverSubItemCert.OverButton)
                {
                    m_oOverSubItemCert.Execute();
                }
            }
        }

        /// <summary>
        /// The key overrides are left empty, so the tab ignores keys itself. The tree's extra key
        /// events call base.OnKeyDown and base.OnKeyUp directly instead.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
           
        }
       
        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
      
        }

        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        
        }

        /// <summary>
        /// The panels refresh from the newly active context's document, or clear when no context is
        /// active.
        /// </summary>
        private void RedlineCore_OnDocumentContextSwitch(DocumentContext pActiveContext)
        {
            Document oActiveDocument = (pActiveContext != null) ? pActiveContext.Document : null;
            RefreshDocument(oActiveDocument);
        }

        /// <summary>
        /// The panels clear only when the closing context is the active one. Closing a background
        /// context leaves the list as it is.
        /// </summary>
        private void RedlineCore_OnBeforeDocumentContextClose(DocumentContext pContext)
        {
            if (ReferenceEquals(pContext, Redline.Core.ActiveDocumentContext))
            {
                RefreshDocument(null);
            }
        }

        /// <summary>
        /// The package's inner document is shown, and a null package clears the panels.
        /// RefreshDocument still drops the document if it is not the active one.
        /// </summary>
        private void RedlineCore_OnPackageDocumentSwitch(PackageDocument pPackageDoc)
        {
            Document oDoc = (pPackageDoc != null) ? pPackageDoc.PackageDoc : null;
            RefreshDocument(oDoc);
        }

        /// <summary>
        /// When the focused annotation is a signature widget, the node tagged with its field is
        /// selected. Only tlViewSignatures.Nodes is searched, by reference, and the first match
        /// wins. If nothing matches, the selection stays as it is.
        /// </summary>
        private void RedlineCore_OnFocusedAnnotationSwitch(Annotation pAnnot)
        {
            if (m_bInternalSelection)
            {
                // We are already syncing to the location.
                return;
            }

            AnnotationWidget oWidget = pAnnot as AnnotationWidget;
            if (oWidget != null)
            {
                AcroFormFieldSignature oField = oWidget.FormField as AcroFormFieldSignature;
                if (oField != null)
                {
                    foreach (TLNode oNode in tlViewSignatures.Nodes)
                    {
                        if (ReferenceEquals(oNode.Tag, oField))
                        {
                            tlViewSignatures.SelectedNode = oNode;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Save, form-validate and form-invalidate events all rebuild the panels for the document
        /// named in the event, and RefreshDocument filters out documents that are not active.
        /// </summary>
        private void Documents_OnDocSaved(Document pDocument)
        {
            RefreshDocument(pDocument);
        }

        private void Documents_OnAcroFormValidate(Document pDocument)
        {
            RefreshDocument(pDocument);
        }

        private void Documents_OnAcroFormInvalidate(Document pDocument)
        {
            RefreshDocument(pDocument);
        }

        /// <summary>
        /// Reads the signature held in the catalog's PermsDocMDP entry. If there is no signature
        /// there, or it is not a certification signature, the panel is hidden. A missing subject or
        /// issuer leaves only the label prefix and a space. The subject email goes through
        /// EmailIdnEncoder.Decode before it is shown.
        /// </summary>
        internal void AssignCertificate(Document doc)
        {
            // Find the certification signature if one exists.
            DigitalSignature sigCert = null;
            if (doc != null)
                sigCert = doc.DocCatalog.PermsDocMDP;

            if (sigCert != null && sigCert.IsCertification)
            {
                pictureBoxCertImage.Image = SignatureImages.GetValidationImage(sigCert.Validation);
                DistinguishedName subject = sigCert.Subject;
                DistinguishedName issuedBy = sigCert.IssuedBy;

                labelCertStatus.Text = sigCert.ValidationStatus;
                labelCertName.Text = Resources.StrNameColon + " " + ((subject != null) ? subject.CommonName : ""); ;
                labelCertIssuedBy.Text = Resources.StrIssuedByColon + " " + ((issuedBy != null) ? issuedBy.CommonName : "");
                labelCertEmail.Text = Resources.StrEmailColon + " " + ((subject != null) ? EmailIdnEncoder.Decode(subject.Email) : "");
                labelCertDate.Text = Resources.StrDateColon + " " + sigCert.ModifiedFormatted;
                labelCertReason.Text = Resources.StrReasonColon + " " + sigCert.Reason;
                labelCertLocation.Text = Resources.StrLocationColon + " " + sigCert.Location;
                labelCertContactInfo.Text = Resources.StrContactInfoColon + " " + sigCert.ContactInfo;
                collapsePanelCertificate.Visible = true;
            }
            else
            {
                collapsePanelCertificate.Visible = false;
            }
        }

        public CollapsePanel CollapsePanelCertificate
        {
            get { return collapsePanelCertificate; }
        }

        /// <summary>
        /// True only when the certificate panel itself has focus. A focused child control does not
        /// count.
        /// </summary>
        public bool CertificateFocused
        {
            get { return collapsePanelCertificate.Focused; }
        }

        /// <summary>
        /// Validate runs first, and then a one-shot 10 ms timer delays the dialog. The tick stops
        /// and disposes its own timer, then reads the active document and its PermsDocMDP again,
        /// because either may have changed during the wait. The dialog is skipped if no
        /// certification signature remains.
        /// </summary>
        private void CollapsePanelCertificate_DoubleClick(object sender, EventArgs e)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                DigitalSignature sigCert = doc.DocCatalog.PermsDocMDP;
                if (sigCert != null && sigCert.IsCertification)
                {
                    // Before doing anything wait for the completion of validation if any.
                    doc.DocCatalog.AcroForm.Validate();
                    
                    Timer oTimer = new Timer();
                    oTimer.Interval = 10;
                    oTimer.Tick += delegate(object sender2, EventArgs e2)
                    {
                        Timer oTimer2 = sender2 as Timer;
                        oTimer2.Stop();
                        oTimer2.Dispose();

                        Document doc2 = Redline.Core.ActiveDocument;
                        if (doc2 != null)
                        {
                            DigitalSignature sigCert2 = doc2.DocCatalog.PermsDocMDP;
                            if (sigCert2 != null && sigCert2.IsCertification)
                            {
                                DradeZa.Signature.WinSignatureProcessor.ShowCertificate(Handle, sigCert2);
                            }
                        }
                    };
                    oTimer.Start();
                }
            }
        }

        /// <summary>
        /// Places every label just right of the image and gives it the remaining width. Example: an
        /// image at X 4 with width 32, right margin 3 and a status left margin of 3 gives
        /// iCaptionRight 42. A 250-wide panel with a status right margin of 3 then leaves iWidth
        /// 205.
        /// </summary>
        private void DoResize()
        {
            // Without this, it is possible to make the panel non-responsive.
            int iCaptionRight = pictureBoxCertImage.Width + pictureBoxCertImage.Location.X + pictureBoxCertImage.Margin.Right + labelCertStatus.Margin.Left;
            int iWidth = collapsePanelCertificate.Width - (iCaptionRight) - labelCertStatus.Margin.Right;

            foreach (Control ctl in collapsePanelCertificate.Controls)
            {
                Label oLabel = ctl as Label;
                if (oLabel != null)
                {
                    oLabel.Location = new Point(iCaptionRight, oLabel.Location.Y);
                    oLabel.Size = new Size(iWidth, oLabel.Height);
                }
            }
        }

        /// <summary>
        /// Adds one collapsed root per signature field that holds a signature, and skips unsigned
        /// fields. Each root gets child rows for the status, the reason if there is one, the
        /// signing time and, when a SignatureTimeStamp is present, a timestamp row with its time
        /// and authority beneath it. RebuildLocations runs in finally, so a null document or a
        /// missing form still leaves a laid-out, empty tree.
        /// </summary>
        private void RefreshSignatures(Document pDoc)
        {
            tlViewSignatures.ClearManualNodes(false);

            try
            {
                if (pDoc == null)
                    return;

                AcroForm oAcroForm = pDoc.DocCatalog.AcroForm;
                if (oAcroForm == null)
                    return;

                foreach (AcroFormField oField in oAcroForm)
                {
                    AcroFormFieldSignature oFieldSig = oField as AcroFormFieldSignature;
                    if (oFieldSig != null)
                    {
                        DigitalSignature oDigSig = oFieldSig.Signature;
                        if (oDigSig != null)
                        {
                            TLNode oNode = new TLNode();
                            oNode.Tag = oFieldSig;

                            StringBuilder oSB = new StringBuilder();
                            // The email follows the name in angle brackets, after a space, only
                            // when the subject has a non-empty one.
                            oSB.Append(Resources.StrSignedByColonSpace + oDigSig.Name);
                            DistinguishedName oSubject = oDigSig.Subject;
                            if (oSubject != null && (string.IsNullOrEmpty(oSubject.Email) == false))
                            {
                                oSB.Append(' ');
                                oSB.Append('<');
                                oSB.Append(oSubject.Email);
                                oSB.Append('>');
                            }

                            // The root's action opens the certificate dialog for this signature,
                            // parented to the main window. oDigSig is declared inside the loop, so
                            // each lambda keeps its own signature.
                            oNode.AddSubItem(
                                new TLSubItemSignatureDetail(oSB.ToString(), () =>
                                    {
                                        DradeZa.Signature.WinSignatureProcessor.ShowCertificate(
                                            Redline.Core.ParentWindow.Handle,
                                            oDigSig);
                                    }
                                ));
                            oNode.Image = SignatureImages.GetValidationImageSmall(oDigSig.Validation);

                            AddValidationNode(oNode, oDigSig.ValidationStatus);

                            // Reason: XXX
                            if (string.IsNullOrEmpty(oDigSig.Reason) == false)
                            {
                                AddValidationNode(oNode, Resources.StrReasonColon + " " + oDigSig.Reason);
                            }

                            // Date: XXX
                            AddValidationNode(oNode, Resources.StrSigningTimeColonSpace + oDigSig.ModifiedFormatted);

                            // A timestamp of any other type fails this cast and gets no child
                            // rows.
                            SignatureTimeStamp oTimeStamp = oDigSig.TimeStamp as SignatureTimeStamp;
                            if (oTimeStamp != null)
                            {
                                TLNode oNodeTimestamp = AddValidationNode(oNode, oTimeStamp.StatusMessage);

                                // Date: XXX
                                AddValidationNode(oNodeTimestamp, Resources.StrTimestampColonSpace + oTimeStamp.SigningTimeFormatted);

                                // Authority: XXX
                                AddValidationNode(oNodeTimestamp, Resources.StrAuthorityColonSpace + oTimeStamp.Authority,
                                    () => X509Certificate2UI.DisplayCertificate(oTimeStamp.Certificate, Redline.Core.ParentWindow.Handle));
                            }

                            oNode.SetCollapse(true);
                            tlViewSignatures.AddManualNode(oNode);
                        }
                    }
                }
            }
            finally
            {
                tlViewSignatures.RebuildLocations(true);
            }
        }

        /// <summary>
        /// Returns the new child so callers can nest more rows under it, as the timestamp row does.
        /// A null action gives a row with no hover button, because the sub-item's mouse methods
        /// return early without a callback.
        /// </summary>
        private TLNode AddValidationNode(TLNode pParent, string str, Action pAction = null)
        {
            TLNode oNode = new TLNode();
            oNode.AddSubItem(new TLSubItemSignatureDetail(str, pAction));
            pParent.AddChild(oNode);
            return oNode;
        }

        public bool BackgroundInHeadersOnly
        {
            get { return true; }
        }

        public int GetHeaderOffset(CollapsePanel pCollapsePanel)
        {
            // No offset.
            return 0;
        }

        public int TopOffset
        {
            get { return m_oToolStrip.Bottom; }
        }

        /// <summary>
        /// Removes exactly the core and document handlers added in the constructor, so the core's
        /// events stop referencing this tab and calling into it. Removing the form-invalidate
        /// handler while it is suspended does no harm.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Redline.Core.OnDocumentContextSwitch -= RedlineCore_OnDocumentContextSwitch;
                Redline.Core.OnBeforeDocumentContextClose -= RedlineCore_OnBeforeDocumentContextClose;
                Redline.Core.OnPackageDocumentSwitch -= RedlineCore_OnPackageDocumentSwitch;
                Redline.Core.OnFocusedAnnotationSwitch -= RedlineCore_OnFocusedAnnotationSwitch;
                Redline.Core.Documents.OnDocSaved -= Documents_OnDocSaved;
                Redline.Core.Documents.OnAcroFormValidate -= Documents_OnAcroFormValidate;
                Redline.Core.Documents.OnAcroFormInvalidate -= Documents_OnAcroFormInvalidate;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabSignatures));
            this.collapsePanelCertificate = new Mirilix.Framework.Tabs.CollapsePanel();
            this.labelCertContactInfo = new System.Windows.Forms.Label();
            this.labelCertLocation = new System.Windows.Forms.Label();
            this.labelCertReason = new System.Windows.Forms.Label();
            this.labelCertDate = new System.Windows.Forms.Label();
            this.labelCertEmail = new System.Windows.Forms.Label();
            this.labelCertIssuedBy = new System.Windows.Forms.Label();
            this.labelCertName = new System.Windows.Forms.Label();
            this.labelCertStatus = new System.Windows.Forms.Label();
            this.pictureBoxCertImage = new System.Windows.Forms.PictureBox();
            this.collapsePanelSignatures = new Mirilix.Framework.Tabs.CollapsePanel();
            this.tlViewSignatures = new Mirilix.Utilities.GUI.TreeListView.TLView();
            this.collapsePanelCertificate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCertImage)).BeginInit();
            this.collapsePanelSignatures.SuspendLayout();
            this.SuspendLayout();
            // 
            // collapsePanelCertificate
            // 
            this.collapsePanelCertificate.Collapsed = false;
            this.collapsePanelCertificate.Controls.Add(this.labelCertContactInfo);
            this.collapsePanelCertificate.Controls.Add(this.labelCertLocation);
            this.collapsePanelCertificate.Controls.Add(this.labelCertReason);
            this.collapsePanelCertificate.Controls.Add(this.labelCertDate);
            this.collapsePanelCertificate.Controls.Add(this.labelCertEmail);
            this.collapsePanelCertificate.Controls.Add(this.labelCertIssuedBy);
            this.collapsePanelCertificate.Controls.Add(this.labelCertName);
            this.collapsePanelCertificate.Controls.Add(this.labelCertStatus);
            this.collapsePanelCertificate.Controls.Add(this.pictureBoxCertImage);
            resources.ApplyResources(this.collapsePanelCertificate, "collapsePanelCertificate");
            this.collapsePanelCertificate.HeaderPaddingOffset = 8;
            this.collapsePanelCertificate.Name = "collapsePanelCertificate";
            this.collapsePanelCertificate.SkipSuspendResumeOnCollapseChange = false;
            // 
            // labelCertContactInfo
            // 
            resources.ApplyResources(this.labelCertContactInfo, "labelCertContactInfo");
            this.labelCertContactInfo.AutoEllipsis = true;
            this.labelCertContactInfo.Name = "labelCertContactInfo";
            // 
            // labelCertLocation
            // 
            resources.ApplyResources(this.labelCertLocation, "labelCertLocation");
            this.labelCertLocation.AutoEllipsis = true;
            this.labelCertLocation.Name = "labelCertLocation";
            // 
            // labelCertReason
            // 
            resources.ApplyResources(this.labelCertReason, "labelCertReason");
            this.labelCertReason.AutoEllipsis = true;
            this.labelCertReason.Name = "labelCertReason";
            // 
            // labelCertDate
            // 
            resources.ApplyResources(this.labelCertDate, "labelCertDate");
            this.labelCertDate.AutoEllipsis = true;
            this.labelCertDate.Name = "labelCertDate";
            // 
            // labelCertEmail
            // 
            resources.ApplyResources(this.labelCertEmail, "labelCertEmail");
            this.labelCertEmail.AutoEllipsis = true;
            this.labelCertEmail.Name = "labelCertEmail";
            // 
            // labelCertIssuedBy
            // 
            resources.ApplyResources(this.labelCertIssuedBy, "labelCertIssuedBy");
            this.labelCertIssuedBy.AutoEllipsis = true;
            this.labelCertIssuedBy.Name = "labelCertIssuedBy";
            // 
            // labelCertName
            // 
            resources.ApplyResources(this.labelCertName, "labelCertName");
            this.labelCertName.AutoEllipsis = true;
            this.labelCertName.Name = "labelCertName";
            // 
            // labelCertStatus
            // 
            resources.ApplyResources(this.labelCertStatus, "labelCertStatus");
            this.labelCertStatus.AutoEllipsis = true;
            this.labelCertStatus.Name = "labelCertStatus";
            // 
            // pictureBoxCertImage
            // 
            resources.ApplyResources(this.pictureBoxCertImage, "pictureBoxCertImage");
            this.pictureBoxCertImage.Name = "pictureBoxCertImage";
            this.pictureBoxCertImage.TabStop = false;
            // 
            // collapsePanelSignatures
            // 
            this.collapsePanelSignatures.Collapsed = false;
            this.collapsePanelSignatures.Controls.Add(this.tlViewSignatures);
            resources.ApplyResources(this.collapsePanelSignatures, "collapsePanelSignatures");
            this.collapsePanelSignatures.HeaderPaddingOffset = 0;
            this.collapsePanelSignatures.Name = "collapsePanelSignatures";
            this.collapsePanelSignatures.SkipSuspendResumeOnCollapseChange = false;
            // 
            // tlViewSignatures
            // 
            this.tlViewSignatures.AutoNodeComparison = null;
            this.tlViewSignatures.BackColor = System.Drawing.SystemColors.Window;
            this.tlViewSignatures.ChildrenSortComparison = null;
            resources.ApplyResources(this.tlViewSignatures, "tlViewSignatures");
            this.tlViewSignatures.HighlightNode = null;
            this.tlViewSignatures.Name = "tlViewSignatures";
            this.tlViewSignatures.ShowNodesWithNoChildren = false;
            this.tlViewSignatures.SortChildren = false;
            this.tlViewSignatures.SortItems = true;
            // 
            // DockTabSignatures
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.collapsePanelSignatures);
            this.Controls.Add(this.collapsePanelCertificate);
            this.Name = "DockTabSignatures";
            this.collapsePanelCertificate.ResumeLayout(false);
            this.collapsePanelCertificate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCertImage)).EndInit();
            this.collapsePanelSignatures.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


        #region Signature Detail SubItem
        /// <summary>
        /// A text sub-item with an optional action. When it has an action and is hovered, DoPaint
        /// narrows the text by the row height to leave a square slot on the right. PostPaint then
        /// draws the properties image in that slot, with an outline while the cursor is on it.
        /// Without an action, every mouse method returns early, so OverButton stays false.
        /// </summary>
        public class TLSubItemSignatureDetail : TLSubItemTextbox
        {
            private Action m_oCallback;
            private bool m_bHover;
            private Point m_oCursor;
            private bool m_bInButton;
            private bool m_bWorking;

            public TLSubItemSignatureDetail(string pText, Action pAction) :
                base(pText, false)
            {
                m_oCallback = pAction;
                m_bHover = false;
                m_bInButton = false;
            }

            public bool OverButton
            {
                get { return m_bInButton; }
            }

            /// <summary>
            /// Hands the callback to the invoker from Factory.Worker through BeginInvoke. A null
            /// callback does nothing.
            /// </summary>
            public void Execute()
            {
                try
                {
                    m_bWorking = true;

                    if (m_oCallback != null)
                    {
                        Factory.Worker.GetInvoker().BeginInvoke(m_oCallback);
                    }
                }
                finally
                {
                    m_bWorking = false;
                }
            }

            /// <summary>
            /// Returns a square the size of the icon, centred in the right-hand slot that is as
            /// wide as the row is high. Example: a cell at 0,0 that is 200 by 20, with a 16 by 16
            /// icon, gives X = 0+200-20+2 = 182, Y = 2 and a size of 16 by 16.
            /// </summary>
            internal Rectangle GetButtonRect(Rectangle pRectangle)
            {
                Size szIcon = FormsUtil.ImageScalingSizeSmall;
                return new Rectangle(
                    pRectangle.X + pRectangle.Width - pRectangle.Height + (pRectangle.Height - szIcon.Height) / 2,
                    pRectangle.Y + (pRectangle.Height - szIcon.Height) / 2,
                    szIcon.Width, szIcon.Width);
            }

            public void MouseEnter()
            {
                if (m_oCallback == null)
                    return;

                // Used to draw the button
                m_bHover = true;
            }

            public void MouseLeave()
            {
                if (m_oCallback == null)
                    return;

                m_bHover = false;
                m_bInButton = false;
            }

            /// <summary>
            /// Stores the cursor and returns true only when it enters or leaves the button
            /// rectangle. That return value tells the caller to repaint.
            /// </summary>
            public bool MouseMove(Point pPoint)
            {
                if (m_oCallback == null)
                    return false;

                m_oCursor = pPoint;

                bool bInButton = false;
                if (GetButtonRect(Rectangle).Contains(m_oCursor))
                {
                    bInButton = true;
                }

                if (bInButton != m_bInButton)
                {
                    m_bInButton = bInButton;
                    return true;
                }

                return false;
            }

            // Important to note that this is not being completely refreshed when moving with the mouse over it.
            public override void PostPaint(Graphics g)
            {
                // Drawn under the same condition that makes DoPaint narrow the text, so the image
                // fills the space left free.
                if (m_bHover || m_bWorking)
                {
                    Rectangle recMenu = Rectangle;
                    Rectangle recButton = GetButtonRect(recMenu);

                    if (m_bInButton)
                    {
                        g.DrawRectangle(BB_COLOR_TABLE.PenSelectionAlternate, recButton);
                    }

                    g.DrawImage(Resources.properties, recButton);
                }
            }

            protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pWordWrap, bool pAllowMultiline, bool pPopup)
            {
                if (m_bHover || m_bWorking)
                {
                    pRectangle = new Rectangle(pRectangle.X, pRectangle.Y, pRectangle.Width - pRectangle.Height, pRectangle.Height);
                }

                base.DoPaint(g, pRectangle, pForeColor, pActive, pWordWrap, pAllowMultiline, pPopup);
            }

            /// <summary>
            /// Copies the text, callback and layout fields, but not the hover or button state, and
            /// leaves the clone with no parent.
            /// </summary>
            public override ATLSubItem Clone()
            {
                return new TLSubItemSignatureDetail(m_sText, m_oCallback)
                {
                    m_oTLView = m_oTLView,
                    m_oParent = null,
                    m_oLocation = m_oLocation,
                    m_iWidth = m_iWidth,
                    m_bReadOnly = m_bReadOnly,
                    m_oColumn = m_oColumn
                };
            }
        }
        #endregion

        /// <summary>
        /// The number of SuspendOnAcroFormInvalidate calls not yet balanced by
        /// ResumeOnAcroFormInvalidate.
        /// </summary>
        private int _acroFormInvalidateSuspendCount;

        /// <summary>
        /// Stops refreshing the signatures on the documents' form-invalidate events while a document is being
        /// changed; ResumeOnAcroFormInvalidate starts it again (the calls nest).
        /// </summary>
        public void SuspendOnAcroFormInvalidate()
        {
            // The handler is removed only on the first call, when the count goes from 0 to 1;
            // deeper calls only count. Example: suspend, suspend, resume leaves the count at 1
            // with the handler still removed.
            if (_acroFormInvalidateSuspendCount++ == 0)
                Redline.Core.Documents.OnAcroFormInvalidate -= Documents_OnAcroFormInvalidate;
        }

        public void ResumeOnAcroFormInvalidate()
        {
            // A resume at zero does nothing. The handler is added back only when the count falls
            // to 0, which is once per full unwind.
            if (_acroFormInvalidateSuspendCount > 0 && --_acroFormInvalidateSuspendCount == 0)
                Redline.Core.Documents.OnAcroFormInvalidate += Documents_OnAcroFormInvalidate;
        }
    }
}
