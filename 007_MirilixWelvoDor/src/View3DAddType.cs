/*
 * Bit flags for choosing which standard views to add. Each single view takes one bit,
 * Replace_Views takes bit 28, and the combined members are sums of single bits.
 */
using System;

namespace Mirilix.WelvoDor
{
    [Flags]
    public enum View3DAddType : uint
    {
        None = 0u,
        Left_Orthoginal = 1u,
        Left_Perspective = 2u,
        Top_Orthoginal = 4u,
        Top_Perspective = 8u,
        Front_Orthoginal = 16u,
        Front_Perspective = 32u,
        Iso_Orthoginal = 64u,
        Iso_Perspective = 128u,
        Right_Orthoginal = 256u,
        Right_Perspective = 512u,
        Back_Orthoginal = 1024u,
        Back_Perspective = 2048u,
        Bottom_Orthoginal = 4096u,
        Bottom_Perspective = 8192u,
        Replace_Views = 268435456u,
        /// <summary>
        /// 85 = 1 + 4 + 16 + 64, the Left, Top, Front and Iso _Orthoginal bits; 170 is the matching
        /// _Perspective set.
        /// </summary>
        LTFI_Orthoginal = 85u,
        LTFI_Perspective = 170u,
        LTF_Orthoginal_I_Perspective = 149u,
        LTF_Perspective_I_Orthoginal = 106u,
        /// <summary>
        /// 5397 = 1 + 4 + 16 + 256 + 1024 + 4096, the six side-view _Orthoginal bits.
        /// </summary>
        LTFRBB_Orthoginal = 5397u,
    }
}
