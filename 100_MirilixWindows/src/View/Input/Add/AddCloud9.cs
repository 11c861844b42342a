/*
 * Builds a cloud with an attached callout as one grouped markup by chaining two child
 * interactions. All input and painting go to m_oCurrentInteraction, which starts as the cloud
 * polygon adder. Just before the cloud is added, a batch opens on the document; once it is added,
 * a synthetic click at the cloud's first point starts the free text callout adder, which then
 * becomes current. When the callout is about to switch to text editing, it is grouped with the
 * cloud and the batch is committed, or cancelled if no callout is found. Completing the callout
 * switches back to the cloud adder, and page, document or mode switches cancel any open batch.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Core.Localization;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Core.Graphics;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
   public class AddCloud9 : AInteraction, IAddAnnotation
   {
      #region VARIABLES
      /// <summary>
      /// This child is the current interaction after construction, after Init and after each
      /// completed callout.
      /// </summary>
      private AddPoly m_oCloudAdder;
      private AddFreeText m_oCalloutAdder;
      /// <summary>
      /// Receives the forwarded mouse, key, paint and message calls; it is either m_oCloudAdder or
      /// m_oCalloutAdder.
      /// </summary>
      private AInteraction m_oCurrentInteraction;
      /// <summary>
      /// The document and page index are captured when the batch begins. CheckInteraction compares
      /// them with a new context, and EndTransaction clears m_oDocument.
      /// </summary>
      private Document m_oDocument;
      private int m_iActivePageIndex;
      private bool m_bInTransaction;
      private string m_sOldGroupNestingSubject;
      /// <summary>
      /// Becomes true once a callout has been grouped with its cloud, and IsMarkup reports it.
      /// </summary>
      private bool m_bMarkupCreated;
      /// <summary>
      /// Set when a press is a double click, and cleared on release or after OnAddAnnotation reads
      /// it.
      /// </summary>
      private bool m_bDoubleClick;
      /// <summary>
      /// Swallows the release that follows a double click that finished the cloud, so that release
      /// does not reach the callout adder.
      /// </summary>
      private bool m_bIgnoreNextMouseUp;
      private AnnotationPolygon m_oCloudAnnot;
      private AnnotationFreeText m_oCalloutAnnot;
      internal static System.Windows.Forms.Cursor CURSOR_CLOUD9;

      /// <summary>
      /// Holds the callout and cloud templates last used, in that order. BuildTempAnnotation reuses
      /// them when no tool chest item is selected.
      /// </summary>
      public List<Annotation> PreviousAnnotations { get; set; }

      static AddCloud9()
      {
         CURSOR_CLOUD9 = Mirilix.Windows.UI.Utilities.CursorManager.CloudPlus;
      }

      public AddCloud9(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
         : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
      {
         m_oDocument = null;
         m_bInTransaction = false;
         m_sOldGroupNestingSubject = null;

         m_oCloudAdder = new AddPoly(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, PolyTypeEnum.Cloud9);
         // Turned off because this interaction carries on to the callout after the cloud is added.
         m_oCloudAdder.SwitchToDefaultInteractionOnSelectPolygon = false;
         m_oCalloutAdder = new AddFreeText(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9);

         // The events run in this order: before the cloud is added the batch opens; after it is
         // added the callout starts; before text editing the pair is grouped and committed; on
         // completion the cloud adder takes over again.
         m_oCloudAdder.OnBeforeAddAnnotation += new Handler(CloudAdder_OnBeforeAddAnnotation);
         m_oCloudAdder.OnAddAnnotation += new HandlerAnnotation(CloudAdder_OnAddAnnotation);
         m_oCalloutAdder.OnCompleted += new Handler(m_oCalloutAdder_OnCompleted);
         m_oCalloutAdder.BeforeSwitchToEditText += new Handler(m_oCalloutAdder_BeforeSwitchToEditText);

         Reset();
         m_bDoubleClick = false;
         m_bIgnoreNextMouseUp = false;
         m_bMarkupCreated = false;
         m_oCurrentInteraction = m_oCloudAdder;
      }

      /// <summary>
      /// Leaving this interaction mid-chain cancels any batch that is still open.
      /// </summary>
      public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
      {
         if (m_bInTransaction)
         {
            EndTransaction(false);
         }
      }

      public override void BeginInteractionChain(string previousKey, bool endCurrentChain)
      {
         // The previous templates are dropped unless the chain continues straight from
         // EditFreeTextContent without ending, so styles carry over only after a callout's text
         // has been edited.
         if (endCurrentChain || !previousKey.Equals("EditFreeTextContent"))
         {
            PreviousAnnotations = null;
         }
      }

      public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
      {
         if (pDocSecurityFlags == null)
            return false;
         else
            return pDocSecurityFlags.CanComment;
      }
      #endregion
      #region METHODS

      public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
      {
         CheckInteraction(pDocumentContext);
      }

      public override void OnDocumentContextSwitch(DocumentContext pDocumentContext)
      {
         CheckInteraction(pDocumentContext);
      }

      public override bool AllowAnnotationSelection
      {
         get
         {
            return false;
         }
      }
      public override bool IsMarkupIn3DContent(Mirilix.Core.Graphics.BBRectangleF pBBox)
      {
         return true;
      }
      /// <summary>
      /// This is the interface type and default for the interaction
      /// </summary>
      public override bool IsMarkup
      {
         get
         {
            // Reports false until a callout has been grouped with a cloud.
            return m_bMarkupCreated;
         }
      }

      /// <summary>
      /// Allow Snap to Pdf Content
      /// </summary>
      public override bool SupportSnapToContent
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// Allow Snap to grid support
      /// </summary>
      public override bool SupportSnapToGrid
      {
         get
         {
            return true;
         }
      }
      /// <summary>
      /// Get the Help Message
      /// </summary>
      public override string Message
      {
         get
         {
            // The help text follows whichever child is current.
            return m_oCurrentInteraction.Message;
         }
      }

      public override Cursor Cursor
      {
         get
         {
            return CURSOR_CLOUD9;
         }
      }
      #endregion
      #region TAKE OVER

      public override void Init()
      {
         base.Init();

         m_oCloudAnnot = null;
         m_oCalloutAnnot = null;
         m_oCloudAdder.Reset();
         m_oCloudAdder.Init();
         m_oCurrentInteraction = m_oCloudAdder;
      }

      /// <summary>
      /// Starts a batch on the active document and remembers the document and page index. With no
      /// canvas or context, nothing starts and m_bInTransaction stays false.
      /// </summary>
      private void InitDocTransaction()
      {
         DocumentContext pDocumentContext = this.ActiveDocumentCanvas?.DocumentContext;

         if (pDocumentContext != null)
         {
            m_oDocument = pDocumentContext.Document;
            m_iActivePageIndex = pDocumentContext.ActivePageIndex;
            BatchAnnotationManager.Begin(m_oDocument, CoreLoc.Translated.StrAddCloud9, false, BatchAnnotationManager.BatchRebuildType.AnnotationRebuild, pDocumentContext.GetPagePosition());
            m_bInTransaction = true;
         }
      }

      private void CheckInteraction(DocumentContext pNewDocumentContext)
      {
         // A switch matters only when the document or the active page differs, and a null context
         // counts as page -1. For example, moving from page 2 to page 3 of the same document
         // resets the children.
         if (m_oDocument != pNewDocumentContext?.Document || m_iActivePageIndex != (pNewDocumentContext?.ActivePageIndex ?? -1))
         {
            Reset();

            if (m_bInTransaction)
            {
               EndTransaction(false);

               // In the callout stage, the temp annotations are cleared and the default
               // interaction is restored. In the cloud stage, a new batch starts on the new
               // context instead.
               if (m_oCurrentInteraction.Equals(m_oCalloutAdder))
               {
                  Redline.Core.TempAnnotations.Clear();
                  this.InputManager.SetDefaultInteraction();
               }
               else
               {
                  InitDocTransaction();
               }
            }
         }
      }

      private void EndTransaction(bool pSuccess)
      {
         // Runs at most once per batch, because m_bInTransaction is cleared first.
         if (m_bInTransaction && m_oDocument != null)
         {
            m_bInTransaction = false;

            if (pSuccess)
            {
               // On success, the batch label is formatted from the callout's DisplayText, so
               // m_oCalloutAnnot must be set.
               BatchAnnotationManager.End(m_oDocument, string.Format(CoreLoc.Translated.StrAddX, m_oCalloutAnnot.DisplayText), Mirilix.Framework.Support.Annotations.AnnotationImages.GetImage(m_oCalloutAnnot));
            }
            else
            {
               BatchAnnotationManager.Cancel(m_oDocument);
            }

            m_oDocument = null;
         }
      }

      public override void Reset()
      {
         m_oCloudAdder.Reset();
         m_oCalloutAdder.Reset();
         m_oCloudAnnot = null;
         m_oCalloutAnnot = null;
         base.Reset();
      }
      #endregion
      #region INPUT

      private void CloudAdder_OnBeforeAddAnnotation()
      {
         InitDocTransaction();
      }

      private void CloudAdder_OnAddAnnotation(Annotation pAnnotation)
      {
         DocumentCanvas documentCanvas = ActiveDocumentCanvas;

         // Without a context, the batch is cancelled and the callout stage never starts.
         if (documentCanvas.DocumentContext == null)
         {
            EndTransaction(false);
            return;
         }

         // Wait for the cloud to be build before we build the temp annotation for the calloutAdder
         m_oCalloutAdder.Reset();
         m_oCalloutAdder.Init();
         Redline.Core.TempAnnotations.Reverse();
         // The callout adder must leave a free text temp annotation; otherwise all state is reset
         // and the batch is cancelled.
         if ((Redline.Core.TempAnnotation as AnnotationFreeText) == null)
         {
            Reset();
            EndTransaction(false);
            return;
         }

         (Redline.Core.TempAnnotation as AnnotationFreeText).LineEnd = Mirilix.Types.Core.Enums.LineEndEnum.OpenArrow;

         m_oCloudAnnot = pAnnotation as AnnotationPolygon;
         var tempAnnotationsList = new List<Annotation>(Redline.Core.TempAnnotations);
         // The entry at index 1 of a copied temp list is replaced with the cloud just added. The
         // list indexer needs at least two entries, which BuildTempAnnotation supplies.
         tempAnnotationsList[1] = m_oCloudAnnot;
         Redline.Core.TempAnnotations = tempAnnotationsList;

         // Get the starting point of cloud.
         var pt = m_oCloudAnnot.Points.First().Point;

         var startPoint = documentCanvas.PDFToScreen(pt);
         // Screen coordinates are truncated to int for a synthetic single left click. The click is
         // fed to the callout adder as a press and release, so the callout starts at the cloud's
         // first point.
         var e = new MouseEventArgs(MouseButtons.Left, 1, (int)startPoint.X, (int)startPoint.Y, 0);

         m_oCalloutAdder.MouseDownLeft(e, null);
         m_oCalloutAdder.MouseUpLeft(e, null);
         m_oCurrentInteraction = m_oCalloutAdder;

         Redline.Core.RefreshDisplay();
         // The user double clicked the previous interaction so we will ignore the next mouse up call
         // that is in the callouts panel.
         if (m_bDoubleClick)
         {
            m_bDoubleClick = false;
            m_bIgnoreNextMouseUp = true;
         }
      }


      private void m_oCalloutAdder_BeforeSwitchToEditText()
      {
         DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;

         try
         {
            // The last annotation on the active page is taken as the callout just placed; if it is
            // not free text, the batch is cancelled in the finally block.
            m_oCalloutAnnot = documentContext?.ActivePage.Annotations.Last() as AnnotationFreeText;

            if (m_oCalloutAnnot != null)
            {
               m_bMarkupCreated = true;
               m_oCalloutAnnot.LineEnd = Mirilix.Types.Core.Enums.LineEndEnum.OpenArrow;

               List<Annotation> annotationsToGroup = new List<Annotation>(2);
               annotationsToGroup.Add(m_oCalloutAnnot);
               annotationsToGroup.Add(m_oCloudAnnot);

               // Existing temp group information is removed from both annotations before they are
               // grouped together.
               if (m_oCalloutAnnot.IsGrouped)
               {
                  m_oCalloutAnnot.RemoveTempGroupInfo();
                  m_oCloudAnnot.RemoveTempGroupInfo();
               }

               Annotation.GroupAnnotations(annotationsToGroup);

               // We need to restore Subject property of callout annotation because we have changed it in BB-60448.
               if (m_sOldGroupNestingSubject != null)
               {
                  m_oCalloutAnnot.Subject = m_sOldGroupNestingSubject;
               }
            }
         }
         finally
         {
            // The batch is committed only when a context exists and the last annotation was a
            // free text.
            EndTransaction(documentContext != null && m_oCalloutAnnot != null);
         }
      }

      private void m_oCalloutAdder_OnCompleted()
      {
         // The chain restarts with a fresh cloud.
         m_oCloudAdder.Reset();
         m_oCloudAdder.Init();
         m_oCurrentInteraction = m_oCloudAdder;
      }

      public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
      {
         m_bDoubleClick = e.Clicks == 2;

         if (m_oCurrentInteraction != null)
         {
            m_oCurrentInteraction.MouseDownLeft(e, pAnnotation);

            // Need to update the reference point for the mouse down in the the Callout adder.
            if (m_oCloudAnnot != null && e.Clicks == 2)
            {
               UpdateCalloutAdderPoints(e.X, e.Y);
            }
         }
      }

      public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
      {
         // The double-click flag is cleared before any early return.
         m_bDoubleClick = false;

         if (m_bIgnoreNextMouseUp)
         {
            m_bIgnoreNextMouseUp = false;
            return;
         }

         if (m_oCurrentInteraction != null)
         {
            m_oCurrentInteraction.MouseUpLeft(e, pAnnotation);

            if (m_oCloudAnnot != null)
            {
               UpdateCalloutAdderPoints(e.X, e.Y);
            }
         }
      }

      public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
      {
         if (m_oCurrentInteraction != null)
         {
            m_oCurrentInteraction.MouseMoveLeft(e, pAnnotation);
         }
      }

      public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
      {
         if (m_oCurrentInteraction != null)
         {
            m_oCurrentInteraction.MouseMove(pDocumentCanvas, e, pAnnotation);
         }
      }

      public override bool KeyDown(KeyEventArgs e)
      {
         return m_oCurrentInteraction != null && m_oCurrentInteraction.KeyDown(e);
      }

      public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
      {
         // While a cloud exists, painting first recomputes the callout adder's mouse position from
         // the cloud. The rectangle spans the two snapped points: (10,40) and (30,20) give x 10, y
         // 20, w 20 and h 20.
         if (m_oCloudAnnot != null)
         {
            var rectPDF = UnitsManager.GetSnapPointPDF(pDocumentCanvas, m_oCalloutAdder.PDFRectangleMousePosition);
            var tempPointPDF = UnitsManager.GetSnapPointPDF(pDocumentCanvas, m_oCalloutAdder.PDFTempPoint);
            float w = 0, h = 0;
            float x = System.Math.Min(rectPDF.X, tempPointPDF.X);
            float y = System.Math.Min(rectPDF.Y, tempPointPDF.Y);
            w = System.Math.Abs(rectPDF.X - tempPointPDF.X);
            h = System.Math.Abs(rectPDF.Y - tempPointPDF.Y);

            var rect = new BBRectangleF(x, y, w, h);

            if ((Redline.Core.TempAnnotation as AnnotationFreeText) != null)
            {
               bool flag;
               var callPoints = m_oCalloutAdder.GetCalloutPoints(Redline.Core.TempAnnotation as AnnotationFreeText, rectPDF, ref rect, out flag);

               // The callout point at index 1 goes to the cloud's CalculateLeaderStart, and the
               // result becomes the adder's rectangle mouse position, so the stored point comes
               // from the cloud on every paint.
               m_oCalloutAdder.PDFRectangleMousePosition = m_oCloudAnnot.CalculateLeaderStart(callPoints[1], true);
            }
         }

         if (m_oCurrentInteraction != null)
         {
            m_oCurrentInteraction.Paint(pDocumentCanvas, pGraphics);
         }
      }

      /// <summary>
      /// The callout template comes from tool chest item 0 in properties mode, otherwise from
      /// PreviousAnnotations[0], otherwise from the "AddCloud9Callout" default. The cloud template
      /// is chosen the same way with index 1 and "AddCloud9Cloud".
      /// </summary>
      public void BuildTempAnnotation()
      {
         var annotations = new List<DradeZa.Annotations.Annotation>(2);

         // First Annotation is the callout.
         DockTabToolChest toolChestTab = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
         if (toolChestTab.IsPropertiesMode && toolChestTab.SelectedItem != null)
         {
            Redline.Core.TempAnnotation = toolChestTab.SelectedItem.Annotations[0];
         }
         else if (this.PreviousAnnotations != null)
         {
            Redline.Core.TempAnnotation = this.PreviousAnnotations[0];
         }
         else
         {
            Redline.Core.TempAnnotation = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddCloud9Callout");
         }

         // Each child builds its temp annotation from the TempAnnotation just assigned, and the
         // result is read back afterwards.
         m_oCalloutAdder.BuildTempAnnotation();
         annotations.Add(Redline.Core.TempAnnotation);

         // Remember old callout annotation's subject for further restoring.
         m_sOldGroupNestingSubject = (Redline.Core.TempAnnotation as AnnotationMarkup).Subject;

         // Second Annotation is the cloud.
         if (toolChestTab.IsPropertiesMode && toolChestTab.SelectedItem != null)
         {
            Redline.Core.TempAnnotation = toolChestTab.SelectedItem.Annotations[1];
         }
         else if (this.PreviousAnnotations != null)
         {
            Redline.Core.TempAnnotation = this.PreviousAnnotations[1];
         }
         else
         {
            Redline.Core.TempAnnotation = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddCloud9Cloud");
         }

         m_oCloudAdder.BuildTempAnnotation();
         annotations.Add(Redline.Core.TempAnnotation);

         // Saved in callout-then-cloud order for reuse in the next chain.
         PreviousAnnotations = new List<Annotation>();
         PreviousAnnotations.AddRange(annotations);

         // Reversed so that TempAnnotations lists the cloud first and the callout second.
         annotations.Reverse();
         Redline.Core.TempAnnotations = annotations;
      }

      public override bool SupportsTempAnnotations
      {
         get { return true; }
      }

      public bool ShowTempAnnotationInProperties
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// Converts the screen point to PDF, finds the nearest cloud point and snaps it. That point
      /// is assigned to both the temp point and the rectangle mouse position of the callout adder,
      /// and nothing happens without a canvas.
      /// </summary>
      private void UpdateCalloutAdderPoints(int pScreenPointX, int pScreenPointY)
      {
         // Need to get the PDF location of the mouse point and the position needs to be moved to the closest cloud point.
         DocumentCanvas canvas = ActiveDocumentCanvas;
         if (canvas == null)
         {
            return;
         }

         BBPointF location = new BBPointF(pScreenPointX, pScreenPointY);

         BBPointF closestCloudPoint = ClosestCloudyPoint(canvas.ScreenToPDF(location), m_oCloudAnnot.GetCloudyPoints());

         // We need to update the previous mouse down and the current temp point with the closet
         // cloud point.
         if (m_oCalloutAdder != null)
         {
            m_oCalloutAdder.PDFTempPoint = m_oCalloutAdder.PDFRectangleMousePosition = UnitsManager.GetSnapPointPDF(canvas, closestCloudPoint);
         }
      }

      /// <summary>
      /// Performs a linear scan using squared distance, keeping the earliest point on ties, and
      /// returns the input point when the array is empty. For example, for (0,0) the candidates
      /// (3,4) and (1,1) have squared distances 25 and 2, so (1,1) is returned.
      /// </summary>
      public static BBPointF ClosestCloudyPoint(BBPointF pPoint, BBPointF[] pCloudyPoints)
      {
         if (pCloudyPoints.Length == 0)
         {
            return pPoint;
         }

         float min = float.MaxValue;
         BBPointF minPoint = pCloudyPoints[0];

         foreach (BBPointF cloudPoint in pCloudyPoints)
         {
            float t = DradeZa.Util.GraphicUtil.LineLengthSquared(pPoint, cloudPoint);
            if (t < min)
            {
               min = t;
               minPoint = cloudPoint;
            }
         }

         return minPoint;
      }
      #endregion
   }
}
