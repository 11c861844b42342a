/*
 * Lets the user place a push-button form field on the active page, either by dragging a rectangle
 * (the OnSelectRectangle event) or with a single click that creates a rectangle of the default
 * size. Both paths end in AddAcroformButton_OnSelectRectangle. It converts the rectangle to PDF
 * space and adds the field to the document's form inside a batch. When a preview widget exists in
 * the temporary document, it also copies that widget's data, names and flags onto the new field
 * and then deletes the preview field. BuildTempAnnotation builds that preview and resets
 * tempFieldNameUsed, so the preview's names are copied only on the first placement after each
 * rebuild.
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
   public class AddAcroformButton : AAddAcroFormField, IAddAnnotation
   {
      /// <summary>
      /// Subscribing here sends drag-selected rectangles through the same handler that SingleClick
      /// calls directly.
      /// </summary>
      public AddAcroformButton(InputManager pInputManager, string pKey) : base(pInputManager, pKey)
      {
         OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddAcroformButton_OnSelectRectangle);
      }

      #region Overrides of AInteraction

      /// <summary>
      /// Returns false without placing anything when the canvas has no document context, and true
      /// after a field has been placed.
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

         const int lWidth = AddAcroformButton.DefaultWidth;
         const int lHeight = AddAcroformButton.DefaultHeight;

         // The rectangle starts at the snapped point and its size is the default scaled by the
         // view, so at Scale 1.5 it is 187.5 by 52.5 screen units before the handler converts it
         // to PDF space.
         BBRectangleF lRect = new BBRectangleF(lPoint.X, lPoint.Y, lWidth * lContext.Scale, lHeight * lContext.Scale);

         // pRightToLeft is passed as false, and the handler never reads it.
         AddAcroformButton_OnSelectRectangle(lRect, false);

         return true;
      }

      #endregion

      private void AddAcroformButton_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
      {
         DocumentCanvas lCanvas = ActiveDocumentCanvas;
         DocumentContext lContext = lCanvas.DocumentContext;
         if (lContext == null)
         {
            return;
         }

         Page lPage = lContext.ActivePage;
         // Converting to PDF space makes the stored field rectangle independent of the current
         // zoom.
         BBRectangleF lRectangle = lCanvas.ScreenToPDF(pRectangle);

         AnnotationWidget lWidget = null;
         AcroFormFieldButtonPushbutton lAcroFormButton = null;
         // End is called in the finally block, so the batch is closed even if a step inside it
         // throws.
         Redline.Core.BatchAnnotationManager.Begin(lContext.Document, Resources.StrAddButton, lContext.GetPagePosition());
         try
         {
            AcroForm lAcroForm = lContext.Document.DocCatalog.CreateAcroForm();
            lAcroFormButton = lAcroForm.AddField(FormFieldTypeEnu.Button, lPage) as AcroFormFieldButtonPushbutton;
            lWidget = lAcroFormButton.Widget;
            int lGroupIndex = 0;
            lWidget.Edit();
            lWidget.RectangleF = lRectangle;

            if (Redline.Core.TempAnnotation is AnnotationWidget)
            {
               AnnotationWidget lTempWidget = (AnnotationWidget)Redline.Core.TempAnnotation;
               lTempWidget.Rebuild();

               lWidget.SetData(lTempWidget.GetData(), false);
               // The rectangle is assigned again after SetData, so the placed widget keeps the
               // drawn rectangle rather than whatever the copied data holds.
               lWidget.RectangleF = lRectangle;
               lWidget.Orientation = lPage.Rotate;

               AcroFormFieldButtonPushbutton lTempButton = lTempWidget.FormField as AcroFormFieldButtonPushbutton;
               // The preview's full and partial names are taken only once per preview. Later
               // placements in sticky mode keep the name AddField gave them and copy only
               // NameAlternate and Flags.
               if (!tempFieldNameUsed)
               {
                  lAcroFormButton.NameFull = lTempButton.NameFull;
                  lAcroFormButton.NamePartial = lTempButton.NamePartial;
                  tempFieldNameUsed = true;
               }
               lAcroFormButton.NameAlternate = lTempButton.NameAlternate;
               lAcroFormButton.Flags = lTempButton.Flags;
               lAcroFormButton.Rebuild();

               lWidget.Rebuild();

               // Groups the new field with other fields that share its NameFull.
               lAcroFormButton.MoveFieldToGroup(lAcroForm, lAcroFormButton.NameFull, out lGroupIndex);

               AcroForm lTempAcroForm = Redline.Core.TempDocument.DocCatalog.AcroForm;
               if (lTempAcroForm != null)
               {
                  // Removes the preview field from the temporary form once its settings have been
                  // copied.
                  lTempAcroForm.DeleteField(lTempButton);
               }
            }
            else
            {
               lWidget.Rebuild();
            }
         }
         finally
         {
            Redline.Core.BatchAnnotationManager.End(lContext.Document);
         }

         // This runs after the batch has closed, so the new widget becomes the active annotation.
         // The tool is then popped unless sticky mode keeps it active for more placements.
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
            return Resources.StrAddButtonMsg;
         }
      }

      /// <summary>
      /// These sizes are in unscaled units, and SingleClick multiplies them by the context Scale.
      /// </summary>
      public const int DefaultWidth = 125;
      public const int DefaultHeight = 35;

      /// <summary>
      /// Reset to false by BuildTempAnnotation and set to true by the first placement that copies
      /// the preview's names.
      /// </summary>
      public bool tempFieldNameUsed = false;

      public void BuildTempAnnotation()
      {
         // Does the work only when CheckCleanTempAnnotation for AnnotationWidget returns true.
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
                  // Only the first pushbutton found is used. GenerateName gets that field, the
                  // localized button base name and 1, and its result names the preview.
                  foreach (AcroFormField lField in lAcroForm.Fields)
                  {
                     if (lField is AcroFormFieldButtonPushbutton)
                     {
                        lGroupName = lAcroForm.GenerateName(lField, Resources.StrAcroformButtonName, 1);
                        break;
                     }
                  }
               }
            }

            AcroForm lTempAcroForm = Redline.Core.TempDocument.DocCatalog.CreateAcroForm();
            if (lTempAcroForm.Fields != null)
            {
               // Clearing the temporary form leaves the new preview as its only field.
               lTempAcroForm.Fields.Clear();
            }
            AcroFormFieldButtonPushbutton lAcroFormButton = lTempAcroForm.AddField(FormFieldTypeEnu.Button, Redline.Core.TempPage) as AcroFormFieldButtonPushbutton;
            // With no pushbutton in the document, the preview keeps the default name from
            // AddField.
            if (lGroupName != null)
            {
               lAcroFormButton.NameFull = lGroupName;
               lAcroFormButton.NamePartial = lGroupName;
            }

            AnnotationWidget lWidget = lAcroFormButton.Widget;

            Redline.Core.TempAnnotation = lWidget;
            lWidget.Rebuild();

            tempFieldNameUsed = false;
         }
      }

      public bool ShowTempAnnotationInProperties { get { return true; } }
   }
}
