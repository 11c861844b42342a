/*
 * Defines a callback signature that takes a JavaScript context and a native pointer, returning
 * nothing.
 */
using System;

namespace DradeZa
{
    public delegate void HandlerJavaScriptInit(JavaScript.JavaScriptContext pContext, IntPtr pGlobal);
}
