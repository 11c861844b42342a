namespace Microsoft.CodeAnalysis {
#if EMBED_LIBTOOLCHEST
    public
#else
    internal
#endif
    sealed class EmbeddedAttribute : global::System.Attribute
    {
    }
}
