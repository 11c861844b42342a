/*
 * Exposes one form field to the embedded JavaScript engine as a "Field" object, through native
 * method and property callbacks that BuildMethods and BuildProperties register by name. Some
 * groups of callbacks are registered only when the wrapped field is a text, choice, check box,
 * pushbutton or signature field, because their handlers cast to that subtype. Most setters check
 * the document's form-fill permission, then validate and convert the incoming engine value. They
 * apply the change through UpdateWidgets, which wraps each widget in the field tree in Edit and
 * Rebuild, or through UpdateFormFields, which does the same for each field. Getters usually read
 * through GetWidget or GetTerminalField, which step into a single nameless kid so that a field
 * with one merged widget behaves like a terminal field. Icon wrappers are cached per appearance
 * state and registered with the owning JSDoc, and Close removes this wrapper from the JSDoc cache
 * by its name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Forms;
using System.Globalization;
using DradeZa.Util;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using Mirilix.Properties;

namespace Mirilix.JavaScript
{
	/// <summary>
	/// Each instance wraps exactly one AcroFormField and keeps no copy of its data, so every getter
	/// reads the live field or widget state at call time and every setter writes straight through
	/// to the document model.
	/// </summary>
	public class JSField : JSObject
	{
		/// <summary>
		/// Callback run on each widget that UpdateWidgets or UpdateWidgetsWithoutEdit reaches. The
		/// value arrives boxed as object, and each handler casts it back to the exact type its
		/// setter boxed, so a setter and its handler must agree on that type or the cast throws.
		/// </summary>
		private delegate void UpdateWidgetHanlder(AnnotationWidget pWidget, object pValue);
		/// <summary>
		/// Callback run on each field that UpdateFormFields visits; the same boxing rule applies as
		/// for the widget handler.
		/// </summary>
		private delegate void UpdateFormFieldHandler(AcroFormField pField, object pValue);

		/// <summary>
		/// Static, so it is shared by every field wrapper. While true, SetFocus only records its
		/// field in DELAY_FOCUS_FIELD instead of asking the document to focus it. A second SetFocus
		/// made while the flag is set overwrites the first recorded field.
		/// </summary>
		public static bool DELAY_FOCUS = false;
		/// <summary>
		/// Last field whose focus request was deferred by SetFocus; this class only writes it and
		/// never clears it.
		/// </summary>
		public static AcroFormField DELAY_FOCUS_FIELD = null;

		/// <summary>
		/// Owning document wrapper: supplies the document and its security flags, the registries
		/// used for field and icon objects, and the cache entry that Close removes.
		/// </summary>
		private JSDoc jsDoc = null;
		/// <summary>
		/// Field exposed to scripts. Its runtime type decides which methods and properties are
		/// registered and which branch GetType, GetValue and SetValue take.
		/// </summary>
		private AcroFormField formField = null;
		/// <summary>
		/// Key under which the JSDoc caches this wrapper; Close passes it back to RemoveFromCache.
		/// </summary>
		private string fieldName;

		/// <summary>
		/// Per-state icon wrappers for normal, down and rollover. ButtonGetIcon fills them lazily
		/// so repeated calls return the same script object, UpdateIcon replaces them, and a
		/// successful ButtonImportIcon clears all three.
		/// </summary>
		private JSIcon iconNormal = null;
		private JSIcon iconDown = null;
		private JSIcon iconRollover = null;

		#region Constructors

		/// <summary>
		/// Stores the owning document, the wrapped field and the cache name; the icon caches start
		/// empty until ButtonGetIcon, ButtonSetIcon or UpdateIcon fill them.
		/// </summary>
		public JSField(JSDoc pJSDoc, AcroFormField pField, string pName)
		{
			this.jsDoc = pJSDoc;
			this.formField = pField;
			this.fieldName = pName;

			this.iconNormal = null;
			this.iconDown = null;
			this.iconRollover = null;
		}

		#endregion

		#region init

		/// <summary>
		/// Reported to the base class as the class name. Every field wrapper reports "Field"
		/// whatever its subtype; scripts tell subtypes apart through the type property handled by
		/// GetType.
		/// </summary>
		protected override string ClassName
		{
			get { return "Field"; }
		}

		/// <summary>
		/// Removes this wrapper from the JSDoc cache under fieldName before the base class closes
		/// it, so the cache does not keep handing out a closed wrapper for that name.
		/// </summary>
		public override void Close()
		{
			this.jsDoc.RemoveFromCache(this.fieldName);

			base.Close();
		}

		#endregion

		#region Utils

		public AcroFormField AcroFormField
		{
			get { return this.formField; }
		}

		/// <summary>
		/// Walks the field and all its descendants depth first. Each field that has a widget gets
		/// the handler call wrapped in that widget's Edit and Rebuild, so the change is recorded
		/// and the widget's appearance is regenerated. Fields without a widget are skipped, but
		/// their kids are still visited. Example: a parent with no widget and two nameless kid
		/// widgets runs the handler twice, once for each kid, each with its own Edit/Rebuild pair.
		/// </summary>
		private void UpdateWidgets(AcroFormField pField, JSField.UpdateWidgetHanlder pHandler, object pValue)
		{
			AnnotationWidget annotationWidget = pField.Widget;
			if (annotationWidget != null)
			{
				// Edit must come before the handler changes anything, and Rebuild after it, so the
				// whole modification lands inside one edit of this widget.
				annotationWidget.Edit();
				pHandler.Invoke(annotationWidget, pValue);
				annotationWidget.Rebuild();
			}
			// The recursion runs whether or not this level had a widget, so a value set on a
			// parent reaches every widget below it.
			foreach (AcroFormField acroFormField in pField.Kids)
			{
				this.UpdateWidgets(acroFormField, pHandler, pValue);
			}
		}

		/// <summary>
		/// Same depth-first walk as UpdateWidgets, but the handler runs without Edit or Rebuild
		/// around it. SetHidden uses it when form filling is not permitted, so the hidden flag
		/// still changes on each widget without the edit bracket.
		/// </summary>
		private void UpdateWidgetsWithoutEdit(AcroFormField pField, JSField.UpdateWidgetHanlder pHandler, object pValue)
		{
			AnnotationWidget annotationWidget = pField.Widget;
			if (annotationWidget != null)
			{
				pHandler.Invoke(annotationWidget, pValue);
			}
			foreach (AcroFormField acroFormField in pField.Kids)
			{
				this.UpdateWidgetsWithoutEdit(acroFormField, pHandler, pValue);
			}
		}

		/// <summary>
		/// Applies the handler to the field itself and then to every descendant, each wrapped in
		/// that field's own Edit and Rebuild. Unlike UpdateWidgets it does not look at widgets, so
		/// parent fields without a widget are changed too; it is used for field-level flags such as
		/// readonly, required, editable, commitOnSelChange and fileSelect.
		/// </summary>
		private void UpdateFormFields(AcroFormField pField, JSField.UpdateFormFieldHandler pHandler, object pValue)
		{
			pField.Edit();
			pHandler.Invoke(pField, pValue);
			pField.Rebuild();
			foreach (AcroFormField acroFormField in pField.Kids)
			{
				this.UpdateFormFields(acroFormField, pHandler, pValue);
			}
		}

		/// <summary>
		/// Picks the widget that stands for this field. When the field has exactly one kid and that
		/// kid has an empty partial name, the kid is the widget part of the field and its Widget is
		/// returned. In every other case the field's own Widget is returned, which can be null.
		/// Example: a field with two nameless kids returns its own Widget, not either kid's, and
		/// callers such as GetDisplay turn a null result into a reference error.
		/// </summary>
		private AnnotationWidget GetWidget(AcroFormField pField)
		{
			if (pField.Kids.Count == 1)
			{
				AcroFormField acroFormField = pField.Kids[0];
				if (string.IsNullOrEmpty(acroFormField.NamePartial))
				{
					return acroFormField.Widget;
				}
			}
			return pField.Widget;
		}

		/// <summary>
		/// Same rule as GetWidget but returns the field: a single nameless kid is the terminal
		/// field, otherwise the field itself. Getters and setters that read flags from the terminal
		/// field use this so that the merged field and its lone widget kid are treated as one.
		/// </summary>
		private AcroFormField GetTerminalField(AcroFormField pField)
		{
			if (pField.Kids.Count == 1)
			{
				AcroFormField acroFormField = pField.Kids[0];
				if (string.IsNullOrEmpty(acroFormField.NamePartial))
				{
					return acroFormField;
				}
			}
			return pField;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Registers each native method under its script name together with the number passed as
		/// the third argument. Methods that cast to a subtype are registered only when the wrapped
		/// field is of that subtype, so a text field never receives checkThisBox or setItems. The
		/// base finalizer is called once after all registrations, and true is returned.
		/// </summary>
		protected override bool BuildMethods()
		{
			this.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonGetCaption), "buttonGetCaption", 0);
			this.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonSetCaption), "buttonSetCaption", 1);
			this.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonGetIcon), "buttonGetIcon", 0);
			this.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonSetIcon), "buttonSetIcon", 1);
			this.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonImportIcon), "buttonImportIcon", 0);
			this.BuildMethod(new JavaScriptEngine.JSNative(this.BrowseForFileToSubmit), "browseForFileToSubmit", 0);
			this.BuildMethod(new JavaScriptEngine.JSNative(this.GetArray), "getArray", 0);
			// The item methods below all cast to AcroFormFieldChoice, so they are registered only
			// when that type test succeeds.
			if (this.formField is AcroFormFieldChoice)
			{
				this.BuildMethod(new JavaScriptEngine.JSNative(this.ClearItems), "clearItems", 0);
				this.BuildMethod(new JavaScriptEngine.JSNative(this.GetItemAt), "getItemAt", 1);
				this.BuildMethod(new JavaScriptEngine.JSNative(this.InsertItemAt), "insertItemAt", 1);
				this.BuildMethod(new JavaScriptEngine.JSNative(this.SetItems), "setItems", 1);
				this.BuildMethod(new JavaScriptEngine.JSNative(this.DeleteItemAt), "deleteItemAt", 0);
			}
			// Check box and radio fields share the AcroFormFieldButtonCheckBox class, as GetType
			// shows, so both receive these methods; each method branches on the Radio flag where
			// it needs to.
			if (this.formField is AcroFormFieldButtonCheckBox)
			{
				this.BuildMethod(new JavaScriptEngine.JSNative(this.CheckThisBox), "checkThisBox", 1);
				this.BuildMethod(new JavaScriptEngine.JSNative(this.DefaultIsChecked), "defaultIsChecked", 1);
				this.BuildMethod(new JavaScriptEngine.JSNative(this.IsBoxChecked), "isBoxChecked", 1);
				this.BuildMethod(new JavaScriptEngine.JSNative(this.IsDefaultChecked), "isDefaultChecked", 1);
			}
			// getLock and setLock read and write the signature field's lock action and field list,
			// so they exist only on signature fields.
			if (this.formField is AcroFormFieldSignature)
			{
				this.BuildMethod(new JavaScriptEngine.JSNative(this.GetLock), "getLock", 0);
				this.BuildMethod(new JavaScriptEngine.JSNative(this.SetLock), "setLock", 1);
			}
			this.BuildMethod(new JavaScriptEngine.JSNative(this.SetFocus), "setFocus", 0);
			this.BuildMethod(new JavaScriptEngine.JSNative(this.SetAction), "setAction", 2);

			base.BuildMethodsFinalizer();

			return true;
		}

		/// <summary>
		/// Returns the caption of one appearance state of the field's widget. The optional integer
		/// selects the state: 1 is down, 2 is rollover, and 0 or any other integer is normal. A
		/// null caption is returned as an empty string. A reference error is raised when neither
		/// the field nor its single nameless kid has a widget.
		/// </summary>
		public bool ButtonGetCaption(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			int num = 0;
			uint num4 = argc;
			// More than one argument is rejected; with no argument the state stays 0, which reads
			// the normal caption.
			if (num4 > 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			if (num4 == 1u)
			{
				var num2 = argv[0];
				if (!JavaScriptEngine.JSVAL_IS_INT(num2))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				num = JavaScriptEngine.JSVAL_TO_INT(num2);
			}
			AnnotationWidget annotationWidget = GetWidget(this.formField);
			if (annotationWidget == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.ReferenceError);
			}
			string text = null;
			// The default branch also catches out-of-range states such as 5 or -1, so they read
			// the normal caption instead of raising an error.
			switch (num)
			{
				default:
					{
						text = annotationWidget.CaptionNormal;
						break;
					}
				case 1:
					{
						text = annotationWidget.CaptionDown;
						break;
					}
				case 2:
					{
						text = annotationWidget.CaptionRollover;
						break;
					}
			}
			if (text == null)
			{
				text = "";
			}
			// The caption is copied into a new engine string and returned as a string value.
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, text);
			rval = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Sets the caption of one appearance state on every widget in the field tree, not only the
		/// widget GetWidget would pick. Requires the form-fill permission, a string caption and an
		/// optional integer state using the same mapping as ButtonGetCaption. Nothing is returned
		/// to the script beyond success.
		/// </summary>
		public bool ButtonSetCaption(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			
			uint num3 = argc;
			if (num3 < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (num3 > 2u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num2 = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_STRING(num2))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			// The argument has already been checked as a string, so this conversion only yields
			// the engine string whose characters are read next.
			var val2 = JavaScriptEngine.JS_ValueToString(cx, num2);
			string pCaption = JavaScriptEngine.JS_GetStringBytes(val2);
			int num = 0;
			if (num3 == 2u)
			{
				num2 = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_INT(num2))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				num = JavaScriptEngine.JSVAL_TO_INT(num2);
			}
			// Caption and state are boxed together because the widget handler takes a single
			// value; UpdateCaption reads index 0 as the caption and index 1 as the state, so the
			// order must match.
			object[] data = new object[]
			{
				pCaption,
				num
			};
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateCaption), data);
			return true;
		}
		/// <summary>
		/// Unpacks the array built by ButtonSetCaption and writes the caption to one widget. States
		/// other than 1 and 2 write the normal caption, matching the getter.
		/// </summary>
		private void UpdateCaption(AnnotationWidget pWidget, object pValue)
		{
			object[] array = (object[])pValue;
			string text = (string)array[0];
			int num = (int)array[1];
			switch (num)
			{
				default:
					{
						pWidget.CaptionNormal = text;
						break;
					}
				case 1:
					{
						pWidget.CaptionDown = text;
						break;
					}
				case 2:
					{
						pWidget.CaptionRollover = text;
						break;
					}
			}
		}

		/// <summary>
		/// Returns a script Icon object for the requested state, or null. The first call for a
		/// state wraps the widget's form object in a new JSIcon, creates its script object and
		/// stores it with the JSDoc through StoreFieldIcon. The wrapper is cached, so later calls
		/// return its existing Pointer. Unlike the caption methods, a state outside 0 to 2 matches
		/// no case here and yields null instead of the normal icon.
		/// </summary>
		public bool ButtonGetIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			int num = 0;
			uint num5 = argc;
			if (num5 > 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			if (num5 == 1u)
			{
				var num2 = argv[0];
				if (!JavaScriptEngine.JSVAL_IS_INT(num2))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				num = JavaScriptEngine.JSVAL_TO_INT(num2);
			}
			AnnotationWidget annotationWidget = GetWidget(this.formField);
			if (annotationWidget == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.ReferenceError);
			}
			// Stays zero when the widget has no icon for the state or the index matches no case;
			// zero becomes a null result at the end.
			IntPtr intPtr = IntPtr.Zero;
			switch (num)
			{
				case 0:
					{
						// A cached wrapper is returned as is; the cache is cleared only by a
						// successful ButtonImportIcon and replaced only by UpdateIcon.
						if (this.iconNormal != null)
						{
							intPtr = this.iconNormal.Pointer;
						}
						else
						{
							FormObject formObjectNormal = annotationWidget.IconNormal;
							if (formObjectNormal != null)
							{
								this.iconNormal = new JSIcon(this.jsDoc, formObjectNormal, null);
								intPtr = this.iconNormal.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
								// The new script object is stored with the JSDoc under its
								// pointer; ButtonSetIcon later resolves incoming Icon objects
								// through the JSDoc's GetIcon.
								this.jsDoc.StoreFieldIcon(intPtr, this.iconNormal);
							}
						}
						break;
					}
				case 1:
					{
						if (this.iconDown != null)
						{
							intPtr = this.iconDown.Pointer;
						}
						else
						{
							FormObject formObjectDown = annotationWidget.IconDown;
							if (formObjectDown != null)
							{
								this.iconDown = new JSIcon(this.jsDoc, formObjectDown, null);
								intPtr = this.iconDown.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
								this.jsDoc.StoreFieldIcon(intPtr, this.iconDown);
							}
						}
						break;
					}
				case 2:
					{
						if (this.iconRollover != null)
						{
							intPtr = this.iconRollover.Pointer;
						}
						else
						{
							FormObject formObjectRollover = annotationWidget.IconRollover;
							if (formObjectRollover != null)
							{
								this.iconRollover = new JSIcon(this.jsDoc, formObjectRollover, null);
								intPtr = this.iconRollover.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
								this.jsDoc.StoreFieldIcon(intPtr, this.iconRollover);
							}
						}
						break;
					}
			}
			// No icon found maps to a script null; otherwise the object pointer is wrapped as an
			// object value.
			if (intPtr == IntPtr.Zero)
			{
				rval = JavaScriptEngine.JSVAL_NULL;
			}
			else
			{
				rval = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
			}
			return true;
		}
		/// <summary>
		/// Applies an Icon object to one appearance state of every widget in the field tree. The
		/// first argument must be an object that the JSDoc maps to a known JSIcon, otherwise a
		/// reference error. The optional second argument selects the state with the same 0/1/2
		/// mapping as the caption methods. The icon is stored again under its pointer, then
		/// UpdateIcon sets it on each widget.
		/// </summary>
		public bool ButtonSetIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			
			uint num2 = argc;
			if (num2 < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (num2 > 2u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(num))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			IntPtr intPtr = IntPtr.Zero;
			// Converting the value to an object pointer is needed before the JSDoc lookup, which
			// is keyed by that pointer; a failed conversion is reported as a type error.
			if (!JavaScriptEngine.JS_ValueToObject(cx, num, ref intPtr))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			// Only objects known to the JSDoc resolve here; any other script object, such as a
			// plain object literal, gives null and a reference error.
			JSIcon jSIcon = this.jsDoc.GetIcon(intPtr);
			if (jSIcon == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.ReferenceError);
			}
			int num3 = 0;
			if (num2 == 2u)
			{
				num = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_INT(num))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				num3 = JavaScriptEngine.JSVAL_TO_INT(num);
			}
			// Stores the icon with the JSDoc again under its own pointer before it is applied to
			// the widgets.
			this.jsDoc.StoreFieldIcon(jSIcon.Pointer, jSIcon);
			// Icon and state are boxed in this order because UpdateIcon reads index 0 as the icon
			// and index 1 as the state.
			object[] data = new object[]
			{
				jSIcon,
				num3
			};
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateIcon), data);
			return true;
		}
		/// <summary>
		/// Runs once for each widget. Besides setting the widget's icon, it replaces the cached
		/// wrapper for that state, so a following ButtonGetIcon returns the icon just set. States
		/// other than 1 and 2 go to the normal appearance.
		/// </summary>
		private void UpdateIcon(AnnotationWidget pWidget, object pValue)
		{
			object[] array = (object[])pValue;
			JSIcon jSIcon = (JSIcon)array[0];
			int num = (int)array[1];
			switch (num)
			{
				default:
					{
						this.iconNormal = jSIcon;
						pWidget.SetIcon(this.iconNormal.GetFormObject(), AnnotationWidget.AppearanceStreamEnu.Normal);
						break;
					}
				case 1:
					{
						this.iconDown = jSIcon;
						pWidget.SetIcon(this.iconDown.GetFormObject(), AnnotationWidget.AppearanceStreamEnu.Down);
						break;
					}
				case 2:
					{
						this.iconRollover = jSIcon;
						pWidget.SetIcon(this.iconRollover.GetFormObject(), AnnotationWidget.AppearanceStreamEnu.Rollover);
						break;
					}
			}
		}

		/// <summary>
		/// Imports an icon from a file into the normal appearance of the field's widget and clears
		/// the down and rollover icons. Parameters can be given positionally or by name (cPath,
		/// nPage) through ProcessOptionalParameters. A path given by the script needs script
		/// privileges; without one, an open-file dialog is shown. The script receives 0 on success,
		/// -1 when the file could not be opened, -2 for an invalid page, and 1 when the dialog is
		/// cancelled.
		/// </summary>
		public bool ButtonImportIcon(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (argc > 2u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			Dictionary<string, IntPtr> dictionary = base.ProcessOptionalParameters(cx, argc, argv, new string[]
			{
				"cPath",
				"nPage"
			});
			string path = null;
			IntPtr item;
			// Only a path supplied by the script needs privileges; a file chosen by the user in
			// the dialog does not.
			if (dictionary.TryGetValue("cPath", out item))
			{
				if (!this.formField.Document.JavaScriptContext.HasPrivileges())
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
				}
				if (JavaScriptEngine.JSVAL_IS_STRING(item))
				{
					var val = JavaScriptEngine.JS_ValueToString(cx, item);
					path = JavaScriptEngine.JS_GetStringBytes(val);
				}
				else
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
			}
			// The page index defaults to 0 and is handed to ImportIcon, whose InvalidPage result
			// is reported to the script as -2.
			int pageIndex = 0;
			if (dictionary.TryGetValue("nPage", out item))
			{
				if (JavaScriptEngine.JSVAL_IS_INT(item))
				{
					pageIndex = JavaScriptEngine.JSVAL_TO_INT(item);
				}
				else
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
			}
			// No path from the script means the user picks the file; the dialog filter comes from
			// the application resources.
			if (path == null)
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = Resources.StrFilterJSIconGraphic;
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					path = openFileDialog.FileName;
				}
				else
				{
					// Cancelling returns 1 without opening an edit or changing the widget.
					rval = JavaScriptEngine.INT_TO_JSVAL(1);
					return true;
				}
			}
			if (path != null)
			{
				// Only the widget chosen by GetWidget changes here, whereas ButtonSetIcon updates
				// every widget in the tree.
				AnnotationWidget annotationWidget = GetWidget(this.formField);
				// The edit is opened before the import so the imported form object and the icon
				// changes fall within the same edit; Rebuild below runs whether or not the import
				// succeeded.
				annotationWidget.Edit();
				FormObject formObject;
				var setIconReturnEnu = AnnotationWidget.ImportIcon(this.jsDoc.Document, path, pageIndex, out formObject);
				if (setIconReturnEnu == AnnotationWidget.SetIconReturnEnu.Success)
				{
					// The cached icon wrappers no longer match the widget, so they are dropped and
					// the next ButtonGetIcon builds a fresh wrapper from the new appearance.
					this.iconNormal = null;
					this.iconDown = null;
					this.iconRollover = null;
					annotationWidget.SetIcon(formObject, AnnotationWidget.AppearanceStreamEnu.Normal);
					// Down and rollover icons are cleared so the imported image is the only icon
					// the widget keeps.
					annotationWidget.SetIcon(null, AnnotationWidget.AppearanceStreamEnu.Down);
					annotationWidget.SetIcon(null, AnnotationWidget.AppearanceStreamEnu.Rollover);
				}
				annotationWidget.Rebuild();
				// Only the three listed results set rval; any other result leaves rval as the
				// engine passed it in.
				switch (setIconReturnEnu)
				{
					case AnnotationWidget.SetIconReturnEnu.Success:
						{
							rval = JavaScriptEngine.INT_TO_JSVAL(0);
							break;
						}
					case AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile:
						{
							rval = JavaScriptEngine.INT_TO_JSVAL(-1);
							break;
						}
					case AnnotationWidget.SetIconReturnEnu.InvalidPage:
						{
							rval = JavaScriptEngine.INT_TO_JSVAL(-2);
							break;
						}
				}
			}
			else
			{
				rval = JavaScriptEngine.INT_TO_JSVAL(-1);
			}
			return true;
		}

		/// <summary>
		/// Checks or unchecks one widget addressed by index. Takes a required integer index and an
		/// optional boolean that defaults to true. A field with no kids accepts only index 0 and
		/// changes itself; otherwise the index selects a kid, with 0 meaning the first kid. Radio
		/// buttons cannot be unchecked this way and give a general error. Example: a radio group
		/// with three kids and checkThisBox(2) checks the third kid.
		/// </summary>
		public bool CheckThisBox(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			
			uint num2 = argc;
			if (num2 < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (num2 > 2u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(num))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			int num3 = JavaScriptEngine.JSVAL_TO_INT(num);
			bool flag = true;
			if (num2 == 2u)
			{
				num = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(num))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				flag = JavaScriptEngine.JSVAL_TO_BOOLEAN(num);
			}
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
			// The radio check runs here on the parent and again below on the chosen kid, so
			// unchecking is refused whichever of the two carries the Radio flag.
			if (acroFormFieldButtonCheckBox.Radio && !flag)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.GeneralError);
			}
			// A kid-less field with an index other than 0 falls to the else branch, where a kid
			// count of 0 makes every index a range error.
			if (acroFormFieldButtonCheckBox.Kids.Count == 0 && num3 == 0)
			{
				acroFormFieldButtonCheckBox.Checked = flag;
			}
			else
			{
				if (num3 < 0 || num3 >= acroFormFieldButtonCheckBox.Kids.Count)
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.RangeError);
				}
				// The kid is cast to the check box type; the rest of the branch treats it as such.
				acroFormFieldButtonCheckBox = (acroFormFieldButtonCheckBox.Kids[num3] as AcroFormFieldButtonCheckBox);
				if (acroFormFieldButtonCheckBox.Radio && !flag)
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.GeneralError);
				}
				acroFormFieldButtonCheckBox.Checked = flag;
			}
			return true;
		}
		/// <summary>
		/// Sets the default checked state of one widget, addressed by index exactly as in
		/// CheckThisBox. Unlike CheckThisBox it does not check the form-fill permission and does
		/// not refuse false on radio buttons, so a radio widget can be given an unchecked default.
		/// </summary>
		public bool DefaultIsChecked(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			
			uint num2 = argc;
			if (num2 < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (num2 > 2u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(num))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			int num3 = JavaScriptEngine.JSVAL_TO_INT(num);
			bool flag = true;
			if (num2 == 2u)
			{
				num = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(num))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				flag = JavaScriptEngine.JSVAL_TO_BOOLEAN(num);
			}
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
			
			// Same addressing rule as CheckThisBox: index 0 on a kid-less field writes the field
			// itself, any other case needs a valid kid index.
			if (acroFormFieldButtonCheckBox.Kids.Count == 0 && num3 == 0)
			{
				acroFormFieldButtonCheckBox.DefaultChecked = flag;
			}
			else
			{
				if (num3 < 0 || num3 >= acroFormFieldButtonCheckBox.Kids.Count)
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.RangeError);
				}
				acroFormFieldButtonCheckBox = (acroFormFieldButtonCheckBox.Kids[num3] as AcroFormFieldButtonCheckBox);
				acroFormFieldButtonCheckBox.DefaultChecked = flag;
			}
			return true;
		}
		/// <summary>
		/// Removes every option of the choice field. The terminal field is used, so a choice field
		/// with one nameless kid clears the kid's list. Any argument is rejected with an
		/// argument-count error.
		/// </summary>
		public bool ClearItems(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (argc != 0u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.formField) as AcroFormFieldChoice;
			acroFormFieldChoice.ClearOptions();

			return true;
		}
		/// <summary>
		/// Registered only for choice fields, since it casts to a choice field. With no argument, or
		/// with -1, it deletes the currently selected option. An index outside the option list
		/// raises a range error.
		/// </summary>
		public bool DeleteItemAt(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (argc > 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			int num = -1;
			if (argc > 0u)
			{
				var num2 = argv[0];
				if (!JavaScriptEngine.JSVAL_IS_INT(num2))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				num = JavaScriptEngine.JSVAL_TO_INT(num2);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.formField) as AcroFormFieldChoice;
			if (acroFormFieldChoice == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.GeneralError);
			}
			// -1 stands for the current selection; if SelectedIndex is itself negative, the range
			// check below raises a range error.
			if (num == -1)
			{
				num = acroFormFieldChoice.SelectedIndex;
			}
			// Valid indices run from 0 to the option count minus one; for example, with four
			// options, 4 is out of range.
			if (num >= 0 && num < acroFormFieldChoice.Options.Count)
			{
				acroFormFieldChoice.DeleteOption(num);
				return true;
			}
			return JSField.ThrowError(cx, JSField.JSErrorEnum.RangeError);
		}
		/// <summary>
		/// Lets the user pick a file whose path becomes the value of a file-select text field.
		/// Fields that are not text fields, or text fields without the FileSelect flag, give a
		/// general error. On OK the full path is written as the field's text with a mouse commit
		/// and a fixed default style string; cancelling changes nothing and still returns true.
		/// </summary>
		public bool BrowseForFileToSubmit(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldText acroFormFieldText = this.formField as AcroFormFieldText;
			if (acroFormFieldText == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.GeneralError);
			}
			if (!acroFormFieldText.FileSelect)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.GeneralError);
			}
			OpenFileDialog openFileDialog = new OpenFileDialog();
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				acroFormFieldText.SetTextValue(CommitKeyEnu.CommittedMouse, openFileDialog.FileName, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
			}
			return true;
		}
		/// <summary>
		/// Returns a script array holding a Field object for each terminal field under this one, in
		/// the order CollectTerminalFields finds them. Each element is obtained from the JSDoc by
		/// the terminal field's full name. The array is assigned to rval first and then filled in
		/// place by index.
		/// </summary>
		public bool GetArray(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			List<AcroFormField> list = new List<AcroFormField>();
			this.CollectTerminalFields(this.formField, list);
			var val = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
			rval = JavaScriptEngine.OBJECT_TO_JSVAL(val);
			for (int i = 0; i < list.Count; i++)
			{
				AcroFormField acroFormField = list[i];
				IntPtr intPtr = this.jsDoc.GetField(acroFormField.NameFull);
				var item = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
				JavaScriptEngine.JS_SetElement(cx, val, i, ref item);
			}
			return true;
		}
		/// <summary>
		/// Collects terminal fields: a field counts as terminal when it has a partial name and none
		/// of its kids has one, because nameless kids are only widget parts of that field. A field
		/// with no partial name, or with at least one named kid, is not added and its kids are
		/// searched instead. Example: a named parent "a" with named kids "b" and "c", each holding
		/// one nameless widget kid, yields a.b and a.c; a nameless root recurses straight into its
		/// kids.
		/// </summary>
		private void CollectTerminalFields(AcroFormField pField, List<AcroFormField> pList)
		{
			if (!string.IsNullOrEmpty(pField.NamePartial))
			{
				bool flag = false;
				// One named kid is enough to make this field a branch rather than a leaf.
				foreach (AcroFormField acroFormField in pField.Kids)
				{
					if (!string.IsNullOrEmpty(acroFormField.NamePartial))
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					pList.Add(pField);
					return;
				}
			}
			foreach (AcroFormField acroFormField2 in pField.Kids)
			{
				this.CollectTerminalFields(acroFormField2, pList);
			}
		}
		/// <summary>
		/// Returns one option's export value, or its displayed text when the optional boolean is
		/// false. The index must be an integer between 0 and the option count minus one, otherwise
		/// a range error. A null value is returned as an empty string.
		/// </summary>
		public bool GetItemAt(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (argc > 2u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(num))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			int index = JavaScriptEngine.JSVAL_TO_INT(num);
			// true, the default, selects the export value; false selects the display text.
			bool flag = true;
			if (argc == 2u)
			{
				num = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(num))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				flag = JavaScriptEngine.JSVAL_TO_BOOLEAN(num);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.formField) as AcroFormFieldChoice;
			// Options are read from the terminal field, so a choice field with one nameless kid
			// uses the kid's list.
			List<AcroFormFieldChoice.ChoiceOptionItem> options = acroFormFieldChoice.Options;
			if (index < 0 || index >= options.Count)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.RangeError);
			}
			
			AcroFormFieldChoice.ChoiceOptionItem choiceOptionItem = options[index];
			string value;
			if (flag)
			{
				value = choiceOptionItem.Value;
			}
			else
			{
				value = choiceOptionItem.Option;
			}
			if (value == null)
			{
				value = "";
			}
			var val2 = JavaScriptEngine.JS_NewUCStringCopyZ(cx, value);
			rval = JavaScriptEngine.STRING_TO_JSVAL(val2);
			return true;
		}
		/// <summary>
		/// Returns null when the signature field has no lock action set. Otherwise a new Lock
		/// object is built on each call from the current action and field list, so two reads return
		/// two separate objects.
		/// </summary>
		public bool GetLock(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc != 0u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			AcroFormFieldSignature acroFormFieldSignature = this.formField as AcroFormFieldSignature;
			if (acroFormFieldSignature.LockAction == AcroFormFieldSignature.LockActionEnum.None)
			{
				rval = JavaScriptEngine.JSVAL_NULL;
				return true;
			}
			JSLock jSLock = new JSLock(acroFormFieldSignature.LockAction, acroFormFieldSignature.LockFields);
			var val = jSLock.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
			rval = JavaScriptEngine.OBJECT_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Inserts an option and makes it the selection. cName is required and converted to a
		/// string; cExport is optional and a script null counts as absent; nIdx defaults to 0, the
		/// front of the list, and a negative value appends. Example: with three options, nIdx -1
		/// becomes 3, so the new option goes at the end and is selected. The selection change is
		/// bracketed by the terminal widget's Edit and Rebuild only when AddOption reports success.
		/// </summary>
		public bool InsertItemAt(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			Dictionary<string, IntPtr> dictionary = base.ProcessOptionalParameters(cx, argc, argv, new string[]
			{
				"cName",
				"cExport",
				"nIdx"
			});
			string text = null;
			IntPtr item;
			// A missing cName is the only case that raises an error here; any other value,
			// including a number, is converted to its string form.
			if (dictionary.TryGetValue("cName", out item))
			{
				var val = JavaScriptEngine.JS_ValueToString(cx, item);
				text = JavaScriptEngine.JS_GetStringBytes(val);
			}
			else
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			string exportValue = null;
			// Leaving exportValue null lets AddOption decide the export value for an option given
			// only by name.
			if (dictionary.TryGetValue("cExport", out item) && !JavaScriptEngine.JSVAL_IS_NULL(item))
			{
				var val2 = JavaScriptEngine.JS_ValueToString(cx, item);
				exportValue = JavaScriptEngine.JS_GetStringBytes(val2);
			}
			int num = 0;
			if (dictionary.TryGetValue("nIdx", out item))
			{
				num = JavaScriptEngine.JSVAL_TO_INT(item);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.formField) as AcroFormFieldChoice;
			// Negative indices are turned into the option count, which is one past the last index,
			// so the option is appended.
			if (num < 0)
			{
				num = acroFormFieldChoice.Options.Count;
			}
			if (acroFormFieldChoice.AddOption(text, exportValue, num))
			{
				acroFormFieldChoice.Widget.Edit();
				acroFormFieldChoice.SelectedIndex = num;
				acroFormFieldChoice.Widget.Rebuild();
			}

			return true;
		}
		/// <summary>
		/// Returns whether the widget at the index is checked, with the same addressing as
		/// CheckThisBox: index 0 on a kid-less field reads the field, otherwise the index must be a
		/// valid kid position or a range error is raised. Exactly one integer argument is accepted.
		/// </summary>
		public bool IsBoxChecked(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (argc > 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(num))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			int num2 = JavaScriptEngine.JSVAL_TO_INT(num);

			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
			if (acroFormFieldButtonCheckBox.Kids.Count == 0 && num2 == 0)
			{
				rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldButtonCheckBox.Checked);
				return true;
			}
			if (num2 < 0 || num2 >= acroFormFieldButtonCheckBox.Kids.Count)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.RangeError);
			}
			rval = JavaScriptEngine.BOOLEAN_TO_JSVAL((acroFormFieldButtonCheckBox.Kids[num2] as AcroFormFieldButtonCheckBox).Checked);
			return true;
		}
		/// <summary>
		/// Same as IsBoxChecked but reads DefaultChecked, the state the widget resets to.
		/// </summary>
		public bool IsDefaultChecked(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (argc < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (argc > 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(num))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			int num2 = JavaScriptEngine.JSVAL_TO_INT(num);

			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
			if (acroFormFieldButtonCheckBox.Kids.Count == 0 && num2 == 0)
			{
				rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldButtonCheckBox.DefaultChecked);
				return true;
			}
			if (num2 < 0 || num2 >= acroFormFieldButtonCheckBox.Kids.Count)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.RangeError);
			}
			rval = JavaScriptEngine.BOOLEAN_TO_JSVAL((acroFormFieldButtonCheckBox.Kids[num2] as AcroFormFieldButtonCheckBox).DefaultChecked);
			return true;
		}
		/// <summary>
		/// Either defers focus by storing the field in the static DELAY_FOCUS_FIELD or asks the
		/// document collection to focus the terminal field at once. The deferred path stores the
		/// field as wrapped, without resolving a nameless kid, while the immediate path resolves it
		/// first. Arguments are ignored.
		/// </summary>
		public bool SetFocus(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (JSField.DELAY_FOCUS)
			{
				JSField.DELAY_FOCUS_FIELD = this.formField;
			}
			else
			{
				this.jsDoc.Document.Documents.DoFormFieldDoFocus(this.GetTerminalField(this.formField));
			}
			return true;
		}
		/// <summary>
		/// Replaces every option of the choice field with the array argument. Each element is
		/// either a two-element array read as [display text, export value], or any other value
		/// converted to a string used as display text with no export value. An empty result, a
		/// nested array of another length or a failed string conversion is a type error. A
		/// non-object argument returns false without raising a named error.
		/// </summary>
		public bool SetItems(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			uint num2 = argc;
			if (num2 < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (num2 > 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(num))
			{
				return false;
			}
			IntPtr array = JavaScriptEngine.JSVAL_TO_OBJECT(num);
			if (JavaScriptEngine.JS_IsArrayObject(cx, array))
			{
				uint num3 = 0u;
				// An unsigned length cannot be negative, so only the success of JS_GetArrayLength
				// decides this test.
				if (JavaScriptEngine.JS_GetArrayLength(cx, array, ref num3) && num3 >= 0u)
				{
					List<AcroFormFieldChoice.ChoiceOptionItem> list = new List<AcroFormFieldChoice.ChoiceOptionItem>();
					for (int i = 0; i < (long)((ulong)num3); i++)
					{
						IntPtr map = IntPtr.Zero;
						// Elements that the engine cannot fetch are skipped rather than failing
						// the call, so they simply contribute no option.
						if (JavaScriptEngine.JS_GetElement(cx, array, i, ref map))
						{
							string optionValue = null;
							string optionExportValue = null;
							if (JavaScriptEngine.JSVAL_IS_OBJECT(map))
							{
								IntPtr map2 = JavaScriptEngine.JSVAL_TO_OBJECT(map);
								if (!JavaScriptEngine.JS_IsArrayObject(cx, map2))
								{
									return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
								}
								uint num4 = 0u;
								if (!JavaScriptEngine.JS_GetArrayLength(cx, map2, ref num4))
								{
									return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
								}
								// Nested arrays must hold exactly two entries, display text then
								// export value; for example [["One","1"],["Two","2"]] gives two
								// options with export values "1" and "2".
								if (num4 != 2u)
								{
									return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
								}
								IntPtr ptr = IntPtr.Zero;
								IntPtr ptr2 = IntPtr.Zero;
								if (!JavaScriptEngine.JS_GetElement(cx, map2, 0, ref ptr))
								{
									return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
								}
								if (!JavaScriptEngine.JS_GetElement(cx, map2, 1, ref ptr2))
								{
									return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
								}
								var val = JavaScriptEngine.JS_ValueToString(cx, ptr);
								if (val == IntPtr.Zero)
								{
									return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
								}
								optionValue = JavaScriptEngine.JS_GetStringBytes(val);
								var val2 = JavaScriptEngine.JS_ValueToString(cx, ptr2);
								if (val2 == IntPtr.Zero)
								{
									return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
								}
								optionExportValue = JavaScriptEngine.JS_GetStringBytes(val2);
							}
							else
							{
								// A plain element such as "Red" or 5 becomes an option whose
								// display text is that string and whose export value is left null.
								var val3 = JavaScriptEngine.JS_ValueToString(cx, map);
								if (val3 == IntPtr.Zero)
								{
									return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
								}
								optionValue = JavaScriptEngine.JS_GetStringBytes(val3);
							}
							// The export value is passed first and the display text second, the
							// reverse of the [text, export] order inside the nested arrays.
							AcroFormFieldChoice.ChoiceOptionItem item = new AcroFormFieldChoice.ChoiceOptionItem(optionExportValue, optionValue);
							list.Add(item);
						}
					}
					// An empty input array, or one whose elements were all skipped, ends here as a
					// type error rather than clearing the list.
					if (list.Count == 0)
					{
						return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
					}
					// Options are set on the wrapped field itself, not on the terminal field that
					// ClearItems and GetItemAt use.
					AcroFormFieldChoice acroFormFieldChoice = this.formField as AcroFormFieldChoice;
					acroFormFieldChoice.SetOptions(list);
					return true;
				}
			}
			return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
		}

		/// <summary>
		/// Sets the lock of an unsigned signature field. Requires script privileges and the
		/// form-fill permission, and a field that already holds a signature gives a general error.
		/// The single argument is an object: its action property is parsed by JSLock.TryParseAction
		/// and its optional fields property by JSLock.TryParseFields. Any action other than All
		/// needs a field list, otherwise a general error. On success the lock is written inside an
		/// Edit/Rebuild of the field and the script receives true.
		/// </summary>
		public bool SetLock(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.formField.Document.JavaScriptContext.HasPrivileges())
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldSignature acroFormFieldSignature = this.formField as AcroFormFieldSignature;
			if (acroFormFieldSignature.Signature != null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.GeneralError);
			}
			if (argc < 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (argc > 1u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var num = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(num))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			IntPtr array = JavaScriptEngine.JSVAL_TO_OBJECT(num);
			IntPtr ptr = IntPtr.Zero;
			JavaScriptEngine.JS_LookupUCProperty(cx, array, "action", ref ptr);
			// A missing action property reads as void and is a type error.
			if (JavaScriptEngine.JSVAL_IS_VOID(ptr))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			
			AcroFormFieldSignature.LockActionEnum lockActionEnum;
			if (!JSLock.TryParseAction(cx, ptr, out lockActionEnum))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			// The pointer is reset before the second lookup so the fields check starts from a
			// fresh value.
			ptr = IntPtr.Zero;
			List<string> lockFields = null;
			JavaScriptEngine.JS_LookupUCProperty(cx, array, "fields", ref ptr);
			// A missing fields property is accepted here and leaves lockFields null; a present but
			// unparsable one is a type error.
			if (!JavaScriptEngine.JSVAL_IS_VOID(ptr) && !JSLock.TryParseFields(cx, ptr, out lockFields))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			// Only the All action can stand without a field list; any other action with no fields
			// is refused.
			if (lockActionEnum != AcroFormFieldSignature.LockActionEnum.All && lockFields == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.GeneralError);
			}
			acroFormFieldSignature.Edit();
			acroFormFieldSignature.LockAction = lockActionEnum;
			acroFormFieldSignature.LockFields = lockFields;
			acroFormFieldSignature.Rebuild();
			rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
			return true;
		}
		/// <summary>
		/// Attaches new JavaScript code to one trigger of the field. The first argument names the
		/// trigger, matched after lower-casing: mouseup, mousedown, mouseenter, mouseexit, onfocus,
		/// onblur, keystroke, validate, calculate or format. The second argument is the script
		/// text. Both must be strings, otherwise a type error.
		/// </summary>
		public bool SetAction(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (argc < 2u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.MissingArgError);
			}
			if (argc > 2u)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NumberOfArgsError);
			}
			var val = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_STRING(val))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			val = JavaScriptEngine.JSVAL_TO_STRING(val);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			val = argv[1];
			if (!JavaScriptEngine.JSVAL_IS_STRING(val))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			val = JavaScriptEngine.JSVAL_TO_STRING(val);
			string string2 = JavaScriptEngine.JS_GetStringBytes(val);
			// The edit is opened on the widget when the field has one, otherwise on the field; the
			// matching Rebuild below follows the same choice.
			if (this.formField.Widget != null)
			{
				this.formField.Widget.Edit();
			}
			else
			{
				this.formField.Edit();
			}
			// A new JavaScript action is built for each call and holds the given code; assigning
			// it replaces whatever action the trigger had.
			ActionJavaScript actionJavaScript = new ActionJavaScript(this.formField.Document);
			actionJavaScript.EditJavaScriptCode(string2);
			// Lower-casing lets names such as "MouseUp" and "mouseup" select the same trigger.
			switch (@string.ToLower())
			{
				case "mouseup":
					{
						this.formField.ActionFieldMouseUp = actionJavaScript;
						break;
					}
				case "mousedown":
					{
						this.formField.ActionFieldMouseDown = actionJavaScript;
						break;
					}
				case "mouseenter":
					{
						this.formField.ActionFieldMouseEnter = actionJavaScript;
						break;
					}
				case "mouseexit":
					{
						this.formField.ActionFieldMouseExit = actionJavaScript;
						break;
					}
				case "onfocus":
					{
						this.formField.ActionFieldOnFocus = actionJavaScript;
						break;
					}
				case "onblur":
					{
						this.formField.ActionFieldOnBlur = actionJavaScript;
						break;
					}
				case "keystroke":
					{
						this.formField.ActionFieldKeyStroke = actionJavaScript;
						break;
					}
				case "validate":
					{
						this.formField.ActionFieldValidate = actionJavaScript;
						break;
					}
				case "calculate":
					{
						this.formField.ActionFieldCalculate = actionJavaScript;
						break;
					}
				case "format":
					{
						this.formField.ActionFieldFormat = actionJavaScript;
						break;
					}
				// An unknown trigger name returns false without raising a named error, and the
				// action built above is not attached to anything.
				default:
					{
						return false;
					}
			}
			if (this.formField.Widget != null)
			{
				this.formField.Widget.Rebuild();
			}
			else
			{
				this.formField.Rebuild();
			}

			return true;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Registers getter and setter pairs by property name; read-only properties such as name,
		/// page, type, doc, numItems and valueAsString are registered without a setter. Groups cast
		/// to a subtype are added only when the wrapped field matches that subtype. The delay
		/// property is wired to the base class's GetFalse and SetNothing handlers. The base
		/// finalizer is called after every registration.
		/// </summary>
		protected override bool BuildProperties()
		{
			// Pushbutton properties read and write the widget's icon placement, scaling and
			// highlight mode.
			if (this.formField is AcroFormFieldButtonPushbutton)
			{
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonAlignX), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonAlignX), "buttonAlignX", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonAlignY), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonAlignY), "buttonAlignY", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonFitBounds), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonFitBounds), "buttonFitBounds", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonPosition), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonPosition), "buttonPosition", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonScaleHow), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonScaleHow), "buttonScaleHow", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonScaleWhen), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonScaleWhen), "buttonScaleWhen", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetHighlight), new JavaScriptEngine.JS_PropertyDelegate(this.SetHighlight), "highlight", (byte)1);
			}
			// Text-field properties cast to AcroFormFieldText in their handlers, so they are
			// registered only for text fields.
			if (this.formField is AcroFormFieldText)
			{
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetAlignment), new JavaScriptEngine.JS_PropertyDelegate(this.SetAlignment), "alignment", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetCharLimit), new JavaScriptEngine.JS_PropertyDelegate(this.SetCharLimit), "charLimit", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetComb), new JavaScriptEngine.JS_PropertyDelegate(this.SetComb), "comb", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDefaultStyle), new JavaScriptEngine.JS_PropertyDelegate(this.SetDefaultStyle), "defaultStyle", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDoNotScroll), new JavaScriptEngine.JS_PropertyDelegate(this.SetDoNotScroll), "doNotScroll", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDoNotSpellCheck), new JavaScriptEngine.JS_PropertyDelegate(this.SetDoNotSpellCheck), "doNotSpellCheck", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetFileSelect), new JavaScriptEngine.JS_PropertyDelegate(this.SetFileSelect), "fileSelect", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetMultiline), new JavaScriptEngine.JS_PropertyDelegate(this.SetMultiline), "multiline", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetPassword), new JavaScriptEngine.JS_PropertyDelegate(this.SetPassword), "password", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRichText), new JavaScriptEngine.JS_PropertyDelegate(this.SetRichText), "richText", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRichValue), new JavaScriptEngine.JS_PropertyDelegate(this.SetRichValue), "richValue", (byte)1);
			}
			// Properties for choice fields: commit behaviour, current selection and the read-only
			// item count.
			if (this.formField is AcroFormFieldChoice)
			{
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetCommmitOnSelChange), new JavaScriptEngine.JS_PropertyDelegate(this.SetCommitOnSelChange), "commitOnSelChange", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetCurrentValueIndices), new JavaScriptEngine.JS_PropertyDelegate(this.SetCurrentValueIndices), "currentValueIndices", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetNumItems), null, "numItems", (byte)3);
			}
			if (this.formField is AcroFormFieldChoiceComboBox)
			{
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetEditable), new JavaScriptEngine.JS_PropertyDelegate(this.SetEditable), "editable", (byte)1);
			}
			if (this.formField is AcroFormFieldChoiceListBox)
			{
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetMultipleSelection), new JavaScriptEngine.JS_PropertyDelegate(this.SetMultipleSelection), "multipleSelection", (byte)1);
			}
			// Check box and radio properties: export values, radios in unison and the check style.
			if (this.formField is AcroFormFieldButtonCheckBox)
			{
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetExportValues), new JavaScriptEngine.JS_PropertyDelegate(this.SetExportValues), "exportValues", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRadiosInUnison), new JavaScriptEngine.JS_PropertyDelegate(this.SetRadiosInUnison), "radiosInUnison", (byte)1);
				this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetStyle), new JavaScriptEngine.JS_PropertyDelegate(this.SetStyle), "style", (byte)1);
			}
			// The remaining properties apply to every field type and mostly work on the widget or
			// on the field's common flags.
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetBorderStyle), new JavaScriptEngine.JS_PropertyDelegate(this.SetBorderStyle), "borderStyle", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetCalcOrderIndex), new JavaScriptEngine.JS_PropertyDelegate(this.SetCalcOrderIndex), "calcOrderIndex", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDefaultValue), new JavaScriptEngine.JS_PropertyDelegate(this.SetDefaultValue), "defaultValue", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetFalse), new JavaScriptEngine.JS_PropertyDelegate(this.SetNothing), "delay", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDisplay), new JavaScriptEngine.JS_PropertyDelegate(this.SetDisplay), "display", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDoc), null, "doc", (byte)3);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetFillColor), new JavaScriptEngine.JS_PropertyDelegate(this.SetFillColor), "fillColor", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetHidden), new JavaScriptEngine.JS_PropertyDelegate(this.SetHidden), "hidden", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetLineWidth), new JavaScriptEngine.JS_PropertyDelegate(this.SetLineWidth), "lineWidth", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetName), null, "name", (byte)3);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetPage), null, "page", (byte)3);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetPrint), new JavaScriptEngine.JS_PropertyDelegate(this.SetPrint), "print", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetReadonly), new JavaScriptEngine.JS_PropertyDelegate(this.SetReadonly), "readonly", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRect), new JavaScriptEngine.JS_PropertyDelegate(this.SetRect), "rect", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRequired), new JavaScriptEngine.JS_PropertyDelegate(this.SetRequired), "required", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRotation), new JavaScriptEngine.JS_PropertyDelegate(this.SetRotation), "rotation", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetStrokeColor), new JavaScriptEngine.JS_PropertyDelegate(this.SetStrokeColor), "strokeColor", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetSubmitName), new JavaScriptEngine.JS_PropertyDelegate(this.SetSubmitName), "submitName", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetTextColor), new JavaScriptEngine.JS_PropertyDelegate(this.SetTextColor), "textColor", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetTextFont), new JavaScriptEngine.JS_PropertyDelegate(this.SetTextFont), "textFont", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetTextSize), new JavaScriptEngine.JS_PropertyDelegate(this.SetTextSize), "textSize", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetType), null, "type", (byte)3);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetUserName), new JavaScriptEngine.JS_PropertyDelegate(this.SetUserName), "userName", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetValue), new JavaScriptEngine.JS_PropertyDelegate(this.SetValue), "value", (byte)1);
			this.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetValueAsString), null, "valueAsString", (byte)3);

			base.BuildPropertiesFinalizer();

			return true;
		}

		/// <summary>
		/// Maps the terminal text field's justification to "left", "center" or "right"; any other
		/// justification value reports "left".
		/// </summary>
		public bool GetAlignment(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			string value;
			switch (acroFormFieldText.Justification)
			{
				case Annotation.JustificationEnu.Left:
					{
						value = "left";
						break;
					}
				case Annotation.JustificationEnu.Center:
					{
						value = "center";
						break;
					}
				case Annotation.JustificationEnu.Right:
					{
						value = "right";
						break;
					}
				default:
					{
						value = "left";
						break;
					}
			}
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Accepts only the lowercase names "left", "center" and "right"; anything else, including
		/// "Center", is an invalid-set error. The value is applied through UpdateWidgets, so each
		/// widget's own text field gets it.
		/// </summary>
		public bool SetAlignment(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			var val = JavaScriptEngine.JS_ValueToString(cx, vp);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			Annotation.JustificationEnu pValue;
			switch (@string)
			{
				case "left":
					{
						pValue = Annotation.JustificationEnu.Left;
						break;
					}
				case "center":
					{
						pValue = Annotation.JustificationEnu.Center;
						break;
					}
				case "right":
					{
						pValue = Annotation.JustificationEnu.Right;
						break;
					}
				default:
					{
						return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
					}
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateAlignment), pValue);
			return true;
		}
		/// <summary>
		/// Writes the justification to the field that owns the widget, so in a tree of nameless
		/// widget kids each kid field receives the value.
		/// </summary>
		private void UpdateAlignment(AnnotationWidget pWidget, object pValue)
		{
			Annotation.JustificationEnu justification = (Annotation.JustificationEnu)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.Justification = justification;
		}
		/// <summary>
		/// Reads the border style from the widget GetWidget picks and maps the five known styles to
		/// their names; any other style reports "solid".
		/// </summary>
		public bool GetBorderStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			string value;
			switch (annotationWidget.BorderStyle)
			{
				case Annotation.BorderStyleEnu.Solid:
					{
						value = "solid";
						break;
					}
				case Annotation.BorderStyleEnu.Beveled:
					{
						value = "beveled";
						break;
					}
				case Annotation.BorderStyleEnu.Dashed:
					{
						value = "dashed";
						break;
					}
				case Annotation.BorderStyleEnu.Inset:
					{
						value = "inset";
						break;
					}
				case Annotation.BorderStyleEnu.Underline:
					{
						value = "underline";
						break;
					}
				default:
					{
						value = "solid";
						break;
					}
			}
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Case-sensitive match of the five style names; any other string is an invalid-set error.
		/// The chosen style is applied to every widget in the field tree.
		/// </summary>
		public bool SetBorderStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			var val = JavaScriptEngine.JS_ValueToString(cx, vp);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			Annotation.BorderStyleEnu pValue;
			switch (@string)
			{
				case "solid":
					{
						pValue = Annotation.BorderStyleEnu.Solid;
						break;
					}
				case "beveled":
					{
						pValue = Annotation.BorderStyleEnu.Beveled;
						break;
					}
				case "dashed":
					{
						pValue = Annotation.BorderStyleEnu.Dashed;
						break;
					}
				case "inset":
					{
						pValue = Annotation.BorderStyleEnu.Inset;
						break;
					}
				case "underline":
					{
						pValue = Annotation.BorderStyleEnu.Underline;
						break;
					}
				default:
					{
						return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
					}
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateBorderStyle), pValue);
			return true;
		}
		/// <summary>
		/// Sets the style on one widget. Switching to dashed also installs a one-entry dash
		/// pattern; switching to any other style leaves an existing pattern in place.
		/// </summary>
		private void UpdateBorderStyle(AnnotationWidget pWidget, object pValue)
		{
			Annotation.BorderStyleEnu borderStyleEnu = (Annotation.BorderStyleEnu)pValue;
			pWidget.BorderStyle = borderStyleEnu;
			if (borderStyleEnu == Annotation.BorderStyleEnu.Dashed)
			{
				pWidget.BorderPattern = new float[]
				{
					3f
				};
			}
		}
		/// <summary>
		/// Returns the field's position in the form's calculation order as reported by the
		/// AcroForm's GetCalculationIndex.
		/// </summary>
		public bool GetCalcOrderIndex(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroForm acroForm = this.jsDoc.Document.DocCatalog.AcroForm;
			vp = JavaScriptEngine.INT_TO_JSVAL(acroForm.GetCalculationIndex(this.formField));
			return true;
		}
		/// <summary>
		/// Moves the field to a new position in the calculation order. An equal index returns at
		/// once; an index at or past the count is clamped to the last position. Example: with 4
		/// calculated fields, setting 10 moves the field to 3. The move runs inside a document
		/// transaction, after which the document is flagged for rebuild. The field is addressed by
		/// the indirect reference of its PDF object.
		/// </summary>
		public bool SetCalcOrderIndex(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			int num = JavaScriptEngine.JSVAL_TO_INT(vp);
			AcroForm acroForm = this.jsDoc.Document.DocCatalog.AcroForm;
			int num2 = acroForm.GetCalculationIndex(this.formField);
			if (num2 == num)
			{
				return true;
			}
			int num3 = acroForm.GetCalculationCount();
			// Only the upper bound is clamped; a negative index is passed on to
			// SetCalculationIndex unchanged.
			if (num >= num3)
			{
				num = num3 - 1;
			}
			this.jsDoc.Document.TransactionStart("*");
			acroForm.SetCalculationIndex(this.formField.GetPDFObject().GetIndirectReference(), num);
			this.jsDoc.Document.TransactionEnd();
			this.jsDoc.Document.TransactionSetRebuildDoc();

			return true;
		}
		/// <summary>
		/// Converts the widget's left icon fraction to a whole percent by multiplying by 100 and
		/// truncating; for example 0.505 reads as 50.
		/// </summary>
		public bool GetButtonAlignX(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)(annotationWidget.IconProportionFractionLeft * 100f));
			return true;
		}
		/// <summary>
		/// Takes an integer percent that UpdateButtonAlignX divides by 100 for each widget, so 50
		/// becomes 0.5.
		/// </summary>
		public bool SetButtonAlignX(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateButtonAlignX), JavaScriptEngine.JSVAL_TO_INT(vp));
			return true;
		}
		/// <summary>
		/// The cast to int must match the boxed integer SetButtonAlignX passes.
		/// </summary>
		private void UpdateButtonAlignX(AnnotationWidget pWidget, object pValue)
		{
			pWidget.IconProportionFractionLeft = (int)pValue / 100f;
		}
		/// <summary>
		/// Same percent conversion as buttonAlignX, using the bottom icon fraction.
		/// </summary>
		public bool GetButtonAlignY(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)(annotationWidget.IconProportionFractionBottom * 100f));
			return true;
		}
		/// <summary>
		/// Integer percent applied to each widget's bottom fraction through UpdateButtonAlignY.
		/// </summary>
		public bool SetButtonAlignY(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateButtonAlignY), JavaScriptEngine.JSVAL_TO_INT(vp));
			return true;
		}
		private void UpdateButtonAlignY(AnnotationWidget pWidget, object pValue)
		{
			pWidget.IconProportionFractionBottom = (int)pValue / 100f;
		}
		/// <summary>
		/// Reports the widget's IconDesregardBorders flag as a boolean.
		/// </summary>
		public bool GetButtonFitBounds(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(annotationWidget.IconDesregardBorders);
			return true;
		}
		/// <summary>
		/// Turning the flag on is refused while the border colour is not transparent; that case
		/// raises an invalid-set error and returns false. Turning it off skips the colour check.
		/// Unlike most setters it changes only the widget GetWidget picks, inside that widget's own
		/// Edit and Rebuild.
		/// </summary>
		public bool SetButtonFitBounds(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			bool flag = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			if (flag && !Annotation.IsColorTransparent(annotationWidget.BorderColor))
			{
				JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
				return false;
			}
			annotationWidget.Edit();
			annotationWidget.IconDesregardBorders = flag;
			annotationWidget.Rebuild();
			return true;
		}
		/// <summary>
		/// Returns the widget's layout mode as its integer enum value; SetButtonPosition casts such
		/// an integer straight back to the enum.
		/// </summary>
		public bool GetButtonPosition(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)annotationWidget.PushbuttonLayoutMode);
			return true;
		}
		public bool SetButtonPosition(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}

			// The integer from the script is cast directly to the layout enum before it is applied
			// to every widget.
			AnnotationWidget.PushbuttonLayoutModeEnu pushbuttonLayoutMode = (AnnotationWidget.PushbuttonLayoutModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateButtonPosition), pushbuttonLayoutMode);
			return true;
		}
		private void UpdateButtonPosition(AnnotationWidget pWidget, object pValue)
		{
			pWidget.PushbuttonLayoutMode = (AnnotationWidget.PushbuttonLayoutModeEnu)pValue;
		}
		/// <summary>
		/// Returns the icon scaling mode as its integer enum value.
		/// </summary>
		public bool GetButtonScaleHow(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)annotationWidget.PushbuttonIconScalingMode);
			return true;
		}
		public bool SetButtonScaleHow(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}

			// The integer is cast to the scaling enum and applied to every widget in the field
			// tree.
			AnnotationWidget.PushbuttonIconScalingModeEnu pushbuttonIconScalingMode = (AnnotationWidget.PushbuttonIconScalingModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateButtonScaleHow), pushbuttonIconScalingMode);
			return true;
		}
		private void UpdateButtonScaleHow(AnnotationWidget pWidget, object pValue)
		{
			pWidget.PushbuttonIconScalingMode = (AnnotationWidget.PushbuttonIconScalingModeEnu)pValue;
		}
		/// <summary>
		/// Returns the icon fit mode as its integer enum value.
		/// </summary>
		public bool GetButtonScaleWhen(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)annotationWidget.PushbuttonIconFitMode);
			return true;
		}
		public bool SetButtonScaleWhen(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			// The integer is cast to the fit enum and applied to every widget in the field tree.
			AnnotationWidget.PushbuttonIconFitModeEnu pushbuttonIconFitMode = (AnnotationWidget.PushbuttonIconFitModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateButtonScaleWhen), pushbuttonIconFitMode);
			return true;
		}
		private void UpdateButtonScaleWhen(AnnotationWidget pWidget, object pValue)
		{
			pWidget.PushbuttonIconFitMode = (AnnotationWidget.PushbuttonIconFitModeEnu)pValue;
		}
		/// <summary>
		/// Reads MaxLen from the wrapped field itself, not from a terminal kid.
		/// </summary>
		public bool GetCharLimit(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.formField as AcroFormFieldText;
			vp = JavaScriptEngine.INT_TO_JSVAL(acroFormFieldText.MaxLen);
			return true;
		}
		/// <summary>
		/// Writes MaxLen on the wrapped field inside an Edit and Rebuild of that field's own
		/// widget.
		/// </summary>
		public bool SetCharLimit(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldText acroFormFieldText = this.formField as AcroFormFieldText;
			acroFormFieldText.Widget.Edit();
			acroFormFieldText.MaxLen = JavaScriptEngine.JSVAL_TO_INT(vp);
			acroFormFieldText.Widget.Rebuild();
			return true;
		}
		/// <summary>
		/// Reads the comb flag from the terminal text field.
		/// </summary>
		public bool GetComb(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.Comb);
			return true;
		}
		/// <summary>
		/// Enabling comb is refused with an invalid-set error when the terminal field is multiline,
		/// password or file-select; disabling it is not checked. The walk starts at the terminal
		/// field rather than the wrapped one, so only that field and its descendants change.
		/// </summary>
		public bool SetComb(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			if (pValue && (acroFormFieldText.Multiline || acroFormFieldText.Password || acroFormFieldText.FileSelect))
			{
				JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
				return false;
			}
			this.UpdateWidgets(acroFormFieldText, new JSField.UpdateWidgetHanlder(this.UpdateComb), pValue);
			return true;
		}
		/// <summary>
		/// Enabling comb also sets DoNotScroll on the same field; disabling comb leaves DoNotScroll
		/// as it was.
		/// </summary>
		private void UpdateComb(AnnotationWidget pWidget, object pValue)
		{
			bool comb = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.Comb = comb;
			if (comb)
			{
				acroFormFieldText.DoNotScroll = comb;
			}
		}
		/// <summary>
		/// Returns the body style of the field's rich text as a Span object. The first kid is used
		/// when it is nameless, whatever the kid count, whereas GetTerminalField requires exactly
		/// one kid. Fields without rich text raise an invalid-get error. The Span's script object
		/// is created first and then filled from the style item.
		/// </summary>
		public bool GetDefaultStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.formField as AcroFormFieldText;
			if (acroFormFieldText.Kids.Count > 0 && string.IsNullOrEmpty(acroFormFieldText.Kids[0].NamePartial))
			{
				acroFormFieldText = (acroFormFieldText.Kids[0] as AcroFormFieldText);
			}
			if (acroFormFieldText.RichText == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidGetError);
			}
			RichTextCopyItem.RichTextCopyItemItem richTextCopyItemItem = acroFormFieldText.RichText.Body.GetStyleItem();
			JSSpan jSSpan = new JSSpan();
			var val = jSSpan.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
			jSSpan.LoadFromItem(cx, richTextCopyItemItem);
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Parses a Span object and makes it the body style of the field's rich text, using the
		/// same first-nameless-kid step as the getter. When the field has a widget, the widget's
		/// font item, text colour and raw font size and the field's justification are copied from
		/// the updated body. The field is then recommitted with a mouse commit. A non-object value
		/// returns false without raising a named error, and an unparsable object is a type error.
		/// </summary>
		public bool SetDefaultStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				return false;
			}
			AcroFormFieldText acroFormFieldText = this.formField as AcroFormFieldText;
			if (acroFormFieldText.Kids.Count > 0 && string.IsNullOrEmpty(acroFormFieldText.Kids[0].NamePartial))
			{
				acroFormFieldText = (acroFormFieldText.Kids[0] as AcroFormFieldText);
			}
			if (acroFormFieldText.RichText == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
			}
			IntPtr native = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
			RichTextCopyItem.RichTextCopyItemItem pSpanItem;
			if (JSSpan.TryParse(cx, native, out pSpanItem))
			{
				acroFormFieldText.RichText.Body.SetStyleItem(pSpanItem);
				AnnotationWidget widget = acroFormFieldText.Widget;
				if (widget != null)
				{
					widget.FontItem = acroFormFieldText.RichText.Body.FontItem;
					widget.SetTextColor(acroFormFieldText.RichText.Body.Color, false);
					widget.SetFontSizeRaw(acroFormFieldText.RichText.Body.FontSize, false);
					acroFormFieldText.Justification = acroFormFieldText.RichText.Body.Justification;
				}
				// Recommitting the value makes the field pick up the new style after the body has
				// changed.
				acroFormFieldText.SetValue(CommitKeyEnu.CommittedMouse);
				return true;
			}
			return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
		}
		/// <summary>
		/// Reads the commit-on-selection-change flag from the terminal choice field.
		/// </summary>
		public bool GetCommmitOnSelChange(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.formField) as AcroFormFieldChoice;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldChoice.CommitOnSelChange);
			return true;
		}
		/// <summary>
		/// Requires a boolean and writes it to the field and every descendant through
		/// UpdateFormFields.
		/// </summary>
		public bool SetCommitOnSelChange(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateFormFields(this.formField, new JSField.UpdateFormFieldHandler(this.UpdateCommitOnSelChange), pValue);
			return true;
		}
		private void UpdateCommitOnSelChange(AcroFormField pField, object pValue)
		{
			bool commitOnSelChange = (bool)pValue;
			AcroFormFieldChoice acroFormFieldChoice = pField as AcroFormFieldChoice;
			acroFormFieldChoice.CommitOnSelChange = commitOnSelChange;
		}
		/// <summary>
		/// Returns the current selection. List boxes use their selected indices, other choice
		/// fields a one-element list holding SelectedIndex. Two or more indices give an array,
		/// exactly one gives a plain number, and none gives -1. Example: selections 0 and 2 return
		/// [0, 2], a single selection 4 returns 4. The wrapped field is read, not the terminal
		/// field.
		/// </summary>
		public bool GetCurrentValueIndices(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldChoice acroFormFieldChoice = this.formField as AcroFormFieldChoice;
			List<int> list = null;
			if (acroFormFieldChoice is AcroFormFieldChoiceListBox)
			{
				AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = acroFormFieldChoice as AcroFormFieldChoiceListBox;
				list = acroFormFieldChoiceListBox.SelectedIndices;
			}
			else
			{
				list = new List<int>();
				list.Add(acroFormFieldChoice.SelectedIndex);
			}
			if (list.Count > 1)
			{
				var val = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
				vp = JavaScriptEngine.OBJECT_TO_JSVAL(val);
				for (int i = 0; i < list.Count; i++)
				{
					int item = list[i];
					var num2 = JavaScriptEngine.INT_TO_JSVAL(item);
					JavaScriptEngine.JS_SetElement(cx, val, i, ref num2);
				}
			}
			else if (list.Count == 1)
			{
				vp = JavaScriptEngine.INT_TO_JSVAL(list[0]);
			}
			else
			{
				vp = JavaScriptEngine.INT_TO_JSVAL(-1);
			}
			return true;
		}
		/// <summary>
		/// Sets the selection on the terminal choice field. An integer sets SelectedIndex directly.
		/// An array is accepted only for list boxes and handed to SetSelectedIndices; elements the
		/// engine cannot fetch are skipped. Any other value, or an array given to a choice field
		/// that is not a list box, is a type error.
		/// </summary>
		public bool SetCurrentValueIndices(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.formField) as AcroFormFieldChoice;
			if (JavaScriptEngine.JSVAL_IS_INT(vp))
			{
				acroFormFieldChoice.SelectedIndex = JavaScriptEngine.JSVAL_TO_INT(vp);
				return true;
			}
			if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				var array = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
				if (JavaScriptEngine.JS_IsArrayObject(cx, array))
				{
					uint num2 = 0u;
					if (JavaScriptEngine.JS_GetArrayLength(cx, array, ref num2) && num2 >= 0u)
					{
						List<int> list = new List<int>();
						for (int i = 0; i < (long)((ulong)num2); i++)
						{
							IntPtr map = IntPtr.Zero;
							if (JavaScriptEngine.JS_GetElement(cx, array, i, ref map))
							{
								list.Add(JavaScriptEngine.JSVAL_TO_INT(map));
							}
						}
						AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = acroFormFieldChoice as AcroFormFieldChoiceListBox;
						if (acroFormFieldChoiceListBox != null)
						{
							acroFormFieldChoiceListBox.SetSelectedIndices(list);
							return true;
						}
					}
				}
			}
			return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
		}
		/// <summary>
		/// Returns the field's default value, with null returned as an empty string.
		/// </summary>
		public bool GetDefaultValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			string text = this.formField.DefaultValue;
			if (text == null)
			{
				text = "";
			}
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, text);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Converts any value to its string form and stores it as the default value inside the
		/// field's own Edit and Rebuild.
		/// </summary>
		public bool SetDefaultValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			var val = JavaScriptEngine.JS_ValueToString(cx, vp);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			this.formField.Edit();
			this.formField.DefaultValue = @string;
			this.formField.Rebuild();
			return true;
		}
		/// <summary>
		/// Encodes the widget's Print, Hidden and NoView flags as one number: 0 for print set with
		/// hidden and noView clear, 1 for print and hidden set with noView clear, 2 for all three
		/// clear, 3 for print and noView set with hidden clear. Any other combination, such as
		/// print clear with hidden set, also reports 0 because num starts at 0. A reference error
		/// is raised when no widget is found.
		/// </summary>
		public bool GetDisplay(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			if (annotationWidget == null)
			{
				JSField.ThrowError(cx, JSField.JSErrorEnum.ReferenceError);
				return false;
			}
			int num = 0;
			if (annotationWidget.Print && !annotationWidget.HiddenFlag && !annotationWidget.NoViewFlag)
			{
				num = 0;
			}
			else if (annotationWidget.Print && annotationWidget.HiddenFlag && !annotationWidget.NoViewFlag)
			{
				num = 1;
			}
			else if (!annotationWidget.Print && !annotationWidget.HiddenFlag && !annotationWidget.NoViewFlag)
			{
				num = 2;
			}
			else if (annotationWidget.Print && !annotationWidget.HiddenFlag && annotationWidget.NoViewFlag)
			{
				num = 3;
			}
			vp = JavaScriptEngine.INT_TO_JSVAL(num);
			return true;
		}
		/// <summary>
		/// Applies the number to every widget in the field tree through UpdateDisplay, which uses
		/// the inverse of the getter's mapping.
		/// </summary>
		public bool SetDisplay(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			int pValue = JavaScriptEngine.JSVAL_TO_INT(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateDisplay), pValue);
			return true;
		}
		/// <summary>
		/// Values 0 to 3 set all three flags as the getter reads them. Any other value returns
		/// without changing the flags, although UpdateWidgets still edits and rebuilds the widget.
		/// </summary>
		private void UpdateDisplay(AnnotationWidget pWidget, object pValue)
		{
			int num = (int)pValue;
			if (num == 0)
			{
				pWidget.Print = true;
				pWidget.HiddenFlag = false;
				pWidget.NoViewFlag = false;
				return;
			}
			if (num == 1)
			{
				pWidget.Print = true;
				pWidget.HiddenFlag = true;
				pWidget.NoViewFlag = false;
				return;
			}
			if (num == 2)
			{
				pWidget.Print = false;
				pWidget.HiddenFlag = false;
				pWidget.NoViewFlag = false;
				return;
			}
			if (num != 3)
			{
				return;
			}
			pWidget.Print = true;
			pWidget.HiddenFlag = false;
			pWidget.NoViewFlag = true;
		}
		/// <summary>
		/// Reads DoNotScroll from the terminal text field.
		/// </summary>
		public bool GetDoNotScroll(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.DoNotScroll);
			return true;
		}
		/// <summary>
		/// Requires a boolean and writes it to the text field owning each widget in the tree.
		/// </summary>
		public bool SetDoNotScroll(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateDoNotScroll), pValue);
			return true;
		}
		private void UpdateDoNotScroll(AnnotationWidget pWidget, object pValue)
		{
			bool doNotScroll = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.DoNotScroll = doNotScroll;
		}
		/// <summary>
		/// Reads DoNotSpellCheck from the terminal text field.
		/// </summary>
		public bool GetDoNotSpellCheck(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.DoNotSpellCheck);
			return true;
		}
		/// <summary>
		/// Requires a boolean and writes it to the text field owning each widget in the tree.
		/// </summary>
		public bool SetDoNotSpellCheck(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateDoNotSpellCheck), pValue);
			return true;
		}
		private void UpdateDoNotSpellCheck(AnnotationWidget pWidget, object pValue)
		{
			bool doNotSpellCheck = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.DoNotSpellCheck = doNotSpellCheck;
		}
		/// <summary>
		/// Returns the owning document's script object through the JSDoc's Pointer.
		/// </summary>
		public bool GetDoc(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(this.jsDoc.Pointer);
			return true;
		}
		/// <summary>
		/// Reads the edit flag from the terminal combo box.
		/// </summary>
		public bool GetEditable(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox = this.GetTerminalField(this.formField) as AcroFormFieldChoiceComboBox;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldChoiceComboBox.EditFlag);
			return true;
		}
		/// <summary>
		/// Requires a boolean and writes it to the field and every descendant through
		/// UpdateFormFields.
		/// </summary>
		public bool SetEditable(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateFormFields(this.formField, new JSField.UpdateFormFieldHandler(this.UpdateEditable), pValue);
			return true;
		}
		private void UpdateEditable(AcroFormField pField, object pValue)
		{
			bool editFlag = (bool)pValue;
			AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox = pField as AcroFormFieldChoiceComboBox;
			acroFormFieldChoiceComboBox.EditFlag = editFlag;
		}
		/// <summary>
		/// Returns the check box's export values as a script array of strings, in the order
		/// GetExportValues returns them.
		/// </summary>
		public bool GetExportValues(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
			string[] array = acroFormFieldButtonCheckBox.GetExportValues();
			var val = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(val);
			for (int i = 0; i < array.Length; i++)
			{
				var val2 = JavaScriptEngine.JS_NewUCStringCopyZ(cx, array[i]);
				var val3 = JavaScriptEngine.STRING_TO_JSVAL(val2);
				JavaScriptEngine.JS_SetElement(cx, val, i, ref val3);
			}
			return true;
		}
		/// <summary>
		/// Replaces the export values with an array of strings. Any element that is not a string
		/// fails the whole call with a type error before anything is written. If reading the length
		/// fails, num stays 0 and an empty list is passed to SetExportValues.
		/// </summary>
		public bool SetExportValues(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			IntPtr array = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
			if (!JavaScriptEngine.JS_IsArrayObject(cx, array))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			uint num = 0u;
			JavaScriptEngine.JS_GetArrayLength(cx, array, ref num);
			string[] array2 = new string[(long)((ulong)num)];
			for (int i = 0; i < (long)((ulong)num); i++)
			{
				IntPtr map = IntPtr.Zero;
				JavaScriptEngine.JS_GetElement(cx, array, i, ref map);
				if (!JavaScriptEngine.JSVAL_IS_STRING(map))
				{
					return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
				}
				var val = JavaScriptEngine.JS_ValueToString(cx, map);
				string @string = JavaScriptEngine.JS_GetStringBytes(val);
				array2[i] = @string;
			}
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
			acroFormFieldButtonCheckBox.SetExportValues(array2);
			return true;
		}
		/// <summary>
		/// Reads FileSelect from the terminal text field.
		/// </summary>
		public bool GetFileSelect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.FileSelect);
			return true;
		}
		/// <summary>
		/// Needs the form-fill permission and script privileges. Turning the flag on is ignored,
		/// with true returned and nothing changed, when the terminal field is multiline, password,
		/// has spell checking enabled, has a positive character limit or has a default value.
		/// Example: a text field with MaxLen 10 keeps FileSelect false after fileSelect = true.
		/// Turning it off, or on when none of these hold, updates the terminal field and its
		/// descendants.
		/// </summary>
		public bool SetFileSelect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!this.formField.Document.JavaScriptContext.HasPrivileges())
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			if (pValue && (acroFormFieldText.Multiline || acroFormFieldText.Password || !acroFormFieldText.DoNotSpellCheck || acroFormFieldText.MaxLen > 0 || !string.IsNullOrEmpty(acroFormFieldText.DefaultValue)))
			{
				return true;
			}
			this.UpdateFormFields(acroFormFieldText, new JSField.UpdateFormFieldHandler(this.UpdateFileSelect), pValue);
			return true;
		}
		private void UpdateFileSelect(AcroFormField pField, object pValue)
		{
			bool fileSelect = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pField as AcroFormFieldText;
			acroFormFieldText.FileSelect = fileSelect;
		}
		/// <summary>
		/// Returns the widget's hidden flag; when no widget is found it raises a reference error
		/// and returns false.
		/// </summary>
		public bool GetHidden(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			if (annotationWidget == null)
			{
				JSField.ThrowError(cx, JSField.JSErrorEnum.ReferenceError);
				return false;
			}
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(annotationWidget.HiddenFlag);
			return true;
		}
		/// <summary>
		/// Unlike the other setters, a missing form-fill permission does not block the change. The
		/// hidden flag is then written to every widget without the Edit and Rebuild bracket; with
		/// permission the normal UpdateWidgets path is taken.
		/// </summary>
		public bool SetHidden(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				this.UpdateWidgetsWithoutEdit(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateHidden), pValue);
				return true;
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateHidden), pValue);
			return true;
		}
		private void UpdateHidden(AnnotationWidget pWidget, object pValue)
		{
			pWidget.HiddenFlag = (bool)pValue;
		}
		/// <summary>
		/// Maps the widget's highlight mode to "none", "invert", "push" or "outline"; any other
		/// mode reports "none".
		/// </summary>
		public bool GetHighlight(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			string value;
			switch (annotationWidget.HightlightMode)
			{
				case AnnotationWidget.HighlightingModeEnu.None:
					{
						value = "none";
						break;
					}
				case AnnotationWidget.HighlightingModeEnu.Invert:
					{
						value = "invert";
						break;
					}
				case AnnotationWidget.HighlightingModeEnu.Push:
					{
						value = "push";
						break;
					}
				case AnnotationWidget.HighlightingModeEnu.Outline:
					{
						value = "outline";
						break;
					}
				default:
					{
						value = "none";
						break;
					}
			}
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Requires a string. Unknown names fall back to none instead of raising an error, unlike
		/// alignment and borderStyle, so "Push" with a capital letter sets none.
		/// </summary>
		public bool SetHighlight(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			var val = JavaScriptEngine.JS_ValueToString(cx, vp);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			string mode = @string;
			AnnotationWidget.HighlightingModeEnu pValue;
			if (mode != null && mode != "none")
			{
				if (mode == "invert")
				{
					pValue = AnnotationWidget.HighlightingModeEnu.Invert;
				}
				else if (mode == "push")
				{
					pValue = AnnotationWidget.HighlightingModeEnu.Push;
				}
				else if (mode == "outline")
				{
					pValue = AnnotationWidget.HighlightingModeEnu.Outline;
				}
				else
				{
					pValue = AnnotationWidget.HighlightingModeEnu.None;
				}
			}
			else
			{
				pValue = AnnotationWidget.HighlightingModeEnu.None;
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateHighlight), pValue);
			return true;
		}
		private void UpdateHighlight(AnnotationWidget pWidget, object pValue)
		{
			AnnotationWidget.HighlightingModeEnu highightMode = (AnnotationWidget.HighlightingModeEnu)pValue;
			pWidget.HightlightMode = highightMode;
		}
		/// <summary>
		/// Converts the widget's background colour to a script colour array through the base
		/// CreateColor helper.
		/// </summary>
		public bool GetFillColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JSObject.CreateColor(cx, annotationWidget.BackgroundColor);
			return true;
		}
		/// <summary>
		/// Parses the value with the base TryParseColor and applies the colour to every widget's
		/// background; a parse failure raises a type error and returns false.
		/// </summary>
		public bool SetFillColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			Color value;
			if (JSObject.TryParseColor(cx, vp, out value))
			{
				this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateFillColor), value);
				return true;
			}
			JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			return false;
		}
		private void UpdateFillColor(AnnotationWidget pWidget, object pValue)
		{
			Color backgroundColor = (Color)pValue;
			pWidget.BackgroundColor = backgroundColor;
		}
		/// <summary>
		/// The border width is truncated to an integer, so 1.5 reads as 1.
		/// </summary>
		public bool GetLineWidth(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			int num = (int)annotationWidget.BorderWidth;
			vp = JavaScriptEngine.INT_TO_JSVAL(num);
			return true;
		}
		/// <summary>
		/// Requires a non-negative integer; negative values are an invalid-set error. The width is
		/// applied to every widget in the tree as a float.
		/// </summary>
		public bool SetLineWidth(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_INT(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			int num = JavaScriptEngine.JSVAL_TO_INT(vp);
			if (num < 0)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateLineWidth), num);
			return true;
		}
		private void UpdateLineWidth(AnnotationWidget pWidget, object pValue)
		{
			int borderWidth = (int)pValue;
			pWidget.BorderWidth = (float)borderWidth;
		}
		/// <summary>
		/// Reads Multiline from the terminal text field.
		/// </summary>
		public bool GetMultiline(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.Multiline);
			return true;
		}
		/// <summary>
		/// Requires a boolean and writes it to the text field owning each widget in the tree.
		/// </summary>
		public bool SetMultiline(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateMultiline), pValue);
			return true;
		}
		private void UpdateMultiline(AnnotationWidget pWidget, object pValue)
		{
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.Multiline = (bool)pValue;
		}
		/// <summary>
		/// Reads MultiSelect from the terminal list box.
		/// </summary>
		public bool GetMultipleSelection(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.GetTerminalField(this.formField) as AcroFormFieldChoiceListBox;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldChoiceListBox.MultiSelect);
			return true;
		}
		/// <summary>
		/// Requires a boolean and writes it to the list box owning each widget in the tree.
		/// </summary>
		public bool SetMultipleSelection(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateMultipleSelection), pValue);
			return true;
		}
		private void UpdateMultipleSelection(AnnotationWidget pWidget, object pValue)
		{
			AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = pWidget.FormField as AcroFormFieldChoiceListBox;
			acroFormFieldChoiceListBox.MultiSelect = (bool)pValue;
		}
		/// <summary>
		/// Returns the field's full name, the same name GetArray uses to look up Field objects.
		/// </summary>
		public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, this.formField.NameFull);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Returns the page of the field's widgets. A single terminal field gives one page index,
		/// or -1 when it has no widget. Several terminal fields, or none, give an array of distinct
		/// page indices in first-seen order, with -1 standing for fields without a widget. Example:
		/// widgets on pages 0, 2 and 0 give [0, 2].
		/// </summary>
		public bool GetPage(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			List<AcroFormField> list = new List<AcroFormField>();
			this.CollectTerminalFields(this.formField, list);
			if (list.Count == 1)
			{
				int value = (list[0].Widget != null) ? list[0].Widget.Page.Index : -1;
				vp = JavaScriptEngine.INT_TO_JSVAL(value);
			}
			else
			{
				List<int> list2 = new List<int>();
				foreach (AcroFormField acroFormField in list)
				{
					int item = (acroFormField.Widget != null) ? acroFormField.Widget.Page.Index : -1;
					// The Contains check keeps each page once, so several widgets on one page add
					// a single entry.
					if (!list2.Contains(item))
					{
						list2.Add(item);
					}
				}
				var val = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
				vp = JavaScriptEngine.OBJECT_TO_JSVAL(val);
				for (int i = 0; i < list2.Count; i++)
				{
					var item2 = JavaScriptEngine.INT_TO_JSVAL(list2[i]);
					JavaScriptEngine.JS_SetElement(cx, val, i, ref item2);
				}
			}
			return true;
		}
		/// <summary>
		/// Returns the number of options of the wrapped choice field.
		/// </summary>
		public bool GetNumItems(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldChoice acroFormFieldChoice = this.formField as AcroFormFieldChoice;
			vp = JavaScriptEngine.INT_TO_JSVAL(acroFormFieldChoice.Options.Count);
			return true;
		}
		/// <summary>
		/// Reads Password from the terminal text field.
		/// </summary>
		public bool GetPassword(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.Password);
			return true;
		}
		/// <summary>
		/// Requires a boolean and writes it to the text field owning each widget in the tree.
		/// </summary>
		public bool SetPassword(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdatePassword), pValue);
			return true;
		}
		private void UpdatePassword(AnnotationWidget pWidget, object pValue)
		{
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.Password = (bool)pValue;
		}
		/// <summary>
		/// Returns the widget's print flag; when no widget is found it raises a reference error and
		/// returns false.
		/// </summary>
		public bool GetPrint(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			if (annotationWidget == null)
			{
				JSField.ThrowError(cx, JSField.JSErrorEnum.ReferenceError);
				return false;
			}
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(annotationWidget.Print);
			return true;
		}
		/// <summary>
		/// Converts the value to a boolean and writes it to the print flag of every widget in the
		/// tree.
		/// </summary>
		public bool SetPrint(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdatePrint), pValue);
			return true;
		}
		private void UpdatePrint(AnnotationWidget pWidget, object pValue)
		{
			pWidget.Print = (bool)pValue;
		}
		/// <summary>
		/// Reads RadiosInUnison from the wrapped field.
		/// </summary>
		public bool GetRadiosInUnison(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldButtonCheckBox.RadiosInUnison);
			return true;
		}
		/// <summary>
		/// Allowed only when the terminal field is a radio button; check boxes raise an invalid-set
		/// error. Requires a boolean and writes it once to the terminal field inside its own Edit
		/// and Rebuild, not to its kids.
		/// </summary>
		public bool SetRadiosInUnison(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.GetTerminalField(this.formField) as AcroFormFieldButtonCheckBox;
			if (!acroFormFieldButtonCheckBox.Radio)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool radiosInUnison = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			acroFormFieldButtonCheckBox.Edit();
			acroFormFieldButtonCheckBox.RadiosInUnison = radiosInUnison;
			acroFormFieldButtonCheckBox.Rebuild();
			return true;
		}
		/// <summary>
		/// Returns the wrapped field's read-only flag.
		/// </summary>
		public bool GetReadonly(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(this.formField.ReadOnly);
			return true;
		}
		/// <summary>
		/// Converts the value to a boolean and writes it to the field and every descendant through
		/// UpdateFormFields.
		/// </summary>
		public bool SetReadonly(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			this.UpdateFormFields(this.formField, new JSField.UpdateFormFieldHandler(this.UpdateReadonly), JavaScriptEngine.JSVAL_TO_BOOLEAN(vp));
			return true;
		}
		private void UpdateReadonly(AcroFormField pField, object pValue)
		{
			bool readOnly = (bool)pValue;
			pField.ReadOnly = readOnly;
		}
		/// <summary>
		/// Converts the widget's rectangle to user space for the widget's page and returns it as a
		/// script array through the base helper.
		/// </summary>
		private bool GetRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			RectangleF rectangleF = annotationWidget.Rect;
			RectangleF rect = JSObject.ConvertToUserSpaceRect(annotationWidget.Page, rectangleF);
			vp = JSObject.RectangleToJSArray(cx, rect);
			return true;
		}
		/// <summary>
		/// Parses a script array into a rectangle, converts it from user space using the page of
		/// the wrapped field's own widget, and writes that rectangle to every widget in the tree.
		/// When the wrapped field has no widget of its own, for example a parent whose widgets are
		/// nameless kids, it returns false without a named error.
		/// </summary>
		private bool SetRect(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			RectangleF empty = RectangleF.Empty;
			if (!JSObject.JSArrayToRectangle(cx, vp, out empty))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			if (this.formField.Widget != null)
			{
				empty = JSObject.ConvertFromUserSpaceRect(this.formField.Widget.Page, empty);
				this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateRect), empty);
				return true;
			}
			return false;
		}
		private void UpdateRect(AnnotationWidget pWidget, object pValue)
		{
			RectangleF rectangleF = (RectangleF)pValue;
			pWidget.RectangleF = rectangleF;
		}
		/// <summary>
		/// Returns the wrapped field's required flag.
		/// </summary>
		public bool GetRequired(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(this.formField.Required);
			return true;
		}
		/// <summary>
		/// Converts the value to a boolean and writes it to the field and every descendant through
		/// UpdateFormFields.
		/// </summary>
		public bool SetRequired(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			this.UpdateFormFields(this.formField, new JSField.UpdateFormFieldHandler(this.UpdateRequired), JavaScriptEngine.JSVAL_TO_BOOLEAN(vp));
			return true;
		}
		private void UpdateRequired(AcroFormField pField, object pValue)
		{
			bool required = (bool)pValue;
			pField.Required = required;
		}
		/// <summary>
		/// Reports whether the terminal text field supports rich text.
		/// </summary>
		public bool GetRichText(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.formField) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.SupportRichText);
			return true;
		}
		/// <summary>
		/// Requires a boolean and writes SupportRichText on the text field owning each widget in
		/// the tree.
		/// </summary>
		public bool SetRichText(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			bool pValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateRichText), pValue);
			return true;
		}
		private void UpdateRichText(AnnotationWidget pWidget, object pValue)
		{
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.SupportRichText = (bool)pValue;
		}
		/// <summary>
		/// Returns the field's rich text as an array of Span objects, one for each group of a copy
		/// of the rich text, in group order. It uses the same first-nameless-kid step as
		/// defaultStyle and raises an invalid-get error when the field has no rich text.
		/// </summary>
		public bool GetRichValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldText acroFormFieldText = this.formField as AcroFormFieldText;
			if (acroFormFieldText.Kids.Count > 0 && string.IsNullOrEmpty(acroFormFieldText.Kids[0].NamePartial))
			{
				acroFormFieldText = (acroFormFieldText.Kids[0] as AcroFormFieldText);
			}
			if (acroFormFieldText.RichText == null)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidGetError);
			}
			RichTextCopyItem richTextCopyItem = acroFormFieldText.RichText.Copy();
			var val = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(val);
			for (int i = 0; i < richTextCopyItem.GetGroups().Count; i++)
			{
				RichTextCopyItem.RichTextCopyItemItem richTextCopyItemItem = richTextCopyItem.GetGroups()[i];
				JSSpan jSSpan = new JSSpan();
				var val2 = jSSpan.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
				jSSpan.LoadFromItem(cx, richTextCopyItemItem);
				var item = JavaScriptEngine.OBJECT_TO_JSVAL(val2);
				JavaScriptEngine.JS_SetElement(cx, val, i, ref item);
			}
			return true;
		}
		/// <summary>
		/// Replaces the field's rich text with an array of Span objects. Every element must be an
		/// object that JSSpan.TryParse accepts; the groups are collected into a new copy item
		/// before the field is touched, so a bad element leaves the text unchanged. The copy item
		/// is loaded into the rich text and the field is recommitted with a mouse commit. A
		/// non-object value returns false without raising a named error.
		/// </summary>
		public bool SetRichValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				return false;
			}
			IntPtr array = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
			if (JavaScriptEngine.JS_IsArrayObject(cx, array))
			{
				uint num2 = 0u;
				if (JavaScriptEngine.JS_GetArrayLength(cx, array, ref num2) && num2 >= 0u)
				{
					RichTextCopyItem richTextCopyItem = new RichTextCopyItem();
					for (int i = 0; i < (long)((ulong)num2); i++)
					{
						IntPtr map = IntPtr.Zero;
						// Elements the engine cannot fetch are skipped, so they add no group.
						if (JavaScriptEngine.JS_GetElement(cx, array, i, ref map))
						{
							if (!JavaScriptEngine.JSVAL_IS_OBJECT(map))
							{
								return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
							}
							IntPtr native = JavaScriptEngine.JSVAL_TO_OBJECT(map);
							RichTextCopyItem.RichTextCopyItemItem pSpanItem;
							if (JSSpan.TryParse(cx, native, out pSpanItem))
							{
								richTextCopyItem.AddGroup(pSpanItem);
							}
							else
							{
								return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
							}
						}
					}
					AcroFormFieldText acroFormFieldText = this.formField as AcroFormFieldText;
					if (acroFormFieldText.Kids.Count > 0 && string.IsNullOrEmpty(acroFormFieldText.Kids[0].NamePartial))
					{
						acroFormFieldText = (acroFormFieldText.Kids[0] as AcroFormFieldText);
					}
					// The rich-text check comes after parsing, so a field without rich text still
					// reports invalid-set even when every span parsed.
					if (acroFormFieldText.RichText == null)
					{
						return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
					}
					acroFormFieldText.RichText.LoadCopyItem(richTextCopyItem);
					acroFormFieldText.SetValue(CommitKeyEnu.CommittedMouse);
					return true;
				}
			}
			return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
		}
		/// <summary>
		/// Returns the widget's orientation as an integer.
		/// </summary>
		private bool GetRotation(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JavaScriptEngine.INT_TO_JSVAL(annotationWidget.Orientation);
			return true;
		}
		/// <summary>
		/// Requires an integer and writes it as the orientation of every widget in the tree.
		/// </summary>
		private bool SetRotation(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_INT(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			int num = JavaScriptEngine.JSVAL_TO_INT(vp);
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateRotation), num);
			return true;
		}
		private void UpdateRotation(AnnotationWidget pWidget, object pValue)
		{
			int num = (int)pValue;
			pWidget.Orientation = num;
		}
		/// <summary>
		/// Converts the widget's border colour to a script colour array.
		/// </summary>
		public bool GetStrokeColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JSObject.CreateColor(cx, annotationWidget.BorderColor);
			return true;
		}
		/// <summary>
		/// Parses the value as a colour and applies it as the border colour of every widget; a
		/// parse failure raises a type error and returns false.
		/// </summary>
		public bool SetStrokeColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			Color value;
			if (JSObject.TryParseColor(cx, vp, out value))
			{
				this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateStrokeColor), value);
				return true;
			}
			JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			return false;
		}
		private void UpdateStrokeColor(AnnotationWidget pWidget, object pValue)
		{
			Color borderColor = (Color)pValue;
			pWidget.BorderColor = borderColor;
		}
		/// <summary>
		/// Maps the terminal check box's style to one of six names; any other style reports
		/// "check".
		/// </summary>
		public bool GetStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.GetTerminalField(this.formField) as AcroFormFieldButtonCheckBox;
			string value;
			switch (acroFormFieldButtonCheckBox.Style)
			{
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Check:
					{
						value = "check";
						break;
					}
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross:
					{
						value = "cross";
						break;
					}
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond:
					{
						value = "diamond";
						break;
					}
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle:
					{
						value = "circle";
						break;
					}
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Star:
					{
						value = "star";
						break;
					}
				case AcroFormFieldButtonCheckBox.CheckStyleEnum.Square:
					{
						value = "square";
						break;
					}
				default:
					{
						value = "check";
						break;
					}
			}
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Requires a string and matches the six style names case-sensitively; any other string is
		/// an invalid-set error. The style is written to the check box owning each widget in the
		/// tree.
		/// </summary>
		public bool SetStyle(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			var val = JavaScriptEngine.JS_ValueToString(cx, vp);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			AcroFormFieldButtonCheckBox.CheckStyleEnum pValue;
			switch (@string)
			{
				case "check":
					{
						pValue = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
						break;
					}
				case "cross":
					{
						pValue = AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross;
						break;
					}
				case "diamond":
					{
						pValue = AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond;
						break;
					}
				case "circle":
					{
						pValue = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle;
						break;
					}
				case "star":
					{
						pValue = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
						break;
					}
				case "square":
					{
						pValue = AcroFormFieldButtonCheckBox.CheckStyleEnum.Square;
						break;
					}
				default:
					{
						return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
					}
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateStyle), pValue);
			return true;
		}
		private void UpdateStyle(AnnotationWidget pWidget, object pValue)
		{
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = pWidget.FormField as AcroFormFieldButtonCheckBox;
			acroFormFieldButtonCheckBox.Style = (AcroFormFieldButtonCheckBox.CheckStyleEnum)pValue;
		}
		/// <summary>
		/// Returns the field's mapping name, the name the form uses on export.
		/// </summary>
		public bool GetSubmitName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, this.formField.NameMapping);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		/// <summary>
		/// Converts any value to a string and stores it as the mapping name inside the field's own
		/// Edit and Rebuild.
		/// </summary>
		public bool SetSubmitName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			var val = JavaScriptEngine.JS_ValueToString(cx, vp);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			this.formField.Edit();
			this.formField.NameMapping = @string;
			this.formField.Rebuild();
			return true;
		}
		/// <summary>
		/// Converts the widget's text colour to a script colour array.
		/// </summary>
		public bool GetTextColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			vp = JSObject.CreateColor(cx, annotationWidget.TextColor);
			return true;
		}
		/// <summary>
		/// Parses the value as a colour and applies it to every widget through SetTextColor; a
		/// parse failure raises a type error and returns false.
		/// </summary>
		public bool SetTextColor(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			Color value;
			if (JSObject.TryParseColor(cx, vp, out value))
			{
				this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateTextColor), value);
				return true;
			}
			JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			return false;
		}
		private void UpdateTextColor(AnnotationWidget pWidget, object pValue)
		{
			Color textColor = (Color)pValue;
			pWidget.SetTextColor(textColor, true);
		}
		/// <summary>
		/// Resolves the widget's font to a standard-14 font item, either directly or through the
		/// matching font item of an embedded PDF font, and returns its standard name. The Times
		/// oblique members are reported with the Italic names. When neither route gives a standard
		/// font item, an invalid-get error is raised.
		/// </summary>
		public bool GetTextFont(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			StandardFontItem standardFontItem = annotationWidget.FontItem as StandardFontItem;
			if (standardFontItem == null)
			{
				PDFFontItem pDFFontItem = annotationWidget.FontItem as PDFFontItem;
				if (pDFFontItem != null)
				{
					standardFontItem = (pDFFontItem.GetFont().MatchingFontItem as StandardFontItem);
				}
			}
			if (standardFontItem != null)
			{
				string value;
				switch (standardFontItem.Standard14Enu)
				{
					case Standard14.Standard14Enu.Times:
						{
							value = "Times-Roman";
							break;
						}
					case Standard14.Standard14Enu.TimesBold:
						{
							value = "Times-Bold";
							break;
						}
					case Standard14.Standard14Enu.TimesOblique:
						{
							value = "Times-Italic";
							break;
						}
					case Standard14.Standard14Enu.TimesBoldOblique:
						{
							value = "Times-BoldItalic";
							break;
						}
					// The default branch covers plain Helvetica and any value not listed, so each
					// reports "Helvetica".
					default:
						{
							value = "Helvetica";
							break;
						}
					case Standard14.Standard14Enu.HelveticaBold:
						{
							value = "Helvetica-Bold";
							break;
						}
					case Standard14.Standard14Enu.HelveticaOblique:
						{
							value = "Helvetica-Oblique";
							break;
						}
					case Standard14.Standard14Enu.HelveticaBoldOblique:
						{
							value = "Helvetica-BoldOblique";
							break;
						}
					case Standard14.Standard14Enu.Courier:
						{
							value = "Courier";
							break;
						}
					case Standard14.Standard14Enu.CourierBold:
						{
							value = "Courier-Bold";
							break;
						}
					case Standard14.Standard14Enu.CourierOblique:
						{
							value = "Courier-Oblique";
							break;
						}
					case Standard14.Standard14Enu.CourierBoldOblique:
						{
							value = "Courier-BoldOblique";
							break;
						}
					case Standard14.Standard14Enu.Symbol:
						{
							value = "Symbol";
							break;
						}
					case Standard14.Standard14Enu.Zapfdingbats:
						{
							value = "ZapfDingbats";
							break;
						}
				}
				var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, value);
				vp = JavaScriptEngine.STRING_TO_JSVAL(val);
				return true;
			}
			return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidGetError);
		}
		/// <summary>
		/// Sets the font of every widget in the tree. The fourteen standard names map to Standard14
		/// members, with the Times Italic names mapping to the Oblique members. Any other string is
		/// looked up in the font cache with normal weight and style; a match is applied as that
		/// font item, otherwise Helvetica is used. Example: "Arial" goes through MatchFont, and so
		/// does "times-roman", because the standard names are matched case-sensitively.
		/// </summary>
		public bool SetTextFont(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			var val = JavaScriptEngine.JS_ValueToString(cx, vp);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			Standard14.Standard14Enu standard14Enu = Standard14.Standard14Enu.None;
			switch (@string)
			{
				case "Times-Roman":
					{
						standard14Enu = Standard14.Standard14Enu.Times;
						break;
					}
				case "Times-Bold":
					{
						standard14Enu = Standard14.Standard14Enu.TimesBold;
						break;
					}
				case "Times-Italic":
					{
						standard14Enu = Standard14.Standard14Enu.TimesOblique;
						break;
					}
				case "Times-BoldItalic":
					{
						standard14Enu = Standard14.Standard14Enu.TimesBoldOblique;
						break;
					}
				case "Helvetica":
					{
						standard14Enu = Standard14.Standard14Enu.Helvetica;
						break;
					}
				case "Helvetica-Bold":
					{
						standard14Enu = Standard14.Standard14Enu.HelveticaBold;
						break;
					}
				case "Helvetica-Oblique":
					{
						standard14Enu = Standard14.Standard14Enu.HelveticaOblique;
						break;
					}
				case "Helvetica-BoldOblique":
					{
						standard14Enu = Standard14.Standard14Enu.HelveticaBoldOblique;
						break;
					}
				case "Courier":
					{
						standard14Enu = Standard14.Standard14Enu.Courier;
						break;
					}
				case "Courier-Bold":
					{
						standard14Enu = Standard14.Standard14Enu.CourierBold;
						break;
					}
				case "Courier-Oblique":
					{
						standard14Enu = Standard14.Standard14Enu.CourierOblique;
						break;
					}
				case "Courier-BoldOblique":
					{
						standard14Enu = Standard14.Standard14Enu.CourierBoldOblique;
						break;
					}
				case "Symbol":
					{
						standard14Enu = Standard14.Standard14Enu.Symbol;
						break;
					}
				case "ZapfDingbats":
					{
						standard14Enu = Standard14.Standard14Enu.Zapfdingbats;
						break;
					}
				default:
					{
						bool boldMatched;
						bool italicMatched;
						bool familyMatched;
						// MatchFont is asked only for a normal weight and style, so a bold family
						// name is looked up by name alone; the three matched flags it returns are
						// not used here.
						AFontItem aFontItem = this.jsDoc.Document.Documents.FontCache.MatchFont((List<AFontItem>)null, "normal", "normal", @string, out boldMatched, out italicMatched, out familyMatched);
						if (aFontItem != null)
						{
							this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateTextFont), aFontItem);
							return true;
						}
						// No match falls back to Helvetica instead of raising an error.
						standard14Enu = Standard14.Standard14Enu.Helvetica;
						break;
					}
			}
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateTextFont), standard14Enu);
			return true;
		}
		/// <summary>
		/// Handles both values SetTextFont can box: a Standard14 member, resolved through the font
		/// cache's FindStandard for each widget, or a ready font item assigned as it is.
		/// </summary>
		private void UpdateTextFont(AnnotationWidget pWidget, object pValue)
		{
			if (pValue is Standard14.Standard14Enu)
			{
				pWidget.FontItem = this.jsDoc.Document.Documents.FontCache.FindStandard((Standard14.Standard14Enu)pValue);
				return;
			}
			if (pValue is AFontItem)
			{
				pWidget.FontItem = (AFontItem)pValue;
			}
		}
		/// <summary>
		/// Returns the widget's raw font size as a script number, so fractional sizes such as 10.5
		/// are kept.
		/// </summary>
		public bool GetTextSize(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.formField);
			JavaScriptEngine.JS_NewNumberValue(cx, (double)annotationWidget.FontSizeRaw, ref vp);
			return true;
		}
		/// <summary>
		/// Accepts any script number, converts it to float and applies it to every widget in the
		/// tree through SetFontSizeRaw.
		/// </summary>
		public bool SetTextSize(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_NUMBER(vp))
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.TypeError);
			}
			double num = 0.0;
			JavaScriptEngine.JS_ValueToNumber(cx, vp, ref num);
			float num2 = (float)num;
			this.UpdateWidgets(this.formField, new JSField.UpdateWidgetHanlder(this.UpdateTextSize), num2);
			return true;
		}
		private void UpdateTextSize(AnnotationWidget pWidget, object pValue)
		{
			pWidget.SetFontSizeRaw((float)pValue, true);
		}
		/// <summary>
		/// Returns the field type name. The first test excludes check boxes, which also pass the
		/// button test, so check boxes and radios reach their own branch, where the Radio flag
		/// decides between radiobutton and checkbox.
		/// </summary>
		public bool GetType(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			string value = null;
			if (this.formField is AcroFormFieldButton && !(this.formField is AcroFormFieldButtonCheckBox))
			{
				value = "button";
			}
			else if (this.formField is AcroFormFieldButtonCheckBox)
			{
				AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
				if (acroFormFieldButtonCheckBox.Radio)
				{
					value = "radiobutton";
				}
				else
				{
					value = "checkbox";
				}
			}
			else if (this.formField is AcroFormFieldChoiceComboBox)
			{
				value = "combobox";
			}
			else if (this.formField is AcroFormFieldChoiceListBox)
			{
				value = "listbox";
			}
			else if (this.formField is AcroFormFieldSignature)
			{
				value = "signature";
			}
			else if (this.formField is AcroFormFieldText)
			{
				value = "text";
			}
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);

			return true;
		}
		public bool GetUserName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, this.formField.NameAlternate);
			vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			return true;
		}
		public bool SetUserName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			var val = JavaScriptEngine.JS_ValueToString(cx, vp);
			string @string = JavaScriptEngine.JS_GetStringBytes(val);
			this.formField.Edit();
			this.formField.NameAlternate = @string;
			this.formField.Rebuild();
			return true;
		}
		/// <summary>
		/// Returns the field's value. The text comes from the text field value, the combo box text,
		/// a single list-box selection or the check box value. Text that parses as a float with
		/// PDFUtil.NFI becomes a number, text that parses as a boolean becomes true or false, and
		/// anything else stays a string. Example: "12.50" returns the number 12.5 and "True"
		/// returns true. Fields of other types return an empty string.
		/// </summary>
		public bool GetValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			bool flag = false;
			string text = null;
			if (this.formField is AcroFormFieldText)
			{
				flag = true;
				text = (this.formField as AcroFormFieldText).Value;
			}
			else if (this.formField is AcroFormFieldChoiceComboBox)
			{
				flag = true;
				text = (this.formField as AcroFormFieldChoiceComboBox).GetText(true);
			}
			else if (this.formField is AcroFormFieldChoiceListBox)
			{
				AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.formField as AcroFormFieldChoiceListBox;
				List<int> selectedIndices = acroFormFieldChoiceListBox.SelectedIndices;
				int count = selectedIndices.Count;
				// Exactly one selection goes through the same number and boolean conversion as the
				// other types below.
				if (count == 1)
				{
					flag = true;
					text = acroFormFieldChoiceListBox.Options[selectedIndices[0]].Value;
				}
				else
				{
					// Zero or several selections return an array of export strings with no number
					// conversion; zero selections give an empty array.
					string[] array = new string[count];
					for (int i = 0; i < count; i++)
					{
						array[i] = acroFormFieldChoiceListBox.Options[selectedIndices[i]].Value;
					}
					// The array is created with its length up front and then filled by index.
					var array2 = JavaScriptEngine.JS_NewArrayObject(cx, count, IntPtr.Zero);
					vp = JavaScriptEngine.OBJECT_TO_JSVAL(array2);
					for (int j = 0; j < count; j++)
					{
						var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, array[j]);
						var item = JavaScriptEngine.STRING_TO_JSVAL(val);
						JavaScriptEngine.JS_SetElement(cx, array2, j, ref item);
					}
					return true;
				}
			}
			else if (this.formField is AcroFormFieldButtonCheckBox)
			{
				flag = true;
				text = (this.formField as AcroFormFieldButtonCheckBox).Value;
			}
			if (flag)
			{
				// A null value becomes an empty string, which parses as neither number nor boolean
				// and is returned as "".
				if (text == null)
				{
					text = "";
				}
				double num;
				bool flag2;
				if (double.TryParse(text, NumberStyles.Float, PDFUtil.NFI, out num))
				{
					JavaScriptEngine.JS_NewNumberValue(cx, num, ref vp);
				}
				else if (bool.TryParse(text, out flag2))
				{
					vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(flag2);
				}
				else
				{
					var val2 = JavaScriptEngine.JS_NewUCStringCopyZ(cx, text);
					vp = JavaScriptEngine.STRING_TO_JSVAL(val2);
				}
			}
			else
			{
				var val3 = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "");
				vp = JavaScriptEngine.STRING_TO_JSVAL(val3);
			}
			return true;
		}
		/// <summary>
		/// Sets the field's value. An array is accepted only for a multi-select list box, every
		/// element must be a string, and the list is committed with a mouse commit; a single-select
		/// list box raises invalid-set. An object given to any other field type is ignored and true
		/// is returned. Strings, numbers and booleans are turned into text, line endings are
		/// changed to carriage returns, and the text is dispatched by field type.
		/// </summary>
		public bool SetValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			if (!this.jsDoc.Document.DocSecurityFlags.CanFillFormFields)
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.NotAllowedError);
			}
			
			if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				if (this.formField is AcroFormFieldChoiceListBox)
				{
					AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.formField as AcroFormFieldChoiceListBox;
					if (!acroFormFieldChoiceListBox.MultiSelect)
					{
						return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
					}
					IntPtr array = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
					if (!JavaScriptEngine.JS_IsArrayObject(cx, array))
					{
						return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
					}
					uint num = 0u;
					if (!JavaScriptEngine.JS_GetArrayLength(cx, array, ref num))
					{
						return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
					}
					List<string> list = new List<string>();
					for (int i = 0; i < (long)((ulong)num); i++)
					{
						IntPtr map = IntPtr.Zero;
						if (!JavaScriptEngine.JS_GetElement(cx, array, i, ref map))
						{
							return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
						}
						if (!JavaScriptEngine.JSVAL_IS_STRING(map))
						{
							return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
						}
						var val = JavaScriptEngine.JS_ValueToString(cx, map);
						string @string = JavaScriptEngine.JS_GetStringBytes(val);
						list.Add(@string);
					}
					acroFormFieldChoiceListBox.SetValue(CommitKeyEnu.CommittedMouse, list, true, false);
					return true;
				}
			}
			else
			{
				string text = null;
				bool flag = false;
				if (JavaScriptEngine.JSVAL_IS_STRING(vp))
				{
					flag = true;
					var val2 = JavaScriptEngine.JS_ValueToString(cx, vp);
					text = JavaScriptEngine.JS_GetStringBytes(val2);
				}
				else if (JavaScriptEngine.JSVAL_IS_NUMBER(vp))
				{
					flag = true;
					double d = 0.0;
					JavaScriptEngine.JS_ValueToNumber(cx, vp, ref d);
					// Numbers are formatted with PDFUtil.NFI, the same format GetValue parses
					// with, so a number written here reads back as a number.
					text = d.ToString(PDFUtil.NFI);
				}
				else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
				{
					flag = true;
					bool flag2 = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
					text = (flag2 ? "true" : "false");
				}
				if (flag)
				{
					if (text == null)
					{
						text = "";
					}
					// CRLF is replaced first so it turns into one carriage return rather than two;
					// for example "a\r\nb\nc" becomes "a\rb\rc".
					text = text.Replace("\r\n", "\r");
					text = text.Replace("\n", "\r");
					if (this.formField is AcroFormFieldText)
					{
						AcroFormFieldText acroFormFieldText = this.formField as AcroFormFieldText;
						// Text fields receive the text with a mouse commit and the same fixed
						// default style string BrowseForFileToSubmit uses.
						acroFormFieldText.SetTextValue(CommitKeyEnu.CommittedMouse, text, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
					}
					else if (this.formField is AcroFormFieldChoiceComboBox)
					{
						// A combo box accepts any text, including text that matches no option.
						AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox = this.formField as AcroFormFieldChoiceComboBox;
						List<string> list2 = new List<string>();
						list2.Add(text);
						acroFormFieldChoiceComboBox.SetValue(CommitKeyEnu.CommittedMouse, list2, true, false);
					}
					else if (this.formField is AcroFormFieldChoiceListBox)
					{
						// A list box refuses text that matches no option's export value with an
						// invalid-set error, and otherwise selects that option.
						AcroFormFieldChoiceListBox acroFormFieldChoiceListBox2 = this.formField as AcroFormFieldChoiceListBox;
						bool flag3 = false;
						foreach (AcroFormFieldChoice.ChoiceOptionItem choiceOptionItem in acroFormFieldChoiceListBox2.Options)
						{
							if (choiceOptionItem.Value == text)
							{
								flag3 = true;
								break;
							}
						}
						if (!flag3)
						{
							return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidSetError);
						}
						List<string> list3 = new List<string>();
						list3.Add(text);
						acroFormFieldChoiceListBox2.SetValue(CommitKeyEnu.CommittedMouse, list3, true, false);
					}
					else if (this.formField is AcroFormFieldButtonCheckBox)
					{
						AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.formField as AcroFormFieldButtonCheckBox;
						
						// Check boxes and radios take the text as their value directly, so true is
						// written as the string "true".
						acroFormFieldButtonCheckBox.Value = text;
					}
				}
			}

			return true;		
		}
		/// <summary>
		/// Returns the value as text from the same sources as GetValue, without number or boolean
		/// conversion. A list box with zero or several selections gives an empty string. Fields of
		/// other types raise an invalid-get error rather than returning an empty string as GetValue
		/// does.
		/// </summary>
		public bool GetValueAsString(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			bool flag = false;
			string text = null;
			if (this.formField is AcroFormFieldText)
			{
				flag = true;
				text = (this.formField as AcroFormFieldText).Value;
			}
			else if (this.formField is AcroFormFieldChoiceComboBox)
			{
				flag = true;
				text = (this.formField as AcroFormFieldChoiceComboBox).GetText(true);
			}
			else if (this.formField is AcroFormFieldChoiceListBox)
			{
				flag = true;
				AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.formField as AcroFormFieldChoiceListBox;
				List<int> selectedIndices = acroFormFieldChoiceListBox.SelectedIndices;
				int count = selectedIndices.Count;
				if (count == 1)
				{
					text = acroFormFieldChoiceListBox.Options[selectedIndices[0]].Value;
				}
			}
			else if (this.formField is AcroFormFieldButtonCheckBox)
			{
				flag = true;
				text = (this.formField as AcroFormFieldButtonCheckBox).Value;
			}

			if (flag)
			{
				if (text == null)
				{
					text = "";
				}
				var val = JavaScriptEngine.JS_NewUCStringCopyZ(cx, text);
				vp = JavaScriptEngine.STRING_TO_JSVAL(val);
			}
			else
			{
				return JSField.ThrowError(cx, JSField.JSErrorEnum.InvalidGetError);
			}

			return true;
		}

		#endregion
	}
}
