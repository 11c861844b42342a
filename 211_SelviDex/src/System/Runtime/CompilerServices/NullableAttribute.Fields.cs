// Written for the build: the other half of the partial attributes in NullableAttribute.cs, whose
// constructors store into these fields, which stand nowhere else.
namespace System.Runtime.CompilerServices {
    sealed partial class NullableAttribute {
        public readonly byte[] NullableFlags;
    }

    sealed partial class NullableContextAttribute {
        public readonly byte Flag;
    }
}
