/*
 * Exposes one AcroForm field to the embedded JavaScript engine as a script object of class
 * "Field". BuildMethods and BuildProperties register callbacks, and which ones are registered
 * depends on the runtime type of the wrapped field (choice, check box, signature, pushbutton,
 * text). Each callback reads raw engine values, checks argument count and type, reports failures
 * through JSObject.ThrowError, and writes its result into rval or vp. Writes go through recursive
 * helpers that walk the field and its Kids and wrap each change in Edit and Rebuild, while
 * ProcessGetWidget and ProcessGetField choose the single widget or field that getters read. Reload
 * rebinds the wrapper to a new AcroForm through the cross-reference pointer captured at
 * construction.
 */
using Mirilix.JavaScript.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using Mirilix.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Actions;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type0;
using DradeZa.Util;
using DradeZa.Fonts.RichText;
using DradeZa.Dependencies;

namespace DradeZa.JavaScript
{
   #region JSField

   /// <summary>
   /// Script-side wrapper around one AcroFormField. Most setters check the owning document's
   /// CanFillFormFields flag before changing anything, and some also require a privileged
   /// JavaScript context. A few are not gated: DefaultIsChecked, SetFocus, and SetHidden, which
   /// still changes the hidden flag when filling is not allowed.
   /// </summary>
   public class JSField : JSObject
   {
      #region Static Members

      /// <summary>
      /// Shared by every instance. While true, setFocus only records its field in DELAY_FOCUS_FIELD
      /// and does not ask the viewer to move focus. This class never resets it.
      /// </summary>
      public static bool DELAY_FOCUS = false;
      /// <summary>
      /// Set by SetFocus while DELAY_FOCUS is true. A later setFocus call overwrites it. This class
      /// never reads or clears it.
      /// </summary>
      public static AcroFormField DELAY_FOCUS_FIELD = null;

      #endregion // Static Members

      #region Members

      /// <summary>
      /// Owning document wrapper. It supplies the security flags, the PDF document, the field
      /// registry used by GetArray and Close, and the icon registry used by the button icon
      /// methods.
      /// </summary>
      private JSDoc m_oJSDoc;
      /// <summary>
      /// The wrapped field. Reload replaces it, and every callback reads it at call time, so after
      /// a reload the callbacks act on the newly looked-up field.
      /// </summary>
      private AcroFormField m_oField;
      /// <summary>
      /// Taken from the field's dictionary in the constructor so that Reload can find the same
      /// field again after the AcroForm is rebuilt.
      /// </summary>
      private PDFXRefPtr m_oXRefPtr;
      /// <summary>
      /// Name this wrapper was created under. Close uses it to remove the wrapper from the JSDoc
      /// registry.
      /// </summary>
      private string m_sName;
      /// <summary>
      /// Cached icon wrapper for the normal appearance. ButtonGetIcon fills it on first use,
      /// ButtonSetIcon overwrites it, and a successful ButtonImportIcon clears it. The same applies
      /// to the down and rollover fields below.
      /// </summary>
      private JSIcon m_oIconNormal;
      private JSIcon m_oIconDown;
      private JSIcon m_oIconRollover;

      #endregion // Members

      #region Delegates

      /// <summary>
      /// Callback for ProcessUpdateField. The value is boxed as object, so each handler must cast
      /// it back to exactly the type its caller boxed, or the cast throws.
      /// </summary>
      private delegate void UpdateFormFieldHandler(AcroFormField pField, object pValue);
      /// <summary>
      /// Callback for ProcessUpdateWidget and ProcessTraverseWidget. It receives the same boxed
      /// value for every widget in the walk.
      /// </summary>
      private delegate void UpdateWidgetHanlder(AnnotationWidget pWidget, object pValue);

      #endregion // Delegates

      #region Constructors

      /// <summary>
      /// pField must be non-null and have a Dict, because its cross-reference pointer is read here.
      /// The icon caches start empty and are filled lazily by buttonGetIcon.
      /// </summary>
      public JSField(JSDoc pJSDoc, AcroFormField pField, string pName)
      {
         this.m_oJSDoc = pJSDoc;
         this.m_oField = pField;
         this.m_oXRefPtr = pField.Dict.PDFXRefPtr;
         this.m_sName = pName;
         this.m_oIconNormal = null;
         this.m_oIconDown = null;
         this.m_oIconRollover = null;

      }

      #endregion // Constructors

      #region Override

      /// <summary>
      /// Script-visible class name reported to the JSObject base.
      /// </summary>
      protected override string ClassName { get { return "Field"; } }

      #endregion // Override

      #region Internal Functions

      /// <summary>
      /// Looks the field up in the new form by the stored cross-reference pointer. It returns false
      /// when the new form has no such field, and in that case m_oField is left null.
      /// </summary>
      internal bool Reload(AcroForm pNewAcroForm)
      {
         m_oField = pNewAcroForm.Lookup(m_oXRefPtr);
         return m_oField != null;
      }

      /// <summary>
      /// Drops this wrapper from the JSDoc field registry under its construction-time name before
      /// the base class closes the script object.
      /// </summary>
      public override void Close()
      {
         m_oJSDoc.DropField(m_sName);
         base.Close();
      }

      public AcroFormField AcroFormField
      {
         get
         {
            return this.m_oField;
         }
      }

      /// <summary>
      /// Recursive write walk. The Trigger test is made at every level, so a field whose trigger
      /// ignores field updates is skipped together with all its descendants. Each widget found gets
      /// Edit, then the handler, then Rebuild. For example, a parent with no widget and two widget
      /// kids runs the handler twice, once per kid.
      /// </summary>
      private void ProcessUpdateWidget(AcroFormField pField, UpdateWidgetHanlder pHandler, object pValue)
      {
         if (pField.Trigger == null || !pField.Trigger.IsIgnoringFieldUpdates)
         {
            AnnotationWidget oWidget = pField.Widget;
            if (oWidget != null)
            {
               oWidget.Edit();
               pHandler(oWidget, pValue);
               oWidget.Rebuild();
            }
            if (pField.Kids != null)
            {
               foreach (AcroFormField oChildField in pField.Kids)
               {
                  ProcessUpdateWidget(oChildField, pHandler, pValue);
               }
            }
         }
      }

      /// <summary>
      /// Same depth-first walk as ProcessUpdateWidget, but with no Edit/Rebuild bracket and no
      /// Trigger test, so the handler only changes the widget objects in memory. SetHidden uses it
      /// when form filling is not permitted.
      /// </summary>
      private void ProcessTraverseWidget(AcroFormField pField, UpdateWidgetHanlder pHandler, object pValue)
      {
         AnnotationWidget oWidget = pField.Widget;
         if (oWidget != null)
         {
            pHandler(oWidget, pValue);
         }
         if (pField.Kids != null)
         {
            foreach (AcroFormField oChildField in pField.Kids)
            {
               ProcessTraverseWidget(oChildField, pHandler, pValue);
            }
         }
      }

      /// <summary>
      /// Applies the handler to the field itself and then to every descendant field, each wrapped
      /// in Edit and Rebuild. There is no Trigger test, so parents and kids are all changed.
      /// </summary>
      private void ProcessUpdateField(AcroFormField pField, UpdateFormFieldHandler pHandler, object pValue)
      {
         pField.Edit();
         pHandler(pField, pValue);
         pField.Rebuild();
         if (pField.Kids != null)
         {
            foreach (AcroFormField oChildField in pField.Kids)
            {
               ProcessUpdateField(oChildField, pHandler, pValue);
            }
         }
      }

      /// <summary>
      /// Depth-first search in which a kid's widget takes precedence over the field's own. Kids are
      /// tried in order, and the first subtree that yields a widget wins; only then does the
      /// field's own Widget serve as fallback. It returns null when no widget exists anywhere in
      /// the tree.
      /// </summary>
      private AnnotationWidget ProcessGetWidget(AcroFormField pField)
      {
         if (pField.Kids != null && pField.Kids.Count > 0)
         {
            for (int i = 0; i < pField.Kids.Count; ++i)
            {
               AcroFormField oChildField = pField.Kids[i];
               AnnotationWidget oChildWidget = ProcessGetWidget(oChildField);
               if (oChildWidget != null)
               {
                  return oChildWidget;
               }
            }
         }
         return pField.Widget;
      }

      /// <summary>
      /// Unwraps one level only: a field with exactly one kid whose partial name is empty is
      /// treated as that kid. For example, field "total" with a single unnamed widget-kid yields
      /// the kid, while a field with two kids, or with one named kid, yields itself.
      /// </summary>
      private AcroFormField ProcessGetField(AcroFormField pField)
      {
         if (pField.Kids != null && pField.Kids.Count == 1)
         {
            AcroFormField oChild = pField.Kids[0];
            if (string.IsNullOrEmpty(oChild.NamePartial))
            {
               return oChild;
            }
         }
         return pField;
      }


      #endregion // Internal Functions

      #region Build Methods overrides

      /// <summary>
      /// Methods common to all fields are registered first, then the type-specific ones, then
      /// setFocus and setAction. BuildMethodsFinalizer must run last, after every BuildMethod call.
      /// </summary>
      protected override bool BuildMethods()
      {
         BuildMethod(ButtonGetCaption, "buttonGetCaption", 0);
         BuildMethod(ButtonSetCaption, "buttonSetCaption", 1);
         BuildMethod(ButtonGetIcon, "buttonGetIcon", 0);
         BuildMethod(ButtonSetIcon, "buttonSetIcon", 1);
         BuildMethod(ButtonImportIcon, "buttonImportIcon", 0);
         BuildMethod(BrowseForFileToSubmit, "browseForFileToSubmit", 0);
         BuildMethod(GetArray, "getArray", 0);

         if (m_oField is AcroFormFieldChoice)
         {
            BuildMethod(ClearItems, "clearItems", 0);
            BuildMethod(GetItemAt, "getItemAt", 1);
            BuildMethod(InsertItemAt, "insertItemAt", 1);
            BuildMethod(SetItems, "setItems", 1);
         }
         // Registered for every field type. DeleteItemAt itself answers with GeneralError when the
         // field does not resolve to a choice field.
         BuildMethod(DeleteItemAt, "deleteItemAt", 0);

         // Radio buttons are AcroFormFieldButtonCheckBox instances as well (GetType tells them
         // apart by the Radio flag), so they receive these four methods too.
         if (m_oField is AcroFormFieldButtonCheckBox)
         {
            BuildMethod(CheckThisBox, "checkThisBox", 1);
            BuildMethod(DefaultIsChecked, "defaultIsChecked", 1);
            BuildMethod(IsBoxChecked, "isBoxChecked", 1);
            BuildMethod(IsDefaultChecked, "isDefaultChecked", 1);
         }
         if (m_oField is AcroFormFieldSignature)
         {
            BuildMethod(GetLock, "getLock", 0);
            BuildMethod(SetLock, "setLock", 1);
         }

         BuildMethod(SetFocus, "setFocus", 0);
         BuildMethod(SetAction, "setAction", 2);

         BuildMethodsFinalizer();
         return true;
      }

      #endregion // Build Methods overrides

      #region Methods

    	/// <summary>
    	/// The optional face index selects the caption: 0 normal, 1 down, 2 rollover. Any other
    	/// integer, like a face with no caption, yields an empty string rather than an error.
    	/// </summary>
    	public bool ButtonGetCaption(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc > 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

			int n = 0;
			if (argc == 1)
			{
				IntPtr dv = argv[0];
				if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				n = JavaScriptEngine.JSVAL_TO_INT(dv);
			}
			// Reads from the first widget found by ProcessGetWidget, so with several widgets only
			// that one's caption is reported.
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			if (oWidget == null)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);

			string sCaption = null;
			switch (n)
			{
				case 0: sCaption = oWidget.CaptionNormal; break;
				case 1: sCaption = oWidget.CaptionDown; break;
				case 2: sCaption = oWidget.CaptionRollover; break;
			}
			if (sCaption == null) sCaption = "";
			JavaScriptEngine.SetStringRVal(cx, sCaption, ref rval);
			return true;
		}

      /// <summary>
      /// Needs the caption as a string and takes an optional integer face index (default 0). The
      /// caption is written to every widget in the field tree.
      /// </summary>
      public bool ButtonSetCaption(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
         if (argc > 2) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         IntPtr dv = argv[0];
         if (!JavaScriptEngine.JSVAL_IS_STRING(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, dv);
         string sCaption = JavaScriptEngine.JS_GetStringBytes(cx, sval);

         int n = 0;
         if (argc == 2)
         {
            dv = argv[1];
            if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            n = JavaScriptEngine.JSVAL_TO_INT(dv);
         }
         // Both values travel in one object array because the widget handler takes a single value.
         // ProcessButtonSetCaption unpacks them in this order.
         object[] args = new object[] { sCaption, n };

         ProcessUpdateWidget(m_oField, ProcessButtonSetCaption, args);

         return true;
      }

      /// <summary>
      /// Runs once per widget. A face index outside 0..2 changes nothing, but the surrounding Edit
      /// and Rebuild in ProcessUpdateWidget still run.
      /// </summary>
      private void ProcessButtonSetCaption(AnnotationWidget pWidget, object pValue)
      {
         object[] args = (object[])pValue;
         string sCaption = (string)args[0];
         switch ((int)args[1])
         {
            case 0: pWidget.CaptionNormal = sCaption; break;
            case 1: pWidget.CaptionDown = sCaption; break;
            case 2: pWidget.CaptionRollover = sCaption; break;
         }
      }

      /// <summary>
      /// Returns the icon for face 0, 1 or 2, or null when the widget has no icon for that face or
      /// the index is out of range. The first call per face wraps the widget's FormObject in a new
      /// JSIcon, creates its script object and registers it with the document. Later calls return
      /// the cached wrapper's Pointer, so scripts get the same object each time.
      /// </summary>
      public bool ButtonGetIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (argc > 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         int n = 0;
         if (argc == 1)
         {
            IntPtr dv = argv[0];
            if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            n = JavaScriptEngine.JSVAL_TO_INT(dv);
         }

         // The icon is read from the first widget only, but the cache lives on this JSField, so
         // one cached icon serves the whole field.
         AnnotationWidget oWidget = ProcessGetWidget(m_oField);
         if (oWidget == null)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);

         IntPtr vObj = IntPtr.Zero;
         switch (n)
         {
            case 0:
               if (m_oIconNormal != null)
               {
                  vObj = m_oIconNormal.Pointer;
               }
               else
               {
                  FormObject oFormObject = oWidget.IconNormal;
                  if (oFormObject != null)
                  {
                     m_oIconNormal = new JSIcon(m_oJSDoc, oFormObject, null);
                     vObj = m_oIconNormal.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                     m_oJSDoc.StoreFieldIcon(vObj, m_oIconNormal);
                  }
               }
               break;
            case 1:
               if (m_oIconDown != null)
               {
                  vObj = m_oIconDown.Pointer;
               }
               else
               {
                  FormObject oFormObject = oWidget.IconDown;
                  if (oFormObject != null)
                  {
                     m_oIconDown = new JSIcon(m_oJSDoc, oFormObject, null);
                     vObj = m_oIconDown.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                     m_oJSDoc.StoreFieldIcon(vObj, m_oIconDown);
                  }
               }
               break;
            case 2:
               if (m_oIconRollover != null)
               {
                  vObj = m_oIconRollover.Pointer;
               }
               else
               {
                  FormObject oFormObject = oWidget.IconRollover;
                  if (oFormObject != null)
                  {
                     m_oIconRollover = new JSIcon(m_oJSDoc, oFormObject, null);
                     vObj = m_oIconRollover.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
                     m_oJSDoc.StoreFieldIcon(vObj, m_oIconRollover);
                  }
               }
               break;
         }

         if (vObj == IntPtr.Zero)
         {
            JavaScriptEngine.SetNullRVal(cx, ref rval);
         }
         else
         {
            JavaScriptEngine.SetObjectRVal(cx, vObj, ref rval);
         }

         return true;
      }

      /// <summary>
      /// The first argument must be a script object that the document's icon registry maps back to
      /// a JSIcon; any other object gives ReferenceError. The optional second argument selects the
      /// face, and the icon is then applied to every widget in the tree.
      /// </summary>
      public bool ButtonSetIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
         if (argc > 2) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         IntPtr dv = argv[0];
         if (!JavaScriptEngine.JSVAL_IS_OBJECT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         IntPtr obj2 = IntPtr.Zero;
         IJSValue jsDv = JavaScriptEngine.CreateJSValue(dv);
         if (!JavaScriptEngine.JS_ValueToObject(cx, jsDv, ref obj2)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         JSIcon oIcon = m_oJSDoc.GetIcon(obj2);
         if (oIcon == null) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);

         int n = 0;
         if (argc == 2)
         {
            dv = argv[1];
            if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            n = JavaScriptEngine.JSVAL_TO_INT(dv);
         }

         // Registers the icon under its own script pointer, so it stays known to the document once
         // it is attached to this field.
         m_oJSDoc.StoreFieldIcon(oIcon.Pointer, oIcon); // Store created Icon
         object[] args = new object[] { oIcon, n };

         ProcessUpdateWidget(m_oField, ProcessButtonSetIcon, args);

         return true;
      }

      /// <summary>
      /// Besides setting the widget icon, it replaces the cached wrapper for the chosen face, so a
      /// following buttonGetIcon returns the icon just set.
      /// </summary>
      private void ProcessButtonSetIcon(AnnotationWidget pWidget, object pValue)
      {
         object[] args = (object[])pValue;
         JSIcon oIcon = (JSIcon)args[0];
         switch ((int)args[1])
         {
            case 0:
               m_oIconNormal = oIcon;
               pWidget.SetIcon(m_oIconNormal.FormObject, AnnotationWidget.AppearanceStreamEnu.Normal);
               break;
            case 1:
               m_oIconDown = oIcon;
               pWidget.SetIcon(m_oIconDown.FormObject, AnnotationWidget.AppearanceStreamEnu.Down);
               break;
            case 2:
               m_oIconRollover = oIcon;
               pWidget.SetIcon(m_oIconRollover.FormObject, AnnotationWidget.AppearanceStreamEnu.Rollover);
               break;
         }
      }

      /// <summary>
      /// Takes cPath and nPage by name or position. Without cPath the user picks a graphics file,
      /// and cancelling returns 1. Otherwise the result is 0 on success, -1 when the file could not
      /// be opened and -2 for a bad page. Only the widget chosen by ProcessGetWidget is changed,
      /// unlike the set methods, which walk all widgets.
      /// </summary>
      public bool ButtonImportIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
         if (argc > 2) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         Dictionary<string, IntPtr> oArgs = ProcessOptionalParameters(cx, argc, argv, new string[] { "cPath", "nPage" });
         string sPath = null;
         IntPtr dv;
         if (oArgs.TryGetValue("cPath", out dv))
         {
            // The privilege test applies only when an explicit path is supplied; choosing through
            // the file dialog does not need it.
            if (!m_oField.Document.JavaScriptContext.HasPrivileges()) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

            if (JavaScriptEngine.JSVAL_IS_STRING(dv))
            {
               IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, dv);
               sPath = JavaScriptEngine.JS_GetStringBytes(cx, sval);
            }
            else return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         }
         int nPage = 0;
         if (oArgs.TryGetValue("nPage", out dv))
         {
            if (JavaScriptEngine.JSVAL_IS_INT(dv)) nPage = JavaScriptEngine.JSVAL_TO_INT(dv);
            else return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         }

         AnnotationWidget.SetIconReturnEnu eReturnValue = AnnotationWidget.SetIconReturnEnu.Success;
         // The delegate writes the captured eReturnValue. It is called synchronously below, so the
         // switch after the call sees the result it stored. A null filename leaves the result at
         // Success.
         HandlerString oCallback = delegate(string pFilename)
         {
            if (pFilename != null)
            {
               AnnotationWidget oWidget = ProcessGetWidget(m_oField);
               oWidget.Edit();
               FormObject oIconForm;
               eReturnValue = AnnotationWidget.ImportIcon(m_oJSDoc.Document, pFilename, nPage, out oIconForm);
               if (eReturnValue == AnnotationWidget.SetIconReturnEnu.Success)
               {
                  // After a successful import all three cached icons are dropped and only the
                  // normal appearance gets the imported form. Down and rollover are cleared, so
                  // the next buttonGetIcon(0) wraps the new form.
                  m_oIconNormal = null;
                  m_oIconDown = null;
                  m_oIconRollover = null;
                  oWidget.SetIcon(oIconForm, AnnotationWidget.AppearanceStreamEnu.Normal);
                  oWidget.SetIcon(null, AnnotationWidget.AppearanceStreamEnu.Down);
                  oWidget.SetIcon(null, AnnotationWidget.AppearanceStreamEnu.Rollover);
               }
               // Rebuild runs whether or not the import succeeded, closing the Edit opened above.
               oWidget.Rebuild();
            }
         };
         // Dialog filtered to graphics files. A null or empty selection returns 1 and leaves the
         // widget untouched.
         if (sPath == null)
         {
            string sSelectedPath = m_oJSDoc.Document.Documents.DoSelectFile(Documents.SelectFileFilter.GraphicFiles);
            if (!string.IsNullOrEmpty(sSelectedPath)) sPath = sSelectedPath;
            else
            {
               JavaScriptEngine.SetIntRVal(cx, 1, ref rval);
               return true;
            }
         }
         oCallback(sPath);
         // Only these three outcomes set a result. Any other SetIconReturnEnu value leaves rval as
         // the engine passed it in.
         switch (eReturnValue)
         {
            case AnnotationWidget.SetIconReturnEnu.Success:
               rval = JavaScriptEngine.INT_TO_JSVAL(0);
               break;
            case AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile:
               rval = JavaScriptEngine.INT_TO_JSVAL(-1);
               break;
            case AnnotationWidget.SetIconReturnEnu.InvalidPage:
               rval = JavaScriptEngine.INT_TO_JSVAL(-2);
               break;
         }
         return true;
      }

      /// <summary>
      /// Takes a widget index and an optional boolean (default true). A radio button may not be
      /// unchecked, and trying it gives GeneralError. A field with no Kids list, or with an empty
      /// list and index 0, is set directly. Otherwise the index selects a kid: with 3 kids, index 1
      /// sets Kids[1] and index 3 gives RangeError.
      /// </summary>
      public bool CheckThisBox(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
         if (argc > 2) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         IntPtr dv = argv[0];
         if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         int n = JavaScriptEngine.JSVAL_TO_INT(dv);

         bool b = true;
         if (argc == 2)
         {
            dv = argv[1];
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            b = JavaScriptEngine.JSVAL_TO_BOOLEAN(dv);
         }

         // Cast with as. It relies on BuildMethods registering this method only for check-box
         // fields.
         AcroFormFieldButtonCheckBox oBox = m_oField as AcroFormFieldButtonCheckBox;
         if (oBox.Radio && !b) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);

         if (oBox.Kids == null || (oBox.Kids.Count == 0 && n == 0))
         {
            oBox.Checked = b;
            return true;
         }

         // Also reached when Kids is empty and the index is not 0. Count is then 0, so every such
         // index fails with RangeError.
         if (n < 0 || n >= oBox.Kids.Count) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);

         // The radio rule is checked again on the selected kid, because the kid's Radio flag is
         // what counts for it.
         oBox = oBox.Kids[n] as AcroFormFieldButtonCheckBox;

         if (oBox.Radio && !b) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
         oBox.Checked = b;

         return true;
      }

      /// <summary>
      /// Uses the same index rules as CheckThisBox but sets DefaultChecked. Unlike CheckThisBox, it
      /// does not reject false for radio buttons.
      /// </summary>
      public bool DefaultIsChecked(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
         if (argc > 2) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         IntPtr dv = argv[0];
         if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         int n = JavaScriptEngine.JSVAL_TO_INT(dv);

         bool b = true;
         if (argc == 2)
         {
            dv = argv[1];
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            b = JavaScriptEngine.JSVAL_TO_BOOLEAN(dv);
         }

         AcroFormFieldButtonCheckBox oBox = m_oField as AcroFormFieldButtonCheckBox;
         if (oBox.Kids == null || (oBox.Kids.Count == 0 && n == 0))
         {
            oBox.DefaultChecked = b;
            return true;
         }

         if (n < 0 || n >= oBox.Kids.Count) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);

         oBox = oBox.Kids[n] as AcroFormFieldButtonCheckBox;
         oBox.DefaultChecked = b;
         return true;
      }

      /// <summary>
      /// Accepts no arguments. It clears the options of the choice field that ProcessGetField
      /// resolves, which is the single unnamed kid when there is one.
      /// </summary>
      public bool ClearItems(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (argc != 0) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         AcroFormFieldChoice oChoice = ProcessGetField(m_oField) as AcroFormFieldChoice;

         oChoice.ClearOptions();
         return true;
      }

      /// <summary>
      /// Takes an optional index. When it is omitted, or passed explicitly as -1, the current
      /// SelectedIndex is used. For example, with 4 options and SelectedIndex 2, deleteItemAt()
      /// removes option 2. Any resulting index outside 0..Count-1 gives RangeError.
      /// </summary>
      public bool DeleteItemAt(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
         if (argc > 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         int n = -1;
         if (argc > 0)
         {
            IntPtr dv = argv[0];
            if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
            n = JavaScriptEngine.JSVAL_TO_INT(dv);
         }

         AcroFormFieldChoice oChoice = ProcessGetField(m_oField) as AcroFormFieldChoice;
         if (oChoice == null) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
         if (n == -1) n = oChoice.SelectedIndex;
         if (n >= 0 && n < oChoice.Options.Count)
         {
            oChoice.DeleteOption(n);
            return true;
         }
         return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
      }

      /// <summary>
      /// Works only on text fields with the FileSelect flag, and anything else gives GeneralError.
      /// The chosen path becomes the field value. Cancelling the dialog leaves the value unchanged
      /// and still returns true, without setting a result.
      /// </summary>
      public bool BrowseForFileToSubmit(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         AcroFormFieldText oField = m_oField as AcroFormFieldText;
         if (oField == null) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
         if (!oField.FileSelect) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);

         string sSelectedPath = m_oJSDoc.Document.Documents.DoSelectFile(Documents.SelectFileFilter.AllFiles);
         if (!string.IsNullOrEmpty(sSelectedPath))
         {
            // The path is committed as a mouse commit with a null third argument and a fixed
            // default style string, the same one SetValue uses for text fields.
            oField.SetValue(CommitKeyEnu.CommittedMouse, sSelectedPath, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
         }
         return true;
      }

      /// <summary>
      /// Returns one script Field object per terminal field under this field, in depth-first kid
      /// order. Each object is taken from the document registry by the field's full name. The array
      /// is made the result before it is filled, so the same array object receives the elements.
      /// </summary>
      public bool GetArray(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {

         List<AcroFormField> aFields = new List<AcroFormField>();
         BuildTerminalChildren(m_oField, aFields);

         IntPtr vObj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
         JavaScriptEngine.SetObjectRVal(cx, vObj, ref rval);

         for (int i = 0; i < aFields.Count; ++i)
         {

            AcroFormField oField = aFields[i];
            IntPtr vJSField = JavaScriptEngine.OBJECT_TO_JSVAL(m_oJSDoc.GetField(oField.NameFull));

            JavaScriptEngine.JS_SetElement(cx, vObj, i, ref vJSField);
         }

         return true;
      }

      /// <summary>
      /// A node with a null Kids list adds nothing. A node that is named, or has an empty Kids
      /// list, and has no named kid counts as terminal and is added without descending. Any other
      /// node is searched through its kids. For example, named "addr" with unnamed widget kids adds
      /// "addr"; named "addr" with kids "city" and "zip" adds those two, provided they qualify
      /// themselves.
      /// </summary>
      private void BuildTerminalChildren(AcroFormField pField, List<AcroFormField> pTerminalChildren)
      {
         if (pField.Kids != null)
         {
            // If field has a name and/or no kids it is a terminal field
            if (!string.IsNullOrEmpty(pField.NamePartial) || pField.Kids.Count == 0)
            {
               // Make sure all kids have no name. A field can have a name and non-terminal kids
               bool bContainsNamedKid = false;
               foreach (AcroFormField oKid in pField.Kids)
               {
                  if (!string.IsNullOrEmpty(oKid.NamePartial))
                  {
                     bContainsNamedKid = true;
                     break;
                  }
               }
               // Reached only when every kid is unnamed, so the kids are widgets of this field
               // rather than separate fields.
               if (!bContainsNamedKid)
               {
                  pTerminalChildren.Add(pField);
                  return;
               }
            }
            // Field is not terminal, so recurse over its kids
            foreach (AcroFormField oKid in pField.Kids)
            {
               BuildTerminalChildren(oKid, pTerminalChildren);
            }
         }
      }

    	/// <summary>
    	/// Takes an index and an optional flag (default true). True returns the option's export
    	/// Value, false its display Option, and null becomes an empty string. Items created by
    	/// setItems from plain strings have a null Value, so getItemAt(i) returns "" for them
    	/// unless false is passed.
    	/// </summary>
    	public bool GetItemAt(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			if (argc > 2) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

			IntPtr dv = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			int n = JavaScriptEngine.JSVAL_TO_INT(dv);

			bool b = true;
			if (argc == 2)
			{
				dv = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				b = JavaScriptEngine.JSVAL_TO_BOOLEAN(dv);
			}

			// Reads the options of the resolved field, so a parent with a single unnamed kid
			// reports the kid's list.
			AcroFormFieldChoice oChoice = ProcessGetField(m_oField) as AcroFormFieldChoice;
			List<AcroFormFieldChoice.ChoiceOptionItem> oOptions = oChoice.Options;
			if (n < 0 || n >= oOptions.Count) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);

			AcroFormFieldChoice.ChoiceOptionItem oOption = oOptions[n];
			string sResult;
			if (b)
			{
				sResult = oOption.Value;
			}
			else
			{
				sResult = oOption.Option;
			}
			if (sResult == null) sResult = "";

			JavaScriptEngine.SetStringRVal(cx, sResult, ref rval);

			return true;
		}

      /// <summary>
      /// Accepts no arguments. It returns null when no lock action is set; otherwise it builds a
      /// new JSLock from the action and field list on every call, so two calls give two distinct
      /// objects.
      /// </summary>
      public bool GetLock(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (argc != 0) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         AcroFormFieldSignature oField = m_oField as AcroFormFieldSignature;
         if (oField.LockAction == AcroFormFieldSignature.LockActionEnum.None)
         {
            JavaScriptEngine.SetNullRVal(cx, ref rval);
            return true;
         }

         JSLock oLock = new JSLock(oField.LockAction, oField.LockFields);
         IntPtr vobj = oLock.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);

         JavaScriptEngine.SetObjectRVal(cx, vobj, ref rval);

         return true;
      }

    	/// <summary>
    	/// Takes cName (required, MissingArgError if absent), cExport and nIdx. A missing or null
    	/// cExport stores a null export value. A missing nIdx means 0, so the item goes first; a
    	/// negative nIdx appends. For example, with 3 options nIdx -1 becomes 3. If AddOption
    	/// succeeds, the new item is also selected.
    	/// </summary>
    	public bool InsertItemAt(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			Dictionary<string, IntPtr> args = ProcessOptionalParameters(cx, argc, argv, new string[] { "cName", "cExport", "nIdx" });
			string cName = null;
			IntPtr dv;
			if (args.TryGetValue("cName", out dv))
			{
				IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, dv);
				cName = JavaScriptEngine.JS_GetStringBytes(cx, sval);
			}
			else
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);

			string cExport = null;
			if (args.TryGetValue("cExport", out dv))
			{
				if (!JavaScriptEngine.JSVAL_IS_NULL(dv))
				{
					IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, dv);
					cExport = JavaScriptEngine.JS_GetStringBytes(cx, sval);
				}
			}

			int nIdx = 0;
			if (args.TryGetValue("nIdx", out dv))
			{
				nIdx = JavaScriptEngine.JSVAL_TO_INT(dv);
			}

			AcroFormFieldChoice oChoice = ProcessGetField(m_oField) as AcroFormFieldChoice;
			if (nIdx < 0)
			{
				// Converts a negative index to the current option count, which appends the item at
				// the end.
				nIdx = oChoice.Options.Count;
			}

			if (oChoice.AddOption(cName, cExport, nIdx))
			{
				// The selection change is bracketed on the resolved field's own Widget only, not
				// on the other widgets of the tree.
				oChoice.Widget.Edit();
				oChoice.SelectedIndex = nIdx;
				oChoice.Widget.Rebuild();
			}

			return true;
		}

    	/// <summary>
    	/// Uses the same index rules as CheckThisBox (no Kids list, or an empty list with index 0,
    	/// reads the field itself) and returns the Checked state. It needs exactly one argument.
    	/// </summary>
    	public bool IsBoxChecked(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			if (argc > 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

			IntPtr dv = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			int n = JavaScriptEngine.JSVAL_TO_INT(dv);

			AcroFormFieldButtonCheckBox oBox = m_oField as AcroFormFieldButtonCheckBox;
			if (oBox.Kids == null || (oBox.Kids.Count == 0 && n == 0))
			{
				JavaScriptEngine.SetBoolRVal(cx, oBox.Checked, ref rval);
				return true;
			}
			if (n < 0 || n >= oBox.Kids.Count) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
			JavaScriptEngine.SetBoolRVal(cx, (oBox.Kids[n] as AcroFormFieldButtonCheckBox).Checked, ref rval);

			return true;
		}

    	/// <summary>
    	/// Same index rules as IsBoxChecked, returning DefaultChecked instead of Checked.
    	/// </summary>
    	public bool IsDefaultChecked(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			if (argc > 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

			IntPtr dv = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			int n = JavaScriptEngine.JSVAL_TO_INT(dv);

			AcroFormFieldButtonCheckBox oBox = m_oField as AcroFormFieldButtonCheckBox;
			if (oBox.Kids == null || (oBox.Kids.Count == 0 && n == 0))
			{
				JavaScriptEngine.SetBoolRVal(cx, oBox.DefaultChecked, ref rval);
				return true;
			}
			if (n < 0 || n >= oBox.Kids.Count) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);

			JavaScriptEngine.SetBoolRVal(cx, (oBox.Kids[n] as AcroFormFieldButtonCheckBox).DefaultChecked, ref rval);

			return true;
		}

      /// <summary>
      /// Arguments are ignored. In delayed mode it records m_oField itself; otherwise it asks the
      /// viewer to focus the field resolved by ProcessGetField. With a single unnamed kid these are
      /// two different objects.
      /// </summary>
      public bool SetFocus(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (DELAY_FOCUS)
         {
            DELAY_FOCUS_FIELD = m_oField;
         }
         else
         {
            m_oJSDoc.Document.Documents.DoFormFieldDoFocus(ProcessGetField(m_oField));
         }
         return true;
      }

      /// <summary>
      /// Takes one array. Each element is either a two-element array of display text and export
      /// value, or any other value converted to a string and used as display text with no export
      /// value. A non-object argument returns false without raising a script error. Elements that
      /// cannot be fetched are skipped, and an empty result gives TypeError, so setItems([]) fails.
      /// </summary>
      public bool SetItems(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
         if (argc > 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         IntPtr dv = argv[0];
         if (!JavaScriptEngine.JSVAL_IS_OBJECT(dv)) return false;
         IntPtr obj2 = JavaScriptEngine.JSVAL_TO_OBJECT(dv);

         if (JavaScriptEngine.JS_IsArrayObject(cx, obj2))
         {
            uint n = 0;
            if (JavaScriptEngine.JS_GetArrayLength(cx, obj2, ref n))
            {
               if (n >= 0)
               {
                  // Example: ["A", ["Beta","b"]] yields two items, display "A" with a null export
                  // value and display "Beta" with export "b". ChoiceOptionItem takes the export
                  // value first.
                  List<AcroFormFieldChoice.ChoiceOptionItem> aList = new List<AcroFormFieldChoice.ChoiceOptionItem>();
                  for (int i = 0; i < n; ++i)
                  {
                     IntPtr dv2 = IntPtr.Zero;
                     if (JavaScriptEngine.JS_GetElement(cx, obj2, i, ref dv2))
                     {
                        string option = null;
                        string value = null;
                        // Any object element takes this path, so a non-array object or an array
                        // whose length is not 2 gives TypeError rather than being turned into a
                        // string.
                        if (JavaScriptEngine.JSVAL_IS_OBJECT(dv2))
                        {
                           IntPtr obj3 = JavaScriptEngine.JSVAL_TO_OBJECT(dv2);
                           if (!JavaScriptEngine.JS_IsArrayObject(cx, obj3))
                              return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

                           uint nLen = 0;
                           if (!JavaScriptEngine.JS_GetArrayLength(cx, obj3, ref nLen))
                              return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

                           if (nLen != 2)
                              return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

                           IJSValue optionValue = JavaScriptEngine.JS_GetElement(cx, obj3, 0);
                           IJSValue valueValue = JavaScriptEngine.JS_GetElement(cx, obj3, 1);

                           if (optionValue == null || valueValue == null)
                              return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                           option = optionValue.ToString(cx);
                           value = valueValue.ToString(cx);
                        }
                        else
                        {
                           IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, dv2);
                           if (sval == IntPtr.Zero)
                              return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

                           option = JavaScriptEngine.JS_GetStringBytes(cx, sval);
                        }
                        AcroFormFieldChoice.ChoiceOptionItem oOption = new AcroFormFieldChoice.ChoiceOptionItem(value, option);
                        aList.Add(oOption);
                     }
                  }
                  // The new list replaces the options of m_oField itself, not of the field
                  // ProcessGetField would resolve.
                  if (aList.Count == 0) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                  (m_oField as AcroFormFieldChoice).SetOptions(aList);
                  return true;
               }
            }
         }
         return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
      }

      /// <summary>
      /// Needs a privileged context and form-fill permission, and refuses a field that already has
      /// a signature with GeneralError. That check runs before the argument checks. The argument
      /// must be an object with an "action" property and may have "fields". Any action other than
      /// All also requires fields. On success the field's lock is replaced and true is returned.
      /// </summary>
      public bool SetLock(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         if (!m_oField.Document.JavaScriptContext.HasPrivileges()) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         AcroFormFieldSignature oField = m_oField as AcroFormFieldSignature;
         if (oField.Signature != null)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);

         if (argc < 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
         if (argc > 1) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

         IntPtr dv = argv[0];
         if (!JavaScriptEngine.JSVAL_IS_OBJECT(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

         IntPtr vobj = JavaScriptEngine.JSVAL_TO_OBJECT(dv);
         IntPtr vval = IntPtr.Zero;

         // A missing "action" property comes back void and gives TypeError. Its value is then
         // parsed by JSLock.TryParseAction.
         JavaScriptEngine.JS_LookupUCProperty(cx, vobj, "action", ref vval);
         if (JavaScriptEngine.JSVAL_IS_VOID(vval))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

         AcroFormFieldSignature.LockActionEnum eAction;
         if (!JSLock.TryParseAction(cx, vval, out eAction))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

         vval = IntPtr.Zero;
         List<string> aFields = null;
         // "fields" is optional, so aFields stays null when it is absent. When it is present it
         // must parse, or TypeError follows.
         JavaScriptEngine.JS_LookupUCProperty(cx, vobj, "fields", ref vval);
         if (!JavaScriptEngine.JSVAL_IS_VOID(vval) && !JSLock.TryParseFields(cx, vval, out aFields))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

         if (eAction != AcroFormFieldSignature.LockActionEnum.All && aFields == null)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);

         oField.Edit();
         oField.LockAction = eAction;
         oField.LockFields = aFields;
         oField.Rebuild();

         JavaScriptEngine.SetBoolRVal(cx, true, ref rval);

         return true;
      }

    	/// <summary>
    	/// Takes a trigger name and a script source, both strings. The trigger is matched
    	/// case-insensitively through ToLower, so "MouseUp" and "mouseup" are the same. An
    	/// unrecognised trigger returns false without raising a script error.
    	/// </summary>
    	public bool SetAction(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			if (argc < 2) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			if (argc > 2) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);

			IntPtr dv = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_STRING(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			dv = JavaScriptEngine.JSVAL_TO_STRING(dv);
			string cTrigger = JavaScriptEngine.JS_GetStringBytes(cx, dv);

			dv = argv[1];
			if (!JavaScriptEngine.JSVAL_IS_STRING(dv)) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			dv = JavaScriptEngine.JSVAL_TO_STRING(dv);
			string cScript = JavaScriptEngine.JS_GetStringBytes(cx, dv);

			// Editing happens on the widget when the field has one and on the field otherwise. The
			// Rebuild below makes the same choice, so the pair stays matched.
			if (m_oField.Widget != null)
			{
				m_oField.Widget.Edit();
			}
			else
			{
				m_oField.Edit();
			}

			// A new JavaScript action object is created on each call and assigned to the property
			// for the chosen trigger.
			ActionJavaScript oAction = new ActionJavaScript(m_oField.Document);
			oAction.EditJavaScriptCode(cScript);

			switch (cTrigger.ToLower())
			{
				case "mouseup": m_oField.ActionFieldMouseUp = oAction; break;
				case "mousedown": m_oField.ActionFieldMouseDown = oAction; break;
				case "mouseenter": m_oField.ActionFieldMouseEnter = oAction; break;
				case "mouseexit": m_oField.ActionFieldMouseExit = oAction; break;
				case "onfocus": m_oField.ActionFieldOnFocus = oAction; break;
				case "onblur": m_oField.ActionFieldOnBlur = oAction; break;
				case "keystroke": m_oField.ActionFieldKeyStroke = oAction; break;
				case "validate": m_oField.ActionFieldValidate = oAction; break;
				case "calculate": m_oField.ActionFieldCalculate = oAction; break;
				case "format": m_oField.ActionFieldFormat = oAction; break;
				default: return false;
			}

			if (m_oField.Widget != null)
			{
				m_oField.Widget.Rebuild();
			}
			else
			{
				m_oField.Rebuild();
			}

			return true;
		}

      #endregion // Methods

      #region Property Build Methods overrides

      /// <summary>
      /// Properties for pushbuttons, text, choice, combo box, list box and check box fields are
      /// added only for matching runtime types, and the common set is added for every field.
      /// Entries with a null setter (numItems, doc, name, page, type, valueAsString) cannot be
      /// assigned from script. BuildPropertiesFinalizer must run after all registrations.
      /// </summary>
      protected override bool BuildProperties()
      {
         if (m_oField is AcroFormFieldButtonPushbutton)
         {
            BuildProperty(GetButtonAlignX, SetButtonAlignX, "buttonAlignX", 1);
            BuildProperty(GetButtonAlignY, SetButtonAlignY, "buttonAlignY", 1);
            BuildProperty(GetButtonFitBounds, SetButtonFitBounds, "buttonFitBounds", 1);
            BuildProperty(GetButtonPosition, SetButtonPosition, "buttonPosition", 1);
            BuildProperty(GetButtonScaleHow, SetButtonScaleHow, "buttonScaleHow", 1);
            BuildProperty(GetButtonScaleWhen, SetButtonScaleWhen, "buttonScaleWhen", 1);
            BuildProperty(GetHighlight, SetHighlight, "highlight", 1);
         }
         if (m_oField is AcroFormFieldText)
         {
            BuildProperty(GetAlignment, SetAlignment, "alignment", 1);
            BuildProperty(GetCharLimit, SetCharLimit, "charLimit", 1);
            BuildProperty(GetComb, SetComb, "comb", 1);
            BuildProperty(GetDefaultStyle, SetDefaultStyle, "defaultStyle", 1);
            BuildProperty(GetDoNotScroll, SetDoNotScroll, "doNotScroll", 1);
            BuildProperty(GetDoNotSpellCheck, SetDoNotSpellCheck, "doNotSpellCheck", 1);
            BuildProperty(GetFileSelect, SetFileSelect, "fileSelect", 1);
            BuildProperty(GetMultiline, SetMultiline, "multiline", 1);
            BuildProperty(GetPassword, SetPassword, "password", 1);
            BuildProperty(GetRichText, SetRichText, "richText", 1);
            BuildProperty(GetRichValue, SetRichValue, "richValue", 1);
         }
         // Combo and list boxes match this test and then also one of the two more specific blocks
         // below, so each receives the choice properties plus its own.
         if (m_oField is AcroFormFieldChoice)
         {
            BuildProperty(GetCommmitOnSelChange, SetCommitOnSelChange, "commitOnSelChange", 1);
            BuildProperty(GetCurrentValueIndices, SetCurrentValueIndices, "currentValueIndices", 1);
            BuildProperty(GetNumItems, null, "numItems", 3);
         }
         if (m_oField is AcroFormFieldChoiceComboBox)
         {
            BuildProperty(GetEditable, SetEditable, "editable", 1);
         }
         if (m_oField is AcroFormFieldChoiceListBox)
         {
            BuildProperty(GetMultipleSelection, SetMultipleSelection, "multipleSelection", 1);
         }
         if (m_oField is AcroFormFieldButtonCheckBox)
         {
            BuildProperty(GetExportValues, SetExportValues, "exportValues", 1);
            BuildProperty(GetRadiosInUnison, SetRadiosInUnison, "radiosInUnison", 1);
            BuildProperty(GetStyle, SetStyle, "style", 1);
         }

         BuildProperty(GetBorderStyle, SetBorderStyle, "borderStyle", 1);
         BuildProperty(GetCalcOrderIndex, SetCalcOrderIndex, "calcOrderIndex", 1);
         BuildProperty(GetDefaultValue, SetDefaultValue, "defaultValue", 1);
         BuildProperty(GetFalse, SetNothing, "delay", 1);
         BuildProperty(GetDisplay, SetDisplay, "display", 1);
         BuildProperty(GetDoc, null, "doc", 3);
         BuildProperty(GetFillColor, SetFillColor, "fillColor", 1);
         BuildProperty(GetHidden, SetHidden, "hidden", 1);
         BuildProperty(GetLineWidth, SetLineWidth, "lineWidth", 1);
         BuildProperty(GetName, null, "name", 3);
         BuildProperty(GetPage, null, "page", 3);
         BuildProperty(GetPrint, SetPrint, "print", 1);
         BuildProperty(GetReadonly, SetReadonly, "readonly", 1);
         BuildProperty(GetRect, SetRect, "rect", 1);
         BuildProperty(GetRequired, SetRequired, "required", 1);
         BuildProperty(GetRotation, SetRotation, "rotation", 1);
         BuildProperty(GetStrokeColor, SetStrokeColor, "strokeColor", 1);
         BuildProperty(GetSubmitName, SetSubmitName, "submitName", 1);
         BuildProperty(GetTextColor, SetTextColor, "textColor", 1);
         BuildProperty(GetTextFont, SetTextFont, "textFont", 1);
         BuildProperty(GetTextSize, SetTextSize, "textSize", 1);
         BuildProperty(GetType, null, "type", 3);
         BuildProperty(GetUserName, SetUserName, "userName", 1);
         BuildProperty(GetValue, SetValue, "value", 1);
         BuildProperty(GetValueAsString, null, "valueAsString", 3);

         BuildPropertiesFinalizer();

         return true;
      }

      #endregion // Property Build Methods overrides

      #region Properties

    	/// <summary>
    	/// Maps Justification to "left", "center" or "right", read from the resolved field. Any
    	/// other alignment value reports "left".
    	/// </summary>
    	public bool GetAlignment(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
			string cVal = "left";
			switch (oField.Justification)
			{
				case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left: cVal = "left"; break;
				case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Center: cVal = "center"; break;
				case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Right: cVal = "right"; break;
			}
			JavaScriptEngine.SetStringRVal(cx, cVal, ref vp);
			return true;
		}

    	/// <summary>
    	/// The value is converted to a string and must match one of the three lower-case names
    	/// exactly, so "Center" gives InvalidSetError.
    	/// </summary>
    	public bool SetAlignment(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
			string cVal = JavaScriptEngine.JS_GetStringBytes(cx, sval);

			Mirilix.Types.Core.Enums.HorizontalAlignmentEnum eVal; 
			switch (cVal)
			{
				case "left": eVal = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left; break;
				case "center": eVal = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Center; break;
				case "right": eVal = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Right; break;
				default: return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
			}

			// Runs once per widget in the tree. The handler sets Justification on each widget's
			// own owning field, so kids are updated as well as the parent.
			ProcessUpdateWidget(m_oField, ProcessSetAlignment, eVal);
			return true;
		}

      private void ProcessSetAlignment(AnnotationWidget pWidget, object pValue)
      {
         Mirilix.Types.Core.Enums.HorizontalAlignmentEnum eVal = (Mirilix.Types.Core.Enums.HorizontalAlignmentEnum)pValue;
         AcroFormFieldText oField = pWidget.FormField as AcroFormFieldText;
         oField.Justification = eVal;
      }

      /// <summary>
      /// Reports the first widget's border style. Any style outside the five names reports "solid".
      /// </summary>
      public bool GetBorderStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AnnotationWidget oWidget = ProcessGetWidget(m_oField);

         string cVal = "solid";
         switch (oWidget.BorderStyle)
         {
            case AnnotationWidget.BorderStyleEnu.Solid: cVal = "solid"; break;
            case AnnotationWidget.BorderStyleEnu.Beveled: cVal = "beveled"; break;
            case AnnotationWidget.BorderStyleEnu.Dashed: cVal = "dashed"; break;
            case AnnotationWidget.BorderStyleEnu.Inset: cVal = "inset"; break;
            case AnnotationWidget.BorderStyleEnu.Underline: cVal = "underline"; break;
         }
         JavaScriptEngine.SetStringRVal(cx, cVal, ref vp);
         return true;
      }

      /// <summary>
      /// The string must be one of the five names exactly, or InvalidSetError is raised. The style
      /// is then set on every widget.
      /// </summary>
      public bool SetBorderStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
         string cVal = JavaScriptEngine.JS_GetStringBytes(cx, sval);

         AnnotationWidget.BorderStyleEnu eVal;
         switch (cVal)
         {
            case "solid": eVal = AnnotationWidget.BorderStyleEnu.Solid; break;
            case "beveled": eVal = AnnotationWidget.BorderStyleEnu.Beveled; break;
            case "dashed": eVal = AnnotationWidget.BorderStyleEnu.Dashed; break;
            case "inset": eVal = AnnotationWidget.BorderStyleEnu.Inset; break;
            case "underline": eVal = AnnotationWidget.BorderStyleEnu.Underline; break;
            default: return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
         }

         ProcessUpdateWidget(m_oField, ProcessSetBorderStyle, eVal);

         return true;
      }

      /// <summary>
      /// Choosing dashed also installs a one-element border pattern of 3. The other styles leave
      /// the existing pattern as it was.
      /// </summary>
      private void ProcessSetBorderStyle(AnnotationWidget pWidget, object pValue)
      {
         AnnotationWidget.BorderStyleEnu eVal = (AnnotationWidget.BorderStyleEnu)pValue;
         pWidget.BorderStyle = eVal;
         if (eVal == AnnotationWidget.BorderStyleEnu.Dashed)
            pWidget.BorderPattern = new float[] { 3f };
      }

      /// <summary>
      /// The field's position in the document's calculation order, as returned by the catalog
      /// AcroForm.
      /// </summary>
      public bool GetCalcOrderIndex(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroForm oAcroForm = m_oJSDoc.Document.DocCatalog.AcroForm;
         JavaScriptEngine.SetIntRVal(cx, oAcroForm.GetCalculationIndex(m_oField), ref vp);
         return true;
      }

      /// <summary>
      /// Returns early when the index is unchanged. An index at or past the end is clamped to the
      /// last slot: with 5 calculated fields, 9 becomes 4. Smaller values are passed through
      /// unchanged. The reorder runs inside a document transaction, after which the document is
      /// marked for rebuild.
      /// </summary>
      public bool SetCalcOrderIndex(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         int n = JavaScriptEngine.JSVAL_TO_INT(vp);
         AcroForm oAcroForm = m_oJSDoc.Document.DocCatalog.AcroForm;

         if (oAcroForm.GetCalculationIndex(m_oField) == n) return true;
         int nTotal = oAcroForm.GetCalculationCount();
         if (n >= nTotal)
         {
            n = nTotal - 1;
         }
         // The steps run in this order: open the transaction, move the field by its
         // cross-reference pointer, close the transaction, then request the rebuild.
         m_oJSDoc.Document.TransactionStart("*");
         oAcroForm.UpdateCalculateOrder(m_oField.Dict.PDFXRefPtr, n);
         m_oJSDoc.Document.TransactionEnd();
         m_oJSDoc.Document.TransactionSetRebuildDoc();

         return true;
      }

    	/// <summary>
    	/// The widget stores the horizontal icon position as a fraction, and scripts see it as a
    	/// percentage truncated by the int cast, so 0.505 reads back as 50.
    	/// </summary>
    	public bool GetButtonAlignX(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			JavaScriptEngine.SetIntRVal(cx, (int)(oWidget.IconProportionFractionLeft * 100), ref vp);
			return true;
		}

    	/// <summary>
    	/// Divides the percentage by 100 before storing it on every widget, so 75 becomes 0.75. The
    	/// value is converted with JSVAL_TO_INT without an integer check.
    	/// </summary>
    	public bool SetButtonAlignX(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			int pVal = JavaScriptEngine.JSVAL_TO_INT(vp);
			ProcessUpdateWidget(m_oField, ProcessSetButtonAlignX, pVal);
			return true;
		}

      private void ProcessSetButtonAlignX(AnnotationWidget pWidget, object pValue)
      {
         int nVal = (int)pValue;
         pWidget.IconProportionFractionLeft = nVal / 100.0f;
      }


    	/// <summary>
    	/// Vertical counterpart of buttonAlignX, using the bottom fraction with the same percentage
    	/// conversion.
    	/// </summary>
    	public bool GetButtonAlignY(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			JavaScriptEngine.SetIntRVal(cx, (int)(oWidget.IconProportionFractionBottom * 100), ref vp);
			return true;
		}

    	public bool SetButtonAlignY(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			int pVal = JavaScriptEngine.JSVAL_TO_INT(vp);
			ProcessUpdateWidget(m_oField, ProcessSetButtonAlignY, pVal);
			return true;
		}

      private void ProcessSetButtonAlignY(AnnotationWidget pWidget, object pValue)
      {
         int nVal = (int)pValue;
         pWidget.IconProportionFractionBottom = nVal / 100.0f;
      }

    	/// <summary>
    	/// Reads IconDesregardBorders from the first widget.
    	/// </summary>
    	public bool GetButtonFitBounds(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			JavaScriptEngine.SetBoolRVal(cx, oWidget.IconDesregardBorders, ref vp);
			return true;
		}

    	/// <summary>
    	/// Turning this on is refused with InvalidSetError unless the first widget's border colour
    	/// is transparent. Only that first widget is changed, not the whole tree.
    	/// </summary>
    	public bool SetButtonFitBounds(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			
			bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			if (bVal && !Annotations.Annotation.IsColorTransparent(oWidget.BorderColor))
			{
				JSObject.ThrowError(cx, JSErrorEnum.InvalidSetError);
				return false;
			}

			oWidget.Edit();
			oWidget.IconDesregardBorders = bVal;
			oWidget.Rebuild();
			return true;
		}

    	/// <summary>
    	/// Reports the layout mode as the integer value of its enum.
    	/// </summary>
    	public bool GetButtonPosition(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			JavaScriptEngine.SetIntRVal(cx, (int)oWidget.PushbuttonLayoutMode, ref vp);
			return true;
		}

    	/// <summary>
    	/// The script integer is cast straight to the layout-mode enum and set on every widget, so
    	/// the script's numbering must match the enum's values.
    	/// </summary>
    	public bool SetButtonPosition(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			AnnotationWidget.PushbuttonLayoutModeEnu pVal = (AnnotationWidget.PushbuttonLayoutModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			ProcessUpdateWidget(m_oField, ProcessSetButtonPosition, pVal);
			return true;
		}

      private void ProcessSetButtonPosition(AnnotationWidget pWidget, object pValue)
      {
         AnnotationWidget.PushbuttonLayoutModeEnu pVal = (AnnotationWidget.PushbuttonLayoutModeEnu)pValue;
         pWidget.PushbuttonLayoutMode = pVal;
      }


    	/// <summary>
    	/// Reports the icon scaling mode as the integer value of its enum.
    	/// </summary>
    	public bool GetButtonScaleHow(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			JavaScriptEngine.SetIntRVal(cx, (int)oWidget.PushbuttonIconScalingMode, ref vp);
			return true;
		}

    	/// <summary>
    	/// Casts the integer to the scaling-mode enum and applies it to all widgets.
    	/// </summary>
    	public bool SetButtonScaleHow(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			AnnotationWidget.PushbuttonIconScalingModeEnu pVal = (AnnotationWidget.PushbuttonIconScalingModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			ProcessUpdateWidget(m_oField, ProcessSetButtonScaleHow, pVal);
			return true;
		}

      private void ProcessSetButtonScaleHow(AnnotationWidget pWidget, object pValue)
      {
         AnnotationWidget.PushbuttonIconScalingModeEnu pVal = (AnnotationWidget.PushbuttonIconScalingModeEnu)pValue;
         pWidget.PushbuttonIconScalingMode = pVal;
      }

    	/// <summary>
    	/// Reports the icon fit mode as the integer value of its enum.
    	/// </summary>
    	public bool GetButtonScaleWhen(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			JavaScriptEngine.SetIntRVal(cx, (int)oWidget.PushbuttonIconFitMode, ref vp);
			return true;
		}

    	/// <summary>
    	/// Casts the integer to the fit-mode enum and applies it to all widgets.
    	/// </summary>
    	public bool SetButtonScaleWhen(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			AnnotationWidget.PushbuttonIconFitModeEnu pVal = (AnnotationWidget.PushbuttonIconFitModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			ProcessUpdateWidget(m_oField, ProcessSetButtonScaleWhen, pVal);
			return true;
		}

      private void ProcessSetButtonScaleWhen(AnnotationWidget pWidget, object pValue)
      {
         AnnotationWidget.PushbuttonIconFitModeEnu pVal = (AnnotationWidget.PushbuttonIconFitModeEnu)pValue;
         pWidget.PushbuttonIconFitMode = pVal;
      }


    	/// <summary>
    	/// Reads MaxLen from m_oField directly rather than from the field ProcessGetField resolves.
    	/// </summary>
    	public bool GetCharLimit(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText oField = m_oField as AcroFormFieldText;
			JavaScriptEngine.SetIntRVal(cx, oField.MaxLen, ref vp);
			return true;
		}

    	/// <summary>
    	/// Sets MaxLen on m_oField, bracketed by its own Widget's Edit and Rebuild, so it needs
    	/// that widget to be present.
    	/// </summary>
    	public bool SetCharLimit(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			AcroFormFieldText oField = m_oField as AcroFormFieldText;
			oField.Widget.Edit();
			oField.MaxLen = JavaScriptEngine.JSVAL_TO_INT(vp);
			oField.Widget.Rebuild();
			return true;
		}

    	public bool GetComb(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
			JavaScriptEngine.SetBoolRVal(cx, oField.Comb, ref vp);
			return true;
		}

    	/// <summary>
    	/// Turning comb on is refused with InvalidSetError when the resolved field is multiline, a
    	/// password field or a file-select field. The walk starts at the resolved field rather than
    	/// at m_oField.
    	/// </summary>
    	public bool SetComb(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
			bool pVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			if (pVal)
			{
				if (oField.Multiline || oField.Password || oField.FileSelect)
				{
					JSObject.ThrowError(cx, JSErrorEnum.InvalidSetError);
					return false;
				}
			}

			ProcessUpdateWidget(oField, ProcesSetComb, pVal);
			return true;
		}

      /// <summary>
      /// Enabling comb also turns on DoNotScroll. Disabling it leaves DoNotScroll as it was.
      /// </summary>
      private void ProcesSetComb(AnnotationWidget pWidget, object pValue)
      {
         bool bVal = (bool)pValue;
         AcroFormFieldText oField = pWidget.FormField as AcroFormFieldText;
         oField.Comb = bVal;
         if (bVal)
         {
            oField.DoNotScroll = bVal;
         }
      }

      /// <summary>
      /// Falls through to the first kid when that kid is unnamed, whatever the number of kids;
      /// ProcessGetField, by contrast, needs exactly one. It gives InvalidGetError when the field
      /// has no rich text, and otherwise returns a new span object describing the body's default
      /// group.
      /// </summary>
      public bool GetDefaultStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroFormFieldText oField = m_oField as AcroFormFieldText;
         if (oField.Kids != null && oField.Kids.Count > 0 && string.IsNullOrEmpty(oField.Kids[0].NamePartial))
         {
            oField = oField.Kids[0] as AcroFormFieldText;
         }
         if (oField.RichText == null)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidGetError);

         IRichTextCopyItemItem oStyle = oField.RichText.Body.GenerateDefaultGroup();

         JSSpan oJSSpan = new JSSpan();
         IntPtr vobj = oJSSpan.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
         oJSSpan.StoreCopyItemItem(cx, oStyle);
         JavaScriptEngine.SetObjectRVal(cx, vobj, ref vp);

         return true;
      }

      /// <summary>
      /// A non-object value returns false without raising a script error. The span object becomes
      /// the body's default group. When there is a widget, the body's font, colour, size and
      /// justification are copied to the widget and field, and the value is then committed again so
      /// the new style takes effect.
      /// </summary>
      public bool SetDefaultStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
         if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
            return false;

         AcroFormFieldText oField = m_oField as AcroFormFieldText;
         if (oField.Kids != null && oField.Kids.Count > 0 && string.IsNullOrEmpty(oField.Kids[0].NamePartial))
         {
            oField = oField.Kids[0] as AcroFormFieldText;
         }
         if (oField.RichText == null)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);

         IntPtr vobj = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
         IRichTextCopyItemItem oGroup;
         if (JSSpan.TryCreateCopyItemItem(cx, vobj, out oGroup))
         {
            oField.RichText.Body.SetDefaultGroup(oGroup);
            AnnotationWidget oWidget = oField.Widget;
            if (oWidget != null)
            {
               oWidget.FontItem = oField.RichText.Body.FontItem;
               oWidget.SetTextColor(oField.RichText.Body.Color, false);
               oWidget.SetFontSizeRaw(oField.RichText.Body.FontSize, false);
               // Justification is copied onto the field only in this branch, so a field without a
               // widget keeps its old justification.
               oField.Justification = oField.RichText.Body.Justification;
            }
            oField.SetValue(CommitKeyEnu.CommittedMouse);
            return true;
         }
         return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
      }

      /// <summary>
      /// Reads CommitOnSelChange from the resolved choice field.
      /// </summary>
      public bool GetCommmitOnSelChange(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroFormFieldChoice oField = ProcessGetField(m_oField) as AcroFormFieldChoice;
         JavaScriptEngine.SetBoolRVal(cx, oField.CommitOnSelChange, ref vp);
         return true;
      }

      /// <summary>
      /// Needs a real boolean, or TypeError is raised. The flag is then set on m_oField and every
      /// descendant field, each through Edit and Rebuild.
      /// </summary>
      public bool SetCommitOnSelChange(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

         ProcessUpdateField(m_oField, ProcessSetCommitOnSelChange, bVal);
         return true;
      }

      private void ProcessSetCommitOnSelChange(AcroFormField pField, object pValue)
      {
         bool bVal = (bool)pValue;
         AcroFormFieldChoice oField = pField as AcroFormFieldChoice;
         oField.CommitOnSelChange = bVal;
      }


    	/// <summary>
    	/// List boxes report their SelectedIndices; other choice fields report their single
    	/// SelectedIndex. Two or more indices come back as an array, one as a plain number, none as
    	/// -1. For example, list-box selection [0,2] gives [0,2], and a combo box with
    	/// SelectedIndex 3 gives 3.
    	/// </summary>
    	public bool GetCurrentValueIndices(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldChoice oField = m_oField as AcroFormFieldChoice;

			List<int> indices = null;
			if (oField is AcroFormFieldChoiceListBox)
			{
				indices = (oField as AcroFormFieldChoiceListBox).SelectedIndices;
			}
			else
			{
				indices = new List<int>();
				indices.Add(oField.SelectedIndex);
			}

			if (indices.Count > 1)
			{
				IntPtr vobj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
				JavaScriptEngine.SetObjectRVal(cx, vobj, ref vp);

				for (int i = 0; i < indices.Count; ++i)
				{
					IntPtr vchildval = JavaScriptEngine.INT_TO_JSVAL(indices[i]);
					JavaScriptEngine.JS_SetElement(cx, vobj, i, ref vchildval);
				}
			}
			else if (indices.Count == 1)
			{
				JavaScriptEngine.SetIntRVal(cx, indices[0], ref vp);
			}
			else
			{
				JavaScriptEngine.SetIntRVal(cx, -1, ref vp);
			}

			return true;
		}

    	/// <summary>
    	/// A number selects that index on the resolved field, for any choice type. An array is
    	/// accepted only by list boxes and replaces their selection; a combo box given an array
    	/// gets TypeError. Array elements that cannot be fetched are skipped.
    	/// </summary>
    	public bool SetCurrentValueIndices(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			
			AcroFormFieldChoice oField = ProcessGetField(m_oField) as AcroFormFieldChoice;
			if (JavaScriptEngine.JSVAL_IS_INT(vp))
			{
				int i = JavaScriptEngine.JSVAL_TO_INT(vp);
				oField.SelectedIndex = i;
				return true;
			}
			if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				IntPtr vobj = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
				if (JavaScriptEngine.JS_IsArrayObject(cx, vobj))
				{
					uint nLen = 0;
					if (JavaScriptEngine.JS_GetArrayLength(cx, vobj, ref nLen))
					{
						if (nLen >= 0)
						{
							List<int> indices = new List<int>();
							for (int i = 0; i < nLen; ++i)
							{
								IntPtr vchildval = IntPtr.Zero;
								if (JavaScriptEngine.JS_GetElement(cx, vobj, i, ref vchildval))
								{
									indices.Add(JavaScriptEngine.JSVAL_TO_INT(vchildval));
								}
							}
							AcroFormFieldChoiceListBox oList = oField as AcroFormFieldChoiceListBox;
							if (oList != null)
							{
								oList.SetSelectedIndices(indices);
								return true;
							}
						}
					}
				}
			}
			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
		}

    	/// <summary>
    	/// Returns the field's default value, with null reported as an empty string.
    	/// </summary>
    	public bool GetDefaultValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			string pVal = m_oField.DefaultValue;
			if (pVal == null) pVal = "";
			JavaScriptEngine.SetStringRVal(cx, pVal, ref vp);
			return true;
		}

    	/// <summary>
    	/// Converts any value to a string and stores it on m_oField only; kid fields are not
    	/// touched.
    	/// </summary>
    	public bool SetDefaultValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			 if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
			string pVal = JavaScriptEngine.JS_GetStringBytes(cx, sval);

			m_oField.Edit();
			m_oField.DefaultValue = pVal;
			m_oField.Rebuild();
			 return true;
		}

    	/// <summary>
    	/// Encodes the first widget's three flags as 0 visible, 1 hidden, 2 no-print, 3 no-view. A
    	/// combination outside these four falls through to 0; for example, Print false with
    	/// HiddenFlag true reports 0.
    	/// </summary>
    	public bool GetDisplay(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			if (oWidget == null)
			{
				JSObject.ThrowError(cx, JSErrorEnum.ReferenceError);
				return false;
			}

			int n = 0;
			if (oWidget.Print && !oWidget.HiddenFlag && !oWidget.NoViewFlag)
			{
				n = 0; // Visible
			}
			else if (oWidget.Print && oWidget.HiddenFlag && !oWidget.NoViewFlag)
			{
				n = 1; // Hidden
			}
			else if (!oWidget.Print && !oWidget.HiddenFlag && !oWidget.NoViewFlag)
			{
				n = 2; // NoPrint
			}
			else if (oWidget.Print && !oWidget.HiddenFlag && oWidget.NoViewFlag)
			{
				n = 3; // Noview
			}
			JavaScriptEngine.SetIntRVal(cx, n, ref vp);
			return true;
		}

    	/// <summary>
    	/// Applies the display code to every widget.
    	/// </summary>
    	public bool SetDisplay(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			int pVal = JavaScriptEngine.JSVAL_TO_INT(vp);
			ProcessUpdateWidget(m_oField, ProcessSetDisplay, pVal);
			return true;
		}

      /// <summary>
      /// Codes 0 to 3 set all three flags together, so a set followed by a get returns the same
      /// code. Any other value leaves the flags as they were, although Edit and Rebuild still run.
      /// </summary>
      private void ProcessSetDisplay(AnnotationWidget pWidget, object pValue)
      {
         int nVal = (int)pValue;
         switch (nVal)
         {
            case 0: // Visible
               pWidget.Print = true;
               pWidget.HiddenFlag = false;
               pWidget.NoViewFlag = false;
               break;
            case 1: // Hidden
               pWidget.Print = true;
               pWidget.HiddenFlag = true;
               pWidget.NoViewFlag = false;
               break;
            case 2: // NoPrint
               pWidget.Print = false;
               pWidget.HiddenFlag = false;
               pWidget.NoViewFlag = false;
               break;
            case 3: // Noview
               pWidget.Print = true;
               pWidget.HiddenFlag = false;
               pWidget.NoViewFlag = true;
               break;
         }
      }

      /// <summary>
      /// Reads DoNotScroll from the resolved text field.
      /// </summary>
      public bool GetDoNotScroll(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
         JavaScriptEngine.SetBoolRVal(cx, oField.DoNotScroll, ref vp);
         return true;
      }

      /// <summary>
      /// Needs a boolean, or TypeError is raised. The flag is set on each widget's owning text
      /// field.
      /// </summary>
      public bool SetDoNotScroll(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

         ProcessUpdateWidget(m_oField, ProcesSetDoNotScroll, bVal);
         return true;
      }

      private void ProcesSetDoNotScroll(AnnotationWidget pWidget, object pValue)
      {
         bool bVal = (bool)pValue;
         AcroFormFieldText oField = pWidget.FormField as AcroFormFieldText;
         oField.DoNotScroll = bVal;
      }

      /// <summary>
      /// Reads DoNotSpellCheck from the resolved text field.
      /// </summary>
      public bool GetDoNotSpellCheck(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
         JavaScriptEngine.SetBoolRVal(cx, oField.DoNotSpellCheck, ref vp);
         return true;
      }

      /// <summary>
      /// Needs a boolean. Each widget's owning field gets the value. The flag is also one of the
      /// conditions SetFileSelect checks.
      /// </summary>
      public bool SetDoNotSpellCheck(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

         ProcessUpdateWidget(m_oField, ProcesSetDoNotSpellCheck, bVal);
         return true;
      }

      private void ProcesSetDoNotSpellCheck(AnnotationWidget pWidget, object pValue)
      {
         bool bVal = (bool)pValue;
         AcroFormFieldText oField = pWidget.FormField as AcroFormFieldText;
         oField.DoNotSpellCheck = bVal;
      }


    	/// <summary>
    	/// Returns the existing script object of the owning document, so every field reports the
    	/// same doc object.
    	/// </summary>
    	public bool GetDoc(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			JavaScriptEngine.SetObjectRVal(cx, m_oJSDoc.Pointer, ref vp);
			return true;
		}

    	/// <summary>
    	/// Reads EditFlag from the resolved combo box.
    	/// </summary>
    	public bool GetEditable(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldChoiceComboBox oField = ProcessGetField(m_oField) as AcroFormFieldChoiceComboBox;
			JavaScriptEngine.SetBoolRVal(cx, oField.EditFlag, ref vp);
			return true;
		}

    	/// <summary>
    	/// Needs a boolean, or TypeError is raised. It is applied to m_oField and every descendant
    	/// field through ProcessUpdateField.
    	/// </summary>
    	public bool SetEditable(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

			ProcessUpdateField(m_oField, ProcesSetEditable, bVal);
			return true;
		}

      private void ProcesSetEditable(AcroFormField pField, object pValue)
      {
         bool bVal = (bool)pValue;
         AcroFormFieldChoiceComboBox oField = pField as AcroFormFieldChoiceComboBox;
         oField.EditFlag = bVal;
      }


    	/// <summary>
    	/// Builds a new string array from the check box's export values, one element per value, in
    	/// the same order.
    	/// </summary>
    	public bool GetExportValues(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			string[] sValues = (m_oField as AcroFormFieldButtonCheckBox).GetExportValues();
			IntPtr vobj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
			JavaScriptEngine.SetObjectRVal(cx, vobj, ref vp);
			for (int i = 0; i < sValues.Length; ++i)
			{
				IntPtr sval = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, sValues[i]));
				JavaScriptEngine.JS_SetElement(cx, vobj, i, ref sval);
			}
			return true;
		}

    	/// <summary>
    	/// Needs an array whose elements are all strings. Every element is checked before
    	/// SetExportValues is called, so one non-string element raises TypeError and leaves the
    	/// stored values unchanged.
    	/// </summary>
    	public bool SetExportValues(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);

			if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			IntPtr vobj = JavaScriptEngine.JSVAL_TO_OBJECT(vp);

			if (!JavaScriptEngine.JS_IsArrayObject(cx, vobj))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

			uint nLen = 0;
			JavaScriptEngine.JS_GetArrayLength(cx, vobj, ref nLen);
			string[] sValues = new string[nLen];
			for (int i = 0; i < nLen; ++i)
			{
				IntPtr sval = IntPtr.Zero;
				JavaScriptEngine.JS_GetElement(cx, vobj, i, ref sval);
				if (!JavaScriptEngine.JSVAL_IS_STRING(sval))
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

				sval = JavaScriptEngine.JS_ValueToString(cx, sval);
				string pValue = JavaScriptEngine.JS_GetStringBytes(cx, sval);
				sValues[i] = pValue;
			}

			(m_oField as AcroFormFieldButtonCheckBox).SetExportValues(sValues);
			return true;
		}

    	/// <summary>
    	/// Reads FileSelect from the resolved text field.
    	/// </summary>
    	public bool GetFileSelect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
			JavaScriptEngine.SetBoolRVal(cx, oField.FileSelect, ref vp);
			return true;
		}

    	/// <summary>
    	/// Needs form-fill permission and a privileged context. Turning it on is silently ignored,
    	/// returning true with no change, when the resolved field is multiline or a password field,
    	/// has spell checking on, has MaxLen above 0, or has a non-empty default value. For
    	/// example, a field with DoNotSpellCheck false keeps FileSelect off. Turning it off always
    	/// applies.
    	/// </summary>
    	public bool SetFileSelect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			 if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			if (!m_oField.Document.JavaScriptContext.HasPrivileges())
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
			bool pVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			if (pVal)
			{
				if (oField.Multiline || oField.Password || !oField.DoNotSpellCheck || oField.MaxLen > 0 || !String.IsNullOrEmpty(oField.DefaultValue))
					return true;
			}
			ProcessUpdateField(oField, ProcesSetFileSelect, pVal);
			return true;
		 }

      private void ProcesSetFileSelect(AcroFormField pField, object pValue)
      {
         bool bVal = (bool)pValue;
         AcroFormFieldText oField = pField as AcroFormFieldText;
         oField.FileSelect = bVal;
      }


    	/// <summary>
    	/// Reads the first widget's hidden flag. With no widget anywhere in the tree it raises
    	/// ReferenceError.
    	/// </summary>
    	public bool GetHidden(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			if (oWidget == null)
			{
				JSObject.ThrowError(cx, JSErrorEnum.ReferenceError);
				return false;
			}
			JavaScriptEngine.SetBoolRVal(cx, oWidget.HiddenFlag, ref vp);
			return true;
		}

    	/// <summary>
    	/// The value is read before the permission test. Without form-fill permission the flag is
    	/// still changed on every widget, but through the walk that skips Edit and Rebuild; with
    	/// permission the full update walk is used.
    	/// </summary>
    	public bool SetHidden(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				ProcessTraverseWidget(m_oField, ProcessSetHidden, bVal);
				return true;
			}
			ProcessUpdateWidget(m_oField, ProcessSetHidden, bVal);
			return true;
		}

    	private void ProcessSetHidden(AnnotationWidget pWidget, object pValue)
		{
			pWidget.HiddenFlag = (bool)pValue;
		}

    	/// <summary>
    	/// Reports the first widget's highlight mode, with any unlisted mode reported as "none".
    	/// </summary>
    	public bool GetHighlight(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			string cVal = "none";
			switch (oWidget.HightlightMode)
			{
				case AnnotationWidget.HighlightingModeEnu.None: cVal = "none"; break;
				case AnnotationWidget.HighlightingModeEnu.Invert: cVal = "invert"; break;
				case AnnotationWidget.HighlightingModeEnu.Push: cVal = "push"; break;
				case AnnotationWidget.HighlightingModeEnu.Outline: cVal = "outline"; break;
			}
			JavaScriptEngine.SetStringRVal(cx, cVal, ref vp);
			return true;
		}

    	/// <summary>
    	/// Needs a string. Unlike borderStyle, an unrecognised name does not raise an error but
    	/// selects "none".
    	/// </summary>
    	public bool SetHighlight(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
			string cVal = JavaScriptEngine.JS_GetStringBytes(cx, sval);

			AnnotationWidget.HighlightingModeEnu eVal;
			switch (cVal)
			{
				case "none": eVal = AnnotationWidget.HighlightingModeEnu.None; break;
				case "invert": eVal = AnnotationWidget.HighlightingModeEnu.Invert; break;
				case "push": eVal = AnnotationWidget.HighlightingModeEnu.Push; break;
				case "outline": eVal = AnnotationWidget.HighlightingModeEnu.Outline; break;
				default: eVal = AnnotationWidget.HighlightingModeEnu.None; break;
			}

			ProcessUpdateWidget(m_oField, ProcessSetHighlight, eVal);

			return true;
		}

      private void ProcessSetHighlight(AnnotationWidget pWidget, object pValue)
      {
         AnnotationWidget.HighlightingModeEnu eVal = (AnnotationWidget.HighlightingModeEnu)pValue;
         pWidget.HightlightMode = eVal;
      }

    	/// <summary>
    	/// Converts the first widget's background colour to a script colour value.
    	/// </summary>
    	public bool GetFillColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			CreateColor(cx, oWidget.BackgroundColor, ref vp);
			return true;
		}

    	/// <summary>
    	/// An unparsable colour raises TypeError and returns false. A parsed colour becomes the
    	/// background of every widget.
    	/// </summary>
    	public bool SetFillColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			BBColor pVal;
			if (TryParseColor(cx, vp, out pVal))
			{
				ProcessUpdateWidget(m_oField, ProcessSetFillColor, pVal);
				return true;
			}
			JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			return false;
		}

      private void ProcessSetFillColor(AnnotationWidget pWidget, object pValue)
      {
         BBColor pVal = (BBColor)pValue;
         pWidget.BackgroundColor = pVal;
      }

      /// <summary>
      /// The border width is truncated to an integer by the cast, so 1.5 reads back as 1.
      /// </summary>
      public bool GetLineWidth(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AnnotationWidget oWidget = ProcessGetWidget(m_oField);
         int nWidth = (int)oWidget.BorderWidth;
         JavaScriptEngine.SetIntRVal(cx, nWidth, ref vp);
         return true;
      }

      /// <summary>
      /// Needs an integer. Negative values give InvalidSetError; 0 is accepted.
      /// </summary>
      public bool SetLineWidth(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_INT(vp))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

         int i = JavaScriptEngine.JSVAL_TO_INT(vp);
         if (i < 0)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);

         ProcessUpdateWidget(m_oField, ProcessSetLineWidth, i);
         return true;
      }

      private void ProcessSetLineWidth(AnnotationWidget pWidget, object pValue)
      {
         int nWidth = (int)pValue;
         pWidget.BorderWidth = nWidth;
      }

      /// <summary>
      /// Reads Multiline from the resolved text field.
      /// </summary>
      public bool GetMultiline(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
         JavaScriptEngine.SetBoolRVal(cx, oField.Multiline, ref vp);
         return true;
      }

      /// <summary>
      /// Needs a boolean. Each widget's owning text field gets it. Multiline is one of the
      /// conditions SetComb and SetFileSelect check before enabling.
      /// </summary>
      public bool SetMultiline(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            return JSObject.ThrowError(cx, JSErrorEnum.TypeError);
         bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

         ProcessUpdateWidget(m_oField, ProcessSetMultiline, bVal);
         return true;
      }

      private void ProcessSetMultiline(AnnotationWidget pWidget, object pValue)
      {
         AcroFormFieldText oField = pWidget.FormField as AcroFormFieldText;
         oField.Multiline = (bool)pValue;
      }

      /// <summary>
      /// Reads MultiSelect from the resolved list box.
      /// </summary>
      public bool GetMultipleSelection(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroFormFieldChoiceListBox oField = ProcessGetField(m_oField) as AcroFormFieldChoiceListBox;
         JavaScriptEngine.SetBoolRVal(cx, oField.MultiSelect, ref vp);
         return true;
      }

      /// <summary>
      /// Needs a boolean. SetValue accepts an array only when MultiSelect is on.
      /// </summary>
      public bool SetMultipleSelection(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

         ProcessUpdateWidget(m_oField, ProcessSetMultipleSelection, bVal);
         return true;
      }

      private void ProcessSetMultipleSelection(AnnotationWidget pWidget, object pValue)
      {
         AcroFormFieldChoiceListBox oField = pWidget.FormField as AcroFormFieldChoiceListBox;
         oField.MultiSelect = (bool)pValue;
      }

    	/// <summary>
    	/// Reports the full field name.
    	/// </summary>
    	public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			JavaScriptEngine.SetStringRVal(cx, m_oField.NameFull, ref vp);
			return true;
		}

    	/// <summary>
    	/// One terminal field gives a single page index, or -1 when it has no widget of its own.
    	/// Otherwise the result is an array of distinct page indices in first-seen order, so
    	/// widgets on pages 0, 2, 0 give [0,2]. No terminal fields at all gives an empty array.
    	/// </summary>
    	public bool GetPage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			List<AcroFormField> aFields = new List<AcroFormField>();
			BuildTerminalChildren(m_oField, aFields);

			if (aFields.Count == 1)
			{
				int n = aFields[0].Widget != null ? aFields[0].Widget.Page.Index : -1;
				JavaScriptEngine.SetIntRVal(cx, n, ref vp);
			}
			else
			{
				List<int> aPages = new List<int>();
				foreach (AcroFormField field in aFields)
				{
					int n = field.Widget != null ? field.Widget.Page.Index : -1;
					if (!aPages.Contains(n))
					{
						aPages.Add(n);
					}
				}

				IntPtr vobj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
				JavaScriptEngine.SetObjectRVal(cx, vobj, ref vp);

				for (int i = 0; i < aPages.Count; ++i)
				{
					IntPtr vchildval = JavaScriptEngine.INT_TO_JSVAL(aPages[i]);
					JavaScriptEngine.JS_SetElement(cx, vobj, i, ref vchildval);
				}
			}

			return true;
		}

      //numitems
    	public bool GetNumItems(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// Counts the options of m_oField directly rather than of the resolved field.
			AcroFormFieldChoice oField = m_oField as AcroFormFieldChoice;
			JavaScriptEngine.SetIntRVal(cx, oField.Options.Count, ref vp);
			return true;
		}

    	/// <summary>
    	/// Reads Password from the resolved text field.
    	/// </summary>
    	public bool GetPassword(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
			JavaScriptEngine.SetBoolRVal(cx, oField.Password, ref vp);
			return true;
		}

    	/// <summary>
    	/// Needs a boolean. Each widget's owning field gets it. Password is one of the conditions
    	/// SetComb and SetFileSelect check.
    	/// </summary>
    	public bool SetPassword(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

			ProcessUpdateWidget(m_oField, ProcessSetPassword, bVal);
			return true;
		}

      private void ProcessSetPassword(AnnotationWidget pWidget, object pValue)
      {
         AcroFormFieldText oField = pWidget.FormField as AcroFormFieldText;
         oField.Password = (bool)pValue;
      }

    	/// <summary>
    	/// Reads the first widget's Print flag, raising ReferenceError when there is no widget.
    	/// </summary>
    	public bool GetPrint(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			if (oWidget == null)
			{
				JSObject.ThrowError(cx, JSErrorEnum.ReferenceError);
				return false;
			}
			JavaScriptEngine.SetBoolRVal(cx, oWidget.Print, ref vp);
			return true;
		}

    	/// <summary>
    	/// The value is taken with JSVAL_TO_BOOLEAN and applied to every widget.
    	/// </summary>
    	public bool SetPrint(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			ProcessUpdateWidget(m_oField, ProcessSetPrint, bVal);
			return true;
		}

      private void ProcessSetPrint(AnnotationWidget pWidget, object pValue)
      {
         pWidget.Print = (bool)pValue;
      }

    	/// <summary>
    	/// Reads RadiosInUnison from m_oField directly.
    	/// </summary>
    	public bool GetRadiosInUnison(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldButtonCheckBox oField = m_oField as AcroFormFieldButtonCheckBox;
			JavaScriptEngine.SetBoolRVal(cx, oField.RadiosInUnison, ref vp);
			return true;
		}

    	/// <summary>
    	/// Works on the resolved field, which must be a radio button, or InvalidSetError is raised.
    	/// That check runs before the value is checked for being a boolean.
    	/// </summary>
    	public bool SetRadiosInUnison(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			AcroFormFieldButtonCheckBox oField = ProcessGetField(m_oField) as AcroFormFieldButtonCheckBox;
			if (!oField.Radio)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);

			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

			oField.Edit();
			oField.RadiosInUnison = bVal;
			oField.Rebuild();
			return true;
		}

    	/// <summary>
    	/// Reports m_oField's ReadOnly flag.
    	/// </summary>
    	public bool GetReadonly(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			JavaScriptEngine.SetBoolRVal(cx, m_oField.ReadOnly, ref vp);
			return true;
		}

    	/// <summary>
    	/// Applied to m_oField and every descendant field.
    	/// </summary>
    	public bool SetReadonly(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			ProcessUpdateField(m_oField, ProcessSetReadonly, JavaScriptEngine.JSVAL_TO_BOOLEAN(vp));
			return true;
		}

    	private void ProcessSetReadonly(AcroFormField pField, object pValue)
		{
			bool pVal = (bool)pValue;
			pField.ReadOnly = pVal;
		}

    	/// <summary>
    	/// Converts the first widget's rectangle into the page's user space before turning it into
    	/// a script array.
    	/// </summary>
    	private bool GetRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			BBRectangleF rect = oWidget.Rect;
			BBRectangleF rect2 = JSObject.ConvertToUserSpaceRect(oWidget.Page, rect);
			RectangleToJSArray(cx, rect2, ref vp);
			return true;
		}

    	/// <summary>
    	/// The script rectangle is converted from user space using the page of m_oField's own
    	/// widget, and that one converted rectangle is applied to every widget in the tree. When
    	/// m_oField has no widget of its own, it returns false without raising a script error, even
    	/// if kids have widgets.
    	/// </summary>
    	private bool SetRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			BBRectangleF rect = BBRectangleF.Empty;
			if (!JSObject.JSArrayToRectangle(cx, vp, out rect))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

			if (m_oField.Widget != null)
			{
				rect = JSObject.ConvertFromUserSpaceRect(m_oField.Widget.Page, rect);
				ProcessUpdateWidget(m_oField, ProcessSetRect, rect);
				return true;
			}
			return false;
		}

    	private void ProcessSetRect(AnnotationWidget pWidget, object pValue)
		{
			BBRectangleF pVal = (BBRectangleF)pValue;
			pWidget.RectangleF = pVal;
		}

    	/// <summary>
    	/// Reports m_oField's Required flag.
    	/// </summary>
    	public bool GetRequired(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			JavaScriptEngine.SetBoolRVal(cx, m_oField.Required, ref vp);
			return true;
		}

    	/// <summary>
    	/// Applied to m_oField and every descendant field.
    	/// </summary>
    	public bool SetRequired(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			ProcessUpdateField(m_oField, ProcessSetRequired, JavaScriptEngine.JSVAL_TO_BOOLEAN(vp));
			return true;
		}

    	private void ProcessSetRequired(AcroFormField pField, object pValue)
		{
			bool pVal = (bool)pValue;
			pField.Required = pVal;
		}


      /// <summary>
      /// Reads SupportRichText from the resolved text field.
      /// </summary>
      public bool GetRichText(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroFormFieldText oField = ProcessGetField(m_oField) as AcroFormFieldText;
         JavaScriptEngine.SetBoolRVal(cx, oField.SupportRichText, ref vp);
         return true;
      }

      /// <summary>
      /// Needs a boolean, which is set on each widget's owning text field.
      /// </summary>
      public bool SetRichText(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         bool bVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

         ProcessUpdateWidget(m_oField, ProcessSetRichText, bVal);
         return true;
      }

      private void ProcessSetRichText(AnnotationWidget pWidget, object pValue)
      {
         AcroFormFieldText oField = pWidget.FormField as AcroFormFieldText;
         oField.SupportRichText = (bool)pValue;
      }

      /// <summary>
      /// Uses the same first-kid fallback as GetDefaultStyle. It gives InvalidGetError without rich
      /// text. Otherwise it copies the rich text and returns one new span object per group, in
      /// group order.
      /// </summary>
      public bool GetRichValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AcroFormFieldText oField = m_oField as AcroFormFieldText;
         if (oField.Kids != null && oField.Kids.Count > 0 && string.IsNullOrEmpty(oField.Kids[0].NamePartial))
         {
            oField = oField.Kids[0] as AcroFormFieldText;
         }
         if (oField.RichText == null) return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidGetError);

         IRichTextCopyItem oRichTextCopyItem = oField.RichText.Copy();

         IntPtr vobj = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
         JavaScriptEngine.SetObjectRVal(cx, vobj, ref vp);

         for (int i = 0; i < oRichTextCopyItem.Groups.Count; ++i)
         {
            IRichTextCopyItemItem oGroup = oRichTextCopyItem.Groups[i];

            JSSpan oJSSpan = new JSSpan();
            IntPtr vJSSpan = oJSSpan.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
            oJSSpan.StoreCopyItemItem(cx, oGroup);

            IntPtr vGroup = JavaScriptEngine.OBJECT_TO_JSVAL(vJSSpan);
            JavaScriptEngine.JS_SetElement(cx, vobj, i, ref vGroup);
         }

         return true;
      }

      /// <summary>
      /// Needs an array of span objects. A non-object value returns false without raising a script
      /// error. Every element is parsed before the field is touched, so one bad element raises
      /// TypeError with no change. An empty array is accepted and loads an empty copy. Elements
      /// that cannot be fetched are skipped.
      /// </summary>
      public bool SetRichValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
            return false;
         IntPtr vobj = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
         if (JavaScriptEngine.JS_IsArrayObject(cx, vobj))
         {
            uint n = 0;
            if (JavaScriptEngine.JS_GetArrayLength(cx, vobj, ref n))
            {
               if (n >= 0)
               {
                  IRichTextCopyItem oRichTextCopyItem = PDFFactory.Internal.CreateRichTextCopyItem(null);
                  for (int i = 0; i < n; ++i)
                  {
                     IntPtr vGroup = IntPtr.Zero;
                     if (JavaScriptEngine.JS_GetElement(cx, vobj, i, ref vGroup))
                     {
                        if (!JavaScriptEngine.JSVAL_IS_OBJECT(vGroup))
                           return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

                        IntPtr vGroupObj = JavaScriptEngine.JSVAL_TO_OBJECT(vGroup);

                        IRichTextCopyItemItem oItem;
                        if (JSSpan.TryCreateCopyItemItem(cx, vGroupObj, out oItem))
                        {
                           oRichTextCopyItem.AddGroup(oItem);
                        }
                        else
                           return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
                     }
                  }

                  // The target field is picked only after parsing, so a field without rich text
                  // gives InvalidSetError even when the input was valid. The value is then
                  // committed so the new text takes effect.
                  AcroFormFieldText oField = m_oField as AcroFormFieldText;
                  if (oField.Kids != null && oField.Kids.Count > 0 && string.IsNullOrEmpty(oField.Kids[0].NamePartial))
                  {
                     oField = oField.Kids[0] as AcroFormFieldText;
                  }
                  if (oField.RichText == null)
                     return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
                  oField.RichText.LoadCopyItem(oRichTextCopyItem);
                  oField.SetValue(CommitKeyEnu.CommittedMouse);
                  return true;
               }
            }
         }
         return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
      }

    	/// <summary>
    	/// Reports the first widget's Orientation as an integer.
    	/// </summary>
    	private bool GetRotation(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			JavaScriptEngine.SetIntRVal(cx, oWidget.Orientation, ref vp);
			return true;
		}

    	/// <summary>
    	/// Needs an integer, which is written to every widget's Orientation.
    	/// </summary>
    	private bool SetRotation(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			if (!JavaScriptEngine.JSVAL_IS_INT(vp))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			int pVal = JavaScriptEngine.JSVAL_TO_INT(vp);
			ProcessUpdateWidget(m_oField, ProcessSetRotation, pVal);
			return true;
		}

    	private void ProcessSetRotation(AnnotationWidget pWidget, object pValue)
		{
			int pVal = (int)pValue;
			pWidget.Orientation = pVal;
		}

    	/// <summary>
    	/// Converts the first widget's border colour to a script colour value. The same colour
    	/// decides whether buttonFitBounds may be turned on.
    	/// </summary>
    	public bool GetStrokeColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			CreateColor(cx, oWidget.BorderColor, ref vp);
			return true;
		}

    	/// <summary>
    	/// An unparsable colour raises TypeError and returns false. A parsed colour becomes the
    	/// border colour of every widget.
    	/// </summary>
    	public bool SetStrokeColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			
			BBColor pVal;
			if (TryParseColor(cx, vp, out pVal))
			{
				ProcessUpdateWidget(m_oField, ProcessSetStrokeColor, pVal);
				return true;
			}
			JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			return false;
		}

      private void ProcessSetStrokeColor(AnnotationWidget pWidget, object pValue)
      {
         BBColor pVal = (BBColor)pValue;
         pWidget.BorderColor = pVal;
      }

    	/// <summary>
    	/// Reports the check style of the resolved field, with any unlisted style reported as
    	/// "check".
    	/// </summary>
    	public bool GetStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldButtonCheckBox oField = ProcessGetField(m_oField) as AcroFormFieldButtonCheckBox;
			string cVal = "check";
			switch (oField.Style)
			{
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Check: cVal = "check"; break;
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross: cVal = "cross"; break;
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond: cVal = "diamond"; break;
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle: cVal = "circle"; break;
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Star: cVal = "star"; break;
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Square: cVal = "square"; break;
			}
			JavaScriptEngine.SetStringRVal(cx, cVal, ref vp);
			return true;
		}

    	/// <summary>
    	/// Needs a string that matches one of the six names exactly, or InvalidSetError is raised.
    	/// Each widget's owning check box gets the style.
    	/// </summary>
    	public bool SetStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
			string cVal = JavaScriptEngine.JS_GetStringBytes(cx, sval);
			AcroFormFieldButtonCheckBox.CheckStyleEnum eVal;
			switch (cVal)
			{
				case "check": eVal = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check; break;
				case "cross": eVal = AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross; break;
				case "diamond": eVal = AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond; break;
				case "circle": eVal = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle; break;
				case "star": eVal = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star; break;
				case "square": eVal = AcroFormFieldButtonCheckBox.CheckStyleEnum.Square; break;
				default: return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
			}

			ProcessUpdateWidget(m_oField, ProcessSetStyle, eVal);
			return true;
		}

      private void ProcessSetStyle(AnnotationWidget pWidget, object pValue)
      {
         AcroFormFieldButtonCheckBox oField = pWidget.FormField as AcroFormFieldButtonCheckBox;
         oField.Style = (AcroFormFieldButtonCheckBox.CheckStyleEnum)pValue;
      }

    	/// <summary>
    	/// Reports the field's NameMapping as the submit name.
    	/// </summary>
    	public bool GetSubmitName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			JavaScriptEngine.SetStringRVal(cx, m_oField.NameMapping, ref vp);
			return true;
		}

    /// <summary>
    /// Converts the value to a string and stores it as m_oField's NameMapping, bracketed by Edit
    /// and Rebuild.
    /// </summary>
    public bool SetSubmitName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
    {
       if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
          return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

       IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
       string pVal = JavaScriptEngine.JS_GetStringBytes(cx, sval);

       m_oField.Edit();
       m_oField.NameMapping = pVal;
       m_oField.Rebuild();
       return true;
    }

    	/// <summary>
    	/// Converts the first widget's text colour to a script colour value.
    	/// </summary>
    	public bool GetTextColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			CreateColor(cx, oWidget.TextColor, ref vp);
			return true;
		}

    	/// <summary>
    	/// An unparsable colour raises TypeError and returns false. Each widget receives the colour
    	/// through SetTextColor with true as its second argument.
    	/// </summary>
    	public bool SetTextColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			BBColor pVal;
			if (TryParseColor(cx, vp, out pVal))
			{
				ProcessUpdateWidget(m_oField, ProcessSetTextColor, pVal);
				return true;
			}
			JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			return false;
		}

      private void ProcessSetTextColor(AnnotationWidget pWidget, object pValue)
      {
         BBColor pVal = (BBColor)pValue;
         pWidget.SetTextColor(pVal, true);
      }

      /// <summary>
      /// Accepts a standard font item directly, or a PDF font item whose matching font item is a
      /// standard one. It returns the Standard 14 name for it; Helvetica and any unlisted value
      /// report "Helvetica". Any other font gives InvalidGetError.
      /// </summary>
      public bool GetTextFont(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         AnnotationWidget oWidget = ProcessGetWidget(m_oField);
         StandardFontItem oFontItem = oWidget.FontItem as StandardFontItem;
         if (oFontItem == null)
         {
            PDFFontItem oPdfFontItem = oWidget.FontItem as PDFFontItem;
            if (oPdfFontItem != null)
            {
               oFontItem = oPdfFontItem.PDFFont.MatchingFontItem as StandardFontItem;
            }
         }
         if (oFontItem != null)
         {
            string cRequired;
            switch (oFontItem.Standard14Enu)
            {
               case Standard14.Standard14Enu.Times:
                  cRequired = "Times-Roman";
                  break;
               case Standard14.Standard14Enu.TimesBold:
                  cRequired = "Times-Bold";
                  break;
               case Standard14.Standard14Enu.TimesOblique:
                  cRequired = "Times-Italic";
                  break;
               case Standard14.Standard14Enu.TimesBoldOblique:
                  cRequired = "Times-BoldItalic";
                  break;
               case Standard14.Standard14Enu.HelveticaBold:
                  cRequired = "Helvetica-Bold";
                  break;
               case Standard14.Standard14Enu.HelveticaOblique:
                  cRequired = "Helvetica-Oblique";
                  break;
               case Standard14.Standard14Enu.HelveticaBoldOblique:
                  cRequired = "Helvetica-BoldOblique";
                  break;
               case Standard14.Standard14Enu.Courier:
                  cRequired = "Courier";
                  break;
               case Standard14.Standard14Enu.CourierBold:
                  cRequired = "Courier-Bold";
                  break;
               case Standard14.Standard14Enu.CourierOblique:
                  cRequired = "Courier-Oblique";
                  break;
               case Standard14.Standard14Enu.CourierBoldOblique:
                  cRequired = "Courier-BoldOblique";
                  break;
               case Standard14.Standard14Enu.Symbol:
                  cRequired = "Symbol";
                  break;
               case Standard14.Standard14Enu.Zapfdingbats:
                  cRequired = "ZapfDingbats";
                  break;
               default:
                  cRequired = "Helvetica";
                  break;
            }
            JavaScriptEngine.SetStringRVal(cx, cRequired, ref vp);
         }
         else
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidGetError);
         return true;
      }

      /// <summary>
      /// A Standard 14 name must match exactly, in its case and hyphenation. Any other string is
      /// looked up in the font cache as a family name with normal style and weight, and that font
      /// is applied when found. Otherwise the string falls back to Helvetica, so an unknown name
      /// never raises an error.
      /// </summary>
      public bool SetTextFont(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

         if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
         IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
         string pFontString = JavaScriptEngine.JS_GetStringBytes(cx, sval);

         Standard14.Standard14Enu eVal = Standard14.Standard14Enu.None;
         switch (pFontString)
         {
            case "Times-Roman":
               eVal = Standard14.Standard14Enu.Times;
               break;
            case "Times-Bold":
               eVal = Standard14.Standard14Enu.TimesBold;
               break;
            case "Times-Italic":
               eVal = Standard14.Standard14Enu.TimesOblique;
               break;
            case "Times-BoldItalic":
               eVal = Standard14.Standard14Enu.TimesBoldOblique;
               break;
            case "Helvetica":
               eVal = Standard14.Standard14Enu.Helvetica;
               break;
            case "Helvetica-Bold":
               eVal = Standard14.Standard14Enu.HelveticaBold;
               break;
            case "Helvetica-Oblique":
               eVal = Standard14.Standard14Enu.HelveticaOblique;
               break;
            case "Helvetica-BoldOblique":
               eVal = Standard14.Standard14Enu.HelveticaBoldOblique;
               break;
            case "Courier":
               eVal = Standard14.Standard14Enu.Courier;
               break;
            case "Courier-Bold":
               eVal = Standard14.Standard14Enu.CourierBold;
               break;
            case "Courier-Oblique":
               eVal = Standard14.Standard14Enu.CourierOblique;
               break;
            case "Courier-BoldOblique":
               eVal = Standard14.Standard14Enu.CourierBoldOblique;
               break;
            case "Symbol":
               eVal = Standard14.Standard14Enu.Symbol;
               break;
            case "ZapfDingbats":
               eVal = Standard14.Standard14Enu.Zapfdingbats;
               break;
            default:
               bool f1, f2, f3;
               // The three boolean outputs of MatchFont are not used here; only the returned font
               // item matters.
               AFontItem oFont = PDFFactory.Worker.GetFontCache().MatchFont(null, "normal", "normal", pFontString, out f1, out f2, out f3);
               if (oFont != null)
               {
                  ProcessUpdateWidget(m_oField, ProcessSetTextFont, oFont);
                  return true;
               }
               else
                  eVal = Standard14.Standard14Enu.Helvetica;
               break;
         }

         ProcessUpdateWidget(m_oField, ProcessSetTextFont, eVal);
         return true;
      }

      /// <summary>
      /// The boxed value is either a Standard14Enu, resolved through the font cache, or an
      /// AFontItem used as it is. Any other type changes nothing.
      /// </summary>
      private void ProcessSetTextFont(AnnotationWidget pWidget, object pValue)
      {
         if (pValue is Standard14.Standard14Enu)
         {
            pWidget.FontItem = PDFFactory.Worker.GetFontCache().FindStandard((Standard14.Standard14Enu)pValue);
         }
         else if (pValue is AFontItem)
         {
            pWidget.FontItem = (AFontItem)pValue;
         }
      }

    	/// <summary>
    	/// Returns the first widget's raw font size as a script number.
    	/// </summary>
    	public bool GetTextSize(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget oWidget = ProcessGetWidget(m_oField);
			JavaScriptEngine.JS_NewNumberValue(cx, oWidget.FontSizeRaw, ref vp);
			return true;
		}

    	/// <summary>
    	/// Accepts any number, integer or fractional, narrows it to float, and sets it on every
    	/// widget through SetFontSizeRaw with true as its second argument.
    	/// </summary>
    	public bool SetTextSize(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			if (!JavaScriptEngine.JSVAL_IS_NUMBER(vp))
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);

			double dVal = 0;
			JavaScriptEngine.JS_ValueToNumber(cx, vp, ref dVal);
			float pVal = (float)dVal;
			ProcessUpdateWidget(m_oField, ProcessSetTextSize, pVal);
			return true;
		}

      private void ProcessSetTextSize(AnnotationWidget pWidget, object pValue)
      {
         float pVal = (float)pValue;
         pWidget.SetFontSizeRaw(pVal, true);
      }

    	/// <summary>
    	/// Tests run in this order and the first match wins, so the check-box test (radiobutton or
    	/// checkbox by the Radio flag) runs before the AcroFormFieldButton test. A field matching
    	/// none of them passes a null string.
    	/// </summary>
    	public bool GetType(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			string cVal = null;
			if (m_oField is AcroFormFieldButtonCheckBox)
			{
				if ((m_oField as AcroFormFieldButtonCheckBox).Radio)
				{
					cVal = "radiobutton";
				}
				else
				{
					cVal = "checkbox";
				}
			}
			else if (m_oField is AcroFormFieldButton)
			{
				cVal = "button";
			}
			else if (m_oField is AcroFormFieldChoiceComboBox)
			{
				cVal = "combobox";
			}
			else if (m_oField is AcroFormFieldChoiceListBox)
			{
				cVal = "listbox";
			}
			else if (m_oField is AcroFormFieldSignature)
			{
				cVal = "signature";
			}
			else if (m_oField is AcroFormFieldText)
			{
				cVal = "text";
			}
			JavaScriptEngine.SetStringRVal(cx, cVal, ref vp);
			return true;
		}

    	/// <summary>
    	/// Reports the field's NameAlternate as the user name.
    	/// </summary>
    	public bool GetUserName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			JavaScriptEngine.SetStringRVal(cx, m_oField.NameAlternate, ref vp);
			return true;
		}

    	/// <summary>
    	/// Converts the value to a string and stores it as m_oField's NameAlternate.
    	/// </summary>
    	public bool SetUserName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
			string pVal = JavaScriptEngine.JS_GetStringBytes(cx, sval);

			m_oField.Edit();
			m_oField.NameAlternate = pVal;
			m_oField.Rebuild();
			return true;
		}

    	/// <summary>
    	/// Text fields give Value, combo boxes their text, check boxes Value, and a list box with
    	/// exactly one selection that option's export value. These strings are then typed: "12.50"
    	/// becomes 12.5, "true" becomes true, "abc" stays a string, and "" stays "". A list box
    	/// with zero or several selections returns an array of export values instead, empty for
    	/// none. Other field types give "".
    	/// </summary>
    	public bool GetValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			bool bHandled = false;
			string pVal = null;

			if (m_oField is AcroFormFieldText)
			{
				bHandled = true;
				pVal = (m_oField as AcroFormFieldText).Value;
			}
			else if (m_oField is AcroFormFieldChoiceComboBox)
			{
				bHandled = true;
				pVal = (m_oField as AcroFormFieldChoiceComboBox).GetText(true);
			}
			else if (m_oField is AcroFormFieldChoiceListBox)
			{
				AcroFormFieldChoiceListBox oListBox = m_oField as AcroFormFieldChoiceListBox;
				List<int> indices = oListBox.SelectedIndices;
				int count = indices.Count;
				if (count == 1)
				{
					bHandled = true;
					pVal = oListBox.Options[indices[0]].Value;
				}
				else
				{
					// Reached for zero selections too, which produces an empty array rather than
					// an empty string.
					string[] aVals = new string[count];
					for (int i = 0; i < count; ++i)
					{
						aVals[i] = oListBox.Options[indices[i]].Value;
					}
					IntPtr vobj = JavaScriptEngine.JS_NewArrayObject(cx, count, IntPtr.Zero);
					JavaScriptEngine.SetObjectRVal(cx, vobj, ref vp);

					for (int i = 0; i < count; ++i)
					{
						IntPtr sval = JavaScriptEngine.STRING_TO_JSVAL(JavaScriptEngine.JS_NewUCStringCopyZ(cx, aVals[i]));
						JavaScriptEngine.JS_SetElement(cx, vobj, i, ref sval);
					}
					return true;
				}
			}
			else if (m_oField is AcroFormFieldButtonCheckBox)
			{
				bHandled = true;
				pVal = (m_oField as AcroFormFieldButtonCheckBox).Value;
			}

			if (bHandled)
			{
				if (pVal == null)
					pVal = "";

				double dVal;
				// NumberStyles.Float permits sign, decimal point and exponent but no group
				// separators, so "1,000" is returned as a string.
				if (Double.TryParse(pVal, NumberStyles.Float, PDFUtil.NFI, out dVal))
				{
					// A parse that yields NaN is reported as 0 rather than NaN.
					if (Double.IsNaN(dVal))
					{
						JavaScriptEngine.JS_NewNumberValue(cx, 0, ref vp);
					}
					else
					{
						JavaScriptEngine.JS_NewNumberValue(cx, dVal, ref vp);
					}
				}
				else
				{
					bool bVal;
					// Boolean.TryParse ignores case, so "TRUE" becomes true as well.
					if (Boolean.TryParse(pVal, out bVal))
					{
						JavaScriptEngine.SetBoolRVal(cx, bVal, ref vp);
					}
					else
					{
						JavaScriptEngine.SetStringRVal(cx, pVal, ref vp);
					}
				}
			}
			else
			{
				JavaScriptEngine.SetStringRVal(cx, "", ref vp);
			}

			return true;
		}

    	/// <summary>
    	/// An array is accepted only by a multi-select list box and must hold only strings; it
    	/// replaces the selection. Other objects on other field types are ignored and still return
    	/// true. A string, number or boolean is turned into text and written according to the field
    	/// type. Null and undefined match no branch, so nothing changes.
    	/// </summary>
    	public bool SetValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!m_oJSDoc.Document.DocSecurityFlags.CanFillFormFields)
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);

			if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				if (m_oField is AcroFormFieldChoiceListBox)
				{
					AcroFormFieldChoiceListBox oListBox = m_oField as AcroFormFieldChoiceListBox;
					if (!oListBox.MultiSelect)
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);

					IntPtr vobj = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
					if (!JavaScriptEngine.JS_IsArrayObject(cx, vobj))
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);

					uint nLen = 0;
					if (!JavaScriptEngine.JS_GetArrayLength(cx, vobj, ref nLen))
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);


					List<string> aVals = new List<string>();
					for (int i = 0; i < nLen; ++i)
					{
						IntPtr pChildval = IntPtr.Zero;
						if (!JavaScriptEngine.JS_GetElement(cx, vobj, i, ref pChildval))
							return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);

						if (!JavaScriptEngine.JSVAL_IS_STRING(pChildval))
							return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
						IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, pChildval);
						aVals.Add(JavaScriptEngine.JS_GetStringBytes(cx, sval));
					}

					oListBox.SetValue(CommitKeyEnu.CommittedMouse, aVals, true, false);
				}
			}
			else
			{
				string pVal = null;
				bool bHandled = false;

				if (JavaScriptEngine.JSVAL_IS_STRING(vp))
				{
					bHandled = true;
					IntPtr sval = JavaScriptEngine.JS_ValueToString(cx, vp);
					pVal = JavaScriptEngine.JS_GetStringBytes(cx, sval);
				}
				else if (JavaScriptEngine.JSVAL_IS_NUMBER(vp))
				{
					bHandled = true;
					double dVal = 0;
					JavaScriptEngine.JS_ValueToNumber(cx, vp, ref dVal);
					// Numbers are formatted with the same number format that GetValue parses with,
					// so a number written here reads back as a number.
					pVal = dVal.ToString(PDFUtil.NFI);
				}
				else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
				{
					bHandled = true;
					pVal = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp) ? "true" : "false";
				}

				if (bHandled)
				{
					if (pVal == null) pVal = "";
					// CRLF is replaced before lone LF so that each CRLF becomes one CR rather than
					// two. For example, "a\r\nb\nc" becomes "a\rb\rc".
					pVal = pVal.Replace("\r\n", "\r");
					pVal = pVal.Replace("\n", "\r");

					if (m_oField is AcroFormFieldText)
					{
						(m_oField as AcroFormFieldText).SetValue(CommitKeyEnu.CommittedMouse, pVal, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
					}
					else if (m_oField is AcroFormFieldChoiceComboBox)
					{
						AcroFormFieldChoiceComboBox oComboBox = m_oField as AcroFormFieldChoiceComboBox;
						List<string> aVals = new List<string>();
						aVals.Add(pVal);
						oComboBox.SetValue(CommitKeyEnu.CommittedMouse, aVals, true, false);
					}
					else if (m_oField is AcroFormFieldChoiceListBox)
					{
						AcroFormFieldChoiceListBox oListBox = m_oField as AcroFormFieldChoiceListBox;
						//check that its a valid option
						bool bValid = false;
						// The text must equal an option's export Value exactly, with ordinal and
						// case-sensitive string equality. Display text does not match, and no
						// match gives InvalidSetError.
						foreach (AcroFormFieldChoice.ChoiceOptionItem item in oListBox.Options)
						{
							if (item.Value == pVal)
							{
								bValid = true;
								break;
							}
						}
						if (!bValid)
							return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);

						List<string> aVals = new List<string>();
						aVals.Add(pVal);
						oListBox.SetValue(CommitKeyEnu.CommittedMouse, aVals, true, false);
					}
					else if (m_oField is AcroFormFieldButtonCheckBox)
					{
						(m_oField as AcroFormFieldButtonCheckBox).Value = pVal;
					}
				}
			}

			return true;
		}

    	/// <summary>
    	/// Uses the same sources as GetValue but always returns a string, with no number or boolean
    	/// conversion. A list box with zero or several selections gives "" rather than an array.
    	/// Field types with no value source give InvalidGetError, whereas GetValue returns "".
    	/// </summary>
    	public bool GetValueAsString(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			bool bHandled = false;
			string pVal = null;

			if (m_oField is AcroFormFieldText)
			{
				bHandled = true;
				pVal = (m_oField as AcroFormFieldText).Value;
			}
			else if (m_oField is AcroFormFieldChoiceComboBox)
			{
				bHandled = true;
				pVal = (m_oField as AcroFormFieldChoiceComboBox).GetText(true);
			}
			else if (m_oField is AcroFormFieldChoiceListBox)
			{
				bHandled = true;
				AcroFormFieldChoiceListBox oListBox = m_oField as AcroFormFieldChoiceListBox;
				List<int> indices = oListBox.SelectedIndices;
				if (indices.Count == 1)
				{
					pVal = oListBox.Options[indices[0]].Value;
				}
			}
			else if (m_oField is AcroFormFieldButtonCheckBox)
			{
				bHandled = true;
				pVal = (m_oField as AcroFormFieldButtonCheckBox).Value;
			}

			if (bHandled)
			{
				if (pVal == null)
					pVal = "";
				JavaScriptEngine.SetStringRVal(cx, pVal, ref vp);
			}
			else
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidGetError);
			}


			return true;
		}

    #endregion // Properties
   }

   #endregion // JSField
}
