// The fields of the partial attributes in NullableAttribute.cs, which their constructors store
// into.
namespace System.Runtime.CompilerServices {
    sealed partial class NullableAttribute {
        public readonly byte[] NullableFlags;
    }

    sealed partial class NullableContextAttribute {
        public readonly byte Flag;
    }
}
