namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Represents the different ways indices can be represented.
    /// Note that the values do NOT line up with the U3D spec.
    /// This is because C# defaults to 0 for when it calls default on a type or when
    /// it creates an array. This lines it up properly to the values it had before and also
    /// changes it so that the C# default value is properly intialized if you call "default".
    /// </summary>
    internal enum IndexTypeEnum : byte
    {
        /// <summary>
        /// None is zero so that default, or a newly allocated array, yields None. These values are
        /// shifted from the format's numbering and must be converted when read or written.
        /// </summary>
        None = 0,
        New = 1,
        Local = 2,
        /// <summary>
        /// Global is 3 here; code mapping to stored values has to subtract or translate, not cast
        /// directly.
        /// </summary>
        Global = 3
    };
}
