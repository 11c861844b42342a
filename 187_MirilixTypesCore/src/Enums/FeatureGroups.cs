using System;

namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Features Enums
    /// </summary>
    [Flags]
    public enum FeatureGroups
    {
        /// <summary>
        /// None
        /// </summary>
        None = 1 << 0,

        /// <summary>
        /// Markup
        /// </summary>
        Markup = 1 << 1,

        /// <summary>
        /// Measure
        /// </summary>
        Measure = 1 << 2, // 4

        /// <summary>
        /// Forms
        /// </summary>
        Forms = 1 << 3, // 8

        /// <summary>
        /// SketchToScale
        /// </summary>
        SketchToScale = 1 << 4, // 16

        /// <summary>
        /// RevuCommands
        /// </summary>
        RevuCommands = 1 << 5, // 32

        /// <summary>
        /// File
        /// </summary>
        File = 1 << 6, // 64

        /// <summary>
        /// Edit
        /// </summary>
        Edit = 1 << 7, // 128

        /// <summary>
        /// View
        /// </summary>
        View = 1 << 8, // 256

        /// <summary>
        /// Document
        /// </summary>
        Document = 1 << 9, // 512

        /// <summary>
        /// Batch
        /// </summary>
        Batch = 1 << 10, // 1024

        /// <summary>
        /// Navigation
        /// </summary>
        Navigation = 1 << 11, // 2048

        /// <summary>
        /// Search
        /// </summary>
        Search = 1 << 12, // 4096

        /// <summary>
        /// MarkupCommands
        /// </summary>
        MarkupCommands = 1 << 13, // 8192

        /// <summary>
        /// Window
        /// </summary>
        Window = 1 << 14, // 16384

        /// <summary>
        /// Selection
        /// </summary>
        Selection = 1 << 15, // 32768

        /// <summary>
        /// Advanced
        /// </summary>
        Advanced = 1 << 16, // 65536

        /// <summary>
        /// Help
        /// </summary>
        Help = 1 << 17, // 131072

        /// <summary>
        /// ShortcutDisabled
        /// </summary>
        ShortcutDisabled = 1 << 18, // 262144

        /// <summary>
        /// Set
        /// </summary>
        Set = 1 << 19, // 524288

        /// <summary>
        /// Drawing3D
        /// </summary>
        Drawing3D = 1 << 20, // 1048576

        /// <summary>
        /// Markups
        /// </summary>
        Markups = 1 << 21, // 2097152

        /// <summary>
        /// Measurement
        /// </summary>
        Measurement = 1 << 22, // 4194304

        /// <summary>
        /// EditPages
        /// </summary>
        EditPages = 1 << 23, // 8388608

        /// <summary>
        /// ViewTools
        /// </summary>
        ViewTools = 1 << 24, // 16777216

        /// <summary>
        /// AcroForms
        /// </summary>
        AcroForms = 1 << 25, // 33554432

        /// <summary>
        /// Preview
        /// </summary>
        Preview = 1 << 26, // 67108864

        /// <summary>
        /// ExtendedHelp
        /// </summary>
        ExtendedHelp = 1 << 27, // 134217728

        /// <summary>
        /// StudioDMS
        /// </summary>
        StudioDMS = 1 << 28 // 268435456

    }
}
