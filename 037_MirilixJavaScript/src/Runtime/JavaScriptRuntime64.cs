// This is the 64-bit layout of the engine's jsval (punboxing: the type tag sits in the top 17 bits,
// shifted by 47; a double is stored as its own bits).
using System;
using System.Runtime.InteropServices;
using Mirilix.JavaScript.Interfaces;

namespace Mirilix.JavaScript
{
    public static class JavaScriptRuntime64
    {
        public const int JSVAL_TAG_SHIFT = 47;
        public const ulong JSVAL_PAYLOAD_MASK = 0x00007FFFFFFFFFFFUL;

        public enum JSValueTag : uint
        {
            JSVAL_TAG_MAX_DOUBLE = 0x1FFF0,
            JSVAL_TAG_INT32 = 0x1FFF1,
            JSVAL_TAG_UNDEFINED = 0x1FFF2,
            JSVAL_TAG_STRING = 0x1FFF5,
            JSVAL_TAG_BOOLEAN = 0x1FFF3,
            JSVAL_TAG_MAGIC = 0x1FFF4,
            JSVAL_TAG_NULL = 0x1FFF6,
            JSVAL_TAG_OBJECT = 0x1FFF7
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
            public IntPtr AsBits { get { return new IntPtr((long)asBits); } }

            public bool IsDouble { get { return asBits <= Shifted(JSValueTag.JSVAL_TAG_MAX_DOUBLE); } }
            public bool IsInt32 { get { return Tag == JSValueTag.JSVAL_TAG_INT32; } }
            public bool IsNumber { get { return asBits < Shifted(JSValueTag.JSVAL_TAG_UNDEFINED); } }
            public bool IsVoid { get { return asBits == Shifted(JSValueTag.JSVAL_TAG_UNDEFINED); } }
            public bool IsNull { get { return asBits == Shifted(JSValueTag.JSVAL_TAG_NULL); } }
            public bool IsBoolean { get { return Tag == JSValueTag.JSVAL_TAG_BOOLEAN; } }
            public bool IsString { get { return Tag == JSValueTag.JSVAL_TAG_STRING; } }
            public bool IsObject { get { return asBits >= Shifted(JSValueTag.JSVAL_TAG_OBJECT); } }

            public bool ToBoolean { get { return (asBits & JSVAL_PAYLOAD_MASK) != 0; } }
            public int ToInt32 { get { return unchecked((int)(uint)asBits); } }
            public double ToDouble { get { return BitConverter.Int64BitsToDouble((long)asBits); } }
            public IntPtr ToObject { get { return new IntPtr((long)(asBits & JSVAL_PAYLOAD_MASK)); } }
            public IntPtr ToJSString { get { return new IntPtr((long)(asBits & JSVAL_PAYLOAD_MASK)); } }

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
                return Store(vp, BUILD_JSVAL(JSValueTag.JSVAL_TAG_STRING, (ulong)str.ToInt64()));
            }

            public static IJSValue ObjectToJSVal(IntPtr obj) { return ObjectToJSVal(IntPtr.Zero, obj); }
            public static IJSValue ObjectToJSVal(IntPtr vp, IntPtr obj)
            {
                return Store(vp, BUILD_JSVAL(JSValueTag.JSVAL_TAG_OBJECT, (ulong)obj.ToInt64()));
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
