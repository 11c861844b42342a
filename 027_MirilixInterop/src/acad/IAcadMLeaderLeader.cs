/*
 * Declares the COM-imported view of a single leader reached as a sub-entity. Its leader type, line
 * color, linetype, line weight and arrowhead settings can be written, while Layer, Linetype,
 * LinetypeScale, PlotStyleName and Lineweight can only be read. OnModified has DispId 0x400 and
 * TypeLibFunc 0x400, which marks it non-browsable.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [TypeLibType(4160)]
    [Guid("1c6ffbc1-5699-4798-ad9c-5f3359c1802d")]
    [ComImport]
    public interface IAcadMLeaderLeader : IAcadSubEntity
    {
        [TypeLibFunc(0x400), DispId(0x400)]
        void OnModified();

        string ObjectName { get; }

        AcadAcCmColor color { get; set; }

        string Layer { get; }

        string Linetype { get; }

        double LinetypeScale { get; }

        string PlotStyleName { get; }

        ACAD_LWEIGHT Lineweight { get; }

        AcadHyperlinks Hyperlinks { get; }

        AcMLeaderType LeaderType { get; set; }

        AcadAcCmColor LeaderLineColor { get; set; }

        string LeaderLinetype { get; set; }

        ACAD_LWEIGHT LeaderLineWeight { get; set; }

        AcDimArrowheadType ArrowheadType { get; set; }

        double ArrowheadSize { get; set; }

        string ArrowheadBlock { get; set; }
    }
}
