/*
 * Places a dropdown (combo-box choice) form field on the active page, from either a dragged
 * rectangle or a single click that creates a default-sized box. Both inputs reach
 * AddAcroformComboBox_OnSelectRectangle. It maps the rectangle to PDF space and adds the field
 * inside a batch labelled with the dropdown resource string. When a preview widget exists in the
 * temporary document, it copies that widget's data, names and flags, then removes the preview
 * field. BuildTempAnnotation prepares that preview, naming it after the first existing dropdown,
 * and clears tempFieldNameUsed so the next placement takes the preview's names.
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
   public class AddAcroformComboBox : AAddAcroFormField, IAddAnnotation
   {
      /// <summary>
      /// Drag-selected rectangles and clicks both end up in the same handler because of this
      /// subscription.
      /// </summary>
      public AddAcroformComboBox(InputManager pInputManager, string pKey) : base(pInputManager, pKey)
      {
         OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddAcroformComboBox_OnSelectRectangle);
      }

      #region Overrides of AInteraction

      /// <summary>
      /// Returns false when the canvas has no document context, and true after a dropdown has been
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

         const int lWidth = AddAcroformComboBox.DefaultWidth;
         const int lHeight = AddAcroformComboBox.DefaultHeight;

         // The rectangle starts at the snapped point and scales with the view, so at Scale 0.5 it
         // is 62.5 by 17.5 screen units.
         BBRectangleF lRect = new BBRectangleF(lPoint.X, lPoint.Y, lWidth * lContext.Scale, lHeight * lContext.Scale);

         AddAcroformComboBox_OnSelectRectangle(lRect, false);

         return true;
      }

      #endregion

      /// <summary>
      /// pRightToLeft is not read. The rectangle comes in screen coordinates and is converted
      /// before use.
      /// </summary>
      private void AddAcroformComboBox_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
      {
         DocumentCanvas lCanvas = ActiveDocumentCanvas;
         DocumentContext lContext = lCanvas.DocumentContext;
         if (lContext == null)
         {
            return;
         }

         Page lPage = lContext.ActivePage;
         BBRectangleF lRectangle = lCanvas.ScreenToPDF(pRectangle);

         AnnotationWidget lWidget = null;
         AcroFormFieldChoiceComboBox lAcroFormChoice = null;
         // Begin is paired with End in the finally block, so the batch is closed even when a step
         // throws.
         Redline.Core.BatchAnnotationManager.Begin(lContext.Document, Resources.StrAddDropdown, lContext.GetPagePosition());
         try
         {
            AcroForm lAcroForm = lContext.Document.DocCatalog.CreateAcroForm();
            lAcroFormChoice = lAcroForm.AddField(FormFieldTypeEnu.ChoiceCombo, lPage) as AcroFormFieldChoiceComboBox;
            lWidget = lAcroFormChoice.Widget;
            int lGroupIndex = 0;
            lWidget.Edit();
            lWidget.RectangleF = lRectangle;

            if (Redline.Core.TempAnnotation is AnnotationWidget)
            {
               AnnotationWidget lTempWidget = (AnnotationWidget)Redline.Core.TempAnnotation;
               // The preview widget is rebuilt before GetData reads from it.
               lTempWidget.Rebuild();

               lWidget.SetData(lTempWidget.GetData(), false);
               // The drawn rectangle is assigned again after SetData, so the copied data cannot
               // leave the preview's rectangle on the placed field.
               lWidget.RectangleF = lRectangle;
               lWidget.Orientation = lPage.Rotate;

               AcroFormFieldChoiceComboBox lTempChoice = lTempWidget.FormField as AcroFormFieldChoiceComboBox;
               // The preview's full and partial names are applied only on the first placement
               // after BuildTempAnnotation. Later sticky placements keep AddField's names but
               // still copy NameAlternate and Flags.
               if (!tempFieldNameUsed)
               {
                  lAcroFormChoice.NameFull = lTempChoice.NameFull;
                  lAcroFormChoice.NamePartial = lTempChoice.NamePartial;
                  tempFieldNameUsed = true;
               }
               lAcroFormChoice.NameAlternate = lTempChoice.NameAlternate;
               lAcroFormChoice.Flags = lTempChoice.Flags;
               lAcroFormChoice.Rebuild();

               lWidget.Rebuild();

               // Groups the field under its NameFull together with any fields that share that
               // name.
               lAcroFormChoice.MoveFieldToGroup(lAcroForm, lAcroFormChoice.NameFull, out lGroupIndex);

               AcroForm lTempAcroForm = Redline.Core.TempDocument.DocCatalog.AcroForm;
               if (lTempAcroForm != null)
               {
                  // The temporary form drops the preview field once its settings have been copied.
                  lTempAcroForm.DeleteField(lTempChoice);
               }
            }
            else
            {
               // With no preview, the field is only rebuilt with the rectangle just set.
               lWidget.Rebuild();
            }
         }
         finally
         {
            Redline.Core.BatchAnnotationManager.End(lContext.Document);
         }

         // After the batch, the new widget is selected. The tool is removed from the input stack
         // unless sticky mode is on.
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
            return Resources.StrAddComboBoxMsg;
         }
      }

      /// <summary>
      /// These are unscaled sizes that SingleClick multiplies by the context Scale.
      /// </summary>
      public const int DefaultWidth = 125;
      public const int DefaultHeight = 35;

      /// <summary>
      /// False until the first placement after a preview build copies the preview's names.
      /// </summary>
      public bool tempFieldNameUsed = false;

      public void BuildTempAnnotation()
      {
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
                  // The search stops at the first combo box. GenerateName gets that field, the
                  // literal base "Dropdown" and 1, rather than a localized resource.
                  foreach (AcroFormField lField in lAcroForm.Fields)
                  {
                     if (lField is AcroFormFieldChoiceComboBox)
                     {
                        lGroupName = lAcroForm.GenerateName(lField, "Dropdown", 1);
                        break;
                     }
                  }
               }
            }

            AcroForm lTempAcroForm = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
            if (lTempAcroForm.Fields != null)
            {
               // Clearing the temporary form before adding leaves the preview as its only field.
               lTempAcroForm.Fields.Clear();
            }
            AcroFormFieldChoiceComboBox lAcroFormChoice = lTempAcroForm.AddField(FormFieldTypeEnu.ChoiceCombo, Redline.Core.TempPage) as AcroFormFieldChoiceComboBox;
            // With no dropdown in the document, the preview keeps the default name from AddField.
            if (lGroupName != null)
            {
               lAcroFormChoice.NameFull = lGroupName;
               lAcroFormChoice.NamePartial = lGroupName;
            }

            AnnotationWidget lWidget = lAcroFormChoice.Widget;

            Redline.Core.TempAnnotation = lWidget;
            lWidget.Rebuild();

            tempFieldNameUsed = false;
         }
      }

      public bool ShowTempAnnotationInProperties { get { return true; } }
   }
}
