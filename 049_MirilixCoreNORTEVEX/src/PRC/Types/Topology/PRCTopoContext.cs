/*
 * Reads a PRC topological context, the root that holds reference tables for topology, curves and
 * surfaces plus the tolerances and bodies of one topology block. Read fills the header fields in
 * stream order. It then reads each body with this context passed in, so nested readers work
 * against it.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology {
  public class PRCTopoContext : APRCTopo {
    #region Behavior Constants
    /// <summary>
    /// Bit flags tested against Behavior; OuterLoopFirst checks the bit with value 1.
    /// </summary>
    public const Int32 PRC_CONTEXT_OuterLoopsFirst = 1;
    public const Int32 PRC_CONTEXT_NoClamp = 2;
    public const Int32 PRC_CONTEXT_NoSplit = 4;
    #endregion

    public PRCContentPRCBase ContentPRCBase { get; private set; }
    /// <summary>
    /// Lookup tables keyed by integer, one each for topology, curves and surfaces, created empty
    /// with every context.
    /// </summary>
    public Dictionary<Int32, APRCTopo> TopoReferenceDictionary = new Dictionary<Int32, APRCTopo>();
    public Dictionary<Int32, APRCCurve> CurveReferenceDictionary = new Dictionary<Int32, APRCCurve>();
    public Dictionary<Int32, APRCSurface> SurfaceReferenceDictionary = new Dictionary<int, APRCSurface>();

    public Byte Behavior { get; private set; }
    public double Grandularity { get; private set; }
    public double Tolerance { get; private set; }
    public double? SmallestFaceThickness { get; private set; }
    public Single ScaleFactor { get; private set; }

    public UInt32 BodyCount { get; private set; }
    public APRCTopoBody[] Bodies { get; private set; }

    public Boolean OuterLoopFirst {
      get { return (this.Behavior & PRC_CONTEXT_OuterLoopsFirst) > 0; }
    }

    public Int32 GraphicsIndex { get; set; }

    /// <summary>
    /// PRC_TYPE_TOPO_Context
    /// </summary>
    public PRCTopoContext() : base(141u, false) {
      ContentPRCBase = null;

      Behavior = 0;
      Grandularity = 0.0;
      Tolerance = 0.0;
      SmallestFaceThickness = null;
      // Scale 1 is the value kept when the stream marks no scale factor.
      ScaleFactor = 1f;

      BodyCount = 0;
      Bodies = null;
      GraphicsIndex = 0;
    }

    /// <summary>
    /// Read a PRCTopoContext from PRC data
    /// </summary>
    internal static PRCTopoContext Read(PRCReader prcReader, ref Boolean pLoadCancelled, Boolean pReadType = true) {
      if (pReadType) {
        var type = prcReader.ReadUnsignedInteger();
        if (type != 141u)
          return null;
      }

      prcReader.Indent("TopologicalContext");

      PRCTopoContext context = new PRCTopoContext();
      context.FileStructure = prcReader.CurrentFileStructure;
      // FileStructure is assigned first, since the base content read already receives this
      // context.
      context.ContentPRCBase = PRCContentPRCBase.Read(prcReader, context.IsReferenceable, context);
      context.Behavior = prcReader.ReadCharacter("Behavior");
      context.Grandularity = prcReader.ReadDouble("Grandularity");
      context.Tolerance = prcReader.ReadDouble("Tolerance");

      // Each optional value is preceded by a boolean presence flag. When the flag is absent,
      // SmallestFaceThickness stays null.
      if (prcReader.ReadBoolean()) {
        context.SmallestFaceThickness = prcReader.ReadDouble("SmallestFaceThickness");
      }

      if (prcReader.ReadBoolean()) {
        // The stored double is narrowed to float.
        context.ScaleFactor = (Single)prcReader.ReadDouble("ScaleFactor");
      }

      context.BodyCount = prcReader.ReadUnsignedInteger("BodyCount");
      var bodies = new List<APRCTopoBody>();
      for (int i = 0; i < context.BodyCount; i++) {
        if (pLoadCancelled) {
          return null; 
        }

        // A body that throws is recorded as a null entry and its message logged. Bodies thus keeps
        // one slot per BodyCount and later bodies are still attempted, so callers must expect null
        // entries.
        try {
          bodies.Add(APRCTopoBody.Read(prcReader, context));
        } catch (Exception e) {
          bodies.Add(null);
          prcReader.WriteString("Exception: " + e.Message);
        }
      }
      context.Bodies = bodies.ToArray();

      prcReader.Dedent("TopologicalContext");

      return context;
    }

  
        /// <summary>
        /// This library's PRC writer does not serialize topological contexts (no topology type has a writer); writing one is refused, as for the
        /// other entity kinds it only reads.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
