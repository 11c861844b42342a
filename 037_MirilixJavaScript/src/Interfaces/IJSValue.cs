using System;

namespace Mirilix.JavaScript.Interfaces
{
    /// <summary>One engine value (jsval). Ptr is the address of a native slot that holds it.</summary>
    public interface IJSValue
    {
        IntPtr Ptr { get; }
        IntPtr AsBits { get; }

        bool IsObject { get; }
        bool IsNumber { get; }
        bool IsDouble { get; }
        bool IsInt32 { get; }
        bool IsNull { get; }
        bool IsVoid { get; }
        bool IsBoolean { get; }
        bool IsString { get; }

        bool ToBoolean { get; }
        double ToDouble { get; }
        int ToInt32 { get; }
        IntPtr ToObject { get; }
        IntPtr ToJSString { get; }

        string ToString(IntPtr cx);
    }
}
