using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// enum for the Revit visual style
    /// </summary>
    public enum RenderModeEnum : byte
    {
        /// <summary>
        /// Values are implicit and byte-backed, so each member's number is its position. None is 0
        /// and is the default of an uninitialised field. Inserting or reordering members shifts
        /// every later value and changes the meaning of any stored or passed number.
        /// </summary>
        None,

        Solid,

        SolidWireframe,

        Transparent,

        TransparentWireframe,

        BoundingBox,

        TransparentBoundingBox,

        TransparentBoundingBoxOutline,

        Wireframe,

        ShadedWireframe,

        HiddenWireframe,

        Vertices,

        ShadedVertices,

        Illustration,

        SolidOutline,

        /// <summary>
        /// ShadedIllustration is 15, the last value. New members appended after it keep existing
        /// numbers stable.
        /// </summary>
        ShadedIllustration
    }

    /// <summary>
    /// enum for the Revit context lighting
    /// </summary>
    public enum Lighting3DEnum : byte
    {
        /// <summary>
        /// Artwork is 0, so a default or unset lighting value means Artwork, not None. None is 1
        /// here, unlike in RenderModeEnum.
        /// </summary>
        Artwork,
        None,
        White,
        Day,
        Night,
        Hard,
        Primary,
        Blue,
        Red,
        Cube,
        CAD,
        /// <summary>
        /// Headlamp is 11. Members are numbered by position, so add new ones only after it to keep
        /// existing values unchanged.
        /// </summary>
        Headlamp
    }

    /// <summary>
    /// Enum for 3D view type
    /// </summary>
    [Flags]
    public enum View3DAddType : uint
    {
        /// <summary>
        /// Dont add any view
        /// </summary>
        None = 0,
        /// <summary>
        /// Left Orthoginal
        /// </summary>
        Left_Orthoginal = 1,
        /// <summary>
        /// Left Perspective
        /// </summary>
        Left_Perspective = 2,
        /// <summary>
        /// Top Orthoginal
        /// </summary>
        Top_Orthoginal = 4,
        /// <summary>
        /// TOP Perspective
        /// </summary>
        Top_Perspective = 8,
        /// <summary>
        /// Front Orthoginal
        /// </summary>
        Front_Orthoginal = 16,
        /// <summary>
        /// Front Perspective
        /// </summary>
        Front_Perspective = 32,
        /// <summary>
        /// Isometric Orthoginal
        /// </summary>
        Iso_Orthoginal = 64,
        /// <summary>
        /// Isometric Perspective
        /// </summary>
        Iso_Perspective = 128,
        /// <summary>
        /// Right Orthoginal
        /// </summary>
        Right_Orthoginal = 256,
        /// <summary>
        /// Right Perspective
        /// </summary>
        Right_Perspective = 512,
        /// <summary>
        /// Back Orthoginal
        /// </summary>
        Back_Orthoginal = 1024,
        /// <summary>
        /// Back Perspective
        /// </summary>
        Back_Perspective = 2048,
        /// <summary>
        /// Bottom Orthoginal
        /// </summary>
        Bottom_Orthoginal = 4096,
        /// <summary>
        /// Bottom Perspective
        /// </summary>
        Bottom_Perspective = 8192,
        /// <summary>
        /// Replace all current views in 3D pdf
        /// </summary>
        Replace_Views = 268435456,
        /// <summary>
        /// Left/Top/Front/Isometric Orthoginal
        /// </summary>
        LTFI_Orthoginal = 85,
        /// <summary>
        /// Left/Top/Front/Isometric Perspective
        /// </summary>
        LTFI_Perspective = 170,
        /// <summary>
        /// Left/Top/Front Orthoginal + Isometric Perspective
        /// </summary>
        LTF_Orthoginal_I_Perspective = 149,
        /// <summary>
        /// Left/Top/Front Perspective + Isometric Orthoginal
        /// </summary>
        LTF_Perspective_I_Orthoginal = 106,
        /// <summary>
        /// Left/Top/Front/Right/Back/Bottom Orthoginal
        /// </summary>
        LTFRBB_Orthoginal = 5397,
    }
}
