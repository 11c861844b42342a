using System;

namespace DradeZa.PDFGraphics3D
{
    /// <summary>
    /// Flags that can be combined; each view has one bit for orthogonal and one for perspective.
    /// </summary>
    [Flags]
    public enum View3DAddType : uint
    {
        None                  = 0,
        /// <summary>
        /// Each direction uses a pair of adjacent bits: orthogonal is the lower bit, perspective
        /// the upper.
        /// </summary>
        Left_Orthoginal       = 0x00000001,
        Left_Perspective      = 0x00000002,
        Top_Orthoginal        = 0x00000004,
        Top_Perspective       = 0x00000008,
        Front_Orthoginal      = 0x00000010,
        Front_Perspective     = 0x00000020,
        Iso_Orthoginal        = 0x00000040,
        Iso_Perspective       = 0x00000080,
        Right_Orthoginal      = 0x00000100,
        Right_Perspective     = 0x00000200,
        Back_Orthoginal       = 0x00000400,
        Back_Perspective      = 0x00000800,
        Bottom_Orthoginal     = 0x00001000,
        Bottom_Perspective    = 0x00002000,
        Displaying            = 0x00004000,
        /// <summary>
        /// Single views and sets chosen in the CAD add-ins' 3D settings.
        /// </summary>
        Iso                   = 0x00008000,
        Front                 = 0x00010000,
        Back                  = 0x00020000,
        Right                 = 0x00040000,
        Left                  = 0x00080000,
        All                   = 0x00100000,
        StandardAxisViewsWithBothPerspAndParall = 0x00200000,
        Top                   = 0x00400000,
        Side                  = 0x00800000,
        ANIMATIONVIEW         = 0x01000000,
        CameraView            = 0x02000000,
        
        //When enabled, indicates the Top, Left, Front Iso will replace the views already in the PDF, otherwise the
        //above views types will be added to the docuemnt or verified to exist.
        Replace_Views =       0x10000000,

        //Indicates the default top left front iso in orthoginal mode.  This corresponds to the ordering inside a U3D document.
        LTFI_Orthoginal = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Orthoginal,
        /// <summary>
        /// Same four views in perspective: 0x2 | 0x8 | 0x20 | 0x80 = 0xAA.
        /// </summary>
        LTFI_Perspective = Left_Perspective | Top_Perspective | Front_Perspective | Iso_Perspective,

        //Indicates the default top left front iso in orthoginal mode and Iso perspective
        LTF_Orthoginal_I_Perspective = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Perspective,

        /// <summary>
        /// Left, top and front in perspective with iso orthogonal.
        /// </summary>
        LTF_Perspective_I_Orthoginal = Left_Perspective | Top_Perspective | Front_Perspective | Iso_Orthoginal,

        /// <summary>Left Top Front Right Bottom Back</summary>
        LTFRBB_Orthoginal = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Right_Orthoginal | Bottom_Orthoginal | Back_Orthoginal
    }
}
