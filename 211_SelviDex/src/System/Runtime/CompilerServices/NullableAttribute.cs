namespace System.Runtime.CompilerServices {
    [global::System.AttributeUsage(
        global::System.AttributeTargets.Class |
        global::System.AttributeTargets.Property | 
        global::System.AttributeTargets.Field | 
        global::System.AttributeTargets.Event | 
        global::System.AttributeTargets.Parameter |
        global::System.AttributeTargets.ReturnValue |
        global::System.AttributeTargets.GenericParameter,
        AllowMultiple = false, 
        Inherited = false)]
#if EMBED_LIBTOOLCHEST
    public
#else
    internal
#endif
    sealed partial class NullableAttribute : global::System.Attribute {
        public NullableAttribute(byte s) { NullableFlags = new byte[] { s }; }
        public NullableAttribute(byte[] s) { NullableFlags = s; }
    }
    
    [global::System.AttributeUsage(
        global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct
        | global::System.AttributeTargets.Method | global::System.AttributeTargets.Interface
        | global::System.AttributeTargets.Delegate,
        AllowMultiple = false, 
        Inherited = false)]
#if EMBED_LIBTOOLCHEST
    public
#else
    internal
#endif
    sealed partial class NullableContextAttribute : global::System.Attribute {
        public NullableContextAttribute(byte s) { Flag = s; }
    }
}
