using System;
using Autodesk.Revit.DB;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Assets;
using Mirilix.Core.NORTEVEX.Document;
using Mirilix.Core.NORTEVEX.Features;
using Mirilix.Core.NORTEVEX.View;
using Mirilix.Core.NORTEVEX.View.ViewFeatures;
using Mirilix.Core.Graphics;
using RevitColor3D = Autodesk.Revit.DB.Color;
using Color3D = Mirilix.Core.Graphics.Color;
using Mirilix.Core.NORTEVEX.Model;
using Mirilix.Core.NORTEVEX.Features.Data;
using Mirilix.Core.NORTEVEX.Assets.Images;
using Mirilix.Core.Utilities;
using Mirilix.Core.NORTEVEX.Features.Parts;
using Mirilix.WelvoDor.U3D;


namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Specifies the lighting to use when converting a Revit document to a U3D document.
    /// </summary>
    public enum Lighting3DEnum : byte
    {
        /// <summary>
        /// The values are explicit and stored as a byte, so existing members must keep their
        /// numbers when others are added.
        /// </summary>
        Artwork = 0,
        None = 1,
        White = 2,
        Day = 3,
        Night = 4,
        Hard = 5,
        Primary = 6,
        Blue = 7,
        Red = 8,
        Cube = 9,
        CAD = 10,
        /// <summary>
        /// Twelve schemes are numbered 0 to 11, which fits easily within the byte range.
        /// </summary>
        Headlamp = 11
    }
    /// <summary>
    /// Specifies what render mode to used when converting a Revit document to a U3D document
    /// </summary>
    public enum RenderModeEnum : byte
    {
        /// <summary>
        /// Only None has an explicit value; every later member takes the previous value plus one,
        /// so inserting a member shifts the numbers of all that follow it.
        /// </summary>
        None = 0,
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
        /// Counting from None = 0, this is the last member, at 15.
        /// </summary>
        ShadedIllustration
    }

    /// <summary>
    /// Specifies the views to add to the converted document.
    /// </summary>
    /// <remarks>
    /// Values may be combined using the <c>or</c> operator.
    /// <para />
    /// L - Left<br />
    /// T - Top<br />
    /// F - Front<br />
    /// R - Right<br />
    /// B - Back<br />
    /// B - Bottom<br />
    /// I - Iso
    /// </remarks>
    /// <seealso cref="T:Mirilix.WelvoDor.RevitToU3DConverterOptions"/>
    [Flags]
    public enum View3DAddType : uint
    {
        /// <summary>
        /// Do not create any additional views.
        /// </summary>
        None = 0,

        /// <summary>
        /// Create a Left orthograhpic view
        /// </summary>
        Left_Orthoginal = 1,

        /// <summary>
        /// Create a Left perspective view
        /// </summary>
        Left_Perspective = 2,

        /// <summary>
        /// Create a Top orthograhpic view
        /// </summary>
        Top_Orthoginal = 4,

        /// <summary>
        /// Create a Top perspective view
        /// </summary>
        Top_Perspective = 8,

        /// <summary>
        /// Create a Front orthograhpic view
        /// </summary>
        Front_Orthoginal = 16,

        /// <summary>
        /// Create a Front perspective view
        /// </summary>
        Front_Perspective = 32,

        /// <summary>
        /// Create a Iso orthograhpic view
        /// </summary>
        Iso_Orthoginal = 64,

        /// <summary>
        /// Create a Iso perspective view
        /// </summary>
        Iso_Perspective = 128,

        /// <summary>
        /// Create a Right orthograhpic view
        /// </summary>
        Right_Orthoginal = 256,

        /// <summary>
        /// Create a Right perspective view
        /// </summary>
        Right_Perspective = 512,

        /// <summary>
        /// Create a Back orthograhpic view
        /// </summary>
        Back_Orthoginal = 1024,

        /// <summary>
        /// Create a Back perspective view
        /// </summary>
        Back_Perspective = 2048,

        /// <summary>
        /// Create a Bottom orthograhpic view
        /// </summary>
        Bottom_Orthoginal = 4096,

        /// <summary>
        /// Create a Bottom perspective view
        /// </summary>
        Bottom_Perspective = 8192,

        /// <summary>
        /// If the document already contains any 3D views, those views will be removed before
        /// any new 3D views of the types specified in this enumeration will be added.
        /// </summary>
        Replace_Views = 268435456,

        /// <summary>
        /// 'L' - Left orthograhpic view, 'T' - Top orthograhpic view, 'F' - Front orthograhpic view, 'I' - Iso orthograhpic view
        /// </summary>
        LTFI_Orthoginal = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Orthoginal,

        /// <summary>
        /// 'L' - Left perspective view, 'T' - Top perspective view, 'F' - Front perspective view, 'I' - Iso perspective view
        /// </summary>
        LTFI_Perspective = Left_Perspective | Top_Perspective | Front_Perspective | Iso_Perspective,

        /// <summary>
        /// Left, top and front views are orthographic while the iso view is perspective; with
        /// Iso_Perspective set to 128 the combined value is 1 | 4 | 16 | 128 = 149.
        /// </summary>
        LTF_Orthoginal_I_Perspective = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Perspective,

        /// <summary>
        /// Left, top and front views are perspective while the iso view is orthographic; the
        /// combined value is 2 | 8 | 32 | 64 = 106.
        /// </summary>
        LTF_Perspective_I_Orthoginal = Left_Perspective | Top_Perspective | Front_Perspective | Iso_Orthoginal,

        /// <summary>
        /// 'L' - Left orthograhpic view, 'T' - Top orthograhpic view, 'F' - Front orthograhpic view, 'R' - Right orthograhpic view, 'B' - Back orthograhpic view, 'B' - Bottom orthograhpic view.
        /// </summary>
        LTFRBB_Orthoginal = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Right_Orthoginal | Back_Orthoginal | Bottom_Orthoginal
    }
}


namespace Mirilix.WelvoDor.U3D
{

    /// <summary>
    /// Chooses whether each model object is exported whole or split into one part per material.
    /// </summary>
    public enum ObjectCreationStrategy
    {
        /// <summary>
        /// Keeps the object as a single part.
        /// </summary>
        CompleteObject,
        /// <summary>
        /// Splits the object into separate parts, one for each of its materials.
        /// </summary>
        SplitObjectOnMaterial
    }

}
