using System.Windows.Forms;
using Mirilix.Framework.Redline.Core;
using Mirilix.Framework.Redline.Inputs;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.Input.Edit;
using System.Drawing;

namespace Mirilix.Windows.View.Input.Add
{
    /// <summary>
    /// This mode is for displaying the AcroForm Field
    /// </summary>
    public class AddAcroformButton : AddField, IAddAnnotation
    {
        /// <summary>
        /// Default width of Widget on the page
        /// </summary>
        public const int DefaultWidth = 125;

        /// <summary>
        /// Default height of Widget on the page
        /// </summary>
        public const int DefaultHeight = 35;

        /// <summary>
        /// True once the name built by BuildTempAnnotation has been given to a placed field. Each
        /// later placement then keeps the default name from AddField, and BuildTempAnnotation sets
        /// this back to false.
        /// </summary>
        public bool tempFieldNameUsed;

        public AddAcroformButton(string pKey)
            : base(pKey)
        {
            // A dragged rectangle and a single click both end in Add.
            OnSelectRectangle += Add;
        }

        #region Mouse

        public override bool SingleClick(MouseEventArgs e)
        {
            var canvas = ActiveDocumentCanvas;
            var docCxt = canvas.DocumentContext;
            if (docCxt == null)
                return false;

            var pos = new PointF(e.X, e.Y);
            // Snaps the click point before sizing, so the button's top-left corner lands on the
            // snap point.
            pos = UnitsManager.GetSnapPointScreen(canvas, pos, SupportSnapToContent, SupportSnapToMarkup, false); // Snap to content and markup points

            // Default size in screen pixels at the current zoom. For example, at scale 2 this
            // gives 250 by 70 before converting to PDF units.
            var rect = new RectangleF(pos.X, pos.Y, (float)DefaultWidth * docCxt.Scale, (float)DefaultHeight * docCxt.Scale);
            Add(rect, false);
            return true;
        }

        public override void OnBeforeInterractionModeSwitch(AInteraction pNewMode)
        {
            // Save our mode before switching
            base.OnBeforeInterractionModeSwitch(pNewMode);

            // Check if is an EditField
            if (pNewMode is EditAcroformField)
            {
                var edit = pNewMode as EditAcroformField;
                // Lets the edit mode return to this add mode when editing ends.
                edit.SetPreviousAddMode(Key);
            }
        }

        #endregion Mouse

        /// <summary>
        /// Build the annotation added from the Mouse to the Acroform.
        /// Either from extracting the temp annotation if built, or creating a whole new annotation.
        /// </summary>
        private void Add(RectangleF rect, bool fromKeyboard)
        {
            var canvas = ActiveDocumentCanvas;
            var docCxt = canvas.DocumentContext;
            if (docCxt == null)
                return;

            var page = docCxt.ActivePage;
            var widgetRectangle = canvas.ScreenToPDF(rect);

            AcroFormFieldButton newField = null;

            // Batches every change below into one undo step. End runs in finally so the batch is
            // always closed, even if adding throws.
            BatchAnnotationManager.Begin(docCxt.Document, Resources.StrAddButton, docCxt.GetPagePosition());
            try
            {
                // Add the button
                var form = docCxt.Document.DocCatalog.CreateAcroForm();
                newField = form.AddField(FormFieldTypeEnu.Button, page) as AcroFormFieldButtonPushbutton;
                var newWidget = newField.Widget;

                int nRedName = 0;

                newWidget.Edit();
                // Sets the rectangle before the temp data is copied. SetData may overwrite it, so
                // it is set again afterwards.
                newWidget.RectangleF = widgetRectangle;

                // temp ann is only valid here
                if (TempAnnotation is AnnotationWidget)
                {
                    var tempWidget = TempAnnotation as AnnotationWidget;
                    // Rebuilds the preview widget so GetData reflects its current state before it
                    // is copied.
                    tempWidget.Rebuild();

                    newWidget.SetData(tempWidget.GetData(false), false);
                    newWidget.RectangleF = widgetRectangle;
                    // Matches the page rotation so the button appears upright on a rotated page.
                    newWidget.Orientation = page.Rotate;

                    var tempField = tempWidget.FormField as AcroFormFieldButtonPushbutton;

                    // temp name not used or last used, use it.
                    if (!tempFieldNameUsed)
                    {

                        newField.NameFull = tempField.NameFull;
                        newField.NamePartial = tempField.NamePartial;

                        this.tempFieldNameUsed = true;
                    }

                    newField.NameAlternate = tempField.NameAlternate;
                    newField.Flags = tempField.Flags;

                    // Move the Field to the proper group
                    newField.Rebuild();
                    newWidget.Rebuild();
                    // Must run after both rebuilds, so the field is grouped by its final full
                    // name.
                    newField.MoveFieldToGroup(form, newField.NameFull, out nRedName);

                    // Deletes the preview field from the temp document once its data has been
                    // copied, leaving the temp annotation unusable until it is rebuilt.
                    var tempForm = TempDocument.DocCatalog.AcroForm;
                    if (tempForm != null)
                        tempForm.DeleteField(tempField);
                }
                else
                    newWidget.Rebuild();

                // In sticky mode no placed widget is selected, so the tool stays ready to add
                // another.
                if (!InputManager.StickyInterractionMode)
                    docCxt.ActiveAnnotation = newWidget;
            }
            finally
            {
                BatchAnnotationManager.End(docCxt.Document);
            }

            DoViewRefresh(page.Document);
        }

        #region ISnapToMarkupArea Members

        /// <summary>
        /// Gets a value indicating whether snapping for markups will work in this Mode.
        /// </summary>
        public override bool SnapToMarkupOverride
        {
            get { return PreferenceKeg.SnapToForm; }
        }

        /// <summary>
        /// Gets a bit mask that represents which snap points will be checked for. All
        /// valid bit masks can be found through <see cref="ISnapable"/>.
        /// Default to <see cref="SnapData.SnapTypeEnum.Rect"/>.
        /// </summary>
        public override SnapData.SnapTypeEnum SnapToMarkupType
        {
            get { return SnapData.SnapTypeEnum.Rect; }
        }

        #endregion ISnapToMarkupArea Members

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Missing security flags are treated as not allowed.
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanAddFormFields;
        }

        #region Help Methods

        protected override string AddMode
        {
            get { return "AddAcroformButton"; }
        }

        protected override string EditMode
        {
            get { return "EditAcroformField"; }
        }

        public override string FriendCategory
        {
            get { return "AddAcroformField"; }
        }

        protected override bool AllowSelect(Annotation pAnn)
        {
            return AllowEditMode(pAnn);
        }

        protected override bool AllowEditMode(Annotation pAnn)
        {
            return (pAnn is AnnotationWidget && (pAnn as AnnotationWidget).FormField != null && (pAnn as AnnotationWidget).FormField.AllowEditing);
        }

        protected override bool ValidateFieldType(Annotation pAnnotation)
        {
            var widget = pAnnotation as AnnotationWidget;
            return widget != null && widget.FormField != null;
        }

        public override string Message
        {
            get { return Resources.StrAddButtonMsg; }
        }

        public void BuildTempAnnotation()
        {
            // Builds the preview only once. Existing temp annotations are kept.
            if (!(TempAnnotation is AnnotationWidget))
            {
                var canvas = ActiveDocumentCanvas;
                var docCxt = canvas.DocumentContext;
                if (docCxt == null)
                    return;

                // get name
                string strName = null;

                var acroForm = docCxt.Document.DocCatalog.AcroForm;
                if (acroForm != null && acroForm.Fields != null)
                {
                    foreach (var f in acroForm.Fields)
                    {
                        var fld = f as AcroFormFieldButtonPushbutton;
                        if (fld != null)
                        {
                            // Asks for a generated name only when the form already has a
                            // pushbutton. Otherwise the field keeps the default name from
                            // AddField.
                            strName = acroForm.GenerateName(f, Resources.StrAcroformButtonName, 1);
                            break;
                        }
                    }
                }

                var tempForm = TempDocument.DocCatalog.CreateAcroForm();

                // Clears earlier temp fields so the preview document only ever holds this one.
                if (tempForm.Fields != null)
                    tempForm.Fields.Clear();

                // Add the button
                var tempField = tempForm.AddField(FormFieldTypeEnu.Button, TempPage) as AcroFormFieldButtonPushbutton;

                // set name
                if (strName != null)
                {
                    tempField.NameFull = strName;
                    tempField.NamePartial = strName;
                }

                // Get the widget
                var newWidget = tempField.Widget;
                // Set before Rebuild so the preview exists even if rebuilding changes it.
                base.TempAnnotation = newWidget;

                // set data for the widget that we don't want to lose on our annotation dupe
                newWidget.Rebuild();

                // reset temp var
                tempFieldNameUsed = false;
            }
        }

        #endregion Help Methods
    }
}
