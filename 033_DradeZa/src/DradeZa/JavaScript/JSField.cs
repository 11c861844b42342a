/*
 * Exposes one AcroForm field to the embedded JavaScript engine as a script object of class Field,
 * with native callbacks for its methods and for its property getters and setters. BuildMethods and
 * BuildProperties register only the members that fit the wrapped field's runtime type, so a check
 * box gets checkThisBox and a text field gets multiline. Getters usually read one representative
 * through GetWidget or GetTerminalField. Setters first check the document's CanEdit flag, then
 * push the change down the field tree through ApplyToWidgets or ApplyToFields, each of which wraps
 * the change in Edit and Rebuild. Values cross the boundary as int jsvals converted with the
 * engine's macros, errors are raised through JSObject.ThrowError, and button icons handed to
 * scripts are cached per face on the instance and registered with the owning JSDoc.
 */
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Forms;
using DradeZa.Properties;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
namespace DradeZa.JavaScript
{
	/// <summary>
	/// An instance is bound to one field and one JSDoc for its whole life. The script-visible
	/// members are chosen from the type of field at the time BuildMethods and BuildProperties run.
	/// </summary>
	public class JSField : JSObject
	{
		/// <summary>
		/// Callback that ApplyToWidgets runs on each widget. pValue arrives boxed, so each action
		/// must cast it back to exactly the type its caller passed (for example an object[] of
		/// string and int for captions); any other type throws InvalidCastException.
		/// </summary>
		private delegate void WidgetAction(AnnotationWidget pWidget, object pValue);
		/// <summary>
		/// Field-level counterpart used by ApplyToFields for settings kept on the field itself,
		/// such as read-only, required or the combo edit flag, rather than on a widget.
		/// </summary>
		private delegate void FieldAction(AcroFormField pField, object pValue);
		/// <summary>
		/// Static, so every JSField in the process shares it. While it is true, SetFocus only
		/// records the requested field in DELAY_FOCUS_FIELD and does not move focus.
		/// </summary>
		public static bool DELAY_FOCUS;
		/// <summary>
		/// Holds the most recent field that SetFocus recorded while DELAY_FOCUS was set; each such
		/// call overwrites the previous one.
		/// </summary>
		public static AcroFormField DELAY_FOCUS_FIELD;
		/// <summary>
		/// Owning document wrapper; it supplies the security flags, the document, field lookup by
		/// full name and the icon registry used by the button methods.
		/// </summary>
		private JSDoc jsDoc;
		/// <summary>
		/// The wrapped form field. It may be a parent whose own widget is null, which is why most
		/// getters resolve a representative through GetWidget or GetTerminalField.
		/// </summary>
		private AcroFormField field;
		/// <summary>
		/// Name given at construction; Close passes this stored value, not the field's current
		/// NameFull.
		/// </summary>
		private string fieldName;
		/// <summary>
		/// Per-face icon caches. ButtonGetIcon fills each lazily and reuses the same script object
		/// on later calls, SetIconAction replaces them, and ButtonImportIcon clears all three.
		/// </summary>
		private JSIcon iconNormal;
		private JSIcon iconDown;
		private JSIcon iconRollover;
		/// <summary>
		/// Only stores references. No script object is created here, and the three icon caches
		/// start empty.
		/// </summary>
		public JSField(JSDoc pJSDoc, AcroFormField pField, string pName)
		{
			this.jsDoc = pJSDoc;
			this.field = pField;
			this.fieldName = pName;
			this.iconNormal = null;
			this.iconDown = null;
			this.iconRollover = null;
		}
		protected override string ClassName
		{
			get
			{
				return "Field";
			}
		}
		/// <summary>
		/// Tells jsDoc about this object under the name stored at construction before the base
		/// close runs, so renaming the field afterwards does not change the name used here.
		/// </summary>
		public override void Close()
		{
			this.jsDoc.ᐁ(this.fieldName);
			base.Close();
		}
		/// <summary>
		/// Visits pField and then, recursively, every field in pField.ᐁ(), depth first with each
		/// field before its entries. Each non-null widget gets Edit, the action and Rebuild in that
		/// order, so the action never runs outside that bracket. A field without a widget is
		/// skipped, but its entries are still visited. Example: a parent with no widget and two
		/// entries that each have a widget results in exactly two Edit/action/Rebuild rounds.
		/// </summary>
		private void ApplyToWidgets(AcroFormField pField, JSField.WidgetAction pAction, object pValue)
		{
			AnnotationWidget annotationWidget = pField.Widget;
			if (annotationWidget != null)
			{
				annotationWidget.Edit();
				pAction(annotationWidget, pValue);
				annotationWidget.Rebuild();
			}
			foreach (AcroFormField current in pField.ᐁ())
			{
				this.ApplyToWidgets(current, pAction, pValue);
			}
		}
		/// <summary>
		/// Same traversal as ApplyToWidgets, but it acts on the fields themselves, so every field
		/// in the tree is edited and rebuilt, including a parent with no widget. Actions that cast
		/// pField to a subclass therefore require every field in the tree to have that subclass.
		/// </summary>
		private void ApplyToFields(AcroFormField pField, JSField.FieldAction pAction, object pValue)
		{
			pField.Edit();
			pAction(pField, pValue);
			pField.Rebuild();
			foreach (AcroFormField current in pField.ᐁ())
			{
				this.ApplyToFields(current, pAction, pValue);
			}
		}
		/// <summary>
		/// Returns the widget of the single entry when pField.ᐁ() has exactly one entry and that
		/// entry's NamePartial is null or empty; otherwise it returns pField's own widget, which
		/// may be null. Example: a field with one unnamed entry yields that entry's widget, while a
		/// field with two entries, or with one named entry, yields pField.Widget. Several getters
		/// dereference the result at once, so for them the field must have a widget by one of these
		/// two routes.
		/// </summary>
		private AnnotationWidget GetWidget(AcroFormField pField)
		{
			if (pField.ᐁ().Count == 1)
			{
				AcroFormField acroFormField = pField.ᐁ()[0];
				if (string.IsNullOrEmpty(acroFormField.NamePartial))
				{
					return acroFormField.Widget;
				}
			}
			return pField.Widget;
		}
		/// <summary>
		/// Applies the same one-unnamed-entry rule as GetWidget but returns the field. With zero
		/// entries, with two or more, or with a single named entry, pField itself comes back.
		/// Callers cast the result with as to the subclass they need.
		/// </summary>
		private AcroFormField GetTerminalField(AcroFormField pField)
		{
			if (pField.ᐁ().Count == 1)
			{
				AcroFormField acroFormField = pField.ᐁ()[0];
				if (string.IsNullOrEmpty(acroFormField.NamePartial))
				{
					return acroFormField;
				}
			}
			return pField;
		}
		/// <summary>
		/// Registers native callbacks under their script names. The choice, check-box and signature
		/// groups are added only when field has that type. deleteItemAt, browseForFileToSubmit,
		/// getArray, setFocus and the button methods are registered for every field and make their
		/// own checks when called. BuildMethodsFinalizer must come after the last BuildMethod.
		/// </summary>
		protected override bool BuildMethods()
		{
			base.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonGetCaption), "buttonGetCaption", 0);
			base.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonSetCaption), "buttonSetCaption", 1);
			base.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonGetIcon), "buttonGetIcon", 0);
			base.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonSetIcon), "buttonSetIcon", 1);
			base.BuildMethod(new JavaScriptEngine.JSNative(this.ButtonImportIcon), "buttonImportIcon", 0);
			base.BuildMethod(new JavaScriptEngine.JSNative(this.BrowseForFileToSubmit), "browseForFileToSubmit", 0);
			base.BuildMethod(new JavaScriptEngine.JSNative(this.GetArray), "getArray", 0);
			if (this.field is AcroFormFieldChoice)
			{
				base.BuildMethod(new JavaScriptEngine.JSNative(this.ClearItems), "clearItems", 0);
				base.BuildMethod(new JavaScriptEngine.JSNative(this.GetItemAt), "getItemAt", 1);
				base.BuildMethod(new JavaScriptEngine.JSNative(this.InsertItemAt), "insertItemAt", 1);
				base.BuildMethod(new JavaScriptEngine.JSNative(this.SetItems), "setItems", 1);
			}
			base.BuildMethod(new JavaScriptEngine.JSNative(this.DeleteItemAt), "deleteItemAt", 0);
			if (this.field is AcroFormFieldButtonCheckBox)
			{
				base.BuildMethod(new JavaScriptEngine.JSNative(this.CheckThisBox), "checkThisBox", 1);
				base.BuildMethod(new JavaScriptEngine.JSNative(this.DefaultIsChecked), "defaultIsChecked", 1);
				base.BuildMethod(new JavaScriptEngine.JSNative(this.IsBoxChecked), "isBoxChecked", 1);
				base.BuildMethod(new JavaScriptEngine.JSNative(this.IsDefaultChecked), "isDefaultChecked", 1);
			}
			if (this.field is AcroFormFieldSignature)
			{
				base.BuildMethod(new JavaScriptEngine.JSNative(this.GetLock), "getLock", 0);
				base.BuildMethod(new JavaScriptEngine.JSNative(this.SetLock), "setLock", 1);
			}
			base.BuildMethod(new JavaScriptEngine.JSNative(this.SetFocus), "setFocus", 0);
			base.BuildMethodsFinalizer();
			return true;
		}
		/// <summary>
		/// The optional integer face selects the caption: 1 is down, 2 is rollover, and 0 or any
		/// other integer falls to normal. More than one argument or a non-integer face raises an
		/// error, and a missing widget from GetWidget raises ReferenceError. A null caption comes
		/// back as an empty string, never as null.
		/// </summary>
		public bool ButtonGetCaption(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (argc > 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int face = 0;
			if (argc == 1u)
			{
				int arg = argv[0];
				if (!JavaScriptEngine.JSVAL_IS_INT(arg))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				face = JavaScriptEngine.JSVAL_TO_INT(arg);
			}
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			if (annotationWidget == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);
			}
			string text = null;
			switch (face)
			{
			case 1:
				text = annotationWidget.CaptionDown;
				break;
			case 2:
				text = annotationWidget.CaptionRollover;
				break;
			default:
				text = annotationWidget.CaptionNormal;
				break;
			}
			if (text == null)
			{
				text = "";
			}
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, text);
			rval = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Needs edit permission, a string caption and an optional integer face with the same
		/// mapping as the getter, so face 7 sets the normal caption. Unlike ButtonGetCaption, which
		/// reads one widget, this writes to every widget in the tree.
		/// </summary>
		public bool ButtonSetCaption(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 2u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_STRING(arg))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, arg);
			string pString = JavaScriptEngine.JS_GetStringBytes(value);
			int face = 0;
			if (argc == 2u)
			{
				arg = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_INT(arg))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				face = JavaScriptEngine.JSVAL_TO_INT(arg);
			}
			// Caption and face are packed into one object[] because WidgetAction carries a single
			// value; SetCaptionAction unpacks them by position, string first and boxed int second.
			object[] captionArgs = new object[]
			{
				pString,
				face
			};
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetCaptionAction), captionArgs);
			return true;
		}
		private void SetCaptionAction(AnnotationWidget pWidget, object pValue)
		{
			object[] array = (object[])pValue;
			string text = (string)array[0];
			int face = (int)array[1];
			switch (face)
			{
			case 1:
				pWidget.CaptionDown = text;
				break;
			case 2:
				pWidget.CaptionRollover = text;
				break;
			default:
				pWidget.CaptionNormal = text;
				break;
			}
		}
		/// <summary>
		/// Returns a script icon object for face 0, 1 or 2. The first request for a face wraps the
		/// widget's image in a JSIcon, creates its script object and registers the pointer with
		/// jsDoc. Later requests return the cached object's Pointer without asking the widget
		/// again. When the widget has no image for that face, or the face is outside 0 to 2,
		/// nothing is cached and rval is set to 0.
		/// </summary>
		public bool ButtonGetIcon(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (argc > 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int face = 0;
			if (argc == 1u)
			{
				int arg = argv[0];
				if (!JavaScriptEngine.JSVAL_IS_INT(arg))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				face = JavaScriptEngine.JSVAL_TO_INT(arg);
			}
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			if (annotationWidget == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);
			}
			IntPtr intPtr = IntPtr.Zero;
			switch (face)
			{
			case 0:
				if (this.iconNormal != null)
				{
					intPtr = this.iconNormal.Pointer;
				}
				else
				{
					// Only a non-null result is wrapped, so a missing image leaves iconNormal
					// empty and the widget is asked again on the next call.
					ᓏ normalImage = annotationWidget.ᐁ();
					if (normalImage != null)
					{
						this.iconNormal = new JSIcon(this.jsDoc, normalImage, null);
						// The new script object is created without a parent or prototype and is
						// registered with jsDoc under its own pointer, so buttonSetIcon can later
						// find it through jsDoc.GetIcon.
						intPtr = this.iconNormal.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
						this.jsDoc.StoreFieldIcon(intPtr, this.iconNormal);
					}
				}
				break;
			case 1:
				if (this.iconDown != null)
				{
					intPtr = this.iconDown.Pointer;
				}
				else
				{
					ᓏ downImage = annotationWidget.ᐃ();
					if (downImage != null)
					{
						this.iconDown = new JSIcon(this.jsDoc, downImage, null);
						intPtr = this.iconDown.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
						this.jsDoc.StoreFieldIcon(intPtr, this.iconDown);
					}
				}
				break;
			case 2:
				if (this.iconRollover != null)
				{
					intPtr = this.iconRollover.Pointer;
				}
				else
				{
					ᓏ rolloverImage = annotationWidget.ᐂ();
					if (rolloverImage != null)
					{
						this.iconRollover = new JSIcon(this.jsDoc, rolloverImage, null);
						intPtr = this.iconRollover.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
						this.jsDoc.StoreFieldIcon(intPtr, this.iconRollover);
					}
				}
				break;
			}
			// IntPtr.Zero here means that no icon was cached or created for the requested face.
			if (intPtr == IntPtr.Zero)
			{
				rval = 0;
			}
			else
			{
				rval = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
			}
			return true;
		}
		/// <summary>
		/// The first argument must be an object that jsDoc.GetIcon maps to a JSIcon; otherwise
		/// ReferenceError is raised. The optional face defaults to 0. The icon is then applied to
		/// every widget in the tree, and SetIconAction also replaces the cache for that face, so a
		/// later buttonGetIcon returns this same object.
		/// </summary>
		public bool ButtonSetIcon(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 2u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(arg))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			IntPtr zero = IntPtr.Zero;
			if (!JavaScriptEngine.JS_ValueToObject(cx, arg, ref zero))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			// Conversion and lookup both have to succeed; an object that converts but is not known
			// to jsDoc gives ReferenceError rather than TypeError.
			JSIcon icon = this.jsDoc.GetIcon(zero);
			if (icon == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);
			}
			int face = 0;
			if (argc == 2u)
			{
				arg = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_INT(arg))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				face = JavaScriptEngine.JSVAL_TO_INT(arg);
			}
			// The icon is registered again under its own pointer before any widget changes, so the
			// registry holds it even when the field has no widgets.
			this.jsDoc.StoreFieldIcon(icon.Pointer, icon);
			object[] value = new object[]
			{
				icon,
				face
			};
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetIconAction), value);
			return true;
		}
		/// <summary>
		/// Faces 0, 1 and 2 each update their own cache and pass the icon's ᐁ() result with the
		/// same face number to the widget. Any other face changes nothing, although ApplyToWidgets
		/// still edits and rebuilds each widget. With several widgets the same icon is stored into
		/// the cache once per widget.
		/// </summary>
		private void SetIconAction(AnnotationWidget pWidget, object pValue)
		{
			object[] array = (object[])pValue;
			JSIcon jSIcon = (JSIcon)array[0];
			int face = (int)array[1];
			switch (face)
			{
			case 0:
				this.iconNormal = jSIcon;
				pWidget.ᐁ(this.iconNormal.ᐁ(), 0);
				break;
			case 1:
				this.iconDown = jSIcon;
				pWidget.ᐁ(this.iconDown.ᐁ(), 1);
				break;
			case 2:
				this.iconRollover = jSIcon;
				pWidget.ᐁ(this.iconRollover.ᐁ(), 2);
				break;
			}
		}
		/// <summary>
		/// Reads its optional parameters by name through ProcessOptionalParameters. A cPath needs
		/// script privileges and must be a string, and nPage must be an integer and defaults to 0.
		/// Without a path the user picks a file in a dialog, and cancelling returns 1 without
		/// touching any widget. Otherwise the result is 0 for success, -1 when the file could not
		/// be opened and -2 for an invalid page.
		/// </summary>
		public bool ButtonImportIcon(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (argc > 2u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			// More than two arguments were already rejected, and the dictionary returned here is
			// looked up by these two names below.
			Dictionary<string, int> dictionary = base.ProcessOptionalParameters(cx, argc, argv, new string[]
			{
				"cPath",
				"nPage"
			});
			string text = null;
			int arg;
			if (dictionary.TryGetValue("cPath", out arg))
			{
				// The privilege check is made only when a path is supplied; the dialog route needs
				// edit permission but no privileges.
				if (!this.field.Doc.JavaScriptContext.HasPrivileges())
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
				}
				if (JavaScriptEngine.JSVAL_IS_STRING(arg))
				{
					IntPtr value = JavaScriptEngine.JS_ValueToString(cx, arg);
					text = JavaScriptEngine.JS_GetStringBytes(value);
				}
				else
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
			}
			int page = 0;
			if (dictionary.TryGetValue("nPage", out arg))
			{
				if (JavaScriptEngine.JSVAL_IS_INT(arg))
				{
					page = JavaScriptEngine.JSVAL_TO_INT(arg);
				}
				else
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
			}
			// The dialog appears only when no cPath was given, so a privileged script that passes
			// a path never prompts the user.
			if (text == null)
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = Resources.ᒪ();
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					text = openFileDialog.FileName;
				}
				else
				{
					rval = JavaScriptEngine.INT_TO_JSVAL(1);
					return true;
				}
			}
			if (text != null)
			{
				// Only the widget chosen by GetWidget receives the icon, not every widget in the
				// tree as with buttonSetIcon.
				AnnotationWidget annotationWidget = this.GetWidget(this.field);
				annotationWidget.Edit();
				ᓏ image;
				// The static call loads the image named by text and page into image and reports
				// the outcome. The widget is already open for editing, so the success branch can
				// change its faces before Rebuild.
				AnnotationWidget.SetIconReturnEnu setIconReturnEnu = AnnotationWidget.ᐁ(this.jsDoc.Doc, text, page, out image);
				// On success all three caches are dropped, so the next buttonGetIcon for any face
				// builds a fresh object from the widget. The loaded image becomes face 0, and
				// faces 1 and 2 are set to null.
				if (setIconReturnEnu == AnnotationWidget.SetIconReturnEnu.Success)
				{
					this.iconNormal = null;
					this.iconDown = null;
					this.iconRollover = null;
					annotationWidget.ᐁ(image, 0);
					annotationWidget.ᐁ((ᓏ)null, 1);
					annotationWidget.ᐁ((ᓏ)null, 2);
				}
				// Rebuild runs whatever the outcome, which closes the Edit opened above even when
				// loading failed.
				annotationWidget.Rebuild();
				// A result outside these three cases leaves rval as it was, and the call still
				// reports success.
				switch (setIconReturnEnu)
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
			}
			else
			{
				rval = JavaScriptEngine.INT_TO_JSVAL(-1);
			}
			return true;
		}
		/// <summary>
		/// Sets the checked state of one box. index selects an entry in ᐁ(), and a field with no
		/// entries accepts only index 0, which means the field itself. The optional second argument
		/// defaults to true. Asking for false on a radio raises GeneralError, whether the Radio
		/// flag is found on the field or on the chosen entry. Example: with three entries, index 2
		/// changes the third and index 3 raises RangeError.
		/// </summary>
		public bool CheckThisBox(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 2u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(arg))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			int index = JavaScriptEngine.JSVAL_TO_INT(arg);
			bool check = true;
			if (argc == 2u)
			{
				arg = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(arg))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				check = JavaScriptEngine.JSVAL_TO_BOOLEAN(arg);
			}
			// checkThisBox is registered only for check-box fields, which this cast relies on when
			// the call comes from a script.
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
			if (acroFormFieldButtonCheckBox.Radio && !check)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
			}
			// A lone box with no entries is addressed as index 0. Any other index on such a field
			// fails the range test below, because Count is 0.
			if (acroFormFieldButtonCheckBox.ᐁ().Count == 0 && index == 0)
			{
				acroFormFieldButtonCheckBox.ᐁ(check);
				return true;
			}
			if (index < 0 || index >= acroFormFieldButtonCheckBox.ᐁ().Count)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
			}
			// From here on the chosen entry, not the field, is tested and changed, so the entry's
			// own Radio flag decides whether false is allowed.
			acroFormFieldButtonCheckBox = (acroFormFieldButtonCheckBox.ᐁ()[index] as AcroFormFieldButtonCheckBox);
			if (acroFormFieldButtonCheckBox.Radio && !check)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
			}
			acroFormFieldButtonCheckBox.ᐁ(check);
			return true;
		}
		/// <summary>
		/// Uses the same index rules and default of true as CheckThisBox, but calls ᐂ(check) where
		/// CheckThisBox calls ᐁ(check). There is no radio test here, so false is accepted on a
		/// radio.
		/// </summary>
		public bool DefaultIsChecked(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 2u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(arg))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			int index = JavaScriptEngine.JSVAL_TO_INT(arg);
			bool check = true;
			if (argc == 2u)
			{
				arg = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(arg))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				check = JavaScriptEngine.JSVAL_TO_BOOLEAN(arg);
			}
			// Registered only for check boxes, like checkThisBox, so the cast relies on that
			// registration.
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
			if (acroFormFieldButtonCheckBox.ᐁ().Count == 0 && index == 0)
			{
				acroFormFieldButtonCheckBox.ᐂ(check);
				return true;
			}
			if (index < 0 || index >= acroFormFieldButtonCheckBox.ᐁ().Count)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
			}
			acroFormFieldButtonCheckBox = (acroFormFieldButtonCheckBox.ᐁ()[index] as AcroFormFieldButtonCheckBox);
			acroFormFieldButtonCheckBox.ᐂ(check);
			return true;
		}
		/// <summary>
		/// Clears the options of the terminal field, so for a parent whose single entry is unnamed,
		/// the entry's list is emptied. It is registered only for choice fields, which the as cast
		/// relies on.
		/// </summary>
		public bool ClearItems(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (argc != 0u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.field) as AcroFormFieldChoice;
			acroFormFieldChoice.ClearOptions();
			return true;
		}
		/// <summary>
		/// With no argument the index starts at -1 and is replaced by the current SelectedIndex, so
		/// the selected item is deleted; an explicit -1 behaves the same. An index outside 0 to
		/// Count-1 raises RangeError, and so does a selected index of -1 when nothing is selected.
		/// Example: with options a, b and c and b selected, deleteItemAt() removes b, while
		/// deleteItemAt(3) raises RangeError. It is registered for every field, so a terminal field
		/// that is not a choice field gives GeneralError.
		/// </summary>
		public bool DeleteItemAt(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (argc > 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int index = -1;
			if (argc > 0u)
			{
				int arg = argv[0];
				if (!JavaScriptEngine.JSVAL_IS_INT(arg))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				index = JavaScriptEngine.JSVAL_TO_INT(arg);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.field) as AcroFormFieldChoice;
			if (acroFormFieldChoice == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
			}
			if (index == -1)
			{
				index = acroFormFieldChoice.SelectedIndex;
			}
			if (index >= 0 && index < acroFormFieldChoice.Options.Count)
			{
				acroFormFieldChoice.DeleteOption(index);
				return true;
			}
			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
		}
		/// <summary>
		/// Works only on a text field whose FileSelect flag is set; other fields raise
		/// GeneralError. The chosen path is committed as the field value with a fixed default
		/// style. A cancelled dialog returns true and changes nothing.
		/// </summary>
		public bool BrowseForFileToSubmit(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldText acroFormFieldText = this.field as AcroFormFieldText;
			if (acroFormFieldText == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
			}
			if (!acroFormFieldText.FileSelect)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
			}
			OpenFileDialog openFileDialog = new OpenFileDialog();
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				// The commit uses the CommittedMouse key and the same fixed style string that
				// SetValue uses for text fields.
				acroFormFieldText.ᐁ(CommitKeyEnu.CommittedMouse, openFileDialog.FileName, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
			}
			return true;
		}
		/// <summary>
		/// Returns the script objects of every leaf under this field. CollectTerminalFields finds
		/// the leaves in depth-first order, and each is looked up by full name through
		/// jsDoc.GetField. A field with no entries in ᐁ() yields a one-element array holding its
		/// own object. Any arguments are ignored.
		/// </summary>
		public bool GetArray(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			List<AcroFormField> list = new List<AcroFormField>();
			this.CollectTerminalFields(this.field, list);
			// The array starts empty and rval points at it before any element is stored, so a loop
			// that stops early still returns the partly filled array.
			IntPtr intPtr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
			rval = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
			for (int i = 0; i < list.Count; i++)
			{
				AcroFormField acroFormField = list[i];
				IntPtr fieldObject = this.jsDoc.GetField(acroFormField.NameFull);
				int value = JavaScriptEngine.OBJECT_TO_JSVAL(fieldObject);
				JavaScriptEngine.JS_SetElement(cx, intPtr, i, ref value);
			}
			return true;
		}
		/// <summary>
		/// Adds pField when its ᐁ() is empty and otherwise recurses into each entry in order.
		/// Example: A with entries B, which has none, and C, which has D and E, gives B, D, E;
		/// neither A nor C is added.
		/// </summary>
		private void CollectTerminalFields(AcroFormField pField, List<AcroFormField> pList)
		{
			if (pField.ᐁ().Count == 0)
			{
				pList.Add(pField);
				return;
			}
			foreach (AcroFormField current in pField.ᐁ())
			{
				this.CollectTerminalFields(current, pList);
			}
		}
		/// <summary>
		/// The optional boolean chooses which string comes back: true, the default, gives the
		/// item's Value and false gives its Option, with null read as an empty string. The index
		/// must lie within 0 to Options.Count-1 of the terminal field. Example: getItemAt(0, false)
		/// on a list whose first Option is Red returns Red.
		/// </summary>
		public bool GetItemAt(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 2u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(arg))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			int index = JavaScriptEngine.JSVAL_TO_INT(arg);
			bool exportValue = true;
			if (argc == 2u)
			{
				arg = argv[1];
				if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(arg))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				exportValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(arg);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.field) as AcroFormFieldChoice;
			List<AcroFormFieldChoice.ChoiceOptionItem> options = acroFormFieldChoice.Options;
			if (index < 0 || index >= options.Count)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
			}
			AcroFormFieldChoice.ChoiceOptionItem choiceOptionItem = options[index];
			string text;
			if (exportValue)
			{
				text = choiceOptionItem.Value;
			}
			else
			{
				text = choiceOptionItem.Option;
			}
			if (text == null)
			{
				text = "";
			}
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, text);
			rval = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Returns 0 when LockAction is None. Otherwise it builds a new JSLock from the action and
		/// the field list, so each call returns a different script object.
		/// </summary>
		public bool GetLock(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (argc != 0u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			AcroFormFieldSignature acroFormFieldSignature = this.field as AcroFormFieldSignature;
			if (acroFormFieldSignature.LockAction == AcroFormFieldSignature.LockActionEnum.None)
			{
				rval = 0;
				return true;
			}
			JSLock jSLock = new JSLock(acroFormFieldSignature.LockAction, acroFormFieldSignature.LockFields);
			IntPtr intPtr = jSLock.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
			rval = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Reads cName, cExport and nIdx by name. cName is required and converted to a string
		/// whatever its type, a null cExport counts as absent, and nIdx defaults to 0, so a call
		/// with only a name inserts at the front. A negative nIdx appends: with 4 options, -1
		/// becomes 4. When AddOption reports success the new item is also selected; a false result
		/// changes nothing, and the call still returns true.
		/// </summary>
		public bool InsertItemAt(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			Dictionary<string, int> dictionary = base.ProcessOptionalParameters(cx, argc, argv, new string[]
			{
				"cName",
				"cExport",
				"nIdx"
			});
			string text = null;
			int arg;
			if (dictionary.TryGetValue("cName", out arg))
			{
				IntPtr value = JavaScriptEngine.JS_ValueToString(cx, arg);
				text = JavaScriptEngine.JS_GetStringBytes(value);
			}
			else
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			string exportText = null;
			// Only a present, non-null cExport is converted. Otherwise exportText stays null and
			// AddOption receives null for it.
			if (dictionary.TryGetValue("cExport", out arg) && !JavaScriptEngine.JSVAL_IS_NULL(arg))
			{
				IntPtr exportValue = JavaScriptEngine.JS_ValueToString(cx, arg);
				exportText = JavaScriptEngine.JS_GetStringBytes(exportValue);
			}
			int index = 0;
			if (dictionary.TryGetValue("nIdx", out arg))
			{
				index = JavaScriptEngine.JSVAL_TO_INT(arg);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.field) as AcroFormFieldChoice;
			// The append position is computed on the terminal field, which is also the field that
			// receives the item.
			if (index < 0)
			{
				index = acroFormFieldChoice.Options.Count;
			}
			if (acroFormFieldChoice.AddOption(text, exportText, index))
			{
				// Widget is dereferenced here, so the terminal field must have its own widget
				// whenever the insert succeeds.
				acroFormFieldChoice.Widget.Edit();
				acroFormFieldChoice.SelectedIndex = index;
				acroFormFieldChoice.Widget.Rebuild();
			}
			return true;
		}
		/// <summary>
		/// Reads the current state with the same addressing as CheckThisBox: index 0 on a field
		/// without entries reads the field, and any other index picks an entry. Exactly one integer
		/// argument is accepted.
		/// </summary>
		public bool IsBoxChecked(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(arg))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			int index = JavaScriptEngine.JSVAL_TO_INT(arg);
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
			if (acroFormFieldButtonCheckBox.ᐁ().Count == 0 && index == 0)
			{
				rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldButtonCheckBox.ᐁ());
				return true;
			}
			if (index < 0 || index >= acroFormFieldButtonCheckBox.ᐁ().Count)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
			}
			rval = JavaScriptEngine.BOOLEAN_TO_JSVAL((acroFormFieldButtonCheckBox.ᐁ()[index] as AcroFormFieldButtonCheckBox).ᐁ());
			return true;
		}
		/// <summary>
		/// Same addressing and argument rules as IsBoxChecked, but it returns the addressed box's
		/// ᐂ() result instead of its ᐁ() result.
		/// </summary>
		public bool IsDefaultChecked(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_INT(arg))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			int index = JavaScriptEngine.JSVAL_TO_INT(arg);
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
			if (acroFormFieldButtonCheckBox.ᐁ().Count == 0 && index == 0)
			{
				rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldButtonCheckBox.ᐂ());
				return true;
			}
			if (index < 0 || index >= acroFormFieldButtonCheckBox.ᐁ().Count)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
			}
			rval = JavaScriptEngine.BOOLEAN_TO_JSVAL((acroFormFieldButtonCheckBox.ᐁ()[index] as AcroFormFieldButtonCheckBox).ᐂ());
			return true;
		}
		/// <summary>
		/// Any arguments are ignored. When DELAY_FOCUS is false the terminal field is focused at
		/// once through the document collection. When it is true, field itself, not the terminal
		/// field, is stored, and nothing else happens.
		/// </summary>
		public bool SetFocus(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (JSField.DELAY_FOCUS)
			{
				JSField.DELAY_FOCUS_FIELD = this.field;
			}
			else
			{
				this.jsDoc.Doc.Documents.DoFormFieldDoFocus(this.GetTerminalField(this.field));
			}
			return true;
		}
		/// <summary>
		/// Takes one array. Each element is either a two-element array, whose first element becomes
		/// text and whose second becomes option, or any other value, whose string form becomes text
		/// with a null option. Both are passed to ChoiceOptionItem in the order option, text.
		/// Example: ["a", ["b", "x"]] gives two items, text a with no option and text b with option
		/// x. An element that cannot be read is skipped, while a nested array of the wrong length
		/// or a failed string conversion aborts with TypeError before anything changes.
		/// </summary>
		public bool SetItems(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			// A non-object value returns false without calling ThrowError, unlike the TypeError
			// used for a non-array object below.
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(arg))
			{
				return false;
			}
			IntPtr intPtr = JavaScriptEngine.JSVAL_TO_OBJECT(arg);
			if (JavaScriptEngine.JS_IsArrayObject(cx, intPtr))
			{
				uint length = 0u;
				if (JavaScriptEngine.JS_GetArrayLength(cx, intPtr, ref length) && length >= 0u)
				{
					List<AcroFormFieldChoice.ChoiceOptionItem> list = new List<AcroFormFieldChoice.ChoiceOptionItem>();
					for (long i = 0L; i < (long)((ulong)length); i += 1L)
					{
						int value = 0;
						if (JavaScriptEngine.JS_GetElement(cx, intPtr, (int)i, ref value))
						{
							string text = null;
							string option = null;
							// Any object element is taken to be a pair, so an object that is not
							// an array raises TypeError instead of being converted to a string.
							if (JavaScriptEngine.JSVAL_IS_OBJECT(value))
							{
								IntPtr pairArray = JavaScriptEngine.JSVAL_TO_OBJECT(value);
								if (!JavaScriptEngine.JS_IsArrayObject(cx, pairArray))
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
								}
								uint pairLength = 0u;
								if (!JavaScriptEngine.JS_GetArrayLength(cx, pairArray, ref pairLength))
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
								}
								// Pairs must have exactly two elements; [a] or [a, b, c] rejects
								// the whole call.
								if (pairLength != 2u)
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
								}
								int firstValue = 0;
								int secondValue = 0;
								if (!JavaScriptEngine.JS_GetElement(cx, pairArray, 0, ref firstValue))
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
								}
								if (!JavaScriptEngine.JS_GetElement(cx, pairArray, 1, ref secondValue))
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
								}
								IntPtr firstString = JavaScriptEngine.JS_ValueToString(cx, firstValue);
								if (firstString == IntPtr.Zero)
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
								}
								text = JavaScriptEngine.JS_GetStringBytes(firstString);
								IntPtr secondString = JavaScriptEngine.JS_ValueToString(cx, secondValue);
								if (secondString == IntPtr.Zero)
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
								}
								option = JavaScriptEngine.JS_GetStringBytes(secondString);
							}
							else
							{
								IntPtr itemString = JavaScriptEngine.JS_ValueToString(cx, value);
								if (itemString == IntPtr.Zero)
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
								}
								text = JavaScriptEngine.JS_GetStringBytes(itemString);
							}
							// Items are collected in a separate list first, so a bad element found
							// later leaves the existing options untouched.
							AcroFormFieldChoice.ChoiceOptionItem item = new AcroFormFieldChoice.ChoiceOptionItem(option, text);
							list.Add(item);
						}
					}
					// A list of any length, including an empty one, is accepted and replaces all
					// items.
					// This writes to this.field directly, not to the terminal field used by the
					// other list methods.
					AcroFormFieldChoice acroFormFieldChoice = this.field as AcroFormFieldChoice;
					acroFormFieldChoice.ᐁ(list);
					return true;
				}
			}
			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
		}
		/// <summary>
		/// Needs both script privileges and edit permission, and refuses a field that already has a
		/// Signature with GeneralError. The argument object must have an action property that
		/// JSLock.TryParseAction accepts. fields is optional, but when present it must parse, and
		/// it is required for every action except All. On success the action and the list are
		/// written inside Edit/Rebuild, and true is returned to the script.
		/// </summary>
		public bool SetLock(IntPtr cx, IntPtr obj, uint argc, int[] argv, ref int rval)
		{
			if (!this.field.Doc.JavaScriptContext.HasPrivileges())
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldSignature acroFormFieldSignature = this.field as AcroFormFieldSignature;
			// The signed-field test comes before the argument count checks, so on a signed field
			// even a call with no arguments reports GeneralError.
			if (acroFormFieldSignature.Signature != null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
			}
			if (argc < 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.MissingArgError);
			}
			if (argc > 1u)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
			}
			int arg = argv[0];
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(arg))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			IntPtr intPtr = JavaScriptEngine.JSVAL_TO_OBJECT(arg);
			int value = 0;
			JavaScriptEngine.JS_LookupProperty(cx, intPtr, "action", ref value);
			// A void action means the property is missing, and that is reported as TypeError.
			if (JavaScriptEngine.JSVAL_IS_VOID(value))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			AcroFormFieldSignature.LockActionEnum action;
			if (!JSLock.TryParseAction(cx, value, out action))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			value = 0;
			List<string> fields = null;
			JavaScriptEngine.JS_LookupProperty(cx, intPtr, "fields", ref value);
			// A missing fields property is allowed at this point and leaves fields null; only a
			// present value that fails to parse is rejected.
			if (!JavaScriptEngine.JSVAL_IS_VOID(value) && !JSLock.TryParseFields(cx, value, out fields))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			// Example: an action that parses to All is accepted with fields still null, while any
			// other action without fields gives GeneralError.
			if (action != AcroFormFieldSignature.LockActionEnum.All && fields == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
			}
			acroFormFieldSignature.Edit();
			acroFormFieldSignature.LockAction = action;
			acroFormFieldSignature.LockFields = fields;
			acroFormFieldSignature.Rebuild();
			rval = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
			return true;
		}
		/// <summary>
		/// Registers getter and setter pairs by script name. The type groups are independent if
		/// tests, so a field that matches several of the tested types gets each matching group.
		/// Entries with a null setter are registered with 3 instead of 1. The common properties at
		/// the end apply to every field, and BuildPropertiesFinalizer must run last.
		/// </summary>
		protected override bool BuildProperties()
		{
			if (this.field is AcroFormFieldButtonPushbutton)
			{
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonAlignX), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonAlignX), "buttonAlignX", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonAlignY), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonAlignY), "buttonAlignY", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonFitBounds), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonFitBounds), "buttonFitBounds", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonPosition), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonPosition), "buttonPosition", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonScaleHow), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonScaleHow), "buttonScaleHow", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetButtonScaleWhen), new JavaScriptEngine.JS_PropertyDelegate(this.SetButtonScaleWhen), "buttonScaleWhen", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetHighlight), new JavaScriptEngine.JS_PropertyDelegate(this.SetHighlight), "highlight", 1);
			}
			if (this.field is AcroFormFieldText)
			{
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetAlignment), new JavaScriptEngine.JS_PropertyDelegate(this.SetAlignment), "alignment", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetCharLimit), new JavaScriptEngine.JS_PropertyDelegate(this.SetCharLimit), "charLimit", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetComb), new JavaScriptEngine.JS_PropertyDelegate(this.SetComb), "comb", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDefaultStyle), new JavaScriptEngine.JS_PropertyDelegate(this.SetDefaultStyle), "defaultStyle", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDoNotScroll), new JavaScriptEngine.JS_PropertyDelegate(this.SetDoNotScroll), "doNotScroll", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDoNotSpellCheck), new JavaScriptEngine.JS_PropertyDelegate(this.SetDoNotSpellCheck), "doNotSpellCheck", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetFileSelect), new JavaScriptEngine.JS_PropertyDelegate(this.SetFileSelect), "fileSelect", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetMultiline), new JavaScriptEngine.JS_PropertyDelegate(this.SetMultiline), "multiline", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetPassword), new JavaScriptEngine.JS_PropertyDelegate(this.SetPassword), "password", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRichText), new JavaScriptEngine.JS_PropertyDelegate(this.SetRichText), "richText", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRichValue), new JavaScriptEngine.JS_PropertyDelegate(this.SetRichValue), "richValue", 1);
			}
			if (this.field is AcroFormFieldChoice)
			{
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetCommmitOnSelChange), new JavaScriptEngine.JS_PropertyDelegate(this.SetCommitOnSelChange), "commitOnSelChange", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetCurrentValueIndices), new JavaScriptEngine.JS_PropertyDelegate(this.SetCurrentValueIndices), "currentValueIndices", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetNumItems), null, "numItems", 3);
			}
			if (this.field is AcroFormFieldChoiceComboBox)
			{
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetEditable), new JavaScriptEngine.JS_PropertyDelegate(this.SetEditable), "editable", 1);
			}
			if (this.field is AcroFormFieldChoiceListBox)
			{
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetMultipleSelection), new JavaScriptEngine.JS_PropertyDelegate(this.SetMultipleSelection), "multipleSelection", 1);
			}
			if (this.field is AcroFormFieldButtonCheckBox)
			{
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetExportValues), new JavaScriptEngine.JS_PropertyDelegate(this.SetExportValues), "exportValues", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRadiosInUnison), new JavaScriptEngine.JS_PropertyDelegate(this.SetRadiosInUnison), "radiosInUnison", 1);
				base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetStyle), new JavaScriptEngine.JS_PropertyDelegate(this.SetStyle), "style", 1);
			}
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetBorderStyle), new JavaScriptEngine.JS_PropertyDelegate(this.SetBorderStyle), "borderStyle", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetCalcOrderIndex), new JavaScriptEngine.JS_PropertyDelegate(this.SetCalcOrderIndex), "calcOrderIndex", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDefaultValue), new JavaScriptEngine.JS_PropertyDelegate(this.SetDefaultValue), "defaultValue", 1);
			// delay is wired to the base helpers GetFalse and SetNothing, so it keeps no state in
			// this class.
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetFalse), new JavaScriptEngine.JS_PropertyDelegate(this.SetNothing), "delay", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDisplay), new JavaScriptEngine.JS_PropertyDelegate(this.SetDisplay), "display", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetDoc), null, "doc", 3);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetFillColor), new JavaScriptEngine.JS_PropertyDelegate(this.SetFillColor), "fillColor", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetHidden), new JavaScriptEngine.JS_PropertyDelegate(this.SetHidden), "hidden", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetLineWidth), new JavaScriptEngine.JS_PropertyDelegate(this.SetLineWidth), "lineWidth", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetName), null, "name", 3);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetPage), null, "page", 3);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetPrint), new JavaScriptEngine.JS_PropertyDelegate(this.SetPrint), "print", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetReadonly), new JavaScriptEngine.JS_PropertyDelegate(this.SetReadonly), "readonly", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRect), new JavaScriptEngine.JS_PropertyDelegate(this.SetRect), "rect", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRequired), new JavaScriptEngine.JS_PropertyDelegate(this.SetRequired), "required", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetRotation), new JavaScriptEngine.JS_PropertyDelegate(this.SetRotation), "rotation", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetStrokeColor), new JavaScriptEngine.JS_PropertyDelegate(this.SetStrokeColor), "strokeColor", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetSubmitName), new JavaScriptEngine.JS_PropertyDelegate(this.SetSubmitName), "submitName", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetTextColor), new JavaScriptEngine.JS_PropertyDelegate(this.SetTextColor), "textColor", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetTextFont), new JavaScriptEngine.JS_PropertyDelegate(this.SetTextFont), "textFont", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetTextSize), new JavaScriptEngine.JS_PropertyDelegate(this.SetTextSize), "textSize", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetType), null, "type", 3);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetUserName), new JavaScriptEngine.JS_PropertyDelegate(this.SetUserName), "userName", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetValue), new JavaScriptEngine.JS_PropertyDelegate(this.SetValue), "value", 1);
			base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetValueAsString), null, "valueAsString", 3);
			base.BuildPropertiesFinalizer();
			return true;
		}
		/// <summary>
		/// Maps the terminal field's Justification to left, center or right; any other value also
		/// reads as left.
		/// </summary>
		public bool GetAlignment(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			string value;
			switch (acroFormFieldText.Justification)
			{
			case Annotation.JustificationEnu.Left:
				value = "left";
				break;
			case Annotation.JustificationEnu.Center:
				value = "center";
				break;
			case Annotation.JustificationEnu.Right:
				value = "right";
				break;
			default:
				value = "left";
				break;
			}
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// The value is converted to a string, so a non-string is compared by its string form. Only
		/// the exact lower-case words left, center and right are accepted; anything else, including
		/// Left, raises InvalidSetError. Only the terminal field changes, inside its widget's
		/// Edit/Rebuild, so that widget must be non-null.
		/// </summary>
		public bool SetAlignment(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, vp);
			string a = JavaScriptEngine.JS_GetStringBytes(value);
			Annotation.JustificationEnu justification;
			if (!(a == "left"))
			{
				if (!(a == "center"))
				{
					if (!(a == "right"))
					{
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
					}
					justification = Annotation.JustificationEnu.Right;
				}
				else
				{
					justification = Annotation.JustificationEnu.Center;
				}
			}
			else
			{
				justification = Annotation.JustificationEnu.Left;
			}
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			acroFormFieldText.Widget.Edit();
			acroFormFieldText.Justification = justification;
			acroFormFieldText.Widget.Rebuild();
			return true;
		}
		/// <summary>
		/// Reads the style of the widget chosen by GetWidget; a style without a name in this switch
		/// reads as solid.
		/// </summary>
		public bool GetBorderStyle(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			string value;
			switch (annotationWidget.BorderStyle)
			{
			case Annotation.BorderStyleEnu.Solid:
				value = "solid";
				break;
			case Annotation.BorderStyleEnu.Dashed:
				value = "dashed";
				break;
			case Annotation.BorderStyleEnu.Beveled:
				value = "beveled";
				break;
			case Annotation.BorderStyleEnu.Inset:
				value = "inset";
				break;
			case Annotation.BorderStyleEnu.Underline:
				value = "underline";
				break;
			default:
				value = "solid";
				break;
			}
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Uses the same exact-match rule as SetAlignment for solid, beveled, dashed, inset and
		/// underline. The chosen style is then applied to every widget in the tree.
		/// </summary>
		public bool SetBorderStyle(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, vp);
			string a = JavaScriptEngine.JS_GetStringBytes(value);
			Annotation.BorderStyleEnu borderStyle;
			if (!(a == "solid"))
			{
				if (!(a == "beveled"))
				{
					if (!(a == "dashed"))
					{
						if (!(a == "inset"))
						{
							if (!(a == "underline"))
							{
								return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
							}
							borderStyle = Annotation.BorderStyleEnu.Underline;
						}
						else
						{
							borderStyle = Annotation.BorderStyleEnu.Inset;
						}
					}
					else
					{
						borderStyle = Annotation.BorderStyleEnu.Dashed;
					}
				}
				else
				{
					borderStyle = Annotation.BorderStyleEnu.Beveled;
				}
			}
			else
			{
				borderStyle = Annotation.BorderStyleEnu.Solid;
			}
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetBorderStyleAction), borderStyle);
			return true;
		}
		/// <summary>
		/// Choosing dashed also replaces the widget's BorderPattern with the one-element array {3}.
		/// Every other style leaves whatever pattern the widget already had.
		/// </summary>
		private void SetBorderStyleAction(AnnotationWidget pWidget, object pValue)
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
		public bool GetCalcOrderIndex(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroForm acroForm = this.jsDoc.Doc.DocCatalog.AcroForm;
			vp = JavaScriptEngine.INT_TO_JSVAL(acroForm.htj(this.field));
			return true;
		}
		/// <summary>
		/// Returns at once when newIndex already equals htj's result for this field. A newIndex at
		/// or past hth(), kept in count, is clamped to count minus 1: with a count of 5, a request
		/// for 9 becomes 4. After acroForm.ᐁ runs, the document is marked for a full rebuild
		/// through TransactionSetRebuildDoc, not only this field.
		/// </summary>
		public bool SetCalcOrderIndex(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			// The jsval is read with JSVAL_TO_INT directly, so the value is taken as an integer
			// jsval.
			int newIndex = JavaScriptEngine.JSVAL_TO_INT(vp);
			AcroForm acroForm = this.jsDoc.Doc.DocCatalog.AcroForm;
			int currentIndex = acroForm.htj(this.field);
			if (currentIndex == newIndex)
			{
				return true;
			}
			int count = acroForm.hth();
			if (newIndex >= count)
			{
				newIndex = count - 1;
			}
			acroForm.ᐁ(this.field.ᐁ().ᐂ(), newIndex);
			this.jsDoc.Doc.TransactionSetRebuildDoc();
			return true;
		}
		/// <summary>
		/// IconProportionFractionLeft is a fraction. It is scaled by 100 and truncated toward zero,
		/// so 0.5 reads as 50 and 0.333 as 33.
		/// </summary>
		public bool GetButtonAlignX(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)(annotationWidget.IconProportionFractionLeft * 100f));
			return true;
		}
		/// <summary>
		/// The integer goes to every widget, and SetButtonAlignXAction divides it by 100, so 25 is
		/// stored as 0.25.
		/// </summary>
		public bool SetButtonAlignX(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetButtonAlignXAction), JavaScriptEngine.JSVAL_TO_INT(vp));
			return true;
		}
		private void SetButtonAlignXAction(AnnotationWidget pWidget, object pValue)
		{
			pWidget.IconProportionFractionLeft = (int)pValue / 100f;
		}
		/// <summary>
		/// Same scaling as buttonAlignX, read from IconProportionFractionBottom.
		/// </summary>
		public bool GetButtonAlignY(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)(annotationWidget.IconProportionFractionBottom * 100f));
			return true;
		}
		/// <summary>
		/// Same division by 100 as buttonAlignX, written to IconProportionFractionBottom on every
		/// widget.
		/// </summary>
		public bool SetButtonAlignY(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetButtonAlignYAction), JavaScriptEngine.JSVAL_TO_INT(vp));
			return true;
		}
		private void SetButtonAlignYAction(AnnotationWidget pWidget, object pValue)
		{
			pWidget.IconProportionFractionBottom = (int)pValue / 100f;
		}
		public bool GetButtonFitBounds(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(annotationWidget.IconDesregardBorders);
			return true;
		}
		/// <summary>
		/// Turning fit-bounds on is refused with InvalidSetError unless the border colour is
		/// transparent, and false is returned after the error is raised. Turning it off is always
		/// allowed. Only the widget that GetWidget picks changes, not the whole tree.
		/// </summary>
		public bool SetButtonFitBounds(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			bool fitBounds = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			if (fitBounds && !Annotation.IsColorTransparent(annotationWidget.BorderColor))
			{
				JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
				return false;
			}
			annotationWidget.Edit();
			annotationWidget.IconDesregardBorders = fitBounds;
			annotationWidget.Rebuild();
			return true;
		}
		/// <summary>
		/// The layout mode is returned as its underlying integer, and SetButtonPosition casts the
		/// integer straight back, so scripts read and write the enum's own numeric values.
		/// </summary>
		public bool GetButtonPosition(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)annotationWidget.PushbuttonLayoutMode);
			return true;
		}
		public bool SetButtonPosition(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AnnotationWidget.PushbuttonLayoutModeEnu value = (AnnotationWidget.PushbuttonLayoutModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetButtonPositionAction), value);
			return true;
		}
		private void SetButtonPositionAction(AnnotationWidget pWidget, object pValue)
		{
			pWidget.PushbuttonLayoutMode = (AnnotationWidget.PushbuttonLayoutModeEnu)pValue;
		}
		/// <summary>
		/// Same integer round trip as buttonPosition, for PushbuttonIconScalingMode.
		/// </summary>
		public bool GetButtonScaleHow(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)annotationWidget.PushbuttonIconScalingMode);
			return true;
		}
		public bool SetButtonScaleHow(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AnnotationWidget.PushbuttonIconScalingModeEnu value = (AnnotationWidget.PushbuttonIconScalingModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetButtonScaleHowAction), value);
			return true;
		}
		private void SetButtonScaleHowAction(AnnotationWidget pWidget, object pValue)
		{
			pWidget.PushbuttonIconScalingMode = (AnnotationWidget.PushbuttonIconScalingModeEnu)pValue;
		}
		/// <summary>
		/// Same integer round trip as buttonPosition, for PushbuttonIconFitMode.
		/// </summary>
		public bool GetButtonScaleWhen(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JavaScriptEngine.INT_TO_JSVAL((int)annotationWidget.PushbuttonIconFitMode);
			return true;
		}
		public bool SetButtonScaleWhen(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AnnotationWidget.PushbuttonIconFitModeEnu value = (AnnotationWidget.PushbuttonIconFitModeEnu)JavaScriptEngine.JSVAL_TO_INT(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetButtonScaleWhenAction), value);
			return true;
		}
		private void SetButtonScaleWhenAction(AnnotationWidget pWidget, object pValue)
		{
			pWidget.PushbuttonIconFitMode = (AnnotationWidget.PushbuttonIconFitModeEnu)pValue;
		}
		/// <summary>
		/// Reads MaxLen from field itself, not from the terminal field that most text getters use.
		/// </summary>
		public bool GetCharLimit(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.field as AcroFormFieldText;
			vp = JavaScriptEngine.INT_TO_JSVAL(acroFormFieldText.MaxLen);
			return true;
		}
		/// <summary>
		/// Writes MaxLen on field only, inside the Edit/Rebuild of field's own widget, so field
		/// must have a widget of its own.
		/// </summary>
		public bool SetCharLimit(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldText acroFormFieldText = this.field as AcroFormFieldText;
			acroFormFieldText.Widget.Edit();
			acroFormFieldText.MaxLen = JavaScriptEngine.JSVAL_TO_INT(vp);
			acroFormFieldText.Widget.Rebuild();
			return true;
		}
		public bool GetComb(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.Comb);
			return true;
		}
		/// <summary>
		/// Comb cannot be switched on while the terminal field is multiline, password or
		/// file-select; that case raises InvalidSetError and returns false. The traversal starts at
		/// the terminal field, so for a parent with one unnamed entry only that entry's widgets
		/// change.
		/// </summary>
		public bool SetComb(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			bool comb = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			if (comb && (acroFormFieldText.Multiline || acroFormFieldText.Password || acroFormFieldText.FileSelect))
			{
				JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
				return false;
			}
			this.ApplyToWidgets(acroFormFieldText, new JSField.WidgetAction(this.SetCombAction), comb);
			return true;
		}
		/// <summary>
		/// Each widget updates its own FormField. Turning comb on also sets DoNotScroll, while
		/// turning it off leaves DoNotScroll as it was.
		/// </summary>
		private void SetCombAction(AnnotationWidget pWidget, object pValue)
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
		/// Steps to the first entry when ᐁ() is non-empty and that entry's NamePartial is empty.
		/// This is a looser test than GetTerminalField, which needs exactly one entry. A field
		/// without RichText raises InvalidGetError. Otherwise a new span object is built from the
		/// RichText body's ᐁ() result, so each read returns a fresh object.
		/// </summary>
		public bool GetDefaultStyle(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.field as AcroFormFieldText;
			if (acroFormFieldText.ᐁ().Count > 0 && string.IsNullOrEmpty(acroFormFieldText.ᐁ()[0].NamePartial))
			{
				acroFormFieldText = (acroFormFieldText.ᐁ()[0] as AcroFormFieldText);
			}
			if (acroFormFieldText.RichText == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidGetError);
			}
			RichTextCopyItem.RichTextCopyItemItem richTextCopyItemItem = acroFormFieldText.RichText.Body.ᐁ();
			JSSpan jSSpan = new JSSpan();
			IntPtr intPtr = jSSpan.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
			jSSpan.ᐁ(cx, richTextCopyItemItem);
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// A non-object value returns false without calling ThrowError. The span object is parsed
		/// by JSSpan.ᐁ, and a span that does not parse raises TypeError. On success the body is
		/// updated first, then the widget's font, text colour and size and the field's
		/// justification are copied from the updated body, and finally SetValue with CommittedMouse
		/// commits the field again.
		/// </summary>
		public bool SetDefaultStyle(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				return false;
			}
			AcroFormFieldText acroFormFieldText = this.field as AcroFormFieldText;
			if (acroFormFieldText.ᐁ().Count > 0 && string.IsNullOrEmpty(acroFormFieldText.ᐁ()[0].NamePartial))
			{
				acroFormFieldText = (acroFormFieldText.ᐁ()[0] as AcroFormFieldText);
			}
			if (acroFormFieldText.RichText == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
			}
			IntPtr spanObject = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
			RichTextCopyItem.RichTextCopyItemItem richTextCopyItemItem;
			if (JSSpan.ᐁ(cx, spanObject, out richTextCopyItemItem))
			{
				acroFormFieldText.RichText.Body.ᐁ(richTextCopyItemItem);
				// Without a widget only the rich-text body changes; the justification copy sits
				// inside this branch too, so it is skipped along with the widget settings.
				AnnotationWidget widget = acroFormFieldText.Widget;
				if (widget != null)
				{
					widget.FontItem = acroFormFieldText.RichText.Body.FontItem;
					widget.SetTextColor(acroFormFieldText.RichText.Body.Color, false);
					widget.ᐁ(acroFormFieldText.RichText.Body.FontSize, false);
					acroFormFieldText.Justification = acroFormFieldText.RichText.Body.Justification;
				}
				acroFormFieldText.SetValue(CommitKeyEnu.CommittedMouse);
				return true;
			}
			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
		}
		public bool GetCommmitOnSelChange(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.field) as AcroFormFieldChoice;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldChoice.CommitOnSelChange);
			return true;
		}
		/// <summary>
		/// Requires a real boolean. ApplyToFields sets the flag on every field in the tree, and the
		/// action casts each one to AcroFormFieldChoice, so all of them must be choice fields.
		/// </summary>
		public bool SetCommitOnSelChange(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool commitOnSelChange = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToFields(this.field, new JSField.FieldAction(this.SetCommitOnSelChangeAction), commitOnSelChange);
			return true;
		}
		private void SetCommitOnSelChangeAction(AcroFormField pField, object pValue)
		{
			bool commitOnSelChange = (bool)pValue;
			AcroFormFieldChoice acroFormFieldChoice = pField as AcroFormFieldChoice;
			acroFormFieldChoice.CommitOnSelChange = commitOnSelChange;
		}
		/// <summary>
		/// A list box reports its SelectedIndices, and any other choice field is treated as the
		/// single index from SelectedIndex. One index is returned as a plain integer, two or more
		/// as an array, and an empty list as -1. Example: selections 1 and 3 give [1, 3], and a
		/// single selection 2 gives 2. This getter reads field itself, not the terminal field.
		/// </summary>
		public bool GetCurrentValueIndices(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldChoice acroFormFieldChoice = this.field as AcroFormFieldChoice;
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
				IntPtr intPtr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
				vp = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
				for (int i = 0; i < list.Count; i++)
				{
					int index = list[i];
					int value = JavaScriptEngine.INT_TO_JSVAL(index);
					JavaScriptEngine.JS_SetElement(cx, intPtr, i, ref value);
				}
			}
			else
			{
				if (list.Count == 1)
				{
					vp = JavaScriptEngine.INT_TO_JSVAL(list[0]);
				}
				else
				{
					vp = JavaScriptEngine.INT_TO_JSVAL(-1);
				}
			}
			return true;
		}
		/// <summary>
		/// An integer sets SelectedIndex on the terminal field of any choice type, with no range
		/// check here. An array is read element by element, and unreadable elements are skipped. It
		/// is accepted only for a list box, through SetSelectedIndices; an array on another choice
		/// type, or any other kind of value, raises TypeError.
		/// </summary>
		public bool SetCurrentValueIndices(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldChoice acroFormFieldChoice = this.GetTerminalField(this.field) as AcroFormFieldChoice;
			if (JavaScriptEngine.JSVAL_IS_INT(vp))
			{
				acroFormFieldChoice.SelectedIndex = JavaScriptEngine.JSVAL_TO_INT(vp);
				return true;
			}
			if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				IntPtr intPtr = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
				if (JavaScriptEngine.JS_IsArrayObject(cx, intPtr))
				{
					uint length = 0u;
					if (JavaScriptEngine.JS_GetArrayLength(cx, intPtr, ref length) && length >= 0u)
					{
						List<int> list = new List<int>();
						for (long i = 0L; i < (long)((ulong)length); i += 1L)
						{
							int value = 0;
							if (JavaScriptEngine.JS_GetElement(cx, intPtr, (int)i, ref value))
							{
								list.Add(JavaScriptEngine.JSVAL_TO_INT(value));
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
			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
		}
		/// <summary>
		/// A null DefaultValue reads as an empty string.
		/// </summary>
		public bool GetDefaultValue(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			string text = this.field.DefaultValue;
			if (text == null)
			{
				text = "";
			}
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, text);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Any value is converted to its string form and stored on field only, inside the field's
		/// own Edit/Rebuild.
		/// </summary>
		public bool SetDefaultValue(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, vp);
			string defaultValue = JavaScriptEngine.JS_GetStringBytes(value);
			this.field.Edit();
			this.field.DefaultValue = defaultValue;
			this.field.Rebuild();
			return true;
		}
		/// <summary>
		/// Folds three widget flags into one number: 0 is printed and viewable, 1 is hidden, 2 is
		/// viewable but not printed, and 3 is printed but not viewable. Example: Print false with
		/// HiddenFlag true matches none of these patterns and reads as 0. A missing widget from
		/// GetWidget raises ReferenceError and returns false.
		/// </summary>
		public bool GetDisplay(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			if (annotationWidget == null)
			{
				JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);
				return false;
			}
			int value;
			if (annotationWidget.Print && !annotationWidget.HiddenFlag && !annotationWidget.NoViewFlag)
			{
				value = 0;
			}
			else
			{
				if (annotationWidget.Print && annotationWidget.HiddenFlag && !annotationWidget.NoViewFlag)
				{
					value = 1;
				}
				else
				{
					if (!annotationWidget.Print && !annotationWidget.HiddenFlag && !annotationWidget.NoViewFlag)
					{
						value = 2;
					}
					else
					{
						if (annotationWidget.Print && !annotationWidget.HiddenFlag && annotationWidget.NoViewFlag)
						{
							value = 3;
						}
						else
						{
							value = 0;
						}
					}
				}
			}
			vp = JavaScriptEngine.INT_TO_JSVAL(value);
			return true;
		}
		/// <summary>
		/// The number reaches every widget through SetDisplayAction, which sets all three flags
		/// together.
		/// </summary>
		public bool SetDisplay(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			int value = JavaScriptEngine.JSVAL_TO_INT(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetDisplayAction), value);
			return true;
		}
		/// <summary>
		/// Integers other than 0 to 3 leave the flags as they were, although ApplyToWidgets still
		/// edits and rebuilds each widget.
		/// </summary>
		private void SetDisplayAction(AnnotationWidget pWidget, object pValue)
		{
			int display = (int)pValue;
			switch (display)
			{
			case 0:
				pWidget.Print = true;
				pWidget.HiddenFlag = false;
				pWidget.NoViewFlag = false;
				break;
			case 1:
				pWidget.Print = true;
				pWidget.HiddenFlag = true;
				pWidget.NoViewFlag = false;
				break;
			case 2:
				pWidget.Print = false;
				pWidget.HiddenFlag = false;
				pWidget.NoViewFlag = false;
				break;
			case 3:
				pWidget.Print = true;
				pWidget.HiddenFlag = false;
				pWidget.NoViewFlag = true;
				break;
			}
		}
		public bool GetDoNotScroll(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.DoNotScroll);
			return true;
		}
		/// <summary>
		/// Requires a real boolean. The flag is written through each widget's own FormField, so
		/// every widget in the tree must belong to a text field.
		/// </summary>
		public bool SetDoNotScroll(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool doNotScroll = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetDoNotScrollAction), doNotScroll);
			return true;
		}
		private void SetDoNotScrollAction(AnnotationWidget pWidget, object pValue)
		{
			bool doNotScroll = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.DoNotScroll = doNotScroll;
		}
		public bool GetDoNotSpellCheck(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.DoNotSpellCheck);
			return true;
		}
		/// <summary>
		/// Requires a real boolean; like doNotScroll it is written through each widget's own
		/// FormField.
		/// </summary>
		public bool SetDoNotSpellCheck(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool doNotSpellCheck = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetDoNotSpellCheckAction), doNotSpellCheck);
			return true;
		}
		private void SetDoNotSpellCheckAction(AnnotationWidget pWidget, object pValue)
		{
			bool doNotSpellCheck = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.DoNotSpellCheck = doNotSpellCheck;
		}
		/// <summary>
		/// Returns the JSDoc's existing script object rather than creating one, so every field of a
		/// document reports the same doc object.
		/// </summary>
		public bool GetDoc(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(this.jsDoc.Pointer);
			return true;
		}
		public bool GetEditable(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox = this.GetTerminalField(this.field) as AcroFormFieldChoiceComboBox;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldChoiceComboBox.EditFlag);
			return true;
		}
		/// <summary>
		/// Requires a real boolean. ApplyToFields sets EditFlag on every field in the tree, and
		/// each field is cast to a combo box.
		/// </summary>
		public bool SetEditable(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool editable = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToFields(this.field, new JSField.FieldAction(this.SetEditableAction), editable);
			return true;
		}
		private void SetEditableAction(AcroFormField pField, object pValue)
		{
			bool editFlag = (bool)pValue;
			AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox = pField as AcroFormFieldChoiceComboBox;
			acroFormFieldChoiceComboBox.EditFlag = editFlag;
		}
		/// <summary>
		/// Builds a new array of strings from the check box's iap() result on each read, keeping
		/// its order.
		/// </summary>
		public bool GetExportValues(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
			string[] array = acroFormFieldButtonCheckBox.iap();
			IntPtr intPtr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
			for (int i = 0; i < array.Length; i++)
			{
				IntPtr stringPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, array[i]);
				int value = JavaScriptEngine.STRING_TO_JSVAL(stringPtr);
				JavaScriptEngine.JS_SetElement(cx, intPtr, i, ref value);
			}
			return true;
		}
		/// <summary>
		/// The value must be an array whose elements are all strings; the first non-string aborts
		/// with TypeError before the field is touched. The complete string[] is then handed to the
		/// check box's ᐁ in one call.
		/// </summary>
		public bool SetExportValues(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			IntPtr intPtr = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
			if (!JavaScriptEngine.JS_IsArrayObject(cx, intPtr))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			uint length = 0u;
			JavaScriptEngine.JS_GetArrayLength(cx, intPtr, ref length);
			string[] array = new string[(long)((ulong)length)];
			for (long i = 0L; i < (long)((ulong)length); i += 1L)
			{
				int value = 0;
				JavaScriptEngine.JS_GetElement(cx, intPtr, (int)i, ref value);
				if (!JavaScriptEngine.JSVAL_IS_STRING(value))
				{
					return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
				}
				IntPtr stringPtr = JavaScriptEngine.JS_ValueToString(cx, value);
				string text = JavaScriptEngine.JS_GetStringBytes(stringPtr);
				array[(int)i] = text;
			}
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
			acroFormFieldButtonCheckBox.ᐁ(array);
			return true;
		}
		public bool GetFileSelect(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.FileSelect);
			return true;
		}
		/// <summary>
		/// Needs edit permission and script privileges. Turning file-select on is ignored,
		/// returning true with no change, when the terminal field is multiline or password, has
		/// spell checking on (DoNotSpellCheck false), has a MaxLen above 0 or has a non-empty
		/// default value. Example: a single-line field with DoNotSpellCheck false stays unchanged.
		/// Turning it off always goes through, to every field from the terminal field down.
		/// </summary>
		public bool SetFileSelect(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!this.field.Doc.JavaScriptContext.HasPrivileges())
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			bool fileSelect = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			if (fileSelect && (acroFormFieldText.Multiline || acroFormFieldText.Password || !acroFormFieldText.DoNotSpellCheck || acroFormFieldText.MaxLen > 0 || !string.IsNullOrEmpty(acroFormFieldText.DefaultValue)))
			{
				return true;
			}
			this.ApplyToFields(acroFormFieldText, new JSField.FieldAction(this.SetFileSelectAction), fileSelect);
			return true;
		}
		private void SetFileSelectAction(AcroFormField pField, object pValue)
		{
			bool fileSelect = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pField as AcroFormFieldText;
			acroFormFieldText.FileSelect = fileSelect;
		}
		/// <summary>
		/// Reads HiddenFlag of the GetWidget widget; a missing widget raises ReferenceError and
		/// returns false.
		/// </summary>
		public bool GetHidden(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			if (annotationWidget == null)
			{
				JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);
				return false;
			}
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(annotationWidget.HiddenFlag);
			return true;
		}
		/// <summary>
		/// Sets only HiddenFlag on each widget and leaves Print and NoViewFlag alone, so display
		/// may then read back a different number than before.
		/// </summary>
		public bool SetHidden(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			bool value = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetHiddenAction), value);
			return true;
		}
		private void SetHiddenAction(AnnotationWidget pWidget, object pValue)
		{
			pWidget.HiddenFlag = (bool)pValue;
		}
		/// <summary>
		/// A mode without a name in this switch reads as none.
		/// </summary>
		public bool GetHighlight(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			string value;
			switch (annotationWidget.HightlightMode)
			{
			case AnnotationWidget.HighlightingModeEnu.None:
				value = "none";
				break;
			case AnnotationWidget.HighlightingModeEnu.Invert:
				value = "invert";
				break;
			case AnnotationWidget.HighlightingModeEnu.Push:
				value = "push";
				break;
			case AnnotationWidget.HighlightingModeEnu.Outline:
				value = "outline";
				break;
			default:
				value = "none";
				break;
			}
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Requires a string. none, invert, push and outline select their modes, and any other
		/// string selects None instead of raising an error.
		/// </summary>
		public bool SetHighlight(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, vp);
			string a = JavaScriptEngine.JS_GetStringBytes(value);
			AnnotationWidget.HighlightingModeEnu highlightMode;
			if (!(a == "none"))
			{
				if (!(a == "invert"))
				{
					if (!(a == "push"))
					{
						if (!(a == "outline"))
						{
							highlightMode = AnnotationWidget.HighlightingModeEnu.None;
						}
						else
						{
							highlightMode = AnnotationWidget.HighlightingModeEnu.Outline;
						}
					}
					else
					{
						highlightMode = AnnotationWidget.HighlightingModeEnu.Push;
					}
				}
				else
				{
					highlightMode = AnnotationWidget.HighlightingModeEnu.Invert;
				}
			}
			else
			{
				highlightMode = AnnotationWidget.HighlightingModeEnu.None;
			}
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetHighlightAction), highlightMode);
			return true;
		}
		private void SetHighlightAction(AnnotationWidget pWidget, object pValue)
		{
			AnnotationWidget.HighlightingModeEnu hightlightMode = (AnnotationWidget.HighlightingModeEnu)pValue;
			pWidget.HightlightMode = hightlightMode;
		}
		/// <summary>
		/// Converts the BackgroundColor of the GetWidget widget into a script colour value through
		/// JSObject.CreateColor.
		/// </summary>
		public bool GetFillColor(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JSObject.CreateColor(cx, annotationWidget.BackgroundColor);
			return true;
		}
		/// <summary>
		/// A value that TryParseColor rejects raises TypeError and returns false. A parsed Color
		/// goes to the BackgroundColor of every widget in the tree.
		/// </summary>
		public bool SetFillColor(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			Color value;
			if (JSObject.TryParseColor(cx, vp, out value))
			{
				this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetFillColorAction), value);
				return true;
			}
			JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			return false;
		}
		private void SetFillColorAction(AnnotationWidget pWidget, object pValue)
		{
			Color backgroundColor = (Color)pValue;
			pWidget.BackgroundColor = backgroundColor;
		}
		/// <summary>
		/// BorderWidth is a float truncated to an integer, so 1.5 reads back as 1.
		/// </summary>
		public bool GetLineWidth(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			int value = (int)annotationWidget.BorderWidth;
			vp = JavaScriptEngine.INT_TO_JSVAL(value);
			return true;
		}
		/// <summary>
		/// Only an integer jsval is accepted, so 1.5 raises TypeError, and negative values raise
		/// InvalidSetError; 0 is allowed. The integer is stored as a float on every widget.
		/// </summary>
		public bool SetLineWidth(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_INT(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			int lineWidth = JavaScriptEngine.JSVAL_TO_INT(vp);
			if (lineWidth < 0)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
			}
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetLineWidthAction), lineWidth);
			return true;
		}
		private void SetLineWidthAction(AnnotationWidget pWidget, object pValue)
		{
			int borderWidth = (int)pValue;
			pWidget.BorderWidth = (float)borderWidth;
		}
		public bool GetMultiline(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.Multiline);
			return true;
		}
		/// <summary>
		/// Requires a real boolean; the flag is written through each widget's own FormField, which
		/// must be a text field.
		/// </summary>
		public bool SetMultiline(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool multiline = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetMultilineAction), multiline);
			return true;
		}
		private void SetMultilineAction(AnnotationWidget pWidget, object pValue)
		{
			bool multiline = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.Multiline = multiline;
		}
		public bool GetMultipleSelection(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.GetTerminalField(this.field) as AcroFormFieldChoiceListBox;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldChoiceListBox.MutliSelect);
			return true;
		}
		/// <summary>
		/// Requires a real boolean; MutliSelect is written through each widget's own FormField,
		/// which must be a list box.
		/// </summary>
		public bool SetMultipleSelection(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool multipleSelection = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetMultipleSelectionAction), multipleSelection);
			return true;
		}
		private void SetMultipleSelectionAction(AnnotationWidget pWidget, object pValue)
		{
			bool mutliSelect = (bool)pValue;
			AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = pWidget.FormField as AcroFormFieldChoiceListBox;
			acroFormFieldChoiceListBox.MutliSelect = mutliSelect;
		}
		public bool GetName(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, this.field.NameFull);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Collects the leaf fields. It returns a single page index when there is exactly one leaf,
		/// and otherwise an array of distinct indices in first-seen order. A leaf without a widget
		/// counts as page -1. Example: leaves on pages 0, 0 and 2 give [0, 2], and a lone leaf on
		/// page 1 gives 1.
		/// </summary>
		public bool GetPage(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			List<AcroFormField> list = new List<AcroFormField>();
			this.CollectTerminalFields(this.field, list);
			if (list.Count == 1)
			{
				int value = (list[0].Widget != null) ? list[0].Widget.Page.Index : -1;
				vp = JavaScriptEngine.INT_TO_JSVAL(value);
			}
			else
			{
				List<int> pages = new List<int>();
				foreach (AcroFormField current in list)
				{
					int pageIndex = (current.Widget != null) ? current.Widget.Page.Index : -1;
					if (!pages.Contains(pageIndex))
					{
						pages.Add(pageIndex);
					}
				}
				IntPtr intPtr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
				vp = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
				for (int i = 0; i < pages.Count; i++)
				{
					int pageValue = JavaScriptEngine.INT_TO_JSVAL(pages[i]);
					JavaScriptEngine.JS_SetElement(cx, intPtr, i, ref pageValue);
				}
			}
			return true;
		}
		/// <summary>
		/// Counts the Options of field itself, not of the terminal field that getItemAt uses.
		/// </summary>
		public bool GetNumItems(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldChoice acroFormFieldChoice = this.field as AcroFormFieldChoice;
			vp = JavaScriptEngine.INT_TO_JSVAL(acroFormFieldChoice.Options.Count);
			return true;
		}
		public bool GetPassword(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.Password);
			return true;
		}
		/// <summary>
		/// Requires a real boolean; Password is written through each widget's own FormField.
		/// </summary>
		public bool SetPassword(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool password = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetPasswordAction), password);
			return true;
		}
		private void SetPasswordAction(AnnotationWidget pWidget, object pValue)
		{
			bool password = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.Password = password;
		}
		/// <summary>
		/// Reads Print of the GetWidget widget; a missing widget raises ReferenceError and returns
		/// false.
		/// </summary>
		public bool GetPrint(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			if (annotationWidget == null)
			{
				JSObject.ThrowError(cx, JSObject.JSErrorEnum.ReferenceError);
				return false;
			}
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(annotationWidget.Print);
			return true;
		}
		/// <summary>
		/// Changes only Print on each widget and leaves HiddenFlag and NoViewFlag alone; display
		/// reads all three.
		/// </summary>
		public bool SetPrint(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			bool print = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetPrintAction), print);
			return true;
		}
		private void SetPrintAction(AnnotationWidget pWidget, object pValue)
		{
			pWidget.Print = (bool)pValue;
		}
		/// <summary>
		/// Reads field itself, while the setter writes the terminal field.
		/// </summary>
		public bool GetRadiosInUnison(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldButtonCheckBox.RadiosInUnison);
			return true;
		}
		/// <summary>
		/// Only a radio terminal field may be changed, and a plain check box raises InvalidSetError
		/// before the value's type is tested. The change is made on that one field, inside its own
		/// Edit/Rebuild.
		/// </summary>
		public bool SetRadiosInUnison(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.GetTerminalField(this.field) as AcroFormFieldButtonCheckBox;
			if (!acroFormFieldButtonCheckBox.Radio)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool radiosInUnison = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			acroFormFieldButtonCheckBox.Edit();
			acroFormFieldButtonCheckBox.RadiosInUnison = radiosInUnison;
			acroFormFieldButtonCheckBox.Rebuild();
			return true;
		}
		public bool GetReadonly(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(this.field.ReadOnly);
			return true;
		}
		/// <summary>
		/// ReadOnly is set through ApplyToFields on every field in the tree, including parents
		/// without widgets.
		/// </summary>
		public bool SetReadonly(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			this.ApplyToFields(this.field, new JSField.FieldAction(this.SetReadonlyAction), JavaScriptEngine.JSVAL_TO_BOOLEAN(vp));
			return true;
		}
		private void SetReadonlyAction(AcroFormField pField, object pValue)
		{
			bool readOnly = (bool)pValue;
			pField.ReadOnly = readOnly;
		}
		/// <summary>
		/// The rectangle of the GetWidget widget is converted into script user space against that
		/// widget's page before it becomes an array.
		/// </summary>
		private bool GetRect(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			RectangleF rect = annotationWidget.Rect;
			RectangleF userRect = JSObject.ConvertToUserSpaceRect(annotationWidget.Page, rect);
			vp = JSObject.RectangleToJSArray(cx, userRect);
			return true;
		}
		/// <summary>
		/// The array is parsed into a rectangle and converted back from user space using the page
		/// of field's own widget, and that one rectangle is then given to every widget in the tree.
		/// When field has no widget of its own, nothing changes and true is still returned.
		/// </summary>
		private bool SetRect(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			RectangleF rect = RectangleF.Empty;
			if (!JSObject.JSArrayToRectangle(cx, vp, out rect))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			if (this.field.Widget != null)
			{
				rect = JSObject.ConvertFromUserSpaceRect(this.field.Widget.Page, rect);
				this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetRectAction), rect);
			}
			return true;
		}
		private void SetRectAction(AnnotationWidget pWidget, object pValue)
		{
			RectangleF rectangleF = (RectangleF)pValue;
			pWidget.RectangleF = rectangleF;
		}
		public bool GetRequired(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(this.field.Required);
			return true;
		}
		/// <summary>
		/// Required is set through ApplyToFields on every field in the tree.
		/// </summary>
		public bool SetRequired(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			this.ApplyToFields(this.field, new JSField.FieldAction(this.SetRequiredAction), JavaScriptEngine.JSVAL_TO_BOOLEAN(vp));
			return true;
		}
		private void SetRequiredAction(AcroFormField pField, object pValue)
		{
			bool required = (bool)pValue;
			pField.Required = required;
		}
		public bool GetRichText(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.GetTerminalField(this.field) as AcroFormFieldText;
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(acroFormFieldText.SupportRichText);
			return true;
		}
		/// <summary>
		/// Requires a real boolean; SupportRichText is written through each widget's own FormField.
		/// </summary>
		public bool SetRichText(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			bool richText = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetRichTextAction), richText);
			return true;
		}
		private void SetRichTextAction(AnnotationWidget pWidget, object pValue)
		{
			bool supportRichText = (bool)pValue;
			AcroFormFieldText acroFormFieldText = pWidget.FormField as AcroFormFieldText;
			acroFormFieldText.SupportRichText = supportRichText;
		}
		/// <summary>
		/// Uses the same entry step as GetDefaultStyle and needs RichText, raising InvalidGetError
		/// without it. Each item in ᐁ() of the rich-text copy becomes a new span object, in the
		/// same order as the array positions.
		/// </summary>
		public bool GetRichValue(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldText acroFormFieldText = this.field as AcroFormFieldText;
			if (acroFormFieldText.ᐁ().Count > 0 && string.IsNullOrEmpty(acroFormFieldText.ᐁ()[0].NamePartial))
			{
				acroFormFieldText = (acroFormFieldText.ᐁ()[0] as AcroFormFieldText);
			}
			if (acroFormFieldText.RichText == null)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidGetError);
			}
			RichTextCopyItem richTextCopyItem = acroFormFieldText.RichText.Copy();
			IntPtr intPtr = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
			for (int i = 0; i < richTextCopyItem.ᐁ().Count; i++)
			{
				RichTextCopyItem.RichTextCopyItemItem richTextCopyItemItem = richTextCopyItem.ᐁ()[i];
				JSSpan jSSpan = new JSSpan();
				IntPtr spanObject = jSSpan.JSNewObject(cx, IntPtr.Zero, IntPtr.Zero);
				jSSpan.ᐁ(cx, richTextCopyItemItem);
				int value = JavaScriptEngine.OBJECT_TO_JSVAL(spanObject);
				JavaScriptEngine.JS_SetElement(cx, intPtr, i, ref value);
			}
			return true;
		}
		/// <summary>
		/// Each array element must be an object that JSSpan.ᐁ parses into an item; any bad element
		/// aborts with TypeError before the field is touched, and unreadable elements are skipped.
		/// The items are gathered into a new RichTextCopyItem in array order. The target is chosen
		/// with the same entry step as GetRichValue, its rich text is reloaded from the gathered
		/// items, and SetValue commits it again. A non-object value returns false without calling
		/// ThrowError.
		/// </summary>
		public bool SetRichValue(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				return false;
			}
			IntPtr intPtr = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
			if (JavaScriptEngine.JS_IsArrayObject(cx, intPtr))
			{
				uint length = 0u;
				if (JavaScriptEngine.JS_GetArrayLength(cx, intPtr, ref length) && length >= 0u)
				{
					RichTextCopyItem richTextCopyItem = new RichTextCopyItem();
					for (long i = 0L; i < (long)((ulong)length); i += 1L)
					{
						int value = 0;
						if (JavaScriptEngine.JS_GetElement(cx, intPtr, (int)i, ref value))
						{
							if (!JavaScriptEngine.JSVAL_IS_OBJECT(value))
							{
								return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
							}
							IntPtr spanObject = JavaScriptEngine.JSVAL_TO_OBJECT(value);
							RichTextCopyItem.RichTextCopyItemItem pItem;
							if (JSSpan.ᐁ(cx, spanObject, out pItem))
							{
								richTextCopyItem.AddGroup(pItem);
							}
							else
							{
								return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
							}
						}
					}
					AcroFormFieldText acroFormFieldText = this.field as AcroFormFieldText;
					if (acroFormFieldText.ᐁ().Count > 0 && string.IsNullOrEmpty(acroFormFieldText.ᐁ()[0].NamePartial))
					{
						acroFormFieldText = (acroFormFieldText.ᐁ()[0] as AcroFormFieldText);
					}
					// RichText is checked only after the whole array has been parsed, so a field
					// without rich text still reports errors in the array first.
					if (acroFormFieldText.RichText == null)
					{
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
					}
					acroFormFieldText.RichText.LoadCopyItem(richTextCopyItem);
					acroFormFieldText.SetValue(CommitKeyEnu.CommittedMouse);
					return true;
				}
			}
			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
		}
		private bool GetRotation(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JavaScriptEngine.INT_TO_JSVAL(annotationWidget.Orientation);
			return true;
		}
		/// <summary>
		/// Integer only; the value is stored unchanged in Orientation on every widget.
		/// </summary>
		private bool SetRotation(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_INT(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			int value = JavaScriptEngine.JSVAL_TO_INT(vp);
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetRotationAction), value);
			return true;
		}
		private void SetRotationAction(AnnotationWidget pWidget, object pValue)
		{
			int orientation = (int)pValue;
			pWidget.Orientation = orientation;
		}
		/// <summary>
		/// Converts BorderColor of the GetWidget widget through JSObject.CreateColor.
		/// </summary>
		public bool GetStrokeColor(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JSObject.CreateColor(cx, annotationWidget.BorderColor);
			return true;
		}
		/// <summary>
		/// Same parsing as fillColor, stored as BorderColor. buttonFitBounds tests this colour only
		/// when it is turned on, so setting a colour later does not change fit-bounds.
		/// </summary>
		public bool SetStrokeColor(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			Color value;
			if (JSObject.TryParseColor(cx, vp, out value))
			{
				this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetStrokeColorAction), value);
				return true;
			}
			JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			return false;
		}
		private void SetStrokeColorAction(AnnotationWidget pWidget, object pValue)
		{
			Color borderColor = (Color)pValue;
			pWidget.BorderColor = borderColor;
		}
		/// <summary>
		/// Check style of the terminal field by name; a style without a name in this switch reads
		/// as check.
		/// </summary>
		public bool GetStyle(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.GetTerminalField(this.field) as AcroFormFieldButtonCheckBox;
			string value;
			switch (acroFormFieldButtonCheckBox.Style)
			{
			case AcroFormFieldButtonCheckBox.CheckStyleEnum.Check:
				value = "check";
				break;
			case AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross:
				value = "cross";
				break;
			case AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond:
				value = "diamond";
				break;
			case AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle:
				value = "circle";
				break;
			case AcroFormFieldButtonCheckBox.CheckStyleEnum.Star:
				value = "star";
				break;
			case AcroFormFieldButtonCheckBox.CheckStyleEnum.Square:
				value = "square";
				break;
			default:
				value = "check";
				break;
			}
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Requires a string naming one of the six styles exactly; anything else raises
		/// InvalidSetError. The style is written through each widget's own FormField, which must be
		/// a check box.
		/// </summary>
		public bool SetStyle(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, vp);
			string a = JavaScriptEngine.JS_GetStringBytes(value);
			AcroFormFieldButtonCheckBox.CheckStyleEnum style;
			if (!(a == "check"))
			{
				if (!(a == "cross"))
				{
					if (!(a == "diamond"))
					{
						if (!(a == "circle"))
						{
							if (!(a == "star"))
							{
								if (!(a == "square"))
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
								}
								style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Square;
							}
							else
							{
								style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Star;
							}
						}
						else
						{
							style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Circle;
						}
					}
					else
					{
						style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Diamond;
					}
				}
				else
				{
					style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Cross;
				}
			}
			else
			{
				style = AcroFormFieldButtonCheckBox.CheckStyleEnum.Check;
			}
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetStyleAction), style);
			return true;
		}
		private void SetStyleAction(AnnotationWidget pWidget, object pValue)
		{
			AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = pWidget.FormField as AcroFormFieldButtonCheckBox;
			acroFormFieldButtonCheckBox.Style = (AcroFormFieldButtonCheckBox.CheckStyleEnum)pValue;
		}
		public bool GetSubmitName(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, this.field.NameMapping);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Any value is converted to its string form and stored as NameMapping on field only,
		/// inside the field's own Edit/Rebuild.
		/// </summary>
		public bool SetSubmitName(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, vp);
			string nameMapping = JavaScriptEngine.JS_GetStringBytes(value);
			this.field.Edit();
			this.field.NameMapping = nameMapping;
			this.field.Rebuild();
			return true;
		}
		/// <summary>
		/// Converts TextColor of the GetWidget widget through JSObject.CreateColor.
		/// </summary>
		public bool GetTextColor(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			vp = JSObject.CreateColor(cx, annotationWidget.TextColor);
			return true;
		}
		/// <summary>
		/// Same parsing as fillColor. SetTextColorAction passes true to SetTextColor, where
		/// SetDefaultStyle passes false.
		/// </summary>
		public bool SetTextColor(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			Color value;
			if (JSObject.TryParseColor(cx, vp, out value))
			{
				this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetTextColorAction), value);
				return true;
			}
			JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			return false;
		}
		private void SetTextColorAction(AnnotationWidget pWidget, object pValue)
		{
			Color textColor = (Color)pValue;
			pWidget.SetTextColor(textColor, true);
		}
		/// <summary>
		/// Finds a StandardFontItem either directly in the widget's FontItem or, for a PDFFontItem,
		/// through pDFFontItem.ᐁ().ᐁ(); when neither yields one, InvalidGetError is raised. The
		/// enum is then mapped to a standard font name, with the two slanted Times faces reported
		/// as Times-Italic and Times-BoldItalic.
		/// </summary>
		public bool GetTextFont(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			StandardFontItem standardFontItem = annotationWidget.FontItem as StandardFontItem;
			if (standardFontItem == null)
			{
				PDFFontItem pDFFontItem = annotationWidget.FontItem as PDFFontItem;
				if (pDFFontItem != null)
				{
					standardFontItem = (pDFFontItem.ᐁ().ᐁ() as StandardFontItem);
				}
			}
			if (standardFontItem != null)
			{
				string value;
				switch (standardFontItem.Standard14Enu)
				{
				case Standard14.Standard14Enu.Helvetica:
					value = "Helvetica";
					break;
				case Standard14.Standard14Enu.HelveticaBold:
					value = "Helvetica-Bold";
					break;
				case Standard14.Standard14Enu.HelveticaOblique:
					value = "Helvetica-Oblique";
					break;
				case Standard14.Standard14Enu.HelveticaBoldOblique:
					value = "Helvetica-BoldOblique";
					break;
				case Standard14.Standard14Enu.Times:
					value = "Times-Roman";
					break;
				case Standard14.Standard14Enu.TimesBold:
					value = "Times-Bold";
					break;
				case Standard14.Standard14Enu.TimesOblique:
					value = "Times-Italic";
					break;
				case Standard14.Standard14Enu.TimesBoldOblique:
					value = "Times-BoldItalic";
					break;
				case Standard14.Standard14Enu.Courier:
					value = "Courier";
					break;
				case Standard14.Standard14Enu.CourierBold:
					value = "Courier-Bold";
					break;
				case Standard14.Standard14Enu.CourierOblique:
					value = "Courier-Oblique";
					break;
				case Standard14.Standard14Enu.CourierBoldOblique:
					value = "Courier-BoldOblique";
					break;
				case Standard14.Standard14Enu.Symbol:
					value = "Symbol";
					break;
				case Standard14.Standard14Enu.Zapfdingbats:
					value = "ZapfDingbats";
					break;
				default:
					value = "Helvetica";
					break;
				}
				IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
				vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
				return true;
			}
			return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidGetError);
		}
		/// <summary>
		/// Accepts the same fourteen names the getter produces, compared exactly. Any other string,
		/// Arial for example, falls back to Helvetica instead of failing. Each widget then gets the
		/// font that the document collection's FontCache returns for the chosen enum.
		/// </summary>
		public bool SetTextFont(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, vp);
			string a = JavaScriptEngine.JS_GetStringBytes(value);
			Standard14.Standard14Enu font;
			if (!(a == "Helvetica"))
			{
				if (!(a == "Helvetica-Bold"))
				{
					if (!(a == "Helvetica-Oblique"))
					{
						if (!(a == "Helvetica-BoldOblique"))
						{
							if (!(a == "Times-Roman"))
							{
								if (!(a == "Times-Bold"))
								{
									if (!(a == "Times-Italic"))
									{
										if (!(a == "Times-BoldItalic"))
										{
											if (!(a == "Courier"))
											{
												if (!(a == "Courier-Bold"))
												{
													if (!(a == "Courier-Oblique"))
													{
														if (!(a == "Courier-BoldOblique"))
														{
															if (!(a == "Symbol"))
															{
																if (!(a == "ZapfDingbats"))
																{
																	font = Standard14.Standard14Enu.Helvetica;
																}
																else
																{
																	font = Standard14.Standard14Enu.Zapfdingbats;
																}
															}
															else
															{
																font = Standard14.Standard14Enu.Symbol;
															}
														}
														else
														{
															font = Standard14.Standard14Enu.CourierBoldOblique;
														}
													}
													else
													{
														font = Standard14.Standard14Enu.CourierOblique;
													}
												}
												else
												{
													font = Standard14.Standard14Enu.CourierBold;
												}
											}
											else
											{
												font = Standard14.Standard14Enu.Courier;
											}
										}
										else
										{
											font = Standard14.Standard14Enu.TimesBoldOblique;
										}
									}
									else
									{
										font = Standard14.Standard14Enu.TimesOblique;
									}
								}
								else
								{
									font = Standard14.Standard14Enu.TimesBold;
								}
							}
							else
							{
								font = Standard14.Standard14Enu.Times;
							}
						}
						else
						{
							font = Standard14.Standard14Enu.HelveticaBoldOblique;
						}
					}
					else
					{
						font = Standard14.Standard14Enu.HelveticaOblique;
					}
				}
				else
				{
					font = Standard14.Standard14Enu.HelveticaBold;
				}
			}
			else
			{
				font = Standard14.Standard14Enu.Helvetica;
			}
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetTextFontAction), font);
			return true;
		}
		private void SetTextFontAction(AnnotationWidget pWidget, object pValue)
		{
			Standard14.Standard14Enu standard14Enu = (Standard14.Standard14Enu)pValue;
			pWidget.FontItem = this.jsDoc.Doc.Documents.FontCache.FindStandard(standard14Enu);
		}
		/// <summary>
		/// Returns the widget's ᐁ() result as a JavaScript number through JS_NewNumberValue, so
		/// fractional sizes survive, unlike lineWidth.
		/// </summary>
		public bool GetTextSize(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			AnnotationWidget annotationWidget = this.GetWidget(this.field);
			JavaScriptEngine.JS_NewNumberValue(cx, (double)annotationWidget.ᐁ(), ref vp);
			return true;
		}
		/// <summary>
		/// Any number is accepted, integer or not, and narrowed to float, so 10.5 stays 10.5; a
		/// non-number raises TypeError. Each widget receives the size through ᐁ with true.
		/// </summary>
		public bool SetTextSize(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (!JavaScriptEngine.JSVAL_IS_NUMBER(vp))
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.TypeError);
			}
			double number = 0.0;
			JavaScriptEngine.JS_ValueToNumber(cx, vp, ref number);
			float value = (float)number;
			this.ApplyToWidgets(this.field, new JSField.WidgetAction(this.SetTextSizeAction), value);
			return true;
		}
		private void SetTextSizeAction(AnnotationWidget pWidget, object pValue)
		{
			float fontsize = (float)pValue;
			pWidget.ᐁ(fontsize, true);
		}
		/// <summary>
		/// Picks the name from the field's runtime type. The button test excludes check boxes so
		/// that they fall through to the next test, where the Radio flag separates radiobutton from
		/// checkbox. The order of the tests decides the result for any type that matches more than
		/// one.
		/// </summary>
		public bool GetType(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			string value = null;
			if (this.field is AcroFormFieldButton && !(this.field is AcroFormFieldButtonCheckBox))
			{
				value = "button";
			}
			else
			{
				if (this.field is AcroFormFieldButtonCheckBox)
				{
					AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
					if (acroFormFieldButtonCheckBox.Radio)
					{
						value = "radiobutton";
					}
					else
					{
						value = "checkbox";
					}
				}
				else
				{
					if (this.field is AcroFormFieldChoiceComboBox)
					{
						value = "combobox";
					}
					else
					{
						if (this.field is AcroFormFieldChoiceListBox)
						{
							value = "listbox";
						}
						else
						{
							if (this.field is AcroFormFieldSignature)
							{
								value = "signature";
							}
							else
							{
								if (this.field is AcroFormFieldText)
								{
									value = "text";
								}
							}
						}
					}
				}
			}
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, value);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		public bool GetUserName(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, this.field.NameAlternate);
			vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			return true;
		}
		/// <summary>
		/// Any value is converted to its string form and stored as NameAlternate on field only,
		/// inside the field's own Edit/Rebuild.
		/// </summary>
		public bool SetUserName(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			IntPtr value = JavaScriptEngine.JS_ValueToString(cx, vp);
			string nameAlternate = JavaScriptEngine.JS_GetStringBytes(value);
			this.field.Edit();
			this.field.NameAlternate = nameAlternate;
			this.field.Rebuild();
			return true;
		}
		/// <summary>
		/// Takes a string from a text, combo box, list box or check box field. It returns a number
		/// when the string parses as a float with PDFUtil.NFI, otherwise a boolean when
		/// bool.TryParse accepts it, otherwise the string itself. Example: 42 becomes the number
		/// 42, 1e3 becomes 1000, True becomes true, and Yes stays a string. Any other field type
		/// reads as an empty string.
		/// </summary>
		public bool GetValue(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			bool hasValue = false;
			string text = null;
			if (this.field is AcroFormFieldText)
			{
				hasValue = true;
				text = (this.field as AcroFormFieldText).Value;
			}
			else
			{
				if (this.field is AcroFormFieldChoiceComboBox)
				{
					hasValue = true;
					text = (this.field as AcroFormFieldChoiceComboBox).GetText(true);
				}
				else
				{
					if (this.field is AcroFormFieldChoiceListBox)
					{
						AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.field as AcroFormFieldChoiceListBox;
						// A list box with exactly one selection goes through the same conversion
						// as the other types. With none or several selections it returns an array
						// of the selected items' Values, which is empty when nothing is selected.
						List<int> selectedIndices = acroFormFieldChoiceListBox.SelectedIndices;
						int count = selectedIndices.Count;
						if (count == 1)
						{
							hasValue = true;
							text = acroFormFieldChoiceListBox.Options[selectedIndices[0]].Value;
						}
						else
						{
							string[] array = new string[count];
							for (int i = 0; i < count; i++)
							{
								array[i] = acroFormFieldChoiceListBox.Options[selectedIndices[i]].Value;
							}
							IntPtr intPtr = JavaScriptEngine.JS_NewArrayObject(cx, count, IntPtr.Zero);
							vp = JavaScriptEngine.OBJECT_TO_JSVAL(intPtr);
							for (int j = 0; j < count; j++)
							{
								IntPtr stringPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, array[j]);
								int value = JavaScriptEngine.STRING_TO_JSVAL(stringPtr);
								JavaScriptEngine.JS_SetElement(cx, intPtr, j, ref value);
							}
							return true;
						}
					}
					else
					{
						if (this.field is AcroFormFieldButtonCheckBox)
						{
							hasValue = true;
							text = (this.field as AcroFormFieldButtonCheckBox).Value;
						}
					}
				}
			}
			if (hasValue)
			{
				if (text == null)
				{
					text = "";
				}
				// Numeric parsing comes first, so a text field holding 007 reads as the number 7,
				// not as a string, and an empty value fails both parses and stays an empty string.
				double v;
				if (double.TryParse(text, NumberStyles.Float, PDFUtil.NFI, out v))
				{
					JavaScriptEngine.JS_NewNumberValue(cx, v, ref vp);
					return true;
				}
				bool boolValue;
				if (bool.TryParse(text, out boolValue))
				{
					vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(boolValue);
					return true;
				}
				IntPtr textPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, text);
				vp = JavaScriptEngine.STRING_TO_JSVAL(textPtr);
			}
			else
			{
				IntPtr emptyPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, "");
				vp = JavaScriptEngine.STRING_TO_JSVAL(emptyPtr);
			}
			return true;
		}
		/// <summary>
		/// Object values are handled only for a multi-select list box: the array must contain only
		/// strings, and any failure raises InvalidSetError. An object given to any other field type
		/// changes nothing. Strings, numbers and booleans become text, and values of any other kind
		/// change nothing. Numbers are formatted with PDFUtil.NFI, so 3.5 becomes 3.5 as text. The
		/// text then goes to the field according to its type.
		/// </summary>
		public bool SetValue(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			if (!this.jsDoc.Doc.DocSecurityFlags.CanEdit)
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
			}
			if (JavaScriptEngine.JSVAL_IS_OBJECT(vp))
			{
				if (this.field is AcroFormFieldChoiceListBox)
				{
					AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.field as AcroFormFieldChoiceListBox;
					// A single-selection list box refuses any object before it is looked at.
					if (!acroFormFieldChoiceListBox.MutliSelect)
					{
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
					}
					IntPtr intPtr = JavaScriptEngine.JSVAL_TO_OBJECT(vp);
					if (!JavaScriptEngine.JS_IsArrayObject(cx, intPtr))
					{
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
					}
					uint length = 0u;
					if (!JavaScriptEngine.JS_GetArrayLength(cx, intPtr, ref length))
					{
						return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
					}
					List<string> list = new List<string>();
					for (long i = 0L; i < (long)((ulong)length); i += 1L)
					{
						int value = 0;
						if (!JavaScriptEngine.JS_GetElement(cx, intPtr, (int)i, ref value))
						{
							return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
						}
						if (!JavaScriptEngine.JSVAL_IS_STRING(value))
						{
							return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
						}
						IntPtr stringPtr = JavaScriptEngine.JS_ValueToString(cx, value);
						list.Add(JavaScriptEngine.JS_GetStringBytes(stringPtr));
					}
					// The whole list is committed in one call, and its values are not matched
					// against the options here, unlike the single-string list box path below.
					acroFormFieldChoiceListBox.ᐁ(CommitKeyEnu.CommittedMouse, list, true, false);
				}
			}
			else
			{
				string text = null;
				bool hasValue = false;
				if (JavaScriptEngine.JSVAL_IS_STRING(vp))
				{
					hasValue = true;
					IntPtr stringPtr = JavaScriptEngine.JS_ValueToString(cx, vp);
					text = JavaScriptEngine.JS_GetStringBytes(stringPtr);
				}
				else
				{
					if (JavaScriptEngine.JSVAL_IS_NUMBER(vp))
					{
						hasValue = true;
						double number = 0.0;
						JavaScriptEngine.JS_ValueToNumber(cx, vp, ref number);
						text = number.ToString(PDFUtil.NFI);
					}
					else
					{
						if (JavaScriptEngine.JSVAL_IS_BOOLEAN(vp))
						{
							hasValue = true;
							bool boolValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
							text = (boolValue ? "true" : "false");
						}
					}
				}
				if (hasValue)
				{
					if (text == null)
					{
						text = "";
					}
					// Line breaks become a lone carriage return. CRLF is replaced first so that it
					// does not turn into two: a\r\nb\nc becomes a\rb\rc.
					text = text.Replace("\r\n", "\r");
					text = text.Replace("\n", "\r");
					if (this.field is AcroFormFieldText)
					{
						AcroFormFieldText acroFormFieldText = this.field as AcroFormFieldText;
						// Text fields commit with the same fixed default style string as
						// BrowseForFileToSubmit.
						acroFormFieldText.ᐁ(CommitKeyEnu.CommittedMouse, text, null, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000");
					}
					else
					{
						if (this.field is AcroFormFieldChoiceComboBox)
						{
							AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox = this.field as AcroFormFieldChoiceComboBox;
							List<string> comboValues = new List<string>();
							comboValues.Add(text);
							// A combo box takes the text as a one-item list, with no check against
							// its options.
							acroFormFieldChoiceComboBox.ᐁ(CommitKeyEnu.CommittedMouse, comboValues, true, false);
						}
						else
						{
							if (this.field is AcroFormFieldChoiceListBox)
							{
								// A list box accepts a single value only when it equals some
								// option's Value exactly; otherwise InvalidSetError is raised and
								// the selection is unchanged.
								bool found = false;
								AcroFormFieldChoiceListBox listBox = this.field as AcroFormFieldChoiceListBox;
								foreach (AcroFormFieldChoice.ChoiceOptionItem current in listBox.Options)
								{
									if (current.Value == text)
									{
										found = true;
										break;
									}
								}
								if (!found)
								{
									return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidSetError);
								}
								List<string> listValues = new List<string>();
								listValues.Add(text);
								listBox.ᐁ(CommitKeyEnu.CommittedMouse, listValues, true, false);
							}
							else
							{
								if (this.field is AcroFormFieldButtonCheckBox)
								{
									AcroFormFieldButtonCheckBox acroFormFieldButtonCheckBox = this.field as AcroFormFieldButtonCheckBox;
									// A check box takes the text directly as its Value, with no
									// check against its export values.
									acroFormFieldButtonCheckBox.Value = text;
								}
							}
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Reads the same sources as GetValue but never converts: the string is returned as it is,
		/// with null read as empty. A list box with zero or several selections gives an empty
		/// string here rather than an array. Any other field type raises InvalidGetError.
		/// </summary>
		public bool GetValueAsString(IntPtr cx, IntPtr obj, int id, ref int vp)
		{
			bool hasValue = false;
			string text = null;
			if (this.field is AcroFormFieldText)
			{
				hasValue = true;
				text = (this.field as AcroFormFieldText).Value;
			}
			else
			{
				if (this.field is AcroFormFieldChoiceComboBox)
				{
					hasValue = true;
					text = (this.field as AcroFormFieldChoiceComboBox).GetText(true);
				}
				else
				{
					if (this.field is AcroFormFieldChoiceListBox)
					{
						hasValue = true;
						AcroFormFieldChoiceListBox acroFormFieldChoiceListBox = this.field as AcroFormFieldChoiceListBox;
						List<int> selectedIndices = acroFormFieldChoiceListBox.SelectedIndices;
						int count = selectedIndices.Count;
						if (count == 1)
						{
							text = acroFormFieldChoiceListBox.Options[selectedIndices[0]].Value;
						}
					}
					else
					{
						if (this.field is AcroFormFieldButtonCheckBox)
						{
							hasValue = true;
							text = (this.field as AcroFormFieldButtonCheckBox).Value;
						}
					}
				}
			}
			if (hasValue)
			{
				if (text == null)
				{
					text = "";
				}
				IntPtr intPtr = JavaScriptEngine.JS_NewStringCopyZ(cx, text);
				vp = JavaScriptEngine.STRING_TO_JSVAL(intPtr);
			}
			else
			{
				return JSObject.ThrowError(cx, JSObject.JSErrorEnum.InvalidGetError);
			}
			return true;
		}
	}
}
