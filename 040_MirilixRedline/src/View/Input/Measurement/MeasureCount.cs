/*
 * An interaction mode for placing count markers on a PDF page. Each left click adds a point in PDF
 * coordinates, and Paint draws a preview marker there. Reset, which runs on Enter and before a
 * document tab switch, turns the pending points into count annotations. They are grouped with the
 * count annotation being resumed, if any. Style and data come from the resumed annotation first,
 * then from the template that BuildTempAnnotation sets, and otherwise from defaults. Results go to
 * the measure dock tab.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using RC = Mirilix.Redline.Properties.Resources;
using TD = System.Drawing;
using BD = System.Drawing.Drawing2D;

using B = Mirilix;
using PDU = DradeZa.Util;
using PDV = DradeZa.Views;
using PDA = DradeZa.Annotations;
using PDC = DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Redline.View.Input.Measurement
{
   /// <summary>
   /// Provides the count tool and serves as an add-annotation interaction.
   /// </summary>
   public class MeasureCount : DefaultInteraction, Add.IAddAnnotation
   {
      private DockTabs.DockTabMeasure2 __oDockTab;
      /// <summary>
      /// Pending click points in PDF coordinates, not yet turned into annotations.
      /// </summary>
      private List<PointF> __aPoints;
      /// <summary>
      /// Count annotation being resumed; new points join its group and it becomes the group head.
      /// </summary>
      private PDA.AnnotationMeasureCount __oAnnotation;
      /// <summary>
      /// Template annotation that supplies data, style, scale and colour when no count is being
      /// resumed.
      /// </summary>
      private PDA.Annotation __oPreviousAnnotation;

      public MeasureCount(Redline pRedline)
         : base(pRedline)
      {
         __aPoints = new List<PointF>();
         __oAnnotation = null;
         __oPreviousAnnotation = null;
      }

      /// <summary>
      /// Setting a non-null count copies its subject and label into the measure tab; setting null
      /// leaves the tab unchanged.
      /// </summary>
      public PDA.AnnotationMeasureCount ResumeCount {
         get { return __oAnnotation; }
         set {
            __oAnnotation = value;
            if (__oAnnotation != null) {
               MeasureTab.Subject = __oAnnotation.Subject;
               MeasureTab.Label = __oAnnotation.Label;
            }
         }
      }

      #region Overrides

      public override bool AllowAnnotationSelection { get { return false; } }

      public override Cursor Cursor { get { return DefaultInteraction.DefaultCursor; } }

      /// <summary>
      /// Annotations are created only when points are pending and the tab's CreateAnnotations
      /// option is set. Afterwards all state is cleared, including the template, so callers that
      /// want to keep the template save and restore it.
      /// </summary>
      public override void Reset()
      {
         if (__aPoints.Count > 0) {
            MeasureTab.UpdateUsedValues();
            MeasureTab.UpdateLabels();

            if (MeasureTab.CreateAnnotations) {
               CreateCount();
            }
         }
         __oAnnotation = null;
         __aPoints.Clear();
         __oPreviousAnnotation = null;
      }

      public override void OnBeforeDocumentTabPageSwitch(View.DocumentTab.ADocumentTab pDocTab)
      {
         // Reset clears the template, so it is restored here to keep the same style after the
         // switch.
         PDA.Annotation oPrevious = __oPreviousAnnotation;
         Reset();
         __oPreviousAnnotation = oPrevious;
      }

      /// <summary>
      /// Opens an undo step and lists the resumed annotation first, then its group children, then
      /// one new annotation per pending point. The list is grouped under its first entry, whose
      /// subject, label and count are then set. The list must be non-empty, so at least one point
      /// or a resumed annotation is required; Reset only calls this with points pending.
      /// </summary>
      public void CreateCount()
      {
         var oDocView = ActiveDocumentView;
         var oDocTab = oDocView.DocumentTab as DocumentTab.PDFTab.PDFDocumentTab;
         if (oDocTab == null) {
            return;
         }
         var oDoc = oDocTab.Document;

         // New annotations go on the current page of the selected page view.
         var oPage = oDocTab.SelectedPageView.CurrentPage;

         PDA.AnnotationMeasureCount oCreatedAnnot = null;
         try {
            m_oRedline.UndoManager.Begin(oDoc, "", oDocTab.SelectedPageView.PageNumber);

            List<PDA.Annotation> aAnnots = new List<PDA.Annotation>();

            // add existing annotations
            if (__oAnnotation != null) {
               aAnnots.Add(__oAnnotation);
               var aGroupChildren = __oAnnotation.GroupChildren;
               if ((aGroupChildren != null) && (aGroupChildren.Count > 0)) {
                  foreach (PDA.AnnotationMarkup oMarkup in aGroupChildren) {
                     aAnnots.Add(oMarkup);
                  }
               }
            }
            
            // add new annotations
            {
               string sData = null;
               if (__oAnnotation != null) {
                  // The data string of the resumed annotation, or of a count template, is applied
                  // to each new annotation so they share its settings.
                  sData = __oAnnotation.GetData(false);
               }
               else if (__oPreviousAnnotation is PDA.AnnotationMeasureCount) {
                  sData = __oPreviousAnnotation.GetData(false);
               }

               foreach (PointF oPoint in __aPoints) {
                  var oAnnot = oPage.AddAnnotation(PDA.AnnotationTypeEnu.ANNOT_MEASURECOUNT) as PDA.AnnotationMeasureCount;
                  if (sData != null) {
                     oAnnot.SetData(sData, false);
                  }
                  oAnnot.Center = oPoint;
                  oAnnot.Rebuild();
                  aAnnots.Add(oAnnot);
               }
            }
            {
               // do group annotations
               string _sSub = (aAnnots[0] as PDA.AnnotationMeasureCount).Subject;
               string _sLabel = (aAnnots[0] as PDA.AnnotationMeasureCount).Label;
               // With a single annotation no group is formed. Subject and label were read before
               // grouping so they can be restored after Edit.
               if (aAnnots.Count > 1) {

                  PDA.Annotation.GroupAnnotations(aAnnots);
               }


               // edit the new group
               oCreatedAnnot = aAnnots[0] as PDA.AnnotationMeasureCount;
               // The subject and label from the tab are used only when the tab enables them;
               // otherwise the head's own values are kept.
               oCreatedAnnot.Edit();
               if (MeasureTab.UseSubject) {
                  oCreatedAnnot.Subject = MeasureTab.Subject;
               }
               else {
                  oCreatedAnnot.Subject = _sSub;
               }
               if (MeasureTab.UseLabel) {
                  oCreatedAnnot.Label = MeasureTab.Label;
               }
               else {
                  oCreatedAnnot.Label = _sLabel;
               }
               // Contents holds the total count. For example, a resumed head with 2 children plus
               // 3 new points gives "6".
               oCreatedAnnot.Contents = aAnnots.Count.ToString();
               oCreatedAnnot.Rebuild();

               // When OptionManager is true, the created head becomes the stamp editor's default
               // annotation.
               if (m_oRedline.OptionManager) {
                  m_oRedline.StampEditor.SetDefaultAnnotation(oCreatedAnnot);
               }
            }
         }
         finally {
            // End runs even if grouping fails, so the undo step opened by Begin is always closed.
            // The undo text and image come from the created annotation, when one was created.
            m_oRedline.UndoManager.End(oDoc, RC.UndoMeasureCount + " " + (oCreatedAnnot != null ? oCreatedAnnot.Subject : ""), oCreatedAnnot != null ? m_oRedline.GetAnnotationImage(oCreatedAnnot) : null);
         }
      }

      /// <summary>
      /// Enter with pending points commits them through Reset and keeps the template even if Reset
      /// throws. Backspace removes the last point, repaints and updates the count. Backspace with
      /// no points does nothing and is not passed to the base class. Enter with no points goes to
      /// the base class.
      /// </summary>
      public override void KeyDown(KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Enter && __aPoints.Count > 0) {
            var oPrev = __oPreviousAnnotation;
            try {
               Reset();
            }
            finally {
               __oPreviousAnnotation = oPrev;
            }
         }
         else if (e.KeyCode == Keys.Back) {
            if (__aPoints.Count > 0) {
               __aPoints.RemoveAt(__aPoints.Count - 1);

               ActiveDocumentView.Invalidate();

               //update measure count label
               __ChangeMeasureCountLabel();
               return;
            }
         }
         else {
            base.KeyDown(e);
         }
      }

      public override void MouseDownLeft(MouseEventArgs e, PDA.Annotation pAnnotation)
      {
         var oDocView = ActiveDocumentView;
         // Clicks are stored in PDF coordinates so the points stay valid when the view zooms or
         // scrolls.
         PointF oPoint = oDocView.ScreenToPDF(e.Location);
         __aPoints.Add(oPoint);

         var aPoints = __GetPoints(oPoint);
         TD.RectangleF oRect = PDU.GraphicUtil.FindBoundingBoxPoints(aPoints);
         oRect = oDocView.PDFToScreen(oRect);
         // Only the marker's screen bounds, widened by 2 pixels on each side, are repainted.
         oRect.Inflate(2, 2);

         oDocView.Invalidate(TD.Rectangle.Round(oRect));

         __ChangeMeasureCountLabel();
      }

      private void __ChangeMeasureCountLabel()
      {
         // The count adds the pending points to the resumed group's size, which is the head plus
         // its children, or 0 when nothing is resumed. For example, 2 children and 3 points give 3
         // + 3 = 6, the same total CreateCount writes to Contents.
         int iGroupChildrenCount = __oAnnotation != null ? (__oAnnotation.GroupChildren != null ? __oAnnotation.GroupChildren.Count : 0) + 1 : 0;
         MeasureTab.SetCountResult(__aPoints.Count + iGroupChildrenCount);
         MeasureTab.UpdateLabels();
      }

      /// <summary>
      /// Each pending point is filled with its marker shape, converted to screen coordinates.
      /// Colour and opacity come from the resumed annotation, else from a count template, else
      /// opaque red.
      /// </summary>
      public override void Paint(DocumentView pDocumentView, PDC.APDFGraphics pGraphics)
      {
         foreach (PointF oPoint in __aPoints) {
            var aCalcPoints = __GetPoints(oPoint); 

            for (int i = 0; i < aCalcPoints.Count; i++) {
               aCalcPoints[i] = pDocumentView.PDFToScreen(aCalcPoints[i]);
            }

            BD.GraphicsPath oPath = new BD.GraphicsPath();
            oPath.AddLines(aCalcPoints.ToArray());

            Color oColor = Color.Red;
            float fOpacity = 1f;
            if (__oAnnotation != null) {
               oColor = __oAnnotation.Color;
               fOpacity = __oAnnotation.Opacity;
            }
            else {
               var oAnnot = __oPreviousAnnotation as PDA.AnnotationMeasureCount;
               if (oAnnot != null) {
                  oColor = oAnnot.Color;
                  fOpacity = oAnnot.Opacity;
               }
            }

            // Opacity is scaled to an alpha value and truncated. For example, 0.5 gives 127.
            TD.Brush oBrush = new TD.SolidBrush(Color.FromArgb((int)(255 * fOpacity), oColor));

            pGraphics.FillPath(oBrush, oPath);
            oBrush.Dispose();
            oPath.Dispose();
         }
      }

      /// <summary>
      /// Builds the marker outline for a point from the count style and scale of the resumed
      /// annotation or template. The defaults are Number and 1, and the active page's rotation is
      /// applied.
      /// </summary>
      private List<PointF> __GetPoints(PointF pPoint)
      {
         // get the same shape and scale as the annotation would at this point
         float fScale = 1;
         PDA.MeasureCountStyleEnum enu = PDA.MeasureCountStyleEnum.Number;
         
         if (__oAnnotation != null) {
            fScale = __oAnnotation.Scale;
            enu = __oAnnotation.CountStyle;
         }
         else {
            var oAnt = __oPreviousAnnotation as PDA.AnnotationMeasureCount;
            if (oAnt != null) {
               fScale = oAnt.Scale;
               enu = oAnt.CountStyle;
            }
         }

         return PDA.AnnotationMeasureCount.BuildPoints(enu, pPoint, fScale, m_oRedline.ActivePage.Rotate);
      }
      #endregion

      /// <summary>
      /// The dock tab is looked up on first use and cached. While the lookup returns null, it is
      /// repeated on each access.
      /// </summary>
      protected DockTabs.DockTabMeasure2 MeasureTab
      {
         get
         {
            if (__oDockTab == null) {
               __oDockTab = (DockTabs.DockTabMeasure2)m_oRedline.DockContainer.FindDockTab(typeof(DockTabs.DockTabMeasure2));
            }
            return __oDockTab;
         }
      }

      /// <summary>
      /// Makes sure the temp annotation is a count annotation, adding one to the current page if
      /// needed, and keeps it as the template for style and data.
      /// </summary>
      public void BuildTempAnnotation()
      {
         if (m_oRedline.TempAnnotation is PDA.AnnotationMeasureCount == false) {
            PDA.AnnotationMeasureCount oAnnot = m_oRedline.CurrentPage.AddAnnotation(PDA.AnnotationTypeEnu.ANNOT_MEASURECOUNT) as PDA.AnnotationMeasureCount;
            m_oRedline.SetTempAnnotation(oAnnot);

            if (oAnnot != null) {
               m_oRedline.TempAnnotation.Rebuild();
            }
         }
         __oPreviousAnnotation = m_oRedline.TempAnnotation;
      }
   }
}
