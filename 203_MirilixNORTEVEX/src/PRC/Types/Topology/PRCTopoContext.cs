/*
 * Holds the settings of one topological context and the bodies read from it, plus lookup tables
 * keyed by integer index for topology, curves and surfaces. Read takes the fields in stream order
 * and then reads each body in turn. A body that fails to read leaves a null slot and does not stop
 * the rest. Loops later resolve coedge neighbours through TopoReferenceDictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC;
using Mirilix.NORTEVEX.PRC.Types.Curve;
using Mirilix.NORTEVEX.PRC.Types.Surface;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    public class PRCTopoContext : APRCTopo
    {
        public PRCContentPRCBase ContentPRCBase { get; private set; }
        public byte Behavior { get; private set; }
        public double Grandularity { get; private set; }
        public double Tolerance { get; private set; }
        public double? SmallestFaceThickness { get; private set; }
        public float ScaleFactor { get; private set; }
        public uint BodyCount { get; private set; }
        public APRCTopoBody[] Bodies { get; private set; }
        /// <summary>
        /// Tests the PRC_CONTEXT_OuterLoopsFirst bit of Behavior. For example, Behavior 5 (0x1 |
        /// 0x4) gives true and Behavior 2 gives false.
        /// </summary>
        public bool OuterLoopFirst
        {
            get
            {
                return (Behavior & PRC_CONTEXT_OuterLoopsFirst) > 0;
            }
        }
        public int GraphicsIndex { get; set; }
        public Dictionary<int, APRCTopo> TopoReferenceDictionary = new Dictionary<int, APRCTopo>();
        public Dictionary<int, APRCCurve> CurveReferenceDictionary = new Dictionary<int, APRCCurve>();
        public Dictionary<int, APRCSurface> SurfaceReferenceDictionary = new Dictionary<int, APRCSurface>();
        public const int PRC_CONTEXT_OuterLoopsFirst = 0x1;
        public const int PRC_CONTEXT_NoClamp = 0x2;
        public const int PRC_CONTEXT_NoSplit = 0x4;

        /// <summary>
        /// Sets type code 141 with every optional value absent and ScaleFactor 1 until the stream
        /// supplies one.
        /// </summary>
        public PRCTopoContext() : base(141, false)
        {
            ContentPRCBase = null;
            Behavior = 0;
            Grandularity = 0;
            Tolerance = 0;
            SmallestFaceThickness = null;
            ScaleFactor = 1;
            BodyCount = 0;
            Bodies = null;
            GraphicsIndex = 0;
        }
        /// <summary>
        /// Returns null when the type code is checked and is not 141, or when abort turns true
        /// before a body is read; in the second case the bodies already read are dropped.
        /// </summary>
        internal static PRCTopoContext Read(PRCReader reader, ref bool abort, bool bCheckType = true)
        {
            if (bCheckType && reader.ReadUnsignedInteger() != 141)
            {
                return null;
            }

            reader.Indent("TopologicalContext");

            PRCTopoContext ct = new PRCTopoContext();
            ct.FileStructure = reader.CurrentFileStructure;

            ct.ContentPRCBase = PRCContentPRCBase.Read(reader,ct.IsReferenceable, ct);

            ct.Behavior = reader.ReadCharacter("Behavior");
            ct.Grandularity = reader.ReadDouble("Grandularity");
            ct.Tolerance = reader.ReadDouble("Tolerance");

            // Each optional value is preceded by a presence flag, and the scale factor is narrowed
            // to float.
            if (reader.ReadBoolean())
            {
                ct.SmallestFaceThickness = reader.ReadDouble("SmallestFaceThickness");
            }
            if (reader.ReadBoolean())
            {
                ct.ScaleFactor = (float)reader.ReadDouble("ScaleFactor");
            }

            ct.BodyCount = reader.ReadUnsignedInteger("BodyCount");
            List<APRCTopoBody> bodies = new List<APRCTopoBody>();


            for (int x = 0; x < ct.BodyCount; ++x)
            {
                if (abort)
                {
                    return null;
                }
                // A failing body is stored as null, so Bodies keeps one slot per BodyCount and
                // later indices stay aligned. The message goes to both the reader log and the
                // console.
                try
                {
                    bodies.Add(APRCTopoBody.Read(reader, ct));
                }
                catch (Exception ex)
                {
                    bodies.Add(null);
                    reader.WriteString("Exception: " + ex.Message);
                    Console.WriteLine("Exception! TopoContext.Bodies[" + x + @"]: " + ex.Message);
                }
            }
            ct.Bodies = bodies.ToArray();


            reader.Dedent("TopologicalContext");

            return ct;
        }
    }
}
