// AppDomainHelper's callers (PDFPrintSetup.AdvancedProperties, PDFPrintDocument's StartDoc) call a static method of
// a type by name with its arguments and read the return value; this does that by reflection (the default binder
// picks the overload that fits the arguments).
using System;
using System.Reflection;

namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
    internal static class AppDomainHelper
    {
        internal static object Invoke(Type pType, string pMethodName, params object[] pArgs)
        {
            return pType.InvokeMember(pMethodName,
                BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                null, null, pArgs);
        }
    }
}
