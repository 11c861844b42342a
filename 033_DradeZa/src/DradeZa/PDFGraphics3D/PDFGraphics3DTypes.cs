using System;

namespace DradeZa.PDFGraphics3D
{
  /// <summary>
  /// A control with a size
  /// </summary>
  internal interface IBBControl
  {
    /// <summary>
    /// Width and Height are read-only here; a control's size can only be read through this
    /// interface.
    /// </summary>
    int Width { get; }
    int Height { get; }
  }

  /// <summary>
  /// Which faces of a model are visible
  /// </summary>
  public enum ModelVisible : uint
  {
    /// <summary>
    /// Not visible
    /// </summary>
    NotVisible = 0u,

    /// <summary>
    /// Front
    /// </summary>
    Front = 1u,

    /// <summary>
    /// Back
    /// </summary>
    Back = 2u,

    /// <summary>
    /// Front and back
    /// </summary>
    FrontAndBack = 3u
  }

  /// <summary>
  /// 3D views to add
  /// </summary>
  [Flags]
  public enum View3DAddType : uint
  {
    /// <summary>
    /// None
    /// </summary>
    None = 0u,

    /// <summary>
    /// Left, orthogonal
    /// </summary>
    Left_Orthoginal = 1u << 0,

    /// <summary>
    /// Left, perspective
    /// </summary>
    Left_Perspective = 1u << 1,

    /// <summary>
    /// Top, orthogonal
    /// </summary>
    Top_Orthoginal = 1u << 2,

    /// <summary>
    /// Top, perspective
    /// </summary>
    Top_Perspective = 1u << 3,

    /// <summary>
    /// Front, orthogonal
    /// </summary>
    Front_Orthoginal = 1u << 4,

    /// <summary>
    /// Front, perspective
    /// </summary>
    Front_Perspective = 1u << 5,

    /// <summary>
    /// Isometric, orthogonal
    /// </summary>
    Iso_Orthoginal = 1u << 6,

    /// <summary>
    /// Isometric, perspective
    /// </summary>
    Iso_Perspective = 1u << 7,

    /// <summary>
    /// Right, orthogonal
    /// </summary>
    Right_Orthoginal = 1u << 8,

    /// <summary>
    /// Right, perspective
    /// </summary>
    Right_Perspective = 1u << 9,

    /// <summary>
    /// Back, orthogonal
    /// </summary>
    Back_Orthoginal = 1u << 10,

    /// <summary>
    /// Back, perspective
    /// </summary>
    Back_Perspective = 1u << 11,

    /// <summary>
    /// Bottom, orthogonal
    /// </summary>
    Bottom_Orthoginal = 1u << 12,

    /// <summary>
    /// Bottom, perspective
    /// </summary>
    Bottom_Perspective = 1u << 13,

    /// <summary>
    /// Replace the existing views
    /// </summary>
    Replace_Views = 1u << 28,

    /// <summary>
    /// Left, top, front and isometric, orthogonal
    /// </summary>
    LTFI_Orthoginal = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Orthoginal,

    /// <summary>
    /// Left, top, front and isometric, perspective
    /// </summary>
    LTFI_Perspective = Left_Perspective | Top_Perspective | Front_Perspective | Iso_Perspective,

    /// <summary>
    /// Left, top and front orthogonal, isometric perspective
    /// </summary>
    LTF_Orthoginal_I_Perspective = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Perspective,

    /// <summary>
    /// Left, top and front perspective, isometric orthogonal
    /// </summary>
    LTF_Perspective_I_Orthoginal = Left_Perspective | Top_Perspective | Front_Perspective | Iso_Orthoginal,

    /// <summary>
    /// Left, top, front, right, back and bottom, orthogonal
    /// </summary>
    LTFRBB_Orthoginal = Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Right_Orthoginal | Back_Orthoginal | Bottom_Orthoginal
  }
}
