/*
 * Byte-sized index kinds numbered implicitly: None 0, New 1, Local 2, Global 3.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    enum IndexTypeEnum : byte
    {
        None = 0,
        New,
        Local,
        Global
    };
}
