/*
 * Declares the enums used by script-task options: blend modes, markup type bit flags, markup
 * property names, page styles, PDF permission bits, output and save modes, image reduction levels
 * and stamp origins. Flag enums combine with bitwise OR, and the option classes turn members into
 * script text either by casting to int or by mapping them to their names.
 */
namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    /// <summary>
    /// Starts at 0 with no -1 member, unlike the conversion-task BlendModeEnum; StampOptions writes
    /// it by name, so the numbering does not reach the script text.
    /// </summary>
    public enum BlendMode
    {
        Normal,
        Multiply,
        Screen,
        Overlay,
        Darken,
        Lighten,
        ColorDodge,
        ColorBurn,
        HardLight,
        SoftLight,
        Difference,
        Exclusion,
        Luminosity,
        Hue,
        Saturation,
        Color
    }

    [System.Flags]
    public enum MarkupFlags
    {
        /// <summary>
        /// Default ORs every bit from Image (0x0001) through Group (0x1000), giving 0x1FFF;
        /// FileAttachment, Flags, Notes and FormFields are left out.
        /// </summary>
        Default = Image | Ellipse | Stamp | Snapshot | TextAndCallout | InkAndHighlighter | LineAndDimension | MeasureArea | Polyline | PolygonAndCloud | Rectangle | TextMarkups | Group,
        Image = 0x0001,
        Ellipse = 0x0002,
        Stamp = 0x0004,
        Snapshot = 0x0008,
        TextAndCallout = 0x0010,
        InkAndHighlighter = 0x0020,
        LineAndDimension = 0x0040,
        MeasureArea = 0x0080,
        Polyline = 0x0100,
        PolygonAndCloud = 0x0200,
        Rectangle = 0x0400,
        TextMarkups = 0x0800,
        Group = 0x1000,
        FileAttachment = 0x2000,
        Flags = 0x4000,
        Notes = 0x8000,
        FormFields = 0x10000
    };

    public enum MarkupPropertyName
    {
        Type,
        Page,
        Author,
        Subject,
        Comment,
        Color,
        ColorFill,
        ColorText,
        Opacity,
        OpacityFill,
        Rotation,
        Parent,
        Grouped,
        Status,
        Checked,
        Locked,
        DateCreated,
        DateModified,
        LineWidth,
        LineStyle,
        X,
        Y,
        Width,
        Height,
        Space,
        Layer,
        Extended,
        Unknown
    }

    public enum PageStyleEnum
    {
        Blank,
        Notebook,
        Grid_1_8,
        Grid_1_4,
        Grid_Engineering,
        Grid_0_5_CM,
        Grid_1_0_CM,
        GridIsometric_1_2,
        GridIsometric_1_0_CM,
        Image
    }

    [System.Flags]
    public enum PermissionFlags
    {
        /// <summary>
        /// One bit per permission; SetPDFSecurityOptions writes the int sum, so Print | CopyContent
        /// becomes 65. No member is zero.
        /// </summary>
        Print = 1,
        PrintLowOnly = 2,
        FillForms = 4,
        EditMarkups = 8,
        EditDocument = 16,
        PageManipulation = 32,
        CopyContent = 64,
        Accessibility = 128
    }

    public enum OutputOptionEnum
    {
        Overwrite,
        AppendNumber,
        Fail
    }

    public enum SaveModeEnum
    {
        IncrementalUpdates,
        Publish,
        PublishCompressed
    }

    public enum ReduceImageLevelEnum
    {
        Low,
        Medium,
        High
    }

    public enum StampOrigin
    {
        UpperLeft,
        UpperRight,
        LowerLeft,
        LowerRight,
        Center,
        UpperCenter,
        LowerCenter
    }
}
