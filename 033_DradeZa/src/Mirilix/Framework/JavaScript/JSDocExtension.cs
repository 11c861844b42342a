/*
 * Exposes document-level properties and methods to scripts run by the embedded JavaScript engine,
 * and forwards each script access to the viewer's document context, canvas and document model.
 * BuildProperties and BuildMethods register the getter, setter and method callbacks on the
 * associated JSDoc. Each callback looks up live state through Core when it is called rather than
 * caching it. Property callbacks write their result into val. Method callbacks turn their
 * arguments into a name-to-value dictionary, check security flags and script privileges, and then
 * change the document inside TransactionStart/TransactionEnd. After a change they set a refresh
 * flag on the document's JavaScriptContext.
 */
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using Mirilix.JavaScript;
using DradeZa;
using DradeZa.FDF;
using DradeZa.Util;
using Mirilix.Utilities;
using Redline;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Framework.JavaScript
{
  /// <summary>
  /// Implements IJSExtender for one JSDoc. Its only state is that reference, so every callback
  /// reads viewer state through Core at call time.
  /// </summary>
  public class JSDocExtension : IJSExtender
  {
    // Private Variables
    private JSDoc JSDoc;

    /// <summary>
    /// Flags value passed to BuildProperty for properties registered with a getter only.
    /// </summary>
    private const Byte ReadOnlyFlags = 3;
    /// <summary>
    /// Flags value passed to BuildProperty for properties that are registered with both a getter
    /// and a setter.
    /// </summary>
    private const Byte ReadWriteFlags = 1;

    #region constructors

    /// <summary>
    /// Constructor of the JSDocExtension Class.
    /// </summary>
    /// <param name="pJSDoc">Reference to the associated JSDoc.</param>
    public JSDocExtension(JSDoc pJSDoc)
    {
      // Stored without a null check. BuildProperties and BuildMethods dereference it, so a null
      // here shows up only when they run.
      JSDoc = pJSDoc;
    }

    #endregion

    #region properties

    /// <summary>
    /// Pairs each script property name with its getter and, for writable ones, its setter. Two
    /// names reuse another getter: innerDocWindowRect uses innerAppWindowRect_p and
    /// outerDocWindowRect uses outerAppWindowRect_p, so each pair returns the same rectangle.
    /// </summary>
    public void BuildProperties()
    {
      JSDoc.BuildProperty(hidden_p, null, "hidden", ReadOnlyFlags);
      JSDoc.BuildProperty(innerAppWindowRect_p, null, "innerAppWindowRect", ReadOnlyFlags);
      JSDoc.BuildProperty(innerAppWindowRect_p, null, "innerDocWindowRect", ReadOnlyFlags);
      JSDoc.BuildProperty(layout_p, layout_r, "layout", ReadWriteFlags);
      JSDoc.BuildProperty(mouseX_p, null, "mouseX", ReadOnlyFlags);
      JSDoc.BuildProperty(mouseY_p, null, "mouseY", ReadOnlyFlags);
      JSDoc.BuildProperty(outerAppWindowRect_p, null, "outerAppWindowRect", ReadOnlyFlags);
      JSDoc.BuildProperty(outerAppWindowRect_p, null, "outerDocWindowRect", ReadOnlyFlags);
      JSDoc.BuildProperty(pageNum_p, pageNum_r, "pageNum", ReadWriteFlags);
      JSDoc.BuildProperty(pageWindowRect_p, null, "pageWindowRect", ReadOnlyFlags);
      JSDoc.BuildProperty(zoom_p, zoom_r, "zoom", ReadWriteFlags);
      JSDoc.BuildProperty(zoomType_p, zoomType_r, "zoomType", ReadWriteFlags);
    }

    /// <summary>
    /// Reports true when Core finds no DocumentContext for this document, and false otherwise. It
    /// always returns true, so a missing context is reported as a value and not as a script error.
    /// </summary>
    private Boolean hidden_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        val = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);
      }
      else
      {
        val = JavaScriptEngine.BOOLEAN_TO_JSVAL(true);
      }
      return true;
    }

    /// <summary>
    /// Converts the parent control's display area to screen coordinates, so scripts get absolute
    /// positions. The array layout comes from RectangleToJSArray.
    /// </summary>
    private Boolean innerAppWindowRect_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      Control destop = Core.ParentControl;
      Rectangle rect = destop.RectangleToScreen(destop.DisplayRectangle);
      val = JSObject.RectangleToJSArray(cx, rect);
      return true;
    }

    /// <summary>
    /// Maps the context's PageLayout enum to its script name, and any unlisted value falls back to
    /// "none". Without a context it returns false and leaves val untouched. This differs from
    /// hidden and pageNum, which still report a value.
    /// </summary>
    private Boolean layout_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        String Layout;
        switch (dcDocContext.PageLayout)
        {
          case PageLayoutEnum.None:
            Layout = "none";
            break;
          case PageLayoutEnum.OneColumn:
            Layout = "OneColumn";
            break;
          case PageLayoutEnum.SinglePage:
            Layout = "SinglePage";
            break;
          case PageLayoutEnum.TwoColumnLeft:
            Layout = "TwoColumnLeft";
            break;
          case PageLayoutEnum.TwoColumnRight:
            Layout = "TwoColumnRight";
            break;
          case PageLayoutEnum.TwoPageLeft:
            Layout = "TwoPageLeft";
            break;
          case PageLayoutEnum.TwoPageRight:
            Layout = "TwoPageRight";
            break;
          default:
            Layout = "none";
            break;
        }
        // The explicit length is the C# string's character count. For example, "OneColumn" is
        // passed with length 9, and the engine copies the characters into its own string.
        IntPtr NameOfLayout = JavaScriptEngine.JS_NewUCStringCopyN(cx, Layout, Convert.ToUInt32(Layout.Length));
        val = JavaScriptEngine.STRING_TO_JSVAL(NameOfLayout);
        return true;
      }
      return false;
    }

    /// <summary>
    /// The assigned value is converted to a string first, so a non-string value goes through the
    /// engine's string conversion. Names that match no case, including "none", leave the layout
    /// unchanged, yet the refresh flag is still set and true is returned.
    /// </summary>
    private Boolean layout_r(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        IntPtr Val = JavaScriptEngine.JS_ValueToString(cx, val);
        String PageLayout = JavaScriptEngine.JS_GetStringBytes(Val);
        switch (PageLayout)
        {
          case "OneColumn":
            dcDocContext.PageLayout = PageLayoutEnum.OneColumn;
            break;
          case "SinglePage":
            dcDocContext.PageLayout = PageLayoutEnum.SinglePage;
            break;
          case "TwoColumnLeft":
            dcDocContext.PageLayout = PageLayoutEnum.TwoColumnLeft;
            break;
          case "TwoColumnRight":
            dcDocContext.PageLayout = PageLayoutEnum.TwoColumnRight;
            break;
          case "TwoPageLeft":
            dcDocContext.PageLayout = PageLayoutEnum.TwoPageLeft;
            break;
          case "TwoPageRight":
            dcDocContext.PageLayout = PageLayoutEnum.TwoPageRight;
            break;
          default:
            break;
        }

        // Sets a flag on the script context instead of redrawing here. Any setter call with a
        // context sets it, whether or not the layout changed.
        this.JSDoc.Document.JavaScriptContext.RefreshDisplay = true;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the bounds of the form that contains the parent control. For a top-level form these
    /// are already screen coordinates and include the window frame.
    /// </summary>
    private Boolean outerAppWindowRect_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      Form main = Core.ParentControl.FindForm();
      Rectangle rect = main.Bounds;
      val = JSObject.RectangleToJSArray(cx, rect);
      return true;
    }

    /// <summary>
    /// Turns the cursor's screen position into client coordinates of Core.ActiveDocumentCanvas,
    /// then into PDF coordinates through ScreenToPDF, and returns X as an integer. It uses the
    /// active canvas, not one looked up for JSDoc.Document.
    /// </summary>
    private Boolean mouseX_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentCanvas dcCanvas = Core.ActiveDocumentCanvas;
      Point point = dcCanvas.ScreenToPDF(dcCanvas.PointToClient(Cursor.Position));
      val = JavaScriptEngine.INT_TO_JSVAL(point.X);
      return true;
    }

    /// <summary>
    /// Same conversion as mouseX_p, but returns Y. Each getter reads Cursor.Position on its own, so
    /// a script that reads mouseX and then mouseY may get coordinates from two different moments.
    /// </summary>
    private Boolean mouseY_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentCanvas dcCanvas = Core.ActiveDocumentCanvas;
      Point point = dcCanvas.ScreenToPDF(dcCanvas.PointToClient(Cursor.Position));
      val = JavaScriptEngine.INT_TO_JSVAL(point.Y);
      return true;
    }

    /// <summary>
    /// Returns the context's ActivePageIndex unchanged, or -1 when this document has no context.
    /// </summary>
    private Boolean pageNum_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        val = JavaScriptEngine.INT_TO_JSVAL(dcDocContext.ActivePageIndex);
      }
      else
      {
        val = JavaScriptEngine.INT_TO_JSVAL(-1);
      }
      return true;
    }

    /// <summary>
    /// Reads the new index with JSVAL_TO_INT directly on the raw value, without the number
    /// conversion zoom_r uses. It returns true even when no context exists, so the assignment is
    /// then silently dropped.
    /// </summary>
    private Boolean pageNum_r(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        Int32 PageIndex = JavaScriptEngine.JSVAL_TO_INT(val);
        // Assigns and refreshes only when the index differs, so setting the current page again
        // triggers no view refresh. The value is handed to ActivePageIndex as is.
        if (PageIndex != dcDocContext.ActivePageIndex)
        {
          dcDocContext.ActivePageIndex = PageIndex;
          Core.DoViewRefresh(dcDocContext.DocumentView);
        }
      }
      return true;
    }

    /// <summary>
    /// Returns the active canvas's display area in screen coordinates. Like the mouse getters, it
    /// uses the active canvas and not one tied to this document.
    /// </summary>
    private Boolean pageWindowRect_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentCanvas dcCanvas = Core.ActiveDocumentCanvas;
      Rectangle rect = dcCanvas.RectangleToScreen(dcCanvas.DisplayRectangle);
      val = JSObject.RectangleToJSArray(cx, rect);
      return true;
    }

    /// <summary>
    /// Scale is a factor, while script zoom is a percentage. For example, Scale 1.25 becomes 125.
    /// Without a context the result is null.
    /// </summary>
    private Boolean zoom_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        double dbValue = (double)(dcDocContext.Scale * 100);
        JavaScriptEngine.JS_NewNumberValue(cx, dbValue, ref val);
      }
      else
      {
        val = JavaScriptEngine.JSVAL_NULL;
      }
      return true;
    }

    /// <summary>
    /// Divides the percentage by 100, so assigning 150 stores 1.5f. It passes ZoomFitEnu.Custom, so
    /// an explicit zoom replaces any fit mode. Without a context the assignment is ignored, but
    /// true is still returned.
    /// </summary>
    private Boolean zoom_r(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        double dbValue = 0;
        JavaScriptEngine.JS_ValueToNumber(cx, val, ref dbValue);
        dcDocContext.SetScale((float)(dbValue / 100), ZoomFitEnu.Custom, true);
      }
      return true;
    }

    /// <summary>
    /// Maps the fit mode to a script name. Actual is reported as "Preferred", and Custom and any
    /// other value fall to "NoVary". Without a context it returns false.
    /// </summary>
    private Boolean zoomType_p(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        String sType;
        switch (dcDocContext.ScaleType)
        {
          case ZoomFitEnu.Actual:
            sType = "Preferred";
            break;
          case ZoomFitEnu.Height:
            sType = "FitHeight";
            break;
          case ZoomFitEnu.Page:
            sType = "FitPage";
            break;
          case ZoomFitEnu.Width:
            sType = "FitWidth";
            break;
          default:
            sType = "NoVary";
            break;
        }
        IntPtr strType = JavaScriptEngine.JS_NewUCStringCopyN(cx, sType, Convert.ToUInt32(sType.Length));
        val = JavaScriptEngine.STRING_TO_JSVAL(strType);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Keeps the current Scale and changes only the fit mode. Any unrecognised string, including
    /// "NoVary", selects Custom. It sets RefreshDocument, whereas the layout setter sets
    /// RefreshDisplay.
    /// </summary>
    private Boolean zoomType_r(IntPtr cx, IntPtr obj, IntPtr name, ref IntPtr val)
    {
      DocumentContext dcDocContext = Core.FindDocumentContext(JSDoc.Document);
      if (dcDocContext != null)
      {
        IntPtr Val = JavaScriptEngine.JS_ValueToString(cx, val);
        String PageLayout = JavaScriptEngine.JS_GetStringBytes(Val);
        switch (PageLayout)
        {
          case "Preferred":
            dcDocContext.SetScale(dcDocContext.Scale, ZoomFitEnu.Actual, false);
            break;
          case "FitHeight":
            dcDocContext.SetScale(dcDocContext.Scale, ZoomFitEnu.Height, false);
            break;
          case "FitPage":
            dcDocContext.SetScale(dcDocContext.Scale, ZoomFitEnu.Page, false);
            break;
          case "FitWidth":
            dcDocContext.SetScale(dcDocContext.Scale, ZoomFitEnu.Width, false);
            break;
          default:
            dcDocContext.SetScale(dcDocContext.Scale, ZoomFitEnu.Custom, false);
            break;
        }

        this.JSDoc.Document.JavaScriptContext.RefreshDocument = true;
        return true;
      }
      return false;
    }
    #endregion //--properties

    #region methods

    /// <summary>
    /// Registers each script method name with its callback. Every one passes 0 as the third
    /// argument, and each callback checks argc itself.
    /// </summary>
    public void BuildMethods()
    {
      JSDoc.BuildMethod(bringToFront_jsn, "bringToFront", 0);
      JSDoc.BuildMethod(closeDoc_jsn, "closeDoc", 0);
      JSDoc.BuildMethod(deletePages_jsn, "deletePages", 0);
      JSDoc.BuildMethod(exportAsFDF_jsn, "exportAsFDF", 0);
      JSDoc.BuildMethod(extractPages_jsn, "extractPages", 0);
      JSDoc.BuildMethod(flattenPages_jsn, "flattenPages", 0);
      JSDoc.BuildMethod(importAnFDF_jsn, "importAnFDF", 0);
      JSDoc.BuildMethod(insertPages_jsn, "insertPages", 0);
      JSDoc.BuildMethod(mailDoc_jsn, "mailDoc", 0);
      JSDoc.BuildMethod(mailForm_jsn, "mailForm", 0);
      JSDoc.BuildMethod(print_jsn, "print", 0);
    }

    /// <summary>
    /// Accepts no arguments at all, and any argument raises a NumberOfArgsError.
    /// Core.ActivateDocument then brings this document forward.
    /// </summary>
    private Boolean bringToFront_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (argc != 0)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }

      Core.ActivateDocument(JSDoc.Document);
      return true;
    }

    /// <summary>
    /// Accepts at most one argument. When bNoSave is given, its boolean value is passed as the
    /// second argument of CloseDocument, and otherwise false is passed.
    /// </summary>
    private Boolean closeDoc_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (argc > 1)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }

      // Builds a dictionary keyed by the listed parameter names. Every caller tests a key with
      // ContainsKey or TryGetValue before reading it, and keeps its own default when the key is
      // missing.
      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "bNoSave");
      Boolean bSave = false;
      if (options.ContainsKey("bNoSave"))
      {
        bSave = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bNoSave"]);
      }
      
      Core.Container.CloseDocument(JSDoc.Document, bSave);
      return true;
    }

    /// <summary>
    /// The assemble permission is checked before the argument count, so a disallowed document
    /// reports NotAllowedError even for bad arguments. The range is inclusive, and nEnd defaults to
    /// nStart. For example, deletePages(3) builds [3], and nStart 2 with nEnd 4 builds [2,3,4].
    /// When nStart is greater than nEnd, an empty list is passed to PageDelete.
    /// </summary>
    private Boolean deletePages_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (!JSDoc.Document.DocSecurityFlags.CanAssembleDocument)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      if (argc > 2)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }
      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "nStart", "nEnd");
      
      Int32 nStart = 0;
      Int32 nEnd = 0;

      if (options.ContainsKey("nStart"))
      {
        nStart = JavaScriptEngine.JSVAL_TO_INT(options["nStart"]);
      }

      if (options.ContainsKey("nEnd"))
      {
        nEnd = JavaScriptEngine.JSVAL_TO_INT(options["nEnd"]);
      }
      else
      {
        nEnd = nStart;
      }

      List<int> pages = new List<int>();
      for (Int32 i = nStart; i <= nEnd; i++)
      {
        pages.Add(i);
      }

      Document CurrentDoc = this.JSDoc.Document;

      // The rebuild and refresh flags are set before the transaction opens. The finally block ends
      // the transaction even if PageDelete throws, and the result of PageDelete becomes the script
      // result.
      CurrentDoc.TransactionSetRebuildDoc();
      CurrentDoc.JavaScriptContext.RefreshDocument = true;
      try
      {
        CurrentDoc.TransactionStart("*"); // start undo scope
        return CurrentDoc.DocCatalog.PageDelete(pages, false);
      }
      finally
      {
        CurrentDoc.TransactionEnd();
      }
    }

    /// <summary>
    /// Accepts up to six arguments. aFields may be a single string or an array of strings. When it
    /// is null or missing, aFields stays null and that null is forwarded to SaveAs.
    /// </summary>
    private Boolean exportAsFDF_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (argc > 6)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }
      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "bAllFields", "bNoPassword", "aFields", "bFlags", "cPath", "bAnnotations");

      Boolean bNoPassword = true;
      List<String> aFields = null;
      String cPath = null;
      Boolean bAnnotations = false;

      if (options.ContainsKey("bAllFields"))
      {
        Boolean bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bAllFields"]);
      }

      if (options.ContainsKey("bNoPassword"))
      {
        bNoPassword = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bNoPassword"]);
      }

      IntPtr ptr2;
      // The null check makes an explicit null behave the same as an absent aFields.
      if (options.TryGetValue("aFields", out ptr2) && !JavaScriptEngine.JSVAL_IS_NULL(ptr2))
      {
        if (JavaScriptEngine.JSVAL_IS_STRING(ptr2))
        {
          aFields = new List<String>();
          IntPtr jstr = JavaScriptEngine.JS_ValueToString(cx, ptr2);
          aFields.Add(JavaScriptEngine.JS_GetStringBytes(jstr));
        }
        else if (JavaScriptEngine.JSVAL_IS_OBJECT(ptr2))
        {
          IntPtr jsObj = JavaScriptEngine.JSVAL_TO_OBJECT(ptr2);
          if (JavaScriptEngine.JS_IsArrayObject(cx, jsObj))
          {
            UInt32 length = 0;
            // A failed length lookup leaves aFields null, just as if no field list had been given.
            if (JavaScriptEngine.JS_GetArrayLength(cx, jsObj, ref length) && (length >= 0))
            {
              aFields = new List<String>();
              // Elements are fetched by index, and those that fail or are not strings are skipped.
              // For example, ["a", 5, "b"] yields ["a", "b"].
              for (Int32 i = 0; i < length; i++)
              {
                IntPtr itemVal = IntPtr.Zero;
                if (JavaScriptEngine.JS_GetElement(cx, jsObj, i, ref itemVal) &&
                  JavaScriptEngine.JSVAL_IS_STRING(itemVal))
                {
                  IntPtr jstr = JavaScriptEngine.JS_ValueToString(cx, itemVal);
                  aFields.Add(JavaScriptEngine.JS_GetStringBytes(jstr));
                }
              }
            }
          }
        }
      }

      if (options.ContainsKey("bFlags"))
      {
        Boolean bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bFlags"]);
      }

      Boolean bSelect = false;
      // Resolves cPath with a .fdf default extension and also returns the bSelect flag, which is
      // later passed to SaveAs. A false result ends the call with false.
      if (!JSObject.GetFileNameFromArgs(cx, JSDoc.Document, options, "cPath", "", ".fdf", true, out bSelect, out cPath))
      {
        return false;
      }

      if (options.ContainsKey("bAnnotations"))
      {
        bAnnotations = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bAnnotations"]);
      }

      // Form-fill permission is checked only after every argument has been parsed. bAnnotations
      // chooses between a markups export and a fields export.
      if (JSDoc.Document.DocSecurityFlags.CanFillFormFields)
      {
        Core.SaveAs(JSDoc.Document, (bAnnotations == true) ? SaveAsType.ExportMarkupsFDF : SaveAsType.ExportFieldsFDF,
          bSelect, cPath, bNoPassword, aFields, (List<Int32>)null, false, false, false, false);
      }
      else
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      return true;
    }

    /// <summary>
    /// Allowed when the document permits extraction or when Core.ProcessIsRegistered() is true.
    /// nEnd defaults to nStart, and a reversed range yields an empty list, which raises RangeError.
    /// </summary>
    private Boolean extractPages_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (!JSDoc.Document.DocSecurityFlags.CanExtract && !Core.ProcessIsRegistered())
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      if (argc > 3)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }

      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "nStart", "nEnd", "cPath");

      int nStart = 0;
      int nEnd = 0;
      String cPath = null;

      if (options.ContainsKey("nStart"))
      {
        nStart = JavaScriptEngine.JSVAL_TO_INT(options["nStart"]);
      }

      if (options.ContainsKey("nEnd"))
      {
        nEnd = JavaScriptEngine.JSVAL_TO_INT(options["nEnd"]);
      }
      else
      {
        nEnd = nStart;
      }

      List<Int32> aPages = new List<int>();
      for (int i = nStart; i <= nEnd; i++)
      {
        aPages.Add(i);
      }

      if (aPages.Count == 0)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
      }

      // An explicit, non-empty cPath needs script privileges and a .pdf extension. The extension
      // is compared in lower case, so "out.PDF" passes and "out.txt" is refused. An empty cPath
      // falls through to the unsaved-document branch.
      if (options.ContainsKey("cPath"))
      {
        IntPtr jstr = JavaScriptEngine.JS_ValueToString(cx, options["cPath"]);
        cPath = JavaScriptEngine.JS_GetStringBytes(jstr);
        if (!String.IsNullOrEmpty(cPath))
        {
          if (!JSDoc.Document.JavaScriptContext.HasPrivileges())
          {
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
          }

          if (System.IO.Path.GetExtension(cPath).ToLower() != ".pdf")
          {
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
          }
        }
      }

      if (String.IsNullOrEmpty(cPath))
      {
        // if no filePath is provided, will extract the page to an unsaved document
        cPath = Path.GetDirectoryName(Path.GetFullPath(JSDoc.Document.FileName)) + @"\" + Path.GetFileNameWithoutExtension(JSDoc.Document.FileName) + "_pages.pdf";

        // The name is built from the source file. For example, report.pdf gives report_pages.pdf
        // in the same folder. The second argument is true here and in the saved branch alike.
        Document dstDoc = Core.Documents.CreateNewDocument(cPath, true);

        // Document data is copied first, and then the pages are inserted at index 0 in list order,
        // all inside one transaction on the new document.
        dstDoc.TransactionStart("*");
        dstDoc.CopyDocDataForExtract(this.JSDoc.Document);
        dstDoc.DocCatalog.PageInsert(0, this.JSDoc.Document, aPages, false, false, false, false, false, -1);
        dstDoc.TransactionEnd();

        Control ctrl = Core.ParentControl;
        // Control.Invoke runs the activation synchronously on the thread that owns the parent
        // control, before FreeAllElements is called on the new document.
        ctrl.Invoke(new HandlerDocumentBool(Core.Documents.ActivateNewDocument), new object[] { dstDoc, true });
        dstDoc.FreeAllElements();

        // Links the new document's script context to this one and returns its JSDoc pointer, so
        // the script receives the new document as its result.
        JSDoc.Document.JavaScriptContext.PushAddedContext(dstDoc.JavaScriptContext);
        rval = dstDoc.JavaScriptContext.JSDoc.Pointer;
      }
      else
      {
        // A relative path is resolved against this document's folder, not the process working
        // directory.
        if (Win32Util.IsRelative(cPath))
        {
          cPath = Win32Util.GetFullPath(Path.GetDirectoryName(JSDoc.Document.FileName), cPath);
        }

        // With a target path, the document is built without a transaction, saved with
        // PreferenceKeg.DocumentSaveMode, and then closed, all through Invoke. The script receives
        // null.
        Document dstDoc = Core.Documents.CreateNewDocument(cPath, true);

        dstDoc.CopyDocDataForExtract(this.JSDoc.Document);
        dstDoc.DocCatalog.PageInsert(0, this.JSDoc.Document, aPages, false, false, false, false, false, -1);

        Control ctrl = Core.ParentControl;
        ctrl.Invoke(new HandlerSave(dstDoc.Save), new object[] { PreferenceKeg.DocumentSaveMode, -1 });
        ctrl.Invoke(new HandlerDocumentBool(Core.Documents.Close), new object[] { dstDoc, true });

        rval = JavaScriptEngine.JSVAL_NULL;
      }
      return true;
    }

    private Boolean flattenPages_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      // Requires both the edit permission and the CanSaveRemote flag.
      if (!JSDoc.Document.DocSecurityFlags.CanEdit || !JSDoc.Document.DocSecurityFlags.CanSaveRemote)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      if (argc > 3)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }

      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "nStart", "nEnd", "nNonPrint");

      Document CurrentDoc = this.JSDoc.Document;
      Int32 nStart = 0;
      // Defaults cover every page. Given only nStart, the range is that single page, and nEnd
      // overrides the end either way. For example, with 10 pages and no arguments the range is
      // 0..9, and nStart 8 with nEnd 12 fails the check below.
      Int32 nEnd = CurrentDoc.DocCatalog.Pages.Count - 1;

      if (options.ContainsKey("nStart"))
      {
        nStart = JavaScriptEngine.JSVAL_TO_INT(options["nStart"]);
        nEnd = nStart;
      }

      if (options.ContainsKey("nEnd"))
      {
        nEnd = JavaScriptEngine.JSVAL_TO_INT(options["nEnd"]);
      }


      List<Int32> aPages = new List<int>();
      for (int i = nStart; i <= nEnd; i++)
      {
        aPages.Add(i);
      }

      // This check runs before anything changes, so a bad range leaves the document untouched. It
      // covers negative starts, ends past the last page, and reversed ranges.
      if (aPages.Count == 0 || nStart < 0 || nEnd >= CurrentDoc.DocCatalog.Pages.Count)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
      }

      // The input manager's current annotation, and the active and focused annotation in every
      // context showing this document, are cleared before the pages are changed.
      Core.InputManager.CurrentInputAnnotation = null;
      List<DocumentContext> LDocsContexts = Core.GetDocumentContexts(CurrentDoc);

      //Start of the Action
      if (LDocsContexts != null)
      {
        foreach (DocumentContext dc in LDocsContexts)
        {
          dc.ActiveAnnotation = null;
          dc.ClearFocusedAnnotation();
        }
      }
      // One transaction wraps all the pages, so the whole range shares a single undo scope. The
      // single MeltMarkupOptions instance is reused for every page.
      CurrentDoc.TransactionStart("*");
      MeltMarkupOptions mmo = new MeltMarkupOptions(CurrentDoc.Documents, false, true);

      for (Int32 i = 0; i < aPages.Count; i++)
      {
        Int32 pageIndex = aPages[i];
        CurrentDoc.DocCatalog.Pages[pageIndex].MeltMarkups(mmo, true, -1, false, null);
      }

      CurrentDoc.TransactionEnd();
      // Here the rebuild flag is set after TransactionEnd, whereas deletePages sets it before
      // TransactionStart.
      CurrentDoc.TransactionSetRebuildDoc();
      CurrentDoc.JavaScriptContext.RefreshDocument = true;

      return true;
    }

    private Boolean importAnFDF_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      // The entry check passes if either commenting or form filling is allowed. The import itself
      // needs CanFillFormFields, so a comment-only document reaches NotAllowedError only after any
      // browse dialog.
      if (!JSDoc.Document.DocSecurityFlags.CanComment && !JSDoc.Document.DocSecurityFlags.CanFillFormFields)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      if (argc > 1)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }

      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "cPath");

      String cPath = null;
      Boolean bSelect = false;
      // The return value is ignored. A path that does not exist, including one left empty, forces
      // a browse dialog that starts with an empty path.
      JSObject.GetFileNameFromArgs(cx, JSDoc.Document, options, "cPath", "", ".fdf", false, out bSelect, out cPath);

      if (!File.Exists(cPath))
      {
        bSelect = true;
        cPath = "";
      }

      if (bSelect)
      {
        // Cancelling or failing the browse ends the call with false and no script error.
        if (!Core.BrowseAndImportFile(Properties.Resources.StrImportFDF, ref cPath, ".fdf"))
        {
          return false;
        }
      }

      if (JSDoc.Document.DocSecurityFlags.CanFillFormFields)
      {
        FDFDocument fdfDoc = null;
        fdfDoc = new FDFDocument(JSDoc.Document, cPath);
        fdfDoc.Import();
        JSDoc.Document.JavaScriptContext.RefreshDocument = true;
      }
      else
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      return true;
    }

    /// <summary>
    /// Needs script privileges, assemble permission and one to four arguments. nPage defaults to 0,
    /// and pages go in at index nPage + 1. For example, nPage 0 inserts them at index 1.
    /// </summary>
    private Boolean insertPages_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (!JSDoc.Document.JavaScriptContext.HasPrivileges())
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      if (!JSDoc.Document.DocSecurityFlags.CanAssembleDocument)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      if (argc < 1 || argc > 4)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }

      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "nPage", "cPath", "nStart", "nEnd");

      Int32 nPage = 0;
      IntPtr value;
      if (options.TryGetValue("nPage", out value))
      {
        nPage = JavaScriptEngine.JSVAL_TO_INT(value);
      }

      String cPath = null;
      Boolean bSelect = false;
      // Unlike exportAsFDF, null is passed here in place of an empty string. A false result ends
      // the call with false.
      if (!JSObject.GetFileNameFromArgs(cx, JSDoc.Document, options, "cPath", null, ".pdf", true, out bSelect, out cPath))
      {
        return false;
      }

      if (bSelect)
      {
        if (!Core.BrowseAndImportFile(Properties.Resources.StrInsertPages, ref cPath, ".pdf"))
        {
          return false;
        }
      }

      if (File.Exists(cPath))
      {
        // The source is opened in a separate Documents collection. The finally block closes it on
        // every path, including the RangeError return inside the try.
        Documents docsTemp = new Documents();
        try
        {
          Documents.DocumentOpenResultEnu res;
          Document docSource = docsTemp.Open(cPath, out res);
          // Only the none result counts as success. Any other open result, like a missing file,
          // falls through to GeneralError.
          if (res == Documents.DocumentOpenResultEnu.none)
          {
            Int32 nStart = 0;
            // Defaults mirror flattenPages but use the source document's page count. nStart alone
            // selects one page, and nEnd overrides the end. The range is not checked against the
            // source's page count here.
            Int32 nEnd = docSource.DocCatalog.Pages.Count - 1;

            if (options.TryGetValue("nStart", out value))
            {
              nStart = JavaScriptEngine.JSVAL_TO_INT(value);
              nEnd = nStart;
            }

            if (options.TryGetValue("nEnd", out value))
            {
              nEnd = JavaScriptEngine.JSVAL_TO_INT(value);
            }

            List<int> pages = new List<int>();
            for (Int32 i = nStart; i <= nEnd; i++)
            {
              pages.Add(i);
            }

            if (pages.Count == 0)
            {
              return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RangeError);
            }

            Document CurrentDoc = this.JSDoc.Document;
            CurrentDoc.TransactionStart("*");
            // Insertion and TransactionEnd happen before the rebuild flag is set. The temporary
            // source stays open until the finally block runs.
            CurrentDoc.DocCatalog.PageInsert(nPage + 1, docSource, pages, false, false, false, false, false, -1);

            CurrentDoc.TransactionEnd();
            CurrentDoc.TransactionSetRebuildDoc();
            CurrentDoc.JavaScriptContext.RefreshDocument = true;

            return true;
          }
        }
        finally
        {
          docsTemp.CloseAll(false, false);
        }
      }

      // Reached when the file does not exist or the source failed to open.
      return JSObject.ThrowError(cx, JSObject.JSErrorEnum.GeneralError);
    }

    /// <summary>
    /// Allowed when saving is permitted or when Core.ProcessIsRegistered() is true. Each text
    /// argument goes through string conversion. A null or empty recipient string leaves its list
    /// null, and other strings are split by NormalizeEmail.
    /// </summary>
    private Boolean mailDoc_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (!JSDoc.Document.DocSecurityFlags.CanSave && !Core.ProcessIsRegistered())
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      if (argc > 6)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }

      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg");

      IntPtr value;
      if (options.TryGetValue("bUI", out value))
      {
        Boolean b = JavaScriptEngine.JSVAL_TO_BOOLEAN(value);
      }

      String to = null;
      if (options.TryGetValue("cTo", out value))
      {
        to = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }
      String cc = null;
      if (options.TryGetValue("cCc", out value))
      {
        cc = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }
      String bcc = null;
      if (options.TryGetValue("cBcc", out value))
      {
        bcc = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }
      String subject = null;
      if (options.TryGetValue("cSubject", out value))
      {
        subject = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }
      String body = null;
      if (options.TryGetValue("cMsg", out value))
      {
        body = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }

      try
      {
        String tempFullPath;
        Document doc = JSDoc.Document;
        tempFullPath = PDFUtil.GetTempFile(doc.FullFileName);
        // The whole document is saved as a temporary copy in Publish mode, and that file is
        // attached. A failed save raises RaiseError.
        if (doc.SaveAsTempFile(tempFullPath, Document.SaveTypeEnum.Publish))
        {
          List<String> lTo = null;
          if ((to != null) && (to != String.Empty))
          {
            lTo = EmailAttachment.NormalizeEmail(to);
          }

          List<String> lCC = null;
          if ((cc != null) && (cc != String.Empty))
          {
            lCC = EmailAttachment.NormalizeEmail(cc);
          }

          List<String> lBcc = null;
          if ((bcc != null) && (bcc != String.Empty))
          {
            lBcc = EmailAttachment.NormalizeEmail(bcc);
          }
          EmailAttachment.Email(Core.ParentControl.Handle, lTo, lCC, lBcc, subject, body, tempFullPath);
          return true;
        }
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RaiseError);
      }
      catch (Exception e)
      {
        // An exception is reported through PDFUtil.Report.Err, and the call returns false without
        // raising a script error. This differs from mailForm_jsn.
        PDFUtil.Report.Err(e);
        return false;
      }
    }

    /// <summary>
    /// Takes the same arguments and recipient handling as mailDoc_jsn. It attaches an FDF export of
    /// the form data instead of a copy of the document.
    /// </summary>
    private Boolean mailForm_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (!JSDoc.Document.DocSecurityFlags.CanSave && !Core.ProcessIsRegistered())
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      if (argc > 6)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NumberOfArgsError);
      }

      Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg");

      IntPtr value;
      if (options.TryGetValue("bUI", out value))
      {
        Boolean b = JavaScriptEngine.JSVAL_TO_BOOLEAN(value);
      }

      String to = null;
      if (options.TryGetValue("cTo", out value))
      {
        to = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }
      String cc = null;
      if (options.TryGetValue("cCc", out value))
      {
        cc = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }
      String bcc = null;
      if (options.TryGetValue("cBcc", out value))
      {
        bcc = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }
      String subject = null;
      if (options.TryGetValue("cSubject", out value))
      {
        subject = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }
      String body = null;
      if (options.TryGetValue("cMsg", out value))
      {
        body = JavaScriptEngine.JS_GetStringBytes(JavaScriptEngine.JS_ValueToString(cx, value));
      }

      try
      {
        String tempFullPath;
        Document doc = JSDoc.Document;
        tempFullPath = PDFUtil.GetTempFile(doc.FullFileName);
        FDFDocument fdfDoc = new FDFDocument(doc);
        // A false export result, like a caught exception, falls through to RaiseError. In both
        // cases the script sees an error.
        if (fdfDoc.Export(tempFullPath, true, false, true, false, null, false))
        {
          List<String> lTo = null;
          if ((to != null) && (to != String.Empty))
          {
            lTo = EmailAttachment.NormalizeEmail(to);
          }

          List<String> lCC = null;
          if ((cc != null) && (cc != String.Empty))
          {
            lCC = EmailAttachment.NormalizeEmail(cc);
          }

          List<String> lBcc = null;
          if ((bcc != null) && (bcc != String.Empty))
          {
            lBcc = EmailAttachment.NormalizeEmail(bcc);
          }
          EmailAttachment.Email(Core.ParentControl.Handle, lTo, lCC, lBcc, subject, body, tempFullPath);
          return true;
        }
      }
      catch (Exception e)
      {
        PDFUtil.Report.Err(e);
      }

      return JSObject.ThrowError(cx, JSObject.JSErrorEnum.RaiseError);
    }

    /// <summary>
    /// Needs print permission. A single argument is first tried as a print-parameters object. If
    /// GetPrintParams returns null, the arguments are parsed as named or positional options
    /// instead.
    /// </summary>
    private Boolean print_jsn(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
    {
      if (!JSDoc.Document.DocSecurityFlags.CanPrint)
      {
        return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
      }

      JSPrintParams printParams = null;
      if (argc == 1)
      {
        printParams = JSDoc.GetPrintParams(argv[0]);
      }

      if (printParams == null)
      {
        Dictionary<String, IntPtr> options = JSDoc.ProcessOptionalParameters(cx, argc, argv, "bUI", "nStart", "nEnd",
          "bSilent", "bShrinkToFit", "bPrintAsImage", "bReverse", "bAnnotations", "printParams");

        // A printParams option takes precedence, and every other option is then ignored.
        if (options.ContainsKey("printParams"))
        {
          printParams = JSDoc.GetPrintParams(options["printParams"]);
        }
        else
        {
          // Defaults: the dialog is shown, nStart and nEnd are -1 (passed on as given), and
          // annotations are printed.
          Boolean bUI = true;
          Int32 nStart = -1;
          Int32 nEnd = -1;
          Boolean bSilent = false;
          Boolean bShrinkToFit = false;
          Boolean bPrintAsImage = false;
          Boolean bReverse = false;
          Boolean bAnnotations = true;

          if (options.ContainsKey("bUI"))
          {
            Boolean bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bUI"]);
            bUI = bValue;
          }
          // Printing without a dialog from an unprivileged script asks the user first. Any answer
          // other than Yes raises NotAllowedError. This check runs before the page and layout
          // options are read.
          if (!bUI && !JSDoc.Document.JavaScriptContext.HasPrivileges())
          {
            DialogQuestion dlg = new DialogQuestion();
            dlg.SetupQuestion(Properties.Resources.StrSecurityWarning, Properties.Resources.WarnStrDocTryingToPrint, DialogQuestion.DialogQuestionEnum.Yes_No);
            dlg.Image = Dialog.DialogBoxImageEnu.Warning;
            if (dlg.ShowDialog(Core.ParentControl) != System.Windows.Forms.DialogResult.Yes)
            {
              return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
            }
          }
          if (options.ContainsKey("nStart"))
          {
            Int32 nValue = JavaScriptEngine.JSVAL_TO_INT(options["nStart"]);
            nStart = nValue;
          }

          if (options.ContainsKey("nEnd"))
          {
            Int32 nValue = JavaScriptEngine.JSVAL_TO_INT(options["nEnd"]);
            nEnd = nValue;
          }

          if (options.ContainsKey("bSilent"))
          {
            Boolean bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bSilent"]);
            bSilent = bValue;
          }

          if (options.ContainsKey("bShrinkToFit"))
          {
            Boolean bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bShrinkToFit"]);
            bShrinkToFit = bValue;
          }

          if (options.ContainsKey("bPrintAsImage"))
          {
            Boolean bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bPrintAsImage"]);
            bPrintAsImage = bValue;
          }

          if (options.ContainsKey("bReverse"))
          {
            Boolean bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bReverse"]);
            bReverse = bValue;
          }

          if (options.ContainsKey("bAnnotations"))
          {
            Boolean bValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(options["bAnnotations"]);
            bAnnotations = bValue;
          }

          // The result of DoPrint is returned directly as the script call's result.
          Boolean result = Core.DoPrint(JSDoc.Document, bUI, nStart, nEnd, bSilent, bShrinkToFit, bPrintAsImage, bReverse, bAnnotations);
          return result;
        }
      }

      if (printParams != null)
      {
        // A silent interaction level in printParams triggers the same confirmation as bUI false.
        if (printParams.Interactive == JSPrintParams.InteractionLevelEnum.silent && !JSDoc.Document.JavaScriptContext.HasPrivileges())
        {
          DialogQuestion dlg = new DialogQuestion();
          dlg.SetupQuestion(Properties.Resources.StrSecurityWarning, Properties.Resources.WarnStrDocTryingToPrint, DialogQuestion.DialogQuestionEnum.Yes_No);
          dlg.Image = Dialog.DialogBoxImageEnu.Warning;
          if (dlg.ShowDialog(Core.ParentControl) != System.Windows.Forms.DialogResult.Yes)
          {
            return JSObject.ThrowError(cx, JSObject.JSErrorEnum.NotAllowedError);
          }
        }
        return Core.DoPrint(JSDoc.Document, printParams);
      }

      // Reached only when a printParams option was given but GetPrintParams returned null. Nothing
      // is printed, and the call returns true.
      return true;
    }

    #endregion //--methods

  }
}
