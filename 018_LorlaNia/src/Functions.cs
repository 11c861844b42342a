/*
 * Creates native JS runtimes and contexts through Module1 and hands them back as IntPtr handles. A
 * context is built from a runtime handle that the first method returned, and a null native result
 * comes back as IntPtr.Zero rather than as an exception.
 */
using System;

namespace LorlaNia
{
  public class Functions
  {
    #region Constructors/Destructors

    public Functions()
    {

    }

    #endregion

    #region Public Methods

    public static unsafe IntPtr Managed_JS_NewRuntime()
    {
      JSRuntime* ptr;
      // The first argument works out to 8 * 1024 * 1024 = 8,388,608, and helper threads are turned
      // off.
      ptr = Module1.JS_NewRuntime(8U * 1024U * 1024U, JSUseHelperThreads.JS_NO_HELPER_THREADS);
      return ptr == null ? IntPtr.Zero : new IntPtr(ptr);
    }

    public static unsafe IntPtr Managed_JS_NewContext(IntPtr ipJSRuntime)
    {

      // A zero handle is rejected here, before it is cast to a pointer and dereferenced.
      if(ipJSRuntime == System.IntPtr.Zero)
      {
        throw new ArgumentNullException("jsRuntime");
      }

      JSContext* ptr;
      ptr = Module1.JS_NewContext(((JSRuntime*)(ipJSRuntime.ToPointer())), 8192U);
      return ptr == null ? IntPtr.Zero : new IntPtr(ptr);
    }

    #endregion

    #region Helpers


    private string GroomJavaScript(string code)
    {
      // Each double quote gets a backslash in front of it, and so does each newline; for example,
      // say "hi" becomes say \"hi\".
      return code.Replace("\"", "\\\"").Replace("\n", "\\\n");
    }

    #endregion
  }
}
