/*
 * Reads the topological context that holds the bodies of one PRC block. It also holds tolerance
 * and scale settings and int-keyed dictionaries of topology, curves and surfaces. The abort flag
 * is checked before each body. A body that throws is logged and stored as null, so the remaining
 * bodies are still read.
 */
using System.Collections.Generic;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Curve;
using System;
using Mirilix.PRC.Types.Surface;

namespace Mirilix.PRC.Types.Topology
{
    public class PRCTopoContext : APRCTopo
    {
        /// <summary>
        /// Bit flags tested against Behavior: for example, Behavior 5 sets OuterLoopsFirst and
        /// NoSplit, so OuterLoopFirst is true.
        /// </summary>
        public const int PRC_CONTEXT_OuterLoopsFirst = 1;
        public const int PRC_CONTEXT_NoClamp = 2;
        public const int PRC_CONTEXT_NoSplit = 4;

        public PRCContentPRCBase ContentPRCBase { get; private set; }

        public byte Behavior { get; private set; }
        public Double Grandularity { get; private set; }
        public Double Tolerance { get; private set; }
        /// <summary>
        /// Stays null when the stream marks the value as absent.
        /// </summary>
        public Double? SmallestFaceThickness { get; private set; }
        /// <summary>
        /// Stays 1 unless the stream's flag says a scale factor follows; the double read is
        /// narrowed to float.
        /// </summary>
        public Single ScaleFactor { get; private set; }

        public UInt32 BodyCount { get; private set; }
        public APRCTopoBody[] Bodies { get; private set; }

        public bool OuterLoopFirst { get { return (Behavior & PRC_CONTEXT_OuterLoopsFirst) > 0; } }

        public Dictionary<int, APRCTopo> TopoReferenceDictionary = new Dictionary<int, APRCTopo>();
        public Dictionary<int, APRCCurve> CurveReferenceDictionary = new Dictionary<int, APRCCurve>();
        public Dictionary<int, APRCSurface> SurfaceReferenceDictionary = new Dictionary<int, APRCSurface>();

        //For graphics indexing
        public Int32 GraphicsIndex { get; set; }    // Stores the current shell index

        public PRCTopoContext()
            : base(141, false)
        {
            this.ContentPRCBase = null;
            this.Behavior = new byte();
            this.Grandularity = new Double();
            this.Tolerance = new Double();
            this.SmallestFaceThickness = null;
            this.ScaleFactor = 1f;

            this.BodyCount = new UInt32();
            this.Bodies = null;

            this.GraphicsIndex = 0;
        }

        /// <summary>
        /// Reads base content, behavior, granularity, tolerance, optional thickness and optional
        /// scale, then the bodies, in that order; returns null when the checked type code is not
        /// 141.
        /// </summary>
        internal static PRCTopoContext Read(PRCReader reader, ref bool abort, bool readType = true)
        {
            if (readType && reader.ReadUnsignedInteger(null) != 141) return null;
            reader.Indent("TopologicalContext");

            PRCTopoContext context = new PRCTopoContext();

            context.FileStructure = reader.CurrentFileStructure;

            context.ContentPRCBase = PRCContentPRCBase.Read(reader, context.IsReferenceable, context);

            context.Behavior = reader.ReadCharacter("Behavior");

            context.Grandularity = reader.ReadDouble("Grandularity");
            context.Tolerance = reader.ReadDouble("Tolerance");

            if (reader.ReadBoolean(null))
                context.SmallestFaceThickness = reader.ReadDouble("SmallestFaceThickness");

            if (reader.ReadBoolean(null))
                context.ScaleFactor = (float) reader.ReadDouble("ScaleFactor");

            // BStr
            context.BodyCount = reader.ReadUnsignedInteger("BodyCount");
            List<APRCTopoBody> bodies = new List<APRCTopoBody>();

            
            for (UInt32 i = 0; i < context.BodyCount; i++)
 
            {
                // Checked before each body; once it is set the whole context returns null and the
                // bodies read so far are dropped.
                if (abort)
                { 
                    abort = true;
                    return null;
                }

                APRCTopoBody body;
                try
                {
                    body = APRCTopoBody.Read(reader, context);
                }
                catch (Exception ex)
                {
                    body = null;
                    reader.WriteString("Exception: " + ex.Message);
                    Console.WriteLine("Exception! TopoContext.Bodies[" + i + "]: " + ex.Message);
                }
                // Null entries are kept so that Bodies indices match stream order and BodyCount.
                bodies.Add(body);
            }    // BStr

            context.Bodies = bodies.ToArray();

            reader.Dedent("TopologicalContext");

            return context;
        }
    }
}
