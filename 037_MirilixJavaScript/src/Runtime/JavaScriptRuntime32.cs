// This is the 32-bit layout of the engine's jsval (nunboxing: the type tag is the high 32 bits, the
// payload the low 32 bits; a double is stored as its own bits).
using System;
using System.Runtime.InteropServices;
using Mirilix.JavaScript.Interfaces;

namespace Mirilix.JavaScript
{
    public static class JavaScriptRuntime32
    {
        public const int JSVAL_TAG_SHIFT = 32;
        public const ulong JSVAL_PAYLOAD_MASK = 0x00000000FFFFFFFFUL;

        public enum JSValueTag : uint
        {
            JSVAL_TAG_CLEAR = 0xFFFFFF80,
            JSVAL_TAG_INT32 = 0xFFFFFF81,
            JSVAL_TAG_UNDEFINED = 0xFFFFFF82,
            JSVAL_TAG_STRING = 0xFFFFFF85,
            JSVAL_TAG_BOOLEAN = 0xFFFFFF83,
            JSVAL_TAG_MAGIC = 0xFFFFFF84,
            JSVAL_TAG_NULL = 0xFFFFFF86,
            JSVAL_TAG_OBJECT = 0xFFFFFF87
        }

        private static ulong Shifted(JSValueTag tag)
        {
            return (ulong)tag << JSVAL_TAG_SHIFT;
        }

        public static JSValue BUILD_JSVAL(JSValueTag tag, ulong payload)
        {
            return new JSValue(Shifted(tag) | (payload & JSVAL_PAYLOAD_MASK));
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct JSValue : IJSValue
        {
            public ulong asBits;

            public JSValue(ulong bits)
            {
                asBits = bits;
            }

            private JSValueTag Tag { get { return (JSValueTag)(asBits >> JSVAL_TAG_SHIFT); } }

            /// <summary>A new native slot holding this value; the caller keeps it.</summary>
            public IntPtr Ptr { get { return JavaScriptRuntime.NewSlot(asBits); } }
            /// <summary>A 4-byte IntPtr cannot hold the 8-byte value; it carries the payload word.</summary>
            public IntPtr AsBits { get { return new IntPtr(unchecked((int)(uint)asBits)); } }

            public bool IsDouble { get { return (uint)Tag <= (uint)JSValueTag.JSVAL_TAG_CLEAR; } }
            public bool IsInt32 { get { return Tag == JSValueTag.JSVAL_TAG_INT32; } }
            public bool IsNumber { get { return (uint)Tag < (uint)JSValueTag.JSVAL_TAG_UNDEFINED; } }
            public bool IsVoid { get { return asBits == Shifted(JSValueTag.JSVAL_TAG_UNDEFINED); } }
            public bool IsNull { get { return asBits == Shifted(JSValueTag.JSVAL_TAG_NULL); } }
            public bool IsBoolean { get { return Tag == JSValueTag.JSVAL_TAG_BOOLEAN; } }
            public bool IsString { get { return Tag == JSValueTag.JSVAL_TAG_STRING; } }
            public bool IsObject { get { return Tag == JSValueTag.JSVAL_TAG_OBJECT; } }

            public bool ToBoolean { get { return (asBits & JSVAL_PAYLOAD_MASK) != 0; } }
            public int ToInt32 { get { return unchecked((int)(uint)asBits); } }
            public double ToDouble { get { return BitConverter.Int64BitsToDouble((long)asBits); } }
            public IntPtr ToObject { get { return new IntPtr(unchecked((int)(uint)asBits)); } }
            public IntPtr ToJSString { get { return new IntPtr(unchecked((int)(uint)asBits)); } }

            public string ToString(IntPtr cx)
            {
                return JavaScriptRuntime.ValueToManagedString(cx, this);
            }
        }

        public static class ConvertTo
        {
            /// <summary>Writes the value into vp when vp is a slot, and returns it.</summary>
            private static IJSValue Store(IntPtr vp, JSValue value)
            {
                if (vp != IntPtr.Zero)
                {
                    Marshal.WriteInt64(vp, (long)value.asBits);
                }
                return value;
            }

            public static IJSValue BooleanToJSVal(bool b) { return BooleanToJSVal(IntPtr.Zero, b); }
            public static IJSValue BooleanToJSVal(IntPtr vp, bool b)
            {
                return Store(vp, BUILD_JSVAL(JSValueTag.JSVAL_TAG_BOOLEAN, b ? 1UL : 0UL));
            }

            public static IJSValue Int32ToJSVal(int i) { return Int32ToJSVal(IntPtr.Zero, i); }
            public static IJSValue Int32ToJSVal(IntPtr vp, int i)
            {
                return Store(vp, BUILD_JSVAL(JSValueTag.JSVAL_TAG_INT32, (uint)i));
            }

            /// <summary>Every NaN is stored as the engine's one canonical NaN.</summary>
            public static IJSValue DoubleToJSVal(double d) { return DoubleToJSVal(IntPtr.Zero, d); }
            public static IJSValue DoubleToJSVal(IntPtr vp, double d)
            {
                ulong bits = double.IsNaN(d) ? 0x7FF8000000000000UL : (ulong)BitConverter.DoubleToInt64Bits(d);
                return Store(vp, new JSValue(bits));
            }

            public static IJSValue StringToJSVal(IntPtr str) { return StringToJSVal(IntPtr.Zero, str); }
            public static IJSValue StringToJSVal(IntPtr vp, IntPtr str)
            {
                return Store(vp, BUILD_JSVAL(JSValueTag.JSVAL_TAG_STRING, (uint)str.ToInt32()));
            }

            public static IJSValue ObjectToJSVal(IntPtr obj) { return ObjectToJSVal(IntPtr.Zero, obj); }
            public static IJSValue ObjectToJSVal(IntPtr vp, IntPtr obj)
            {
                return Store(vp, BUILD_JSVAL(JSValueTag.JSVAL_TAG_OBJECT, (uint)obj.ToInt32()));
            }

            public static IJSValue NullToJSVal(IntPtr vp)
            {
                return Store(vp, BUILD_JSVAL(JSValueTag.JSVAL_TAG_NULL, 0));
            }

            public static IJSValue UndefinedToJSVal(IntPtr vp)
            {
                return Store(vp, BUILD_JSVAL(JSValueTag.JSVAL_TAG_UNDEFINED, 0));
            }

            /// <summary>Reads the value held at the slot jsVal.</summary>
            public static IJSValue CopyJSValue(IntPtr jsVal)
            {
                return new JSValue((ulong)Marshal.ReadInt64(jsVal));
            }
        }
    }
}
