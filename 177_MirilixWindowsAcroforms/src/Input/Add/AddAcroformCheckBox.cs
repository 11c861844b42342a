/*
 * Places a check-box form field on the active page, either from a dragged rectangle or from a
 * single click that creates a fixed-size square. Both paths go through
 * AddAcroformCheckBox_OnSelectRectangle. It converts the rectangle to PDF space and creates the
 * field inside a batch with the export value "Yes". If a preview widget exists in the temporary
 * document, its data, alternate name and flags are copied onto the new field and the preview field
 * is deleted. BuildTempAnnotation creates that preview, but it sets tempFieldNameUsed to true, so
 * the preview's full and partial names are not copied when the field is placed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Select;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Windows.Acroforms.Input.Add
{
   public class AddAcroformCheckBox : AAddAcroFormField, IAddAnnotation
   {
      /// <summary>
      /// Routes rectangles from the drag selection into the same handler that SingleClick uses.
      /// </summary>
      public AddAcroformCheckBox(InputManager pInputManager, string pKey) : base(pInputManager, pKey)
      {
         OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddAcroformCheckBox_OnSelectRectangle);
      }

      #region Overrides of AInteraction

      /// <summary>
      /// Returns false when there is no document context, and true once a check box has been
      /// placed.
      /// </summary>
      public override bool SingleClick(MouseEventArgs e)
      {
         DocumentCanvas lCanvas = ActiveDocumentCanvas;
         DocumentContext lContext = lCanvas.DocumentContext;
         if (lContext == null)
         {
            return false;
         }

         BBPointF lPoint = new BBPointF(e.X, e.Y);
         lPoint = Redline.Core.UnitsManager.GetSnapPointScreen(lCanvas, lPoint, SupportSnapToContent, SupportSnapToMarkup);

         const int lWidth = DefaultWidth;
         const int lHeight = DefaultHeight;

         // The square starts at the snapped point and is scaled by the view, so at Scale 2 it is
         // 56 by 56 screen units before conversion to PDF space.
         BBRectangleF lRect = new BBRectangleF(lPoint.X, lPoint.Y, lWidth * lContext.Scale, lHeight * lContext.Scale);

         AddAcroformCheckBox_OnSelectRectangle(lRect, false);

         return true;
      }

      #endregion

      private void AddAcroformCheckBox_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
      {
         DocumentCanvas lCanvas = ActiveDocumentCanvas;
         DocumentContext lContext = lCanvas.DocumentContext;
         if (lContext == null)
         {
            return;
         }

         Page lPage = lContext.ActivePage;
         // The field rectangle is stored in PDF space, so it does not depend on the zoom at which
         // it was drawn.
         BBRectangleF lRectangle = lCanvas.ScreenToPDF(pRectangle);

         AnnotationWidget lWidget = null;
         AcroFormFieldButtonCheckBox lAcroFormCheck = null;
         // The finally block below always closes this batch, even when field creation throws.
         Redline.Core.BatchAnnotationManager.Begin(lContext.Document, Resources.StrAddCheckBox, lContext.GetPagePosition());
         try
         {
            AcroForm lAcroForm = lContext.Document.DocCatalog.CreateAcroForm();
            lAcroFormCheck = lAcroForm.AddField(FormFieldTypeEnu.CheckBox, lPage) as AcroFormFieldButtonCheckBox;
            lWidget = lAcroFormCheck.Widget;
            int lGroupIndex = 0;
            lWidget.Edit();
            // The new widget gets the export value "Yes" even when there is no preview to copy
            // from.
            lWidget.ExportValue = "Yes";
            lWidget.RectangleF = lRectangle;

            if (Redline.Core.TempAnnotation is AnnotationWidget)
            {
               AnnotationWidget lTempWidget = (AnnotationWidget)Redline.Core.TempAnnotation;
               lWidget.SetData(lTempWidget.GetData(), false);
               // The export value and rectangle are set again after SetData, so the placed box
               // ends with "Yes" and the drawn rectangle whatever the copied data held.
               lWidget.ExportValue = "Yes";
               lWidget.RectangleF = lRectangle;
               // The widget orientation follows the page rotation, so the box lines up with a
               // rotated page.
               lWidget.Orientation = lPage.Rotate;

               AcroFormFieldButtonCheckBox lTempCheck = lTempWidget.FormField as AcroFormFieldButtonCheckBox;
               // BuildTempAnnotation leaves this flag true, so placements after a preview is built
               // keep the names AddField assigned. Only a false flag lets the preview's NameFull
               // and NamePartial through.
               if (!tempFieldNameUsed)
               {
                  lAcroFormCheck.NameFull = lTempCheck.NameFull;
                  lAcroFormCheck.NamePartial = lTempCheck.NamePartial;
                  tempFieldNameUsed = true;
               }
               lAcroFormCheck.NameAlternate = lTempCheck.NameAlternate;
               lAcroFormCheck.Flags = lTempCheck.Flags;
               lAcroFormCheck.Rebuild();

               lWidget.Rebuild();

               // Joins the new field to the group of fields that share its NameFull.
               lAcroFormCheck.MoveFieldToGroup(lAcroForm, lAcroFormCheck.NameFull, out lGroupIndex);

               AcroForm lTempAcroForm = Redline.Core.TempDocument.DocCatalog.AcroForm;
               if (lTempAcroForm != null)
               {
                  // The preview field is deleted after copying, so the temporary form does not
                  // keep it.
                  lTempAcroForm.DeleteField(lTempCheck);
               }
            } else
            {
               lWidget.Rebuild();
            }
         }
         finally
         {
            Redline.Core.BatchAnnotationManager.End(lContext.Document);
         }

         // The placed widget is selected after the batch ends. The tool is then popped unless
         // sticky mode keeps it active for further clicks.
         lContext.ActiveAnnotation = lWidget;

         if (!InputManager.StickyInterractionMode)
         {
            InputManager.PopInteraction();
         }

         Redline.Core.DoViewRefresh(lPage.Document, RefreshFlags.All);
      }

      public override string Message
      {
         get
         {
            return Resources.StrAddCheckboxMsg;
         }
      }

      /// <summary>
      /// These are unscaled sizes that SingleClick multiplies by the context Scale.
      /// </summary>
      public const int DefaultWidth = 28;
      public const int DefaultHeight = 28;

      /// <summary>
      /// When true, the handler skips copying the preview's full and partial names.
      /// </summary>
      public bool tempFieldNameUsed = false;

      public void BuildTempAnnotation()
      {
         // Builds a preview only when CheckCleanTempAnnotation for AnnotationWidget returns true.
         if (CheckCleanTempAnnotation<AnnotationWidget>())
         {
            DocumentCanvas lCanvas = ActiveDocumentCanvas;
            DocumentContext lContext = lCanvas.DocumentContext;
            if (lContext == null)
            {
               return;
            }

            string lGroupName = null;

            AcroForm lAcroForm = lContext.Document.DocCatalog.AcroForm;
            if (lAcroForm != null)
            {
               if (lAcroForm.Fields != null)
               {
                  foreach (AcroFormField lField in lAcroForm.Fields)
                  {
                     // Check boxes whose Radio is true are skipped, so the name comes from the
                     // first plain check box. GenerateName gets that field, the localized
                     // check-box base name and 1.
                     if (lField is AcroFormFieldButtonCheckBox && !((AcroFormFieldButtonCheckBox)lField).Radio)
                     {
                        lGroupName = lAcroForm.GenerateName(lField, Resources.StrAcroformCheckBoxName, 1);
                        break;
                     }
                  }
               }
            }

            AcroForm lTempAcroForm = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
            if (lTempAcroForm.Fields != null)
            {
               // Emptying the temporary form first leaves the new preview as its only field.
               lTempAcroForm.Fields.Clear();
            }
            AcroFormFieldButtonCheckBox lAcroFormCheck = lTempAcroForm.AddField(FormFieldTypeEnu.CheckBox, Redline.Core.TempPage) as AcroFormFieldButtonCheckBox;
            if (lGroupName != null)
            {
               lAcroFormCheck.NameFull = lGroupName;
               lAcroFormCheck.NamePartial = lGroupName;
            }

            AnnotationWidget lWidget = lAcroFormCheck.Widget;

            Redline.Core.TempAnnotation = lWidget;
            // The preview uses the same "Yes" export value that the handler gives placed boxes.
            lWidget.SetExportValue("Yes");
            lWidget.Rebuild();
            tempFieldNameUsed = true;
         }
      }

      public bool ShowTempAnnotationInProperties { get { return true; } }
   }
}
